// Stand-in for the Unity engine's objects and components: only the members the game's scripts and
// the example host call. A GameObject made with prefab set stays out of the scene, as a prefab asset.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (var component in original.components.Skip(1))
                clone.components.Add(component.CloneFor(clone));
            return clone;
        }

        // Takes effect at the end of the frame, or t seconds on.
        public static void Destroy(GameObject obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));

        public static T[] FindObjectsOfType<T>() => Engine.objects.SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name = "GameObject", bool prefab = false)
        {
            this.name = name;
            AddComponent<Transform>();
            if (!prefab)
                Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CloneFor(GameObject owner)
        {
            var clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    /// <summary>
    /// Holds its place relative to its parent, so a child moves and turns with it.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void DetachChildren()
        {
            while (children.Count > 0)
                children[0].parent = null;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        // Turns forward at the point with up kept upward: a turn about Y after a tilt about X.
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            float yaw = Mathf.Atan2(d.x, d.z), pitch = Mathf.Atan2(-d.y, (float)Math.Sqrt(d.x * d.x + d.z * d.z));
            rotation = Quaternion.AngleAxis(yaw * Mathf.Rad2Deg, Vector3.up) * Quaternion.AngleAxis(pitch * Mathf.Rad2Deg, new Vector3(1, 0, 0));
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        // The default force mode over a mass of 1: the velocity changes by force times the step.
        public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime;

        public void MovePosition(Vector3 position) => this.position = position;
    }

    /// <summary>
    /// A sphere around its object's position, as a SphereCollider set as a trigger.
    /// </summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    /// <summary>
    /// An orthographic camera on a 1920x1080 screen, drawing into the part its rect picks.
    /// </summary>
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(new Vector2(0, 0), new Vector2(1, 1));
        public float orthographicSize = 5;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float width = rect.width * 1920, height = rect.height * 1080;
            float across = (position.x - rect.x * 1920) / width * 2 - 1, up = (position.y - rect.y * 1080) / height * 2 - 1;
            return transform.position + transform.rotation * new Vector3(across * orthographicSize * width / height, up * orthographicSize, position.z);
        }
    }
}
