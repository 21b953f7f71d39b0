using UnityEngine;

/// <summary>
/// The live T of the scene, else a new GameObject with T added.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }
}
