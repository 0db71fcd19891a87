// Stand-in for Unity's rendering and OnGUI parts: plain records of what would be drawn (renderers, materials, text, camera, GUI).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        [NonSerialized] bool own;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get => shared; set { shared = value; own = false; } }

        /// <summary>This renderer's own copy of the material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!own)
                {
                    // The copy keeps the original's name here, whereas Unity's material instance
                    // gets " (Instance)" added to its name.
                    shared = shared == null ? new Material((Shader)null) : new Material(shared);
                    own = true;
                }
                return shared;
            }
            set => sharedMaterial = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader in this stub; Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        public Shader shader { get; set; }

        T Get<T>(string n) => values.TryGetValue(n, out var v) && v is T t ? t : default;
        public void SetFloat(string n, float value) => values[n] = value;
        public float GetFloat(string n) => Get<float>(n);
        public void SetVector(string n, Vector4 value) => values[n] = value;
        public Vector4 GetVector(string n) => Get<Vector4>(n);
        public void SetColor(string n, Color value) => values[n] = value;
        public Color GetColor(string n) => Get<Color>(n);
        internal override Object CloneMembers() => new Material(this);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        static Texture2D black, white;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D blackTexture => black ??= new Texture2D(4, 4) { name = "black" };
        public static Texture2D whiteTexture => white ??= new Texture2D(4, 4) { name = "white" };
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public float characterSize { get; set; } = 1f;
        public int fontSize { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main => (Camera)Array.Find(FindObjectsOfType<Camera>(), c => c.enabled && c.CompareTag("MainCamera"));
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, while Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class ParticleSystem : Component
    {
    }

    /// <summary>What OnGUI drew this frame, one text entry per call (read through Host.Gui).</summary>
    public static class GUI
    {
        internal static readonly List<string> entries = new List<string>();
        internal static string Text(object o) => Convert.ToString(o, CultureInfo.InvariantCulture);
        static string Text(Rect r) => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", r.x, r.y, r.width, r.height);

        public static Color color { get; set; } = Color.white;
        public static void BeginGroup(Rect position) => entries.Add("BeginGroup " + Text(position));
        public static void EndGroup() => entries.Add("EndGroup");
        public static void DrawTexture(Rect position, Texture image) =>
            entries.Add("DrawTexture " + Text(position) + " " + (image != null ? image.name : "null") + " " + Text(color));
    }

    public static class GUILayout
    {
        public static void Label(string text) => GUI.entries.Add("Label " + text);
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivot) =>
            GUI.entries.Add("RotateAroundPivot " + GUI.Text(angle) + " " + GUI.Text(pivot));
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
