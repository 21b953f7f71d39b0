namespace simple
{
    /// <summary>
    /// Marks a field of a SerializedMonoBehaviour that IORoot.saveComponent saves and Awake loads.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class LocalSerializedAttribute : System.Attribute
    {
    }
}
