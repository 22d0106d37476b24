using UnityEngine;
using System.Collections;
/// <summary>
/// Checkpoints must be taken in index order. Only the one at Game.CPIndex + 1 is accepted.
/// </summary>
[System.Serializable]
public class CheckpointController : MonoBehaviour
{
	public GameObject hitEffect;
	public Texture textureFG;
	public bool pauseOnHit = false;
	public States StateOnExit;
	public PlayStates PlayStateOnExit;
	public TutorialStates TutorialStateOnExit;
	public int index;
	Rect texturePos;
	GameObject cloneEffect;
	bool tagged;
	public Vector3 mazeRotation;

	public virtual void  Start ()
	{
		if (textureFG != null)
			texturePos = new Rect(Screen.width/2, Screen.height/2, 0, 0);
		transform.parent.animation.Play();
		// Checkpoints at or behind the saved index start as already taken.
		if (Game.CPIndex >= index)
			tagged = true;
	}

	public virtual void  Update ()
	{
		//Disable the checkpoints that are not current;
		//Make sure the checkpoint is active.
		if(Game.CPIndex+1 == index && !tagged){
			if (Game.State != States.TimeTrial && !gameObject.renderer.enabled)
				gameObject.renderer.enabled = true;
		}else{
			if (gameObject.renderer.enabled)
				gameObject.renderer.enabled = false;
		}
		// In time trial every checkpoint except one exiting to End is hidden.
		if (Game.State == States.TimeTrial && PlayStateOnExit != PlayStates.End && gameObject.renderer.enabled)
			gameObject.renderer.enabled = false;

		// If CPIndex drops back below this index, the checkpoint can be taken again.
		if(tagged && Game.CPIndex < index)
			tagged = false;
	}


	public virtual void  cbUpdate (Rect rPos)
	{
		texturePos = rPos;
	}

	public virtual void  cbExit ()
	{
		// After a 1-second hold, the sign shrinks back to a zero rect at the screen centre over
		// 0.3 seconds.
		Hashtable args = iTween.Hash(
			"from", texturePos,
			"to", new Rect(Screen.width/2, Screen.height/2, 0, 0),
			"oncomplete","cbExitCheck",
			"onupdate","cbUpdate",
			"onupdateparams","Rect",
			"time",0.3f,
			"easetype","easeInBack",
			"delay", 1
		);
		iTween.ValueTo(gameObject, args);
	}

	public virtual void  cbExitCheck ()
	{
		// An enum value of 0 means leave that state unchanged.
		if (StateOnExit != 0)
			Game.State = StateOnExit;
		if (TutorialStateOnExit != 0)
			Game.TutorialState = TutorialStateOnExit;
		if (PlayStateOnExit != 0)
			Game.PlayState = PlayStateOnExit;
	}

	public virtual void  OnGUI ()
	{
		//Display the sign if the player is at the target game state.
		if (textureFG != null && Game.PlayState == PlayStates.Play)
			GUI.DrawTexture(texturePos, textureFG);
	}

	public virtual void  OnTriggerEnter (Collider col)
	{
		//Only trigger if this is 1 checkpoint ahead.
		if (!tagged && col.gameObject.tag == "Player" && Game.CanMove){
			if (Game.CPIndex == index-1){
				if (hitEffect != null)
					cloneEffect = (GameObject)Instantiate(hitEffect, transform.position, Quaternion.identity);
				
				//Display an in-game UI if we are using one (Like in the beginning).
				if (textureFG != null){
					// The sign grows to its texture size at the centre. The exit states apply only
					// after grow, hold and shrink, about 1.6 seconds, and not at once.
					Hashtable args = iTween.Hash(
						"from", texturePos,
						"to", new Rect(Screen.width/2 - textureFG.width/2, Screen.height/2 - textureFG.height/2,textureFG.width, textureFG.height),
						"oncomplete","cbExit",
						"onupdate","cbUpdate",
						"onupdateparams","Rect",
						"time",0.3f,
						"easetype","spring",
						"delay", 0
					);
					iTween.ValueTo(gameObject, args);
				}else{
					if (StateOnExit != 0)
						Game.State = StateOnExit;
					if (TutorialStateOnExit != 0)
						Game.TutorialState = TutorialStateOnExit;
					if (PlayStateOnExit != 0)
						Game.PlayState = PlayStateOnExit;
				}
				
				//Pause at the tagged point.
				if (pauseOnHit){
					// The colliding object needs a Rigidbody.
					col.rigidbody.velocity = Vector3.zero;
					col.rigidbody.isKinematic = true;
					Game.CanMove = false;
				}
				
				tagged = true;
				gameObject.renderer.enabled = false;
				
				//Set the checkpoint index of the player to this checkpoint.
				Game.CPIndex = index;
				Game.CheckPoint = transform;
				Game.CPRotation = mazeRotation;
				
				//Add to the total points in game.
				if (Game.Points < 300){
					Game.Points += 1;
					PlayerPref.SetInt("EarnedPoints", (int)Game.Points);
					PlayerPref.SetInt("Epoints", PlayerPref.GetInt("Epoints")+1);
				}
				
				//Replenish stamina.
				((BallController)col.gameObject.GetComponent(typeof(BallController))).FullStamina();
				
			}else{
				Game.PlayState = PlayStates.WrongWay;
				Game.CanMove = false;
				// A time scale of 0.00001 runs one game second per 100000 real seconds, which in
				// effect freezes play.
				Time.timeScale = 0.00001f;
			}
		}
	}
}
