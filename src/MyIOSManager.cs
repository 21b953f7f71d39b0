/// <summary>
/// A MonoBehaviour with no members of its own.
/// </summary>
public class MyIOSManager : UnityEngine.MonoBehaviour
{
}
