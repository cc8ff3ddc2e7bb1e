// Stand-in for the game engine: the frame loop, time, input and scene loading that a host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class FrameLoop
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float until;
        }

        public static readonly List<GameObject> objects = new List<GameObject>();
        public static Action<string> sceneBuilder; // The host builds the named scene's objects.
        public static string loadedScene;
        public static List<GUI.Drawn> screen = new List<GUI.Drawn>(); // Controls of the last frame.
        internal static string pendingLevel;
        internal static int frameCount;
        internal static string key;
        internal static Vector2? click;
        internal static Dictionary<int, string> fields = new Dictionary<int, string>();
        static List<Routine> routines = new List<Routine>();
        static string nextKey;
        static Vector2? nextClick;
        static Dictionary<int, string> nextFields = new Dictionary<int, string>();

        // Input for the next frame: a key press, a click at a GUI point, the text of field N.
        public static void Press(string name) { nextKey = name; }
        public static void Click(Vector2 point) { nextClick = point; }
        public static void Type(int field, string text) { nextFields[field] = text; }

        // Drops the old scene and its coroutines, builds the new one and wakes its objects.
        public static void Load(string name)
        {
            objects.Clear();
            routines.Clear();
            pendingLevel = null;
            loadedScene = name;
            sceneBuilder(name);
            foreach (MonoBehaviour b in Behaviours()) Call(b, "Awake");
        }

        public static void Step()
        {
            frameCount++;
            // Every frame lasts a fixed 1/30 s times timeScale in this stub, unlike Unity, where
            // deltaTime is the measured length of the last frame.
            Time.deltaTime = Time.fixedStep * Time.timeScale;
            Time.time += Time.deltaTime;
            key = nextKey;
            click = nextClick;
            fields = nextFields;
            nextKey = null;
            nextClick = null;
            nextFields = new Dictionary<int, string>();
            if (click.HasValue) Input.mousePosition = new Vector3(click.Value.x, Screen.height - click.Value.y, 0);
            Event.current = new Event { type = click.HasValue ? EventType.MouseDown : EventType.Repaint, mousePosition = click ?? new Vector2() };

            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours) Call(b, "Update");
            foreach (Routine r in routines.ToArray())
            {
                if (frameCount > r.frame && Time.time >= r.until && routines.Contains(r)) Resume(r);
            }
            GUI.drawn = new List<GUI.Drawn>();
            GUI.fieldCount = 0;
            GUI.clickPoint = click;
            foreach (MonoBehaviour b in behaviours)
            {
                GUI.Reset();
                // OnGUI runs once per frame with one event here, while Unity calls it once for
                // each GUI event, such as Layout and Repaint.
                Call(b, "OnGUI");
            }
            screen = GUI.drawn;
            if (pendingLevel != null) Load(pendingLevel);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject o in objects.ToArray())
            {
                foreach (Component c in o.components)
                {
                    if (c is MonoBehaviour b && b.enabled) list.Add(b);
                }
            }
            return list;
        }

        // Calls a message method of any access; an exception is logged, as the engine does.
        static void Call(MonoBehaviour b, string message)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes);
            try
            {
                method?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        // Runs a coroutine to its next yield and keeps it while it has more.
        internal static void Resume(Routine r)
        {
            routines.Remove(r);
            try
            {
                if (!r.body.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return;
            }
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.frame = frameCount;
            r.until = wait != null ? Time.time + wait.seconds : 0;
            routines.Add(r);
        }
    }

    public static class Time
    {
        public const float fixedStep = 1 / 30f;
        public static float timeScale = 1;
        public static float deltaTime;
        public static float time;
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public static class Application
    {
        public static bool quitRequested; // Read by the host.

        public static void LoadLevel(string name)
        {
            FrameLoop.pendingLevel = name;
        }

        public static void Quit()
        {
            // In this stub Quit only sets a flag for the host, unlike Unity, where it closes the
            // running player.
            quitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768 in this stub, unlike Unity, where Screen gives the size of the
        /// actual window.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }

    public enum KeyCode
    {
        H = 104
    }

    public static class Input
    {
        public static Vector3 mousePosition;

        public static bool GetKeyDown(string name)
        {
            return FrameLoop.key == name;
        }

        public static bool GetKeyDown(KeyCode code)
        {
            return FrameLoop.key == code.ToString().ToLowerInvariant();
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 ever reports a press in this stub, unlike Unity, which also reports
            // the right and middle buttons.
            return button == 0 && FrameLoop.click.HasValue;
        }
    }

    public enum EventType
    {
        MouseDown = 0,
        Repaint = 7,
        Used = 12
    }

    public class Event
    {
        public static Event current = new Event { type = EventType.Repaint };
        public EventType type;
        public Vector2 mousePosition;
    }
}
