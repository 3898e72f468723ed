// Stand-in for the Unity engine's static services: Time, Application, Debug, Input, Screen,
// PlayerPrefs (kept in a file) and Resources (files under Application.dataPath/Resources). Not Unity itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Plain static fields back these services. Time moves only when Advance gives it a step, and
    /// Input holds whatever the caller set. PlayerPrefs is a dictionary in memory that Save writes
    /// as JSON. Resources maps file extensions to asset types and caches each file.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Counts only the summed frame steps, so it stays still within a frame, unlike Unity's
        /// real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        /// <summary>
        /// Same as time here; Unity counts it from the last level load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static float fixedDeltaTime { get { return Engine.FrameStep; } }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; timeScale = 1f; }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, LinuxPlayer }

    public static class Application
    {
        public static string dataPath { get { return Engine.DataPath; } }
        public static string persistentDataPath { get { return PlayerPrefs.Folder; } }
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static int targetFrameRate = -1;
        /// <summary>
        /// Fixed values: Unity reports whether it runs in the editor and the real platform.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static void LoadLevel(string name) { Engine.QueueLevel(name, false); }
        public static void LoadLevelAdditive(string name) { Engine.QueueLevel(name, true); }
        /// <summary>
        /// Only records and logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        public static void Quit() { Engine.Quit = true; Debug.Log("Application.Quit"); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { LogError(e); }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
    }

    public enum KeyCode { None, A, Escape, Space }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public int fingerId;
    }

    /// <summary>Input as the caller sets it: mouse position and buttons, touches and held keys.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool mouseHeld, mouseDown, mouseUp;

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int i) { return touches[i]; }
        public static bool GetKey(KeyCode k) { return keys.Contains(k); }
        /// <summary>
        /// Only button 0 answers here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int b) { return b == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int b) { return b == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && mouseUp; }
        internal static void Reset() { mousePosition = Vector3.zero; touches.Clear(); keys.Clear(); mouseHeld = mouseDown = mouseUp = false; }
    }

    public static class Screen
    {
        public static int width = 640;
        public static int height = 1136;
        /// <summary>
        /// Takes effect at once and ignores fullscreen and refresh; Unity applies a new resolution
        /// when the frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen, int refresh = 0) { width = w; height = h; }
    }

    /// <summary>Kept in prefs.json in Folder, so a later run reads them again.</summary>
    public static class PlayerPrefs
    {
        static string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-playerprefs");
        static Dictionary<string, JsonElement> values = Read();

        public static string Folder
        {
            get { return folder; }
            set { folder = value; Reload(); }
        }
        static string FilePath { get { return Path.Combine(folder, "prefs.json"); } }

        internal static void Reload() { values = Read(); }
        static Dictionary<string, JsonElement> Read()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        static void Set(string key, object v) { values[key] = JsonSerializer.SerializeToElement(v); }
        public static void SetString(string key, string v) { Set(key, v); }
        public static void SetInt(string key, int v) { Set(key, v); }
        public static void SetFloat(string key, float v) { Set(key, v); }
        public static string GetString(string key, string def = "")
        {
            return values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : def;
        }
        public static int GetInt(string key, int def = 0)
        {
            return values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : def;
        }
        public static float GetFloat(string key, float def = 0f)
        {
            return values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : def;
        }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    /// <summary>Files under Application.dataPath/Resources: .txt/.json as TextAsset, .png as Sprite,
    /// .wav as AudioClip. A folder is an atlas: LoadAll gives every asset in it.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(path);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .Select(FromFile).FirstOrDefault(o => o != null && type.IsInstanceOfType(o));
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path);
            var list = new List<Object>();
            var single = Load(path, type);
            if (single != null) list.Add(single);
            if (Directory.Exists(dir))
                list.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                    .Select(FromFile).Where(o => o != null && type.IsInstanceOfType(o)));
            return list.ToArray();
        }

        static Object FromFile(string file)
        {
            if (cache.TryGetValue(file, out var o)) return o;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt": case ".json": case ".bytes": o = new TextAsset(File.ReadAllText(file)) { name = name }; break;
                case ".png": o = Sprite.FromPng(name, File.ReadAllBytes(file)); break;
                // The file's audio is not read; the clip carries only its name.
                case ".wav": o = new AudioClip { name = name }; break;
                default: return null;
            }
            cache[file] = o;
            return o;
        }
    }
}
