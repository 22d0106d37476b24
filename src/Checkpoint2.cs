/*
 * Shows the same full-screen notice, info image and OK button layout while the game is in the
 * Tutorial state at sub-state Checkpoint2. Pressing OK raises a flag that the next Update
 * consumes. Update then returns the tutorial to its Start sub-state and, if the player's rigidbody
 * is kinematic, makes it dynamic again and re-enables movement. Start must resolve both toolkits
 * before Initialize runs, since every sprite is added to one of them.
 */
using System;
using UnityEngine;
using Easing;

[Serializable]
public class Checkpoint2 : MonoBehaviour {
	public GameObject background;
	public GameObject foreground;
	
	UIToolkit backgroundUI;
	UIToolkit foregroundUI;
	
	UIAnimation ani;
	IPositionablePositioningExtensions uiPos;
	UIObjectAnimationExtensions uiAni;
	
	UISprite sprNoticeBG;
	UISprite sprInfo;
	UIButton btnClose;
	
	bool inState = false;
	bool inSubState = false;
	bool Initialized = false;
	bool isBusy = false;
	bool Unloading = false;
	
	/// <summary>
	/// Raised by DownHandler; Update consumes and clears it, so each press triggers one transition.
	/// </summary>
	bool NextState = false;
	
	public virtual void Start() {
		
		GameObject objUI;
		
		//Get background
		objUI = GameObject.FindWithTag("UIBackgrounds");
		// The tagged toolkit is shared; a new copy is instantiated and its texture loaded only
		// when none is found.
		if (objUI == null)
		{
			objUI = (GameObject)Instantiate(
				background,
				Vector3.zero,
				Quaternion.identity);
			
			objUI.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit)objUI.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		backgroundUI = (UIToolkit)objUI.GetComponent(typeof(UIToolkit));
		background = objUI;
		
		//Get foreground
		objUI = GameObject.FindWithTag("UITutorial");
		if (objUI == null)
		{
			objUI = (GameObject)Instantiate(
				foreground,
				Vector3.zero,
				Quaternion.identity);
			
			objUI.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit)objUI.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit)objUI.GetComponent(typeof(UIToolkit));
		foreground = objUI;
		
		Initialize();
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Returns before touching the sprites, which Initialize only creates through both
		// toolkits.
		if(backgroundUI == null)
		{
			Debug.Log("Background UI toolkit is not initialized on " + Game.State);
			return;
		}
		else if(foregroundUI == null)
		{
			Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
			return;
		}
		
		if(NextState)
		{
			Game.TutorialState = TutorialStates.Start;

			// Undoes the kinematic freeze that Controls applies when its OK button is pressed,
			// letting physics move the player again; if the body is already dynamic, CanMove is
			// left unchanged.
			if(Game.Player.rigidbody.isKinematic)
			{
				Game.Player.rigidbody.isKinematic = false;
				Game.CanMove = true;
			}

			NextState = false;
		}
		
		inState = Game.State == States.Tutorial;
		inSubState = inState && Game.TutorialState == TutorialStates.Checkpoint2;
		
		// Visibility is recomputed every frame from global state, so once the transition above
		// sets Start the panel hides on this same frame.
		sprNoticeBG.hidden = !inSubState;
		sprInfo.hidden = !inSubState;
		btnClose.hidden = !inSubState;
	}
	
	public virtual void Initialize()
	{
		
		isBusy = true;
		
		//Background
		sprNoticeBG = backgroundUI.addSprite(
			"NoticeBG.jpg",
			0, 0, 2);
		sprNoticeBG.setSize(
			UI.GetScreenWidth(),
			UI.GetScreenHeight());
		
		//Info
		sprInfo = foregroundUI.addSprite(
			"Tutorial08.png",
			0, 0, 1);
		
		sprInfo.centerize();
		sprInfo.position = new Vector3(
			UIRelative.xPercentFrom(UIxAnchor.Center, 0.5f),
			-UIRelative.yPercentFrom(UIyAnchor.Center, 0.5f),
			1f);
		
		sprInfo.hidden = true;
		
		//Button OK
		btnClose = UIButton.create(
			foregroundUI, "btn_OK_N.png", "btn_OK_N.png",
			0, 0, 1);
		
		btnClose.centerize();
		btnClose.position = new Vector3(
			UIRelative.xPercentFrom(UIxAnchor.Center, 0.5f),
			-UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f),
			1f);
		
		btnClose.onTouchDown += new Action<UIButton>(this.DownHandler);
		btnClose.hidden = true;
		
		Initialized = true;
		isBusy = false;
	}

	public virtual void DownHandler(UIButton objUIButton)
	{		
		Sound.Manager.Play("ButtonSelect");
		
		if(objUIButton == btnClose)
		{
			NextState = true;
		}
	}
	
	public virtual void OnDestroy() {
		Unload ();
	}
	
	public virtual void Unload()
	{
		if(Unloading == true)
			return;
		
		Unloading = true;
		if(sprNoticeBG != null) sprNoticeBG.destroy();
		if(sprInfo != null) sprInfo.destroy();
		if(btnClose != null) btnClose.destroy();
	}
}
