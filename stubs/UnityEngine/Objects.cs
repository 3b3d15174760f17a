// Stand-in for the Unity engine: objects, their components and scripts. A collider is a sphere at
// its object's position; there is no physics response.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // The object leaves the scene at the end of the frame.
        public static void Destroy(Object obj) => Application.destroyed.Add(obj);
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            // No Awake or OnEnable is sent here, unlike Unity, which calls them within
            // AddComponent; the script's first message is Start on the next step.
            if (component is MonoBehaviour script) Application.unstarted.Add(script);
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)components.Find(component => component is T);

        public static GameObject Find(string name) => scene.Find(gameObject => gameObject.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    // No parents: world and local values are the same.
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 lossyScale => localScale;
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(float x, float y, float z) =>
            position + rotation * new Vector3(x * localScale.x, y * localScale.y, z * localScale.z);

        // About the object's own axis.
        public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);

        public void LookAt(Transform target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target.position - position, worldUp);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: switching it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the coroutine at once up to its first yield.
        public void StartCoroutine(IEnumerator routine) => Application.Resume(this, routine);

        public static void print(object message) => Debug.Log(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit { }
}
