// Stand-in for the Unity engine's static services (UnityEngine): application, time, screen, log, settings, saved prefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;
        public static int loadedLevel { get { return Engine.level; } }
        public static string loadedLevelName { get { return Engine.LevelName (Engine.level); } }

        public static void LoadLevel (int index) { Engine.RequestLoad (index); }
        public static void LoadLevel (string name) { Engine.RequestLoad (Engine.LevelIndex (name)); }

        public static void OpenURL (string url) { Console.WriteLine ("open url: " + url); }

        public static void Quit ()
        {
            Console.WriteLine ("quit");
            Engine.quit = true;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// This is a fixed step from targetFrameRate, or 1/30 s when that is unset, and timeScale
        /// is not applied. Unity's deltaTime is the measured frame time scaled by timeScale.
        /// </summary>
        public static float deltaTime { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); } }
        public static float smoothDeltaTime { get { return deltaTime; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080, sleepTimeout;
        /// <summary>
        /// The fullscreen argument is ignored here, while Unity switches the display mode with it.
        /// </summary>
        public static void SetResolution (int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class Debug
    {
        public static void Log (object message) { Console.WriteLine ("log: " + message); }
        public static void LogError (object message) { Console.WriteLine ("error: " + message); }
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceVersion { get { return "none (engine stand-in, no renderer)"; } }
        public static string deviceUniqueIdentifier {
            get {
                byte[] hash = SHA1.HashData (Encoding.UTF8.GetBytes (Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexStringLower (hash);
            }
        }
    }

    public static class QualitySettings
    {
        static int level = 1;
        /// <summary>
        /// applyExpensiveChanges is ignored here, while Unity uses it to decide whether expensive
        /// settings change at once.
        /// </summary>
        public static void SetQualityLevel (int index, bool applyExpensiveChanges) { level = index; }
        public static int GetQualityLevel () { return level; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight = Color.white;
        public static Material skybox;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class Input
    {
        /// <summary>
        /// This is always zero here, while Unity reports the device accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }
    }

    // The stand-in has no colliders: a ray hits nothing.
    public static class Physics
    {
        public static bool Raycast (Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Every name gives -1 here, while Unity gives -1 only for a layer name that is not
        /// defined.
        /// </summary>
        public static int NameToLayer (string layerName) { return -1; }
    }

    public static class Resources
    {
        public static Object Load (string path) { return Engine.Asset (path); }
    }

    // Kept in a file (PLAYERPREFS_FILE, else one in the user's data folder), read on first use and written by Save.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loaded_from;

        static string FilePath {
            get {
                return Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE")
                    ?? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "PullingUSA", "playerprefs.txt");
            }
        }

        static Dictionary<string, object> Prefs {
            get {
                string path = FilePath;
                if (prefs != null && path == loaded_from)
                    return prefs;
                prefs = new Dictionary<string, object> ();
                loaded_from = path;
                if (File.Exists (path))
                    foreach (string[] f in File.ReadAllLines (path).Select (l => l.Split ('\t')).Where (f => f.Length == 3)) {
                        string value = Uri.UnescapeDataString (f [2]);
                        prefs [Uri.UnescapeDataString (f [1])] = f [0] == "i" ? int.Parse (value) : f [0] == "f" ? float.Parse (value, System.Globalization.CultureInfo.InvariantCulture) : (object)value;
                    }
                return prefs;
            }
        }

        static T Get<T> (string key, T defaultValue) { object v; return Prefs.TryGetValue (key, out v) && v is T ? (T)v : defaultValue; }

        public static int GetInt (string key, int defaultValue = 0) { return Get (key, defaultValue); }
        public static float GetFloat (string key, float defaultValue = 0f) { return Get (key, defaultValue); }
        public static string GetString (string key, string defaultValue = "") { return Get (key, defaultValue); }
        public static void SetInt (string key, int value) { Prefs [key] = value; }
        public static void SetFloat (string key, float value) { Prefs [key] = value; }
        public static void SetString (string key, string value) { Prefs [key] = value; }
        public static bool HasKey (string key) { return Prefs.ContainsKey (key); }
        public static void DeleteKey (string key) { Prefs.Remove (key); }

        public static void Save ()
        {
            string path = FilePath;
            Directory.CreateDirectory (Path.GetDirectoryName (Path.GetFullPath (path)));
            File.WriteAllLines (path, Prefs.Select (p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString (p.Key) + "\t"
                + Uri.EscapeDataString (p.Value is float ? ((float)p.Value).ToString ("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString ())));
        }
    }
}
