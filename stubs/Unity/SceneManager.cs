// Stand-in for the Unity engine (not part of the game): scenes. There are no scene files: the host
// registers a builder for each scene name, and loading a scene runs its builder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => SceneManager.loaded.Contains(this);
        public GameObject[] GetRootGameObjects() { var self = this; return Engine.roots.Where(r => r.ownScene == self).ToArray(); }
        /// <summary>
        /// Scenes are equal when their names match, so two loads of one scene name count as the
        /// same scene, unlike Unity, which compares scene handles.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => a.name != b.name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => name?.GetHashCode() ?? 0;

        internal static readonly Scene DontDestroy = new Scene { name = "DontDestroyOnLoad", buildIndex = -1 };
        internal static Scene Current => SceneManager.building ?? SceneManager.GetActiveScene();
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> names = new List<string>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> queue = new List<(string, LoadSceneMode, AsyncOperation)>();
        internal static Scene? building;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>Registers the code that builds a scene's objects (the host's part).</summary>
        public static void Register(string name, Action builder)
        {
            builders[name] = builder;
            if (!names.Contains(name)) names.Add(name);
        }

        public static int sceneCount => loaded.Count;
        public static Scene GetActiveScene() => loaded.Count > 0 ? loaded[0] : new Scene { name = "", buildIndex = -1 };
        public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.name == name);

        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
        public static void LoadScene(string name, LoadSceneMode mode) => queue.Add((name, mode, null));
        /// <summary>
        /// The build index is the order of Register calls; an index out of range throws here, where
        /// Unity logs an error.
        /// </summary>
        public static void LoadScene(int buildIndex) => LoadScene(names[buildIndex]);

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            queue.Add((name, mode, op));
            return op;
        }

        /// <summary>Each frame: an asynchronous load reaches 0.9, then activates once allowed; a plain load activates at once.</summary>
        internal static void ProcessLoads()
        {
            foreach (var item in queue.ToList())
            {
                if (item.op != null && item.op.progress < 0.9f) { item.op.progress = 0.9f; continue; }
                if (item.op != null && !item.op.allowSceneActivation) continue;
                queue.Remove(item);
                Activate(item.name, item.mode);
                item.op?.Complete();
            }
        }

        static void Activate(string name, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(name, out var builder))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToList()) Unload(s);
            }
            var scene = new Scene { name = name, buildIndex = names.IndexOf(name) };
            loaded.Add(scene);
            building = scene;
            Engine.suspendAwake++;
            try { builder(); }
            finally { Engine.suspendAwake--; building = null; }
            foreach (var root in scene.GetRootGameObjects()) Engine.AwakenTree(root);
            sceneLoaded?.Invoke(scene, mode);
        }

        static void Unload(Scene s)
        {
            foreach (var root in s.GetRootGameObjects()) Engine.DestroyNow(root);
            loaded.Remove(s);
            sceneUnloaded?.Invoke(s);
        }

        internal static void Reset()
        {
            loaded.Clear();
            queue.Clear();
        }
    }
}
