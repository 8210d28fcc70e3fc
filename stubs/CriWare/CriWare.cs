// Stand-in for CRIWARE's common part (paths, error handler, initializer settings); no native library is loaded.
using System.IO;
using UnityEngine;

public static class CriWare
{
    // Where installs write and binds of relative names look: the engine's persistent data folder.
    public static string installTargetPath
    {
        get
        {
            string path = Application.persistentDataPath;
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static string streamingAssetsPath { get { return Application.streamingAssetsPath; } }

    // A relative name is taken from StreamingAssets, as CRI does for files outside a binder.
    internal static string ResolvePath(string path)
    {
        if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path) || path.Contains("://")) return path;
        return Path.Combine(streamingAssetsPath, path);
    }
}

public class CriWareErrorHandler : MonoBehaviour
{
    // The last error, as "E<code>:<text>".
    public static string lastErrorMessage;

    private static readonly System.Collections.Generic.HashSet<string> logged = new System.Collections.Generic.HashSet<string>();

    // Sets lastErrorMessage; each distinct message is logged once.
    internal static void Report(int code, string message)
    {
        lastErrorMessage = "E" + code + ":" + message;
        if (logged.Add(lastErrorMessage)) Debug.LogWarning("[CRIWARE] " + lastErrorMessage);
    }
}

[System.Serializable]
public class CriFsConfig
{
    public int numberOfBinders = 8;
    public int numberOfInstallers = 2;
}

public class CriWareInitializer : MonoBehaviour
{
    public CriFsConfig fileSystemConfig = new CriFsConfig();
}
