// Stand-in of the engine's player loop, its scene loading and, as text, its renderer. The host
// registers each scene as the code that builds it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 0.02f;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Fresh = new List<MonoBehaviour>();
        internal static readonly List<Object> Destroyed = new List<Object>();
        internal static string Pending;
        private static readonly List<MonoBehaviour> Started = new List<MonoBehaviour>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, double wake)> Routines = new List<(MonoBehaviour, IEnumerator, double)>();
        private static double time;

        // Set by Application.Quit: the program ends.
        public static bool HasQuit { get; internal set; }

        // Empties the world, kept objects too, and builds the scene.
        public static void Start(string sceneName)
        {
            Objects.ToList().ForEach(Remove);
            Fresh.Clear();
            Started.Clear();
            Destroyed.Clear();
            Routines.Clear();
            Pending = null;
            HasQuit = false;
            Scenes[sceneName]();
        }

        public static void Frame(params KeyCode[] keys)
        {
            Input.Down = new HashSet<KeyCode>(keys);
            time += FrameTime;
            for (var fresh = Fresh.Where(Active).ToList(); fresh.Count > 0; fresh = Fresh.Where(Active).ToList())
            {
                Fresh.RemoveAll(fresh.Contains);
                fresh.ForEach(b => Call(b, "Awake"));
                fresh.ForEach(b => Call(b, "Start"));
                Started.AddRange(fresh);
            }
            // FixedUpdate runs exactly once a frame, before Update. Unity may run it zero or
            // several times a frame, by its fixed step.
            Started.Where(Active).ToList().ForEach(b => Call(b, "FixedUpdate"));
            Started.Where(Active).ToList().ForEach(b => Call(b, "Update"));
            foreach (var routine in Routines.Where(r => r.wake <= time + 1e-6).ToList())
            {
                Routines.Remove(routine);
                // A coroutine goes on while its object is inactive, unlike Unity, which stops an
                // object's coroutines when the object is deactivated.
                if (!routine.owner.destroyed)
                {
                    Run(routine.owner, routine.routine);
                }
            }
            // Bodies move by their velocity only, with no gravity or collisions, unlike a default
            // Unity Rigidbody2D, which gravity pulls down.
            foreach (var body in Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody2D>()))
            {
                var position = body.transform.position;
                body.transform.position = new Vector3(position.x + body.velocity.x * FrameTime, position.y + body.velocity.y * FrameTime, position.z);
            }
            Destroyed.ToList().ForEach(Remove);
            Destroyed.Clear();
            // The new scene is built at the end of this same frame; Unity completes LoadScene in
            // the next frame.
            if (Pending != null)
            {
                Objects.Where(o => !Kept(o)).ToList().ForEach(Remove);
                var sceneName = Pending;
                Pending = null;
                Scenes[sceneName]();
            }
        }

        // What the screen shows now, a line each.
        public static List<string> Screen()
        {
            var lines = new List<string>();
            foreach (var o in Objects.Where(o => o.activeInHierarchy))
            {
                var p = o.transform.position;
                foreach (var component in o.components)
                {
                    switch (component)
                    {
                        case SpriteRenderer r when r.sprite != null:
                            var alpha = r.color.a < 1f ? FormattableString.Invariant($", alpha {r.color.a:0.##}") : "";
                            lines.Add(FormattableString.Invariant($"{o.name} at ({p.x:0.##}, {p.y:0.##}): {r.sprite.name}{alpha}"));
                            break;
                        case Text t when !string.IsNullOrEmpty(t.text):
                            lines.Add(o.name + ": " + t.text);
                            break;
                        case Slider s:
                            lines.Add(FormattableString.Invariant($"{o.name}: {s.value:0.##}"));
                            break;
                        case Animator a:
                            lines.AddRange(a.bools.Select(b => o.name + ": " + b.Key + " " + b.Value));
                            break;
                    }
                }
            }
            return lines;
        }

        // Runs the coroutine up to its next yield.
        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (Try(routine.MoveNext))
            {
                Routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
            }
        }

        private static bool Active(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        private static bool Kept(GameObject o)
        {
            return o.kept || o.transform.parent != null && Kept(o.transform.parent.gameObject);
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            var info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Try(() =>
            {
                info?.Invoke(behaviour, null);
                return true;
            });
        }

        // As in the engine, a script's exception is logged and the loop goes on; a coroutine that
        // throws ends.
        private static bool Try(Func<bool> step)
        {
            try
            {
                return step();
            }
            catch (Exception e)
            {
                Console.WriteLine("exception: " + (e.InnerException ?? e).Message);
                return false;
            }
        }

        private static void Remove(Object target)
        {
            target.destroyed = true;
            if (target is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            if (target is GameObject o)
            {
                Objects.Remove(o);
                o.components.ToList().ForEach(Remove);
                o.transform.children.ToList().ForEach(t => Remove(t.gameObject));
                o.transform.Attach(null);
            }
            Fresh.RemoveAll(b => b.destroyed);
            Started.RemoveAll(b => b.destroyed);
        }
    }
}
