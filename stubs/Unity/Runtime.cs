// Stand-in for Unity's static services: Time, Input, Debug, Application, Screen, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float now, last;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;
        static float scaled;

        internal static void Advance(float dt)
        {
            last = dt;
            now += dt;
            scaled += dt * timeScale;
            frameCount++;
        }

        public static float time { get { return scaled; } }
        public static float deltaTime { get { return last * timeScale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledTime { get { return now; } }
        public static float unscaledDeltaTime { get { return last; } }
        /// <summary>
        /// This is host time summed by Advance, not wall-clock time as in Unity, so it moves only
        /// when the host advances a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return now; } }
        /// <summary>
        /// Never reset here, because only Advance changes scaled. Unity restarts this count when a
        /// scene loads.
        /// </summary>
        public static float timeSinceLevelLoad { get { return scaled; } }
        /// <summary>
        /// Returns the same value as time here. Unity's fixedTime moves in fixedDeltaTime steps
        /// instead.
        /// </summary>
        public static float fixedTime { get { return scaled; } }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> next = new HashSet<KeyCode>();

        /// <summary>The host presses a key: down in the next frame, up in the one after.</summary>
        public static void Press(KeyCode key) { next.Add(key); }

        static bool tapNext, tapDown, tapUp;
        static Vector3 tapAt;

        /// <summary>The host taps the screen at a point (pixels, origin bottom left): button 0 down in the next frame, up in the one after.</summary>
        public static void Tap(Vector3 position) { tapNext = true; tapAt = position; }

        internal static void EndFrame()
        {
            up.Clear();
            foreach (KeyCode k in held) up.Add(k);
            held.Clear();
            down.Clear();
            foreach (KeyCode k in next) { down.Add(k); held.Add(k); }
            next.Clear();
            tapUp = tapDown;
            tapDown = tapNext;
            tapNext = false;
        }

        /// <summary>The characters the keys pressed this frame type, as a physical keyboard gives them ('\b' for backspace).</summary>
        static string Typed()
        {
            string s = string.Empty;
            foreach (KeyCode k in down)
            {
                if (k >= KeyCode.A && k <= KeyCode.Z) s += (char)('a' + (k - KeyCode.A));
                else if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) s += (char)('0' + (k - KeyCode.Alpha0));
                else if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) s += (char)('0' + (k - KeyCode.Keypad0));
                else if (k == KeyCode.Space) s += ' ';
                else if (k == KeyCode.Backspace) s += '\b';
                else if (k == KeyCode.Return || k == KeyCode.KeypadEnter) s += '\n';
            }
            return s;
        }

        static KeyCode Parse(string name)
        {
            name = name.Trim();
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            if (name.StartsWith("[") && name.EndsWith("]") && name.Length == 3 && char.IsDigit(name[1])) return KeyCode.Keypad0 + (name[1] - '0');
            // Names are matched against the enum members. Unity names such as "up" or "enter"
            // therefore give None here, and an unknown name gives None where Unity throws an
            // ArgumentException.
            return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(string key) { return down.Contains(Parse(key)); }
        /// <summary>
        /// held is refilled only from keys pressed for this frame, so GetKey is true in the same
        /// single frame as GetKeyDown. Unity keeps it true for as long as the key stays down.
        /// </summary>
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKey(string key) { return held.Contains(Parse(key)); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKeyUp(string key) { return up.Contains(Parse(key)); }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static string inputString { get { return Typed(); } }
        public static Vector3 mousePosition { get { return tapAt; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && tapDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && tapUp; }
        /// <summary>
        /// True only in the frame a tap goes down, exactly like GetMouseButtonDown. Unity keeps it
        /// true for every frame the button stays held.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && tapDown; }
        public static bool GetButtonDown(string name) { return false; }
        public static bool GetButton(string name) { return false; }
        public static float GetAxis(string name) { return 0f; }
        public static int touchCount { get { return 0; } }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Where log lines go; the host sets it.</summary>
        public static TextWriter Writer = Console.Error;

        static void Write(LogType type, object message, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            try { Writer.WriteLine("[" + type + "] " + text); Writer.Flush(); } catch { }
            Application.RaiseLog(text, stack ?? string.Empty, type);
        }

        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace); }
        public static void LogException(Exception e, Object context) { LogException(e); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void ClearDeveloperConsole() { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static bool isDebugBuild { get { return false; } }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static void RaiseLog(string c, string s, LogType t)
        {
            logMessageReceived?.Invoke(c, s, t);
            logMessageReceivedThreaded?.Invoke(c, s, t);
        }

        public static string version = "1.0.0";
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-data");
        public static string dataPath = AppContext.BaseDirectory;
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string identifier = "com.kiosk.game";
        public static string productName = "Security";
        public static string companyName = "Kiosk";
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static int targetFrameRate = -1;
        public static bool runInBackground = true;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string lastOpenedUrl;

        public static void Quit() { PlayerPrefs.Save(); Engine.QuitRequested = true; }
        public static void Quit(int code) { Quit(); }
        /// <summary>
        /// Only records the URL and logs it; nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedUrl = url; Debug.Log("OpenURL " + url); }
        public static bool CanStreamedLevelBeLoaded(string name) { return Engine.BuildIndexOf(name) >= 0; }
        public static bool CanStreamedLevelBeLoaded(int index) { return index >= 0 && index < Engine.BuildScenes.Length; }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    /// <summary>Unity's JsonUtility: an object's public fields to and from JSON.</summary>
    public static class JsonUtility
    {
        static readonly System.Text.Json.JsonSerializerOptions opcoes = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties and skips private fields marked
        /// SerializeField. Unity's JsonUtility leaves out those properties and writes those fields.
        /// </summary>
        public static string ToJson(object obj) { return obj == null ? string.Empty : System.Text.Json.JsonSerializer.Serialize(obj, obj.GetType(), opcoes); }
        /// <summary>
        /// prettyPrint is ignored and the output is always compact, where Unity indents it when the
        /// flag is true.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) { return ToJson(obj); }
        public static T FromJson<T>(string json) { return System.Text.Json.JsonSerializer.Deserialize<T>(json, opcoes); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;
        public static FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
        public static float dpi = 96f;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
        public static void SetResolution(int w, int h, bool full, int refresh) { SetResolution(w, h, full); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Engine.DeviceId; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
    }
}

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's immediate-mode GUI layout: the labels drawn in the last frame's OnGUI calls.</summary>
    public static class GUILayout
    {
        static readonly System.Collections.Generic.List<string> drawing = new System.Collections.Generic.List<string>();
        static string[] drawn = new string[0];

        /// <summary>The labels that the last frame drew.</summary>
        public static string[] Drawn { get { return drawn; } }

        internal static void EndFrame() { drawn = drawing.ToArray(); drawing.Clear(); }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void Label(string text) { drawing.Add(text ?? string.Empty); }
    }
}
