/*
 * Start finds each of the three UI toolkits by tag (UIBackgrounds, UICommon, UIText), or
 * instantiates its prefab under UIParent and loads its texture, then keeps the scene object in
 * place of the prefab. Update polls Game.State every frame. On the first frame in PostIntro it
 * builds the elements once, and after that it only shows or hides them. DownHandler pulses the
 * touched button, plays a sound and routes to the tutorial or the title. OnDestroy calls Unload,
 * which destroys whichever elements exist.
 */
using UnityEngine;

/// <summary>
/// First-run screen, shown after the splash on the first launch only: it offers the tutorial or
/// the title menu.
/// </summary>
[System.Serializable]
public class PostIntro : MonoBehaviour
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

	// UI Elements
	private UISprite sprNoticeBG;
	private UIText txtRoot;
	private UITextInstance txtHeader;
	private UIButton btnTutorial;
	private UIButton btnMenu;

	// State handlers
	private bool inState = false;

	/// <summary>
	/// Initialized makes Update build once and then only toggle visibility. isBusy blocks a second
	/// Initialize while one is running. Unloading stops Update from touching elements after they
	/// are destroyed.
	/// </summary>
	private bool Initialized = false;
	private bool isBusy = false;
	private bool Unloading = false;

	public virtual void  Start (){
		// Title and Rewards look up the same tags, so these screens share one toolkit each. Only
		// the first screen to find none instantiates the prefab and loads its texture.
		GameObject objUINode = GameObject.FindWithTag("UIBackgrounds");
		if (objUINode == null){
		    objUINode = (GameObject) Instantiate (background, Vector3.zero, Quaternion.identity);
		    objUINode.transform.parent = GameObject.FindWithTag("UIParent").transform;
		    ((UIToolkit)objUINode.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		backgroundUI = (UIToolkit) objUINode.GetComponent(typeof(UIToolkit));
		// From here on, the public field holds the scene object, not the prefab.
		background = objUINode;

		objUINode = GameObject.FindWithTag("UICommon");
		if (objUINode == null){
		    objUINode = (GameObject) Instantiate (foreground, Vector3.zero, Quaternion.identity);
		    objUINode.transform.parent = GameObject.FindWithTag("UIParent").transform;
		    ((UIToolkit)objUINode.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit) objUINode.GetComponent(typeof(UIToolkit));
		foreground = objUINode;

		objUINode = GameObject.FindWithTag("UIText");
		if (objUINode == null){
		    objUINode = (GameObject) Instantiate (text, Vector3.zero, Quaternion.identity);
		    objUINode.transform.parent = GameObject.FindWithTag("UIParent").transform;
		    ((UIToolkit)objUINode.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		textUI = (UIToolkit) objUINode.GetComponent(typeof(UIToolkit));
		text = objUINode;
	}

	public virtual void  Update (){
		// Without a toolkit, Update logs and returns on every frame, so nothing is built and the
		// back key is not read.
		if (backgroundUI == null){
			Debug.Log("Background UI toolkit is not initialized on " + Game.State);
			return;
		}
		if (foregroundUI == null){
			Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
			return;
		}
		if (textUI == null){
			Debug.Log("Text toolkit is not initialized on " + Game.State);
			return;
		}

		inState = (Game.State == States.PostIntro);

		if (!Initialized){
			if (inState && !isBusy){
				Initialize();
			}
		}else if (!Unloading){
			// The elements outlive the PostIntro state: they are hidden while other states run,
			// not destroyed.
			sprNoticeBG.hidden = !inState;
			txtHeader.hidden = !inState;
			btnTutorial.hidden = !inState;
			btnMenu.hidden = !inState;
		}

		// The hardware back key leaves the game, as on the splash before it.
		if (inState && Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}

	public virtual void  Initialize (){
		isBusy = true;

		sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0, 1);
		// The background is sized to the screen once, at build time.
		sprNoticeBG.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
		sprNoticeBG.hidden = true;

		txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		// Text instances take the y offset as given (30% down), while the button positions below
		// negate theirs.
		txtHeader = txtRoot.addTextInstance("Play   the   Tutorial?", UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f), 1f, 1, Color.yellow, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtHeader.hidden = true;

		btnTutorial = UIButton.create(foregroundUI, "btn_Tutorial_N.png", "btn_Tutorial_N.png", 0, 0);
			btnTutorial.centerize();
			// The two buttons mirror each other: 30% in from the left and right edges, both 60%
			// down.
			btnTutorial.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.3f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1.0f);
			btnTutorial.onTouchDown += DownHandler;
			btnTutorial.hidden = true;

		btnMenu = UIButton.create(foregroundUI, "btn_MainMenu_N.png", "btn_MainMenu_N.png", 0, 0);
			btnMenu.centerize();
			btnMenu.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.3f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1.0f);
			btnMenu.onTouchDown += DownHandler;
			btnMenu.hidden = true;

		Initialized = true;
		isBusy = false;
	}

	public virtual void  DownHandler (UIButton objUIButton){
		// The button scales to 1.3 over 0.05 s, and autoreverse brings it back to 1. ani keeps
		// only the latest animation.
		ani = objUIButton.scaleFromTo(0.05f, new Vector3(1f, 1f, 1f), new Vector3(1.3f, 1.3f, 1), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");

		UIButton btn = objUIButton;
		// Both buttons share this handler, so the touched one is found by reference. Any other
		// button does nothing beyond the pulse and sound.
		if (btn==btnTutorial){
			// Started exactly as Help's Tutorial button starts it.
			Game.Manager.LoadLevel(2, States.Tutorial, PlayStates.Start);
			Game.TutorialState = TutorialStates.Controls;
			// CPIndex 0 picks the StartingPoint marker whose index is 0 when the level loads.
			Game.CPIndex = 0;
			Game.CPRotation = Vector3.zero;
		}else if (btn==btnMenu){
			Game.Manager.FadeToState(States.Title);
		}
	}

	public virtual void  OnDestroy (){
		Unload();
	}

	public virtual void  Unload (){
		// The guard makes a second call, or OnDestroy after an explicit Unload, do nothing.
		if (Unloading){
			return;
		}else{
			Unloading = true;
		}

		// Unload UI
		if (sprNoticeBG != null){
			// Each element is null-checked because the object can be destroyed before Initialize
			// ever ran.
			sprNoticeBG.destroy();
		}
		if (txtHeader != null){
			// Text instances are removed by destroying their client GameObject.
			Destroy(txtHeader.client);
		}
		if (btnTutorial != null){
			btnTutorial.destroy();
		}
		if (btnMenu != null){
			btnMenu.destroy();
		}
	}
}
