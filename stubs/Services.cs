// Stand-in for Unity's engine services: time, saved prefs, resources, application and screen
// facts, input, the console and scene loading. The host sets what the phone would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta;
        static float fixedAccumulator;
        internal static bool inFixed;

        public static float time { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }

        internal static void Reset()
        {
            time = 0; unscaledDeltaTime = 0; realtimeSinceStartup = 0; frameDelta = 0;
            fixedAccumulator = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixed = false;
        }

        internal static void BeginFrame(float unscaled)
        {
            unscaledDeltaTime = unscaled;
            realtimeSinceStartup += unscaled;
            frameDelta = unscaled * timeScale;
            time += frameDelta;
            fixedAccumulator += frameDelta;
        }

        /// <summary>
        /// A long frame runs every fixed step it owes, with no cap; Unity limits how much one frame
        /// catches up through Time.maximumDeltaTime.
        /// </summary>
        internal static IEnumerable<float> FixedSteps()
        {
            while (fixedAccumulator >= fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= fixedDeltaTime;
                yield return fixedDeltaTime;
            }
        }
    }

    /// <summary>Typed values kept in memory; Save writes them to prefs.txt under persistentDataPath, read back at the next start.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    Load();
                return values;
            }
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        internal static void Reset() { values = null; }

        static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
                return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Uri.UnescapeDataString(parts[1]);
                string text = Uri.UnescapeDataString(parts[2]);
                if (parts[0] == "i")
                    values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                else if (parts[0] == "f")
                    values[key] = float.Parse(text, CultureInfo.InvariantCulture);
                else
                    values[key] = text;
            }
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                lines.Add(type + "\t" + Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(text));
            }
            File.WriteAllLines(FilePath, lines);
        }

        public static void SetString(string key, string value) { Values[key] = value; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static string GetString(string key) { return Values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static int GetInt(string key) { return Values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static float GetFloat(string key) { return Values.TryGetValue(key, out object v) && v is float f ? f : 0f; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>
    /// Text files under &lt;current directory&gt;/Assets/Resources load as TextAssets; a GameObject path
    /// gives the prefab the host registered, or a blank placeholder (missing art).
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Host.prefabs.TryGetValue(path, out GameObject prefab))
                return prefab;
            GameObject made = Host.MakePrefab(path);
            if (made != null)
                return made;
            // A GameObject path with nothing behind it gives a blank object, which is also
            // registered for later loads; Unity's Resources.Load gives null instead.
            if (systemTypeInstance == typeof(GameObject))
            {
                var blank = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                Host.Prefab(path, blank);
                return blank;
            }
            string full = Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                    return new TextAsset { name = Path.GetFileName(full), text = File.ReadAllText(file) };
            return null;
        }
    }

    public enum SystemLanguage { English, Russian, German, French, Spanish, Unknown }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static bool isMobilePlatform { get; internal set; }
        public static bool isEditor { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        public static SystemLanguage systemLanguage { get; internal set; }
        /// <summary>Every URL the game asked to open, for the host to read.</summary>
        public static readonly List<string> openedUrls = new List<string>();
        internal static bool quitting;

        internal static void Reset(string dataPath)
        {
            persistentDataPath = dataPath;
            isMobilePlatform = true;
            isEditor = false;
            systemLanguage = SystemLanguage.English;
            targetFrameRate = -1;
            openedUrls.Clear();
            quitting = false;
        }

        public static void OpenURL(string url) { openedUrls.Add(url); }

        /// <summary>Sends OnApplicationQuit to every script in play and saves the prefs.</summary>
        public static void Quit()
        {
            quitting = true;
            foreach (var mb in Host.behaviours.ToArray())
                if (mb.awoken && !mb.destroyed)
                    Host.Call(mb, "OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>State the host sets for the next frame; it is cleared when that frame ends.</summary>
    public static class Input
    {
        internal static List<Touch> touchList = new List<Touch>();
        internal static List<KeyCode> keys = new List<KeyCode>();
        internal static bool mouseDown, mouseUp;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// Only button 0 can report a press here; Unity reports the right and middle buttons as
        /// well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        internal static void EndFrame()
        {
            touchList.Clear();
            keys.Clear();
            mouseDown = mouseUp = false;
        }

        internal static void Reset()
        {
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; internal set; }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }

        static void Write(string level, object message)
        {
            string line = level + message;
            Host.Log.Add(line);
            if (!Host.Quiet)
                Console.WriteLine(line);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeName = "";

        /// <summary>
        /// At the start of the next frame, ends the current scene (all but what DontDestroyOnLoad
        /// kept), makes the named one active and runs its builder.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Host.pendingLoads.Add(sceneName);
        }

        /// <summary>Loads the scene as LoadScene does; the operation is done then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Host.pendingLoads.Add(sceneName);
            Host.pendingOps.Add(op);
            return op;
        }

        internal static void Load(string sceneName)
        {
            Host.Unload();
            activeName = sceneName;
            Host.RunBuilder(sceneName);
        }

        public static Scene GetActiveScene() { return new Scene { name = activeName }; }
    }
}
