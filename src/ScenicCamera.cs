using UnityEngine;
using System.Collections;
/// <summary>
/// Flies this camera once along scenicPath, looking at scenicTarget, when Game.PlayState reaches
/// triggerState.
/// </summary>
[System.Serializable]
public class ScenicCamera : MonoBehaviour
{
	public Transform scenicTarget; //The target the camera will be looking at during the ittweening.
	public Transform[] scenicPath; //The path the camera will take in ittween.
	public float scenicDuration; //The duration of the path.
	public Transform endTarget; //The target to point camera to in the end.
	public float endRotation; //The rotation to move to at the end of the ittween.
	public PlayStates triggerState = PlayStates.Intro; //What state to trigger and tween to.
	public PlayStates exitState = PlayStates.Start; // What state to switch to when exiting the tween.
	bool Tweening;

	public virtual void  OnDrawGizmos ()
	{
		iTween.DrawPath(scenicPath);
	}

	public virtual void  Awake ()
	{
		//Set the depth so the see through PiP camera can render over it.
		camera.depth = Camera.main.depth+1;
	}
	
	public virtual void  Update ()
	{
		// Tweening is never reset, so the flight starts only once for the life of this object.
		if (Game.PlayState == triggerState && !Tweening)
			Tween();
	}

	public virtual void  Tween ()
	{
		//Make sure we tweens only once.
		if (Tweening) return;
		// When the path ends, iTween sends the method named by "oncomplete" to this object, so
		// that name must match a method here.
		Hashtable args = iTween.Hash(
			"oncomplete","movetotarget",
			"path",scenicPath,
			"time",scenicDuration,
			"looktarget",scenicTarget,
			"orienttopath",false,
			"movetopath",false,
			"looktime",0.0f,
			"easetype","linear"
		);
		iTween.MoveTo(gameObject,args);
		Tweening = true;
	}

	public virtual void  movetotarget ()
	{
		complete();
	}

	public virtual void  complete ()
	{
		// Hands control to exitState and removes this camera for good.
		Game.PlayState = exitState;
		Destroy(gameObject);
	}

	public virtual bool  RotateBehindTarget ()
	{
		float targetRotationAngle = endTarget.eulerAngles.y;
		float follwerRotationAngle = transform.eulerAngles.y;

		// Damp the rotation around the y-axis
		float newAngle = Mathf.LerpAngle(follwerRotationAngle, targetRotationAngle, 0.3f * Time.deltaTime);

		// Each call closes 0.3 * deltaTime of the yaw gap, e.g. 0.005 of it per frame at 60 fps,
		// with the pitch held at 90.
		if (targetRotationAngle != follwerRotationAngle) {
			// Set the rotation of the camera
			transform.rotation = Quaternion.Euler(90, newAngle, 0);
			return true;
		}
		return false;
	}
}
