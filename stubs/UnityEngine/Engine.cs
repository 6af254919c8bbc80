// Stand-in for the Unity engine's small types and services that the scripts call: Debug and GUI write to the
// console, Application and SystemInfo describe this machine, Time and Screen hold what the engine loop sets.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Application
    {
        // Setting PERSISTENT_DATA_PATH; unset, a folder in this user's local application data.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuizTournament");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string version => "1.0";
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";

        public static string operatingSystem => RuntimeInformation.OSDescription;

        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public static class Time
    {
        // Seconds since the last frame, set by the engine loop (the example) before each Update.
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    // Draws by writing to the console; no click comes from a button.
    public static class GUI
    {
        public static bool Button(Rect position, string text, GUIStyle style = null)
        {
            Console.WriteLine("GUI.Button: \"" + text + "\"");
            return false;
        }

        public static void Label(Rect position, string text, GUIStyle style) => Console.WriteLine("GUI.Label: " + text);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
    }

    public class Texture2D
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }

        public int height { get; }
    }

    public class Sprite
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

namespace UnityEngine.SocialPlatforms { }

namespace UnityEngine.Networking { }
