// Stand-in for the Unity engine: the player loop that sends the scripts their messages, and the physics, camera,
// input and time that they read. The host registers scenes, sets input and runs frames through Player.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public System.Collections.IEnumerator it;
            public int frame;
            public double at;
        }

        internal static readonly List<GameObject> all = new();
        internal static readonly List<(GameObject go, double at)> doomed = new();
        internal static readonly List<Routine> routines = new();
        static readonly Dictionary<int, Action> scenes = new();
        static readonly HashSet<(Collider, Collider)> touching = new();
        static GameObject hovered;
        static bool building;
        internal static int? pending;
        internal static double time;
        static int frame;
        public static int scene = -1;
        public static bool quit;

        public static void Register(int buildIndex, Action build) => scenes[buildIndex] = build;

        // Prefabs are assets: outside the scene, they get no messages.
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            return go;
        }

        public static List<GameObject> Scene => all.Where(o => !o.root.asset).ToList();
        public static List<T> Live<T>() => Scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            foreach (var b in Live<MonoBehaviour>())
                if (b.awake && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in Live<MonoBehaviour>())
                if (b.started && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (var r in routines.ToList())
                if (r.owner.dead) routines.Remove(r);
                else if (routines.Contains(r) && frame > r.frame && time >= r.at - 1e-6 && !Step(r)) routines.Remove(r);
            Triggers();
            Mouse();
            foreach (var d in doomed.ToList())
                if (time >= d.at - 1e-6)
                {
                    doomed.Remove(d);
                    Kill(d.go);
                }
            Input.pressed = false;
            if (pending is int index)
            {
                pending = null;
                Load(index);
            }
        }

        static void Load(int index)
        {
            foreach (var o in Scene) if (o.transform.parent == null) Kill(o);
            all.Clear();
            doomed.Clear();
            routines.Clear();
            touching.Clear();
            hovered = null;
            building = true;
            scenes[index]();
            building = false;
            scene = index;
            foreach (var o in Scene) if (o.transform.parent == null) Wake(o);
        }

        // Awake runs once, when an object in the scene is first active.
        internal static void Wake(GameObject go)
        {
            if (building || go.root.asset || !go.activeInHierarchy) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                if (!b.awake)
                {
                    b.awake = true;
                    Call(b, "Awake");
                }
            foreach (var t in go.transform.children.ToList()) Wake(t.gameObject);
        }

        static void Kill(GameObject go)
        {
            if (go.dead) return;
            foreach (var t in go.transform.children.ToList()) Kill(t.gameObject);
            go.dead = true;
            all.Remove(go);
            foreach (var c in go.components)
            {
                c.dead = true;
                if (c is MonoBehaviour b && b.awake) Call(b, "OnDestroy");
            }
        }

        internal static MethodInfo Method(object target, string name) =>
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        // An exception from a message is printed and the frame goes on.
        static void Call(MonoBehaviour b, string message, params object[] args)
        {
            try { Method(b, message)?.Invoke(b, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        internal static void Send(GameObject go, string message, params object[] args)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) if (b.awake) Call(b, message, args);
        }

        internal static bool Step(Routine r)
        {
            try
            {
                if (!r.it.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
            r.frame = frame;
            r.at = time + (r.it.Current is WaitForSeconds w ? w.seconds : 0);
            return true;
        }

        // Spheres that start or stop overlapping, one of them a trigger; a destroyed one sends nothing.
        static void Triggers()
        {
            // Unlike Unity, no Rigidbody is needed for these messages, and they are sent once a
            // frame after Update and the coroutines, not in the physics step that comes before
            // Update.
            var colliders = Live<Collider>();
            touching.RemoveWhere(p => p.Item1.dead || p.Item2.dead);
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    bool near = (a.isTrigger || b.isTrigger) && (a.transform.position - b.transform.position).magnitude < a.radius + b.radius;
                    string message = near && touching.Add((a, b)) ? "OnTriggerEnter" : !near && touching.Remove((a, b)) ? "OnTriggerExit" : null;
                    if (message == null) continue;
                    Send(a.gameObject, message, b);
                    Send(b.gameObject, message, a);
                }
        }

        static void Mouse()
        {
            var cam = Camera.main;
            if (cam == null) return;
            Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit, float.MaxValue, ~0);
            var over = hit.collider?.gameObject;
            if (over == hovered) return;
            if (hovered != null) Send(hovered, "OnMouseExit");
            if (over != null) Send(over, "OnMouseEnter");
            hovered = over;
        }
    }

    // A sphere on its object.
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public static class Physics
    {
        // The nearest sphere, not a trigger, on a layer in the mask that the ray meets within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            var d = ray.direction.normalized;
            foreach (var c in Player.Live<Collider>())
            {
                // Triggers are always skipped here, while Unity's Raycast hits them by default.
                if (c.isTrigger || (layerMask >> c.gameObject.layer & 1) == 0) continue;
                var oc = c.transform.position - ray.origin;
                float along = Vector3.Dot(oc, d), h = c.radius * c.radius - Vector3.Dot(oc, oc) + along * along;
                float t = along - MathF.Sqrt(h);
                if (h >= 0 && t >= 0 && t <= maxDistance)
                {
                    maxDistance = t;
                    hit.collider = c;
                }
            }
            return hit.collider != null;
        }
    }

    public static class LayerMask
    {
        public static readonly string[] names = new string[32];
        /// <summary>
        /// A name not in names gives IndexOf -1, and C# takes 1 &lt;&lt; -1 as 1 &lt;&lt; 31,
        /// adding int.MinValue; Unity's GetMask skips unknown names.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << Array.IndexOf(names, n));
    }

    // Orthographic: a screen point starts the ray at that offset from the camera, along the camera's forward.
    public class Camera : Component
    {
        public static Camera main => Player.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 p) =>
            new(transform.position + transform.rotation * new Vector3(p.x, p.y, 0), transform.rotation * Vector3.forward);
    }

    // Set by the host for each frame.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new();
        public static Vector3 mousePosition;
        public static bool pressed;
        /// <summary>
        /// An axis never set reads 0 here, where Unity throws for an axis its input settings do not
        /// define.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        /// <summary>
        /// Only button 0 can read as pressed here; Unity reports buttons 1 and 2 as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
    }

    public static class Time
    {
        /// <summary>
        /// A fixed, settable step here; Unity's deltaTime is read-only and measured each frame.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public static class Application
    {
        /// <summary>
        /// Unity ends the running player; here it only sets the flag that the host's loop checks.
        /// </summary>
        public static void Quit() => Player.quit = true;
    }
}
