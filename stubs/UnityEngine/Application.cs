// Stand-in for Unity's Application: the data folder from a setting, and scenes loaded by name through Engine.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        /// <summary>The setting that names the data folder; without it, a folder under the user's local data.</summary>
        public const string DataFolderSetting = "GAME_DATA_DIR";

        public static string persistentDataPath
        {
            get
            {
                // Unity builds this path from the platform and the app's company and product
                // names. This stub reads the GAME_DATA_DIR setting instead, and it creates the
                // folder on every read.
                string dir = Environment.GetEnvironmentVariable(DataFolderSetting);
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string dir = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static RuntimePlatform platform
        {
            // Unity reports the platform the player really runs on. This stub always gives
            // LinuxPlayer.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static string version = "1.0";
        public static string bundleIdentifier = "";
        public static int targetFrameRate = -1;
        public static bool runInBackground;

        public static string loadedLevelName
        {
            get { return Engine.currentScene; }
        }

        public static bool isLoadingLevel
        {
            get { return Engine.pendingScene != null; }
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestScene(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Engine.RequestScene(name);
        }

        public static void Quit()
        {
            Engine.Quit();
        }

        public static void OpenURL(string url)
        {
            // Unity opens the address in the system's browser. This stub only logs the address and
            // records it.
            Debug.Log("OpenURL " + url);
            openedURLs.Add(url);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        NaCl = 12,
        LinuxPlayer = 13,
        FlashPlayer = 15
    }
}
