using UnityEngine;
using System.Collections;
/// <summary>
/// Follow camera. With animateToPath it first flies scenicPath, then eases above the target, and
/// only after that follows and fades walls.
/// </summary>
[System.Serializable]
public class SmartFollow : MonoBehaviour
{
	public Transform target;			// The target the camera is following
	public float targetHeight = 1.7f;	// The altitude of the target.  Used to keep the camera
										// focused in the right spot

	public float distance = 12.0f;	// How far we should stay from the target
	public float offsetFromWall = 0.1f;    // How much distance to leave between the camera and a wall in front of it

	public int maxDistance = 20;	// The furthest away the camera should ever get
	public float minDistance = .6f; 	// The closest the camera should ever get	

	public float xSpeed = 200.0f;	// Left / right speed
	public float ySpeed = 200.0f;	// Up / down speed

	public int yMinLimit = -80;	// Lowest vertical angle allowed
	public int yMaxLimit = 80; 	// Highest vertical angle allowed


	public int zoomRate = 40; 	// How fast the camera zooms in and out

	public float rotationDampening = 3.0f;    // How much to dampen rotation changes
	public float zoomDampening = 5.0f; // How much to dampen zoom changes

	public LayerMask collisionLayers = -1;    // What the camera will collide with

	public bool lockToRearOfTarget;			// Should the camera be locked behind the target?

	public bool allowMouseInputX = true;		// Do you want to allow the player to use the mouse to rotate the camera side-to-side
	public bool allowMouseInputY = true;		// Do you want to allow the player to use the mouse to rotate the camera up / down
	public bool allowTouchInputX = true;		// Do you want to allow the player to use touch controls to rotate the camera side-to-side
	public bool allowTouchInputY;				// Do you want to allow the player to use touch controls to rotate the camera up / down

	public float xDeg;
	public float yDeg;
	float currentDistance;
	float desiredDistance;
	float correctedDistance;
	bool rotateBehind;
	Vector3 rotateAxis = Vector3.zero;
	
	bool hasInitialized;

	//Added for scenic camera.
	public Transform scenicTarget; //The target the camera will be looking at during the ittweening.
	public Transform[] scenicPath; //The path the camera will take in ittween.
	public float scenicDuration; //The duration of the path.
	public PlayStates triggerState = PlayStates.Intro; //What state to trigger and tween to.
	public PlayStates exitState = PlayStates.Start; // What state to switch to when exiting the tween.
	public bool animateToPath = true;
	bool Tweening;
	bool Ending;

	public virtual void  OnDrawGizmos ()
	{
		iTween.DrawPath(scenicPath);
	}

	public virtual void  Start ()
	{

		// With animateToPath, the distances keep their defaults, and the clamp in LateUpdate makes
		// currentDistance start at no less than minDistance.
		if (!animateToPath){
			// Set the currentDistance
			currentDistance = distance;
			desiredDistance = distance;
			correctedDistance = distance;

			// If we are locking the camera behind the character, rotate the camera until we're
			// behind the player
			if (lockToRearOfTarget)
				rotateBehind = true;


			// Set the x and y rotations to the starting rotations
			xDeg = target.eulerAngles.y;
			
			hasInitialized = true;
		}
	}

	public virtual void  Tween ()
	{
		//Make sure we tweens only once.
		if (Tweening) return;
		Hashtable args = iTween.Hash(
			"oncomplete","endtween",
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

	public virtual void  endtween ()
	{
		//Set the initial rotation for the pip camera later and complete the scene.
		if (Ending) return;
		// The Ending guard stops a second call from restarting the 1-second move to one unit above
		// the target.
		hasInitialized = true;
		
		Hashtable args = iTween.Hash(
			"oncomplete","complete",
			"position",target.position + new Vector3(0, 1),
			"time",1,
			"easetype","linear"
		);
		iTween.MoveTo(gameObject,args);
		Ending = true;
	}

	public virtual void  complete ()
	{
		Game.PlayState = exitState;
		// Clearing both flags lets LateUpdate place the camera and cast for walls again.
		Tweening = false; //Make the object not tweening anymore.
		Ending = false;
		hasInitialized = true;
	}
	
	public virtual void  Update ()
	{
		// Waits until Game.LoadProgress is exactly 1. endtween sets hasInitialized, so the flight
		// never restarts.
		if (animateToPath && Game.LoadProgress == 1 && !Tweening && !hasInitialized)
			Tween();
	}


	public virtual void  LateUpdate ()
	{
		// Make sure the target is set.  Otherwise, we can't run this script!
		if (!target)
			return;
		
		// Set the zoom level and clamp it to reasonable bounds
		Vector3 position = new Vector3();
		
		if (Ending){
			// While ending, pitch eases toward 90 and yaw toward the target's yaw, closing 3 *
			// deltaTime of each gap per frame.
			yDeg = Mathf.LerpAngle(transform.eulerAngles.x, 90, 3 * Time.deltaTime);
			xDeg = Mathf.LerpAngle(transform.eulerAngles.y, target.eulerAngles.y, 3 * Time.deltaTime);
		}else{
			// Apply the desired y offset.
			yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
		
			//Rotate behind the target if needed.
			if (lockToRearOfTarget) 
				RotateBehindTarget();
		}
		
		// Figure out what rotation we want to be at.
		Quaternion rotation = Quaternion.Euler(yDeg, xDeg, 0);
		
		// Set the desired distance and clamp it to the maximum level.
		desiredDistance = Game.Zoom;
		// Zoom comes from Game.Zoom every frame and is kept in [minDistance, maxDistance], 0.6 to
		// 20 by default.
		desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
		correctedDistance = desiredDistance;

		// Calculate the position the camera will be at.
		position = new Vector3(0.0f, -targetHeight, 0.0f);
		// Worked example: with pitch 90, distance 12 and targetHeight 1.7, rotation * forward is
		// (0,-1,0), so the camera sits at target + (0, 13.7, 0).
		Vector3 cameraPosition = target.position - (rotation * Vector3.forward * desiredDistance + position);
    
		RaycastHit[] hits = null;
		
		// Determine the target position by projecting from the target's position.
		Vector3 targetPosition = new Vector3(target.position.x,target.position.y+targetHeight,target.position.z);
		
		// See how far away the player is, then minus the wall-offset.
		float currPlayerDistance = Vector3.Distance(targetPosition, Camera.main.transform.position);
		Vector3 rayDirection = Camera.main.transform.TransformDirection(Vector3.forward);
		
		bool colliding = false;
		
		
		//Check if there is a wall in-between the camera and the target, and make the wall transparent.
		//This is done only when the camera is neither in transition nor in the ending tween.
		if(!Tweening && !Ending)
		hits = Physics.RaycastAll(Camera.main.transform.position, rayDirection, currPlayerDistance, collisionLayers);
		// RaycastAll returns an empty array rather than null when nothing is hit, so colliding is
		// true whenever the cast ran.
		if(hits != null){
			foreach(RaycastHit wall in hits){
				ColorController colorScript = (ColorController)wall.transform.gameObject.GetComponent(typeof(ColorController));
				// ColorController clears isHit once it is fully faded, so a wall keeps fading only
				// while the cast keeps hitting it.
				if(colorScript)
					colorScript.isHit = true;
			}
			colliding = true;
		}
		
		// If there was a collision, correct the camera position and calculate the corrected distance
		if (colliding && correctedDistance == currentDistance)
			currentDistance = correctedDistance;
		else
    		currentDistance = Mathf.Lerp(currentDistance, correctedDistance, Time.deltaTime * zoomDampening);
    
		
		// Clamp the distance between the minimum and maximum distances.
		currentDistance = Mathf.Clamp(currentDistance, minDistance, maxDistance);
	    
		// Now recalculate the view position with a possibly new distance.
		position = new Vector3(0.0f, -targetHeight, 0.0f);
		// The non-snap branch closes zoomDampening * deltaTime of the gap, e.g. about 8% per frame
		// at 60 fps with 5.0.
		cameraPosition = target.position - (rotation * Vector3.forward * currentDistance + position);
		

		// Set the position and rotation of the camera
		transform.rotation = rotation;
		// Rotation is always applied, but position only outside tweens, where iTween owns the
		// position.
		if(!Tweening && !Ending)
			transform.position = cameraPosition;
	}
	

	public virtual void  RotateBehindTarget ()
	{
		float targetRotationAngle = target.eulerAngles.y;
		float follwerRotationAngle = transform.eulerAngles.y;

		// Damp the rotation around the y-axis
		xDeg = Mathf.LerpAngle(follwerRotationAngle, targetRotationAngle, rotationDampening * Time.deltaTime);

		// While lockToRearOfTarget is set, rotateBehind never goes false.
		if (targetRotationAngle == follwerRotationAngle){
			if (!lockToRearOfTarget)
				rotateBehind = false;
		}
		else{
			rotateBehind = true;
		}
	}
	
	//angle -360 ~ 360 
	//min -360 ~ 0
	//max 0 ~ 360
	public static float ClampAngle (float angle, float min, float max)
	{
		// Wraps at most one turn before clamping. For example, -400 becomes -40 and stays; 500
		// becomes 140 and clamps to 80.
		if(angle < -360)
		angle += 360;
		if(angle > 360)
		angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
}
