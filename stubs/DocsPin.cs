// Replacement for DocsPin's data tables: each table is a tab-separated file Docs/<Table>.<Language>.tsv
// beside the program (header row: key, then column names); a language with no file reads English.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace DocsPin
{
    public abstract class DocsData : MonoBehaviour
    {
        readonly Dictionary<string, Dictionary<string, string>> _rows = new Dictionary<string, Dictionary<string, string>>();

        private void Awake()
        {
            DontDestroyOnLoad(this);
        }

        internal void load(SystemLanguage language)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Docs", GetType().Name + "." + language + ".tsv");
            if (!File.Exists(file)) file = Path.Combine(AppContext.BaseDirectory, "Docs", GetType().Name + ".English.tsv");
            string[] lines = File.ReadAllLines(file);
            string[] columns = lines[0].Split('\t');
            _rows.Clear();
            foreach (string[] cells in lines.Skip(1).Where(l => l.Length > 0).Select(l => l.Split('\t')))
                _rows[cells[0]] = columns.Zip(cells).ToDictionary(p => p.First, p => p.Second);
        }

        public V get<V>(string key, string column) =>
            _rows.TryGetValue(key, out var row) && row.TryGetValue(column, out string v) ? (V)Convert.ChangeType(v, typeof(V)) : default(V);
    }

    public class DocsDataSingleton<T> : DocsData where T : DocsDataSingleton<T>, new()
    {
        static T _instance;

        public static T instance
        {
            get
            {
                if (_instance == null) _instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
                return _instance;
            }
        }
    }

    public static class DocsRoot
    {
        public static void reloadAll(SystemLanguage language)
        {
            foreach (DocsData table in UnityEngine.Object.FindObjectsOfType<DocsData>()) table.load(language);
        }
    }
}
