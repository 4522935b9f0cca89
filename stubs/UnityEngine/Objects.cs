// Stand-in for the game engine's objects and components (the engine is not rebuilt): only the
// members that the scripts, the example and the tests call. Engine.cs runs their life.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Object
    {
        private string sName = "";
        internal bool bDestroyed;

        public virtual string name { get => sName; set => sName = value; }

        internal static bool IsNull(Object o) => (object)o == null || o.bDestroyed;
        internal Object CloneRaw() => (Object)MemberwiseClone();

        /// <summary>A destroyed object compares equal to null and tests false.</summary>
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object o) => Engine.Destroy(o);
        public static void DontDestroyOnLoad(Object o) => Engine.Keep(o);
        /// <summary>
        /// Only a GameObject can be copied here: any other Object, such as a component or a
        /// material, fails the cast. Unity's Instantiate clones those too, a component along with
        /// its game object.
        /// </summary>
        public static T Instantiate<T>(T o) where T : Object => (T)(Object)Engine.Instantiate((GameObject)(Object)o, null, null);
        public static T Instantiate<T>(T o, Vector3 pos, Quaternion rot) where T : Object => (T)(Object)Engine.Instantiate((GameObject)(Object)o, pos, rot);
        public static Object FindObjectOfType(Type t) => Engine.FindObjectOfType(t);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool bActive = true, bInScene, bKept, bPrefab;
        internal int iBornFrame;
        public Transform transform;
        public string tag = "Untagged";

        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.Created(this);
            foreach (Type t in types)
            {
                if (t != typeof(RectTransform))
                    AddComponent(t);
            }
        }

        internal GameObject(GameObject src)
        {
            name = src.name;
            tag = src.tag;
            bActive = src.bActive;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public bool activeSelf => bActive;
        public bool activeInHierarchy => bActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool b)
        {
            bool was = activeInHierarchy;
            bActive = b;
            Engine.ActiveChanged(this, was);
        }

        public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;
        public Component GetComponent(Type t) => components.Find(c => t.IsInstanceOfType(c));
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        public static GameObject Find(string name) => Engine.Find(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Find(g => g.tag == tag);
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        /// <summary>
        /// tag can only be read here, while in Unity Component.tag can also be set.
        /// </summary>
        public string tag => go.tag;

        public T GetComponent<T>() where T : class => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);

        /// <summary>Called on a copy made by Instantiate, before its references are pointed at the copy.</summary>
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        internal bool bEnabled = true;

        public bool enabled
        {
            get => bEnabled;
            set
            {
                if (value == bEnabled)
                    return;
                bEnabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => bEnabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool bAwoken, bStarted;

        internal override void Cloned()
        {
            bAwoken = false;
            bStarted = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public class Transform : Component, IEnumerable
    {
        private Transform p;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => p; set => SetParent(value, true); }

        public void SetParent(Transform np, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            p?.children.Remove(this);
            p = np;
            np?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 lossyScale => p == null ? localScale : Scale(p.lossyScale, localScale);

        static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public Vector3 position
        {
            get => p == null ? localPosition : p.position + p.rotation * Scale(p.lossyScale, localPosition);
            set
            {
                if (p == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = p.lossyScale, v = Quaternion.Inverse(p.rotation) * (value - p.position);
                localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => p == null ? localRotation : p.rotation * localRotation;
            set => localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public void Translate(Vector3 v, Space space = Space.Self) => position += space == Space.World ? v : rotation * v;

        /// <summary>Turns forward toward the target with world up kept up.</summary>
        public void LookAt(Vector3 target)
        {
            Vector3 f = (target - position).normalized;
            float yaw = (float)(Math.Atan2(f.x, f.z) * 180 / Math.PI);
            float pitch = (float)(-Math.Asin(Mathf.Clamp(f.y, -1, 1)) * 180 / Math.PI);
            rotation = Quaternion.Euler(pitch, yaw, 0);
        }

        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// This is read-only and simply equal to localPosition, unlike Unity, where it can be set
        /// and is measured from the anchors' reference point.
        /// </summary>
        public Vector3 anchoredPosition3D => localPosition;
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        private Dictionary<string, object> props = new Dictionary<string, object>();

        public Material(string name = "Material") { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            props = new Dictionary<string, object>(source.props);
        }

        T Get<T>(string key, T fallback) => props.TryGetValue(key, out object v) ? (T)v : fallback;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => Get(n, 0f);
        public void SetTexture(string n, Texture t) => props[n] = t;
        public void SetTextureScale(string n, Vector2 v) => props[n + " scale"] = v;
        public void SetTextureOffset(string n, Vector2 v) => props[n + " offset"] = v;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        private Material own;

        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (own == null || !ReferenceEquals(own, sharedMaterial))
                    own = sharedMaterial = new Material(sharedMaterial ?? new Material());
                return own;
            }
            set => own = sharedMaterial = value;
        }

        internal override void Cloned() => own = null;
    }

    public class MeshRenderer : Renderer { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play and Stop only flip isPlaying, and nothing else clears it, so a non-looping clip, or
        /// no clip at all, still counts as playing. Unity reports false once playback ends or when
        /// there is no clip.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>An orthographic camera.</summary>
    public class Camera : Behaviour
    {
        public float depth;
        public float orthographicSize = 5;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double dResumeAt;
        internal int iFrame;
        internal bool bDone;
    }

    public class WaitForSeconds
    {
        internal float fSeconds;

        public WaitForSeconds(float seconds) { fSeconds = seconds; }
    }
}
