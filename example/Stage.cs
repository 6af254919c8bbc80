// Does Unity's part for one scene: starts the game server stand-in, sets the preferences that earlier scenes
// left behind, builds the scene's objects for one script, calls the script as Unity would, and reports the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EasyMobile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Stage
{
    // Long enough for the scripts' loops over the server's data.
    const int ArrayLength = 8;
    // The preferences that the scripts read with GetInt; every other one is a string.
    static readonly string[] IntPrefs = { "Coins", "EntryFees" };
    static readonly Type[] SceneTypes = { typeof(GameObject), typeof(Text), typeof(Image), typeof(Button) };
    static string server;

    readonly List<(string label, GameObject obj, bool sceneObject)> objects = new List<(string, GameObject, bool)>();
    public MonoBehaviour script { get; private set; }

    public static Stage Run(string scriptName, string method = null, IDictionary<string, string> prefs = null,
        IEnumerable<string> open = null, Dictionary<string, object> tap = null)
    {
        // A GAME_SERVER set already is kept: an address where nothing answers stands for a phone without network.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
            Environment.SetEnvironmentVariable("GAME_SERVER", server ??= GameServer.Start());
        Type type = typeof(BackController).Assembly.GetTypes().FirstOrDefault(t => t.Name == scriptName && t.IsSubclassOf(typeof(MonoBehaviour)))
            ?? throw new ArgumentException("no script named " + scriptName);
        if (method != null && type.GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes) == null)
            throw new ArgumentException(scriptName + " has no public method " + method);
        foreach (var pref in prefs ?? new Dictionary<string, string>())
        {
            if (pref.Key == "Product_ID")
                throw new ArgumentException("Product_ID is set by a purchase alone");
            if (IntPrefs.Contains(pref.Key))
                PlayerPrefs.SetInt(pref.Key, int.Parse(pref.Value));
            else
                PlayerPrefs.SetString(pref.Key, pref.Value);
        }

        // A new scene: the previous scene's objects are gone, the EasyMobile runtime object, created once, stays.
        GameObject.live.RemoveAll(o => o.name != "EasyMobile");
        // The EasyMobile runtime object that the app's first scene creates and every later scene keeps.
        if (NotificationManager.Instance == null && type != typeof(NotificationManager))
            Call(new GameObject("EasyMobile").AddComponent<NotificationManager>(), "Awake", "OnEnable", "Start");

        var stage = new Stage();
        stage.Add(typeof(GameObject), "NotActive");
        stage.objects[0].obj.SetActive(true);
        var host = new GameObject(scriptName);
        stage.script = (MonoBehaviour)host.AddComponent(type);
        foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (SceneTypes.Contains(field.FieldType))
                field.SetValue(stage.script, stage.Add(field.FieldType, field.Name));
            else if (field.FieldType.IsArray && SceneTypes.Contains(field.FieldType.GetElementType()))
            {
                var array = Array.CreateInstance(field.FieldType.GetElementType(), ArrayLength);
                for (int i = 0; i < ArrayLength; i++)
                    array.SetValue(stage.Add(field.FieldType.GetElementType(), field.Name + "[" + i + "]"), i);
                field.SetValue(stage.script, array);
            }
        }
        foreach (string label in open ?? Enumerable.Empty<string>())
            (stage.objects.Find(o => o.label == label).obj ?? throw new ArgumentException("no object named " + label)).SetActive(true);

        SceneManager.requested = null;
        var frame = System.Diagnostics.Stopwatch.StartNew();
        Call(stage.script, "Awake", "OnEnable", "Start");
        if (method != null)
        {
            EventSystem.current.currentSelectedGameObject = new GameObject(method);
            Call(stage.script, method);
        }
        if (tap != null)
            OneSignal.Tap("A notification", tap);
        Time.deltaTime = (float)frame.Elapsed.TotalSeconds;
        Call(stage.script, "Update", "OnGUI", "OnDisable");
        return stage;
    }

    // Calls each method that the script has, unless the script was destroyed; an exception is logged, as in Unity.
    static void Call(MonoBehaviour script, params string[] methods)
    {
        foreach (string name in methods)
        {
            MethodInfo method = script.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes);
            if (method == null || !script.gameObject.components.Contains(script))
                continue;
            try
            {
                method.Invoke(script, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    // The object for a field. A scene GameObject is hidden until a script shows it, holds a Text, an Image and a
    // Button, and has one child; a Text, Image or Button field gets that component on an object of its own.
    object Add(Type type, string label)
    {
        var obj = new GameObject(label);
        objects.Add((label, obj, type == typeof(GameObject)));
        if (type != typeof(GameObject))
            return obj.AddComponent(type);
        obj.SetActive(false);
        obj.AddComponent<Text>();
        obj.AddComponent<Image>();
        obj.AddComponent<Button>();
        var child = new GameObject(label + " child");
        child.SetActive(false);
        child.transform.SetParent(obj.transform);
        return obj;
    }

    public string scene => SceneManager.requested;

    // Each object's state that the player would see, one line an object that shows anything, and the scene asked for.
    public string Report()
    {
        var lines = new List<string>();
        foreach (var (label, obj, sceneObject) in objects)
        {
            var parts = new List<string>();
            if (sceneObject && obj.activeSelf)
                parts.Add("shown");
            if (sceneObject && obj.transform.GetChild(0).gameObject.activeSelf)
                parts.Add("child shown");
            if (obj.name != label)
                parts.Add("named " + obj.name);
            if (!string.IsNullOrEmpty(obj.GetComponent<Text>()?.text))
                parts.Add("\"" + obj.GetComponent<Text>().text + "\"");
            if (obj.GetComponent<Image>()?.sprite is Sprite sprite)
                parts.Add("sprite " + sprite.texture.width + "x" + sprite.texture.height);
            if (obj.GetComponent<Button>() is Button button && !button.enabled)
                parts.Add("button disabled");
            if (parts.Count > 0)
                lines.Add(label + ": " + string.Join(", ", parts));
        }
        lines.Add("scene asked for: " + (scene ?? "none"));
        return string.Join(Environment.NewLine, lines);
    }
}
