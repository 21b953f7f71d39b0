// Replacement for DOTween's DOScale: the scale moves to its end over the duration, on the frame loop.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOScale(this Transform target, Vector3 endValue, float duration) =>
            Host.start(scale(target, target.localScale, endValue, duration));

        static IEnumerator scale(Transform target, Vector3 from, Vector3 to, float duration)
        {
            for (float t = 0; t < duration;)
            {
                yield return null;
                t += Time.deltaTime;
                float k = System.Math.Min(1f, t / duration);
                target.localScale = new Vector3(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.z + (to.z - from.z) * k);
            }
        }
    }
}
