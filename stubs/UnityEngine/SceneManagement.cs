// Stand-in for UnityEngine.SceneManagement: LoadScene takes effect at the end of the frame: every
// object not kept by DontDestroyOnLoad is destroyed and the scene is built again by the builder
// that the host registered for its name (there are no scene files).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pendingLoad;

        public static void RegisterBuilder(string sceneName, Action build) => builders[sceneName] = build;

        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded");
            pendingLoad = sceneName;
        }

        // Builds the scene now, as the player does for the first scene.
        public static void Build(string sceneName)
        {
            EngineLoop.BeginLoad();
            try { builders[sceneName](); }
            finally { EngineLoop.EndLoad(); }
        }
    }
}
