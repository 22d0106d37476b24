/*
 * Shows the time trial game-over screen, built the same way as the end screen: shared toolkits
 * found or created in Start, elements built once in Initialize on the first TimeTrial frame, and
 * shown only while the play state is GameOver. The body text reports distance and time. Retry
 * reloads the current level from the stored restart values, and Main Menu loads the title. Unload,
 * from OnDestroy, releases the sprite, buttons and text clients once.
 */
using UnityEngine;

[System.Serializable]
public class GlobalGameOver : MonoBehaviour
{
	// UI Toolkit GameObjects
	public GameObject background;
	public GameObject foreground;
	public GameObject text;

	// UI Toolkit Clients
	private UIToolkit backgroundUI;
	private UIToolkit foregroundUI;
	private UIToolkit textUI;

	// UI Animation
	private UIAnimation ani;
	private IPositionablePositioningExtensions uiPos;
	private UIObjectAnimationExtensions uiAni;

	// UI Elements
	private UISprite sprNoticeBG;
	
	private UIText txtRoot;
	private UITextInstance txtHeader;
	private UITextInstance txtBodyBig;

	private UIButton btnRestart;
	private UIButton btnMainMenu;

	// State handlers
	private bool inState = false;
	private bool inSubState = false;

	private bool Initialized = false;
	private bool isBusy = false;
	private bool Unloading = false;

	public virtual void  Start (){
		GameObject objUIBackgroundsNode = GameObject.FindWithTag("UIBackgrounds");
		if (objUIBackgroundsNode == null){
		    objUIBackgroundsNode = (GameObject) Instantiate (background, Vector3.zero, Quaternion.identity);
		    objUIBackgroundsNode.transform.parent = GameObject.FindWithTag("UIParent").transform;
		    ((UIToolkit)objUIBackgroundsNode.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		// Update will not proceed until this and the other two toolkit fields are set here.
		backgroundUI = (UIToolkit) objUIBackgroundsNode.GetComponent(typeof(UIToolkit));
		background = objUIBackgroundsNode;

		GameObject objUICommonNode = GameObject.FindWithTag("UICommon");
		if (objUICommonNode == null){
		    objUICommonNode = (GameObject) Instantiate (foreground, Vector3.zero, Quaternion.identity);
		    objUICommonNode.transform.parent = GameObject.FindWithTag("UIParent").transform;
		    ((UIToolkit)objUICommonNode.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit) objUICommonNode.GetComponent(typeof(UIToolkit));
		foreground = objUICommonNode;

		GameObject objUITextNode = GameObject.FindWithTag("UIText");
		if (objUITextNode == null){
		    objUITextNode = (GameObject) Instantiate (text, Vector3.zero, Quaternion.identity);
		    objUITextNode.transform.parent = GameObject.FindWithTag("UIParent").transform;
		    ((UIToolkit)objUITextNode.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		textUI = (UIToolkit) objUITextNode.GetComponent(typeof(UIToolkit));
		text = objUITextNode;
	}

	public virtual void  Update (){
		if (backgroundUI == null){
			Debug.Log("Background UI toolkit is not initialized on " + Game.State);
			return;
		}else if (foregroundUI == null){
			Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
			return;
		}else if (textUI == null){
			Debug.Log("Text toolkit is not initialized on " + Game.State);
			return;
		}

		inState = Game.State == States.TimeTrial;

		// Visible only in GameOver; other TimeTrial play states keep everything hidden.
		inSubState = inState && Game.PlayState == PlayStates.GameOver;

		if (!Initialized){
			if (inState && (!isBusy)){
				Initialize();
			}else{ return; }
		}else if (!Unloading){
			if (inSubState){
				// The text is rebuilt every frame before the visibility toggle. CPIndex is printed
				// as the distance, so a CPIndex of 12 reads "a distance of 12 meters", followed by
				// the time on a second line.
				txtBodyBig.text = "You   have   travelled   a   distance   of   " + Game.CPIndex + "   meters.\n" +
					"Your   record   time   is   " + Game.Manager.TimeElapsed();
			}

			// Show/Hide everything
			if (inSubState){
				sprNoticeBG.hidden = false;
				txtHeader.hidden = false;
				txtBodyBig.hidden = false;

				btnRestart.hidden = false;
				btnMainMenu.hidden = false;
			}else{
				sprNoticeBG.hidden = true;
				txtHeader.hidden = true;
				txtBodyBig.hidden = true;

				btnRestart.hidden = true;
				btnMainMenu.hidden = true;
			}
		}
	}

	/// <summary>
	/// Everything starts hidden, and txtBodyBig holds a single space until Update fills it. Both
	/// buttons sit at the same height, one measured from the left edge and one from the right.
	/// </summary>
	public virtual void  Initialize (){
		isBusy = true;

		sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0);
			sprNoticeBG.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());

		txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		
		txtHeader = txtRoot.addTextInstance("Game   Over",
			UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.1f), 1.0f, 1, Color.yellow,
			UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
			txtHeader.hidden = true;

		txtBodyBig = txtRoot.addTextInstance(" ",
			UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.55f), 1.1f, 1, Color.white,
			UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
			txtBodyBig.hidden = true;

		btnRestart = UIButton.create(foregroundUI, "btn_Retry_N.png", "btn_Retry_N.png", 0, 0);
			btnRestart.centerize();
			btnRestart.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.25f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1.0f);
			btnRestart.onTouchDown += DownHandler;
			btnRestart.hidden = true;
		   
		btnMainMenu = UIButton.create(foregroundUI, "btn_MainMenu_N.png", "btn_MainMenu_N.png", 0, 0);
			btnMainMenu.centerize();
			btnMainMenu.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.25f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1.0f);
			btnMainMenu.onTouchDown += DownHandler;
			btnMainMenu.hidden = true;

		Initialized = true;
		isBusy = false;
	}

	public virtual void  DownHandler (UIButton objUIButton){
		// The press animation scales the button 1 to 1.3 in 0.1 seconds and back.
		ani = objUIButton.scaleFromTo(0.1f, new Vector3(1f, 1f, 1f), new Vector3(1.3f, 1.3f, 1), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");

		if (objUIButton==btnRestart){
			// Reloads the current scene with the stored restart world cast to States, entering
			// PlayStates.Intro. It then copies the stored restart checkpoint index and rotation
			// into the live checkpoint fields and sets Lives to 1.
			Game.Manager.ReloadLevel(Application.loadedLevel, (States)Game.RestartWorld, PlayStates.Intro);
			Game.CPIndex = Game.RestartIndex;
			Game.CPRotation = Game.RestartRotation;
			Game.Lives = 1;
		}else if (objUIButton==btnMainMenu){
			// Unlike the end screen, this path records no stage time. It only restores time scale,
			// stops movement and loads the title.
			Time.timeScale = 1;
			Game.CanMove = false;
			Game.Manager.LoadLevel(1, States.Title, PlayStates.Start);
			Game.TitleState = TitleStates.Start;
		}
	}

	public virtual void  OnDestroy (){
		Unload();
	}

	/// <summary>
	/// Runs once because of the Unloading flag, and the null checks allow it before Initialize.
	/// </summary>
	public virtual void  Unload (){
		if (Unloading){
			return;
		}else{
			Unloading = true;
		}

		// Unload UI
		if (sprNoticeBG != null){
			sprNoticeBG.destroy();
		}
		if (btnRestart != null){
			btnRestart.destroy();
		}
		if (btnMainMenu != null){
			btnMainMenu.destroy();
		}

		// Destroy TextMesh
		if (txtHeader != null){ Destroy(txtHeader.client); }
		if (txtBodyBig != null){ Destroy(txtBodyBig.client); }
	}
}
