/*
 * Shows a wrong-way prompt during play that offers a restart from the last checkpoint. Start
 * resolves the background, foreground and text toolkits by tag, or creates them from prefabs.
 * Update builds the hidden prompt on the first frame of any world or time-trial state, then shows
 * it only while the play state is WrongWay. DownHandler answers the prompt by setting Game fields
 * that either start a respawn or resume play. Unload tears the elements down once.
 */
using UnityEngine;

[System.Serializable]
public class WrongWay : MonoBehaviour
{
	// Serialized Fields
	public GameObject background;
	public GameObject foreground;
	public GameObject text;
	
	// UI Fields
	private UIToolkit backgroundUI;
	private UIToolkit foregroundUI;
	private UIToolkit textUI;
	private UIAnimation ani;
	
	// Private Fields
	private UISprite sprNoticeBG;
	private UIText txtRoot;
	private UITextInstance txtHeader;
	private UITextInstance txtBody;
	private UIButton btnYes;
	private UIButton btnNo;
	
	private bool inState;
	private bool inSubState;
	private bool Initialized;
	private bool isBusy;
	private bool Unloading;
	
	/**
	 * Start
	 */
	public void Start ()
	{
		// Get Background UI
		GameObject backgroundTemp = GameObject.FindWithTag("UIBackgrounds");
		if (backgroundTemp == null)
		{
			backgroundTemp = Instantiate(background, Vector3.zero, Quaternion.identity) as GameObject;
			backgroundTemp.transform.parent = GameObject.FindWithTag("UIParent").transform;
			(backgroundTemp.GetComponent(typeof(UIToolkit)) as UIToolkit).loadTextureAndPrepareForUse();
		}
		backgroundUI = backgroundTemp.GetComponent(typeof(UIToolkit)) as UIToolkit;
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
		
		// Get Text UI
		GameObject textTemp = GameObject.FindWithTag("UIText");
		// The text toolkit is resolved the same way as the other two, and the UIText built in
		// Initialize draws its glyphs from it.
		if (textTemp == null)
		{
			textTemp = Instantiate(text, Vector3.zero, Quaternion.identity) as GameObject;
			textTemp.transform.parent = GameObject.FindWithTag("UIParent").transform;
			(textTemp.GetComponent(typeof(UIToolkit)) as UIToolkit).loadTextureAndPrepareForUse();
		}
		textUI = textTemp.GetComponent(typeof(UIToolkit)) as UIToolkit;
		text = textTemp;
	}
	
	/**
	 * Update
	 */
	public void Update ()
	{
		// Each missing toolkit logs the current game state and skips the rest of the frame.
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
		else if(textUI == null)
		{
			Debug.Log("Text toolkit is not initialized on " + Game.State);
			return;
		}
		
		// Check game state
		inState = Game.State == States.World1 || Game.State == States.World2 || Game.State == States.World3 || Game.State == States.TimeTrial;
		// inState covers World1, World2, World3 and TimeTrial. The prompt itself is shown only in
		// the WrongWay play state.
		inSubState = inState && Game.PlayState == PlayStates.WrongWay;
		
		// Initialize/Unload State
		if (!Initialized)
		{
			// The prompt is built as soon as any play state is entered, not when it is first
			// needed, so it already exists, hidden, when the play state becomes WrongWay.
			if (inState && !isBusy)
			{
				Initialize();
			}
		}
		else
		{
			if (!Unloading)
			{
				// The visibility of every prompt element follows inSubState each frame.
				sprNoticeBG.hidden = !inSubState;
				txtHeader.hidden = !inSubState;
				txtBody.hidden = !inSubState;
				
				btnYes.hidden = !inSubState;
				btnNo.hidden = !inSubState;
			}
		}
	}
	
	/**
	 * Initialize
	 */
	public void Initialize() 
	{
		isBusy = true;
		
		// Add UI
		sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0, 1);
		// The notice background is stretched to the full screen size, so it covers the game view
		// while shown.
		sprNoticeBG.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
		
		// Initialize Headers
		txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		
		// Notice
		txtHeader = txtRoot.addTextInstance("Wrong   Way!", UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.1f), 1, 1, 
			Color.yellow, UITextAlignMode.Center, UITextVerticalAlignMode.Middle); 
		txtHeader.hidden = true;
		
		txtBody = txtRoot.addTextInstance("You   seem   to   have   missed   a   checkpoint.\nWould   you   like   to   restart   from   the   last   checkpoint?", 
			UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 1, 1, Color.white, 
			UITextAlignMode.Center, UITextVerticalAlignMode.Middle); 
		txtBody.hidden = true;
		
		// Yes Button
		btnYes = UIButton.create(foregroundUI, "btn_Yes_N.png", "btn_Yes_N.png", 0, 0, 1);
		// Yes and No mirror each other, using the same offsets from the bottom-left and
		// bottom-right corners.
		btnYes.positionFromBottomLeft(0.05f, 0.25f);
		btnYes.centerize();
		btnYes.onTouchDown += DownHandler;
		
		// No Button
		btnNo = UIButton.create(foregroundUI, "btn_No_N.png", "btn_No_N.png", 0, 0, 1);
		btnNo.positionFromBottomRight(0.05f, 0.25f);
		btnNo.centerize();
		btnNo.onTouchDown += DownHandler;
		
		// Flag that the object has been initialized.
		Initialized = true;
		isBusy = false;
	}
	/**
	 * Down Event Handler
	 */
	public void DownHandler(UIButton objUIButton) 
	{
		// Every touched button pulses from scale 1 to 1.3 over 0.1 seconds and, with autoreverse,
		// back to 1.
		ani = objUIButton.scaleFromTo(0.1f, new Vector3(1, 1, 1), new Vector3(1.3f, 1.3f, 1), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		
		Sound.Manager.Play("ButtonSelect");
		
		if(objUIButton == btnYes)
		{
			// Yes marks a respawn, makes the player's rigidbody kinematic so physics stops moving
			// it, sends the play state back to Start and restores a time scale of 1.
			Game.IsRespawning = true;
			Game.Player.rigidbody.isKinematic = true;
			Game.PlayState = PlayStates.Start;
			Time.timeScale = 1f;
		}
		else if(objUIButton == btnNo)
		{
			// No resumes play from where the player is, lets the player move again and restores a
			// time scale of 1.
			Game.PlayState = PlayStates.Play;
			Game.CanMove = true;
			Time.timeScale = 1f;
		}
	}
	
	/** 
	 * OnDestroy
	 */
	public void OnDestroy()
	{
		Unload();
	}
	
	/**
	 * Unload
	 */
	public void Unload() 
	{
		// Repeat calls do nothing. Sprites and buttons use their own destroy method, while the two
		// text instances are removed by passing their client to Unity's Destroy.
		if(Unloading)
		{
			return;
		}
		Unloading = true;
		
		if(sprNoticeBG != null)
		{
			sprNoticeBG.destroy();
		}
		
		if(btnYes != null)
		{
			btnYes.destroy();
		}
		if(btnNo != null)
		{
			btnNo.destroy();
		}
		
		if(txtHeader != null)
		{
			Destroy(txtHeader.client);
		}
		if(txtBody != null)
		{
			Destroy(txtBody.client);
		}
	}
}
