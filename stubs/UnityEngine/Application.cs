// Stand-in for the Unity engine API: Application. LoadLevel loads at the end of the frame by
// running the builder the host registered for that scene; Quit and OpenURL only log and record.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        WP8Player = 21,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        private static string dataPath;

        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;

        public static bool quitRequested;

        public static string lastOpenedURL;

        public static string loadedLevelName { get; internal set; } = string.Empty;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Path.GetTempPath(), "game-persistent-data");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        public static void LoadLevel(string name)
        {
            Host.pendingLevel = name;
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            lastOpenedURL = url;
        }
    }
}
