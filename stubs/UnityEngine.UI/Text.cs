// Stand-in for Unity's legacy Text (UnityEngine.UI): keeps its string and font size and hands a
// TextGenerator the settings to measure it with.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        /// <summary>
        /// The settings a TextGenerator lays this text out with inside the given extents.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            var settings = new TextGenerationSettings();
            settings.generationExtents = extents;
            settings.fontSize = m_FontSize;
            settings.color = color;
            settings.scaleFactor = 1f;
            return settings;
        }
    }
}
