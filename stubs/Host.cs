// Stand-in for the Unity engine: the player loop, scene loading, coroutines and the input device.
// Host is not an engine API: it is what the example and the tests use to play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> pressed = new HashSet<string>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static Scene activeScene;
        internal static int frame;
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static int _pendingScene = -1;
        private static bool _loading;

        /// <summary>
        /// Set by Application.Quit.
        /// </summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>
        /// Registers a scene builder; scenes take build indexes in the order they are added.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        /// <summary>
        /// Holds an axis at this value until it is set again.
        /// </summary>
        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        /// <summary>
        /// Presses a button for the next frame only.
        /// </summary>
        public static void Press(string button)
        {
            pressed.Add(button);
        }

        /// <summary>
        /// Destroys every object, kept ones too, and forgets scenes, input and time.
        /// </summary>
        public static void Reset()
        {
            DestroyAll(o => true);
            _coroutines.Clear();
            Physics2D.contacts.Clear();
            scenes.Clear();
            axes.Clear();
            pressed.Clear();
            frame = 0;
            _pendingScene = -1;
            activeScene = default;
            quitRequested = false;
        }

        /// <summary>
        /// Runs one frame of Time.deltaTime seconds.
        /// </summary>
        public static void Frame()
        {
            if (_pendingScene >= 0)
            {
                Load(_pendingScene);
            }
            frame++;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                if (Active(b))
                {
                    b.started = true;
                    if (b.Send("Start") is IEnumerator routine)
                    {
                        b.StartCoroutine(routine);
                    }
                }
            }
            // FixedUpdate and the physics step run exactly once per frame here, while Unity runs
            // them zero or more times per frame, as elapsed time requires.
            Send("FixedUpdate");
            Physics2D.Step();
            Send("Update");
            foreach (Coroutine c in _coroutines.ToList())
            {
                // Contains: one ended by an earlier one's step is gone from the list.
                if (_coroutines.Contains(c) && frame > c.frame && Time.time >= c.until && !Step(c))
                {
                    _coroutines.Remove(c);
                }
            }
            pressed.Clear();
        }

        internal static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            _pendingScene = index;
        }

        private static void Load(int index)
        {
            _pendingScene = -1;
            DestroyAll(o => !o.transform.root.gameObject.kept);
            activeScene = new Scene(scenes[index].name, index);
            _loading = true;
            scenes[index].build();
            _loading = false;
            foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList())
            {
                AwakenTree(o);
            }
        }

        private static void DestroyAll(Func<GameObject, bool> which)
        {
            // From the newest, so an OnDestroy that instantiates finds its prefab still there.
            GameObject last;
            while ((last = objects.LastOrDefault(which)) != null)
            {
                Destroy(last);
            }
        }

        /// <summary>
        /// Awake once on each behaviour of the object and its children that is now active.
        /// </summary>
        internal static void AwakenTree(GameObject o)
        {
            if (_loading || !o.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken && o.activeInHierarchy)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
            }
            foreach (Transform child in o.transform.children.ToList())
            {
                AwakenTree(child.gameObject);
            }
        }

        internal static void Destroy(GameObject o)
        {
            if (o.destroyed)
            {
                return;
            }
            List<GameObject> tree = Tree(o).ToList();
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                objects.Remove(g);
            }
            EndCoroutines();
            foreach (MonoBehaviour b in tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken))
            {
                b.Send("OnDestroy");
            }
            o.transform.parent = null;
        }

        private static IEnumerable<GameObject> Tree(GameObject o)
        {
            return new[] { o }.Concat(o.transform.children.SelectMany(c => Tree(c.gameObject)));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            // The first step runs even when the owner is inactive, and the coroutine is then
            // dropped; Unity instead logs an error and runs nothing.
            if (Step(c) && Active(owner))
            {
                _coroutines.Add(c);
            }
            return c;
        }

        /// <summary>
        /// Runs a coroutine to its next yield and notes when it may go on.
        /// </summary>
        private static bool Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                return false;
            }
            c.frame = frame;
            // Any yield other than WaitForSeconds, a nested IEnumerator or Coroutine included,
            // resumes at the next frame here, whereas Unity waits for a yielded coroutine to
            // finish.
            c.until = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
            return true;
        }

        internal static void EndCoroutines()
        {
            _coroutines.RemoveAll(c => !Active(c.owner));
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            _coroutines.RemoveAll(c => c.owner == owner);
        }

        private static bool Active(MonoBehaviour b)
        {
            return b.gameObject.activeInHierarchy;
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.awoken).ToList();
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
            {
                if (Active(b))
                {
                    b.Send(message);
                }
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float until;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 seconds, so time advances only by frame count; in Unity deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return Host.frame * deltaTime; } }
    }

    public static class Input
    {
        public static float GetAxis(string axisName)
        {
            // Returns the value set through Host with no smoothing, and 0 for an unknown name;
            // Unity smooths keyboard axes and throws for an axis that is not set up.
            return Host.axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return Host.pressed.Contains(buttonName);
        }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            // Only sets the flag, whereas Unity closes the player and ignores the call in the
            // editor.
            Host.quitRequested = true;
        }
    }
}
