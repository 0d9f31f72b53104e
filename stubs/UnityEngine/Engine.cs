// Stand-in for the Unity engine: the object model, life cycle, time, coroutines, contacts, input and
// prefs that src's scripts call, plus the entry points the host program uses to build scenes and run
// frames. What a player would see or hear is written to standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: scene builders, frames and the contacts physics would report.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static bool quit;

        internal static readonly List<GameObject> scene = new List<GameObject>();

        internal static readonly List<(GameObject go, double at)> doomed = new List<(GameObject, double)>();

        internal static readonly List<Routine> routines = new List<Routine>();

        internal static string nextScene;

        private static double fixedTime;

        public static void Reset()
        {
            Time.now = fixedTime = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            PlayerPrefs.values.Clear();
            Input.held = Input.was = Input.down = false;
            quit = false;
            nextScene = null;
        }

        /// <summary>
        /// Drops the scene's objects and builds the named scene with its registered builder.
        /// </summary>
        public static void Load(string name)
        {
            scene.Clear();
            doomed.Clear();
            routines.Clear();
            Console.WriteLine($"scene {name}");
            scenes[name]();
        }

        /// <summary>
        /// Keeps the object and its children out of the scene, for Instantiate alone.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            scene.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                Prefab(child.gameObject);
            }
            return go;
        }

        public static void Frame(float step)
        {
            Input.down = Input.held && !Input.was;
            Input.was = Input.held;
            StartPending();
            float scaled = step * Time.timeScale;
            Time.now += scaled;
            for (fixedTime += scaled; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                foreach (Rigidbody2D rb in Live().Select(go => go.GetComponent<Rigidbody2D>()).Where(rb => rb != null))
                {
                    // Bodies only move by their velocity here, with no gravity, drag or
                    // collisions, whereas Unity's Rigidbody2D falls under gravity unless its
                    // gravity scale is zero.
                    rb.position += rb.velocity * Time.fixedDeltaTime;
                }
                StartPending();
            }
            Time.deltaTime = scaled;
            SendAll("Update");
            foreach (Routine routine in routines.ToArray())
            {
                if (!scene.Contains(routine.owner.gameObject) || (Time.now + 1e-6 >= routine.until && !Step(routine)))
                {
                    routines.Remove(routine);
                }
            }
            foreach (var death in doomed.Where(d => d.at <= Time.now + 1e-6).ToArray())
            {
                doomed.Remove(death);
                Kill(death.go, true);
            }
            if (nextScene != null)
            {
                string name = nextScene;
                nextScene = null;
                Load(name);
            }
        }

        /// <summary>
        /// Sends what the engine sends when the two objects touch.
        /// </summary>
        public static void Contact(GameObject a, GameObject b)
        {
            Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
            if ((ca != null && ca.isTrigger) || (cb != null && cb.isTrigger))
            {
                Send(a, "OnTriggerEnter2D", cb);
                Send(b, "OnTriggerEnter2D", ca);
            }
            else if (a.GetComponent<ParticleSystem>() != null || b.GetComponent<ParticleSystem>() != null)
            {
                Send(a, "OnParticleCollision", b);
                Send(b, "OnParticleCollision", a);
            }
            else
            {
                Send(a, "OnCollisionEnter2D", new Collision2D { collider = cb, gameObject = b });
                Send(b, "OnCollisionEnter2D", new Collision2D { collider = ca, gameObject = a });
            }
        }

        internal static bool Step(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                return false;
            }
            routine.until = Time.now + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
            return true;
        }

        private static IEnumerable<GameObject> Live() => scene.Where(go => go.activeInHierarchy).ToArray();

        private static MonoBehaviour[] Scripts(GameObject go) =>
            go.components.OfType<MonoBehaviour>().Where(script => script.enabled).ToArray();

        /// <summary>
        /// Every Awake of the new scripts before their Start; scripts made meanwhile come next round.
        /// </summary>
        private static void StartPending()
        {
            for (var fresh = Fresh(); fresh.Length > 0; fresh = Fresh())
            {
                foreach (MonoBehaviour script in fresh)
                {
                    // Only enabled scripts get Awake here; Unity calls Awake on a disabled script
                    // too once its object is active.
                    Call(script, "Awake");
                }
                foreach (MonoBehaviour script in fresh)
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
        }

        private static MonoBehaviour[] Fresh() => Live().SelectMany(Scripts).Where(script => !script.started).ToArray();

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour script in Live().SelectMany(Scripts).ToArray())
            {
                Call(script, message);
            }
        }

        private static void Send(GameObject go, string message, object other)
        {
            if (scene.Contains(go) && go.activeInHierarchy)
            {
                foreach (MonoBehaviour script in Scripts(go))
                {
                    Call(script, message, other);
                }
            }
        }

        private static void Call(MonoBehaviour script, string message, params object[] args) =>
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);

        private static void Kill(GameObject go, bool said)
        {
            if (scene.Remove(go))
            {
                if (said)
                {
                    Console.WriteLine($"- {go.name}");
                }
                foreach (Transform child in go.transform.children)
                {
                    Kill(child.gameObject, false);
                }
            }
        }
    }

    internal class Routine
    {
        internal MonoBehaviour owner;

        internal IEnumerator steps;

        internal double until;
    }

    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original) where T : Object =>
            Instantiate(original, (original as GameObject).transform.position, Quaternion.identity);

        /// <summary>
        /// Clones the object with its children and components; references to the original's own parts
        /// point at the clone's.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // Only GameObjects can be cloned here; a component passed in gives null, while Unity
            // clones the component's whole object.
            GameObject copy = Copy(original as GameObject, null, map);
            copy.name += "(Clone)";
            // The rotation argument is ignored and the clone keeps the original's angles; Unity
            // gives the clone that rotation.
            copy.transform.position = position;
            foreach (Component part in map.Values.OfType<Component>())
            {
                for (Type type = part.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(part) is Object value && map.TryGetValue(value, out Object own))
                        {
                            field.SetValue(part, own);
                        }
                    }
                }
            }
            Console.WriteLine($"+ {copy.name} {(Vector2)copy.transform.position}");
            return copy as T;
        }

        /// <summary>
        /// Only GameObjects are removed; a component passed in queues null and stays, while Unity
        /// removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.doomed.Add((obj as GameObject, Time.now + t));

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.scene.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).FirstOrDefault(found => found != null);

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component part in original.components.Where(part => part != original.transform))
            {
                var clone = (Component)part.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour script)
                {
                    script.started = false;
                }
                copy.components.Add(clone);
                map[part] = clone;
            }
            foreach (Transform child in original.transform.children.ToArray())
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";

        public readonly Transform transform;

        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.scene.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;

        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var part = new T { gameObject = this };
            components.Add(part);
            return part;
        }

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                Console.WriteLine($"{name} {(value ? "shown" : "hidden")}");
            }
            activeSelf = value;
        }

        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;

        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 eulerAngles;

        internal readonly List<Transform> children = new List<Transform>();

        private Transform up;

        public Vector3 position
        {
            // World position is the parent's position plus the local offset, ignoring the parents'
            // scale and rotation, which Unity applies.
            get => up == null ? localPosition : up.position + localPosition;
            set => localPosition = up == null ? value : value - up.position;
        }

        /// <summary>
        /// Setting it keeps the world position.
        /// </summary>
        public Transform parent
        {
            get => up;
            set
            {
                Vector3 at = position;
                up?.children.Remove(this);
                up = value;
                up?.children.Add(this);
                position = at;
            }
        }

        /// <summary>
        /// Adds the angles as they are; Unity composes the rotation and reads angles back within 0
        /// to 360.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => eulerAngles += new Vector3(xAngle, yAngle, zAngle);
    }

    public class Behaviour : Component
    {
        private bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on != value)
                {
                    Console.WriteLine($"{gameObject.name} {GetType().Name} {(value ? "on" : "off")}");
                }
                on = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs to the first yield at once; the rest after each frame's Update.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var running = new Routine { owner = this, steps = routine };
            if (Engine.Step(running))
            {
                Engine.routines.Add(running);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public static class Time
    {
        internal static double now;

        public static float time => (float)now;

        public static float deltaTime;

        public static float timeScale = 1;

        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        public static Vector3 mousePosition;

        internal static bool held, was, down;

        /// <summary>
        /// Any other button name gives false; Unity throws an ArgumentException for names not set
        /// up in its input settings.
        /// </summary>
        public static bool GetButton(string buttonName) => buttonName == "Fire1" && held;

        public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && down;

        /// <summary>
        /// The host's pointer: its x on screen and whether Fire1 is held.
        /// </summary>
        public static void Set(float x, bool press)
        {
            mousePosition = new Vector3(x, 0, 0);
            held = press;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only and cleared by Engine.Reset, while Unity keeps prefs between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Application
    {
        public static void Quit()
        {
            // Only sets the flag that ends Host.Main's loop; the process goes on, unlike Unity's
            // player, which closes.
            Console.WriteLine("quit");
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
