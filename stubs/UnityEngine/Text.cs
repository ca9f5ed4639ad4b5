// Stand-in for the Unity engine's text types outside UI: TextGenerationSettings, TextGenerator (measures text
// plainly: a character is half the font size wide), TextMesh (keeps its text); also
// ISerializationCallbackReceiver (JsonUtility calls it), UnityEngine.Assertions.Assert and
// UnityEngine.U2D.SpriteAtlas (GetSprite hands out a blank sprite of that name, the same one each time).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public Color color;
        public int fontSize;
        public float scaleFactor;
        public Vector2 generationExtents;
    }

    public sealed class TextGenerator
    {
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            int longest = 0;
            foreach (var line in (str ?? "").Split('\n')) longest = Math.Max(longest, line.Length);
            float scale = settings.scaleFactor > 0f ? settings.scaleFactor : 1f;
            return longest * (settings.fontSize > 0 ? settings.fontSize : 14) * 0.5f / scale;
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static bool raiseExceptions = false;
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();
        public Sprite GetSprite(string name)
        {
            if (!m_Sprites.TryGetValue(name, out var s)) m_Sprites[name] = s = (Sprite)Resources.Placeholder(typeof(Sprite), name);
            return s;
        }
    }
}
