// Stand-in of the Unity engine (not Unity's code): time, input, log, platform, saved preferences, web requests,
// scenes, the leaderboard service and the screenshot.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Each frame is a fixed 1/60 second whatever the real time, unlike Unity's measured frame
        /// time; deltaTime is that step times timeScale, so a timeScale of 0 stops Time.time.
        /// </summary>
        public static float unscaledDeltaTime => 1f / 60f;
        public static float deltaTime => unscaledDeltaTime * timeScale;
        public static float fixedDeltaTime => 0.02f;

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
        }
        internal static void Reset()
        {
            time = unscaledTime = frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum KeyCode { None, A, LeftShift, RightShift }
    public struct Touch { public int fingerId; }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool down, held, up;
        public static Vector3 mousePosition { get; internal set; }
        public static Touch[] touches => new Touch[0];
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Besides printing, adds the message to StandIn.Host.Errors; Unity only logs it.
        /// </summary>
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
            StandIn.Host.Errors.Add(message?.ToString());
        }
    }

    public enum SystemLanguage { English, Japanese }

    public static class Application
    {
        /// <summary>
        /// Read from the LANG environment variable: a value starting with ja gives Japanese,
        /// anything else English; Unity asks the operating system.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
        public static string persistentDataPath =>
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "homerun-game")).FullName;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width { get; set; } = 750;
        public static int height { get; set; } = 1334;
    }

    public static class SystemInfo
    {
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string deviceModel => Environment.MachineName;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string file;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (values == null || path != file)
                {
                    file = path;
                    values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Unload() => values = null;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        /// <summary>
        /// Writes the whole file on every set, and ints are kept as text, so GetString reads an
        /// int's digits; Unity writes on Save or quit and keeps the types apart.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }
        public static void Save()
        {
            string json = JsonSerializer.Serialize(Values);
            File.WriteAllText(file, json);
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    // Real HTTP; the setting UNITY_WWW_SERVER (an origin such as http://127.0.0.1:8090) receives every request, path and query kept.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal static int pending;
        readonly Task task;

        public bool isDone => task.IsCompleted;
        public string error { get; private set; }
        public string text { get; private set; } = "";

        public WWW(string url, WWWForm form = null)
        {
            string server = Environment.GetEnvironmentVariable("UNITY_WWW_SERVER");
            if (!string.IsNullOrEmpty(server)) url = server.TrimEnd('/') + new Uri(url).PathAndQuery;
            Interlocked.Increment(ref pending);
            task = Fetch(url, form);
        }

        async Task Fetch(string url, WWWForm form)
        {
            try
            {
                using HttpResponseMessage response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
            finally { Interlocked.Decrement(ref pending); }
        }

        public void Dispose() { }
    }

    // The leaderboard service: keeps the best score of each board.
    public static class Social
    {
        public static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            // Keeps the higher score for each board and always passes true to the callback, while
            // Unity's result depends on the platform.
            if (!bestScores.TryGetValue(board, out long best) || best < score) bestScores[board] = score;
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (var pair in bestScores) Console.WriteLine("Leaderboard " + pair.Key + ": " + pair.Value);
        }
    }

    public static class ScreenCapture
    {
        // A blank 1x1 PNG stands for the screen: nothing is drawn here.
        static readonly byte[] blank = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");
        public static void CaptureScreenshot(string filename) => File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), blank);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => (EventSystem)FindObjectOfType(typeof(EventSystem));
        /// <summary>
        /// Always false; Unity checks whether the pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId = -1) => false;
    }
}
