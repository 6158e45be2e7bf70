// Stand-in for the Unity engine (namespace UnityEngine), which can't be had here: only the members
// that the game's scripts and the host call. Engine runs the lifecycle as Unity would (Awake,
// OnEnable, OnDisable, Start, Update, OnApplicationQuit), and what Unity would show is printed to
// standard output, one line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    // False for null and for destroyed objects, as in Unity.
    public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

    // Copies a GameObject with its children and components; references to objects inside the
    // original point at their copies.
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
        GameObject copy = ((GameObject)original).Copy(null, copies);
        foreach (Component c in copies.Values.OfType<Component>())
            for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) is Object o && copies.ContainsKey(o))
                        f.SetValue(c, copies[o]);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        Console.WriteLine("instantiated " + copy.name + " at " + position);
        copy.Refresh();
        return copy;
    }

    public static void DestroyImmediate(Object obj)
    {
        // Only a GameObject can be destroyed in this stub: a component throws an
        // InvalidCastException, whereas Unity destroys just that component.
        GameObject go = (GameObject)obj;
        go.destroyed = true;
        go.Refresh();
        go.Forget();
        go.transform.parent = null;
        Console.WriteLine("destroyed " + go.name);
    }
}

public class GameObject : Object
{
    public int layer;
    public Transform transform;
    bool self = true;
    List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = Add(new Transform());
    }

    public bool activeSelf { get { return self; } }
    public bool activeInHierarchy { get { return self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

    public void SetActive(bool value)
    {
        if (self == value) return;
        self = value;
        Console.WriteLine(name + (value ? " on" : " off"));
        Refresh();
    }

    public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

    public T AddComponent<T>() where T : Component, new()
    {
        T c = Add(new T());
        c.Refresh();
        return c;
    }

    T Add<T>(T c) where T : Component
    {
        c.gameObject = this;
        components.Add(c);
        Engine.all.Add(c);
        return c;
    }

    internal void Refresh()
    {
        foreach (Component c in components.ToList()) c.Refresh();
        foreach (Transform child in transform.children.ToList()) child.gameObject.Refresh();
    }

    internal void Forget()
    {
        destroyed = true;
        foreach (Component c in components) { c.destroyed = true; Engine.all.Remove(c); }
        foreach (Transform child in transform.children) child.gameObject.Forget();
    }

    internal GameObject Copy(Transform parent, Dictionary<Object, Object> copies)
    {
        GameObject go = new GameObject(parent == null ? name + "(Clone)" : name) { layer = layer, self = self };
        copies[this] = go;
        copies[transform] = go.transform;
        go.transform.parent = parent;
        go.transform.localPosition = transform.localPosition;
        go.transform.rotation = transform.rotation;
        foreach (Component c in components.Skip(1)) copies[c] = go.Add(c.Copy());
        foreach (Transform child in transform.children) child.gameObject.Copy(go.transform, copies);
        return go;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform { get { return gameObject.transform; } }

    public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

    public T GetComponentInChildren<T>() where T : Component
    {
        return GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    internal virtual void Refresh() { }
    internal virtual Component Copy() { return (Component)MemberwiseClone(); }
}

public class Behaviour : Component
{
    bool on = true;
    public bool enabled { get { return on; } set { on = value; Refresh(); } }
}

public class MonoBehaviour : Behaviour
{
    bool awoken, live, started;

    internal override void Refresh()
    {
        if (gameObject.activeInHierarchy && !awoken) { awoken = true; Send("Awake"); }
        bool now = awoken && enabled && gameObject.activeInHierarchy;
        if (now == live) return;
        live = now;
        Send(now ? "OnEnable" : "OnDisable");
    }

    internal void Frame()
    {
        if (live && !started) { started = true; Send("Start"); }
        if (live) Send("Update");
    }

    internal void Send(string method)
    {
        MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (m != null) m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    internal override Component Copy()
    {
        MonoBehaviour copy = (MonoBehaviour)base.Copy();
        copy.awoken = copy.live = copy.started = false;
        return copy;
    }
}

// Runs the scene as Unity's player loop would: a frame, the quit, a fresh start.
public static class Engine
{
    internal static List<Component> all = new List<Component>();

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        foreach (MonoBehaviour b in all.OfType<MonoBehaviour>().ToList()) b.Frame();
    }

    public static void Quit()
    {
        foreach (MonoBehaviour b in all.OfType<MonoBehaviour>().ToList())
            if (b.gameObject.activeInHierarchy) b.Send("OnApplicationQuit");
    }

    internal static IEnumerable<T> Active<T>() where T : Component
    {
        return all.OfType<T>().Where(c => c.gameObject.activeInHierarchy);
    }

    public static void Reset()
    {
        foreach (Transform root in all.OfType<Transform>().Where(t => t.parent == null).ToList())
            Object.DestroyImmediate(root.gameObject);
    }
}

public class Transform : Component
{
    Transform up;
    internal List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion rotation = Quaternion.identity;

    public Transform parent
    {
        get { return up; }
        set { if (up != null) up.children.Remove(this); up = value; if (up != null) up.children.Add(this); }
    }

    public Vector3 position
    {
        // Adds the parent's position and ignores its rotation and scale, and rotation is not
        // combined with the parent's. In Unity both follow the parent, so here a turned player
        // neither moves nor turns its camera.
        get { return up == null ? localPosition : up.position + localPosition; }
        set { localPosition = up == null ? value : value - up.position; }
    }

    public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

    public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

    public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

    // Degrees; z, then x, then y, as Unity turns.
    public static Quaternion Euler(float x, float y, float z)
    {
        return Axis(new Vector3(0, 1, 0), y) * Axis(new Vector3(1, 0, 0), x) * Axis(new Vector3(0, 0, 1), z);
    }

    static Quaternion Axis(Vector3 axis, float degrees)
    {
        float s = (float)Math.Sin(degrees * Math.PI / 360);
        return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(degrees * Math.PI / 360));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b)
    {
        return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                              a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                              a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                              a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new Vector3(q.x, q.y, q.z);
        Vector3 t = Vector3.Cross(u, v) * 2;
        return v + t * q.w + Vector3.Cross(u, t);
    }
}

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
}

public struct RaycastHit
{
    public Vector3 point;
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) { return mask.value; }
    public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
}

// A box of the given size around the object's position.
public class Collider : Behaviour
{
    public Vector3 size = new Vector3(1, 1, 1);
}

public static class Physics
{
    // The nearest hit within maxDistance on the enabled colliders of active objects whose layer
    // is in layerMask.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = new RaycastHit();
        bool hit = false;
        // Every Collider is an axis-aligned box here; in Unity, Collider is a base class whose
        // subclasses give the shape. A ray starting inside a box hits it at distance 0, whereas
        // Unity's Raycast ignores colliders it starts in.
        foreach (Collider c in Engine.Active<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
        {
            float near = 0, far = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                float lo = c.transform.position[i] - c.size[i] / 2, hi = lo + c.size[i];
                if (d == 0) { if (o < lo || o > hi) far = -1; continue; }
                float toLo = (lo - o) / d, toHi = (hi - o) / d;
                near = Math.Max(near, Math.Min(toLo, toHi));
                far = Math.Min(far, Math.Max(toLo, toHi));
            }
            if (near > far) continue;
            maxDistance = near;
            hitInfo.point = ray.origin + ray.direction * near;
            hit = true;
        }
        return hit;
    }
}

public class Camera : Behaviour
{
    /// <summary>
    /// Returns any active enabled camera, the first in Engine's list; Unity's main is the first
    /// enabled camera tagged MainCamera.
    /// </summary>
    public static Camera main { get { return Engine.Active<Camera>().FirstOrDefault(c => c.enabled); } }
}

public static class Screen
{
    public static int sleepTimeout;
}

public static class SleepTimeout
{
    public const int NeverSleep = -1;
}

public static class Time
{
    public static float deltaTime;
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
}

public static class SystemInfo
{
    // No gyroscope here; only a test sets this.
    public static bool supportsGyroscope;
}

public static class Input
{
    public static Gyroscope gyro = new Gyroscope();
}

public class Gyroscope
{
    public bool enabled;
    public Quaternion attitude = Quaternion.identity;
}

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    public float spatialBlend;
    public AudioClip clip;
    public bool loop, isPlaying;

    public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound " + clip.name); }

    public void Play()
    {
        isPlaying = true;
        Console.WriteLine(loop ? "loop " + clip.name + " started" : "sound " + clip.name);
    }

    public void Stop()
    {
        if (isPlaying) Console.WriteLine("loop " + clip.name + " stopped");
        isPlaying = false;
    }
}

public class ParticleSystem : Component
{
    public float startLifetime = 5, duration = 5;
    public bool isPlaying = true;

    public void Stop()
    {
        isPlaying = false;
        Console.WriteLine(gameObject.name + " particles stopped");
    }

    public void Play()
    {
        isPlaying = true;
        Console.WriteLine(gameObject.name + " particles played");
    }
}

// Kept in a file, so that values last from one run to the next.
public static class PlayerPrefs
{
    const string file = "PlayerPrefs.txt";

    public static int GetInt(string key, int defaultValue = 0)
    {
        int value;
        return Load().TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        Dictionary<string, int> values = Load();
        values[key] = value;
        // Every SetInt rewrites the file and every GetInt rereads it; Unity keeps the values in
        // memory and writes them on Save or quit.
        File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
    }

    public static void DeleteAll() { File.Delete(file); }

    static Dictionary<string, int> Load()
    {
        if (!File.Exists(file)) return new Dictionary<string, int>();
        return File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
    }
}

public static class Debug
{
    public static void Log(object message) { Console.WriteLine(message); }
    public static void LogError(object message) { Console.WriteLine("error: " + message); }
    /// <summary>
    /// Draws nothing; Unity draws the line in the Scene view.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end) { }
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}
