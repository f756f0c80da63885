// Stand-in for the Unity engine, not Unity itself: the engine types that the game's scripts call,
// and the player loop that runs them, printing what a player would see or hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool gone;

    internal virtual bool destroyed => gone;

    public virtual string name { get; set; }

    // A destroyed object compares equal to null.
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
    public static bool operator !=(Object a, Object b) => !(a == b);

    // Done at the end of the frame.
    public static void Destroy(Object obj) => PlayerLoop.doomed.Add(obj);

    // Copies the whole object; object arrays in the copy's scripts point at the copy's own parts.
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
    {
        var root = original.gameObject;
        var copies = new Dictionary<Object, Object>();
        foreach (var thing in PlayerLoop.objects.Where(o => o.IsUnder(root)).ToList())
        {
            var copy = new GameObject(thing.name) { activeSelf = thing.activeSelf };
            copy.transform.parent = thing == root ? null : (Transform)copies[thing.transform.parent];
            copy.transform.localPosition = thing.transform.localPosition;
            copy.transform.localScale = thing.transform.localScale;
            copies[thing] = copy;
            copies[thing.transform] = copy.transform;
            foreach (var component in thing.components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }
        }
        var top = (GameObject)copies[root];
        top.name += "(Clone)";
        top.transform.position = position;
        PlayerLoop.Print(top.name + " created");
        foreach (var script in copies.Values.OfType<MonoBehaviour>())
        {
            foreach (var field in script.GetType().GetFields())
            {
                if (field.GetValue(script) is GameObject[] array)
                    field.SetValue(script, Array.ConvertAll(array, o => (GameObject)copies[o]));
            }
            PlayerLoop.Send(script, "Awake");
        }
        return (T)copies[original];
    }
}

public class GameObject : Object
{
    public readonly Transform transform;
    // A prefab is an asset, not part of the scene: it is not updated, shown or hit.
    public bool prefab;
    internal bool activeSelf = true;
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        PlayerLoop.objects.Add(this);
    }

    GameObject parent => transform.parent?.gameObject;

    // Children go with their parent.
    internal override bool destroyed => gone || (parent?.destroyed ?? false);

    internal bool Live => !gone && activeSelf && !prefab && (parent?.Live ?? true);

    internal bool IsUnder(GameObject root) => this == root || (parent?.IsUnder(root) ?? false);

    public void SetActive(bool value)
    {
        if (value != activeSelf)
            PlayerLoop.Print(name + (value ? " shown" : " hidden"));
        activeSelf = value;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        if (component is MonoBehaviour script)
            PlayerLoop.Send(script, "Awake");
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name => gameObject.name;
    internal override bool destroyed => gone || gameObject.destroyed;
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localScale = new(1f, 1f, 1f);
    internal Vector3 localPosition;

    // A child's position follows its parent's.
    public Vector3 position
    {
        get => parent is null ? localPosition : parent.position + localPosition;
        set => localPosition = parent is null ? value : value - parent.position;
    }
}

public class MonoBehaviour : Component
{
    internal bool started;

    // Runs the routine up to its first yield at once.
    public void StartCoroutine(IEnumerator routine) => PlayerLoop.Resume(this, routine);
}

// A plain box: the object's position and scale.
public class Collider2D : Component
{
    internal bool Touches(Collider2D other)
    {
        Vector3 distance = transform.position - other.transform.position, size = transform.localScale + other.transform.localScale;
        return Math.Abs(distance.x) * 2f < size.x && Math.Abs(distance.y) * 2f < size.y;
    }
}

public class AudioSource : Component
{
    public void Play() => PlayerLoop.Print(name + " plays");
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        (this.x, this.y, this.z) = (x, y, z);
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Quaternion
{
    public static Quaternion identity => new();
}

public class WaitForSeconds(float seconds)
{
    internal readonly float seconds = seconds;
}

public class SerializeField : Attribute
{
}

public static class Time
{
    public static float deltaTime => 1f / 60f;
}

public static class Input
{
    // True only in the frame in which a key goes down.
    public static bool anyKeyDown => PlayerLoop.key != null;

    // Vertical_0 is +1 for w and -1 for s; Vertical_1 is +1 for up and -1 for down.
    public static float GetAxis(string axisName) => (axisName, PlayerLoop.key) switch
    {
        ("Vertical_0", "w") or ("Vertical_1", "up") => 1f,
        ("Vertical_0", "s") or ("Vertical_1", "down") => -1f,
        _ => 0f,
    };
}

public static class Random
{
    static readonly System.Random generator = new();

    // Leaves max out.
    public static int Range(int min, int max) => generator.Next(min, max);
}

public static class Debug
{
    public static void LogError(object message) => Console.WriteLine(message);
}

// The loop that Unity would run the scripts in, 60 frames a second.
public static class PlayerLoop
{
    // Builds each scene by its name, as the scene's file would.
    public static readonly Dictionary<string, Action> scenes = new();
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<Object> doomed = new();
    internal static string key, sceneToLoad;
    static readonly List<(MonoBehaviour owner, IEnumerator routine, double due)> coroutines = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();
    static int frame;
    static bool loading;

    // Seconds since the scene was loaded.
    static double time => frame / 60.0;

    internal static void Print(string change)
    {
        if (!loading)
            Console.WriteLine($"{time:0.00} {change}");
    }

    // Calls a message by name, private methods included, on scripts of active objects only.
    internal static void Send(MonoBehaviour script, string message, params object[] args)
    {
        if (script.gameObject.Live && !script.gone)
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
    }

    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
            coroutines.Add((owner, routine, time + ((WaitForSeconds)routine.Current).seconds));
    }

    // Destroys the scene's objects and builds the named scene anew.
    public static void Load(string scene)
    {
        objects.ForEach(o => o.gone = true);
        objects.Clear();
        coroutines.Clear();
        sceneToLoad = null;
        frame = 0;
        Print("scene " + scene + " loaded");
        loading = true;
        scenes[scene]();
        loading = false;
    }

    // Runs one frame with the given key down, or with none.
    public static void Frame(string keyDown)
    {
        key = keyDown;
        foreach (var script in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
        {
            if (script.gameObject.Live && !script.started)
            {
                script.started = true;
                Send(script, "Start");
            }
            Send(script, "Update");
        }

        foreach (var c in coroutines.Where(c => time >= c.due - 1e-4).ToList())
        {
            coroutines.Remove(c);
            if (!c.owner.destroyed)
                Resume(c.owner, c.routine);
        }

        // Triggers, for the colliders that began to overlap.
        var colliders = objects.Where(o => o.Live).SelectMany(o => o.components.OfType<Collider2D>()).ToList();
        var before = touching;
        touching = new();
        foreach (var (a, b) in colliders.SelectMany((a, i) => colliders.Skip(i + 1).Where(a.Touches).Select(b => (a, b))))
        {
            if (touching.Add((a, b)) && !before.Contains((a, b)))
            {
                Trigger(a, b);
                Trigger(b, a);
            }
        }

        foreach (var obj in doomed)
        {
            if (obj is GameObject && !obj.destroyed)
                Print(obj.name + " destroyed");
            obj.gone = true;
        }
        doomed.Clear();
        objects.RemoveAll(o => o.destroyed);
        frame++;
        if (sceneToLoad != null)
            Load(sceneToLoad);
    }

    // Sent to the scripts on the collider's object and on the objects above it.
    static void Trigger(Collider2D collider, Collider2D other)
    {
        for (var t = collider.transform; t is not null; t = t.parent)
            foreach (var script in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(script, "OnTriggerEnter2D", other);
    }

    // Lists each object on screen with its position and scale.
    public static void Look()
    {
        foreach (var thing in objects.Where(o => o.Live))
            Console.WriteLine($"{thing.name} at {thing.transform.position} scale {thing.transform.localScale}");
    }
}
