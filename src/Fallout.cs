/*
 * Shows a fall-out overlay of three sprites whenever the game is in a playable state with play
 * state Fallout, and turns the player's tap into either a respawn or a game over. Update builds
 * the sprites lazily once, shows or hides them each frame and routes the first touch. The slide-in
 * and slide-out animations are iTween value tweens that report back by method name to the cb*
 * callbacks and to CheckLives, PlayStart or cbAnimTakingOverState. The flags Animating,
 * isInTransition and isTakingover are shared between these steps and decide which branch a tap
 * takes.
 */
using UnityEngine;
using System;

[Serializable]
public class Fallout : MonoBehaviour
{
	public GameObject foreground;
	private UIToolkit foregroundUI;
	private UIAnimation ani;
	private UISprite sprTouchStart, sprPlatform, sprTakeover;
	private bool inState, inSubState, Initialized, isBusy, Unloading, Animating, ResetAnim, isTakingover, isInTransition;
	
	void Start ()
	{
		// Reuses an existing shared UI root if one is tagged; otherwise it spawns the prefab,
		// parents it under the UIParent object and loads its texture once.
		var objUIRoot = GameObject.FindWithTag("UICommon");
		if(objUIRoot == null){
			objUIRoot = (GameObject) Instantiate(foreground, Vector3.zero, Quaternion.identity);
			objUIRoot.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit) objUIRoot.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit) objUIRoot.GetComponent(typeof(UIToolkit));
		// From here on foreground refers to the scene instance, not the prefab.
		foreground = objUIRoot;
	}
	
	void Update ()
	{
		if(foregroundUI == null) Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
		else{
			// inState holds for the three worlds, the tutorial and time trial; inSubState also
			// requires the Fallout play state.
			inState = Game.State == States.World1 || Game.State == States.World2 || Game.State == States.World3 || Game.State == States.Tutorial || Game.State == States.TimeTrial;
			inSubState = inState && Game.PlayState == PlayStates.Fallout; 
			if(Initialized == false){
				// isBusy keeps Initialize from being re-entered while it is still building
				// sprites.
				if(inSubState == true && isBusy == false) Initialize();
			}else{
				if(Unloading == false){
					sprTouchStart.hidden = !inSubState;
					sprPlatform.hidden = !inSubState;
					sprTakeover.hidden = !inSubState;
					
					if(inSubState == true){
						// LoadTouchStart ignores the call while Animating is true, so this only
						// restarts the slide-in after PlayStart or CheckLives has cleared
						// Animating.
						if(ResetAnim == true) LoadTouchStart();
						// Only a touch's Began phase counts, so a held finger fires once; an open
						// takeover wins, and isInTransition blocks repeat taps during an exit
						// tween.
						if(Input.touchCount > 0) if(Input.GetTouch(0).phase == TouchPhase.Began) if(isTakingover == true) ExitTakeover(); else if(isInTransition == false) ExitTouchStart();
					}
				}
			}
		}
	}
	
	public void Initialize ()
	{
		isBusy = true;
		
		sprTouchStart = foregroundUI.addSprite("Fallout.png", 0, 0, 2);
		sprTouchStart.centerize();
		// Each sprite starts just off screen (-0.2 from its anchor) and hidden until Update sees
		// the Fallout sub-state.
		sprTouchStart.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.45f), 1);
		sprTouchStart.hidden = true;
		
		sprPlatform = foregroundUI.addSprite("Platform.png", 0, 0, 3);
		sprPlatform.centerize();
		sprPlatform.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.45f), 1);
		sprPlatform.hidden = true;
		
		sprTakeover = foregroundUI.addSprite("TouchStart.png", 0, 0, 2);
		sprTakeover.centerize();
		sprTakeover.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.45f), 1);
		sprTakeover.hidden = true;
		
		LoadTouchStart();

		Initialized = true;
		isBusy = false;
	}
	
	public void LoadTouchStart ()
	{
		// The Animating guard keeps several calls from stacking tweens on the same sprites.
		if(Animating == false){//load touch start ad
			Muneris.Manager.LoadTakeover("featured", null);
			Animating = true;
			
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 1),
				"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 2),
				"onupdate", "cbTouch",
				"time", 0.3f,
				"easetype", "spring",
				"delay", 0
			));
			// Both tweens last 0.3 s; this one's completion calls cbAnimState(true), so Animating
			// stays set until a later exit clears it.
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 1),
				"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 3),
				"oncomplete", "cbAnimState",
				"oncompleteparams", true,
				"onupdate", "cbPlatform",
				"time", 0.3f,
				"easetype", "spring",
				"delay", 0
			));
		}
	}

	public void ExitTouchStart ()
	{
		// Set before the tweens so Update ignores further taps until CheckLives clears it.
		isInTransition = true;
		Game.Zoom = 3;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", sprTouchStart.position,
			"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 2),
			"onupdate", "cbTouch",
			"time", 0.3f,
			"easetype", "spring",
			"delay", 0
		));
		// When the platform has slid out, CheckLives decides between resuming play and game over.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", sprPlatform.position,
			"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, -0.25f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 3),
			"oncomplete", "CheckLives",
			"onupdate", "cbPlatform",
			"time", 0.3f,
			"easetype", "spring",
			"delay", 0
		));
		
		// Uses the same condition as CheckLives, so respawning is flagged only when play will
		// actually resume.
		if(Game.State == States.Tutorial || Game.Lives >= 1) Game.IsRespawning = true;
	}
	
	public void LoadTakeover ()
	{
		if(Animating == false){
			Animating = true;
			
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 1),
				"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 2),
				"onupdate", "cbTakeover",
				"time", 0.3f,
				"easetype", "spring",
				"delay", 0
			));
			// On completion cbAnimTakingOverState sets isTakingover, which makes the next tap call
			// ExitTakeover.
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 1),
				"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 3),
				"oncomplete", "cbAnimTakingOverState",
				"onupdate", "cbPlatform",
				"time", 0.3f,
				"easetype", "spring",
				"delay", 0
			));
		}
	}
	
	public void ExitTakeover ()
	{
		Game.Zoom = 3;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", sprTakeover.position,
			"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 2),
			"onupdate", "cbTakeover",
			"time", 0.3f,
			"easetype", "spring",
			"delay", 0
		));
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", sprPlatform.position,
			"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 3),
			"oncomplete", "PlayStart",
			"onupdate", "cbPlatform",
			"time", 0.3f,
			"easetype", "spring",
			"delay", 0
		));
		
		// Cleared right away rather than at tween end, so later taps fall to the touch-start
		// branch.
		isTakingover = false;
	}
	
	public void PlayStart ()
	{
		Animating = false;
		Game.PlayState = PlayStates.Play;
		Game.CanMove = true;
		// Turning physics back on lets the player fall and move again; ResetAnim makes the next
		// fallout replay the slide-in.
		Game.Player.rigidbody.isKinematic = false;
		Game.Zoom = 1;
		ResetAnim = true;
	}
	
	public void CheckLives ()
	{
		Animating = false;
		isInTransition = false;
		// With zero lives outside the tutorial, the player is frozen and movement disabled
		// instead.
		if(Game.State == States.Tutorial || Game.Lives >= 1) PlayStart();
		else{
			Game.PlayState = PlayStates.GameOver;	
			Game.Player.rigidbody.isKinematic = true;
			Game.CanMove = false;
			ResetAnim = true;
		}
	}
	
	public void cbAnimState(bool bVal){Animating = bVal;}
	/// <summary>
	/// iTween passes the interpolated Vector3 to these by name, so renaming them breaks the tweens.
	/// </summary>
	public void cbTouch(Vector3 rPos){sprTouchStart.position = rPos;}
	public void cbPlatform(Vector3 rPos){sprPlatform.position = rPos;}
	public void cbTakeover(Vector3 rPos){sprTakeover.position = rPos;}

	public void cbAnimTakingOverState ()
	{
		Animating = true;
		isTakingover = true;
		isInTransition = false;
	}

	void OnDestroy ()
	{
		Unload();
	}
	
	public void Unload ()
	{
		// Guards against a second call; the null checks cover the case where Initialize never ran.
		// Unloading also stops Update from touching the sprites.
		if(Unloading == true) return;
		Unloading = true;
		if(sprTouchStart != null) sprTouchStart.destroy();
		if(sprPlatform != null) sprPlatform.destroy();
		if(sprTakeover != null) sprTakeover.destroy();
	}
}
