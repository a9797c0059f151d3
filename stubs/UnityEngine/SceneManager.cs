// Stand-in for the Unity engine (headless, no renderer): scenes are builders that the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
    }

    public static class SceneManager {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;
        static Scene active;

        /// <summary>Host side: the code that makes the named scene's objects.</summary>
        public static void Register(string name, Action builder) { builders[name] = builder; }

        public static void LoadScene(string name) { pending = name; }

        public static Scene GetActiveScene() { return active; }

        /// <summary>At the end of the frame: destroys all but DontDestroyOnLoad objects, then builds the scene.</summary>
        internal static void EndFrame() {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (GameObject g in Engine.objects.Where(g => !g.asset && !g.kept && !g.transform.parent).ToList()) Object.Destroy(g);
            Physics.overlaps.Clear();
            active.name = name;
            Engine.Build(builders[name]);
        }

        internal static void Reset() {
            builders.Clear();
            pending = null;
            active.name = null;
        }
    }
}
