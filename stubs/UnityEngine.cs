// Stand-in for Unity's engine (UnityEngine, UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// only the members that VisualPause and UnityVisualPause call, with plain bodies, plus StandIn, which does
// what the engine itself would do here: run a frame and print the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the scene as a static tree rooted in StandIn.Roots: each new GameObject joins it,
    /// SetParent and Destroy move or drop objects, and Frame, Print and Find walk only its active
    /// branches.
    /// </summary>
    public enum KeyCode { None, Return, Escape, Space, UpArrow, DownArrow, LeftArrow, RightArrow, C, E, Q, R, LeftShift }
    public enum TextAnchor { MiddleLeft, MiddleCenter }
    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0f, 0f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Input
    {
        internal static HashSet<KeyCode> Down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        /// <summary>
        /// Position and rotation are ignored here, while Unity places the clone at them.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Instantiate(original, parent);

        /// <summary>Builds a new object with the original's component types, filled as AddComponent fills them.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            // The clone is named after the source, plus the parent's child count when there is a
            // parent, where Unity appends (Clone). Its components are fresh ones filled as
            // AddComponent fills them, not copies of the original's values.
            var clone = new GameObject(parent == null ? source.name : source.name + parent.childCount);
            clone.transform.SetParent(parent);
            foreach (var component in source.components.Where(c => !(c is Transform)).ToList())
                clone.AddComponent(component.GetType());
            return original is GameObject ? clone as T : clone.GetComponent(original.GetType()) as T;
        }

        /// <summary>
        /// Destruction takes effect at once here, while Unity delays it until the current frame
        /// ends.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var gameObject = obj as GameObject ?? (obj as Component).gameObject;
            gameObject.destroyed = true;
            gameObject.transform.SetParent(null);
            StandIn.Roots.Remove(gameObject.transform);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public int layer;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every new object gets a RectTransform here, while Unity gives an object made this
            // way a plain Transform.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            StandIn.Roots.Add(transform);
        }

        /// <summary>
        /// Only the flag changes here, while Unity also runs OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>Adds the component, fills its null serialized fields with blank child objects, then runs Awake.</summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            // Unity leaves references null. Here, each null public field of a Sprite, GameObject
            // or component type, and each null element of such an array, gets a blank object,
            // placed and given extra components as the bundle's in and with lines say.
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsNotSerialized))
            {
                var key = field.DeclaringType.FullName + "." + field.Name;
                if (field.GetValue(component) is Array array)
                {
                    for (int i = 0; i < array.Length; i++)
                        if (array.GetValue(i) == null) array.SetValue(Blank(field.FieldType.GetElementType(), field.Name + i, key), i);
                }
                else if (field.GetValue(component) == null)
                    field.SetValue(component, Blank(field.FieldType, field.Name, key));
            }
            StandIn.Call(component, "Awake");
            return component;
        }

        object Blank(Type type, string name, string key)
        {
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return null;
            var parent = transform;
            if (AssetBundle.Parents.TryGetValue(key, out var parentField))
            {
                var value = components.Select(c => c.GetType().GetField(parentField)?.GetValue(c)).First(v => v != null);
                parent = (value as GameObject)?.transform ?? (value as Component).transform;
            }
            var child = new GameObject(name);
            child.transform.SetParent(parent);
            var main = typeof(Transform).IsAssignableFrom(type) ? child.transform : type == typeof(GameObject) ? null : child.AddComponent(type);
            if (AssetBundle.Extras.TryGetValue(key, out var extras))
                foreach (var extra in extras) child.AddComponent(extra);
            return (object)main ?? child;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        internal virtual string Shows() => null;
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        public int childCount => children.Count;

        /// <summary>
        /// Position is a stored field here that parenting never changes, unlike Unity.
        /// </summary>
        public void SetParent(Transform value)
        {
            (parent?.children ?? StandIn.Roots).Remove(this);
            parent = value;
            (value?.children ?? StandIn.Roots).Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector3 anchoredPosition3D;
    }

    public class Sprite : Object { }
    public class Texture : Object { }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        internal override string Shows() => $"[camera x={transform.position.x:0.##} y={transform.position.y:0.##} mask={cullingMask}]";
    }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode;
        internal override string Shows() => enabled ? "[animation]" : null;
    }

    /// <summary>
    /// The placeholder bundle is plain text: "prefab PATH SCRIPT..." names a prefab and the scripts on its root;
    /// "in TYPE PARENT FIELD..." makes those fields' objects under the PARENT field's object;
    /// "with TYPE FIELD COMPONENT..." gives that field's object extra components.
    /// </summary>
    public class AssetBundle : Object
    {
        internal static readonly Dictionary<string, string> Parents = new Dictionary<string, string>();
        internal static readonly Dictionary<string, Type[]> Extras = new Dictionary<string, Type[]>();
        readonly Dictionary<string, Type[]> prefabs = new Dictionary<string, Type[]>();

        static Type Find(string fullName) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).First(t => t != null);

        public static AssetBundle LoadFromFile(string path)
        {
            var bundle = new AssetBundle();
            foreach (var line in File.ReadAllLines(path).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words[0] == "prefab")
                    bundle.prefabs[words[1]] = words.Skip(2).Select(Find).ToArray();
                else if (words[0] == "in")
                    foreach (var field in words.Skip(3)) Parents[words[1] + "." + field] = words[2];
                else if (words[0] == "with")
                    Extras[words[1] + "." + words[2]] = words.Skip(3).Select(Find).ToArray();
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            // Each call builds a new object that is kept out of the scene's roots. An unknown name
            // throws here, while Unity returns null.
            var prefab = new GameObject(Path.GetFileNameWithoutExtension(name));
            StandIn.Roots.Remove(prefab.transform);
            foreach (var script in prefabs[name]) prefab.AddComponent(script);
            return prefab as T;
        }
    }

    /// <summary>The engine's own part: the scene, a frame, the screen.</summary>
    public static class StandIn
    {
        internal static readonly List<Transform> Roots = new List<Transform>();

        internal static void Call(object target, string method)
        {
            var info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (info != null) ((Action)Delegate.CreateDelegate(typeof(Action), target, info))();
        }

        /// <summary>Every active object with the name that Print and Find use: its path below its root.</summary>
        static IEnumerable<(string path, GameObject gameObject)> Active(IEnumerable<Transform> transforms, string path = null)
        {
            foreach (var transform in transforms.ToList().Where(t => t.gameObject.activeSelf))
            {
                var name = path + (path == null ? "" : transform.name);
                yield return (name, transform.gameObject);
                foreach (var child in Active(transform.children, path == null ? "" : name + "/")) yield return child;
            }
        }

        /// <summary>One frame: Update of each behaviour active when it starts, with these keys down.</summary>
        public static void Frame(params KeyCode[] keys)
        {
            Input.Down = new HashSet<KeyCode>(keys);
            foreach (var behaviour in Active(Roots).SelectMany(a => a.gameObject.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList())
                Call(behaviour, "Update");
            Input.Down.Clear();
        }

        /// <summary>What each active object shows, a line an object: its name, then what it shows.</summary>
        public static string Print()
        {
            var screen = new StringBuilder();
            foreach (var (path, gameObject) in Active(Roots).Where(a => a.path != ""))
            {
                var shown = gameObject.components.Select(c => c is IDragHandler ? $"[drag x={((RectTransform)c.transform).anchoredPosition3D.x:0.#}]" : c.Shows()).Where(s => s != null).ToList();
                if (shown.Count > 0) screen.AppendLine(path + ": " + string.Join(" ", shown));
            }
            return screen.ToString();
        }

        public static GameObject Find(string path) => Active(Roots).FirstOrDefault(a => a.path == path).gameObject;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var call in listeners.ToList()) call(); }
    }

    public class UnityEvent<T>
    {
        readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T arg) { foreach (var call in listeners.ToList()) call(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; }
        public TextAnchor alignment { get; set; }
        internal override string Shows() => string.IsNullOrEmpty(text) ? null : text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        internal override string Shows() => "[image" + (sprite == null ? "" : " " + sprite.name) + (fillAmount < 1f ? $" fill={fillAmount:0.##}" : "") + "]";
    }

    public class RawImage : Behaviour
    {
        public Texture texture { get; set; }
        public Color color { get; set; }
        internal override string Shows() => "[rawimage" + (texture == null ? "" : " " + texture.name) + "]";
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
        internal override string Shows() => "[button]";
    }

    public class InputField : Behaviour
    {
        public string text { get; set; }
        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();
        internal override string Shows() => $"[input {text}]";
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing here, while Unity recomputes the layout at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
