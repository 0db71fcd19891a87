// Stand-in for Unity's services: Debug and Application logs, PlayerPrefs (kept in a file), Resources (what the host put in), SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    /// <summary>Logs go to Application.logMessageReceived; nothing is printed.</summary>
    public static class Debug
    {
        /// <summary>
        /// The stack trace passed to listeners is always empty in this stub, whereas Unity passes
        /// the captured trace for logged messages.
        /// </summary>
        public static void Log(object message) => Application.Emit(message, "", LogType.Log);
        public static void LogWarning(object message) => Application.Emit(message, "", LogType.Warning);
        public static void LogError(object message) => Application.Emit(message, "", LogType.Error);
        public static void LogException(Exception exception) =>
            Application.Emit(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);

        /// <summary>
        /// Does nothing in this stub; in Unity it pauses the Editor.
        /// </summary>
        public static void Break()
        {
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Emit(object message, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(message != null ? message.ToString() : "Null", stackTrace, type);
    }

    /// <summary>Keys kept in PlayerPrefs.txt beside the assemblies, written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string File => Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null)
                {
                    data = new Dictionary<string, object>();
                    foreach (var line in System.IO.File.Exists(File) ? System.IO.File.ReadAllLines(File) : new string[0])
                    {
                        var p = line.Split('\t');
                        string v = Regex.Unescape(p[2]);
                        data[Regex.Unescape(p[0])] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                            : p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                }
                return data;
            }
        }

        static T Get<T>(string key, T defaultValue) => Data.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        /// <summary>
        /// Writes the file on every change, whereas Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            Data[key] = value;
            Save();
        }

        public static void SetString(string key, string value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        public static void Save() => System.IO.File.WriteAllLines(File, Data.Select(p =>
            Escape(p.Key) + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
            + Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
    }

    /// <summary>Assets by path, put in by the host; a missing one is null.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var a) ? a as T : null;
        public static Object Load(string path) => Load<Object>(path);
        /// <summary>
        /// The request is finished at once in this stub, unlike Unity, which loads the asset over
        /// later frames.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { loaded = Load<T>(path) };
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>LoadScene records the name and, at the end of the frame, destroys every object not kept by DontDestroyOnLoad.</summary>
    public static class SceneManager
    {
        internal static string active = "";

        public static void LoadScene(string sceneName) => Runtime.sceneToLoad = sceneName;
        public static Scene GetActiveScene() => new Scene { name = active };
    }
}
