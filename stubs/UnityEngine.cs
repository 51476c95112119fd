// Stand-in for the Unity engine: the called members, and Engine.Frame, which the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    private Object Owner => (this as Component)?.gameObject ?? this;

    public static implicit operator bool(Object o) => o != null && !o.Owner.destroyed;

    public override string ToString() => Owner.name;

    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

    // With a parent, the position is local to it.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        // The copy keeps the original's name, whereas Unity appends "(Clone)".
        GameObject copy = new GameObject(original.name);
        copy.SetActive(original.activeSelf);
        copy.transform.SetParent(parent, false);
        copy.transform.localPosition = position;
        copy.transform.rotation = rotation;
        foreach (Transform child in original.transform.children)
        {
            Instantiate(child.gameObject, child.localPosition, child.rotation, copy.transform);
        }
        foreach (Component component in original.components.Skip(1))
        {
            copy.Add((Component)component.MemberwiseClone());
        }
        return copy;
    }
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    private bool active = true;

    public GameObject(string name)
    {
        this.name = name;
        Add(new Transform());
        Engine.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// This only sets the flag, whereas Unity also sends OnEnable or OnDisable to the object's
    /// enabled behaviours.
    /// </summary>
    public void SetActive(bool value) => active = value;

    public T AddComponent<T>() where T : Component, new() => Add(new T());

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    internal T Add<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        if (component is Behaviour behaviour && activeInHierarchy)
        {
            behaviour.Send("Awake");
            if (behaviour.enabled)
            {
                behaviour.Send("OnEnable");
            }
        }
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>(bool includeInactive = false) where T : Component
    {
        if (!includeInactive && !gameObject.activeInHierarchy)
        {
            return null;
        }
        return GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>(includeInactive)).FirstOrDefault(c => c != null);
    }
}

public class Transform : Component
{
    internal readonly List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion rotation;

    public Transform parent { get; private set; }
    public int childCount => children.Count;
    public Vector3 eulerAngles => rotation.eulerAngles;

    public Vector3 position
    {
        // Only parent offsets are added here, whereas Unity also applies each parent's rotation
        // and scale.
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public Transform GetChild(int index) => children[index];

    // Each call keeps the local coordinates.
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        // worldPositionStays is ignored here; Unity, when it is true, keeps the world position
        // instead.
        this.parent?.children.Remove(this);
        this.parent = parent;
        parent?.children.Add(this);
    }
}

public class Behaviour : Component
{
    private bool isEnabled = true;
    internal bool started;

    public bool enabled
    {
        get => isEnabled;
        set
        {
            // OnEnable or OnDisable is sent even on an inactive object, whereas Unity sends them
            // only while the object is active in the hierarchy.
            if (isEnabled != value)
            {
                isEnabled = value;
                Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    internal void Send(string message)
    {
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
    }
}

public class MonoBehaviour : Behaviour
{
    public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
}

public class ScriptableObject : Object
{
}

public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    private static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame, float time)> routines = new();
    private static int frame;

    public static void Frame(float seconds)
    {
        frame++;
        Time.realtimeSinceStartup += seconds;
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        List<Behaviour> live = Live().ToList();
        foreach (Behaviour behaviour in live.Where(b => b && !b.started))
        {
            behaviour.started = true;
            behaviour.Send("Start");
        }
        foreach (Behaviour behaviour in live.Where(b => b && b.enabled))
        {
            behaviour.Send("Update");
        }
        var due = routines.FindAll(r => r.frame <= frame && r.time <= Time.time);
        routines.RemoveAll(due.Contains);
        foreach (var r in due.Where(r => r.owner))
        {
            Step(r.owner, r.routine);
        }
        Input.keys.Clear();
    }

    internal static void Step(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            routines.Add((owner, routine, frame + 1, routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0));
        }
    }

    internal static void Clear()
    {
        foreach (Behaviour behaviour in Live())
        {
            behaviour.Send("OnDisable");
        }
        objects.ForEach(o => o.destroyed = true);
        objects.Clear();
        routines.Clear();
    }

    private static IEnumerable<Behaviour> Live() => Object.FindObjectsOfType<Behaviour>().Where(b => b.enabled);
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt(Math.Pow(a.x - b.x, 2) + Math.Pow(a.y - b.y, 2) + Math.Pow(a.z - b.z, 2));

    public override string ToString() => $"({x}, {y}, {z})";
}

public record struct Quaternion(Vector3 eulerAngles)
{
    public static Quaternion Euler(float x, float y, float z) => new(new(x, y, z));
}

public static class Random
{
    private static readonly System.Random random = new();

    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time
{
    public static float timeScale = 1, time, deltaTime, realtimeSinceStartup;
}

public enum KeyCode
{
    Escape
}

public static class Input
{
    // What the host presses for the next frame.
    public static readonly HashSet<KeyCode> keys = new();

    public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
}

public static class AudioListener
{
    public static bool pause;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class Rigidbody : Component
{
    public float mass = 1;
}

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    public AudioClip clip;

    public bool isPlaying;

    /// <summary>
    /// isPlaying stays true until Stop, whereas Unity clears it once a non-looping clip ends.
    /// </summary>
    public void Play() => isPlaying = true;

    public void Stop() => isPlaying = false;
}

public record WaitForSeconds(float seconds);

public class SpaceAttribute : Attribute
{
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header)
    {
    }
}

public static class Resources
{
    public static readonly Dictionary<string, Object> assets = new();

    public static T Load<T>(string path) where T : Object => assets.GetValueOrDefault(path) as T;
}

public static class PlayerPrefs
{
    private static readonly Dictionary<string, string> values = new();

    public static string GetString(string key, string defaultValue) => values.GetValueOrDefault(key, defaultValue);

    public static void SetString(string key, string value) => values[key] = value;
}

// A real HTTP GET, which HttpClient sends through http_proxy.
public class WWW
{
    public readonly string error;

    /// <summary>
    /// The constructor blocks until the response arrives, whereas Unity's WWW downloads in the
    /// background and is waited for with yield.
    /// </summary>
    public WWW(string url)
    {
        try
        {
            using HttpClient client = new();
            client.GetAsync(url).Result.EnsureSuccessStatusCode();
        }
        catch (Exception e)
        {
            error = e.Message;
        }
    }
}
