// Stand-in for UnityEngine's Application, PlayerPrefs, Resources, TextAsset, Debug and AndroidJavaClass (engine stub; see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static partial class Application
    {
        /// <summary>
        /// Fixed values in this stub, unlike Unity, where version and identifier come from the
        /// project's Player Settings.
        /// </summary>
        public static string version => "1.0";
        public static string identifier => "com.example.town";
        public static bool isEditor => Host.IsEditor;

        // $PLAY_DATA_DIR, else ~/.local/share/play-town; created on first use.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAY_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "play-town");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Unity opens the URL in the system browser or handler app; this stub only prints it and
        /// records it in Host.OpenedUrls.
        /// </summary>
        public static void OpenURL(string url)
        {
            Host.Output.WriteLine("[host] OpenURL " + url);
            Host.OpenedUrls.Add(url);
        }

        /// <summary>
        /// Unity closes the player (and ignores the call in the Editor); this stub only prints a
        /// line and sets Host.QuitRequested.
        /// </summary>
        public static void Quit()
        {
            Host.Output.WriteLine("[host] Quit");
            Host.QuitRequested = true;
        }
    }

    // Kept in <persistentDataPath>/prefs.txt, one "type<TAB>key<TAB>value" line each; read lazily, written on Save and on quit.
    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] part = line.Split('\t');
                    if (part.Length != 3) continue;
                    string key = Unescape(part[1]), text = Unescape(part[2]);
                    values[key] = part[0] == "int" ? int.Parse(text, CultureInfo.InvariantCulture) : text;
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "int" : "string";
                string text = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        internal static void Reset() => values = null;

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    // Assets the Host registers by path; TextAssets also from <current dir>/Assets/Resources/<path>.bytes|.txt|.json.
    public static partial class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        static Object Load(string path, Type type)
        {
            if (Engine.assets.TryGetValue(path, out Object asset))
            {
                if (type.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in new[] { ".bytes", ".txt", ".json" })
                {
                    string file = Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
            return null;
        }

        /// <summary>
        /// Unity unloads unreferenced assets over the following frames; this stub frees nothing and
        /// returns an operation that is already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }

    public partial class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text => WWW.Decode(data);
        public byte[] bytes => data;
    }

    // Log lines go to Host.Output as plain text; warnings, errors and exceptions get a prefix.
    public static partial class Debug
    {
        static void Write(string line) => Host.Output.WriteLine(line);
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Write(Text(message));
        public static void LogWarning(object message) => Write("Warning: " + Text(message));
        public static void LogError(object message) => Write("Error: " + Text(message));
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        // PLAY_TRACE=1 adds the stack trace.
        public static void LogException(Exception exception)
        {
            // Unity's LogException logs the exception's type, message and stack trace; this stub
            // writes only the message.
            Write("Exception: " + exception.Message);
            if (Environment.GetEnvironmentVariable("PLAY_TRACE") == "1") Write(exception.ToString());
        }
    }

    // The device plugin's Java class: the static call is printed, not made.
    public partial class AndroidJavaClass
    {
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            var shown = new List<string>();
            foreach (object a in args ?? new object[0]) shown.Add(a is string s ? "\"" + s + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture));
            Host.Output.WriteLine("[host] " + className + "." + methodName + "(" + string.Join(", ", shown) + ")");
        }
    }
}
