// Stand-in for the Unity engine's text types outside UI: Font, font and alignment enums, TextMesh (keeps its
// values), TextGenerator (measures text plainly: each character is half the font size wide, a line is the font size high).
using System;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
    public enum TextAlignment { Left, Center, Right }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { m_Name = name; }
        public int fontSize { get; set; } = 14;
        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
        public static string[] GetOSInstalledFontNames() => new string[0];
        public bool HasCharacter(char c) => true;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    public sealed class TextGenerator
    {
        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }
        static float Scale(TextGenerationSettings s) => s.scaleFactor > 0f ? s.scaleFactor : 1f;
        static int Size(TextGenerationSettings s) => s.fontSize > 0 ? s.fontSize : 14;
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            int longest = 0;
            foreach (var line in (str ?? "").Split('\n')) longest = Math.Max(longest, line.Length);
            return longest * Size(settings) * 0.5f / Scale(settings);
        }
        public float GetPreferredHeight(string str, TextGenerationSettings settings) =>
            (str ?? "").Split('\n').Length * Size(settings) * (settings.lineSpacing > 0 ? settings.lineSpacing : 1f) / Scale(settings);
        public bool Populate(string str, TextGenerationSettings settings) => true;
        public int lineCount { get; private set; }
        public int characterCount { get; private set; }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public Font font { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public bool richText { get; set; } = true;
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(message + (userMessage == null ? "" : "\n" + userMessage)) { }
    }

    // Unity's Assert logs a failed assertion (or throws when raiseExceptions is set).
    public static class Assert
    {
        public static bool raiseExceptions = false;
        static void Fail(string m, string user)
        {
            if (raiseExceptions) throw new AssertionException(m, user);
            Debug.LogAssertion(m + (user == null ? "" : "\n" + user));
        }
        public static void IsTrue(bool c, string message = null) { if (!c) Fail("Value was False", message); }
        public static void IsFalse(bool c, string message = null) { if (c) Fail("Value was True", message); }
        public static void IsNull(object o, string message = null) { if (!(o == null || (o is Object u && u == null))) Fail("Value was not Null", message); }
        public static void IsNotNull(object o, string message = null) { if (o == null || (o is Object u && u == null)) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!Equals(expected, actual)) Fail($"Values are not equal.\nExpected: {expected} == {actual}", message);
        }
        public static void AreNotEqual<T>(T expected, T actual, string message = null)
        {
            if (Equals(expected, actual)) Fail($"Values are equal.\nExpected: {expected} != {actual}", message);
        }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance = 1E-05f, string message = null)
        {
            if (Math.Abs(expected - actual) > tolerance) Fail($"Values are not close enough.\nExpected: {expected} == {actual}", message);
        }
        public static void AreApproximatelyEqual(float expected, float actual, string message) => AreApproximatelyEqual(expected, actual, 1E-05f, message);
    }
}

namespace UnityEngine.U2D
{
    // Stand-in for a sprite atlas: GetSprite hands out a blank sprite of that name (the same one each time).
    public class SpriteAtlas : Object
    {
        readonly System.Collections.Generic.Dictionary<string, Sprite> m_Sprites = new System.Collections.Generic.Dictionary<string, Sprite>();
        public int spriteCount => m_Sprites.Count;
        public string tag => name;
        public bool isVariant => false;
        public bool CanBindTo(Sprite sprite) => sprite is object && m_Sprites.ContainsValue(sprite);
        public Sprite GetSprite(string name)
        {
            if (!m_Sprites.TryGetValue(name, out var s)) m_Sprites[name] = s = (Sprite)Resources.Placeholder(typeof(Sprite), name);
            return s;
        }
        public int GetSprites(Sprite[] sprites)
        {
            int n = 0;
            foreach (var s in m_Sprites.Values) { if (n >= sprites.Length) break; sprites[n++] = s; }
            return n;
        }
        public int GetSprites(Sprite[] sprites, string name) { if (sprites.Length > 0) sprites[0] = GetSprite(name); return Math.Min(1, sprites.Length); }
    }
}
