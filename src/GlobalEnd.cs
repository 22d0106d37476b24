/*
 * Shows the end-of-run notice for the time trial: a full-screen background sprite, a header, two
 * body lines and a main-menu button. Start finds or creates three shared UI toolkit nodes. Update
 * does nothing until the game enters TimeTrial, then calls Initialize once to build the elements.
 * After that, every frame it shows them only while the play state is End, refreshes the time text
 * and submits the score once. A button press returns to the title, either directly or after a
 * featured-app takeover closes. Unload, called from OnDestroy, runs once.
 */
using UnityEngine;

[System.Serializable]
public class GlobalEnd : MonoBehaviour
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
	private string[] endMsg;
	private UISprite sprNoticeBG;
	
	private UIText txtRoot;
	private UITextInstance txtHeader;
	private UITextInstance txtBodyBig;
	private UITextInstance txtBody;

	private UIButton btnMainMenu;

	// State handlers
	private bool inState = false;
	private bool inSubState = false;

	/// <summary>
	/// Initialized becomes true at the end of Initialize and is never cleared, so the elements are
	/// built once per component; isBusy is set only while Initialize runs.
	/// </summary>
	private bool Initialized = false;
	private bool isBusy = false;
	private bool Unloading = false;
	/// <summary>
	/// Latches after the first SubmitWorldScore call, so the score is sent once per component
	/// lifetime rather than on every frame the End screen is up.
	/// </summary>
	private bool sentScore = false;

	/// <summary>
	/// Each block looks up a shared node by tag, so screens that use the same tag share one
	/// toolkit. Only when the tag is missing is the prefab instantiated under the UIParent-tagged
	/// object and its texture loaded. The prefab field is then overwritten with the node in use,
	/// and Update waits until all three toolkit fields are set.
	/// </summary>
	public virtual void  Start (){
		GameObject objUIBackgroundsNode = GameObject.FindWithTag("UIBackgrounds");
		if (objUIBackgroundsNode == null){
		    objUIBackgroundsNode = (GameObject) Instantiate (background, Vector3.zero, Quaternion.identity);
		    objUIBackgroundsNode.transform.parent = GameObject.FindWithTag("UIParent").transform;
		    ((UIToolkit)objUIBackgroundsNode.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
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

		// Both flags are recomputed every frame from global game state. inSubState can only be
		// true while inState is.
		inState = Game.State == States.TimeTrial;

		inSubState = inState && Game.PlayState == PlayStates.End;

		if (!Initialized){
			// Building happens on the first frame in TimeTrial, whatever the play state; until
			// then Update returns early.
			if (inState && (!isBusy)){
				Initialize();
			}else{ return; }
		}else if (!Unloading){

			// Show/Hide everything
			if (inSubState){
				sprNoticeBG.hidden = false;
				txtHeader.hidden = false;
				txtBody.hidden = false;
				txtBodyBig.hidden = false;

				btnMainMenu.hidden = false;
			}else{
				sprNoticeBG.hidden = true;
				txtHeader.hidden = true;
				txtBody.hidden = true;
				txtBodyBig.hidden = true;

				btnMainMenu.hidden = true;
			}

			if (inSubState){
				// Rebuilt every frame while in End, so the text follows whatever TimeElapsed
				// returns at that moment.
				txtBodyBig.text = "Your   record   time   is   " + Game.Manager.TimeElapsed();
				
				// Submit the score
				if (!sentScore){
					// PlayElapsed is cast to long for the world score, dropping any fraction.
					Game.Manager.SubmitWorldScore((long)Game.PlayElapsed);
					sentScore = true;
				}
			}
		}
	}

	/// <summary>
	/// Every element is created hidden; Update decides visibility afterwards. The background sprite
	/// is stretched to the full screen size. txtBodyBig starts as a single space and gets its real
	/// text only from Update.
	/// </summary>
	public virtual void  Initialize (){
		isBusy = true;

		sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0);
			sprNoticeBG.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());

		txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		
		txtHeader = txtRoot.addTextInstance("Global   Challenge   Complete!",
			UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.1f), 1.0f, 1, Color.yellow,
			UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
			txtHeader.hidden = true;
		
		txtBody = txtRoot.addTextInstance("Cool!   You   managed   to   complete   Time   Trial!",
			UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1.0f, 1, Color.white,
			UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
			txtBody.hidden = true;
		
		txtBodyBig = txtRoot.addTextInstance(" ",
			UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 1.1f, 1, Color.white,
			UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
			txtBodyBig.hidden = true;

		btnMainMenu = UIButton.create(foregroundUI, "btn_MainMenu_N.png", "btn_MainMenu_N.png", 0, 0);
			btnMainMenu.centerize();
			// The y value is negated, as it is for every button position in these screens.
			btnMainMenu.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1.0f);
			btnMainMenu.onTouchDown += DownHandler;
			btnMainMenu.hidden = true;

		Initialized = true;
		isBusy = false;
	}

	public virtual void  DownHandler (UIButton objUIButton){
		// Scales the pressed button from 1 to 1.3 over 0.1 seconds, and autoreverse brings it back
		// to 1.
		ani = objUIButton.scaleFromTo(0.1f, new Vector3(1f, 1f, 1f), new Vector3(1.3f, 1.3f, 1), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");

		Debug.Log("Down Handler");

		if (objUIButton==btnMainMenu){
			// Returns to the title at once when there is no network, no offers, or ads are
			// disabled. Otherwise it shows a takeover and subscribes OnBtnMainMenu to its close
			// event, so the title loads only after the takeover closes.
			if (Application.internetReachability == NetworkReachability.NotReachable || Muneris.Manager.GetOfferCount() == 0 || !PluginsController.adsEnabled()){
				OnBtnMainMenu();
			}else{
				Muneris.TakeoverImpl featuredApp = new Muneris.TakeoverImpl();
				Muneris.TakeoverImpl.onFeaturedAppClosed += new Muneris.TakeoverImpl.TakeoverFinishedBridgeToJs(
					OnBtnMainMenu);
				PluginsController.showFeaturedApp(featuredApp);
			}
		}
	}

	/// <summary>
	/// Static so that it can be passed to the static takeover close event. It stores PlayElapsed,
	/// truncated to int, as the stage record. It then restores normal time scale, stops movement,
	/// and loads level 1 in the Title state with the title sub-state at Start.
	/// </summary>
	public static void OnBtnMainMenu(){
		Game.Manager.SetStageRecord((int)Game.PlayElapsed);
		Time.timeScale = 1;
		Game.CanMove = false;
		Game.Manager.LoadLevel(1, States.Title, PlayStates.Start);
		Game.TitleState = TitleStates.Start;
	}

	public virtual void  OnDestroy (){
		Unload();
	}

	/// <summary>
	/// The Unloading flag makes repeat calls do nothing. The null checks cover an Unload that
	/// happens before Initialize ever ran. Text instances are removed by destroying their client
	/// objects.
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
		if (btnMainMenu != null){
			btnMainMenu.destroy();
		}

		// Destroy TextMesh
		if (txtHeader != null){ Destroy(txtHeader.client); }
		if (txtBody != null){ Destroy(txtBody.client); }
		if (txtBodyBig != null){ Destroy(txtBodyBig.client); }
	}
}
