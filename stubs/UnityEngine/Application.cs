// Stand-in for the Unity engine: the frame step, scenes, time, screen, input and saved preferences.
// The host builds each scene in code and calls Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        public static Action[] levels; // the host's scenes, by index
        public static int loadedLevel;
        public static bool isPlaying = true;
        static int pendingLevel = -1;
        internal static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyed = new List<Object>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double resumeAt, int frame)> coroutines = new();
        static readonly HashSet<(Collider, Collider)> contacts = new();

        // At the end of the frame.
        public static void LoadLevel(int index) => pendingLevel = index;

        public static void Quit() => isPlaying = false;

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            // Every new script gets Start here, enabled or not; Unity calls Start only once a
            // script is enabled.
            foreach (MonoBehaviour script in unstarted.ToArray())
            {
                unstarted.Remove(script);
                Send(script, "Start");
            }
            SendEnters();
            foreach (MonoBehaviour script in All<MonoBehaviour>()) if (script.enabled) Send(script, "Update");
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.frame == Time.frameCount || Time.time < coroutine.resumeAt) continue;
                coroutines.Remove(coroutine);
                if (GameObject.scene.Contains(coroutine.owner.gameObject)) Resume(coroutine.owner, coroutine.routine);
            }
            GUI.buttons.Clear();
            // OnGUI runs once a frame here; Unity may call it several times a frame, once for each
            // GUI event.
            foreach (MonoBehaviour script in All<MonoBehaviour>()) if (script.enabled) Send(script, "OnGUI");
            // Only whole objects leave the scene here; a destroyed component stays, unlike Unity,
            // which removes it from its object.
            foreach (Object obj in destroyed) GameObject.scene.Remove(obj as GameObject);
            destroyed.Clear();
            if (pendingLevel < 0) return;
            GameObject.scene.Clear();
            unstarted.Clear();
            coroutines.Clear();
            contacts.Clear();
            loadedLevel = pendingLevel;
            pendingLevel = -1;
            levels[loadedLevel]();
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            double wait = routine.Current is WaitForSeconds waitForSeconds ? waitForSeconds.seconds : 0;
            coroutines.Add((owner, routine, Time.time + wait, Time.frameCount));
        }

        static T[] All<T>() => GameObject.scene.SelectMany(obj => obj.components.OfType<T>()).ToArray();

        // Messages are found by name, private ones too; an IEnumerator one runs as a coroutine.
        static void Send(MonoBehaviour script, string message, params object[] args)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine) Resume(script, routine);
        }

        // Trigger and collision enters for the pairs of spheres that start to overlap this frame.
        static void SendEnters()
        {
            Collider[] colliders = All<Collider>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Any two overlapping spheres send enters here, whereas Unity sends trigger
                    // and collision messages only when one of the pair has a Rigidbody.
                    bool overlap = (a.transform.position - b.transform.position).n.Length() < a.radius + b.radius;
                    if (!overlap) contacts.Remove((a, b));
                    else if (contacts.Add((a, b)))
                    {
                        Enter(a, b);
                        Enter(b, a);
                    }
                }
        }

        static void Enter(Collider self, Collider other)
        {
            foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (self.isTrigger || other.isTrigger) Send(script, "OnTriggerEnter", other);
                else Send(script, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        internal static double time;
        internal static int frameCount;
    }

    public static class Screen
    {
        public static int width, height;
    }

    // Set by the host: mouse position and touches in screen pixels, origin bottom left.
    public static class Input
    {
        public static bool mouseButton, mouseButtonDown;
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        /// <summary>
        /// The button number is ignored here, so every button reads the one flag; Unity tells the
        /// buttons apart.
        /// </summary>
        public static bool GetMouseButton(int button) => mouseButton;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public enum KeyCode { E, Q }

    // A plain key=value text file, so a choice lasts to the next start.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";

        static Dictionary<string, string> Read() => File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static string GetString(string key) => Read().GetValueOrDefault(key, "");

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}
