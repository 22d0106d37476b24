/*
 * Shows a full-screen notice, an info image and an OK button while the game is in the Tutorial
 * state at sub-state Checkpoint1, and advances the tutorial to Vertical when OK is pressed. Start
 * finds or creates the two shared UI toolkits by tag, then Initialize builds the sprites hidden.
 * Update sets their visibility from global game state each frame and applies the flag that the
 * button handler raises. OnDestroy tears everything down through Unload.
 */
using System;
using UnityEngine;
using Easing;

[Serializable]
public class Checkpoint1 : MonoBehaviour {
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

	bool NextState = false;

	public virtual void Start() {

		GameObject objUI;

		//Get background
		objUI = GameObject.FindWithTag("UIBackgrounds");
		// Reuses a tagged toolkit already in the scene; the prefab is instantiated and its texture
		// loaded only when none exists.
		if (objUI == null)
		{
			objUI = (GameObject)Instantiate(
				background,
				Vector3.zero,
				Quaternion.identity);

			// FindWithTag returns null when no object is tagged UIParent, and this line then
			// throws.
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

		// Applied before the visibility check, so on the frame the state becomes Vertical the
		// panel is already hidden.
		if(NextState)
		{
			Game.TutorialState = TutorialStates.Vertical;
			NextState = false;
		}

		inState = Game.State == States.Tutorial;
		inSubState = inState && Game.TutorialState == TutorialStates.Checkpoint1;

		// Re-applied every frame, so the hidden flags set in Initialize only hold until the first
		// Update.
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
			"Tutorial06.png",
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
		
		// Fires on touch down rather than release; both image names are the same, so the button
		// shows no different image while pressed.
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
		// Stops the sprites from being destroyed twice if Unload is called before OnDestroy.
		if(Unloading == true)
			return;

		Unloading = true;
		if(sprNoticeBG != null) sprNoticeBG.destroy();
		if(sprInfo != null) sprInfo.destroy();
		if(btnClose != null) btnClose.destroy();
	}
}
