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
        public string Title;
        public string Subtitle;
        public TitleAlignments TitleAlignment;
        public bool HorizontalLine;
        public bool Bold;

        public TitleAttribute(string title, string subtitle = null, TitleAlignments titleAlignment = TitleAlignments.Left, bool showHorizontalLine = true, bool bold = true)
        {
            Title = title;
            Subtitle = subtitle;
            TitleAlignment = titleAlignment;
            HorizontalLine = showHorizontalLine;
            Bold = bold;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InfoBoxAttribute : Attribute
    {
        public string Message;
        public InfoMessageType InfoMessageType;

        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info)
        {
            Message = message;
            InfoMessageType = infoMessageType;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public string MemberName;
        public object Value;

        public ShowIfAttribute(string memberName, object optionalValue)
        {
            MemberName = memberName;
            Value = optionalValue;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LabelTextAttribute : Attribute
    {
        public string Text;

        public LabelTextAttribute(string text)
        {
            Text = text;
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
        public double Min;
        public double Max;
        public string MinMember;
        public string MaxMember;
        public float R, G, B;

        public ProgressBarAttribute(double min, double max, float r, float g, float b)
        {
            Min = min;
            Max = max;
            SetColor(r, g, b);
        }

        public ProgressBarAttribute(string minMember, double max, float r, float g, float b)
        {
            MinMember = minMember;
            Max = max;
            SetColor(r, g, b);
        }

        public ProgressBarAttribute(double min, string maxMember, float r, float g, float b)
        {
            Min = min;
            MaxMember = maxMember;
            SetColor(r, g, b);
        }

        public ProgressBarAttribute(string minMember, string maxMember, float r, float g, float b)
        {
            MinMember = minMember;
            MaxMember = maxMember;
            SetColor(r, g, b);
        }

        void SetColor(float r, float g, float b)
        {
            R = r;
            G = g;
            B = b;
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
