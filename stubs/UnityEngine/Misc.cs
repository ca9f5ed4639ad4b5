// Stand-in for small Unity engine services: SystemInfo (this machine's plain figures), Cursor (keeps the texture),
// Gizmos (draw nothing), ScreenCapture (a blank screen-sized texture), GUIUtility (an in-memory clipboard),
// WWW.EscapeURL, SpriteMask (keeps its sprite).
using System;

namespace UnityEngine
{
    public enum CursorMode { Auto, ForceSoftware }

    public static class SystemInfo
    {
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 2000;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static int graphicsMemorySize => 0;
        public static int graphicsShaderLevel => 0;
        public static string deviceModel => "PC";
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static bool SupportsTextureFormat(TextureFormat format) => false;
    }

    public static class Cursor
    {
        public static Texture2D CurrentTexture { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => CurrentTexture = texture;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height) { name = "Screenshot" };
    }

    public static class GUIUtility
    {
        /// <summary>The clipboard: kept in memory (the start may set it).</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class WWW
    {
        // Unity escapes as a form value: spaces become '+'.
        public static string EscapeURL(string s) => s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+");
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
