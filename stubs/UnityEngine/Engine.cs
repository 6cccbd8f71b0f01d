// Stand-in for the game engine's player loop (UnityEngine): the scene, the frames, the lifecycle
// calls, coroutines, and the printed and kept list of visible effects. The host (player/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every visible effect, one line each, as printed.
        /// </summary>
        public static readonly List<string> Lines = new List<string>();

        /// <summary>
        /// The frames a second that the host runs; 60 unless it sets another rate.
        /// </summary>
        public static float FramesPerSecond = 60;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<string> pendingScreenshots = new List<string>();
        internal static int frameCount;
        internal static double time;

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static void Print(string source, string text)
        {
            string line = "[" + source + "] " + text;
            Console.WriteLine(line);
            Lines.Add(line);
        }

        /// <summary>
        /// An exception that the game's code throws into the engine is printed, and the frame goes on.
        /// </summary>
        public static void Report(Exception exception)
        {
            if (exception is TargetInvocationException && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }

            MethodBase site = exception.TargetSite;
            Print("exception", exception.GetType().Name + ": " + exception.Message + (site == null ? string.Empty : " (in " + site.DeclaringType?.Name + "." + site.Name + ")"));
        }

        /// <summary>
        /// Runs a call into the game's code as the engine does: what it throws is reported.
        /// </summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Report(exception);
            }
        }

        /// <summary>
        /// Puts the objects into the scene: each active behaviour gets Awake, then OnEnable.
        /// </summary>
        public static void Load(params GameObject[] sceneRoots)
        {
            roots.AddRange(sceneRoots);

            foreach (GameObject root in sceneRoots)
            {
                Refresh(root);
            }
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return roots.ToList().SelectMany(root => root.Hierarchy());
        }

        public static void PressKey(KeyCode key)
        {
            Input.keyDown = key;
        }

        public static void Touch(float x, float y)
        {
            Input.mouseButtonDown = true;
            Input.mousePosition = new Vector3(x, y, 0);
        }

        /// <summary>
        /// Start before a behaviour's first Update, Update, the clips, the coroutines, then the end of
        /// the frame: end-of-frame coroutines, screenshots and destroys.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            time += Time.deltaTime;

            List<MonoBehaviour> behaviours = SceneObjects().SelectMany(obj => obj.components.OfType<MonoBehaviour>()).ToList();

            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.live && !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }

            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.live))
            {
                Call(behaviour, "Update");
            }

            foreach (Animation animation in SceneObjects().Where(obj => obj.activeInHierarchy).Select(obj => obj.animation).Where(a => a != null))
            {
                animation.Advance(Time.deltaTime);
            }

            Resume(coroutine => coroutine.Due);
            Resume(coroutine => coroutine.waitingFor is WaitForEndOfFrame);

            foreach (string filename in pendingScreenshots.ToList())
            {
                string path = Path.Combine(Application.persistentDataPath, filename);
                File.WriteAllBytes(path, Application.BlankPng(Screen.width, Screen.height));
                Print("screen", "screenshot written to " + path);
            }

            pendingScreenshots.Clear();

            foreach (Object obj in pendingDestroys.ToList())
            {
                DestroyNow(obj);
            }

            pendingDestroys.Clear();
            Input.Release();
        }

        /// <summary>
        /// Destroys the scene, then clears time, input and the list.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList())
            {
                DestroyNow(root);
            }

            coroutines.Clear();
            pendingDestroys.Clear();
            pendingScreenshots.Clear();
            Lines.Clear();
            frameCount = 0;
            time = 0;
            FramesPerSecond = 60;
            Input.Release();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        /// <summary>
        /// The lifecycle method of that name on the most derived type that declares one, of any access.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;

            if (!methods.ContainsKey(key))
            {
                MethodInfo method = null;

                for (Type declaring = type; method == null && declaring != null; declaring = declaring.BaseType)
                {
                    method = declaring.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }

                methods[key] = method;
            }

            return methods[key];
        }

        /// <summary>
        /// Brings each behaviour of the hierarchy in line with its object: one that comes into the
        /// active scene gets Awake (once) and OnEnable; one that leaves it gets OnDisable, and its
        /// coroutines stop.
        /// </summary>
        internal static void Refresh(GameObject obj)
        {
            Transform root = obj.transform;

            while (root.parent != null)
            {
                root = root.parent;
            }

            bool inScene = roots.Contains(root.gameObject);

            foreach (MonoBehaviour behaviour in obj.Hierarchy().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                bool live = inScene && !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

                if (live == behaviour.live)
                {
                    continue;
                }

                behaviour.live = live;

                if (live)
                {
                    if (!behaviour.awoken)
                    {
                        behaviour.awoken = true;
                        Call(behaviour, "Awake");
                    }

                    Call(behaviour, "OnEnable");
                }
                else
                {
                    StopCoroutines(behaviour);
                    Call(behaviour, "OnDisable");
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            coroutines.RemoveAll(coroutine => coroutine.owner == owner);
        }

        /// <summary>
        /// Runs the coroutine to its first yield.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Call(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), name);

            if (method != null)
            {
                Guard(() =>
                {
                    IEnumerator routine = method.Invoke(behaviour, null) as IEnumerator;
                    if (routine != null)
                    {
                        StartCoroutine(behaviour, routine);
                    }
                });
            }
        }

        private static void Resume(Func<Coroutine, bool> isDue)
        {
            foreach (Coroutine coroutine in coroutines.Where(isDue).ToList())
            {
                if (coroutines.Contains(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        /// <summary>
        /// Runs the coroutine to its next yield; a coroutine that ends resumes the one that waits for
        /// it, unless it ended by throwing.
        /// </summary>
        private static void Step(Coroutine coroutine)
        {
            while (true)
            {
                bool isRunning = false;
                bool hasThrown = true;
                Guard(() => { isRunning = coroutine.routine.MoveNext(); hasThrown = false; });

                if (!isRunning)
                {
                    coroutine.done = true;
                    coroutines.Remove(coroutine);

                    if (coroutine.waiter != null && !hasThrown && coroutines.Contains(coroutine.waiter))
                    {
                        Step(coroutine.waiter);
                    }

                    return;
                }

                object instruction = coroutine.routine.Current;
                Coroutine awaited = instruction as Coroutine;

                if (awaited != null && awaited.done)
                {
                    continue;
                }

                if (awaited != null)
                {
                    awaited.waiter = coroutine;
                }

                WaitForSeconds wait = instruction as WaitForSeconds;
                coroutine.waitingFor = instruction;
                coroutine.resumeFrame = frameCount + 1;
                coroutine.resumeTime = time + (wait == null ? 0 : wait.seconds);
                return;
            }
        }

        private static void DestroyNow(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            Component component = obj as Component;
            obj.destroyed = true;

            if (gameObject != null)
            {
                foreach (GameObject destroyed in gameObject.Hierarchy())
                {
                    destroyed.destroyed = true;
                    destroyed.components.ForEach(c => c.destroyed = true);
                }

                Refresh(gameObject);

                if (gameObject.transform.parent != null)
                {
                    gameObject.transform.parent.children.Remove(gameObject.transform);
                }

                roots.Remove(gameObject);
            }
            else if (component != null)
            {
                Refresh(component.gameObject);
                component.gameObject.components.Remove(component);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;
        internal int resumeFrame;
        internal double resumeTime;
        internal bool done;
        internal Coroutine waiter;

        /// <summary>
        /// Due after Update: null (or a WWW, which loads at once) the next frame, WaitForSeconds once
        /// that much time has passed. Coroutines and end of frame resume elsewhere.
        /// </summary>
        internal bool Due
        {
            get
            {
                if (waitingFor is Coroutine || waitingFor is WaitForEndOfFrame)
                {
                    return false;
                }

                return waitingFor is WaitForSeconds ? Engine.time >= resumeTime - 0.0001 : Engine.frameCount >= resumeFrame;
            }
        }
    }
}
