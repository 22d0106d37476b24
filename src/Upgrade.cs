/*
 * Runs the title menu's upgrade screen. It lists two upgrades, asks for confirmation, and then
 * either spends points through Game or starts a store purchase through Muneris.Manager. Start only
 * finds or creates the three shared toolkits. Initialize builds the widgets lazily, on the first
 * frame the Upgrades sub-state is active. On each later frame Update rewrites the header and body
 * text and every widget's hidden flag from Game.UpgradeState, and DownHandler changes that state
 * when a button is pressed. Unload, called from OnDestroy, destroys the widgets and stops Update
 * from touching them.
 */
using System;
using UnityEngine;

[Serializable]
public class Upgrade : MonoBehaviour
{
	public GameObject background;

	public GameObject foreground;

	public GameObject text;

	private UIToolkit backgroundUI;

	private UIToolkit foregroundUI;

	private UIToolkit textUI;

	private UIAnimation ani;

	private UISprite sprNoticeBG;

	private UISprite sprUpgradeBG;

	private UISprite sprPointsBG;

	private UISprite sprUpgrades;

	private UISprite sprUpgrade300;

	private UISprite sprUpgrade800;

	private UIButton btnUpgrade300;

	private UIButton btnUpgrade800;

	private UIButton btnFreePoints;

	private UIButton btnClose;

	private UIButton btnYes;

	private UIButton btnNo;

	private UIButton btnBack;

	private UIText txtRoot;

	private UITextInstance txtHeader;

	private UITextInstance txtBody;

	private UITextInstance txtPoints;

	private bool inState = false;

	private bool inSubState = false;

	private bool Initialized = false;

	private bool isBusy = false;

	private bool Unloading = false;

	private bool Animating = false;

	private bool ResetAnim = true;

	public virtual void Start()
	{
		// Each toolkit is looked up by tag first, so this screen shares roots that other screens
		// already made; only when none exists is the prefab instantiated under UIParent and its
		// texture loaded.
		GameObject backgroundObject = GameObject.FindWithTag("UIBackgrounds");
		if (backgroundObject == null)
		{
			backgroundObject = (GameObject)Instantiate(background, Vector3.zero, Quaternion.identity);
			backgroundObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit)backgroundObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		backgroundUI = (UIToolkit)backgroundObject.GetComponent(typeof(UIToolkit));
		// Overwriting the public prefab fields with the live roots means these fields hold
		// instances once Start has run.
		background = backgroundObject;
		GameObject foregroundObject = GameObject.FindWithTag("UICommon");
		if (foregroundObject == null)
		{
			foregroundObject = (GameObject)Instantiate(foreground, Vector3.zero, Quaternion.identity);
			foregroundObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit)foregroundObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit)foregroundObject.GetComponent(typeof(UIToolkit));
		foreground = foregroundObject;
		GameObject textObject = GameObject.FindWithTag("UIText");
		if (textObject == null)
		{
			textObject = (GameObject)Instantiate(text, Vector3.zero, Quaternion.identity);
			textObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit)textObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		textUI = (UIToolkit)textObject.GetComponent(typeof(UIToolkit));
		text = textObject;
	}

	public virtual void Update()
	{
		if (backgroundUI == null)
		{
			Debug.Log("Background UI toolkit is not initialized on " + Game.State);
			return;
		}
		if (foregroundUI == null)
		{
			Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
			return;
		}
		// A missing toolkit skips the whole frame, including the Escape check at the end.
		if (textUI == null)
		{
			Debug.Log("Text toolkit is not initialized on " + Game.State);
			return;
		}
		inState = Game.State == States.Title;
		inSubState = inState && Game.TitleState == TitleStates.Upgrades;
		// Widgets are built only on a frame where the sub-state is active, no build is running and
		// no unload has begun. That frame skips the text and visibility pass, which starts on the
		// next frame.
		if (!Initialized)
		{
			if (inSubState && !isBusy && !Unloading)
			{
				Initialize();
			}
		}
		else if (!Unloading)
		{
			// This branch runs only while not unloading, because Unload destroys the widgets it
			// reads; while the sub-state is active, the text is rewritten every frame.
			if (inSubState)
			{
				// The header and body follow Game.UpgradeState. Select, and any state not listed,
				// sets only the header and leaves the body's previous text, which stays hidden in
				// Select.
				if (Game.UpgradeState == UpgradeStates.TimeTrial)
				{
					txtHeader.text = "Global   Challenge   Upgrade";
					txtBody.text = "Great   choice!\nThis   upgrade   will   unlock   Global   Challenge   Mode\nand   3   custom   ball   styles   for   you   to   choose   from!\nTap   yes   to   continue.";
				}
				else if (Game.UpgradeState == UpgradeStates.PurchaseBalls)
				{
					txtHeader.text = "Unlock   Custom   Balls";
					txtBody.text = "Unlock   All   Custom   Balls   For   One   Low   Price!";
				}
				else if (Game.UpgradeState == UpgradeStates.TimeTrialFail)
				{
					txtHeader.text = "Global   Challenge   Upgrade";
					txtBody.text = "You   don't   have   enough   epoints   to   upgrade.\nTap   Yes   to   purchase   Global   Challenge!";
				}
				else if (Game.UpgradeState == UpgradeStates.Ultra)
				{
					txtHeader.text = "Ultimate   Upgrade";
					txtBody.text = "Excellent   choice!\nThis   is   the   Ultimate   upgrade   that   unlocks   everything!\nTap   yes   to   continue!";
				}
				else if (Game.UpgradeState == UpgradeStates.UltraFail)
				{
					txtHeader.text = "Ultimate   Upgrade";
					txtBody.text = "You   don't   have   enough   epoints   to   upgrade.\nTap   Yes   to   purchase   Ultra-Maze!";
				}
				else if (Game.UpgradeState == UpgradeStates.Success)
				{
					txtHeader.text = "Congratulations!";
					txtBody.text = "Upgrade   Successful!\nEnjoy   playing   Ultimaze!";
				}
				else
				{
					txtHeader.text = "Select   an   Upgrade";
				}
				// The points line is read from the stored Epoints preference on every frame; for
				// example, a value of 450 shows "450   EPOINTS".
				txtPoints.text = PlayerPref.GetInt("Epoints") + "   EPOINTS";
			}
			sprNoticeBG.hidden = !inSubState;
			// The panel, points box and upgrade art, like Close, show only in Select. The header
			// shows in every state of the sub-state, and the body shows in every state except
			// Select.
			sprUpgradeBG.hidden = Game.UpgradeState != UpgradeStates.Select || !inSubState;
			sprPointsBG.hidden = Game.UpgradeState != UpgradeStates.Select || !inSubState;
			sprUpgrades.hidden = Game.UpgradeState != UpgradeStates.Select || !inSubState;
			txtHeader.hidden = !inSubState;
			txtBody.hidden = Game.UpgradeState == UpgradeStates.Select || !inSubState;
			txtPoints.hidden = Game.UpgradeState != UpgradeStates.Select || !inSubState;
			// An upgrade button is hidden once its unlock flag is true, and the gray sprite at the
			// same position shows in its place. For example, in Select with TimeTrialUnlocked
			// true, btnUpgrade300 is hidden and sprUpgrade300 is visible.
			btnUpgrade300.hidden = Game.GetBool("TimeTrialUnlocked") || Game.UpgradeState != UpgradeStates.Select || !inSubState;
			btnUpgrade800.hidden = Game.GetBool("World3Unlocked") || Game.UpgradeState != UpgradeStates.Select || !inSubState;
			sprUpgrade300.hidden = !Game.GetBool("TimeTrialUnlocked") || Game.UpgradeState != UpgradeStates.Select || !inSubState;
			sprUpgrade800.hidden = !Game.GetBool("World3Unlocked") || Game.UpgradeState != UpgradeStates.Select || !inSubState;
			// The free points button is hidden when Muneris.Manager.GetOfferCount returns 0.
			btnFreePoints.hidden = Muneris.Manager.GetOfferCount() == 0 || Game.UpgradeState != UpgradeStates.Select || !inSubState;
			btnClose.hidden = Game.UpgradeState != UpgradeStates.Select || !inSubState;
			// Yes and No show in every state except Select and Success, while Back shows only in
			// Success.
			btnYes.hidden = (Game.UpgradeState == UpgradeStates.Select || Game.UpgradeState == UpgradeStates.Success || !inSubState);
			btnNo.hidden = (Game.UpgradeState == UpgradeStates.Select || Game.UpgradeState == UpgradeStates.Success || !inSubState);
			btnBack.hidden = Game.UpgradeState != UpgradeStates.Success || !inSubState;
		}
		// While the sub-state is active, Escape fades back to the Extras sub-state, whether or not
		// the widgets exist yet.
		if (inSubState && Input.GetKeyDown(KeyCode.Escape))
		{
			Game.Manager.FadeToState(TitleStates.Extras);
		}
	}

	public virtual void Initialize()
	{
		isBusy = true;
		// Every widget but Yes and No starts hidden, and Update sets the real visibility each
		// frame. Layout uses screen percentages, with y negated for sprite positions but passed
		// unnegated to addTextInstance.
		sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0, 1);
		sprNoticeBG.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
		sprUpgradeBG = foregroundUI.addSprite("UpgradesBG.png", 0, 0, 1);
		sprUpgradeBG.centerize();
		sprUpgradeBG.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.5f), (0f - UIRelative.yPercentFrom(UIyAnchor.TOP, 0.5f)), 1f);
		sprUpgradeBG.hidden = true;
		sprPointsBG = foregroundUI.addSprite("EpointsBG.png", 0, 0, 1);
		sprPointsBG.centerize();
		sprPointsBG.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.17f), (0f - UIRelative.yPercentFrom(UIyAnchor.TOP, 0.03f)), 1f);
		sprPointsBG.hidden = true;
		sprUpgrades = foregroundUI.addSprite("Upgrades.png", 0, 0, 1);
		sprUpgrades.centerize();
		sprUpgrades.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.5f), (0f - UIRelative.yPercentFrom(UIyAnchor.TOP, 0.48f)), 1f);
		sprUpgrades.hidden = true;
		sprUpgrade300 = foregroundUI.addSprite("btn_UpgradeBig_N.png", 0, 0, 1);
		sprUpgrade300.centerize();
		// The gray copies use the upgrade buttons' image and positions and show in their place
		// once an upgrade is unlocked.
		sprUpgrade300.color = Color.gray;
		sprUpgrade300.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.25f), (0f - UIRelative.yPercentFrom(UIyAnchor.BOTTOM, 0.3f)), 1f);
		sprUpgrade300.hidden = true;
		sprUpgrade800 = foregroundUI.addSprite("btn_UpgradeBig_N.png", 0, 0, 1);
		sprUpgrade800.centerize();
		sprUpgrade800.color = Color.gray;
		sprUpgrade800.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.75f), (0f - UIRelative.yPercentFrom(UIyAnchor.BOTTOM, 0.3f)), 1f);
		sprUpgrade800.hidden = true;
		// All three text lines share one font on the text toolkit; the body and points lines start
		// as a single space and are filled in by Update.
		txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		txtHeader = txtRoot.addTextInstance("Upgrades", UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.5f), UIRelative.yPercentFrom(UIyAnchor.TOP, 0.05f), 1f, 1, Color.yellow, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtHeader.hidden = true;
		txtBody = txtRoot.addTextInstance(" ", UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.5f), UIRelative.yPercentFrom(UIyAnchor.TOP, 0.5f), 1f, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtBody.hidden = true;
		txtPoints = txtRoot.addTextInstance(" ", UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.16f), UIRelative.yPercentFrom(UIyAnchor.TOP, (UI.GetScreenWidth() >= 800) ? 0.05f : 0.05f), 1f, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtPoints.hidden = true;
		btnUpgrade300 = UIButton.create(foregroundUI, "btn_UpgradeBig_N.png", "btn_UpgradeBig_N.png", 0, 0, 1);
		btnUpgrade300.centerize();
		btnUpgrade300.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.25f), (0f - UIRelative.yPercentFrom(UIyAnchor.BOTTOM, 0.3f)), 1f);
		btnUpgrade300.onTouchDown += DownHandler;
		btnUpgrade300.hidden = true;
		btnUpgrade800 = UIButton.create(foregroundUI, "btn_UpgradeBig_N.png", "btn_UpgradeBig_N.png", 0, 0, 1);
		btnUpgrade800.centerize();
		btnUpgrade800.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.75f), (0f - UIRelative.yPercentFrom(UIyAnchor.BOTTOM, 0.3f)), 1f);
		btnUpgrade800.onTouchDown += DownHandler;
		btnUpgrade800.hidden = true;
		btnClose = UIButton.create(foregroundUI, "btn_Close_N.png", "btn_Close_N.png", 0, 0, 1);
		btnClose.centerize();
		btnClose.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, 0.25f), (0f - UIRelative.yPercentFrom(UIyAnchor.BOTTOM, 0.1f)), 1f);
		btnClose.onTouchDown += DownHandler;
		btnClose.hidden = true;
		btnFreePoints = UIButton.create(foregroundUI, "btn_FreePoints.png", "btn_FreePoints.png", 0, 0, 1);
		btnFreePoints.centerize();
		btnFreePoints.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.25f), (0f - UIRelative.yPercentFrom(UIyAnchor.BOTTOM, 0.1f)), 1f);
		btnFreePoints.onTouchDown += DownHandler;
		btnFreePoints.hidden = true;
		btnYes = UIButton.create(foregroundUI, "btn_Yes_N.png", "btn_Yes_N.png", 0, 0, 1);
		// Yes and No are placed from the bottom corners and are not hidden here; Update assigns
		// their hidden flag on every frame after this one.
		btnYes.positionFromBottomLeft(0.05f, 0.25f);
		btnYes.centerize();
		btnYes.onTouchDown += DownHandler;
		btnNo = UIButton.create(foregroundUI, "btn_No_N.png", "btn_No_N.png", 0, 0, 1);
		btnNo.positionFromBottomRight(0.05f, 0.25f);
		btnNo.centerize();
		btnNo.onTouchDown += DownHandler;
		btnBack = UIButton.create(foregroundUI, "btn_Back_N.png", "btn_Back_N.png", 0, 0, 1);
		btnBack.centerize();
		btnBack.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.5f), (0f - UIRelative.yPercentFrom(UIyAnchor.BOTTOM, 0.1f)), 1f);
		btnBack.onTouchDown += DownHandler;
		btnBack.hidden = true;
		Initialized = true;
		isBusy = false;
	}

	public virtual void DownHandler(UIButton objUIButton)
	{
		// Every press plays a 0.1 second scale pulse from 1 to 1.3 and back, plus the select
		// sound. The handler then branches on which button fired, and since each branch returns,
		// one press performs one action.
		ani = objUIButton.scaleFromTo(0.1f, new Vector3(1f, 1f, 1f), new Vector3(1.3f, 1.3f, 1f), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");
		UIButton uIButton = objUIButton;
		if (uIButton == btnFreePoints)
		{
			Debug.Log("Calling PluginsController.showOffers");
			// Free points opens the offers view and leaves the upgrade state unchanged.
			PluginsController.showOffers();
			return;
		}
		if (uIButton == btnUpgrade300)
		{
			// The old header and body are cleared before the state change, so the next Update
			// writes the new state's strings.
			txtHeader.clear();
			txtBody.clear();
			Game.UpgradeState = UpgradeStates.TimeTrial;
			return;
		}
		if (uIButton == btnUpgrade800)
		{
			txtHeader.clear();
			txtBody.clear();
			Game.UpgradeState = UpgradeStates.Ultra;
			return;
		}
		if (uIButton == btnClose)
		{
			Game.Manager.FadeToState(TitleStates.Extras);
			return;
		}
		if (uIButton == btnYes)
		{
			txtHeader.clear();
			txtBody.clear();
			// What Yes does depends on the current state. PurchaseBalls and the two failure states
			// start a store purchase with a new PurchaseImpl and leave the state unchanged here.
			// In any state not listed, the press only clears the text.
			if (Game.UpgradeState == UpgradeStates.PurchaseBalls)
			{
				Muneris.Manager.PurchaseItem("com.pelmevel.ultimaze.sku.custom_balls", new PurchaseImpl());
			}
			else if (Game.UpgradeState == UpgradeStates.TimeTrial)
			{
				// In TimeTrial, a true result from ValidatePurchase(300) calls
				// Game.UnlockUpgrades(2) and moves to Success, while false moves to TimeTrialFail,
				// whose Yes then starts that state's item purchase.
				if (Game.ValidatePurchase(300))
				{
					Game.UnlockUpgrades(2);
					Game.UpgradeState = UpgradeStates.Success;
				}
				else
				{
					Game.UpgradeState = UpgradeStates.TimeTrialFail;
				}
			}
			else if (Game.UpgradeState == UpgradeStates.TimeTrialFail)
			{
				Muneris.Manager.PurchaseItem("com.pelmevel.ultimaze.sku.300_ePoints", new PurchaseImpl());
			}
			else if (Game.UpgradeState == UpgradeStates.Ultra)
			{
				// Ultra follows the same pattern with 800 and Game.UnlockUpgrades(3), falling back
				// to UltraFail.
				if (Game.ValidatePurchase(800))
				{
					Game.UnlockUpgrades(3);
					Game.UpgradeState = UpgradeStates.Success;
				}
				else
				{
					Game.UpgradeState = UpgradeStates.UltraFail;
				}
			}
			else if (Game.UpgradeState == UpgradeStates.UltraFail)
			{
				Muneris.Manager.PurchaseItem("com.pelmevel.ultimaze.sku.800_ePoints", new PurchaseImpl());
			}
			return;
		}
		if (uIButton == btnNo)
		{
			txtHeader.clear();
			txtBody.clear();
			// No and Back act the same way: with Game.NoExtras set they fade to Customization,
			// otherwise they return to Select.
			if (Game.NoExtras)
			{
				Game.Manager.FadeToState(TitleStates.Customization);
			}
			else
			{
				Game.UpgradeState = UpgradeStates.Select;
			}
			return;
		}
		if (uIButton == btnBack)
		{
			txtHeader.clear();
			txtBody.clear();
			if (Game.NoExtras)
			{
				Game.Manager.FadeToState(TitleStates.Customization);
			}
			else
			{
				Game.UpgradeState = UpgradeStates.Select;
			}
		}
	}

	public virtual void OnDestroy()
	{
		Unload();
	}

	public virtual void Unload()
	{
		// The Unloading flag makes Unload run only once, and it also blocks Initialize and the
		// Update pass, so widgets are not rebuilt or read after they are destroyed.
		if (!Unloading)
		{
			Unloading = true;
			if (sprNoticeBG != null)
			{
				sprNoticeBG.destroy();
			}
			if (sprUpgradeBG != null)
			{
				sprUpgradeBG.destroy();
			}
			if (sprPointsBG != null)
			{
				sprPointsBG.destroy();
			}
			if (sprUpgrades != null)
			{
				sprUpgrades.destroy();
			}
			if (txtHeader != null)
			{
				// Text lines are removed by destroying their client objects with Object.Destroy,
				// while sprites and buttons use their own destroy calls.
				UnityEngine.Object.Destroy(txtHeader.client);
			}
			if (txtBody != null)
			{
				UnityEngine.Object.Destroy(txtBody.client);
			}
			if (txtPoints != null)
			{
				UnityEngine.Object.Destroy(txtPoints.client);
			}
			if (sprUpgrade300 != null)
			{
				sprUpgrade300.destroy();
			}
			if (sprUpgrade800 != null)
			{
				sprUpgrade800.destroy();
			}
			if (btnUpgrade300 != null)
			{
				btnUpgrade300.destroy();
			}
			if (btnUpgrade800 != null)
			{
				btnUpgrade800.destroy();
			}
			if (btnFreePoints != null)
			{
				btnFreePoints.destroy();
			}
			if (btnClose != null)
			{
				btnClose.destroy();
			}
			if (btnYes != null)
			{
				btnYes.destroy();
			}
			if (btnNo != null)
			{
				btnNo.destroy();
			}
			if (btnBack != null)
			{
				btnBack.destroy();
			}
		}
	}
}
