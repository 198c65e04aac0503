// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.AI), written from the
// plug-in's callers: only the members it uses, plus the host part's handles (Engine.Frame,
// Engine.LoadScene, Input.SetKey, Resources.Register). There is no rendering: UI components and
// IMGUI calls only keep what they were given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Unlike Unity, which copies the original with its components and children, this gives
            // an empty GameObject with only the name and position, and the rotation is ignored.
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            return clone;
        }

        /// <summary>
        /// Keeps the object's GameObject alive through Engine.LoadScene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.persistent = true;
        }

        /// <summary>
        /// Live, active GameObjects and their components, in creation order.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Live.Where(g => g.activeSelf).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.Live.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Attaches a new T and calls its Awake at once, as the engine does.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // The name is copied once here; in Unity a component's name is its GameObject's, so
            // renaming the GameObject later renames the component too.
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            Engine.SendMessage(component, "Awake");
            return component;
        }

        /// <summary>
        /// The Transform is not in the components list, so GetComponent&lt;Transform&gt;() gives
        /// null here, unlike Unity.
        /// </summary>
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine to its end at once.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Unlike Unity, which runs a coroutine up to each yield and resumes it on later
            // frames, this runs every step at once, whatever is yielded, and returns nothing.
            while (routine.MoveNext())
            {
            }
        }
    }

    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// The host part's handle on the engine: the scene's live objects, the frame and scene loads.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();

        /// <summary>
        /// Plays one frame: Start on components new to it, then Update, then OnGUI, each on every
        /// live active component that declares it. What IMGUI drew last frame is cleared first.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            GUI.Clear();
            foreach (Component c in Components())
            {
                if (c.started) continue;
                c.started = true;
                SendMessage(c, "Start");
            }
            foreach (string message in new[] { "Update", "OnGUI" })
                foreach (Component c in Components().Where(c => c.started))
                    SendMessage(c, message);
        }

        /// <summary>
        /// Loads a new scene: every object not kept by DontDestroyOnLoad is gone.
        /// </summary>
        public static void LoadScene() => Live.RemoveAll(g => !Kept(g));

        private static bool Kept(GameObject g) => g.persistent || (g.transform.parent != null && Kept(g.transform.parent.gameObject));

        private static List<Component> Components() => Live.Where(g => g.activeSelf).SelectMany(g => g.components).ToList();

        internal static void SendMessage(Component component, string message)
        {
            for (Type t = component.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null) continue;
                try
                {
                    method.Invoke(component, null);
                }
                catch (TargetInvocationException ex)
                {
                    // The engine logs an exception from a message and goes on with the frame.
                    Console.WriteLine($"[Error  : Unity] {ex.InnerException}");
                }
                return;
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }

        /// <summary>
        /// Fixed, whatever the object's rotation; Unity derives forward from the rotation.
        /// </summary>
        public Vector3 forward => new Vector3(0f, 0f, 1f);

        public Transform parent { get; private set; }

        /// <summary>
        /// Only the parent is stored; Unity also keeps or moves the world position as
        /// worldPositionStays says.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays) => parent = p;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, pivot, anchoredPosition, sizeDelta, offsetMin, offsetMax;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 one => new Vector2(1f, 1f);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);

        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum KeyCode
    {
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => Held.Contains(key);

        /// <summary>
        /// Host part: holds a key down, or lets it go.
        /// </summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) Held.Add(key);
            else Held.Remove(key);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>();

        /// <summary>
        /// Host part: puts an asset under a path, as the game's build does.
        /// </summary>
        public static void Register(string path, Object asset) => Registered[path] = asset;

        public static T Load<T>(string path) where T : Object => Registered.TryGetValue(path, out Object asset) ? asset as T : null;

        public static T GetBuiltinResource<T>(string path) where T : Object, new() => new T { name = path };
    }

    public class Font : Object
    {
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font { name = fontname };
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public static Texture2D whiteTexture { get; } = new Texture2D { name = "white" };
    }

    public enum RenderMode { ScreenSpaceOverlay }
    public enum FontStyle { Normal, Bold }
    public enum TextAnchor { UpperLeft, MiddleCenter }
    public enum HorizontalWrapMode { Wrap }
    public enum VerticalWrapMode { Overflow }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public int sortingLayerID;
        public bool overrideSorting;
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text) => this.text = text;
    }

    public class GUIStyle
    {
        public int fontSize = 12;
        public TextAnchor alignment;
        public FontStyle fontStyle;
        public bool wordWrap;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            alignment = other.alignment;
            fontStyle = other.fontStyle;
            wordWrap = other.wordWrap;
        }

        /// <summary>
        /// A glyph is taken as half the font size wide.
        /// </summary>
        public Vector2 CalcSize(GUIContent content) => new Vector2(content.text.Length * fontSize * 0.5f, fontSize * 1.2f);
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    /// <summary>
    /// IMGUI with no renderer: it keeps the last label drawn this frame for the host to read.
    /// </summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; } = new GUISkin();

        public static string lastLabelText { get; private set; }
        public static Rect lastLabelRect { get; private set; }
        public static Color lastLabelColor { get; private set; }

        /// <summary>
        /// Draws nothing in this stub; Unity draws the texture into the rectangle.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            lastLabelText = text;
            lastLabelRect = position;
            lastLabelColor = color;
        }

        internal static void Clear() => lastLabelText = null;
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : Behaviour
    {
        public enum ScaleMode { ScaleWithScreenSize }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution;
    }

    public class GraphicRaycaster : Behaviour
    {
    }

    public class Image : Behaviour
    {
        public Color color;
    }

    public class Text : Behaviour
    {
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public Color color;
        public string text;
        public bool supportRichText;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
    }
}
