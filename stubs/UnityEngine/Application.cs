// Stand-in for UnityEngine's runtime statics (Application, PlayerPrefs, Debug, Screen, SleepTimeout) and the StandIn log of what the stand-ins were asked to do, for the console player to show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class StandIn
    {
        // Lines the player prints and clears: "url ...", "quit", "leaderboard ...", "achievements: ...", "ad ...".
        public static readonly List<string> Received = new List<string>();
        public static bool QuitRequested;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        /// <summary>
        /// Unity's platform, dataPath, persistentDataPath and version are read-only and report the
        /// running build; here they can be set, and platform starts as Android.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
        public static string version { get; set; } = "1.0.0";
        public static bool isPlaying => true;

        public static void OpenURL(string url) => StandIn.Received.Add("url " + url);

        public static void Quit()
        {
            StandIn.Received.Add("quit");
            StandIn.QuitRequested = true;
        }
    }

    // Int settings kept in PlayerPrefs.txt under Application.persistentDataPath, one "key<TAB>value" a line.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = new Dictionary<string, int>();
                    loadedFrom = path;
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int tab = line.LastIndexOf('\t');
                            int value;
                            if (tab > 0 && int.TryParse(line.Substring(tab + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                            {
                                values[line.Substring(0, tab)] = value;
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Each SetInt rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine("log: " + message);

        public static void LogWarning(object message) => Console.Out.WriteLine("warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);

        public static void LogException(Exception exception) => Console.Error.WriteLine("error: " + exception);
    }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width and height are read-only and give the real resolution; here they
        /// can be set and start at 1920 by 1080.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
