using UnityEngine;
using System.Collections;
/// <summary>
/// Moves this object once along path when Game.PlayState reaches triggerState.
/// </summary>
[System.Serializable]
public class ScenicTarget : MonoBehaviour
{
	public Transform[] path; //The path the target will take in ittween.
	public float duration; //The duration of the path.
	public float delay;
	public PlayStates triggerState = PlayStates.Intro; //What state to trigger and tween to.
	bool Tweening;

	public virtual void  OnDrawGizmos ()
	{
		iTween.DrawPath(path);
	}

	public virtual void  Update ()
	{
		if (Game.PlayState == triggerState && !Tweening)
			Tween();
	}

	public virtual void  Tween ()
	{
		//Make sure we tweens only once.
		if (Tweening) return;
		// The delay holds the start back by that many seconds, and the linear ease keeps the speed
		// even.
		Hashtable args = iTween.Hash(
			"path",path,
			"time",duration,
			"movetopath",false,
			"easetype","linear",
			"delay",delay
		);
		iTween.MoveTo(gameObject,args);
		Tweening = true;
	}
}
