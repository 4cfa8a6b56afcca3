// Stand-in for Odin Inspector's attributes and serialized base classes: inspector-only markers with no effect at run time.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public enum TitleAlignments
    {
        Left,
        Centered
    }

    public enum InfoMessageType
    {
        Info,
        Error
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title, string subtitle = null, TitleAlignments titleAlignment = TitleAlignments.Left, bool showHorizontalLine = true, bool bold = true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InfoBoxAttribute : Attribute
    {
        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string memberName, object optionalValue)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LabelTextAttribute : Attribute
    {
        public LabelTextAttribute(string text)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DisableInEditorModeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowInInspectorAttribute : Attribute
    {
    }

    /// <summary>Min and max are each a number or the name of a member holding it.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ProgressBarAttribute : Attribute
    {
        public ProgressBarAttribute(string minMember, double max, float r, float g, float b)
        {
        }

        public ProgressBarAttribute(double min, string maxMember, float r, float g, float b)
        {
        }

        public ProgressBarAttribute(string minMember, string maxMember, float r, float g, float b)
        {
        }
    }

    /// <summary>Odin serializes the fields Unity skips; here the engine stand-in's own serializer covers them.</summary>
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    public abstract class SerializedScriptableObject : ScriptableObject
    {
    }
}
