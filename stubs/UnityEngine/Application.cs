// Stand-in for the Unity engine: Application and SceneManager (scene loads by name, told to the host).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_dataPath;

        // Folder for persistentDataPath and PlayerPrefs: GAME_DATA_DIR, else a folder under the user's local data.
        public static string persistentDataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    s_dataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(s_dataPath))
                        s_dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Game");
                    Directory.CreateDirectory(s_dataPath);
                }
                return s_dataPath;
            }
            set { s_dataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string unityVersion => "5.3.4f1";
        public static string version { get; set; } = "1.0.0";
        public static int targetFrameRate { get; set; } = -1;

        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) => Engine.LoadScene(name);

        /// <summary>
        /// Only logs the address; Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit() => Engine.QuitRequested = true;
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, PS4 = 25, PSP2 = 26 }
}
