// Stand-in for the Unity engine's player loop, physics, input, time and log: runs a scene's frames
// as the engine would. Engine is the host's handle on the loop, not a Unity type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject obj, float due)> destroys = new List<(GameObject, float)>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Empties the scene, the input and the clock, for a new scene.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            destroys.Clear();
            invokes.Clear();
            touching.Clear();
            Input.axes.Clear();
            Input.buttonsDown.Clear();
            Input.mousePosition = Vector3.zero;
            Time.time = 0;
        }

        public static void Frame()
        {
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            SendAll("FixedUpdate");
            PhysicsStep();
            SendAll("Update");
            foreach (var call in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (!call.behaviour.gameObject.destroyed)
                    Send(call.behaviour, call.method);
            }
            SendAll("LateUpdate");
            foreach (var destroy in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(destroy);
                Remove(destroy.obj);
            }
            Input.buttonsDown.Clear();
            // Each frame runs FixedUpdate once and moves the clock by exactly one fixed step,
            // while Unity's frames vary in length and run FixedUpdate zero or more times.
            Time.time += Time.fixedDeltaTime;
        }

        static List<MonoBehaviour> Behaviours() => UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();

        static void SendAll(string message)
        {
            foreach (var behaviour in Behaviours().Where(b => b.started))
                Send(behaviour, message);
        }

        // Messages are found by name, private ones too; one that throws is logged and the frame goes on.
        static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var key = (behaviour.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        static void PhysicsStep()
        {
            foreach (var body in UnityEngine.Object.FindObjectsOfType<Rigidbody>())
                body.position += body.velocity * Time.fixedDeltaTime;

            var colliders = UnityEngine.Object.FindObjectsOfType<Collider>();
            var centres = colliders.Select(c => c.transform.position).ToArray();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    // Any two colliders in range trigger, with no Rigidbody needed and only
                    // OnTriggerEnter sent; Unity sends trigger messages only when one of the pair
                    // has a Rigidbody, and sends exit and stay ones too.
                    if ((centres[i] - centres[j]).magnitude > colliders[i].radius + colliders[j].radius)
                        touching.Remove(pair);
                    else if (touching.Add(pair))
                    {
                        Trigger(colliders[i], colliders[j]);
                        Trigger(colliders[j], colliders[i]);
                    }
                }
            }
        }

        static void Trigger(Collider collider, Collider other)
        {
            foreach (var behaviour in collider.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(behaviour, "OnTriggerEnter", other);
        }

        // A destroyed object leaves its parent, takes its children with it and gets no more messages.
        static void Remove(GameObject obj)
        {
            if (obj.destroyed)
                return;
            obj.destroyed = true;
            objects.Remove(obj);
            while (obj.transform.childCount > 0)
                Remove(obj.transform.GetChild(0).gameObject);
            obj.transform.parent = null;
        }
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Object.FindObjectsOfType<Collider>().Where(c => (c.transform.position - position).magnitude <= radius + c.radius).ToArray();
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// Fixed at the step here; Unity's is a smoothed average of real frame times.
        /// </summary>
        public static float smoothDeltaTime => fixedDeltaTime;
    }

    /// <summary>
    /// The host sets the axes, the buttons that went down this frame and the pointer.
    /// </summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();
        public static Vector3 mousePosition { get; set; }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        /// <summary>
        /// No smoothing here: both axis readers give the value the host set, where Unity's GetAxis
        /// can smooth an axis.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
