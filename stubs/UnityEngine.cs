// Stand-in for the Unity engine (UnityEngine, its UI, SceneManagement and Networking): objects, scenes, life cycle, wiring and the engine loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies only the prefab's component types, each with freshly wired fields, and copies no
        /// field values or children. Unity instead clones the whole hierarchy with its values.
        /// </summary>
        public static GameObject Instantiate(GameObject _prefab, Transform _parent)
        {
            GameObject go = new GameObject(_prefab.name);
            go.transform.SetParent(_parent);
            foreach (Component c in _prefab.components)
                if (!(c is Transform))
                    EngineLoop.Wire(go.AddComponent(c.GetType()));
            return go;
        }

        public static void Destroy(Object _obj) => EngineLoop.destroys.Add(_obj);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        /// <summary>
        /// Starts empty here, while Unity's default tag is "Untagged".
        /// </summary>
        public string tag = "";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }
        public Scene scene { get; private set; }

        public GameObject(string _name)
        {
            name = _name;
            scene = SceneManager.GetActiveScene();
            scene.objects.Add(this);
            transform = AddComponent<RectTransform>();
        }

        /// <summary>
        /// Only sets the flag: components on an inactive object still get Start and keep running
        /// coroutines, unlike Unity.
        /// </summary>
        public void SetActive(bool _on) => activeSelf = _on;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type _type)
        {
            Component c = (Component)Activator.CreateInstance(_type);
            c.gameObject = this;
            components.Add(c);
            EngineLoop.Call(c, "Awake");
            if (c is MonoBehaviour)
                EngineLoop.starts.Add(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)components.Find(c => c is T);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Searches inactive objects too, unlike Unity's default, which skips them.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            return found;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string _tag) => SceneManager.GetActiveScene().objects.Find(g => g.tag == _tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            Coroutine co = new Coroutine { routine = _routine, scene = gameObject.scene };
            if (co.Step())
                EngineLoop.coroutines.Add(co);
            return co;
        }

        public void StopCoroutine(Coroutine _co)
        {
            if (_co != null)
                _co.stopped = true;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal Scene scene;
        internal float wait;
        internal bool stopped;

        internal bool Step()
        {
            // Each Frame counts as one fixed step of 0.02 s, so WaitForSeconds(1) resumes after
            // about 50 Frames, and any other yield waits one Frame. Unity times waits by real
            // frame time.
            wait -= Time.fixedDeltaTime;
            if (stopped || wait > 0)
                return !stopped;
            Scene before = SceneManager.GetActiveScene();
            SceneManager.SetActiveScene(scene);
            try
            {
                if (!routine.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            finally
            {
                SceneManager.SetActiveScene(before);
            }
            wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            return !stopped;
        }
    }

    public class WaitForFixedUpdate { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float _seconds) => seconds = _seconds;
    }

    public class Transform : Component
    {
        List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int _index) => children[_index];

        public void SetParent(Transform _parent)
        {
            parent?.children.Remove(this);
            parent = _parent;
            _parent?.children.Add(this);
        }
    }

    public class RectTransform : Transform { }

    public static class Time
    {
        public const float fixedDeltaTime = 0.02f;
    }

    public static class Mathf
    {
        public static int Abs(int _value) => Math.Abs(_value);
        public static float Ceil(float _value) => MathF.Ceiling(_value);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int _min, int _max) => random.Next(_min, _max);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float _r, float _g, float _b, float _a = 1) => (r, g, b, a) = (_r, _g, _b, _a);
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float _x, float _y) => (x, y) = (_x, _y);
    }

    /// <summary>
    /// Values are kept in memory per active scene name and never written to disk, unlike Unity,
    /// which keeps them across runs.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, Dictionary<string, int>> peers = new Dictionary<string, Dictionary<string, int>>();

        static Dictionary<string, int> Mine()
        {
            string peer = SceneManager.GetActiveScene().name;
            if (!peers.ContainsKey(peer))
                peers[peer] = new Dictionary<string, int>();
            return peers[peer];
        }

        public static int GetInt(string _key) => Mine().GetValueOrDefault(_key);
        public static void SetInt(string _key, int _value) => Mine()[_key] = _value;
    }

    public static class Application
    {
        public static string persistentDataPath => Directory.CreateDirectory(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config/unity3d/Program")).FullName;
    }

    public static class Debug
    {
        public static void Log(object _message) => Console.WriteLine(_message);
        public static void LogException(Exception _e) => Console.WriteLine(_e.GetType().Name + ": " + _e.Message + "\n" + _e.StackTrace?.Split('\n')[0]);
    }

    public static class JsonUtility
    {
        /// <summary>
        /// WriteIndented makes ToJson pretty-printed, unlike Unity's ToJson, which is compact
        /// unless asked.
        /// </summary>
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        public static string ToJson(object _obj) => JsonSerializer.Serialize(_obj, _obj.GetType(), options);
        public static T FromJson<T>(string _json) => JsonSerializer.Deserialize<T>(_json, options);
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public void PlayOneShot(AudioClip _clip) => Debug.Log(gameObject.scene.name + " plays " + _clip.name);
    }

    public class AudioClip : Object { }
    public class Texture2D : Object { }
    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string _header) => header = _header;
    }

    public static class EngineLoop
    {
        internal static List<Component> starts = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroys = new List<Object>();

        public static void Frame()
        {
            List<Component> due = starts;
            starts = new List<Component>();
            due.ForEach(c => Call(c, "Start"));
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.Step())
                    coroutines.Remove(co);
            Mirror.NetworkManager.Deliver();
            foreach (Object o in destroys)
            {
                if (o is GameObject go)
                    Remove(go);
                else if (o is Component c)
                    c.gameObject.components.Remove(c);
            }
            destroys.Clear();
        }

        static void Remove(GameObject _go)
        {
            _go.transform.SetParent(null);
            _go.scene.objects.Remove(_go);
            while (_go.transform.childCount > 0)
                Remove(_go.transform.GetChild(0).gameObject);
        }

        public static void Reset()
        {
            starts.Clear();
            coroutines.Clear();
            destroys.Clear();
            PlayerPrefs.peers.Clear();
            Mirror.NetworkManager.server = null;
        }

        internal static void Call(Component _c, string _method)
        {
            MethodInfo m = null;
            for (Type t = _c.GetType(); m == null && t != null; t = t.BaseType)
                m = t.GetMethod(_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            Scene before = SceneManager.GetActiveScene();
            SceneManager.SetActiveScene(_c.gameObject.scene);
            try
            {
                m?.Invoke(_c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            finally
            {
                SceneManager.SetActiveScene(before);
            }
        }

        /// <summary>
        /// Unity fills these fields from references set in the editor; this stub makes a new object
        /// for each field, and six for each array.
        /// </summary>
        public static void Wire(Component _c)
        {
            foreach (FieldInfo f in _c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                if (!typeof(Object).IsAssignableFrom(type) || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))
                    continue;
                if (!f.FieldType.IsArray)
                {
                    f.SetValue(_c, Make(type, f.Name, _c.transform));
                    continue;
                }
                Array items = Array.CreateInstance(type, 6);
                for (int i = 0; i < 6; i++)
                    items.SetValue(Make(type, f.Name + i, _c.transform), i);
                f.SetValue(_c, items);
            }
        }

        static Object Make(Type _type, string _name, Transform _parent)
        {
            if (!typeof(Component).IsAssignableFrom(_type) && _type != typeof(GameObject))
            {
                Object asset = (Object)Activator.CreateInstance(_type);
                asset.name = _name;
                return asset;
            }
            GameObject go = new GameObject(_name);
            go.transform.SetParent(_parent);
            if (_type == typeof(GameObject))
                return go;
            if (typeof(Transform).IsAssignableFrom(_type))
                return go.transform;
            Component c = go.AddComponent(_type);
            Wire(c);
            return c;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class RawImage : Behaviour { }

    public class Slider : Behaviour
    {
        public float maxValue, value;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize, spacing;
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        public string name;
        internal List<GameObject> objects = new List<GameObject>();

        internal Component Find(Type _type)
        {
            GameObject go = objects.Find(g => g.components.Exists(_type.IsInstanceOfType));
            return go?.components.Find(_type.IsInstanceOfType);
        }
    }

    public static class SceneManager
    {
        static Scene active = new Scene();
        public static Scene CreateScene(string _name) => new Scene { name = _name };
        public static Scene GetActiveScene() => active;
        public static void SetActiveScene(Scene _scene) => active = _scene;
        /// <summary>
        /// Only logs; unlike Unity, it loads no scene.
        /// </summary>
        public static void LoadScene(int _index) => Debug.Log(active.name + ": scene " + _index + " would load");
    }
}

namespace UnityEngine.Networking
{
    class Placeholder { }
}
