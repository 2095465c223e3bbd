// Stand-in for the Unity engine: what the game and the example call, and (Engine) the scene and its frame loop.
global using Vector3 = System.Numerics.Vector3;
global using Quaternion = System.Numerics.Quaternion;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using static System.Reflection.BindingFlags;
using M = System.MathF;

namespace UnityEngine;

public static class UnityNames
{
    extension(Vector3 v)
    {
        public float magnitude => v.Length();
        public Vector3 normalized => Vector3.Normalize(v);
        public static Vector3 zero => Vector3.Zero;
        public static Vector3 MoveTowards(Vector3 from, Vector3 to, float step) => Vector3.Distance(from, to) <= step ? to : from + Vector3.Normalize(to - from) * step;
    }

    extension(Quaternion)
    {
        public static Quaternion identity => Quaternion.Identity;
        public static Quaternion Euler(Vector3 e) => Quaternion.CreateFromYawPitchRoll(e.Y * Mathf.Deg2Rad, e.X * Mathf.Deg2Rad, e.Z * Mathf.Deg2Rad);
    }
}

public class Object
{
    public string name;

    public static T Instantiate<T>(T original) where T : Object => Instantiate(original, Vector3.Zero, Quaternion.Identity);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, default, default, parent);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
    {
        var copies = new Dictionary<Object, Object>();
        GameObject root = Copy(original as GameObject ?? (original as Component).gameObject, parent, copies);
        root.name += "(Clone)";
        if (parent == null) (root.transform.localPosition, root.transform.rotation) = (position, rotation);
        foreach (Component c in copies.Values.OfType<Component>())
            foreach (var f in c.GetType().GetFields(Public | Instance))
                if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object copy)) f.SetValue(c, copy);
        copies.Values.OfType<Component>().ToList().ForEach(c => Engine.Send(c, "Awake"));
        return (T)copies[original];
    }

    static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
    {
        var g = (GameObject)(copies[original] = (Object)original.MemberwiseClone());
        Engine.scene.Add(g);
        g.components = original.components.Select(c => (Component)(copies[c] = (Object)c.MemberwiseClone())).ToList();
        g.components.ForEach(c => c.gameObject = g);
        (g.transform.children, g.transform.parentTransform) = (new(), parent);
        parent?.children.Add(g.transform);
        foreach (Transform child in original.transform) Copy(child.gameObject, g.transform, copies);
        return g;
    }

    /// <summary>
    /// With no delay the object goes at once, unlike Unity, which waits for the end of the frame; a
    /// delay counts wall-clock time and resumes at the start of a later Frame.
    /// </summary>
    public static async void Destroy(Object obj, float t = 0)
    {
        if (t > 0) await System.Threading.Tasks.Task.Delay((int)(t * 1000));
        if (obj is Component c) c.gameObject.components.Remove(c);
        else if (obj is GameObject g)
        {
            g.activeSelf = false; // and so its children
            Engine.scene.Remove(g);
        }
    }
}

public class GameObject : Object
{
    public string tag;
    public bool activeSelf = true;
    internal List<Component> components = new();

    /// <summary>
    /// Unlike Unity, a GameObject made with new is not put in the scene; only Instantiate copies
    /// are.
    /// </summary>
    public GameObject(string name) => (this.name, components) = (name, [new Transform { gameObject = this }]);
    public Transform transform => (Transform)components[0];
    public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    /// <summary>
    /// Unlike Unity, no Awake is sent to the added component; only Instantiate sends it.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        components.Add(new T { gameObject = this });
        return (T)components[^1];
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public bool CompareTag(string tag) => gameObject.tag == tag;
}

public class MonoBehaviour : Component
{
    /// <summary>
    /// Unlike Unity, yielded values are ignored: the first step runs at once, then the routine
    /// advances once per Frame.
    /// </summary>
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext()) Engine.coroutines.Add(routine);
    }
}

// Positions follow the parent; rotations are each transform's own
public class Transform : Component
{
    internal Transform parentTransform;
    internal List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion rotation = Quaternion.Identity;

    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 p = position;
            parentTransform?.children.Remove(this);
            (parentTransform = value)?.children.Add(this);
            position = p;
        }
    }

    public Vector3 position
    {
        get => localPosition + (parent?.position ?? Vector3.Zero);
        set => localPosition = value - (parent?.position ?? Vector3.Zero);
    }

    public Vector3 eulerAngles
    {
        // Angles come out between -90 and 90, or -180 and 180, unlike Unity's 0 to 360.
        get => new Vector3(M.Asin(-forward.Y), M.Atan2(forward.X, forward.Z), M.Atan2(right.Y, up.Y)) / Mathf.Deg2Rad;
        set => rotation = Quaternion.Euler(value);
    }

    public Vector3 localEulerAngles { set => eulerAngles = value; }
    public Vector3 forward => Vector3.Transform(Vector3.UnitZ, rotation);
    public Vector3 up => Vector3.Transform(Vector3.UnitY, rotation);
    public Vector3 right => Vector3.Transform(Vector3.UnitX, rotation);
    public List<Transform>.Enumerator GetEnumerator() => children.GetEnumerator();
}

public class Collider : Component { public bool isTrigger; }
public class SphereCollider : Collider { public float radius = 0.5f; }
public record struct Ray(Vector3 origin, Vector3 direction);
public struct RaycastHit { public Collider collider; public Vector3 point, normal; }

public static class Physics
{
    public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity);

    /// <summary>
    /// Only sphere colliders on active objects are tested, triggers included; c &gt; 0 skips any
    /// sphere that contains the origin.
    /// </summary>
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
    {
        hit = default;
        direction = Vector3.Normalize(direction);
        foreach (SphereCollider s in Engine.Colliders())
        {
            Vector3 o = origin - s.transform.position;
            float b = Vector3.Dot(o, direction), c = o.LengthSquared() - s.radius * s.radius, t = -b - M.Sqrt(b * b - c);
            if (c > 0 && t >= 0 && t <= maxDistance)
                (maxDistance, hit) = (t, new RaycastHit { collider = s, point = origin + direction * t, normal = Vector3.Normalize(o + direction * t) });
        }
        return hit.collider != null;
    }
}

public class Camera : Component { }
public class ParticleSystem : Component { public void Stop() { } }
public class TrailRenderer : Component { public float time; }
public class AudioClip : Object { }

public class AudioSource : Component
{
    public void PlayOneShot(AudioClip clip, float volumeScale) => Debug.Log($"{gameObject.name} plays {clip.name} at volume {volumeScale}");
}

public static class Mathf
{
    public const float Deg2Rad = M.PI / 180;
    public static float Sin(float f) => M.Sin(f);
    public static float Cos(float f) => M.Cos(f);
}

public static class Time { public static float deltaTime; }

public static class Input
{
    public static KeyCode keyDown;
    public static bool mouseButton;
    public static bool GetKeyDown(KeyCode key) => key == keyDown;
    public static bool GetMouseButton(int button) => button == 0 && mouseButton;
}

public enum KeyCode { None, Alpha1 = 49 }
public static class Debug { public static void Log(object message) => System.Console.WriteLine(message); }
public class HeaderAttribute(string header) : System.Attribute { public string header = header; }
public class HideInInspector : System.Attribute { }

public static class Engine
{
    public static readonly List<GameObject> scene = new();
    internal static readonly List<IEnumerator> coroutines = new();
    static readonly System.Diagnostics.Stopwatch clock = new();
    static readonly ConcurrentQueue<System.Action> posts = new();
    static readonly Loop loop = new();

    class Loop : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => posts.Enqueue(() => d(state));
    }

    internal static List<SphereCollider> Colliders() => scene.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<SphereCollider>()).ToList();

    internal static void Send(Component c, string message, params object[] args)
    {
        SynchronizationContext.SetSynchronizationContext(loop);
        if (c.gameObject.activeInHierarchy) c.GetType().GetMethod(message, Public | NonPublic | Instance)?.Invoke(c, args);
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += Time.deltaTime) Frame();
    }

    public static void Frame()
    {
        Thread.Sleep(16);
        Time.deltaTime = (float)clock.Elapsed.TotalSeconds;
        clock.Restart();
        while (posts.TryDequeue(out var post)) post();
        scene.SelectMany(g => g.components).ToList().ForEach(c => Send(c, "Update"));
        coroutines.RemoveAll(routine => !routine.MoveNext());
        var colliders = Colliders();
        // Unlike Unity, OnTriggerEnter is sent every frame while two spheres overlap, not only on
        // entering, and to every component of the trigger's object.
        foreach (SphereCollider a in colliders.Where(a => a.isTrigger))
            foreach (SphereCollider b in colliders.Where(b => b != a && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius))
                a.gameObject.components.ToList().ForEach(c => Send(c, "OnTriggerEnter", b));
    }
}
