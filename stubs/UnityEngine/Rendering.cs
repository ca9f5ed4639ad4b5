// Stand-in for the Unity engine's rendering types (Texture, Texture2D, Sprite, Shader, Material, Renderer,
// SpriteRenderer, Camera, Canvas, CanvasGroup, Screen): they keep the values the code sets and reads and draw
// nothing. Camera converts between world, viewport and screen points with a plain orthographic projection.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ETC2_RGB = 45 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int width => m_Width;
        public int height => m_Height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        /// <summary>
        /// format and mipChain are ignored: the texture keeps only its size.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite
        {
            texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
            pixelsPerUnit = pixelsPerUnit, m_Name = texture is object ? texture.name : ""
        };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here. Unity's Shader.Find gives null when no shader has that
        /// name.
        /// </summary>
        public static Shader Find(string name) => new Shader { m_Name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        // A blank material, the placeholder of a material asset that is not shipped.
        Material() { }
        public Material(Material source)
        {
            shader = source.shader;
            m_Name = source.m_Name;
            foreach (var p in source.m_Props) m_Props[p.Key] = p.Value;
        }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color c) => m_Props[name] = c;
        public Color GetColor(string name) => m_Props.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string name, float v) => m_Props[name] = v;
        public float GetFloat(string name) => m_Props.TryGetValue(name, out var v) && v is float f ? f : 0f;
    }

    public class Renderer : Component
    {
        Material m_Material;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        // Unity hands out the renderer's own copy of a shared material.
        public Material material
        {
            // This stub hands back the very object in sharedMaterial, not a copy, so a change made
            // through material also shows through sharedMaterial.
            get
            {
                if (m_Material is null) m_Material = new Material((Shader)null);
                return m_Material;
            }
            set => m_Material = value;
        }
        public Bounds bounds => LocalBounds;
        internal virtual Bounds LocalBounds => new Bounds(transform.position, Vector3.zero);
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        internal override Bounds LocalBounds
        {
            // Gives the scaled sprite box without rotation, from the sprite alone whatever
            // drawMode and size say. Unity's bounds enclose the rotated sprite and follow size in
            // Sliced or Tiled mode.
            get
            {
                if (sprite is null) return base.LocalBounds;
                Bounds b = sprite.bounds;
                Vector3 s = Vector3.Scale(b.size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(b.center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_Cameras = new List<Camera>();
        public Camera() { s_Cameras.Add(this); }

        /// <summary>The first enabled camera on an active object tagged "MainCamera" (null when there is none).</summary>
        public static Camera main
        {
            get
            {
                s_Cameras.RemoveAll(c => c.m_Destroyed);
                foreach (var c in s_Cameras)
                    if (c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = Color.black;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Mathf.Max(1, Screen.height);

        // Orthographic view: the camera's position is the centre of the view; orthographicSize is half its height.
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            // The same mapping is used when orthographic is false. Unity then projects in
            // perspective from fieldOfView.
            Vector3 l = transform.InverseTransformPoint(p);
            float h = orthographicSize, w = h * aspect;
            return new Vector3(l.x / (2f * w) + 0.5f, l.y / (2f * h) + 0.5f, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = orthographicSize, w = h * aspect;
            return transform.TransformPoint(new Vector3((s.x / pixelWidth - 0.5f) * 2f * w, (s.y / pixelHeight - 0.5f) * 2f * h, s.z));
        }
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 320f;
        /// <summary>
        /// Always the whole screen here. In Unity it is the device's safe area, which can be
        /// smaller.
        /// </summary>
        public static Rect safeArea => new Rect(0, 0, width, height);
    }
}
