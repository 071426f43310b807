// Stand-in for the Unity engine: Application, Time, Screen, Input, SystemInfo and their enums.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Unknown = 42 }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Application
    {
        static string s_PersistentDataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        /// <summary>The folder named by the PERSISTENT_DATA_PATH setting (environment), else ./PersistentData; made on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.CurrentDirectory, "PersistentData");
                    s_PersistentDataPath = Path.GetFullPath(p);
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            internal set => s_PersistentDataPath = value;
        }
        public static string temporaryCachePath => Path.Combine(persistentDataPath, "Cache");
        public static bool isPlaying => true;
        public static bool isEditor { get; internal set; }
        public static RuntimePlatform platform { get; internal set; } =
            Environment.OSVersion.Platform == PlatformID.Win32NT ? RuntimePlatform.WindowsPlayer :
            Environment.OSVersion.Platform == PlatformID.MacOSX ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Always English here, whereas Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// A fixed string here; Unity returns the version set in the player settings.
        /// </summary>
        public static string version => "1.0";

        /// <summary>
        /// Only logs the link; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit() => Engine.Quit();
        public static AsyncOperation LoadLevelAsync(string name) => Engine.QueueLoad(name);
    }

    public static class Time
    {
        internal static float s_Time, s_DeltaTime, s_LevelLoadTime, s_FixedTime;
        internal static int s_FrameCount;
        public static float time => s_Time;
        public static float deltaTime => s_DeltaTime;
        public static float realtimeSinceStartup => Engine.RealTime;
        public static int frameCount => s_FrameCount;
        public static float timeSinceLevelLoad => s_Time - s_LevelLoadTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        /// <summary>
        /// A fixed value whatever the screen size; Unity reads the device's dpi and gives 0 where
        /// it can't.
        /// </summary>
        public static float dpi => 326f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum KeyCode { None = 0, Escape = 27, D = 100 }

    // No mouse or keyboard here: nothing is ever pressed. The touch screen holds the host's fingers (Engine.Touches).
    public static class Input
    {
        public static int touchCount => Engine.Touches.Count;
        public static Touch[] touches => Engine.Touches.ToArray();
        public static Touch GetTouch(int index) => index >= 0 && index < Engine.Touches.Count ? Engine.Touches[index] : throw new ArgumentException("Index out of bounds.");
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetMouseButton(int button) => false;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public static class SystemInfo
    {
        public static string deviceModel => Device.Model;
        /// <summary>
        /// Gives the model here; Unity gives the name the user gave the device.
        /// </summary>
        public static string deviceName => Device.Model;
        public static string operatingSystem => Device.OperatingSystem;
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVendor => "None";
        public static int graphicsMemorySize => 0;
        public static int systemMemorySize
        {
            get
            {
                // MB of memory, from /proc/meminfo where there is one.
                try
                {
                    foreach (var line in File.ReadAllLines("/proc/meminfo"))
                        if (line.StartsWith("MemTotal:")) return (int)(long.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) / 1024);
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
                // Where /proc/meminfo is missing or can't be read, as on Windows or macOS, this
                // gives 0, while Unity reports the memory size there too.
                return 0;
            }
        }
    }

    public static class TouchScreenKeyboard { public static bool visible => false; }

    public static class QualitySettings
    {
        /// <summary>
        /// Ignores the index here; Unity switches to that quality level.
        /// </summary>
        public static void SetQualityLevel(int index) { }
    }

    public static class Handheld { public static void ClearShaderCache() { } }
}

namespace UnityEngine
{
    // No social platform (Game Center, Play Games) is active here.
    public static class Social
    {
        public static void ShowAchievementsUI() => Debug.Log("Social.ShowAchievementsUI: no social platform is active");
    }
}
