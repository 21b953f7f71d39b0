// Stand-in for the in-game log viewer (a renderer, not rebuilt): it counts the frames it drew.
public class Reporter : UnityEngine.MonoBehaviour
{
    public int drawnFrames;

    public void OnGUIDraw() => drawnFrames++;
}
