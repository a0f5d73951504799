// Stands in for the engine's services: time, input, screen, camera, application, prefs, web, audio, physics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        /// <summary>
        /// Every frame lasts a fixed 0.02 s times timeScale, where Unity measures the real frame
        /// time; timeScale 0.5 gives 0.01.
        /// </summary>
        public static float deltaTime { get { return 0.02f * Engine.timeScale; } }

        public static float timeScale
        {
            get { return Engine.timeScale; }
            set { Engine.timeScale = value; }
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static bool mouseUp;
        internal static Vector3 mouse;
        internal static Vector3 tilt;

        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        /// <summary>
        /// Only button 0 can ever report up here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector3 acceleration { get { return tilt; } }

        public static float GetAxis(string axisName)
        {
            // Unity reads this axis from keys or a joystick, while here it is the tilt's x clamped
            // to -1..1, so a tilt of 1.7 gives 1; any other axis name gives 0 here, where Unity
            // throws for an axis that is not set up.
            return axisName == "Horizontal" ? Mathf.Clamp(tilt.x, -1, 1) : 0;
        }

        internal static void EndFrame()
        {
            keysUp.Clear();
            mouseUp = false;
        }

        internal static void Clear()
        {
            EndFrame();
            mouse = Vector3.zero;
            tilt = Vector3.zero;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    // A 480 x 800 portrait device.
    public static class Screen
    {
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }

        // The device's sleep setting: printed, as there is no device.
        public static int sleepTimeout
        {
            set { Console.Out.WriteLine(value == SleepTimeout.NeverSleep ? "[screen] never sleeps" : "[screen] sleeps after " + value + " s"); }
        }
    }

    // Orthographic only.
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;

        // The first enabled camera tagged MainCamera on an active object.
        public static Camera mainCamera
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = Screen.height / 2f;
            return new Vector3(v.x / orthographicSize * h + Screen.width / 2f, v.y / orthographicSize * h + h, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = Screen.height / 2f;
            var v = new Vector3((position.x - Screen.width / 2f) / h * orthographicSize, (position.y - h) / h * orthographicSize, position.z);
            return transform.position + transform.rotation * v;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown,
    }

    public static class Application
    {
        /// <summary>
        /// Always reports Android and never the editor, whatever machine actually runs the code.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }

        // From LANGUAGE or LANG ("ko_KR.UTF-8"); English when unknown.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("LANGUAGE");
                if (string.IsNullOrEmpty(env))
                {
                    env = Environment.GetEnvironmentVariable("LANG") ?? "";
                }
                string code = env.Split(':')[0].Split('.')[0].Split('_')[0];
                try
                {
                    string english = CultureInfo.GetCultureInfo(code).EnglishName.Split(' ')[0];
                    if (code.Length >= 2 && Enum.TryParse(english, out SystemLanguage lang))
                    {
                        return lang;
                    }
                }
                catch (CultureNotFoundException)
                {
                }
                return SystemLanguage.English;
            }
        }

        // The program ends at the end of the frame, as the player does.
        public static void Quit() { Engine.quitting = true; }

        public static void LoadLevel(int index) { Engine.pendingLevel = index; }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            Engine.pendingLevel = index;
            Engine.pendingOp = new AsyncOperation();
            return Engine.pendingOp;
        }
    }

    // Kept as one JSON object in the file given to Host.Reset.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string path;

        internal static void Load(string file)
        {
            path = file;
            prefs = new Dictionary<string, object>();
            if (file == null || !File.Exists(file))
            {
                return;
            }
            foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
            {
                JsonElement v = p.Value;
                prefs[p.Key] = v.ValueKind != JsonValueKind.Number ? v.GetString()
                    : v.TryGetInt32(out int i) ? i : (object)v.GetSingle();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }

        public static void Save()
        {
            if (path != null)
            {
                File.WriteAllText(path, JsonSerializer.Serialize(prefs));
            }
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
    }

    // The request is made at once: it is done when constructed. Sent through http_proxy when set.
    public sealed class WWW
    {
        static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();

        public string text { get; } = "";
        public string error { get; }

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            try
            {
                using HttpResponseMessage r = form == null
                    ? Client().GetAsync(url).Result
                    : Client().PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                text = r.Content.ReadAsStringAsync().Result;
                if (!r.IsSuccessStatusCode)
                {
                    error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
            }
        }

        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
            if (!clients.TryGetValue(proxy, out HttpClient client))
            {
                var handler = new HttpClientHandler();
                if (proxy != "")
                {
                    handler.Proxy = new WebProxy(proxy);
                }
                client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
                clients[proxy] = client;
            }
            return client;
        }
    }

    // The app's Java side: the class AndroidActivity of the Plugins assembly plays every Java class.
    public class AndroidJavaClass
    {
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            // The class name is ignored apart from the error message, so every Java class name
            // maps to the same AndroidActivity type.
            type = Type.GetType("AndroidActivity, Plugins");
            if (type == null)
            {
                Debug.LogError("No Java side for " + className);
            }
        }

        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Call(methodName, args); }

        object Call(string methodName, object[] args)
        {
            MethodInfo m = type?.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
            if (m == null)
            {
                // A missing method only logs an error and gives null here, whereas Unity's
                // AndroidJavaClass raises an exception when the class or method cannot be found.
                Debug.LogError("No Java method " + methodName);
                return null;
            }
            try
            {
                return m.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
    }

    // No output device: each call prints a line.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
            Console.Out.WriteLine("[music] play " + (clip == null ? "(none)" : clip.name));
        }

        public void Stop()
        {
            Console.Out.WriteLine("[music] stop");
        }

        /// <summary>
        /// The volume scale is ignored; nothing is played, and only a line naming the clip is
        /// printed.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            Console.Out.WriteLine("[sound] play " + (clip == null ? "(none)" : clip.name));
        }
    }

    public sealed class ParticleSystem : Component
    {
        public float playbackSpeed = 1;

        public void Play()
        {
            Console.Out.WriteLine("[particles] " + name + " play");
        }

        public void Stop()
        {
            Console.Out.WriteLine("[particles] " + name + " stop");
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    // Centred on its object; overlap is checked in x and y.
    public sealed class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // Only assets registered through Host.AddResource under this exact path exist here;
            // Unity loads them from the project's Resources folders.
            return Engine.resources.TryGetValue(path, out Object o) ? o : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
    }
}
