// Stand-in for the Unity engine: SystemInfo, Screen, Input (no touches or keys but a touch the host delivers), QualitySettings, Caching.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        public static string deviceModel => "Host";
        public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        public static bool supportsGyroscope => false;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 640;
        public static int height { get; private set; } = 1136;
        public static int sleepTimeout { get; set; } = -2;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, AutoRotation = 5 }

    public static class Input
    {
        // Where the pointer is; the host moves it for a drag (SceneHost.Tap, Scene:Pointer=x,y).
        public static Vector3 mousePosition { get; set; }
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => touches[index];
        public static Gyroscope gyro { get; } = new Gyroscope();
        // A touch on the screen that the host delivers (Touch): the primary button is down during the next frame.
        static int s_downFrame = -1;
        public static void Touch() => s_downFrame = Time.frameCount + 1;
        public static bool GetMouseButton(int button) => button == 0 && Time.frameCount == s_downFrame;
        public static bool GetMouseButtonDown(int button) => button == 0 && Time.frameCount == s_downFrame;
        /// <summary>
        /// Never true here, even after a delivered touch; Unity reports the frame of release.
        /// </summary>
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Ended }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        /// <summary>
        /// Always identity here; Unity reads the device sensor.
        /// </summary>
        public Quaternion attitude => Quaternion.identity;
    }

    public enum KeyCode { Escape = 27, Alpha2 = 50, Alpha3 = 51, B = 98, C = 99, G = 103, J = 106, T = 116 }

    public static class QualitySettings
    {
        public static int level { get; private set; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public static class Caching
    {
        public static bool CleanCache() => true;
    }
}
