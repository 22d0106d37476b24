/*
 * Builds and drives the World 3 stage-select sub-menu of the title screen, on shared UI toolkits
 * found by tag or created from prefabs. Start resolves the toolkits. Update builds the buttons
 * through Initialize the first time the sub-menu is entered, then refreshes star images and lock
 * visibility each frame and slides the buttons in through LoadMenu. DownHandler either starts a
 * stage by writing Game fields or calls GoBack. GoBack's tweens slide the buttons away and end in
 * LoadChallenge, which switches the title sub-state. The Animating and ResetAnim flags, flipped by
 * iTween callbacks, keep the slide-in and slide-out from overlapping.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class World3Stages : MonoBehaviour
{
	// Serialized Fields
	public GameObject background;
	public GameObject foreground;
	
	// UI Fields
	private UIToolkit backgroundUI;
	private UIToolkit foregroundUI;
	private UIAnimation ani;
	
	// Private Fields
	private UIButton btnUltramaze;
	private UIButton btnStage1;
	private UIButton btnStage2;
	private UIButton btnStage3;
	private UISprite sprStage2;
	private UISprite sprStage3;
	private UIButton btnBack;
	
	private bool inState;
	private bool inSubState;
	private bool Initialized;
	private bool isBusy;
	private bool Unloading;
	/// <summary>
	/// Set true when GoBack's Ultramaze tween starts. Set false when a stage 2 or stage 3 tween
	/// completes or when LoadChallenge runs. While it is true, LoadMenu and GoBack return without
	/// starting tweens.
	/// </summary>
	private bool Animating;
	private bool ResetAnim = true;
	
	/**
	 * Start
	 */
	public void Start ()
	{
		// Get Background UI
		GameObject backgroundTemp = GameObject.FindWithTag("UIBackgrounds");
		// Toolkits are shared between menus by tag. Only when no object carries the tag is one
		// created from the prefab, parented under the UIParent object and given its texture.
		if (backgroundTemp == null)
		{
			backgroundTemp = Instantiate(background, Vector3.zero, Quaternion.identity) as GameObject;
			backgroundTemp.transform.parent = GameObject.FindWithTag("UIParent").transform;
			(backgroundTemp.GetComponent(typeof(UIToolkit)) as UIToolkit).loadTextureAndPrepareForUse();
		}
		backgroundUI = backgroundTemp.GetComponent(typeof(UIToolkit)) as UIToolkit;
		// The serialized prefab reference is replaced by the scene instance, so later reads of
		// background see the live object rather than the prefab.
		background = backgroundTemp;
		
		// Get Foreground UI
		GameObject foregroundTemp = GameObject.FindWithTag("UICommon");
		if (foregroundTemp == null)
		{
			foregroundTemp = Instantiate(foreground, Vector3.zero, Quaternion.identity) as GameObject;
			foregroundTemp.transform.parent = GameObject.FindWithTag("UIParent").transform;
			(foregroundTemp.GetComponent(typeof(UIToolkit)) as UIToolkit).loadTextureAndPrepareForUse();
		}
		foregroundUI = foregroundTemp.GetComponent(typeof(UIToolkit)) as UIToolkit;
		foreground = foregroundTemp;
	}
	
	/**
	 * Update
	 */
	public void Update ()
	{
		// Nothing else runs until Start has resolved both toolkits. Each frame without them only
		// logs the current game state and returns.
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
		
		// Check game state
		inState = Game.State == States.Title;
		// The sub-menu counts as active only when the game is on the title screen and the title
		// sub-state is World3Stages.
		inSubState = inState && Game.TitleState == TitleStates.World3Stages;
		
		// Initialize/Unload State
		if (!Initialized)
		{
			// The UI is built on the first frame this sub-menu is shown, not at Start. isBusy
			// blocks a second Initialize while one is still building.
			if (inSubState && !isBusy)
			{
				Initialize();
			}
		}
		else
		{
			// Whenever the game leaves the title state, the buttons are put back in their starting
			// layout each frame, so the next visit starts from there.
			if (!inState)
			{
				ResetPos();
			}
			
			if (!Unloading)
			{
				// ResetAnim is set back to true only by LoadChallenge and ResetPos, so the slide-in
				// replays each time this sub-menu is entered again.
				if (inSubState && ResetAnim)
				{
					LoadMenu();
				}
				
				if (inSubState)
				{
					// Ranks default to 0 when never saved and are spliced into the sprite names.
					// For example, a stage 1 rank of 2 selects Stage1_2Star_N.png.
					int iStar1 = PlayerPref.GetInt("World3Stage1Rank", 0);
					int iStar2 = PlayerPref.GetInt("World3Stage2Rank", 0);
					int iStar3 = PlayerPref.GetInt("World3Stage3Rank", 0);
					
					btnStage1.setSpriteImage("Stage1_" + iStar1 + "Star_N.png");
					btnStage2.setSpriteImage("Stage2_" + iStar2 + "Star_N.png");
					btnStage3.setSpriteImage("Stage3_" + iStar3 + "Star_N.png");
					
					// The grey locked sprites take the same star image as their buttons, so both
					// sides of the lock swap show the same picture.
					sprStage2.setSpriteImage("Stage2_" + iStar2 + "Star_N.png");
					sprStage3.setSpriteImage("Stage3_" + iStar3 + "Star_N.png");
				}
				
				// Unlock Stage 2
				bool Stage2Unlocked = Game.GetBool("World3Stage2Unlocked");
				// Each stage shows its button when unlocked and its grey sprite when locked.
				// Outside the sub-menu both are hidden.
				btnStage2.hidden = !Stage2Unlocked || !inSubState;
				sprStage2.hidden = Stage2Unlocked || !inSubState;
				
				// Unlock Stage 3
				bool Stage3Unlocked = Game.GetBool("World3Stage3Unlocked");
				btnStage3.hidden = !Stage3Unlocked || !inSubState;
				sprStage3.hidden = Stage3Unlocked || !inSubState;
				
				btnUltramaze.hidden = !inSubState;
				btnBack.hidden = !inSubState;
				btnStage1.hidden = !inSubState;
			}
		}
		
		// Handle Hardware Input
		if(inSubState)
		{
			// Android Back Key
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				GoBack();
			}
		}
	}
	
	/**
	 * Initialize
	 */
	public void Initialize() 
	{
		// isBusy stays set for the whole build, so Update cannot start a second Initialize.
		isBusy = true;
		
		// Add UI
		btnUltramaze = UIButton.create(foregroundUI, "btn_Ultramaze_N.png", "btn_Ultramaze_N.png", 0, 0, 1);
		btnUltramaze.centerize();
		// Ultramaze starts at its resting spot. The stage buttons start at a negative offset from
		// the right edge, the same side GoBack sends them to when it slides them offscreen, and
		// LoadMenu slides them in from there.
		btnUltramaze.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.2f), 1);
		btnUltramaze.onTouchDown += DownHandler;
		
		// The 0-star images are only starting textures. Update swaps in the saved rank images each
		// frame the sub-menu is active.
		btnStage1 = UIButton.create(foregroundUI, "Stage1_0Star_N.png", "Stage1_0Star_N.png", 0, 0, 1);
		btnStage1.centerize();
		btnStage1.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.25f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1);
		btnStage1.onTouchDown += DownHandler;
		btnStage1.hidden = true;
		
		btnStage2 = UIButton.create(foregroundUI, "Stage2_0Star_N.png", "Stage2_0Star_N.png", 0, 0, 1);
		btnStage2.centerize();
		btnStage2.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.25f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1);
		btnStage2.onTouchDown += DownHandler;
		btnStage2.hidden = true;
		
		btnStage3 = UIButton.create(foregroundUI, "Stage3_0Star_N.png", "Stage3_0Star_N.png", 0, 0, 1);
		btnStage3.centerize();
		btnStage3.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.25f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.8f), 1);
		btnStage3.onTouchDown += DownHandler;
		btnStage3.hidden = true;
		
		// Locked Sprites
		sprStage2 = foregroundUI.addSprite("Stage2_0Star_N.png", 0, 0, 1);
		sprStage2.centerize();
		sprStage2.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.7f), 1);
		sprStage2.color = Color.gray;
		sprStage2.hidden = true;
		
		sprStage3 = foregroundUI.addSprite("Stage3_0Star_N.png", 0, 0, 1);
		sprStage3.centerize();
		sprStage3.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.25f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.8f), 1);
		sprStage3.color = Color.gray;
		sprStage3.hidden = true;
		
		btnBack = UIButton.create(foregroundUI, "btn_BackRound_N.png", "btn_BackRound_N.png", 0, 0, 1);
		btnBack.centerize();
		btnBack.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.15f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.15f), 1);
		btnBack.onTouchDown += DownHandler;
		
		// Plays the slide-in right away. LoadMenu also clears ResetAnim, so Update does not replay
		// it on the next frame.
		LoadMenu();
		
		// Flag that the object has been initialized.
		Initialized = true;
		isBusy = false;
	}
	/**
	 * Down Event Handler
	 */
	public void DownHandler(UIButton objUIButton) 
	{
		// Every touched button pulses from scale 1 to 1.3 over 0.05 seconds and, with autoreverse,
		// back to 1.
		ani = objUIButton.scaleFromTo(0.05f, new Vector3(1, 1, 1), new Vector3(1.3f, 1.3f, 1), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		
		Sound.Manager.Play("ButtonSelect");
		
		// The Ultramaze button and the back button both leave the menu through GoBack.
		if(objUIButton == btnUltramaze)
		{
			GoBack();
		}
		else if(objUIButton == btnStage1)
		{
			// All three stages load level index 5 in the World3 state. They differ only in stage
			// number and starting checkpoint index (0, 7 or 18). The restart fields copy that
			// checkpoint and rotation, and Lives is read from saved preferences.
			Game.Manager.LoadLevel(5, States.World3, PlayStates.Intro);
			Game.Stage = 1;
			Game.CPIndex = 0;
			Game.CPRotation = Vector3.zero;
			Game.RestartIndex = Game.CPIndex;
			Game.RestartRotation = Game.CPRotation;
			Game.RestartWorld = 5;
			Game.Lives = PlayerPref.GetInt("Lives");
		}
		else if(objUIButton == btnStage2)
		{
			Game.Manager.LoadLevel(5, States.World3, PlayStates.Intro);
			Game.Stage = 2;
			Game.CPIndex = 7;
			Game.CPRotation = Vector3.zero;
			Game.RestartIndex = Game.CPIndex;
			Game.RestartRotation = Game.CPRotation;
			Game.RestartWorld = 5;
			Game.Lives = PlayerPref.GetInt("Lives");
		}
		else if(objUIButton == btnStage3)
		{
			Game.Manager.LoadLevel(5, States.World3, PlayStates.Intro);
			Game.Stage = 3;
			Game.CPIndex = 18;
			Game.CPRotation = Vector3.zero;
			Game.RestartIndex = Game.CPIndex;
			Game.RestartRotation = Game.CPRotation;
			Game.RestartWorld = 5;
			Game.Lives = PlayerPref.GetInt("Lives");
		}
		else if(objUIButton == btnBack)
		{
			GoBack();
		}
	}
	
	/**
	 * Load Menu
	 */
	private void LoadMenu()
	{	
		// While GoBack's exit tweens run, the slide-in is refused before ResetAnim is cleared, so
		// Update retries it on a later frame.
		if(Animating)
		{
			return;
		}
		// Onscreen
		iTween.ValueTo(gameObject, new Hashtable {
			{"from", btnStage1.position},
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1)},
			{"onupdate", "cbStage1"},
			{"time", 0.3f},
			{"easetype", "spring"},
			{"delay", 0f},
		});
		// Each tween starts from the button's current position. Delays of 0, 0.15 and 0.3 seconds
		// make the three buttons land one after another. Only the stage 2 and stage 3 tweens clear
		// Animating when they complete.
		iTween.ValueTo(gameObject, new Hashtable {
			{"from", btnStage2.position},
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1)},
			{"oncomplete", "cbAnimState"},
			{"oncompleteparams", false},
			{"onupdate", "cbStage2"},
			{"time", 0.3f},
			{"easetype", "spring"},
			{"delay", 0.15f},
		});
		iTween.ValueTo(gameObject, new Hashtable {
			{"from", btnStage3.position},
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.8f), 1)},
			{"oncomplete", "cbAnimState"},
			{"oncompleteparams", false},
			{"onupdate", "cbStage3"},
			{"time", 0.3f},
			{"easetype", "spring"},
			{"delay", 0.3f},
		});
		
		ResetAnim = false;
	}
	
	/**
	 * Go Back
	 */
	private void GoBack()
	{
		// A second press during the exit tweens is ignored. The Ultramaze tween below sets
		// Animating true as it starts and calls LoadChallenge when it completes. The three stage
		// buttons slide to the offscreen side at once, with no delay.
		if(Animating)
		{
			return;
		}
		
		// Onscreen
		iTween.ValueTo(gameObject, new Hashtable {
			{"from", btnUltramaze.position},
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.7f), 1)},
			{"onstart", "cbAnimState"},
			{"onstartparams", true},
			{"onupdate", "cbUltramaze"},
			{"oncomplete", "LoadChallenge"},
			{"time", 0.3f},
			{"easetype", "spring"},
			{"delay", 0f},
		});
		// Offscreen
		iTween.ValueTo(gameObject, new Hashtable {
			{"from", btnStage1.position},
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1)},
			{"onupdate", "cbStage1"},
			{"time", 0.3f},
			{"easetype", "spring"},
			{"delay", 0f},
		});
		// The stage 2 and stage 3 completions clear Animating, and LoadChallenge clears it as
		// well.
		iTween.ValueTo(gameObject, new Hashtable {
			{"from", btnStage2.position},
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1)},
			{"oncomplete", "cbAnimState"},
			{"oncompleteparams", false},
			{"onupdate", "cbStage2"},
			{"time", 0.3f},
			{"easetype", "spring"},
			{"delay", 0f},
		});
		iTween.ValueTo(gameObject, new Hashtable {
			{"from", btnStage3.position},
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.8f), 1)},
			{"oncomplete", "cbAnimState"},
			{"oncompleteparams", false},
			{"onupdate", "cbStage3"},
			{"time", 0.3f},
			{"easetype", "spring"},
			{"delay", 0f},
		});
		
		ResetAnim = false;
	}
	
	/**
	 * Load Challenge
	 */
	private IEnumerator LoadChallenge()
	{
		// Switching the title sub-state makes Update see inSubState as false, so the buttons hide.
		// Re-arming ResetAnim makes the next visit replay the slide-in.
		Animating = false;
		Game.TitleState = TitleStates.Challenge;
		ResetAnim = true;
		// The Ultramaze button is put back at its resting position only after a one-frame yield.
		yield return null;
		btnUltramaze.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.2f), 1);
	}
	
	/**
	 * Animation Callback - State
	 */
	private void cbAnimState(bool bVal)
	{
		// Called by iTween with the onstartparams or oncompleteparams value, true or false.
		Animating = bVal;
	}
	
	/**
	 * Animation Callback - Ultramaze
	 */
	private void cbUltramaze(Vector3 vPos)
	{
		// The onupdate callbacks write each tweened position back to the UI element, since
		// iTween.ValueTo only produces values.
		btnUltramaze.position = vPos;
	}
	
	/**
	 * Animation Callback - Stage 1
	 */
	private void cbStage1(Vector3 vPos)
	{
		btnStage1.position = vPos;
	}
	
	/**
	 * Animation Callback - Stage 2
	 */
	private void cbStage2(Vector3 vPos)
	{
		// The locked sprite shares the button's position, so swapping between them never shows a
		// jump.
		btnStage2.position = vPos;
		sprStage2.position = vPos;
	}
	
	/**
	 * Animation Callback - Stage 3
	 */
	private void cbStage3(Vector3 vPos)
	{
		btnStage3.position = vPos;
		sprStage3.position = vPos;
	}
	
	/** 
	 * OnDestroy
	 */
	public void OnDestroy ()
	{
		// Releases the sprites and buttons when the component is destroyed.
		Unload();
	}
	
	/**
	 * Unload
	 */
	public void Unload() 
	{
		// Repeat calls do nothing. The flag also stops Update from touching elements that have
		// been destroyed. The null checks cover an Unload that runs before Initialize ever did.
		if(Unloading)
		{
			return;
		}
		Unloading = true;
		
		if(btnUltramaze != null)
		{
			btnUltramaze.destroy();
		}
		if(btnStage1 != null)
		{
			btnStage1.destroy();
		}
		if(btnStage2 != null)
		{
			btnStage2.destroy();
		}
		if(btnStage3 != null)
		{
			btnStage3.destroy();
		}
		if(sprStage2 != null)
		{
			sprStage2.destroy();
		}
		if(sprStage3 != null)
		{
			sprStage3.destroy();
		}
		if(btnBack != null)
		{
			btnBack.destroy();
		}
	}
	
	/**
	 * Reset Positions
	 */
	public void ResetPos()
	{
		// Restores Initialize's starting layout, with Ultramaze at rest and the stage buttons
		// offscreen. Each locked sprite is placed on its button, and ResetAnim is re-armed so the
		// next visit slides the buttons in again.
		btnUltramaze.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.2f), 1);
		btnStage1.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.25f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1);
		btnStage2.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.25f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1);
		btnStage3.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.25f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.8f), 1);
		
		sprStage2.position = btnStage2.position;
		sprStage3.position = btnStage3.position;
		ResetAnim = true;
	}
}
