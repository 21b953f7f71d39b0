/*
 * Keeps one named file's key-value table in memory. write stores it as JSON under fileName, and
 * read replaces it with the file's contents. dataStr changes only after a successful write, or
 * after a read that found the file.
 */
using System.Collections;

namespace simple
{
    /// <summary>
    /// One named data file holding a Hashtable. dataStr is the file's text as last read or written.
    /// </summary>
    public class IOComponent : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] public string fileName = "data";

        private Hashtable _data = new Hashtable();

        public string dataStr = string.Empty;

        public void add(string key, object value)
        {
            // Hashtable.Add throws ArgumentException for a key already present, where set
            // overwrites it.
            _data.Add(key, value);
        }

        public void set(string key, object value)
        {
            _data[key] = value;
        }

        public T get<T>(string key)
        {
            // A missing key or a value of another type gives default(T). After read, a whole
            // number comes back as int, so get<float> on a stored 5 gives 0.
            return _data[key] is T value ? value : default(T);
        }

        public bool write()
        {
            return writeString(IORoot.toJson(_data));
        }

        public bool writeString(string text)
        {
            try
            {
                IORoot.write(fileName, text);
            }
            catch (System.IO.IOException)
            {
                return false;
            }
            dataStr = text;
            return true;
        }

        public void read()
        {
            string text = IORoot.read(fileName);
            if (text != null)
            {
                dataStr = text;
                _data = (Hashtable)IORoot.fromJson(text);
            }
        }

        public void printData(string title)
        {
            UnityEngine.Debug.Log(title + " (" + fileName + ")");
            foreach (DictionaryEntry entry in _data)
            {
                UnityEngine.Debug.Log(entry.Key + " : " + IORoot.toJson(entry.Value));
            }
        }

        public string debugInfo()
        {
            return fileName + " : " + dataStr;
        }
    }
}
