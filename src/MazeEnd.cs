using UnityEngine;
using System;

[System.Serializable]
public class MazeEnd : MonoBehaviour
{
	// Object that consist of GUItextures that creates main menu
	public GameObject background = null;
	public GameObject foreground = null;
	public GameObject text = null;
	
	// Internal use variable holding UI
	UIToolkit backgroundUI = null;
	UIToolkit foregroundUI = null;
	UIToolkit textUI = null;
	
	UIAnimation ani = null;
	
	string[] endMsg;
	
	// Internal use variables holding UI objects
	UISprite sprNoticeBG = null;
	UIText txtRoot = null;
	UITextInstance txtHeader = null;
	UITextInstance txtBodyBig = null;
	UITextInstance txtBody = null;
	UITextInstance txtTip = null;
	
	UISprite sprStar = null;
	
	UIButton btnContinue = null;
	UIButton btnRetry = null;
	UIButton btnMainMenu = null;
	
	// Internal use variable for checking states
	bool inState = false; 			// True only if (World 1 / World 2 / World 3)
	bool inSubState = false;		// True only if (inState) && (PlayState.State == END)
	
	// Internal use variable for checking initialization and destroying prefabs
	bool Initialized = false;		// True if initialization has been finished
	bool isBusy = false;			// True if the thread is busy while loading
	bool Unloading = false;	
	
	public virtual void Start()
	{
		// Get the GameObject with UIBackgrounds Tag
		GameObject backgroundObject = GameObject.FindWithTag("UIBackgrounds");
		// If there was none, we instantiate a new inscene object
		if(backgroundObject == null)
		{
			// Each toolkit is shared by tag; only when no tagged object exists is the prefab
			// instantiated, parented under UIParent and its texture loaded. Without a
			// UIParent-tagged object this throws.
			backgroundObject = (GameObject) Instantiate(background, Vector3.zero, Quaternion.identity);
			backgroundObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit) backgroundObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		// Stores the UIToolkit reference from the GameObject
		backgroundUI = backgroundObject.GetComponent(typeof(UIToolkit)) as UIToolkit;
		// And stores the GameObject reference from the tagged GameObject.
		background = backgroundObject;
		
		// Get the GameObject with UICommon Tag
		GameObject foregroundObject = GameObject.FindWithTag("UICommon");
		// If there was none, we instantiate a new inscene object
		if(foregroundObject == null)
		{
			foregroundObject = (GameObject) Instantiate(foreground, Vector3.zero, Quaternion.identity);
			foregroundObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit) foregroundObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		// Stores the UIToolkit reference from the GameObject
		foregroundUI = foregroundObject.GetComponent(typeof(UIToolkit)) as UIToolkit;
		// And stores the GameObject reference from the tagged GameObject.
		foreground = foregroundObject;
		
		// Get the GameObject with UIText Tag
		GameObject textObject = GameObject.FindWithTag("UIText");
		// If there was none, we instantiate a new inscene object
		if(textObject == null)
		{
			textObject = (GameObject) Instantiate(text, Vector3.zero, Quaternion.identity);
			textObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit) textObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		// Stores the UIToolkit reference from the GameObject
		textUI = textObject.GetComponent(typeof(UIToolkit)) as UIToolkit;
		// And stores the GameObject reference from the tagged GameObject.
		text = textObject;
		
		// In here, Create the End Prompt Text for 3 different cases. //
		endMsg = new string[3];
		endMsg[0] = "Cool!   You   managed   to   complete   the   stage!";
		endMsg[1] = "Nice!   That   was   a   good   run!";
		endMsg[2] = "Woah!   What   an   awesome   run!";
	}
	
	public virtual void Update()
	{
		// If the UI Components are not initialized, drop the code.
		if(backgroundUI == null)
			Debug.Log("Background UI toolkit is not initialized on "+Game.State);
		else if(foregroundUI == null)
			Debug.Log("Foreground UI toolkit is not initialized on "+Game.State);
		else if(textUI == null)
			Debug.Log("Text toolkit is not initialized on "+Game.State);
		else
		{
			// Get the current Game.State
			this.inState = (Game.State == States.World1 ||
							Game.State == States.World2 ||
							Game.State == States.World3);
			// inSubState requires inState, so the end screen only ever shows inside World 1, 2 or
			// 3 and never on other game states.
			this.inSubState = (this.inState && Game.PlayState == PlayStates.End);
			
			// If MazeEnd isn't initialized while MazeEnd object is activated, initialize
			if(!this.Initialized)
			{
				// Initialize runs once, on the first frame inside a world; isBusy stops a second
				// call while it is still setting up.
				if(this.inState && !this.isBusy)
					Initialize();
			}
			
			else if(!this.Unloading)
			{
				// Make all of the UI visible or hidden based on the game state.	
				sprNoticeBG.hidden =
				txtHeader.hidden =
				txtBody.hidden =
				txtBodyBig.hidden =
				btnRetry.hidden =
				btnContinue.hidden =
				sprStar.hidden =
				btnMainMenu.hidden = !this.inSubState;
				
				// The time tip is kept hidden on World 1 stage 3 even while the rest of the end
				// screen shows.
				txtTip.hidden = !this.inSubState || (Game.State == States.World1 && Game.Stage == 3);
				
				if(this.inSubState)
				{
					// Elapsed time is truncated to whole units by the int casts below, so 59.9
					// ranks and tips the same as 59.
					float elapsed = Game.PlayElapsed;
					
					int rank = Game.Manager.GetStageRank((int)Game.State, Game.Stage, (int)elapsed);
					
					// rank indexes endMsg from 1, so GetStageRank must return 1 to 3; a rank of 0
					// or above 3 throws IndexOutOfRangeException every frame while the end screen
					// is up.
					txtBodyBig.text = endMsg[rank-1];
					txtBody.text = "Record:   "+Game.Manager.TimeElapsed();
					
					// The star sprite name is built from the rank, e.g. rank 2 gives "2Star.png",
					// so the atlas needs an image for every rank GetStageRank can return.
					sprStar.setSpriteImage(rank+"Star.png");
					
					txtTip.text = Game.Manager.GetStageTime((int)Game.State, Game.Stage, (int)elapsed);
					txtHeader.text = "Stage   " + Game.Stage + "   Complete!";
				}
			}
		}
	}
	
	public virtual void Initialize()
	{
		this.isBusy = true;
		
		// Instantiate and change any UI settings here //
		
		// Sprites
		this.sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0, 1);
		this.sprNoticeBG.setSize(UI.GetScreenWidth(),UI.GetScreenHeight());
		
		// Texts
		this.txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		// The header names the stage at creation; Update rewrites it for the stage just finished,
		// which differs after a Continue.
		this.txtHeader = txtRoot.addTextInstance("Stage   " + Game.Stage + "   Complete!",
												 UIRelative.xPercentFrom(UIxAnchor.Left,0.5f),
												 UIRelative.yPercentFrom(UIyAnchor.Top,0.1f),
												 1, 1, Color.yellow,
												 UITextAlignMode.Center,
												 UITextVerticalAlignMode.Middle);
		this.txtHeader.hidden = true;
		
		this.txtBody = txtRoot.addTextInstance(" ",
												 UIRelative.xPercentFrom(UIxAnchor.Left,0.5f),
												 UIRelative.yPercentFrom(UIyAnchor.Top,0.5f),
												 1f, 1, Color.white,
												 UITextAlignMode.Center,
												 UITextVerticalAlignMode.Middle);
		this.txtBody.hidden = true;
		
		this.txtBodyBig = txtRoot.addTextInstance(" ",
												 UIRelative.xPercentFrom(UIxAnchor.Left,0.5f),
												 UIRelative.yPercentFrom(UIyAnchor.Top,0.3f),
												 1.1f, 1, Color.white,
												 UITextAlignMode.Center,
												 UITextVerticalAlignMode.Middle);
		this.txtBodyBig.hidden = true;
		
		this.txtTip = txtRoot.addTextInstance(" ",
												 UIRelative.xPercentFrom(UIxAnchor.Left,0.5f),
												 UIRelative.yPercentFrom(UIyAnchor.Top,0.6f),
												 1.1f, 1, Color.white,
												 UITextAlignMode.Center,
												 UITextVerticalAlignMode.Middle);
		this.txtTip.hidden = true;
		
		// Buttons
		this.btnRetry = UIButton.create(foregroundUI, "btn_Retry_N.png", "btn_Retry_N.png", 0, 0, 1);
		this.btnRetry.centerize();
		this.btnRetry.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left,0.25f),-UIRelative.yPercentFrom(UIyAnchor.Bottom,0.1f),1);
		this.btnRetry.onTouchDown += this.DownHandler;
		this.btnRetry.hidden = true;
		
		this.btnContinue = UIButton.create(foregroundUI, "btn_Continue_N.png", "btn_Continue_N.png", 0, 0, 1);
		this.btnContinue.centerize();
		this.btnContinue.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left,0.5f),-UIRelative.yPercentFrom(UIyAnchor.Bottom,0.1f),1);
		this.btnContinue.onTouchDown += this.DownHandler;
		this.btnContinue.hidden = true;
		
		this.btnMainMenu = UIButton.create(foregroundUI, "btn_MainMenu_N.png", "btn_MainMenu_N.png", 0, 0, 1);
		this.btnMainMenu.centerize();
		this.btnMainMenu.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right,0.25f),-UIRelative.yPercentFrom(UIyAnchor.Bottom,0.1f),1);
		this.btnMainMenu.onTouchDown += this.DownHandler;
		this.btnMainMenu.hidden = true;
		
		this.sprStar = foregroundUI.addSprite("1Star.png", 0, 0, 1);
		this.sprStar.centerize();
		this.sprStar.positionFromTopLeft(0.4f, 0.5f);
		this.sprStar.hidden = true;
		
		this.Initialized = true;
		this.isBusy = false;
		
		// Loads the featured takeover from Muneris
		Muneris.Manager.LoadTakeover("featured", null);
	}
	
	public virtual void DownHandler(UIButton objUIButton)
	{
		// Get the UIObject animation and apply it from one point to another with a preset animator
		this.ani = objUIButton.scaleFromTo(0.1f,
										   new Vector3(1f,1f,1f),
										   new Vector3(1.3f,1.3f,1f),
										   Easing.Linear.easeInOut);
		this.ani.autoreverse = true;
		
		// Play sound here
		Sound.Manager.Play("ButtonSelect");
		
		if(objUIButton == btnRetry)
		{
			// Retry puts the player back at the restart checkpoint with lives reloaded from prefs;
			// timeScale must return to 1 or the restarted run stays paused or slowed.
			Game.CPIndex = Game.RestartIndex;
			Game.CPRotation = Game.RestartRotation;
			Game.Lives = PlayerPref.GetInt("Lives");
			
			// Reset the PlayState and RESET THE TIME SCALE! VERY IMPORTANT!!!
			Game.PlayState = PlayStates.Start;
			Game.CheckPoint = null;
			Game.IsRespawning = true;
			Time.timeScale = 1;
			Game.PlayElapsed = 0;
		}
		else if(objUIButton == btnContinue)
		{
			// If new record, store the time!
			Game.Manager.SetStageRecord((int) Game.PlayElapsed);
			
			// Change the Game State to Show Reward
			Game.PlayState = PlayStates.Rewards;
		}
		
		else if(objUIButton == btnMainMenu)
		{
			// timeScale is reset before loading the title level so the menu does not start paused.
			Time.timeScale = 1;
			// Make sure player can't control anymore
			Game.CanMove = false;
			
			// Very important to restart the time when advancing to main menu! (Time Scale)
			Game.Manager.LoadLevel(1, States.Title, PlayStates.Start);
			Game.TitleState = TitleStates.Start;
		}
	}
	
	// Unloads (destroys) the UI objects when this object is destroyed.
	public virtual void OnDestroy()
	{
		this.Unload();
	}
	
	public virtual void Unload()
	{
		// Guards against a second Unload, e.g. a direct call followed by OnDestroy.
		if(this.Unloading)
			return;
		
		this.Unloading = true;
		
		// Each object is null-checked because Unload can run before Initialize ever created them.
		if(this.sprStar != null)
			this.sprStar.destroy();

		// Destroy Sprites
		if(this.sprNoticeBG != null)
			this.sprNoticeBG.destroy();
		
		// Destroy Buttons
		if(this.btnRetry != null)
			this.btnRetry.destroy();
		if(this.btnContinue != null)
			this.btnContinue.destroy();
		if(this.btnMainMenu != null)
			this.btnMainMenu.destroy();
		
		// Destroy Texts
		if(this.txtHeader != null)
			Destroy(txtHeader.client);
		if(this.txtBody != null)
			Destroy(txtBody.client);
		if(this.txtBodyBig != null)
			Destroy(txtBodyBig.client);
		if(this.txtTip != null)
			Destroy(txtTip.client);
		
	}
}
