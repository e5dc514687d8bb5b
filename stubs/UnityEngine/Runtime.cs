// Stand-in for the Unity engine (a host, not rebuilt): time, input, scene loading, player prefs (kept in a file),
// resources (read from the Resources folder beside the program), the log, the application and the screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, real;
        private static float scale = 1f;

        public static float time { get { return (float)now; } }

        public static float deltaTime { get; private set; }

        /// <summary>
        /// Fixed at 0.02 with no setter, whereas Unity lets scripts change the fixed timestep.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }

        public static int frameCount { get; private set; }

        /// <summary>Scales time and deltaTime; Update still runs at 0.</summary>
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance(float seconds)
        {
            frameCount++;
            real += seconds;
            deltaTime = seconds * scale;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = real = 0;
            deltaTime = 0;
            frameCount = 0;
            scale = 1f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        C = 99,
        X = 120,
        UpArrow = 273,
        DownArrow = 274
    }

    /// <summary>The host sets buttons, axes and keys; the Down and Up calls are true only in the frame the state changed.</summary>
    public static class Input
    {
        private static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static Dictionary<string, bool> frame = new Dictionary<string, bool>(), before = new Dictionary<string, bool>();
        private static Dictionary<string, float> frameAxes = new Dictionary<string, float>();
        private static HashSet<KeyCode> frameKeys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();

        public static void SetButton(string buttonName, bool down) { buttons[buttonName] = down; }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) keys.Add(key);
            else keys.Remove(key);
        }

        internal static void NextFrame()
        {
            before = frame;
            frame = new Dictionary<string, bool>(buttons);
            frameAxes = new Dictionary<string, float>(axes);
            keysBefore = frameKeys;
            frameKeys = new HashSet<KeyCode>(keys);
        }

        internal static void Reset()
        {
            buttons.Clear();
            axes.Clear();
            keys.Clear();
            NextFrame();
            NextFrame();
        }

        private static bool Held(Dictionary<string, bool> state, string buttonName)
        {
            bool down;
            return state.TryGetValue(buttonName, out down) && down;
        }

        public static bool GetButton(string buttonName) { return Held(frame, buttonName); }

        public static bool GetButtonDown(string buttonName) { return Held(frame, buttonName) && !Held(before, buttonName); }

        public static bool GetButtonUp(string buttonName) { return !Held(frame, buttonName) && Held(before, buttonName); }

        /// <summary>
        /// An axis or button that was never set gives 0 or false here, where Unity throws an
        /// ArgumentException for one not set up; the value is also returned as set, with none of
        /// Unity's smoothing.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return frameAxes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static bool GetKeyDown(KeyCode key) { return frameKeys.Contains(key) && !keysBefore.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        /// <summary>
        /// Only writes the address to the output; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        /// <summary>Ends the player.</summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Host.quit = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;

        public static int height { get; private set; } = 1920;

        public static int sleepTimeout { get; set; }

        /// <summary>
        /// The fullscreen argument is ignored here, unlike Unity.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>Kept in a file, so a second start restores them; the host may point file elsewhere.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values;
        private static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        public static string file { get { return path; } set { path = value; values = null; } }

        private static Dictionary<string, int> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, int>();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] pair = line.Split('=');
                    if (pair.Length == 2) values[pair[0]] = int.Parse(pair[1]);
                }
            return values;
        }

        private static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Values()) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(path, lines);
        }

        public static bool HasKey(string key) { return Values().ContainsKey(key); }

        public static int GetInt(string key)
        {
            int value;
            return Values().TryGetValue(key, out value) ? value : 0;
        }

        /// <summary>
        /// Each SetInt rewrites the whole file, while Unity writes prefs to disk only on
        /// PlayerPrefs.Save or on quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values().Clear();
            Save();
        }
    }

    /// <summary>Reads a TextAsset from the Resources folder beside the program; the path is matched without regard to case and without the file's extension.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1 && folder != null; i++)
                folder = Match(Directory.GetDirectories(folder), parts[i], false);
            string file = folder == null ? null : Match(Directory.GetFiles(folder), parts[parts.Length - 1], true);
            // Every match becomes a TextAsset of the file's text, whatever the file holds; Unity
            // loads the asset as its own type.
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = parts[parts.Length - 1] };
        }

        private static string Match(string[] entries, string name, bool withoutExtension)
        {
            foreach (string entry in entries)
            {
                string entryName = withoutExtension ? Path.GetFileNameWithoutExtension(entry) : Path.GetFileName(entry);
                if (string.Equals(entryName, name, StringComparison.OrdinalIgnoreCase)) return entry;
            }
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { Host.pendingScene = sceneBuildIndex; }
    }
}
