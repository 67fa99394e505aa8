// Stand-in for the Unity engine (namespace UnityEngine), which can't be had here: only the members that
// the game's scripts call, and Engine, the host's part (start a scene, run a frame). It draws nothing,
// simulates no physics and plays no sound; it remembers what it was told, for the host to read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        private static List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();

        /// <summary>Ends every object and pending Invoke and sets the clock back to 0.</summary>
        public static void Reset()
        {
            KillAll();
            invokes.Clear();
            Time.time = 0;
        }

        /// <summary>Makes the scene active and wakes its active objects, as loading a scene does.</summary>
        public static void StartScene(string name)
        {
            SceneManagement.SceneManager.active = name;
            Time.timeSinceLevelLoad = 0;
            foreach (MonoBehaviour b in Behaviours())
            {
                b.Wake();
            }
        }

        /// <summary>One frame of dt seconds: Start where due, Update, then the Invokes that fell due.</summary>
        public static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.timeSinceLevelLoad += dt;
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live.Where(b => !b.started))
            {
                b.Wake();
                b.started = true;
                b.Send("Start");
            }
            foreach (MonoBehaviour b in live.Where(b => b.Running))
            {
                b.Send("Update");
            }
            foreach (var call in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (call.target != null)
                {
                    call.target.Send(call.method);
                }
            }
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add((target, method, Time.time + delay));
        }

        internal static void KillAll()
        {
            foreach (GameObject o in objects.ToList())
            {
                o.Kill();
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.Running).ToList();
        }
    }

#pragma warning disable CS0660, CS0661
    public class Object
    {
        public string name;
        internal bool dead;

        internal virtual bool Dead => dead;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.Dead;
            bool bNull = (object)b == null || b.Dead;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The rotation argument is ignored here, unlike Unity, which gives the copy that rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Copy(original, null);
            clone.transform.position = position;
            return Woken(clone);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Woken(Copy(original, parent));
        }

        /// <summary>
        /// Here a GameObject is removed at once and a component is left as it is, unlike Unity,
        /// which destroys at the end of the current frame and can remove a single component.
        /// </summary>
        public static void Destroy(Object o)
        {
            (o as GameObject)?.Kill();
        }

        public static T FindObjectOfType<T>()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }

        private static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.SetActive(original.activeSelf);
            clone.transform.position = original.transform.position;
            clone.transform.SetParent(parent);
            foreach (Component c in original.components)
            {
                Component copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                if (copy is MonoBehaviour b)
                {
                    b.awoken = b.started = false;
                }
                clone.components.Add(copy);
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, clone.transform);
            }
            return clone;
        }

        private static GameObject Woken(GameObject clone)
        {
            foreach (MonoBehaviour b in clone.GetComponentsInChildren<MonoBehaviour>().Where(b => b.Running))
            {
                b.Wake();
            }
            return clone;
        }
    }
#pragma warning restore CS0660, CS0661

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        private bool active = true;

        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !dead && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, which runs Awake as soon as a MonoBehaviour is added to an active
            // object, this leaves Awake to Engine.StartScene or the next frame.
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Inactive children are searched too, unlike Unity's GetComponentsInChildren without
        /// arguments, which leaves out inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        internal void Kill()
        {
            Engine.objects.Remove(this);
            dead = true;
            foreach (Transform child in transform.children)
            {
                child.gameObject.Kill();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        internal override bool Dead => gameObject.dead;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal bool Running => !Dead && enabled && gameObject.activeInHierarchy;

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
        }

        internal void Send(string method)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            GetType().GetMethod(method, flags, Type.EmptyTypes)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        /// <summary>
        /// Positions here are not relative to the parent: moving a parent leaves its children where
        /// they are, unlike Unity.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            parent.children.Remove(this);
            parent.children.Insert(index, this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float d = Distance(current, target);
            return d <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / d);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static float Atan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public enum ScreenOrientation
    {
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight
    }

    /// <summary>The device's screen; the host sets it.</summary>
    public static class Screen
    {
        public static int width;
        public static int height;
        public static float dpi;
        public static ScreenOrientation orientation;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => FindObjectOfType<Camera>();

        /// <summary>Orthographic: a pixel's place in world units around the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            Vector3 offset = new Vector3((p.x - Screen.width / 2f) * unitsPerPixel, (p.y - Screen.height / 2f) * unitsPerPixel, p.z);
            return transform.position + offset;
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set, oldest first, and the bools; null until the first is set.</summary>
        public List<string> triggers;
        public Dictionary<string, bool> bools;

        public void SetTrigger(string name)
        {
            (triggers ??= new List<string>()).Add(name);
        }

        public void SetBool(string name, bool value)
        {
            (bools ??= new Dictionary<string, bool>())[name] = value;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPaused;

        /// <summary>
        /// withChildren is ignored here, in Pause and Play alike; in Unity, true also pauses or
        /// plays the child systems.
        /// </summary>
        public void Pause(bool withChildren)
        {
            isPaused = true;
        }

        public void Play(bool withChildren)
        {
            isPaused = false;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>The sound device: it remembers the clip it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }
    }

    /// <summary>The input axes; the host sets them as the stick is held.</summary>
    public static class Input
    {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Here this is the program's base directory, unlike Unity, where it is the project's
        /// streaming assets folder.
        /// </summary>
        public static string streamingAssetsPath => AppContext.BaseDirectory;
    }

    /// <summary>The remote settings service has no server here: each key answers the value it is given.</summary>
    public static class RemoteSettings
    {
        public static float GetFloat(string key, float defaultValue)
        {
            return defaultValue;
        }
    }

    /// <summary>The platform's sign-in; the host sets whether the player is signed in.</summary>
    public static class Social
    {
        public static LocalUser localUser = new LocalUser();
    }

    public class LocalUser
    {
        public bool authenticated;
    }

    public class HideInInspector : Attribute
    {
    }
}
