// Stand-in for the Unity engine's objects and components: only the members the scripts call,
// plus the few the host needs to build the levels. No rendering and no sound device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;
        internal virtual bool dead { get { return destroyed; } }

        // A destroyed object compares equal to null, as the scripts expect.
        static bool Gone(Object o) { return (object)o == null || o.dead; }
        public static bool operator ==(Object a, Object b) { return Gone(a) ? Gone(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // Clones the hierarchy; fields of the clones that pointed into the original point at the
        // matching clone.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            // Only a GameObject can be cloned here, and no Awake is sent; Unity clones any Object
            // and calls Awake on the new scripts.
            GameObject g = Copy((GameObject)original, null, map);
            foreach (Object k in map.Values)
                for (Type t = k.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(k) is Object v && map.TryGetValue(v, out Object m))
                            f.SetValue(k, m);
            g.name = original.name + "(Clone)";
            g.transform.position = position;
            g.transform.rotation = rotation;
            return g;
        }

        static GameObject Copy(GameObject o, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(o.name) { tag = o.tag, layer = o.layer };
            map[o] = g;
            g.components.Clear();
            foreach (Component c in o.components)
            {
                // This is a shallow copy, so a Material or list that a component holds is shared
                // by the clone and the original. Unity copies serialized fields and gives each
                // renderer its own material.
                Component k = (Component)c.MemberwiseClone();
                k.gameObject = g;
                g.components.Add(k);
                map[c] = k;
            }
            g.transform = (Transform)map[o.transform];
            g.transform.children = new List<Transform>();
            g.transform.parentT = parent;
            if (parent != null)
                parent.children.Add(g.transform);
            foreach (Transform t in o.transform.children)
                Copy(t.gameObject, g.transform, map);
            return g;
        }

        public static void Destroy(Object obj)
        {
            GameObject g = (GameObject)obj;
            // The object and its children count as destroyed at once, so they equal null straight
            // away, whereas Unity waits until the end of the frame. Passing a component throws
            // here, since the cast needs a GameObject.
            g.destroyed = true;
            foreach (Transform t in g.transform.children)
                Destroy(t.gameObject);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.later.Add((obj, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
        public T AddComponent<T>() where T : Component, new() { T c = new T(); c.gameObject = this; components.Add(c); return c; }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public static GameObject Find(string name) { return Engine.scene.FirstOrDefault(g => !g.dead && g.name == name); }
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.scene.FirstOrDefault(g => !g.dead && g.tag == tag); }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal override bool dead { get { return gameObject.destroyed; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) { Engine.Resume(this, routine); }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (parentT != null)
                    parentT.children.Remove(this);
                parentT = value;
                if (value != null)
                    value.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            // The parent's localScale is ignored here, unlike Unity, where it scales the child's
            // offset.
            get { return parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition; }
            set { localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 InverseTransformPoint(Vector3 point) { return Quaternion.Inverse(rotation) * (point - position); }
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
    }

    // A sphere, scaled by its transform's localScale.x.
    public class Collider : Component
    {
        public float radius;
        internal float size { get { return radius * transform.localScale.x; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // No sound device: a source plays for its clip's length on the unscaled clock.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        double playedAt = double.NegativeInfinity;
        public void Play() { playedAt = Time.clock; }
        public bool isPlaying { get { return clip != null && Time.clock - playedAt < clip.length; } }
        /// <summary>
        /// Does nothing here, unlike Unity, which plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }
}
