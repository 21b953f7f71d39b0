/*
 * Keeps JSON text in files inside Application.persistentDataPath. A file is named either after a
 * component class or after an IOComponent's fileName. saveComponent gathers a component's
 * [LocalSerialized] fields into a Hashtable and writes it under the class name.
 * SerializedMonoBehaviour reads that file back through load and savedFields. fromJson rebuilds
 * parsed JSON as Hashtable, ArrayList, string, bool, number or null objects, not as the field
 * types that were written.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace simple
{
    /// <summary>
    /// Saves components and finds named data files. Files are JSON under
    /// Application.persistentDataPath; values read back with the types they were written with.
    /// </summary>
    public static class IORoot
    {
        public static void saveComponent(SerializedMonoBehaviour component)
        {
            Hashtable data = new Hashtable();
            foreach (FieldInfo field in savedFields(component))
            {
                // Values go in boxed and are written by their runtime type, so a float 2.5 is
                // written as 2.5 and read back as a double.
                data[field.Name] = field.GetValue(component);
            }
            write(component.GetType().Name, toJson(data));
        }

        public static IOComponent findIO(string fileName)
        {
            return UnityEngine.Object.FindObjectsOfType<IOComponent>().FirstOrDefault(io => io.fileName == fileName);
        }

        internal static IEnumerable<FieldInfo> savedFields(SerializedMonoBehaviour component)
        {
            // GetFields on the runtime type leaves out private fields declared on a base class, so
            // those are never saved or loaded.
            return component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(field => field.IsDefined(typeof(LocalSerializedAttribute)));
        }

        internal static string path(string fileName)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, fileName);
        }

        internal static void write(string fileName, string text)
        {
            // Creates the folder first so that writing works when it does not exist yet.
            // CreateDirectory does nothing if the folder is already there.
            Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
            File.WriteAllText(path(fileName), text);
        }

        internal static string read(string fileName)
        {
            // A missing file gives null rather than an exception. load passes that null on, and
            // IOComponent.read then leaves its table unchanged.
            return File.Exists(path(fileName)) ? File.ReadAllText(path(fileName)) : null;
        }

        internal static Hashtable load(string fileName)
        {
            string text = read(fileName);
            return text == null ? null : (Hashtable)fromJson(text);
        }

        internal static string toJson(object value)
        {
            return JsonSerializer.Serialize(value);
        }

        internal static object fromJson(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return value(document.RootElement);
            }
        }

        private static object value(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Hashtable table = new Hashtable();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        table[property.Name] = value(property.Value);
                    }
                    return table;
                case JsonValueKind.Array:
                    return new ArrayList(element.EnumerateArray().Select(value).ToArray());
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return element.GetBoolean();
                case JsonValueKind.Number:
                    // Numbers take the narrowest fit: 7 gives int and 3000000000 gives long. 2.5
                    // and 7.0 give double, since TryGetInt32 rejects any text with a fraction or
                    // exponent.
                    if (element.TryGetInt32(out int i))
                    {
                        return i;
                    }
                    if (element.TryGetInt64(out long l))
                    {
                        return l;
                    }
                    return element.GetDouble();
                // JSON null lands here and becomes null.
                default:
                    return null;
            }
        }
    }
}
