// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, Transform and
// MonoBehaviour, with the members the scripts call. Coroutines and Invoke run on the caller's thread and wait
// where the script waits, so each call returns once its work is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        // The scripts destroy components only.
        public static void Destroy(Object obj) => ((Component)obj).gameObject.components.Remove((Component)obj);
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            live.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => live.Find(o => o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) => parent.children.Add(this);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the coroutine to its end; an exception ends this coroutine only and is logged, as in Unity.
        public void StartCoroutine(IEnumerator routine)
        {
            try
            {
                while (routine.MoveNext())
                {
                    if (routine.Current is WWW www)
                        www.Wait();
                    else if (routine.Current is WaitForSeconds wait)
                        Thread.Sleep(TimeSpan.FromSeconds(wait.seconds));
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void Invoke(string methodName, float time)
        {
            Thread.Sleep(TimeSpan.FromSeconds(time));
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
        }
    }
}
