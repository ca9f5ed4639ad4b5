// Stand-in for the NaughtyAttributes inspector asset: the attributes the code puts on fields and
// methods. They only shape the editor's inspector, so they are markers with no behaviour.
using System;

namespace NaughtyAttributes
{
    /// <summary>Shows a method as a button in the inspector; Text is its label.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text = null)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableListAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ShowNonSerializedFieldAttribute : Attribute
    {
    }
}
