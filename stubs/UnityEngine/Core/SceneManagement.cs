// Stand-in for UnityEngine.SceneManagement: scenes are builders the Host registers; a script's load happens at the end of the frame (engine stub; see README).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here; Unity's LoadSceneMode also offers Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public partial struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static partial class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => Request(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.pendingOps.Add(op);
            Request(sceneName);
            return op;
        }

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        static void Request(string sceneName)
        {
            Engine.pendingScene = sceneName;
            Host.RaiseLoadRequested(sceneName);
        }

        internal static void RaiseLoaded(string name)
        {
            var handlers = sceneLoaded;
            if (handlers == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> h in handlers.GetInvocationList())
                Engine.Safe(() => h(new Scene(name), LoadSceneMode.Single));
        }

        internal static void Reset() => sceneLoaded = null;
    }
}
