// Stand-in for the UIToolkit library (not this project's code): UIText, a font on a toolkit, and
// UITextInstance, one piece of text placed on screen. No glyphs are drawn: a text is its string
// and its anchor point (x, y pixels from the top-left, as given to addTextInstance).
using UnityEngine;

public class UIText
{
	readonly UIToolkit manager;

	public UIText(UIToolkit manager, string fontName, string textureFilename)
	{
		this.manager = manager;
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale, int depth, Color color, UITextAlignMode alignMode, UITextVerticalAlignMode verticalAlignMode)
	{
		return new UITextInstance(manager, text, xPos, yPos, depth);
	}
}

public class UITextInstance : UIObject
{
	string content;

	internal UITextInstance(UISpriteManager manager, string text, float xPos, float yPos, int depth) : base(manager, "text", xPos, yPos, depth)
	{
		content = text ?? "";
		centered = true;
	}

	public string text
	{
		get { return content; }
		set { content = value ?? ""; }
	}

	public void clear() { content = ""; }

	/// <summary>A line break is written \n.</summary>
	internal override string Describe()
	{
		return "text \"" + content.Replace("\n", "\\n") + "\" " + base.Describe();
	}

	/// <summary>A blank text shows nothing, so it is not listed.</summary>
	internal override bool Shown { get { return base.Shown && content.Trim().Length > 0; } }
}
