// A plain stand-in for the Unity engine, which is a host program and not rebuilt here. It holds only
// the engine members that src/ calls, plus the engine's own part that runs the scripts: loading a
// scene, frames, messages and coroutines. Clicks are delivered with GameObject.SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// The engine's own part: the loaded scene, frames, messages and coroutines.
/// </summary>
public static class Engine
{
    internal static List<GameObject> scene = new List<GameObject>();
    internal static List<Routine> routines = new List<Routine>();
    private static double time;

    /// <summary>
    /// Loads these objects as the scene, in place of the one before, and sends each component Awake.
    /// </summary>
    public static void Load(params GameObject[] objects)
    {
        scene = new List<GameObject>(objects);
        routines.Clear();
        foreach (GameObject o in objects)
        {
            o.SendMessage("Awake");
        }
    }

    /// <summary>
    /// Runs one frame: Start for each behaviour that has not started, then Update, then the
    /// coroutines whose wait is over.
    /// </summary>
    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        time += deltaTime;
        GameObject[] objects = scene.ToArray();
        foreach (GameObject o in objects)
        {
            foreach (Component c in o.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }
        foreach (GameObject o in objects)
        {
            o.SendMessage("Update");
        }
        foreach (Routine r in routines.ToArray())
        {
            if (routines.Contains(r) && time >= r.until)
            {
                Step(r);
            }
        }
    }

    internal static void Run(MonoBehaviour owner, IEnumerator routine)
    {
        Routine r = new Routine { owner = owner, routine = routine };
        routines.Add(r);
        Step(r);
    }

    private static void Step(Routine r)
    {
        if (r.routine.MoveNext())
        {
            r.until = time + ((r.routine.Current as WaitForSeconds)?.seconds ?? 0);
        }
        else
        {
            routines.Remove(r);
        }
    }

    /// <summary>
    /// Calls the message method of that name, private or public, as the engine does.
    /// </summary>
    internal static void Send(Component c, string message)
    {
        MethodInfo method = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    internal class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator routine;
        public double until;
    }
}

public class Object
{
    public string name;

    /// <summary>
    /// Adds a copy of the object to the scene at the position and sends it Awake. Fields of the
    /// copied components that pointed at the original or its components point at the copy's.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = (GameObject)original.MemberwiseClone();
        copy.components = new List<Component>();
        Dictionary<object, object> copies = new Dictionary<object, object> { [original] = copy };
        foreach (Component c in original.components)
        {
            Component clone = (Component)c.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
            copies[c] = clone;
        }
        foreach (Component clone in copy.components)
        {
            foreach (FieldInfo field in clone.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object value = field.GetValue(clone);
                if (value != null && copies.TryGetValue(value, out object mapped))
                {
                    field.SetValue(clone, mapped);
                }
            }
        }
        copy.transform.position = position;
        Engine.scene.Add(copy);
        copy.SendMessage("Awake");
        return copy;
    }

    public static T FindObjectOfType<T>() where T : Object
    {
        foreach (GameObject o in Engine.scene)
        {
            T found = o.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
    }

    public Transform transform => (Transform)components[0];

    public static GameObject Find(string name) => Engine.scene.Find(o => o.name == name);

    public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.Find(o => o.tag == tag);

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>()
    {
        foreach (Component c in components)
        {
            if (c is T found)
            {
                return found;
            }
        }
        return default;
    }

    public void SendMessage(string methodName)
    {
        foreach (Component c in components.ToArray())
        {
            Engine.Send(c, methodName);
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 position;
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

    public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
}

public class Sprite : Object
{
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public int sortingOrder;
}

public class Animator : Component
{
    private Dictionary<string, bool> bools;

    public void SetBool(string name, bool value) => (bools ??= new Dictionary<string, bool>())[name] = value;

    public bool GetBool(string name) => bools != null && bools.TryGetValue(name, out bool value) && value;
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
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

    public static Vector2 zero => new Vector2(0, 0);

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

    public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;

    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

    public override bool Equals(object other) => other is Vector2 v && v == this;

    public override int GetHashCode() => (x, y).GetHashCode();

    /// <summary>
    /// Moves from current toward target by at most maxDistanceDelta, landing exactly on target.
    /// </summary>
    public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
    {
        float dx = target.x - current.x, dy = target.y - current.y;
        float distance = (float)Math.Sqrt(dx * dx + dy * dy);
        if (distance <= maxDistanceDelta)
        {
            return target;
        }
        return new Vector2(current.x + dx / distance * maxDistanceDelta, current.y + dy / distance * maxDistanceDelta);
    }
}

public struct Quaternion
{
    public static Quaternion identity => new Quaternion();
}

public static class Random
{
    private static System.Random random = new System.Random();

    public static void InitState(int seed) => random = new System.Random(seed);

    // The int overload excludes max, the float one includes it.
    public static int Range(int min, int max) => random.Next(min, max);

    public static float Range(float min, float max) => min + (max - min) * random.Next(16777217) / 16777216f;
}

public static class Mathf
{
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
}

public static class Time
{
    public static float deltaTime { get; internal set; }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);

    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header)
    {
    }
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}
