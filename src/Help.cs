/*
 * Runs the Help submenu of the title screen, with Instructions, Tutorial and Back buttons on the
 * shared foreground toolkit. The buttons are built the first time the title sub-state is Help.
 * LoadMenu then tweens them in with iTween. GoBack tweens them out, and its completion calls
 * LoadMain, which returns the title sub-state to Start. The Animating flag stops slides from
 * overlapping, and ResetAnim makes the slide-in play again each time Help is re-entered. The
 * iTween callbacks are named by string and write each interpolated position straight back to the
 * buttons.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Help : MonoBehaviour
{
	// UI Toolkit GameObjects
	public GameObject foreground;

	// UI Toolkit Clients
	private UIToolkit foregroundUI;

	// UI Animation
	private UIAnimation ani;
	private IPositionablePositioningExtensions uiPos;
	private UIObjectAnimationExtensions uiAni;

	// UI Elements
	private UIButton btnInstructions;
	private UIButton btnTutorial;

	private UIButton btnBack;

	// State handlers
	private bool inState = false;
	private bool inSubState = false;

	private bool Initialized = false;
	private bool isBusy = false;
	private bool Unloading = false;

	// Animating
	private bool Animating = false;
	/// <summary>
	/// True means the next frame spent in Help starts LoadMenu. LoadMenu clears it, and LoadMain
	/// sets it again after a slide-out.
	/// </summary>
	private bool ResetAnim = true;

	public virtual void  Start (){
		GameObject objUICommonNode = GameObject.FindWithTag("UICommon");
		if (objUICommonNode == null){
		    objUICommonNode = (GameObject) Instantiate (foreground, Vector3.zero, Quaternion.identity);
		    objUICommonNode.transform.parent = GameObject.FindWithTag("UIParent").transform;
		    ((UIToolkit)objUICommonNode.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		// Update checks only this toolkit and returns early until it is set.
		foregroundUI = (UIToolkit) objUICommonNode.GetComponent(typeof(UIToolkit));
		foreground = objUICommonNode;
	}

	public virtual void  Update (){
		if (foregroundUI == null){
			Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
			return;
		}

		inState = Game.State == States.Title;

		inSubState = inState && Game.TitleState == TitleStates.Help;

		if (!Initialized){
			// Unlike the other screens, building waits for the Help sub-state itself, not just the
			// Title state.
			if (inSubState && (!isBusy)){
				Initialize();
			}
		}else if (!Unloading){

			// Re-entering Help after LoadMain has set ResetAnim replays the slide-in. While a
			// slide is running, the Animating guard in LoadMenu ignores the call.
			if (inSubState && ResetAnim){ LoadMenu(); }

			// Show/Hide everything
			if (inSubState){
				btnInstructions.hidden = false;
				btnTutorial.hidden = false;

				btnBack.hidden = false;
			}else{
				btnInstructions.hidden = true;
				btnTutorial.hidden = true;

				btnBack.hidden = true;
			}
		}

		if (inSubState){
			// This check sits outside the Initialized branch. By the time it runs in Help, the
			// buttons exist, because Initialize ran earlier in the same frame.
			if (Input.GetKeyDown(KeyCode.Escape)){ GoBack(); }
		}
	}

	public virtual void  Initialize (){
		isBusy = true;

		btnInstructions = UIButton.create(foregroundUI, "btn_Instructions_N.png", "btn_Instructions_N.png", 0, 0);
			btnInstructions.centerize();
			// The start x uses the same offset GoBack slides to, so LoadMenu moves the button from
			// there to 0.2 from the right.
			btnInstructions.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1.0f);
			btnInstructions.onTouchDown += DownHandler;
			btnInstructions.hidden = true;

		btnTutorial = UIButton.create(foregroundUI, "btn_Tutorial_N.png", "btn_Tutorial_N.png", 0, 0);
			btnTutorial.centerize();
			btnTutorial.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1.0f);
			btnTutorial.onTouchDown += DownHandler;
			btnTutorial.hidden = true;

		btnBack = UIButton.create(foregroundUI, "btn_BackRound_N.png", "btn_BackRound_N.png", 0, 0);
			btnBack.centerize();
			btnBack.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.15f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.15f), 1.0f);
			btnBack.onTouchDown += DownHandler;
			btnBack.hidden = true;

		// Plays the first slide-in right away and clears ResetAnim, so Update does not start it a
		// second time.
		LoadMenu();

		Initialized = true;
		isBusy = false;
	}

	public virtual void  DownHandler (UIButton objUIButton){
		// The press animation is faster here: 0.05 seconds each way.
		ani = objUIButton.scaleFromTo(0.05f, new Vector3(1f, 1f, 1f), new Vector3(1.3f, 1.3f, 1), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");

		if (objUIButton==btnInstructions){
			Game.Manager.FadeToState(TitleStates.Instructions);
		}else if (objUIButton==btnTutorial){
			// Loads level 2 as the tutorial, starting at its Controls step from checkpoint 0 with
			// zero rotation.
			Game.Manager.LoadLevel(2, States.Tutorial, PlayStates.Start);
			Game.TutorialState = TutorialStates.Controls;
			Game.CPIndex = 0;
			Game.CPRotation = Vector3.zero;
		}else if (objUIButton==btnBack){
			GoBack();
		}
	}

	private void LoadMenu (){
		// Animating is set while the buttons slide, and cleared by cbAnimState or LoadMain, so
		// Back and Escape wait for a slide to end.
		if (Animating){ return; }
		Animating = true;

		// Only the Tutorial tween has an oncomplete. It starts 0.15 seconds later and so ends
		// last, at about 0.45 seconds. It then calls cbAnimState(false), which lets Back and
		// Escape work again.
		iTween.ValueTo(gameObject, new Hashtable{
			{ "from", btnInstructions.position },
			{ "to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1.0f) },
			{ "onupdate", "cbInstructions" },
			{ "time", 0.3f },
			{ "easetype", "spring" },
			{ "delay", 0 }
		});

		iTween.ValueTo(gameObject, new Hashtable{
			{ "from", btnTutorial.position },
			{ "to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1.0f) },
			{ "oncomplete", "cbAnimState" },
			{ "oncompleteparams", false },
			{ "onupdate", "cbTutorial" },
			{ "time", 0.3f },
			{ "easetype", "spring" },
			{ "delay", 0.15f }
		});

		ResetAnim = false;
	}

	private void GoBack (){
		if (Animating){ return; }
		Animating = true;

		// Both tweens start together, with no delay. The Tutorial tween's completion calls
		// LoadMain, which releases Animating and leaves Help, so the next Update hides all three
		// buttons.
		iTween.ValueTo(gameObject, new Hashtable{
			{ "from", btnInstructions.position },
			{ "to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1.0f) },
			{ "onupdate", "cbInstructions" },
			{ "time", 0.3f },
			{ "easetype", "easeInBack" },
			{ "delay", 0 }
		});

		iTween.ValueTo(gameObject, new Hashtable{
			{ "from", btnTutorial.position },
			{ "to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1.0f) },
			{ "oncomplete", "LoadMain" },
			{ "onupdate", "cbTutorial" },
			{ "time", 0.3f },
			{ "easetype", "easeInBack" },
			{ "delay", 0 }
		});
	}

	private void LoadMain (){
		Animating = false;
		Game.TitleState = TitleStates.Start;
		ResetAnim = true;
	}

	/// <summary>
	/// Called by iTween with the oncompleteparams value, false, when the slide-in ends.
	/// </summary>
	private void cbAnimState (bool bVal){
		Animating = bVal;
	}

	/// <summary>
	/// Each onupdate call receives the tween's current Vector3 and applies it as the button
	/// position.
	/// </summary>
	private void cbInstructions (Vector3 vPos){
		btnInstructions.position = vPos;
	}

	private void cbTutorial (Vector3 vPos){
		btnTutorial.position = vPos;
	}

	public virtual void  OnDestroy (){
		Unload();
	}

	/// <summary>
	/// Runs once because of the Unloading flag. Each button is destroyed only if Initialize created
	/// it.
	/// </summary>
	public virtual void  Unload (){
		if (Unloading){
			return;
		}else{
			Unloading = true;
		}

		// Unload UI
		if (btnInstructions != null){
			btnInstructions.destroy();
		}
		if (btnTutorial != null){
			btnTutorial.destroy();
		}

		if (btnBack != null){
			btnBack.destroy();
		}
	}
}
