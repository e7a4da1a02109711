// Stand-in for the Unity engine's frame loop, time, input, physics, camera, application and saved
// data: only the members the scripts call, plus the driver (Engine) the host runs frames with.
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
        public static Action[] scenes;
        public static List<GameObject> scene = new List<GameObject>();
        internal static List<(Object obj, float at)> later = new List<(Object, float)>();
        static List<(MonoBehaviour owner, IEnumerator routine, int frame, float at)> routines = new List<(MonoBehaviour, IEnumerator, int, float)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frame;
        static double time;

        // Keeps a built object and its children out of the scene, so that only its clones live.
        public static GameObject Prefab(GameObject g)
        {
            scene.Remove(g);
            foreach (Transform t in g.transform.children)
                Prefab(t.gameObject);
            return g;
        }

        public static void Load(int level)
        {
            foreach (GameObject g in scene)
                g.destroyed = true;
            scene.Clear();
            later.Clear();
            routines.Clear();
            touching.Clear();
            scenes[level]();
            Application.loadedLevel = level;
        }

        // One frame of 0.02 s.
        public static void Step()
        {
            frame++;
            // Unlike Unity, every frame here lasts exactly 0.02 s. deltaTime is that times
            // timeScale, so a timeScale of 0 freezes Time.time while Time.clock still advances.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time = (float)(time += Time.deltaTime);
            Time.clock += 0.02;
            List<MonoBehaviour> all = Live<MonoBehaviour>();
            foreach (MonoBehaviour b in all)
                if (!b.dead && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in all)
                if (!b.dead && b.enabled)
                    Send(b, "Update");

            // Rigidbodies here move after every Update and feel no gravity, unlike Unity, which
            // runs physics before Update and applies gravity by default.
            foreach (Rigidbody r in Live<Rigidbody>())
                r.transform.position += r.velocity * Time.deltaTime;
            Collide();

            var due = routines;
            routines = new List<(MonoBehaviour, IEnumerator, int, float)>();
            foreach (var r in due)
                if (r.owner.dead)
                    continue;
                else if (r.frame < frame && Time.time >= r.at)
                    Resume(r.owner, r.routine);
                else
                    routines.Add(r);

            GUI.record.Clear();
            foreach (MonoBehaviour b in all)
                if (!b.dead && b.enabled)
                    Send(b, "OnGUI");

            foreach (var d in later.ToArray())
                if (Time.time >= d.at)
                {
                    later.Remove(d);
                    Object.Destroy(d.obj);
                }
            scene.RemoveAll(g => g.destroyed);
            Input.keys.Clear();
            Input.buttons.Clear();
            GUI.click = null;
            GUI.slide = null;
            if (Application.level >= 0)
            {
                Load(Application.level);
                Application.level = -1;
            }
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds game time.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, frame, routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0));
        }

        internal static List<T> Live<T>() where T : Component
        {
            return scene.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<T>().ToList();
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
                m.Invoke(b, args);
        }

        /// <summary>
        /// Here any two overlapping spheres report, with or without a Rigidbody, and OnTriggerExit
        /// is never sent. Unity needs a Rigidbody on one side and sends OnTriggerExit when a pair
        /// separates.
        /// </summary>
        static void Collide()
        {
            List<Collider> all = Live<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.dead || b.dead || (a.transform.position - b.transform.position).magnitude >= a.size + b.size)
                        continue;
                    string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                    now.Add((a, b));
                    Tell(a, message, b);
                    Tell(b, message, a);
                }
            touching = now;
        }

        // A collider reports to its own object and, where that has no Rigidbody, to the nearest
        // ancestor that has one.
        static void Tell(Collider c, string message, Collider other)
        {
            GameObject body = c.gameObject;
            while (body != null && body.rigidbody == null)
                body = body.transform.parent == null ? null : body.transform.parent.gameObject;
            foreach (GameObject g in new[] { c.gameObject, body }.Distinct())
                if (g != null)
                    foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                        if (!b.dead)
                            Send(b, message, other);
        }
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
        internal static double clock;
    }

    public enum KeyCode { Escape }

    // The host presses keys and mouse buttons for the next frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static HashSet<int> buttons = new HashSet<int>();
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here, whereas Unity reports the real window's size.
        /// </summary>
        public const int width = 960, height = 640;
    }

    public static class Application
    {
        public static int loadedLevel;
        public static bool hasQuit;
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/');
        internal static int level = -1;
        public static void LoadLevel(int index) { level = index; }
        /// <summary>
        /// Only sets a flag here; Unity closes the player.
        /// </summary>
        public static void Quit() { hasQuit = true; }
    }

    // Kept in a plain text file beside the program, a key=value a line.
    public static class PlayerPrefs
    {
        static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs()
        {
            if (prefs == null)
            {
                prefs = new Dictionary<string, int>();
                if (File.Exists(file))
                    foreach (string[] p in File.ReadAllLines(file).Select(l => l.Split('=')))
                        prefs[p[0]] = int.Parse(p[1]);
            }
            return prefs;
        }

        public static int GetInt(string key) { Prefs().TryGetValue(key, out int value); return value; }
        /// <summary>
        /// Writes the whole file on every call here; Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Prefs()[key] = value; File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value)); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
        /// <summary>
        /// Never returns max here, unlike Unity's float Range, which includes it.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; direction.Normalize(); this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        // The nearest live collider the ray meets within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            foreach (Collider c in Engine.Live<Collider>())
            {
                Vector3 o = c.transform.position - ray.origin;
                float along = Vector3.Dot(o, ray.direction), d2 = c.size * c.size - (Vector3.Dot(o, o) - along * along);
                if (d2 < 0)
                    continue;
                float t = along - (float)Math.Sqrt(d2);
                // A ray that starts inside a sphere hits its far side here; Unity ignores
                // colliders that contain the ray's origin.
                if (t < 0)
                    t = along + (float)Math.Sqrt(d2);
                if (t < 0 || t > maxDistance)
                    continue;
                maxDistance = t;
                hit.point = ray.origin + ray.direction * t;
                hit.collider = c;
            }
            return hit.collider != null;
        }
    }

    // Orthographic: 960 x 640 pixels show 15 x 10 units around (0, 0), 64 pixels a unit, from z = -10.
    public class Camera
    {
        public static Camera main = new Camera();
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(new Vector3((p.x - 480) / 64, (p.y - 320) / 64, -10), Vector3.forward); }
        public Vector3 WorldToScreenPoint(Vector3 v) { return new Vector3(v.x * 64 + 480, v.y * 64 + 320, v.z + 10); }
    }
}
