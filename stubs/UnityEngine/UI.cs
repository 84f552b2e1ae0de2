// Stand-in for the Unity engine: the UI text and toggle, and scene loading.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };

        /// <summary>The scene goes at the end of the frame and the host builds it again.</summary>
        public static void LoadSceneAsync(string name) => Engine.loadRequested = true;
    }
}
