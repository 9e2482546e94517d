// Stand-in for the Unity engine: scenes (UnityEngine.SceneManagement). The host registers each
// scene by name with the code that builds its root objects, as the editor's scene files would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Additive,
    }

    public class Scene
    {
        internal readonly List<GameObject> m_Roots = new List<GameObject>();

        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public GameObject[] GetRootGameObjects() => m_Roots.ToArray();

        internal void Add(GameObject root)
        {
            root.m_Scene = this;
            m_Roots.Add(root);
        }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Func<GameObject[]>> s_Builders = new Dictionary<string, Func<GameObject[]>>();
        internal static readonly List<Scene> s_Loaded = new List<Scene>();

        /// <summary>
        /// Where Instantiate puts a new root object: the first loaded scene.
        /// </summary>
        internal static Scene activeScene => s_Loaded.FirstOrDefault();

        public static int sceneCount => s_Loaded.Count;

        public static void Register(string name, Func<GameObject[]> build) => s_Builders[name] = build;

        public static Scene GetSceneAt(int index) => s_Loaded[index];

        public static void LoadScene(string name)
        {
            foreach (Scene scene in s_Loaded.ToList())
                Unload(scene);
            Load(name);
        }

        /// <summary>
        /// Loads at once beside the loaded scenes, so the operation is done when it is returned.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            Load(name);
            return new AsyncOperation { progress = 1 };
        }

        /// <summary>
        /// A name that is not loaded unloads nothing and gives no operation.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string name)
        {
            Scene scene = s_Loaded.FirstOrDefault(s => s.name == name);
            if (scene == null)
                return null;
            Unload(scene);
            return new AsyncOperation { progress = 1 };
        }

        /// <summary>
        /// Builds the whole scene first, so serialized fields are set before any Awake, then wakes
        /// its objects in the order built.
        /// </summary>
        static void Load(string name)
        {
            var scene = new Scene(name);
            foreach (GameObject root in s_Builders[name]())
                scene.Add(root);
            s_Loaded.Add(scene);
            foreach (GameObject root in scene.m_Roots.ToList())
                Engine.Activate(root);
        }

        static void Unload(Scene scene)
        {
            s_Loaded.Remove(scene);
            foreach (GameObject root in scene.m_Roots.ToList())
                Object.Destroy(root);
        }
    }
}
