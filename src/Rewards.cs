using UnityEngine;
using System;

/// <summary>
/// The rewards screen of PlayStates.Rewards, which MazeEnd's Continue sets when a world is
/// finished. It shows the epoints total and, on at most Game.RateRewardScreens such screens over
/// the game's life (counted in the saved "RateRewardScreens"), offers to rate the game: Rate opens
/// Game.RatingURL and credits Game.RateReward epoints, once per screen. Main Menu loads the title
/// level.
/// </summary>
[System.Serializable]
public class Rewards : MonoBehaviour
{
	// Object that consist of GUItextures that creates the screen
	public GameObject background = null;
	public GameObject foreground = null;
	public GameObject text = null;
	
	// Internal use variable holding UI
	UIToolkit backgroundUI = null;
	UIToolkit foregroundUI = null;
	UIToolkit textUI = null;
	
	UIAnimation ani = null;
	
	// Internal use variables holding UI objects
	UISprite sprNoticeBG = null;
	UISprite sprPointsBG = null;
	UIText txtRoot = null;
	UITextInstance txtHeader = null;
	UITextInstance txtPoints = null;
	UITextInstance txtBody = null;
	
	UIButton btnRate = null;
	UIButton btnMainMenu = null;
	
	// Internal use variable for checking states
	bool inState = false; 			// True only if (World 1 / World 2 / World 3)
	bool inSubState = false;		// True only if (inState) && (PlayState == REWARDS)
	bool Offered = false;			// True once this screen has been counted against RateRewardScreens
	bool RateOffer = false;			// True while this screen offers rating
	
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
			backgroundObject = (GameObject) Instantiate(background, Vector3.zero, Quaternion.identity);
			backgroundObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit) backgroundObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		backgroundUI = backgroundObject.GetComponent(typeof(UIToolkit)) as UIToolkit;
		background = backgroundObject;
		
		// Get the GameObject with UICommon Tag
		GameObject foregroundObject = GameObject.FindWithTag("UICommon");
		if(foregroundObject == null)
		{
			foregroundObject = (GameObject) Instantiate(foreground, Vector3.zero, Quaternion.identity);
			foregroundObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit) foregroundObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = foregroundObject.GetComponent(typeof(UIToolkit)) as UIToolkit;
		foreground = foregroundObject;
		
		// Get the GameObject with UIText Tag
		GameObject textObject = GameObject.FindWithTag("UIText");
		if(textObject == null)
		{
			textObject = (GameObject) Instantiate(text, Vector3.zero, Quaternion.identity);
			textObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit) textObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		textUI = textObject.GetComponent(typeof(UIToolkit)) as UIToolkit;
		text = textObject;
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
			this.inState = (Game.State == States.World1 ||
							Game.State == States.World2 ||
							Game.State == States.World3);
			this.inSubState = (this.inState && Game.PlayState == PlayStates.Rewards);
			
			if(!this.Initialized)
			{
				if(this.inState && !this.isBusy)
					Initialize();
			}
			
			else if(!this.Unloading)
			{
				// The first frame of the screen decides whether it offers rating, and counts it.
				if(this.inSubState && !this.Offered)
				{
					this.Offered = true;
					this.RateOffer = PlayerPref.GetInt("RateRewardScreens") < Game.RateRewardScreens;
					if(this.RateOffer)
						PlayerPref.SetInt("RateRewardScreens", PlayerPref.GetInt("RateRewardScreens") + 1);
				}
				
				// Make all of the UI visible or hidden based on the game state.	
				sprNoticeBG.hidden =
				sprPointsBG.hidden =
				txtHeader.hidden =
				txtPoints.hidden =
				btnMainMenu.hidden = !this.inSubState;
				
				txtBody.hidden =
				btnRate.hidden = !this.inSubState || !this.RateOffer;
				
				// Refreshed every frame, so the rating credit shows at once.
				if(this.inSubState)
					txtPoints.text = PlayerPref.GetInt("Epoints") + "   EPOINTS";
			}
		}
	}
	
	public virtual void Initialize()
	{
		this.isBusy = true;
		
		// Sprites
		this.sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0, 1);
		this.sprNoticeBG.setSize(UI.GetScreenWidth(),UI.GetScreenHeight());
		
		this.sprPointsBG = foregroundUI.addSprite("EpointsBG.png", 0, 0, 1);
		this.sprPointsBG.centerize();
		this.sprPointsBG.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left,0.5f),-UIRelative.yPercentFrom(UIyAnchor.Top,0.3f),1);
		this.sprPointsBG.hidden = true;
		
		// Texts
		this.txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		this.txtHeader = txtRoot.addTextInstance("Rewards",
												 UIRelative.xPercentFrom(UIxAnchor.Left,0.5f),
												 UIRelative.yPercentFrom(UIyAnchor.Top,0.1f),
												 1, 1, Color.yellow,
												 UITextAlignMode.Center,
												 UITextVerticalAlignMode.Middle);
		this.txtHeader.hidden = true;
		
		this.txtPoints = txtRoot.addTextInstance(" ",
												 UIRelative.xPercentFrom(UIxAnchor.Left,0.5f),
												 UIRelative.yPercentFrom(UIyAnchor.Top,0.3f),
												 1.1f, 1, Color.white,
												 UITextAlignMode.Center,
												 UITextVerticalAlignMode.Middle);
		this.txtPoints.hidden = true;
		
		this.txtBody = txtRoot.addTextInstance("Rate   the   game   and   get   " + Game.RateReward + "   epoints!",
												 UIRelative.xPercentFrom(UIxAnchor.Left,0.5f),
												 UIRelative.yPercentFrom(UIyAnchor.Top,0.55f),
												 1f, 1, Color.white,
												 UITextAlignMode.Center,
												 UITextVerticalAlignMode.Middle);
		this.txtBody.hidden = true;
		
		// Buttons
		this.btnRate = UIButton.create(foregroundUI, "btn_Rate_N.png", "btn_Rate_N.png", 0, 0, 1);
		this.btnRate.centerize();
		this.btnRate.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left,0.25f),-UIRelative.yPercentFrom(UIyAnchor.Bottom,0.1f),1);
		this.btnRate.onTouchDown += this.DownHandler;
		this.btnRate.hidden = true;
		
		this.btnMainMenu = UIButton.create(foregroundUI, "btn_MainMenu_N.png", "btn_MainMenu_N.png", 0, 0, 1);
		this.btnMainMenu.centerize();
		this.btnMainMenu.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right,0.25f),-UIRelative.yPercentFrom(UIyAnchor.Bottom,0.1f),1);
		this.btnMainMenu.onTouchDown += this.DownHandler;
		this.btnMainMenu.hidden = true;
		
		this.Initialized = true;
		this.isBusy = false;
	}
	
	public virtual void DownHandler(UIButton objUIButton)
	{
		this.ani = objUIButton.scaleFromTo(0.1f,
										   new Vector3(1f,1f,1f),
										   new Vector3(1.3f,1.3f,1f),
										   Easing.Linear.easeInOut);
		this.ani.autoreverse = true;
		
		Sound.Manager.Play("ButtonSelect");
		
		if(objUIButton == btnRate)
		{
			// Rating is credited once on this screen; the button hides with the offer.
			Application.OpenURL(Game.RatingURL);
			PlayerPref.SetInt("Epoints", PlayerPref.GetInt("Epoints") + Game.RateReward);
			this.RateOffer = false;
		}
		else if(objUIButton == btnMainMenu)
		{
			Time.timeScale = 1;
			// Make sure player can't control anymore
			Game.CanMove = false;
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
		if(this.Unloading)
			return;
		
		this.Unloading = true;
		
		// Destroy Sprites
		if(this.sprNoticeBG != null)
			this.sprNoticeBG.destroy();
		if(this.sprPointsBG != null)
			this.sprPointsBG.destroy();
		
		// Destroy Buttons
		if(this.btnRate != null)
			this.btnRate.destroy();
		if(this.btnMainMenu != null)
			this.btnMainMenu.destroy();
		
		// Destroy Texts
		if(this.txtHeader != null)
			Destroy(txtHeader.client);
		if(this.txtPoints != null)
			Destroy(txtPoints.client);
		if(this.txtBody != null)
			Destroy(txtBody.client);
	}
}
