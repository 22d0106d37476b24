/*
 * DRIVES THE BALL STYLE PAGE OF THE TITLE SCREEN. START FINDS OR CREATES THE THREE SHARED UI
 * TOOLKITS. UPDATE BUILDS THE PAGE THE FIRST TIME THE GAME ENTERS THE CUSTOMIZATION SUBSTATE, THEN
 * SHOWS OR HIDES EVERY ELEMENT EACH FRAME, AND DOWNHANDLER REACTS TO TOUCHES. THE STYLES LIST IS
 * VIEWED THREE ENTRIES AT A TIME, WITH SLIDEINDEX CHOOSING WHICH THREE. UNLOCK AND CHOICE STATE IS
 * READ FROM AND WRITTEN TO GAME FLAGS AND THE STORED STYLE PREFERENCE, AND UNLOAD, CALLED FROM
 * ONDESTROY, TEARS DOWN THE CREATED SPRITES, BUTTONS AND TEXT.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
// HANDLES INTERACTIONS WITH THE USER WHILE ON THE BALL STYLE CUSTOMIZATION PAGE.
public class Customize: MonoBehaviour {
	public GameObject background;
	public GameObject foreground;
	public GameObject text;
	/// <summary>
	/// MUST HOLD AT LEAST (MAXSLIDEINDEX + 1) * 3 NAMES, WHICH IS 21 WHEN GAME.SAMSUNG IS SET AND
	/// 18 OTHERWISE. EACH NAME IS ALSO USED AS A SPRITE NAME WITH ".PNG" AND AS THE PREFIX OF ITS
	/// UNLOCK FLAG.
	/// </summary>
	public List<String> styles;
	UIToolkit backgroundUI;
	UIToolkit foregroundUI;
	UIToolkit textUI;
	UIAnimation ani;
	IPositionablePositioningExtensions uiPos;
	UIObjectAnimationExtensions uiAni;
	UISprite sprNoticeBG;
	UISprite sprUpgradeBG;
	UISprite sprPointsBG;
	UISprite[] sprBallBG;
	UISprite[] sprBall;
	UIButton[] btnSelect;
	UISprite[] sprSelected;
	UIButton[] btnUnlock;
	UIButton btnPrev;
	UIButton btnClose;
	UIButton btnNext;
	UIText txtRoot;
	UITextInstance txtHeader;
	UITextInstance txtPoints;
	UITextInstance[] txtStyle;
	/// <summary>
	/// CURRENT PAGE OF THREE STYLES. THESE DEFAULTS ARE REPLACED IN START.
	/// </summary>
	int slideIndex = 6;
	int maxSlideIndex = 6;
	bool inState;
	bool inSubState;
	bool Initialized;
	bool isBusy;
	/// <summary>
	/// ONCE SET BY UNLOAD IT IS NEVER CLEARED, SO THIS COMPONENT CANNOT BUILD THE PAGE AGAIN.
	/// </summary>
	bool Unloading;
	bool Animating;
	bool ResetAnim = true;
	// INITIALIZE VARIABLES AND ADD TOOLKITS
	virtual public void Start() {
		// WITH GAME.SAMSUNG THE PAGES RUN FROM 0 TO 6 AND THE VIEW OPENS ON THE LAST ONE.
		// OTHERWISE THEY RUN FROM 0 TO 5 AND THE VIEW OPENS ON THE FIRST.
		if (Game.Samsung) {
			maxSlideIndex = 6;
			slideIndex = maxSlideIndex;
		} else {
			maxSlideIndex = 5;
			slideIndex = 0;
		}
		// REUSE A TOOLKIT ALREADY IN THE SCENE UNDER ITS TAG. ONLY WHEN NONE EXISTS IS THE PREFAB
		// INSTANTIATED UNDER THE UIPARENT OBJECT AND ITS TEXTURE LOADED. THE SAME PATTERN REPEATS
		// FOR THE FOREGROUND AND TEXT TOOLKITS.
		GameObject obj = GameObject.FindWithTag("UIBackgrounds");
		if (obj == null) {
			obj = (GameObject) GameObject.Instantiate(background, Vector3.zero, Quaternion.identity);
			obj.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UISpriteManager) obj.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		backgroundUI = (UIToolkit) obj.GetComponent(typeof(UIToolkit));
		// THE PUBLIC FIELD NOW POINTS AT THE LIVE INSTANCE RATHER THAN THE PREFAB.
		background = obj;
		obj = GameObject.FindWithTag("UICommon");
		if (obj == null) {
			obj = (GameObject) GameObject.Instantiate(foreground, Vector3.zero, Quaternion.identity);
			obj.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UISpriteManager) obj.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit) obj.GetComponent(typeof(UIToolkit));
		foreground = obj;
		obj = GameObject.FindWithTag("UIText");
		if (obj == null) {
			obj = (GameObject) GameObject.Instantiate(text, Vector3.zero, Quaternion.identity);
			obj.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UISpriteManager) obj.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		textUI = (UIToolkit) obj.GetComponent(typeof(UIToolkit));
		text = obj;
		// ONE ENTRY PER ON-SCREEN SLOT. INITIALIZE FILLS THESE ARRAYS, AND UPDATE AND DOWNHANDLER
		// ASSUME EXACTLY THREE SLOTS.
		sprBallBG = new UISprite[3];
		sprBall = new UISprite[3];
		btnSelect = new UIButton[3];
		sprSelected = new UISprite[3];
		btnUnlock = new UIButton[3];
		txtStyle = new UITextInstance[3];
	}
	// DETERMINE PAGE STATE AND INITIALIZE
	virtual public void Update() {
		// NOTHING BELOW RUNS UNTIL ALL THREE TOOLKITS ARE SET. IF ONE IS MISSING, THIS ONLY LOGS A
		// MESSAGE EACH FRAME.
		if (backgroundUI == null) {
			Debug.Log("Background UI toolkit is not initialized on " + Game.State);
		} else if (foregroundUI == null) {
			Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
		} else if (textUI == null) {
			Debug.Log("Text toolkit is not initialized on " + Game.State);
		} else {
			inState = Game.State == States.Title;
			inSubState = inState && Game.TitleState == TitleStates.Customization;
			// INITIALIZE SCREEN
			if (!Initialized) {
				// THE PAGE IS BUILT THE FIRST TIME THE CUSTOMIZATION SUBSTATE IS ENTERED, NOT IN
				// START.
				if (inSubState && !isBusy && !Unloading) {
					Initialize();
				}
			// MANAGE SCREEN AFTER INITIALIZATION
			} else if (!Unloading) {
				// MANAGE BACKGROUND STATE
				sprNoticeBG.hidden = !inSubState;
				sprPointsBG.hidden = !inSubState;
				txtHeader.hidden = !inSubState;
				txtPoints.hidden = !inSubState;
				// MANAGE BALLS, SELECT, UNLOCK, TEXT STATE
				for (int i = 0; i < 3; i++) {
					// SLOT I OF PAGE SLIDEINDEX MAPS TO STYLES[SLIDEINDEX * 3 + I]. FOR EXAMPLE,
					// PAGE 2, SLOT 1 GIVES ENTRY 7.
					int index = slideIndex * 3 + i;
					sprBall[i].hidden = !inSubState;
					sprBallBG[i].hidden = !inSubState;
					txtStyle[i].hidden = !inSubState;
					// THE SELECTED MARK SHOWS ONLY ON THE STYLE STORED AS THE CURRENT CHOICE. THE
					// UNLOCK BUTTON SHOWS ONLY ON A LOCKED STYLE, AND THE SELECT BUTTON ONLY ON AN
					// UNLOCKED STYLE THAT IS NOT THE CURRENT CHOICE. ALL OF THEM ARE HIDDEN
					// OUTSIDE THE SUBSTATE.
					sprSelected[i].hidden = PlayerPref.GetString("Style") != styles[index] || !inSubState;
					btnUnlock[i].hidden = Game.GetBool(styles[index] + "Unlocked") || !inSubState;
					btnSelect[i].hidden = !Game.GetBool(styles[index] + "Unlocked") || PlayerPref.GetString("Style") == styles[index] || !inSubState;
					// THE BALL IMAGE IS REFRESHED EVERY FRAME, WHICH IS HOW A PAGE CHANGE MADE IN
					// DOWNHANDLER REACHES THE SCREEN.
					sprBall[i].setSpriteImage(styles[index] + ".png");
				}
				// WHILE EXTRA BALLS ARE NOT AVAILABLE, THE PAGE ARROWS ARE NOT UNHIDDEN AND KEEP
				// THE HIDDEN STATE SET IN INITIALIZE.
				if (Game.ExtraBallsAvailable) {
					btnPrev.hidden = !inSubState;
				}
				btnClose.hidden = !inSubState;
				if (Game.ExtraBallsAvailable) {
					btnNext.hidden = !inSubState;
				}
			}
			// USER INPUT
			if (inSubState && Input.GetKeyDown(KeyCode.Escape)) {
				Game.Manager.FadeToState(TitleStates.Extras);
			}
		}
	}
	// INITIALIZE TEXTURES FOR ON-SCREEN OBJECTS
	virtual public void Initialize() {
		// MARKS THE PAGE AS BEING BUILT. UPDATE SKIPS INITIALIZE WHILE THIS FLAG IS SET.
		isBusy = true;
		// NOTICE BACKGROUND
		sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0, 1);
		// STRETCHED TO FILL THE WHOLE SCREEN.
		sprNoticeBG.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
		sprPointsBG = foregroundUI.addSprite("EpointsBG.png", 0, 0, 1);
		sprPointsBG.centerize();
		sprPointsBG.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.17f), -UIRelative.yPercentFrom(UIyAnchor.TOP, 0.03f), 1);
		sprPointsBG.hidden = true;
		// INITIALIZE TEXT
		txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		txtHeader = txtRoot.addTextInstance("Custom   Ball   Styles", UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.5f), UIRelative.yPercentFrom(UIyAnchor.TOP, 0.08f), 1, 1, Color.yellow, UITextAlignMode.CENTER, UITextVerticalAlignMode.TOP);
		txtHeader.hidden = true;
		txtPoints = txtRoot.addTextInstance(" ", UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.16f), UIRelative.yPercentFrom(UIyAnchor.TOP, 0.1f), 1, 1, Color.white, UITextAlignMode.CENTER, UITextVerticalAlignMode.TOP);
		txtPoints.hidden = true;
		// INITIALIZE BALLS
		for (int i = 0; i < sprBall.Length; i++) {
			sprBallBG[i] = foregroundUI.addSprite("BallBG.png", 0, 0, 1);
			sprBallBG[i].centerize();
			// 0.2F * (I + 1) + 0.1F * I GIVES 0.2, 0.5 AND 0.8 FOR THE THREE SLOTS, SPREADING THEM
			// ACROSS THE SCREEN. THE SAME FORMULA LINES UP EACH SLOT'S LABEL AND BUTTONS.
			sprBallBG[i].positionFromTopLeft(0.5f, 0.2f * (i + 1) + 0.1f * i);
			// EVERY BALL STARTS WITH THE FIRST STYLE'S IMAGE. UPDATE SWAPS IN THE PAGE'S OWN IMAGE
			// ONCE IT RUNS.
			sprBall[i] = foregroundUI.addSprite(styles[0] + ".png", 0, 0, 1);
			sprBall[i].centerize();
			sprBall[i].positionFromTopLeft(0.365f, 0.2f * (i + 1) + 0.1f * i);
			int index = slideIndex * 3 + i;
			txtStyle[i] = txtRoot.addTextInstance(styles[index] + "   Ball", UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.2f * (i + 1) + 0.1f * i), UIRelative.yPercentFrom(UIyAnchor.TOP, 0.58f), 1, 1, Color.white, UITextAlignMode.CENTER, UITextVerticalAlignMode.TOP);
			// SELECT, SELECTED AND UNLOCK SHARE ONE POSITION UNDER EACH BALL. UPDATE'S VISIBILITY
			// RULES DECIDE WHICH OF THEM APPEAR.
			btnSelect[i] = UIButton.create(foregroundUI, "btn_Select_N.png", "btn_Select_N.png", 0, 0, 1);
			btnSelect[i].centerize();
			btnSelect[i].position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.2f * (i + 1) + 0.1f * i), -UIRelative.yPercentFrom(UIyAnchor.TOP, 0.705f), 1);
			// ALL BUTTONS SHARE DOWNHANDLER, WHICH TELLS THEM APART BY REFERENCE.
			btnSelect[i].onTouchDown += new Action<UIButton>(this.DownHandler);
			sprSelected[i] = foregroundUI.addSprite("btn_Selected.png", 0, 0, 1);
			sprSelected[i].centerize();
			sprSelected[i].position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.2f * (i + 1) + 0.1f * i), -UIRelative.yPercentFrom(UIyAnchor.TOP, 0.705f), 1);
			btnUnlock[i] = UIButton.create(foregroundUI, "btn_Unlock_N.png", "btn_Unlock_N.png", 0, 0, 1);
			btnUnlock[i].centerize();
			btnUnlock[i].position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.2f * (i + 1) + 0.1f * i), -UIRelative.yPercentFrom(UIyAnchor.TOP, 0.705f), 1);
			btnUnlock[i].onTouchDown += new Action<UIButton>(this.DownHandler);
		}
		// INITIALIZE BUTTONS
		btnPrev = UIButton.create(foregroundUI, "btn_Prev_N.png", "btn_Prev_N.png", 0, 0, 1);
		btnPrev.centerize();
		btnPrev.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.25f), -UIRelative.yPercentFrom(UIyAnchor.BOTTOM, 0.1f), 1);
		btnPrev.onTouchDown += new Action<UIButton>(this.DownHandler);
		btnPrev.hidden = true;
		btnClose = UIButton.create(foregroundUI, "btn_Close_N.png", "btn_Close_N.png", 0, 0, 1);
		btnClose.centerize();
		btnClose.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.BOTTOM, 0.1f), 1);
		btnClose.onTouchDown += new Action<UIButton>(this.DownHandler);
		btnClose.hidden = true;
		btnNext = UIButton.create(foregroundUI, "btn_Next_N.png", "btn_Next_N.png", 0, 0, 1);
		btnNext.centerize();
		btnNext.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, 0.25f), -UIRelative.yPercentFrom(UIyAnchor.BOTTOM, 0.1f), 1);
		btnNext.onTouchDown += new Action<UIButton>(this.DownHandler);
		btnNext.hidden = true;
		// LOADED
		Initialized = true;
		isBusy = false;
	}
	// CUSTOM BUTTON HANDLER
	virtual public void DownHandler(UIButton target) {
		// EVERY TOUCH FIRST PLAYS A 0.1 SECOND PULSE FROM NORMAL SIZE TO 130 PERCENT AND BACK,
		// PLUS THE BUTTONSELECT SOUND, BEFORE THE BUTTON'S OWN ACTION.
		ani = target.scaleFromTo(0.1f, new Vector3(1, 1, 1), new Vector3(1.3f, 1.3f, 1), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");
		if (target == btnPrev) {
			// PAGES WRAP AROUND. PREV FROM PAGE 0 GOES TO MAXSLIDEINDEX, AND NEXT FROM
			// MAXSLIDEINDEX GOES TO 0.
			slideIndex--;
			if (slideIndex < 0) {
				slideIndex = maxSlideIndex;
			}
		} else if (target == btnClose) {
			// CLOSE RETURNS TO THE START SCREEN WHEN GAME.NOEXTRAS IS SET, AND TO EXTRAS
			// OTHERWISE.
			if (Game.NoExtras) {
				Game.Manager.FadeToState(TitleStates.Start);
			} else {
				Game.Manager.FadeToState(TitleStates.Extras);
			}
		} else if (target == btnNext) {
			slideIndex++;
			if (slideIndex > maxSlideIndex) {
				slideIndex = 0;
			}
		} else if (target == btnUnlock[0]) {
			// THE STYLE IS UNLOCKED ONLY IF GAME.VALIDATESTYLEPURCHASE(1) RETURNS TRUE. OTHERWISE
			// THE PLAYER IS SENT TO THE UPGRADES SCREEN, PRESET TO THE BALL PURCHASE STATE WHEN
			// GAME.NOEXTRAS IS SET. THE SAME BRANCH REPEATS FOR SLOTS 1 AND 2.
			if (Game.ValidateStylePurchase(1)) {
				Game.SetBool(styles[slideIndex * 3 + 0] + "Unlocked", true);
			} else {
				if (Game.NoExtras) {
					Game.UpgradeState = UpgradeStates.PurchaseBalls;
				}
				Game.Manager.FadeToState(TitleStates.Upgrades);
			}
		} else if (target == btnUnlock[1]) {
			if (Game.ValidateStylePurchase(1)) {
				Game.SetBool(styles[slideIndex * 3 + 1] + "Unlocked", true);
			} else {
				if (Game.NoExtras) {
					Game.UpgradeState = UpgradeStates.PurchaseBalls;
				}
				Game.Manager.FadeToState(TitleStates.Upgrades);
			}
		} else if (target == btnUnlock[2]) {
			if (Game.ValidateStylePurchase(1)) {
				Game.SetBool(styles[slideIndex * 3 + 2] + "Unlocked", true);
			} else {
				if (Game.NoExtras) {
					Game.UpgradeState = UpgradeStates.PurchaseBalls;
				}
				Game.Manager.FadeToState(TitleStates.Upgrades);
			}
		} else if (target == btnSelect[0]) {
			// STORING THE NAME MAKES UPDATE MOVE THE SELECTED MARK TO THIS SLOT ON THE NEXT FRAME.
			PlayerPref.SetString("Style", styles[slideIndex * 3 + 0]);
		} else if (target == btnSelect[1]) {
			PlayerPref.SetString("Style", styles[slideIndex * 3 + 1]);
		} else if (target == btnSelect[2]) {
			PlayerPref.SetString("Style", styles[slideIndex * 3 + 2]);
		}
		// LABELS ARE REBUILT ONLY HERE, AFTER ANY TOUCH, SO THEY FOLLOW A PAGE CHANGE. INITIALIZE
		// LABELS ONLY THE STARTING PAGE.
		for (int i = 0; i < 3; i++) {
			int index = slideIndex * 3 + i;
			txtStyle[i].clear();
			txtStyle[i].text = styles[index] + "   Ball";
		}
	}
	virtual public void OnDestroy() {
		// THE ELEMENTS WERE ADDED TO SEPARATE TOOLKIT OBJECTS, SO THEY ARE REMOVED EXPLICITLY
		// HERE.
		Unload();
	}
	// UNLOAD TEXTURES FOR ALL ON-SCREEN OBJECTS
	virtual public void Unload() {
		// THE FLAG MAKES REPEATED CALLS DO NOTHING AND STOPS UPDATE FROM TOUCHING DESTROYED
		// ELEMENTS.
		if (Unloading) {
			return;
		}
		Unloading = true;
		// EACH ELEMENT IS CHECKED FOR NULL BECAUSE UNLOAD CAN RUN BEFORE INITIALIZE HAS BUILT THE
		// PAGE.
		if (sprNoticeBG != null) {
			sprNoticeBG.destroy();
		}
		if (sprUpgradeBG != null) {
			sprUpgradeBG.destroy();
		}
		if (sprPointsBG != null) {
			sprPointsBG.destroy();
			sprPointsBG = null;
		}
		if (btnPrev != null) {
			btnPrev.destroy();
		}
		if (btnClose != null) {
			btnClose.destroy();
		}
		if (btnNext != null) {
			btnNext.destroy();
		}
		if (sprPointsBG != null) {
			sprPointsBG.destroy();
		}
		// THE LOOP BOUND COMES FROM THE TEXT ARRAY SIZED IN START, SO ALL SIX SLOT ARRAYS MUST
		// KEEP THE SAME LENGTH.
		for (int i = 0; i < txtStyle.Length; i++) {
			if (sprBallBG[i] != null) {
				sprBallBG[i].destroy();
			}
			if (sprBall[i] != null) {
				sprBall[i].destroy();
			}
			if (btnSelect[i] != null) {
				btnSelect[i].destroy();
			}
			if (sprSelected[i] != null) {
				sprSelected[i].destroy();
			}
			if (btnUnlock[i] != null) {
				btnUnlock[i].destroy();
			}
			if (txtStyle[i] != null) {
				// A TEXT INSTANCE IS REMOVED BY DESTROYING ITS CLIENT OBJECT, NOT THROUGH A
				// DESTROY CALL OF ITS OWN.
				UnityEngine.Object.Destroy(txtStyle[i].client);
			}
		}
		if (txtHeader != null) {
			UnityEngine.Object.Destroy(txtHeader.client);
		}
		if (txtPoints != null) {
			UnityEngine.Object.Destroy(txtPoints.client);
		}
	}
}
