using UnityEngine;
/// <summary>
/// A stage start marker, on the objects tagged "StartingPoint". The marker whose index is the
/// checkpoint index a run starts from (0, or the stage start the stage menu set) becomes
/// Game.StartingPoint when its level loads, so BallController.Start places the ball there.
/// </summary>
[System.Serializable]
public class StartingPoint : MonoBehaviour
{
	public int index;

	public virtual void  Awake ()
	{
		if (index == Game.CPIndex){
			Game.StartingPoint = transform;
			// A run on a freshly loaded level starts here, and so does its clock.
			Game.PlayElapsed = 0;
		}
	}
}
