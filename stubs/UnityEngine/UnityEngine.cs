// A plain stand-in for the Unity engine: only the members that src/ uses. Nothing is drawn.
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public record struct Vector2(float x, float y)
{
    public static Vector2 operator *(Vector2 v, float f) => new(v.x * f, v.y * f);
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => default;
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Quaternion
{
    public static Quaternion identity;
}

public record struct Color(float r, float g, float b, float a)
{
    public static Color white => new(1, 1, 1, 1);
}

public static class Mathf
{
    public static float Pow(float f, float p) => MathF.Pow(f, p);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
}

public static class Random
{
    static System.Random random = new();
    public static float Range(float min, float max) => min + (max - min) * random.NextSingle();
    public static Vector2 insideUnitCircle { get { Vector2 v; do v = new(Range(-1, 1), Range(-1, 1)); while (v.x * v.x + v.y * v.y > 1); return v; } }
}

public static class Time
{
    public static float deltaTime;
}

public class WaitForSeconds(float seconds)
{
    internal float seconds = seconds;
}

public class RequireComponent(Type type) : Attribute
{
    internal Type type = type;
}

public class Object
{
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // The copy is switched on whatever the original's state, unlike Unity, where a clone of an
        // inactive object stays inactive.
        var copy = new GameObject(original.name);
        copy.SetActive(false);
        foreach (var c in original.components)
        {
            var n = c is Transform ? copy.transform : copy.AddComponent(c.GetType());
            foreach (var f in c.GetType().GetFields()) f.SetValue(n, f.GetValue(c));
        }
        copy.transform.position = position;
        copy.SetActive(true);
        return copy;
    }

    public static T[] FindObjectsOfType<T>() => GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    public string name;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        all.Add(this);
        transform = AddComponent<Transform>();
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    internal Component AddComponent(Type type)
    {
        foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        if (activeSelf) (component as MonoBehaviour)?.Call("OnEnable");
        return component;
    }

    public void SetActive(bool value)
    {
        // Switching off calls no OnDisable in this stub, unlike Unity.
        if (value == activeSelf) return;
        activeSelf = value;
        if (value) foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) behaviour.Call("OnEnable");
        else Engine.routines.RemoveAll(r => r.owner.gameObject == this);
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
    public Vector3 position, forward = new(0, 0, 1);

    public void LookAt(Transform target)
    {
        var d = target.position - position;
        forward = new(d.x / d.magnitude, d.y / d.magnitude, d.z / d.magnitude);
    }
}

public class LineRenderer : Component
{
    Vector3[] points = [];
    public bool useWorldSpace;
    public Color startColor, endColor;
    public int positionCount => points.Length;
    public void SetColors(Color start, Color end) => (startColor, endColor) = (start, end);
    public void SetVertexCount(int count) => Array.Resize(ref points, count);
    public void SetPosition(int index, Vector3 position) => points[index] = position;
    public Vector3 GetPosition(int index) => points[index];
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    /// <summary>
    /// Only non-public methods are found here, while Unity also calls public message methods.
    /// </summary>
    internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);
}

public static class Engine
{
    internal static List<(MonoBehaviour owner, IEnumerator routine, float wait)> routines = new();

    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        // Every yielded value must be a WaitForSeconds here; Unity also accepts null and other
        // yield instructions.
        if (routine.MoveNext()) routines.Add((owner, routine, ((WaitForSeconds)routine.Current).seconds));
    }

    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        // Only Update runs each step; Unity also calls Awake and Start.
        foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>()) behaviour.Call("Update");
        var waiting = routines.ToList();
        routines.Clear();
        foreach (var (owner, routine, wait) in waiting)
            if (wait > deltaTime) routines.Add((owner, routine, wait - deltaTime));
            else Resume(owner, routine);
    }
}
