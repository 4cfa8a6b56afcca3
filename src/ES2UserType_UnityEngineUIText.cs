using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Easy Save 2 type for UI Text. It stores only alignment, overflow modes, font style and hide
/// flags; the text, font and colour are not saved.
/// </summary>
public class ES2UserType_UnityEngineUIText : ES2Type
{
	public ES2UserType_UnityEngineUIText() : base(typeof(UnityEngine.UI.Text)){}

	public override void Write(System.Object obj, ES2Writer writer)
	{
		var instance = (UnityEngine.UI.Text)obj;
		writer.Write(instance.alignment);
		writer.Write(instance.horizontalOverflow);
		writer.Write(instance.verticalOverflow);
		writer.Write(instance.fontStyle);
		writer.Write(instance.hideFlags);
	}

	/// <summary>
	/// Reuses the Text found by GetOrCreate and overwrites its five stored fields in place.
	/// </summary>
	public override System.Object Read(ES2Reader reader)
	{
		var instance = GetOrCreate<UnityEngine.UI.Text>();
		Read(reader, instance);
		return instance;
	}

	// You can replace this method if you don't want incoming values to be added to the current values. For example, with arrays and Lists you could clear it first.
	public override void Read(ES2Reader reader, object c)
	{
		var instance = (UnityEngine.UI.Text)c;
		// Values carry no names in the stream, so they must be read in exactly the order Write
		// emits them.
		instance.alignment = reader.Read<UnityEngine.TextAnchor>();
		instance.horizontalOverflow = reader.Read<UnityEngine.HorizontalWrapMode>();
		instance.verticalOverflow = reader.Read<UnityEngine.VerticalWrapMode>();
		instance.fontStyle = reader.Read<UnityEngine.FontStyle>();
		instance.hideFlags = reader.Read<UnityEngine.HideFlags>();
	}
}
