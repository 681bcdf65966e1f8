// A plain stand-in for the Unity engine, which is not here: only the members that the game's
// scripts and the example host call, with no renderer. The host sets the input and the screen,
// runs the scripts and loads the scene that they ask for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Any non-null reference is true here, even after Destroy; Unity also gives false for a
        /// destroyed object.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;

        /// <summary>
        /// Only a GameObject is removed, and at once with its children; Unity also destroys
        /// components and does so at the end of the frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is not GameObject go) return;
            foreach (Transform child in go.transform) Destroy(child.gameObject);
            go.transform.parent = null;
            GameObject.live.Remove(go);
        }
    }

    public class GameObject : Object
    {
        // The objects of the scene loaded now; the host clears it to load the next.
        public static readonly List<GameObject> live = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            live.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform => GetComponent<Transform>();

        public static GameObject Find(string name) => live.Find(go => go.name == name);

        // A RectTransform takes the place of the object's Transform, as in Unity.
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform t && transform is Transform old)
            {
                t.parent = old.parent;
                old.parent = null;
                components.Remove(old);
            }
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var c in components) if (c is T t) return t;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Writes to the console; Unity's print goes to the log through Debug.Log.
        /// </summary>
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parent_;
        public Vector3 localPosition;
        public Vector3 localScale;

        public Transform parent
        {
            get => parent_;
            set
            {
                parent_?.children.Remove(this);
                parent_ = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// Only a direct child of that exact name; Unity's Find also takes a path such as
        /// "Viewport/Content".
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.gameObject.name == name);

        // A copy, so that a loop may destroy the children it walks.
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class CanvasRenderer : Component { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() => $"(x:{x:0.00}, y:{y:0.00}, width:{width:0.00}, height:{height:0.00})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
    }

    public static class Mathf
    {
        public static float Round(float f) => (float)Math.Round(f);
    }

    public enum KeyCode { None, Escape, Return, KeypadEnter, Space }

    // Answers what the host set for the current frame.
    public static class Input
    {
        public static KeyCode keyDown;
        public static bool leftButtonDown;
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) => key == keyDown;
        /// <summary>
        /// Only button 0 can be down here; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && leftButtonDown;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size that code may even assign; Unity's Screen gives the real window's size and
        /// is read-only.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public class Font : Object { }

    // The project ships no Resources folder, so Load finds nothing.
    public static class Resources
    {
        public static Object Load(string path) => null;
        public static Object GetBuiltinResource(Type type, string path) => new Font { name = path };
    }

    public enum TextureFormat { RGBA32 }

    public enum FilterMode { Point }

    public class Texture : Object
    {
        public int width, height;
        public FilterMode filterMode;
    }

    public class Texture2D : Texture
    {
        private readonly Color[] pixels;
        // What the texture shows: its pixels as of the last Apply.
        public Color[] shown;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            shown = new Color[width * height];
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => colors.CopyTo(pixels, 0);
        public void Apply() => shown = (Color[])pixels.Clone();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene asked for, for the host to load.
        public static string sceneToLoad;
        public static void LoadScene(string sceneName) => sceneToLoad = sceneName;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color;
    }

    public class Image : Graphic { }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text;
        public int fontSize;
        public TextAnchor alignment;
        public Font font;
    }

    public enum TextAnchor { MiddleCenter }

    public class Toggle : Component
    {
        public bool isOn;
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
    }

    public class Button : Component
    {
        public ColorBlock colors;
    }

    public class LayoutElement : Component
    {
        public float preferredHeight;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
        public float fontSize;
        public TextAlignmentOptions alignment;
    }

    public enum TextAlignmentOptions { MidlineLeft }
}
