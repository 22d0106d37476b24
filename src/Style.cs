using UnityEngine;

/// <summary>
/// The ball's look: each style name (Customize's styles, Game.DefaultBallStyle) is a material of
/// that name in the project's resources.
/// </summary>
public class Style
{
	public static Material GetStyle(string name)
	{
		return (Material)Resources.Load("Styles/" + name, typeof(Material));
	}
}
