using System.Collections;
using System.Reflection;

namespace simple
{
    /// <summary>
    /// On Awake, loads its [LocalSerialized] fields from what IORoot.saveComponent last saved for
    /// its class. With nothing saved the initialisers stay.
    /// </summary>
    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour
    {
        private void Awake()
        {
            Hashtable saved = IORoot.load(GetType().Name);
            if (saved == null)
            {
                return;
            }

            foreach (FieldInfo field in IORoot.savedFields(this))
            {
                if (saved.ContainsKey(field.Name))
                {
                    object value = saved[field.Name];
                    field.SetValue(this, field.FieldType.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, field.FieldType));
                }
            }
        }
    }
}
