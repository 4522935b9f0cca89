// Stand-in for the game engine's frame loop, scenes, input, time, prefs and the rest of its runtime
// (the engine is not rebuilt): the host registers scenes, feeds input and calls Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        public const float fFrame = 1f / 60;

        static readonly List<GameObject> listScene = new List<GameObject>();
        static List<GameObject> listBuilding;
        static readonly List<Coroutine> listRoutines = new List<Coroutine>();
        static readonly List<Object> listDestroy = new List<Object>();
        static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string sPendingScene;
        internal static string sSceneName = "";
        internal static int iSceneIndex = -1;
        internal static int iFrame;
        internal static string sClick, sTyped;

        /// <summary>What OnGUI drew in the last frame, and the labels of its buttons.</summary>
        public static readonly List<string> listGUI = new List<string>(), listButtons = new List<string>();

        public static Action<string> Log = Console.WriteLine;

        // SCENES

        public static void RegisterScene(string name, int index, Action build) => scenes[name] = (index, build);

        public static string SceneName(int index) => scenes.First(s => s.Value.index == index).Key;

        /// <summary>Unloads every object not kept and builds the named scene at once.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject g in listScene.ToArray())
            {
                if (!Root(g).bKept)
                    Remove(g);
            }
            (int index, Action build) = scenes[name];
            sSceneName = name;
            iSceneIndex = index;
            Time.timeSinceLevelLoad = 0;
            listBuilding = new List<GameObject>();
            build();
            List<GameObject> built = listBuilding;
            listBuilding = null;
            Enter(built.Where(g => !g.bPrefab));
        }

        internal static void QueueScene(string name) => sPendingScene = name;

        /// <summary>Marks an object and its children as a prefab: kept out of the frame loop.</summary>
        public static void Prefab(GameObject g)
        {
            g.bPrefab = true;
            foreach (Transform t in g.transform)
                Prefab(t.gameObject);
        }

        // THE FRAME

        public static void Frame()
        {
            iFrame++;
            Time.deltaTime = fFrame * Time.timeScale;
            Time.dTime += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;

            GameObject[] scene = listScene.ToArray();
            ForEachBehaviour(scene, mb =>
            {
                if (mb.bStarted)
                    return;
                mb.bStarted = true;
                if (Call(mb, "Start") is IEnumerator e)
                    StartCoroutine(mb, e);
            });
            ForEachBehaviour(scene, mb =>
            {
                if (mb.bStarted)
                    Call(mb, "Update");
            });

            foreach (Coroutine c in listRoutines.ToArray())
            {
                if (!c.bDone && c.iFrame != iFrame && Time.dTime + 1e-6 >= c.dResumeAt)
                    Step(c);
            }
            listRoutines.RemoveAll(c => c.bDone);

            listGUI.Clear();
            listButtons.Clear();
            ForEachBehaviour(scene, mb =>
            {
                if (mb.bStarted)
                    Call(mb, "OnGUI");
            });
            sClick = sTyped = null;

            while (listDestroy.Count > 0)
            {
                Object o = listDestroy[0];
                listDestroy.RemoveAt(0);
                Remove(o);
            }

            Input.EndFrame();

            if (sPendingScene != null)
            {
                string s = sPendingScene;
                sPendingScene = null;
                LoadScene(s);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / fFrame); i++)
                Frame();
        }

        static void ForEachBehaviour(GameObject[] scene, Action<MonoBehaviour> act)
        {
            foreach (GameObject g in scene)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.bDestroyed && mb.bEnabled && g.activeInHierarchy && g.iBornFrame < iFrame)
                        act(mb);
                }
            }
        }

        static object Call(MonoBehaviour mb, string message)
        {
            if (!methods.TryGetValue((mb.GetType(), message), out MethodInfo m))
            {
                for (Type t = mb.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(mb.GetType(), message)] = m;
            }
            try
            {
                return m?.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // LIFE

        internal static void Created(GameObject g)
        {
            if (listBuilding != null)
                listBuilding.Add(g);
            else
                Enter(new[] { g });
        }

        static void Enter(IEnumerable<GameObject> objects)
        {
            GameObject[] list = objects.ToArray();
            foreach (GameObject g in list)
            {
                g.bInScene = true;
                g.iBornFrame = iFrame;
                listScene.Add(g);
            }
            foreach (GameObject g in list)
            {
                if (g.activeInHierarchy)
                    Wake(g);
            }
        }

        static void Wake(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.bDestroyed || !g.activeInHierarchy)
                    continue;
                if (!mb.bAwoken)
                {
                    mb.bAwoken = true;
                    Call(mb, "Awake");
                }
                if (mb.bEnabled && g.activeInHierarchy)
                    Call(mb, "OnEnable");
            }
        }

        static void Sleep(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.bAwoken && mb.bEnabled && !mb.bDestroyed)
                {
                    Call(mb, "OnDisable");
                    StopCoroutines(mb);
                }
            }
        }

        internal static void Added(Component c)
        {
            if (c.go.bInScene && c.go.activeInHierarchy && c is MonoBehaviour mb)
            {
                mb.bAwoken = true;
                Call(mb, "Awake");
                if (mb.bEnabled)
                    Call(mb, "OnEnable");
            }
        }

        /// <summary>The object and those children that are active on their own, parents first.</summary>
        static IEnumerable<GameObject> ActiveTree(GameObject g)
        {
            yield return g;
            foreach (Transform t in g.transform)
            {
                if (t.gameObject.bActive)
                {
                    foreach (GameObject c in ActiveTree(t.gameObject))
                        yield return c;
                }
            }
        }

        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(t => Tree(t.gameObject)));

        static GameObject Root(GameObject g) => g.transform.parent == null ? g : Root(g.transform.parent.gameObject);

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (!g.bInScene || was == now)
                return;
            foreach (GameObject c in ActiveTree(g).ToArray())
            {
                if (now)
                    Wake(c);
                else
                    Sleep(c);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.bAwoken && mb.go.bInScene && mb.go.activeInHierarchy)
                Call(mb, mb.bEnabled ? "OnEnable" : "OnDisable");
        }

        internal static void Destroy(Object o)
        {
            if (!listDestroy.Contains(o))
                listDestroy.Add(o);
        }

        static void Remove(Object o)
        {
            if (o.bDestroyed)
                return;
            if (o is GameObject g)
            {
                if (g.bInScene && g.activeInHierarchy)
                {
                    foreach (GameObject c in ActiveTree(g).ToArray())
                        Sleep(c);
                }
                foreach (GameObject c in Tree(g).ToArray())
                {
                    c.bDestroyed = true;
                    c.components.ForEach(k => k.bDestroyed = true);
                    listScene.Remove(c);
                }
                g.transform.SetParent(null, false);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && c.go.bInScene && c.go.activeInHierarchy && mb.bAwoken && mb.bEnabled)
                    Call(mb, "OnDisable");
                c.bDestroyed = true;
                c.go.components.Remove(c);
            }
            else
                o.bDestroyed = true;
            listRoutines.RemoveAll(r => r.owner.bDestroyed);
        }

        internal static void Keep(Object o) => Root(o is Component c ? c.go : (GameObject)o).bKept = true;

        /// <summary>Copies the whole hierarchy; references inside it point to the copy's own parts.</summary>
        internal static GameObject Instantiate(GameObject src, Vector3? pos, Quaternion? rot)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            GameObject copy = Copy(src, map, made);
            foreach (GameObject g in made)
            {
                foreach (Component c in g.components)
                {
                    for (Type t = c.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            f.SetValue(c, Remap(f.GetValue(c), map));
                    }
                }
            }
            copy.name += "(Clone)";
            if (pos.HasValue)
            {
                copy.transform.localPosition = pos.Value;
                copy.transform.localRotation = rot.Value;
            }
            Enter(made);
            return copy;
        }

        static GameObject Copy(GameObject src, Dictionary<object, object> map, List<GameObject> made)
        {
            GameObject g = new GameObject(src);
            map[src] = g;
            made.Add(g);
            foreach (Component c in src.components)
            {
                Component k;
                if (c is Transform t)
                {
                    Transform n = t is RectTransform ? new RectTransform() : new Transform();
                    n.localPosition = t.localPosition;
                    n.localRotation = t.localRotation;
                    n.localScale = t.localScale;
                    g.transform = n;
                    k = n;
                }
                else
                {
                    k = (Component)c.CloneRaw();
                    k.Cloned();
                }
                map[c] = k;
                g.Attach(k);
            }
            foreach (Transform child in src.transform)
                Copy(child.gameObject, map, made).transform.SetParent(g.transform, false);
            return g;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string)
                return v;
            if (map.TryGetValue(v, out object m))
                return m;
            if (v is Array a)
            {
                Array n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++)
                    n.SetValue(Remap(n.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in l)
                    n.Add(Remap(o, map));
                return n;
            }
            return v;
        }

        /// <summary>Ends every object, kept ones too, as a new start of the program would.</summary>
        internal static void Reset()
        {
            foreach (GameObject g in listScene.ToArray())
                Remove(g);
            listRoutines.Clear();
            listDestroy.Clear();
            sPendingScene = sClick = sTyped = null;
            SetTouches();
            Input.keysDown.Clear();
            Input.axes.Clear();
            Time.timeScale = 1;
        }

        // FINDING

        /// <summary>Every live object of the scene, including inactive ones.</summary>
        public static IEnumerable<GameObject> SceneObjects => listScene.Where(g => !g.bDestroyed);

        internal static GameObject Find(Predicate<GameObject> match) => listScene.FirstOrDefault(g => !g.bDestroyed && g.activeInHierarchy && match(g));

        internal static Object FindObjectOfType(Type t) => SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent(t)).FirstOrDefault(c => c != null);

        public static IEnumerable<T> FindAll<T>() where T : Component => SceneObjects.SelectMany(g => g.components.OfType<T>());

        // COROUTINES

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.bInScene || !owner.go.activeInHierarchy)
                return null;
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            listRoutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.owner.bDestroyed || !c.owner.go.activeInHierarchy)
            {
                c.bDone = true;
                return;
            }
            c.iFrame = iFrame;
            if (!c.routine.MoveNext())
            {
                c.bDone = true;
                return;
            }
            c.dResumeAt = c.routine.Current is WaitForSeconds w ? Time.dTime + w.fSeconds : 0;
        }

        internal static void StopCoroutines(MonoBehaviour mb) => listRoutines.ForEach(c => c.bDone |= ReferenceEquals(c.owner, mb));

        // INPUT FROM THE HOST

        public static void SetTouches(params Touch[] touches)
        {
            Input.touches = touches;
            if (touches.Length > 0)
                Input.vMouse = touches[0].position;
        }

        public static void PressKey(KeyCode k) => Input.keysDown.Add(k);
        public static void SetAxis(string axis, float v) => Input.axes[axis] = v;
        public static void ClickGUI(string label) => sClick = label;
        public static void TypeGUI(string text) => sTyped = text;
    }

    public static class Time
    {
        internal static double dTime;
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape, S }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public int tapCount;
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 vMouse;

        internal static void EndFrame() => keysDown.Clear();

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int i) => touches[i];
        public static Vector3 mousePosition => vMouse;
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out float v) ? v : 0;

        // A phone has no mouse: its buttons are never down.
        public static bool GetMouseButtonDown(int b) => false;
        public static bool GetMouseButton(int b) => false;
        public static bool GetMouseButtonUp(int b) => false;
    }

    /// <summary>A phone held upright.</summary>
    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static void OpenURL(string url) => Engine.Log("OpenURL: " + url);

        /// <summary>Writes a blank 1x1 PNG under the name.</summary>
        public static void CaptureScreenshot(string name, int superSize)
        {
            File.WriteAllBytes(name, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
            Engine.Log("Screenshot: " + name);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString());
    }

    public static class GUI
    {
        public static void Box(Rect r, string text) => Engine.listGUI.Add(text);
    }

    public static class GUILayout
    {
        public static void Label(string text) => Engine.listGUI.Add(text);
        public static void Space(float pixels) { }

        public static string TextField(string text)
        {
            text = Engine.sTyped ?? text;
            Engine.listGUI.Add("[" + text + "]");
            return text;
        }

        public static bool Button(string label)
        {
            Engine.listGUI.Add("<" + label + ">");
            Engine.listButtons.Add(label);
            return Engine.sClick == label;
        }
    }

    /// <summary>Keeps ints and floats in a text file, one key a line.</summary>
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";
        static Dictionary<string, string> data;
        static string sLoaded;

        static Dictionary<string, string> Data
        {
            get
            {
                if (sLoaded != path)
                {
                    sLoaded = path;
                    data = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return data;
            }
        }

        static void Set(string key, string v)
        {
            Data[key] = v;
            File.WriteAllLines(path, data.Select(p => p.Key + "=" + p.Value));
        }

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static int GetInt(string key) => Data.TryGetValue(key, out string s) ? (int)float.Parse(s, CultureInfo.InvariantCulture) : 0;
        public static float GetFloat(string key) => Data.TryGetValue(key, out string s) ? float.Parse(s, CultureInfo.InvariantCulture) : 0;
        public static void SetInt(string key, int v) => Set(key, v.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float v) => Set(key, v.ToString("R", CultureInfo.InvariantCulture));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string name) => Engine.QueueScene(name);
        public static Scene GetActiveScene() => new Scene { name = Engine.sSceneName, buildIndex = Engine.iSceneIndex };
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
