using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Values handed from one scene to the next; its object is kept through scene loads.
/// </summary>
public class SceneTransaction : MonoBehaviour {
    private static SceneTransaction instance;

    private readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public static SceneTransaction Instance {
        get {
            if (!instance) {
                GameObject holder = new GameObject("SceneTransaction");
                DontDestroyOnLoad(holder);
                instance = holder.AddComponent<SceneTransaction>();
            }
            return instance;
        }
    }

    public void Put(string tag, object value) {
        values[tag] = value;
    }

    /// <summary>Takes the stored value out, or gives the fallback when none is stored.</summary>
    public T Pop<T>(string tag, T fallback) {
        object value;
        if (!values.TryGetValue(tag, out value)) {
            return fallback;
        }
        values.Remove(tag);
        return (T)value;
    }
}
