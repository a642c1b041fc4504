// A stand-in for Unity's engine, not the engine: what the scripts call, and what it does for them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeFieldAttribute : Attribute
{
}

public class Object
{
    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() => Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
    /// <summary>
    /// Compares references only; Unity also makes a destroyed object compare equal to null.
    /// </summary>
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !ReferenceEquals(a, b);
}

public class GameObject : Object
{
    public int layer;
    public bool activeSelf = true;
    public Transform transform = new();
    internal List<Component> components = new();

    public GameObject()
    {
        Engine.objects.Add(this);
    }

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SendMessage(string methodName, object value = null)
    {
        foreach (Component component in components.ToArray())
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A method no component declares is skipped silently here, whereas Unity's SendMessage
            // by default logs an error when nothing receives it.
            method?.Invoke(component, method.GetParameters().Length > 0 ? new[] { value } : null);
        }
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
}

public record WaitForSeconds(float seconds);

public static class Engine
{
    internal static List<GameObject> objects = new();
    private static Dictionary<IEnumerator, int> coroutines = new();
    private static int frame;

    // Clears the world, builds the scene, then calls Awake in the order the objects were made.
    public static void Load(Action build)
    {
        objects.Clear();
        coroutines.Clear();
        Time.timeScale = 1;
        build();
        // Awake goes to inactive objects too, unlike Unity, which calls it only once an object is
        // active.
        objects.ForEach(o => o.SendMessage("Awake"));
    }

    // FixedUpdate on active objects, then the coroutines whose wait has passed.
    public static void Step(int steps)
    {
        for (int i = 0; i < steps && Time.timeScale > 0; i++)
        {
            frame++;
            objects.Where(o => o.activeSelf).ToList().ForEach(o => o.SendMessage("FixedUpdate"));
            foreach (IEnumerator routine in coroutines.Where(c => c.Value <= frame).Select(c => c.Key).ToArray())
            {
                coroutines.Remove(routine);
                Resume(routine);
            }
        }
    }

    internal static void Resume(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            // Waits count fixed steps: WaitForSeconds(0.5) resumes 25 steps on and any other yield
            // one step on, whereas Unity times coroutines by scaled frame time.
            coroutines[routine] = frame + (routine.Current is WaitForSeconds wait ? (int)Math.Round(wait.seconds / Time.deltaTime) : 1);
        }
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Vector3 eulerAngles;

    // Moves in the object's own frame, turned by its rotation about Y.
    public void Translate(Vector3 translation)
    {
        float yaw = eulerAngles.y * MathF.PI / 180, sin = MathF.Sin(yaw), cos = MathF.Cos(yaw);
        position += new Vector3(translation.x * cos + translation.z * sin, translation.y, translation.z * cos - translation.x * sin);
    }

    public void Rotate(Vector3 axis, float angle) => eulerAngles += axis * angle;
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => default;
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    /// <summary>
    /// A zero vector gives NaN here, where Unity returns zero.
    /// </summary>
    public Vector3 normalized => this * (1 / magnitude);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public record struct Color(float r, float g, float b, float a = 1)
{
    public static Color black => new Color(0, 0, 0);
    public static Color white => new Color(1, 1, 1);
}

public static class Time
{
    public static float deltaTime = 0.02f;
    public static float timeScale = 1;
}

public static class Random
{
    private static System.Random random = new();
    public static void InitState(int seed) => random = new(seed);
    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class Collider : Component
{
}

public enum ForceMode
{
    Impulse
}

public class Rigidbody : Component
{
    public Vector3 velocity;

    // An impulse on a body of mass 1.
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    private void FixedUpdate() => transform.position += velocity * Time.deltaTime;
}

public class Animator : Component
{
    public string trigger;

    public void SetTrigger(string name) => trigger = name;
}

public class Animation : Component
{
    public string clip;

    public void CrossFade(string animation) => clip = animation;
}

public class AudioSource : Component
{
    public bool isPlaying;

    public void Play() => isPlaying = true;
}

public class SkinnedMeshRenderer : Component
{
    public bool enabled;
}
