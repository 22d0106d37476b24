/*
 * Shows a full-screen notice, an info image and an OK button while the game is in the Tutorial
 * state at sub-state Controls, then hands over to TiltMeter. The button handler plays a short
 * scale pulse. For OK it also sets the play state to Start, makes the player's rigidbody kinematic
 * and allows movement, while the tutorial state itself changes in the next Update through a flag.
 * Start resolves the shared toolkits before Initialize builds the hidden sprites, and OnDestroy
 * destroys them once through Unload.
 */
using System;
using UnityEngine;
using Easing;

[Serializable]
public class Controls : MonoBehaviour {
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

	private bool inState = false;
	private bool inSubState = false;
	private bool Initialized = false;
	private bool isBusy = false;
	private bool Unloading = false;

	private bool NextState = false;

	public virtual void Start() {

		GameObject objUI;

		//Get background
		objUI = GameObject.FindWithTag("UIBackgrounds");
		// Only instantiates the prefab and loads its texture when no toolkit tagged UIBackgrounds
		// is already in the scene.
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

		// The flag is consumed before visibility is computed, so the change to TiltMeter hides
		// this panel in the same frame.
		if(NextState)
		{
			Game.TutorialState = TutorialStates.TiltMeter;
			NextState = false;
		}

		inState = Game.State == States.Tutorial;
		inSubState = inState && Game.TutorialState == TutorialStates.Controls;
		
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
			"Tutorial01.png",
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
		// Scales the pressed button from 1 to 1.3 over a duration of 0.1; autoreverse plays it
		// back to 1, giving a brief pulse.
		ani = objUIButton.scaleFromTo(0.1f, new Vector3(1, 1, 1), new Vector3(1.3f, 1.3f, 1), Linear.easeInOut);
		ani.autoreverse = true;

		Sound.Manager.Play("ButtonSelect");

		if(objUIButton == btnClose)
		{
			Game.PlayState = PlayStates.Start;			
			NextState = true;

			// A kinematic body is not moved by physics even though CanMove is true; Checkpoint2
			// later makes the body dynamic again.
			Game.Player.rigidbody.isKinematic = true;
			Game.CanMove = true;
		}
	}

	public virtual void OnDestroy() {
		Unload ();
	}

	public virtual void Unload()
	{
		// Lets Unload run once even if it is called both explicitly and from OnDestroy.
		if(Unloading == true)
			return;

		Unloading = true;
		if(sprNoticeBG != null) sprNoticeBG.destroy();
		if(sprInfo != null) sprInfo.destroy();
		if(btnClose != null) btnClose.destroy();
	}
}
