/*
 * Start finds the toolkit tagged UICommon, or instantiates the foreground prefab under UIParent,
 * and keeps the scene object. Update recomputes the title state and sub-state every frame. On the
 * first frame in TitleStates.Start it builds the five buttons, and after that it shows them only
 * in that sub-state. DownHandler pulses the touched button, plays a sound and either fades to a
 * title sub-state or loads the time trial level. OnDestroy calls Unload, which destroys the
 * buttons once.
 */
using UnityEngine;

/// <summary>
/// Title menu, shown while the title screen is on its Start sub-state. Each button opens a title
/// sub-menu through a fade; Global Challenge starts the time trial once it is unlocked and
/// otherwise offers its upgrade.
/// </summary>
[System.Serializable]
public class Title : MonoBehaviour
{
	// UI Toolkit GameObjects
	public GameObject foreground;

	// UI Toolkit Clients
	private UIToolkit foregroundUI;

	// UI Animation
	private UIAnimation ani;

	// UI Elements
	private UIButton btnChallenge;
	private UIButton btnGlobalChallenge;
	private UIButton btnOptions;
	private UIButton btnExtras;
	private UIButton btnHelp;

	// State handlers
	private bool inState = false;
	/// <summary>
	/// inSubState needs both the Title state and the Start sub-state, so the buttons hide while any
	/// title sub-menu is open.
	/// </summary>
	private bool inSubState = false;

	/// <summary>
	/// Initialized switches Update from building to toggling. isBusy blocks a re-entrant
	/// Initialize, and Unloading stops Update after the buttons are destroyed.
	/// </summary>
	private bool Initialized = false;
	private bool isBusy = false;
	private bool Unloading = false;

	public virtual void  Start (){
		// PostIntro and Rewards share this tagged toolkit. Only the first screen to find none
		// instantiates and loads it.
		GameObject objUICommonNode = GameObject.FindWithTag("UICommon");
		if (objUICommonNode == null){
		    objUICommonNode = (GameObject) Instantiate (foreground, Vector3.zero, Quaternion.identity);
		    objUICommonNode.transform.parent = GameObject.FindWithTag("UIParent").transform;
		    ((UIToolkit)objUICommonNode.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit) objUICommonNode.GetComponent(typeof(UIToolkit));
		foreground = objUICommonNode;
	}

	public virtual void  Update (){
		// Without the toolkit, Update logs and returns every frame, so no buttons are built and
		// the back key is ignored.
		if (foregroundUI == null){
			Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
			return;
		}

		inState = (Game.State == States.Title);
		inSubState = (inState && Game.TitleState == TitleStates.Start);

		if (!Initialized){
			// Building waits for the Start sub-state, not just the Title state. A title opened on
			// another sub-menu creates no buttons until Start is reached.
			if (inSubState && !isBusy){
				Initialize();
			}
		}else if (!Unloading){
			// Buttons are hidden, not destroyed, while a sub-menu is open.
			btnChallenge.hidden = !inSubState;
			btnGlobalChallenge.hidden = !inSubState;
			btnOptions.hidden = !inSubState;
			btnExtras.hidden = !inSubState;
			btnHelp.hidden = !inSubState;
		}

		// The hardware back key on the menu itself leaves the game, as on the splash.
		if (inSubState && Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}

	public virtual void  Initialize (){
		isBusy = true;

		btnChallenge = UIButton.create(foregroundUI, "btn_Challenge_N.png", "btn_Challenge_N.png", 0, 0);
			btnChallenge.centerize();
			// The buttons form a column 20% in from the right edge, at 20, 35, 50, 65 and 80%
			// down, 15% apart.
			btnChallenge.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.2f), 1.0f);
			btnChallenge.onTouchDown += DownHandler;
			btnChallenge.hidden = true;

		btnGlobalChallenge = UIButton.create(foregroundUI, "btn_GlobalChallenge_N.png", "btn_GlobalChallenge_N.png", 0, 0);
			btnGlobalChallenge.centerize();
			btnGlobalChallenge.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.35f), 1.0f);
			btnGlobalChallenge.onTouchDown += DownHandler;
			btnGlobalChallenge.hidden = true;

		btnOptions = UIButton.create(foregroundUI, "btn_Options_N.png", "btn_Options_N.png", 0, 0);
			btnOptions.centerize();
			btnOptions.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 1.0f);
			btnOptions.onTouchDown += DownHandler;
			btnOptions.hidden = true;

		btnExtras = UIButton.create(foregroundUI, "btn_Extras_N.png", "btn_Extras_N.png", 0, 0);
			btnExtras.centerize();
			btnExtras.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.65f), 1.0f);
			btnExtras.onTouchDown += DownHandler;
			btnExtras.hidden = true;

		btnHelp = UIButton.create(foregroundUI, "btn_Help_N.png", "btn_Help_N.png", 0, 0);
			btnHelp.centerize();
			btnHelp.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.8f), 1.0f);
			btnHelp.onTouchDown += DownHandler;
			btnHelp.hidden = true;

		Initialized = true;
		isBusy = false;
	}

	public virtual void  DownHandler (UIButton objUIButton){
		// The button scales to 1.3 over 0.05 s, and autoreverse returns it to 1.
		ani = objUIButton.scaleFromTo(0.05f, new Vector3(1f, 1f, 1f), new Vector3(1.3f, 1.3f, 1), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");

		UIButton btn = objUIButton;
		// All five buttons share this handler, and the touched one is matched by reference.
		if (btn==btnChallenge){
			Game.Manager.FadeToState(TitleStates.Challenge);
		}else if (btn==btnGlobalChallenge){
			// A saved flag decides between starting the trial and offering its upgrade.
			if (Game.GetBool("TimeTrialUnlocked")){
				// Set up as the stage menus set up a stage 1 start, so a restart returns to the
				// trial's beginning.
				Game.Manager.LoadLevel(6, States.TimeTrial, PlayStates.Intro);
				Game.Stage = 1;
				Game.CPIndex = 0;
				Game.CPRotation = Vector3.zero;
				Game.RestartIndex = Game.CPIndex;
				Game.RestartRotation = Game.CPRotation;
				// RestartWorld matches the level index 6 passed to LoadLevel above.
				Game.RestartWorld = 6;
				// Lives comes from PlayerPref. A missing "Lives" value, or one whose check fails,
				// reads as 0.
				Game.Lives = PlayerPref.GetInt("Lives");
			}else{
				// UpgradeState is set before the fade starts, so it already reads TimeTrial when
				// the Upgrades sub-state is reached.
				Game.UpgradeState = UpgradeStates.TimeTrial;
				Game.Manager.FadeToState(TitleStates.Upgrades);
			}
		}else if (btn==btnOptions){
			Game.Manager.FadeToState(TitleStates.Options);
		}else if (btn==btnExtras){
			// Builds without extras have only the ball styles behind this button.
			if (Game.NoExtras){
				Game.Manager.FadeToState(TitleStates.Customization);
			}else{
				Game.Manager.FadeToState(TitleStates.Extras);
			}
		}else if (btn==btnHelp){
			Game.Manager.FadeToState(TitleStates.Help);
		}
	}

	public virtual void  OnDestroy (){
		Unload();
	}

	public virtual void  Unload (){
		// The guard makes a repeated Unload, or OnDestroy after one, do nothing.
		if (Unloading){
			return;
		}else{
			Unloading = true;
		}

		// Unload UI
		if (btnChallenge != null){
			btnChallenge.destroy();
		}
		if (btnGlobalChallenge != null){
			btnGlobalChallenge.destroy();
		}
		if (btnOptions != null){
			btnOptions.destroy();
		}
		if (btnExtras != null){
			btnExtras.destroy();
		}
		if (btnHelp != null){
			btnHelp.destroy();
		}
	}
}
