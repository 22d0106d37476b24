// Stand-in for the UIToolkit library (not this project's code): the screen size, relative
// positions, the anchor and alignment enums, edge offsets, the easing curve, and UI.Describe(),
// which lists what the screen shows for the host. Positions live in the library's space: x to the
// right and y negative downward, so a point (x, y) pixels from the top-left is (x, -y).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class UI
{
	public static int GetScreenWidth() { return Screen.width; }

	public static int GetScreenHeight() { return Screen.height; }

	/// <summary>
	/// One line per visible sprite, button, toggle, slider and text of every live toolkit: kind,
	/// image name (a text's quoted text) and centre x,y in pixels from the top-left, e.g.
	/// "button btn_Back_N.png 120,408" or "slider SliderBG.png 352,259 0.21".
	/// </summary>
	public static IEnumerable<string> Describe()
	{
		List<string> lines = new List<string>();
		foreach (GameObject go in Engine.scene.ToArray())
		{
			if (go.destroyed || !go.activeInHierarchy) continue;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || !(c is UISpriteManager manager)) continue;
				foreach (UIObject o in manager.Objects)
					if (o.Shown) lines.Add(o.Describe());
			}
		}
		return lines;
	}

	internal static string Number(float v) { return ((int)Math.Round(v)).ToString(CultureInfo.InvariantCulture); }
}

/// <summary>A point as a percentage of the screen, from an edge (Center: from the left, as the game's centred notices need).</summary>
public static class UIRelative
{
	public static float xPercentFrom(UIxAnchor anchor, float percent)
	{
		float w = Screen.width;
		return anchor == UIxAnchor.Right ? w - percent * w : percent * w;
	}

	public static float yPercentFrom(UIyAnchor anchor, float percent)
	{
		float h = Screen.height;
		return anchor == UIyAnchor.Bottom ? h - percent * h : percent * h;
	}
}

public enum UIxAnchor { Left, Right, Center, LEFT = Left, RIGHT = Right }

public enum UIyAnchor { Top, Bottom, Center, TOP = Top, BOTTOM = Bottom }

public enum UITextAlignMode { Center, CENTER = Center }

public enum UITextVerticalAlignMode { Middle, TOP }

public enum UISliderLayout { Horizontal }

public struct UIEdgeOffsets
{
	public int top, left, bottom, right;

	public UIEdgeOffsets(int top, int left, int bottom, int right)
	{
		this.top = top;
		this.left = left;
		this.bottom = bottom;
		this.right = right;
	}
}

namespace Easing
{
	public static class Linear
	{
		public static float easeInOut(float t) { return t; }
	}
}
