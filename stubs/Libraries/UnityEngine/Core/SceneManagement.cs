// Stand-in for Unity's SceneManager and Scene (UnityEngine.SceneManagement): a scene is built by the game's [SceneBuilder] class.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Stand-in only: marks the static class whose static Build(string sceneName) creates a scene's root objects.
    /// Awake/OnEnable of what it creates run after it returns, in creation order (fields can be wired first).
    /// sceneNames (optional) gives the build order for LoadScene(int).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SceneBuilderAttribute : Attribute
    {
        public readonly string[] sceneNames;
        public SceneBuilderAttribute(params string[] sceneNames) { this.sceneNames = sceneNames ?? new string[0]; }
    }

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        internal int m_BuildIndex;

        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_BuildIndex; } }
        public bool isLoaded { get { return m_Name != null; } }
        public bool IsValid() { return m_Name != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects() { return Engine.RootGameObjects().ToArray(); }
    }

    public static class SceneManager
    {
        static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCount { get { return active.isLoaded ? 1 : 0; } }

        public static Scene GetActiveScene() { return active; }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, then builds the scene (at the end of the frame when called from a game callback).</summary>
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(SceneNameOf(sceneBuildIndex)); }

        static string SceneNameOf(int index)
        {
            foreach (var t in Engine.GameTypes())
                foreach (SceneBuilderAttribute a in t.GetCustomAttributes(typeof(SceneBuilderAttribute), false))
                    if (index >= 0 && index < a.sceneNames.Length) return a.sceneNames[index];
            return index.ToString();
        }

        static int IndexOf(string name)
        {
            foreach (var t in Engine.GameTypes())
                foreach (SceneBuilderAttribute a in t.GetCustomAttributes(typeof(SceneBuilderAttribute), false))
                    return Array.IndexOf(a.sceneNames, name);
            return -1;
        }

        internal static void SetActive(string name)
        {
            active = new Scene { m_Name = name, m_BuildIndex = IndexOf(name) };
            Time.levelLoadD = Time.timeD;
        }

        internal static void RaiseLoaded()
        {
            var h = sceneLoaded;
            if (h == null) return;
            try { h(active, LoadSceneMode.Single); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void ResetState() { active = default(Scene); }
    }
}
