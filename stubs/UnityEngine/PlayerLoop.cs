// Stands in for the Unity engine's player: the scene, its loop of messages and sphere contacts.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class PlayerLoop
{
    public static readonly List<GameObject> scene = new List<GameObject>();
    internal static readonly List<Repeat> repeats = new List<Repeat>();
    static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
    internal static double now;

    internal record Repeat(MonoBehaviour behaviour, string method, float rate)
    {
        public double next;
    }

    // Ends the scene, so that a host can build the next one.
    public static void Load()
    {
        // Destroys every object, including any passed to DontDestroyOnLoad, which Unity would
        // keep.
        scene.ToList().ForEach(Object.Destroy);
        repeats.Clear();
        touching.Clear();
        Time.time = (float)(now = 0);
    }

    public static void Step(float deltaTime)
    {
        Time.time = (float)(now += Time.deltaTime = deltaTime);
        // Awake and OnEnable run on the step after an object is made, not during AddComponent or
        // Instantiate as in Unity.
        var fresh = Behaviours().Where(b => !b.awake).ToList();
        foreach (var b in fresh)
        {
            b.awake = true;
            Send(b, "Awake");
            Send(b, "OnEnable");
        }
        fresh.ForEach(b => Send(b, "Start"));
        Contacts();
        Behaviours().ForEach(b => Send(b, "Update"));
        foreach (var r in repeats.ToList())
            for (; r.next <= now + 1e-4; r.next += r.rate)
                Send(r.behaviour, r.method);
        Behaviours().ForEach(b => Send(b, "LateUpdate"));
    }

    static List<MonoBehaviour> Behaviours() => scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

    static void Send(MonoBehaviour b, string message, params object[] args)
    {
        if (b.awake && scene.Contains(b.gameObject))
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
    }

    internal static void SendMessage(GameObject g, string message, params object[] args) =>
        g.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message, args));

    static void Contacts()
    {
        var colliders = scene.SelectMany(g => g.components.OfType<Collider>()).ToList();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider a = colliders[i], b = colliders[j];
                float reach = a.radius + b.radius;
                bool near = a.gameObject != b.gameObject && (a.transform.position - b.transform.position).sqrMagnitude < reach * reach;
                if (a.isTrigger || b.isTrigger)
                {
                    if (near ? touching.Add((a, b)) : touching.Remove((a, b)))
                    {
                        SendMessage(a.gameObject, near ? "OnTriggerEnter" : "OnTriggerExit", b);
                        SendMessage(b.gameObject, near ? "OnTriggerEnter" : "OnTriggerExit", a);
                    }
                }
                else if (near)
                {
                    // Every collider is a sphere and no Rigidbody is needed; solid contacts send
                    // only OnCollisionStay, never OnCollisionEnter or OnCollisionExit.
                    SendMessage(a.gameObject, "OnCollisionStay", new Collision { gameObject = b.gameObject });
                    SendMessage(b.gameObject, "OnCollisionStay", new Collision { gameObject = a.gameObject });
                }
            }
    }
}
