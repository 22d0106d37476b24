using UnityEngine;
//used to store game boundaries used for movement.
[System.Serializable]
public class Boundary
{
	/// <summary>
	/// Plain data for min and max corners. Nothing here keeps min at or below max.
	/// </summary>
	public Vector2 min;
	public Vector2 max;
}
