// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by the host (see Engine.RegisterScene).
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public GameObject[] GetRootGameObjects() => Engine.Roots(buildIndex);
    }

    public static class SceneManager
    {
        public static Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene };

        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene { buildIndex = buildIndex };

        // Takes effect at the end of the frame, as in Unity.
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestLoad(sceneBuildIndex);
        }

        internal static void RaiseLoaded(int buildIndex)
        {
            // A handler that throws is logged and the others still run, as in Unity.
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    handler(new Scene { buildIndex = buildIndex }, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Engine.Errors.Add(e);
                    Console.Error.WriteLine(e);
                }
            }
        }
    }
}
