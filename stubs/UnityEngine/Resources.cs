// Plain stand-in for the Unity engine's Resources and TextAsset: a prefab the host registered, else a text
// file under src/Resources (<path>.txt, .json or .bytes).
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        internal string m_text;
        public string text { get { return m_text; } }
    }

    public sealed class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found;
            if (Engine.prefabs.TryGetValue(path, out found) && found != null)
                return systemTypeInstance.IsInstanceOfType(found) ? found : null;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (string ext in new string[] { ".txt", ".json", ".bytes" })
            {
                string file = Path.Combine(Application.dataPath, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), m_text = File.ReadAllText(file) };
            }
            return null;
        }
    }
}
