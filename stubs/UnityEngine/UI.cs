// Stand-in for Unity's UI, scene and event-system parts that the scripts call.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene asked for last.
        internal static string requested;

        public static void LoadScene(string sceneName)
        {
            requested = sceneName;
            Debug.Log("SceneManager.LoadScene: " + sceneName);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        public GameObject currentSelectedGameObject { get; internal set; }
    }
}
