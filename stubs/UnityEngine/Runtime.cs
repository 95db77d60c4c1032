// Stand-in for the Unity engine: Debug, Application, PlayerPrefs (in memory), AudioListener,
// AudioSource/AudioClip, Animator, TextMesh, ParticleSystem, Sprite and WWW.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(string text, LogType type)
        {
            string line = (type == LogType.Log ? "" : type + ": ") + text;
            EngineLoop.Log.Add(line);
            Console.WriteLine(line);
            // Listeners get an empty stack trace. Unity passes the captured stack trace text.
            Application.Raise(text, type);
        }

        public static void Log(object message) => Write(message?.ToString() ?? "Null", LogType.Log);
        public static void LogWarning(object message) => Write(message?.ToString(), LogType.Warning);
        public static void LogError(object message) => Write(message?.ToString(), LogType.Error);
        public static void LogException(Exception e) => Write(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, LogType.Exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        internal static void Raise(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        /// <summary>
        /// Only writes a log line. Unity opens the URL with the system browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] bool playing;
        public bool isPlaying => playing;

        /// <summary>
        /// PlayOneShot does nothing, and Play sets isPlaying with nothing to clear it. In Unity,
        /// isPlaying turns false when a non-looping clip ends.
        /// </summary>
        public void PlayOneShot(AudioClip shot) { }
        public void Play() => playing = true;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] Dictionary<int, float> layers = new Dictionary<int, float>();

        /// <summary>
        /// A trigger stays set until it is overwritten. Unity clears a trigger when a transition
        /// consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>
        /// dampTime and deltaTime are ignored and the value is set at once. Unity moves the value
        /// toward the target over the damping time.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => parameters[name] = value;
        public void SetLayerWeight(int layer, float weight) => layers[layer] = weight;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0;
        public float GetLayerWeight(int layer) => layers.TryGetValue(layer, out float w) ? w : 0;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        [NonSerialized] float playedAt = float.NegativeInfinity;

        void OnEnable() => Play();
        public void Play() => playedAt = Time.time;
        public void Stop() => playedAt = float.NegativeInfinity;
        public bool IsAlive(bool withChildren = true) => Time.time - playedAt < duration;
    }

    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>
    /// GET in the background. It never leaves this machine: it goes only through a loopback proxy
    /// named by http_proxy, and otherwise fails at once, with text "" and error set.
    /// </summary>
    public class WWW
    {
        Task<string> request;
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public WWW(string url)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            if (string.IsNullOrEmpty(proxy) || !Uri.TryCreate(proxy, UriKind.Absolute, out Uri p) || !(p.IsLoopback))
            {
                error = "Cannot resolve destination host";
                isDone = true;
                return;
            }
            var client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(p), UseProxy = true }) { Timeout = TimeSpan.FromSeconds(10) };
            request = client.GetStringAsync(url);
        }

        /// <summary>The frame loop waits for the answer when a coroutine yields this request.</summary>
        internal bool WaitDone()
        {
            if (isDone) return true;
            try { request.Wait(TimeSpan.FromSeconds(10)); text = request.IsCompletedSuccessfully ? request.Result : ""; }
            catch (AggregateException e) { error = e.InnerException?.Message; }
            if (!request.IsCompletedSuccessfully && error == null) error = "Request timeout";
            isDone = true;
            return true;
        }
    }
}
