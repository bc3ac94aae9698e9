// Stands in for the Unity engine's objects, components and services.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Copies only this object's own components, field by field, and adds the copy to the scene;
    /// unlike Unity it copies no child objects.
    /// </summary>
    public static GameObject Instantiate(GameObject original)
    {
        var copy = (GameObject)original.MemberwiseClone();
        copy.name += "(Clone)";
        copy.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
        copy.components.ForEach(c => c.gameObject = copy);
        copy.transform = copy.GetComponent<Transform>();
        PlayerLoop.scene.Add(copy);
        return copy;
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = Instantiate(original);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    /// <summary>
    /// Removes the object at once and sends only OnDisable, where Unity waits until the end of the
    /// frame and also sends OnDestroy.
    /// </summary>
    public static void Destroy(GameObject obj)
    {
        PlayerLoop.SendMessage(obj, "OnDisable");
        PlayerLoop.scene.Remove(obj);
    }

    /// <summary>
    /// Empty: the next PlayerLoop.Load destroys this object too, unlike Unity, which keeps it
    /// across scene loads.
    /// </summary>
    public static void DontDestroyOnLoad(GameObject target) { }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        PlayerLoop.scene.Add(this);
    }

    public static GameObject Find(string name) => PlayerLoop.scene.Find(g => g.name == name);

    public static GameObject[] FindGameObjectsWithTag(string tag) => PlayerLoop.scene.FindAll(g => g.tag == tag).ToArray();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public bool CompareTag(string tag) => this.tag == tag;
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>() => PlayerLoop.scene.Where(g => g.transform.parent == transform)
        .Select(g => g.transform.GetComponentInChildren<T>()).Prepend(GetComponent<T>()).FirstOrDefault(c => c != null);
}

public class MonoBehaviour : Component
{
    internal bool awake;

    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        PlayerLoop.repeats.Add(new PlayerLoop.Repeat(this, methodName, repeatRate) { next = PlayerLoop.now + time });
}

public enum Space { World }

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);

    // Set only on objects that have no parent.
    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = value;
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = value;
    }

    public void Translate(Vector3 translation, Space relativeTo) => position += translation;

    public void LookAt(Vector3 worldPosition)
    {
        Vector3 d = (worldPosition - position).normalized;
        if (d.sqrMagnitude > 0)
            rotation = Quaternion.Euler(new Vector3(-MathF.Asin(Math.Clamp(d.y, -1, 1)), MathF.Atan2(d.x, d.z), 0) * (180 / MathF.PI));
    }
}

public class Camera : Component
{
    public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
}

public class Animator : Component
{
    readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

    public void SetBool(string name, bool value) => bools[name] = value;

    public bool GetBool(string name) => bools.GetValueOrDefault(name);
}

public class AudioClip : Object { }

public class AudioSource : Component
{
    public AudioClip clip;
    public float volume, pitch;
    /// <summary>
    /// isPlaying is a field that Play sets and nothing clears, so it stays true after a clip would
    /// end, unlike Unity's read-only property.
    /// </summary>
    public bool loop, isPlaying;

    public void Play()
    {
        Debug.Log("Playing " + clip.name);
        isPlaying = true;
    }
}

public class Collider : Component
{
    public float radius = 0.5f;
    public bool isTrigger;
}

public class Collision { public GameObject gameObject; }

public class HideInInspector : Attribute { }

public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);

    public static void LogWarning(object message) => Log(message);
}

public static class Time { public static float deltaTime, time; }

public static class Mathf { public const float Infinity = float.PositiveInfinity; }

public static class Random
{
    static readonly System.Random random = new System.Random();

    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

    public static Vector3 insideUnitSphere
    {
        get
        {
            Vector3 point;
            do point = new Vector3(random.NextSingle(), random.NextSingle(), random.NextSingle()) * 2 - new Vector3(1, 1, 1);
            while (point.sqrMagnitude > 1);
            return point;
        }
    }
}
