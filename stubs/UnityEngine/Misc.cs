// Stand-in for the Unity engine (headless, no renderer): preferences kept in memory for the run, the log,
// resources that the host adds, inspector attributes, lights, audio, animator, renderers and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine {
    public static class PlayerPrefs {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    /// <summary>Writes to Debug.output (nothing by default).</summary>
    public static class Debug {
        public static TextWriter output = TextWriter.Null;
        public static void Log(object message) { output.WriteLine(message); }
        public static void LogError(object message) { output.WriteLine("Error: " + message); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Resources {
        internal static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

        /// <summary>Host side: puts an asset under a path; a GameObject leaves the scene and becomes a prefab.</summary>
        public static void Add(string path, Object asset) {
            if (asset is GameObject g) g.asset = true;
            assets.Add((path, asset));
        }

        public static T[] LoadAll<T>(string path) where T : Object {
            return assets.Where(a => a.path == path).Select(a => a.asset).OfType<T>().ToArray();
        }
    }

    public class SpaceAttribute : Attribute { }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute {
        public readonly int order;
        public DefaultExecutionOrder(int order) { this.order = order; }
    }

    public enum LightType { Spot, Directional, Point, Area }

    public class Light : Behaviour { }

    public class AudioClip : Object {
        public float length;
    }

    /// <summary>Plays until Stop; no sound is made.</summary>
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener {
        public static bool pause;
    }

    public class Animator : Behaviour {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }
    }

    public class Sprite : Object { }

    [Serializable]
    public class Material {
        public Color color = Color.white;
    }

    public class Renderer : Component {
        public Material material = new Material();
    }

    /// <summary>
    /// A real HTTP GET, made at once. The url's host is replaced by WWW.host (127.0.0.1 by default,
    /// "host:port" allowed), so no run reaches outside this machine; a failure sets error.
    /// </summary>
    public class WWW {
        public static string host = "127.0.0.1";
        public readonly string error;
        public readonly bool isDone = true;

        public WWW(string url) {
            UriBuilder uri = new UriBuilder(url);
            string[] parts = host.Split(':');
            uri.Host = parts[0];
            if (parts.Length > 1) uri.Port = int.Parse(parts[1]);
            try {
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                    client.GetAsync(uri.Uri).Result.EnsureSuccessStatusCode();
            } catch (Exception e) {
                error = (e.InnerException ?? e).Message;
            }
        }
    }
}
