// Stand-in for the Unity engine: objects, components and behaviours, only as far as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead;

        // A destroyed object equals null, as the scripts expect of dead targets.
        public static bool operator ==(Object a, Object b) => a is null || a.dead ? b is null || b.dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(GameObject obj, float t = 0) => Player.doomed.Add((obj, Player.time + t));

        // Copies the object and its children as new components; public fields are copied and pointed at the copies
        // where they point inside the original.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Clone(original, map);
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            // Unity also copies private fields marked SerializeField; here only public instance
            // fields are copied, so the rest keep what each new component's constructor gives.
            foreach (var (from, to) in map)
                if (from is Component && from is not Transform)
                    foreach (var f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    {
                        var v = f.GetValue(from);
                        f.SetValue(to, v is Object o && map.TryGetValue(o, out var inner) ? inner : v);
                    }
            Player.Wake(copy);
            return copy;
        }

        static GameObject Clone(GameObject o, Dictionary<Object, Object> map)
        {
            var c = new GameObject(o.name) { tag = o.tag, layer = o.layer, active = o.active };
            map[o] = c;
            map[o.transform] = c.transform;
            c.transform.localPosition = o.transform.localPosition;
            c.transform.localRotation = o.transform.localRotation;
            foreach (var k in o.components.Skip(1)) map[k] = c.Add((Component)Activator.CreateInstance(k.GetType()));
            foreach (var t in o.transform.children) Clone(t.gameObject, map).transform.SetParent(c.transform);
            return c;
        }
    }

    public class GameObject : Object
    {
        public string name, tag = "Untagged";
        public int layer;
        internal bool active = true, asset;
        internal readonly List<Component> components = new();
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = (Transform)Add(new Transform());
            Player.all.Add(this);
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = (T)Add(new T());
            Player.Wake(this);
            return c;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Unlike Unity's, which by default skips inactive objects, this search also returns
        /// components on inactive children.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal GameObject root => transform.parent == null ? this : transform.parent.gameObject.root;

        /// <summary>
        /// Unity also sends OnEnable and OnDisable as the object turns on and off; this stub sends
        /// neither, only a first Awake through Player.Wake.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value) Player.Wake(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    // Keeps its place relative to its parent, so children follow the parent's position and rotation.
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new();

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.inverse * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.inverse * value;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void Translate(Vector3 v) => position += rotation * v;
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - position);

        // For the host: keeps the local position and rotation.
        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            // Unity's one-argument SetParent keeps the world position and rotation instead; here
            // they change with the new parent.
            parent = p;
            p?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public void StartCoroutine(string methodName)
        {
            var routine = new Player.Routine { owner = this, name = methodName };
            routine.it = (System.Collections.IEnumerator)Player.Method(this, methodName).Invoke(this, null);
            if (Player.Step(routine)) Player.routines.Add(routine);
        }

        public void StopCoroutine(string methodName) => Player.routines.RemoveAll(r => r.owner == this && r.name == methodName);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HideInInspector : Attribute { }
}
