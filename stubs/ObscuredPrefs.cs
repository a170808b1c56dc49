// Stand-in for the Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes): a plain
// key-value store kept in a text file, one key=value a line, with no obscuring.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        /// <summary>The file, set by the player and the tests.</summary>
        public static string path = "prefs.txt";
        static Dictionary<string, string> data;

        /// <summary>Read at first use.</summary>
        static Dictionary<string, string> Data
        {
            get
            {
                if (data == null)
                {
                    data = new Dictionary<string, string>();
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path).Where(l => l.Contains('=')))
                            data[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                }
                return data;
            }
        }

        internal static void Reset() => data = null;

        public static void SetBool(string key, bool value) => Data[key] = value.ToString();
        public static void SetInt(string key, int value) => Data[key] = value.ToString();
        public static void SetString(string key, string value) => Data[key] = value;

        public static bool GetBool(string key, bool defaultValue) => Data.TryGetValue(key, out string s) ? bool.Parse(s) : defaultValue;
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out string s) ? int.Parse(s) : defaultValue;
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out string s) ? s : defaultValue;

        public static void Save() => File.WriteAllLines(path, Data.Select(p => p.Key + "=" + p.Value));
    }
}
