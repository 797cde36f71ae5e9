// Plain stand-in for the Unity engine's Application. The host plays the editor's part, so isEditor is true.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public sealed class Application
    {
        static string m_dataPath, m_persistentDataPath;

        /// <summary>Loads the level at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.pendingLoad = name; }
        public static void LoadLevel(int index)
        {
            string name = Engine.SceneName(index);
            if (name == null) Debug.LogError("Level " + index + " couldn't be loaded because it has not been registered.");
            else LoadLevel(name);
        }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }
        public static int loadedLevel { get { return Engine.loadedLevel; } }

        public static bool isEditor { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
        public static int targetFrameRate { get; set; }

        /// <summary>The repository's src folder (env UNITY_DATA_PATH overrides).</summary>
        public static string dataPath
        {
            get
            {
                if (m_dataPath == null)
                {
                    m_dataPath = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                    for (string dir = AppContext.BaseDirectory; m_dataPath == null && dir != null; dir = Path.GetDirectoryName(dir))
                        if (File.Exists(Path.Combine(dir, "src", "Assembly-CSharp.csproj"))) m_dataPath = Path.Combine(dir, "src");
                    m_dataPath = (m_dataPath ?? Path.Combine(AppContext.BaseDirectory, "src")).Replace('\\', '/').TrimEnd('/');
                }
                return m_dataPath;
            }
        }

        /// <summary>Env UNITY_PERSISTENT_DATA_PATH, else a folder in the temp dir; the host and tests may set it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (m_persistentDataPath == null)
                    persistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                        ?? Path.Combine(Path.GetTempPath(), "athletics-data");
                return m_persistentDataPath;
            }
            // stand-in's own: host API
            set
            {
                Directory.CreateDirectory(value);
                m_persistentDataPath = value.Replace('\\', '/').TrimEnd('/');
            }
        }

        public static void Quit() { Engine.QuitRequested = true; }
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }
}
