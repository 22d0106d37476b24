using UnityEngine;
[System.Serializable]
public class BallController : MonoBehaviour
{
	public bool addForce;
	public static Transform respawnPos;
	Vector3 tilt = Vector3.zero;
	public float speed;
	public float minStamina;
	public float maxStamina = 30;
	//for the tilting effect
	Transform mazePos;
	bool returnToLast;
	//Devices that need the fallback shader.
	string[] shaderFallbackDevices = new string[]{"GT-I9003"}; 

	public virtual void  Start ()
	{
      	// The scene needs an object tagged "Maze", or reading .transform here throws.
      	mazePos = GameObject.FindWithTag("Maze").transform;
          
      	//Set the starting point of the ball.
      	transform.position = Game.StartingPoint.position;
      
      	// Every level start begins at full stamina.
      	Game.Stamina = maxStamina;

		//Set the skin of the ball.
		if (PlayerPref.GetString("Style") != string.Empty){
			gameObject.renderer.material = Style.GetStyle(PlayerPref.GetString("Style"));
		}else{
			gameObject.renderer.material = Style.GetStyle(Game.DefaultBallStyle);
		}
		
		//Using fallback shader if the device name matches on the shaderFallbackDevices.
		string model = SystemInfo.deviceModel;
		// Substring match on the device model. The first match swaps the ball's shader to the
		// built-in "Diffuse".
		for (int i = 0; i < shaderFallbackDevices.Length; i++){
			if (model.Contains(shaderFallbackDevices[i])){
				Debug.Log("WARNING: Using fallback shader for ball");
				gameObject.renderer.material.shader = Shader.Find("Diffuse");
				break;
			}
		}
	}

	/// <summary>
	/// Outside time trial, stamina drains 1 per second while the ball can move, so the default 30
	/// lasts 30 seconds.
	/// </summary>
	public virtual void  Update ()
	{
		// Decrease the stamina of the player.
		if (Game.State != States.TimeTrial && Game.CanMove)
			Game.Stamina -= 1*Time.deltaTime;
		
		//Clamp the stamina of the player so it does not go lower than the minimum stamina.
		Game.Stamina = Mathf.Clamp(Game.Stamina,minStamina,maxStamina);
		//Allow the player to have no stamina when practicing.
		if (Game.State != States.Tutorial && Game.Stamina == minStamina && !returnToLast){
			// returnToLast latches the timeout so it fires once. Only a respawn in FixedUpdate
			// clears it. Tutorial is exempt.
			Game.PlayState = PlayStates.TimeOut;
			rigidbody.isKinematic = true;
			Game.CanMove = false;
			returnToLast = true;
			Game.Stamina = maxStamina;		
		}
	}

	public virtual void  FixedUpdate ()
	{
		// Waking the body each step stops it sleeping while the maze tilts under it.
		rigidbody.WakeUp();
		
		//Add force to the rigidbody in addition to precise tilt controls.
		if (addForce && Game.CanMove && Game.MazeControl != MazeControls.Dual){
			// Device tilt is mapped onto the world XZ plane and scaled by speed and the step time.
			// This is skipped in Dual control.
			tilt.x = Input.acceleration.y;
			tilt.z = -Input.acceleration.x;
			rigidbody.AddForce(tilt * speed * Time.deltaTime);
		}	

		//Respawn at checkpoint, or starting point if there are no checkpoint found.
		if (Game.IsRespawning){
			if (Game.CheckPoint == null)
				Game.CheckPoint = Game.StartingPoint;
			if (mazePos != null){
				// The maze is turned back to the angles stored at the checkpoint before the ball
				// is placed.
				var rotation = mazePos.rotation;
				rotation.eulerAngles = Game.CPRotation;
				mazePos.rotation = rotation;
			}
			transform.position = Game.CheckPoint.position;
			// Each respawn request is handled once. Gravity is restored here, but isKinematic is
			// left as it was.
			Game.IsRespawning = false;
			rigidbody.useGravity = true;
			returnToLast = false;
		}
	}
	
	//Set the starting point to be the tagged point.
	public virtual void  OnTriggerEnter (Collider col)
	{
		if (col.gameObject.tag == "StartingPoint" && col.transform != Game.StartingPoint){
			Game.StartingPoint = col.transform;
		}
	}


	//Fall and respawn at the last checkpoint if we fall outside the level.
	public virtual void  OnTriggerExit (Collider col)
	{
		// Leaving the "Bounds" trigger counts as a fall. Lives never drop below zero.
		if (col.gameObject.tag == "Bounds") {
			Game.PlayState = PlayStates.Fallout;
			rigidbody.useGravity = false;
			rigidbody.velocity = Vector3.zero;
			rigidbody.isKinematic = true;
			Game.CanMove = false;
			//Lose a life.
			if (Game.Lives >= 1)
				Game.Lives--;
		}
	}

	public virtual void  FullStamina ()
	{
		Game.Stamina = maxStamina;
	}
}
