// Stand-in of the Unity engine, which this machine lacks: the members that the game's scripts and
// the example's scenes call, and no others. Sound and art are placeholders that only carry a name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class HideInInspector : Attribute
    {
    }

    public enum KeyCode
    {
        W,
        A,
        S,
        D,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow,
        Space,
        Return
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

        public static implicit operator Vector3(Vector2 vector)
        {
            return new Vector3(vector.x, vector.y, 0f);
        }
    }

    public struct Vector3
    {
        public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Random
    {
        private static readonly System.Random Source = new System.Random();

        public static float value
        {
            get { return (float)Source.NextDouble(); }
        }

        // The upper bound is excluded.
        public static int Range(int min, int max)
        {
            return Source.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> Down = new HashSet<KeyCode>();

        // True in the frame the key went down.
        public static bool GetKeyDown(KeyCode key)
        {
            return Down.Contains(key);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            PlayerLoop.HasQuit = true;
        }
    }

#pragma warning disable 660, 661
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        private static bool Alive(Object target)
        {
            return !(target is null) && !target.destroyed;
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, Quaternion.identity);
        }

        // The clone keeps the original's local offset under its new parent.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var clone = original.Copy(parent);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        /// <summary>
        /// The rotation argument is ignored here, whereas Unity gives the clone that rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = Instantiate(original, (Transform)null);
            clone.transform.position = position;
            return clone;
        }

        // Carried out at the end of the frame.
        public static void Destroy(Object target)
        {
            PlayerLoop.Destroyed.Add(target);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).kept = true;
        }
    }
#pragma warning restore 660, 661

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag here. Unity throws when a tag that the project does not
        /// define is assigned or searched for.
        /// </summary>
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            PlayerLoop.Objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        // The first active object with the tag, or null.
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return PlayerLoop.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        private Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                // Awake and Start wait for the loop's next pass over fresh scripts. Unity instead
                // calls Awake inside AddComponent or Instantiate itself.
                PlayerLoop.Fresh.Add(behaviour);
            }
            return component;
        }

        // Copies the tag, the active state, the components with their fields, and the children.
        internal GameObject Copy(Transform parent)
        {
            var clone = new GameObject(name) { tag = tag, active = active };
            clone.transform.local = transform.local;
            clone.transform.Attach(parent);
            foreach (var component in components)
            {
                clone.Add(component.Copy());
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Copy(clone.transform);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        internal Component Copy()
        {
            // A shallow field copy. A field that refers to an object inside the copied hierarchy
            // still points at the original, whereas Unity's Instantiate points it at the matching
            // clone.
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            // This runs even on an inactive object, where Unity refuses to start the coroutine and
            // logs an error.
            PlayerLoop.Run(this, routine);
        }
    }

    public class Transform : Component
    {
        internal Vector3 local;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        // In the world: a child moves with its parent.
        public Vector3 position
        {
            get { return parentTransform == null ? local : parentTransform.position + local; }
            set { local = parentTransform == null ? value : value - parentTransform.position; }
        }

        // Setting the parent keeps the world position.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                var world = position;
                Attach(value);
                position = world;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        internal void Attach(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class AudioSource : Behaviour
    {
        // Stands in for the audio device: names the clip on standard output.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        // A force of one fixed step on a body of mass 1.
        public void AddForce(Vector2 force)
        {
            velocity = new Vector2(velocity.x + force.x * PlayerLoop.FrameTime, velocity.y + force.y * PlayerLoop.FrameTime);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Carried out at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.Pending = sceneName;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// A bare field with no range. Unity's Slider clamps value to minValue..maxValue, which
        /// default to 0 and 1.
        /// </summary>
        public float value;
    }
}
