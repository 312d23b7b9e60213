// A plain stand-in for the Unity engine: the player loop, time, input and the application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// The player loop that the start program drives one frame at a time.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int frame;

        /// <summary>
        /// Cleared by Application.Quit.
        /// </summary>
        public static bool running = true;

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time, rate;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
            public float time;
        }

        /// <summary>
        /// Replaces the whole scene with the one at that build index.
        /// </summary>
        public static void Load(int buildIndex)
        {
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            Button.selected = null;
            SceneManager.pending = -1;
            SceneManager.active = new Scene { buildIndex = buildIndex };
            SceneManager.builders[buildIndex]();
            Console.WriteLine("scene: " + buildIndex);
        }

        /// <summary>
        /// Runs one frame with the given keys pressed in it: Return submits the selected button,
        /// each script is started before its first Update, then due invokes and coroutines run.
        /// Returns whether a scene was loaded at its end.
        /// </summary>
        public static bool Frame(params KeyCode[] keys)
        {
            keysDown.UnionWith(keys);
            frame++;
            // Time advances by a fixed step each frame, so a second always takes 60 frames.
            Time.time += Time.deltaTime;

            if (Input.GetKeyDown(KeyCode.Return))
                Button.selected?.Submit();

            List<MonoBehaviour> scripts = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                if (script.isActiveAndEnabled)
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            foreach (MonoBehaviour script in scripts.Where(s => s.started))
            {
                if (script.isActiveAndEnabled)
                    Call(script, "Update");
            }

            foreach (Invocation invocation in invokes.ToArray())
            {
                if (!invokes.Contains(invocation) || invocation.time > Time.time)
                    continue;
                if (invocation.rate < 0)
                    invokes.Remove(invocation);
                else
                    invocation.time += invocation.rate;
                Call(invocation.target, invocation.method);
            }

            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.owner.gameObject.activeInHierarchy)
                    routines.Remove(routine);
                else if (routine.frame < frame && routine.time <= Time.time)
                    Step(routine);
            }

            keysDown.Clear();
            if (SceneManager.pending < 0)
                return false;
            Load(SceneManager.pending);
            return true;
        }

        /// <summary>
        /// Resumes a coroutine: `yield return null` waits for the next frame, WaitForSeconds for its
        /// time.
        /// </summary>
        internal static void Step(Routine routine)
        {
            bool more = false;
            try
            {
                more = routine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine("exception: " + e.Message);
            }
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            routine.time = Time.time + (routine.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        private static void Call(MonoBehaviour target, string name)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, name)] = method;
            }
            try
            {
                method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("exception: " + e.InnerException.Message);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// This is fixed at 1/60, while in Unity it follows the real frame time.
        /// </summary>
        public static float deltaTime => 1f / 60;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum KeyCode
    {
        W, A, S, D, Q, Space, Return, Escape, RightShift, LeftControl, UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public static class Input
    {
        public static bool anyKeyDown => Engine.keysDown.Count > 0;

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }

        public static bool GetButtonDown(string buttonName)
        {
            // Only "Fire1" is read here, and only from LeftControl, while Unity takes button names
            // and their keys from the Input Manager.
            return buttonName == "Fire1" && GetKeyDown(KeyCode.LeftControl);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.running = false;
        }
    }

    public enum CursorLockMode
    {
        None, Locked
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }
}
