// Stand-in for Unity's device, storage and web services: Application, Screen, SystemInfo, Handheld,
// audio, the Android bridge, PlayerPrefs, JsonUtility, Resources, WWW, Debug and the editor
// attributes. What the device would do (open a URL, vibrate, play a sound, quit) goes to Engine.log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        /// <summary>
        /// A plain settable field fixed at 3.0 here; Unity's Application.version is a read-only
        /// property that holds the version of the build.
        /// </summary>
        public static string version = "3.0";

        public static void OpenURL(string url)
        {
            Engine.log.Add("open " + url);
        }

        public static void Quit()
        {
            Engine.log.Add("quit");
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 here and settable; Unity's Screen.height is read-only and reports the
        /// current screen height in pixels.
        /// </summary>
        public static int height = 1920;
    }

    public static class SystemInfo
    {
        /// <summary>Stable per device: the device is the file its PlayerPrefs live in.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(PlayerPrefs.file ?? string.Empty))).Substring(0, 32).ToLower(); }
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Engine.log.Add("vibrate");
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Engine.log.Add("sound " + clip.name);
        }
    }

    public class Texture : Object
    {
    }

    public static class Resources
    {
        /// <summary>Art is not shipped: every path gives a blank texture named by it.</summary>
        public static Object Load(string path)
        {
            // Unity's Resources.Load gives null when no asset is at the path; this stub never
            // gives null.
            return new Texture { name = path };
        }
    }

    /// <summary>
    /// The Android bridge as ChatRoom uses it: the view's visible frame is Screen.height less
    /// keyboardHeight, the on-screen keyboard's height (0 = hidden).
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public static int keyboardHeight;
        int height;

        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(fieldName);
        }

        public T Get<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(fieldName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            // Any int call gives the height stored by the last void Call, whatever the method
            // name; Unity's bridge runs the named Java method.
            return typeof(T) == typeof(int) ? (T)(object)height : (T)(object)new AndroidJavaObject(methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            ((AndroidJavaObject)args[0]).height = Screen.height - keyboardHeight;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>Kept in the JSON file given to Open, one file per device.</summary>
    public static class PlayerPrefs
    {
        internal static string file;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        public static void Open(string path)
        {
            file = Path.GetFullPath(path);
            values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        public static int GetInt(string key)
        {
            int value;
            int.TryParse(GetString(key), out value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            // The whole file is written on every set; Unity keeps changes in memory until
            // PlayerPrefs.Save or until the app quits.
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        static void Save()
        {
            if (file != null)
            {
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, NumberHandling = JsonNumberHandling.AllowReadingFromString };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    /// <summary>Real HTTP: GET for a URL, a form POST with a WWWForm; text is the body, empty on failure.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly List<Task> pending = new List<Task>();
        readonly Task<string> request;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            request = Fetch(url, form);
            lock (pending)
            {
                pending.Add(request);
            }
        }

        public bool isDone { get { return request.IsCompleted; } }

        public string text { get { return request.IsCompleted ? request.Result : string.Empty; } }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        static async Task<string> Fetch(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(url).ConfigureAwait(false)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync().ConfigureAwait(false) : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        internal static void Wait()
        {
            Task[] tasks;
            lock (pending)
            {
                tasks = pending.ToArray();
                pending.Clear();
            }
            Task.WaitAll(tasks, TimeSpan.FromSeconds(15));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
