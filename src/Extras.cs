using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class Extras : MonoBehaviour
{
	public GameObject foreground;

	private UIToolkit foregroundUI;

	private UIAnimation ani;

	private IPositionablePositioningExtensions uiPos;

	private UIObjectAnimationExtensions uiAni;

	private UIButton btnUpgrade;

	private UIButton btnLeaderboard;

	private UIButton btnCustomization;

	private UIButton btnMore;

	private UIButton btnBack;

	private bool inState;

	private bool inSubState;

	private bool Initialized;

	private bool isBusy;

	private bool Unloading;

	private bool Animating;

	private bool ResetAnim;

	public Extras()
	{
		ResetAnim = true;
	}

	public virtual void Start()
	{
		// The UICommon toolkit is shared; a new one is made from the foreground prefab and
		// parented under UIParent only when none is found by tag.
		GameObject gameObject = GameObject.FindWithTag("UICommon");
		if (gameObject == null)
		{
			gameObject = (GameObject)UnityEngine.Object.Instantiate(foreground, Vector3.zero, Quaternion.identity);
			gameObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UISpriteManager)(UIToolkit)gameObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit)gameObject.GetComponent(typeof(UIToolkit));
		// foreground now refers to the scene object in use rather than the prefab.
		foreground = gameObject;
	}

	public virtual void Update()
	{
		Extras extras = this;
		// Update does nothing until Start has found or made the toolkit, since buttons cannot be
		// built without it.
		if (foregroundUI == null)
		{
			Debug.Log(RuntimeServices.op_Addition("Foreground UI toolkit is not initialized on ", Game.State));
			return;
		}
		inState = Game.State == States.Title;
		Extras extras2 = this;
		bool flag = inState;
		if (flag)
		{
			flag = Game.TitleState == TitleStates.Extras;
		}
		extras2.inSubState = flag;
		if (Initialized)
		{
			if (!Unloading)
			{
				// ResetAnim is true from construction and again after LoadMain, so the slide-in
				// plays once each time the extras substate is entered; LoadMenu clears it.
				if (inSubState && ResetAnim)
				{
					extras.LoadMenu();
				}
				if (!Game.NoExtras)
				{
					UITouchableSprite obj = btnUpgrade;
					int num = (!inSubState) ? 1 : 0;
					((UITouchableSprite)obj).hidden = (byte)num != 0;
				}
				// Leaderboard is only shown when GameCenterEnabled is set; otherwise it keeps the
				// hidden state it was created with.
				if (Game.GameCenterEnabled)
				{
					UITouchableSprite obj2 = btnLeaderboard;
					int num2 = (!inSubState) ? 1 : 0;
					((UITouchableSprite)obj2).hidden = (byte)num2 != 0;
				}
				UITouchableSprite obj3 = btnCustomization;
				int num3 = (!inSubState) ? 1 : 0;
				((UITouchableSprite)obj3).hidden = (byte)num3 != 0;
				UITouchableSprite obj4 = btnMore;
				int num4 = (!inSubState) ? 1 : 0;
				((UITouchableSprite)obj4).hidden = (byte)num4 != 0;
				// This check runs after btnMore's visibility is set from inSubState, so when more
				// apps are disabled it wins and keeps the button hidden every frame.
				if (!Muneris.Manager.IsMoreAppsEnabled())
				{
					((UITouchableSprite)btnMore).hidden = true;
				}
				UITouchableSprite obj5 = btnBack;
				int num5 = (!inSubState) ? 1 : 0;
				((UITouchableSprite)obj5).hidden = (byte)num5 != 0;
			}
		}
		else if (inSubState && !isBusy)
		{
			Initialize();
		}
		// Escape is handled even before Initialize, but GoBack reads button positions and so needs
		// them built first.
		if (inSubState && Input.GetKeyDown(KeyCode.Escape))
		{
			extras.GoBack();
		}
	}

	public virtual void Initialize()
	{
		isBusy = true;
		// Each button starts hidden and parked off to the right at -0.2; Update decides visibility
		// after this.
		btnUpgrade = UIButton.create(foregroundUI, "btn_Upgrade_N.png", "btn_Upgrade_N.png", 0, 0, 1);
		((UITouchableSprite)btnUpgrade).centerize();
		((UITouchableSprite)btnUpgrade).position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.2f), 1);
		btnUpgrade.onTouchDown += DownHandler;
		((UITouchableSprite)btnUpgrade).hidden = true;
		btnLeaderboard = UIButton.create(foregroundUI, "btn_Leaderboard_N.png", "btn_Leaderboard_N.png", 0, 0, 1);
		((UITouchableSprite)btnLeaderboard).centerize();
		((UITouchableSprite)btnLeaderboard).position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1);
		btnLeaderboard.onTouchDown += DownHandler;
		((UITouchableSprite)btnLeaderboard).hidden = true;
		btnCustomization = UIButton.create(foregroundUI, "btn_Customization_N.png", "btn_Customization_N.png", 0, 0, 1);
		((UITouchableSprite)btnCustomization).centerize();
		((UITouchableSprite)btnCustomization).position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1);
		btnCustomization.onTouchDown += DownHandler;
		((UITouchableSprite)btnCustomization).hidden = true;
		btnMore = UIButton.create(foregroundUI, "btn_More_N.png", "btn_More_N.png", 0, 0, 1);
		((UITouchableSprite)btnMore).centerize();
		((UITouchableSprite)btnMore).position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.8f), 1);
		btnMore.onTouchDown += DownHandler;
		((UITouchableSprite)btnMore).hidden = true;
		btnBack = UIButton.create(foregroundUI, "btn_BackRound_N.png", "btn_BackRound_N.png", 0, 0, 1);
		((UITouchableSprite)btnBack).centerize();
		((UITouchableSprite)btnBack).position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.15f), 0f - UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.15f), 1);
		btnBack.onTouchDown += DownHandler;
		((UITouchableSprite)btnBack).hidden = true;
		Initialized = true;
		isBusy = false;
	}

	public virtual void DownHandler(UIButton objUIButton)
	{
		Extras extras = this;
		// A 0.05 s scale up to 1.3 with autoreverse gives a quick pulse back to normal size on
		// every press, including Back.
		ani = objUIButton.scaleFromTo(0.05f, new Vector3(1f, 1f, 1f), new Vector3(1.3f, 1.3f, 1f), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");
		UIButton uIButton = objUIButton;
		if (!RuntimeServices.EqualityOperator(uIButton, btnUpgrade))
		{
			if (!RuntimeServices.EqualityOperator(uIButton, btnLeaderboard))
			{
				if (!RuntimeServices.EqualityOperator(uIButton, btnCustomization))
				{
					if (!RuntimeServices.EqualityOperator(uIButton, btnMore))
					{
						if (!RuntimeServices.EqualityOperator(uIButton, btnBack))
						{
							return;
						}
						extras.GoBack();
						return;
					}
					Muneris.Manager.ShowMoreApps(null);
					return;
				}
				Game.Manager.FadeToState(TitleStates.Customization);
				return;
			}
			// Leaderboard opens GameCenter on iOS and the OpenFeint dashboard on Android; on any
			// other platform the press only pulses and plays the sound.
			RuntimePlatform platform = Application.platform;
			RuntimePlatform runtimePlatform = platform;
			if (runtimePlatform == RuntimePlatform.IPhonePlayer)
			{
				GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
			}
			else if (runtimePlatform == RuntimePlatform.Android)
			{
				OpenFeintFacade.getInstance().OpenDashboard(null);
			}
		}
		else
		{
			Game.Manager.FadeToState(TitleStates.Upgrades);
		}
	}

	private void LoadMenu()
	{
		// Animating is raised by the first tween's onstart and lowered by the last tween's
		// oncomplete, so a second call during the 0.75 s slide-in (0.45 s last delay plus 0.3 s
		// time) is ignored.
		if (Animating)
		{
			return;
		}
		GameObject gameObject = this.gameObject;
		// Each button tweens from its current position to an x 0.2 from the right edge, a positive
		// offset, while Initialize parks them at -0.2, so the buttons slide in from that side.
		Boo.Lang.Hash hash = new Boo.Lang.Hash();
		((Hashtable)hash).Add("from", ((UITouchableSprite)btnUpgrade).position);
		((Hashtable)hash).Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.2f), 1f));
		((Hashtable)hash).Add("onstart", "cbAnimState");
		((Hashtable)hash).Add("onstartparams", true);
		((Hashtable)hash).Add("onupdate", "cbUpgrade");
		((Hashtable)hash).Add("time", 0.3f);
		((Hashtable)hash).Add("easetype", "spring");
		((Hashtable)hash).Add("delay", 0);
		iTween.ValueTo(gameObject, (Hashtable)hash);
		GameObject gameObject2 = this.gameObject;
		Boo.Lang.Hash hash2 = new Boo.Lang.Hash();
		((Hashtable)hash2).Add("from", ((UITouchableSprite)btnLeaderboard).position);
		((Hashtable)hash2).Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1f));
		((Hashtable)hash2).Add("onupdate", "cbLeaderboard");
		((Hashtable)hash2).Add("time", 0.3f);
		((Hashtable)hash2).Add("easetype", "spring");
		((Hashtable)hash2).Add("delay", 0.15f);
		iTween.ValueTo(gameObject2, (Hashtable)hash2);
		GameObject gameObject3 = this.gameObject;
		Boo.Lang.Hash hash3 = new Boo.Lang.Hash();
		((Hashtable)hash3).Add("from", ((UITouchableSprite)btnCustomization).position);
		((Hashtable)hash3).Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1f));
		((Hashtable)hash3).Add("onupdate", "cbCustomize");
		((Hashtable)hash3).Add("time", 0.3f);
		((Hashtable)hash3).Add("easetype", "spring");
		((Hashtable)hash3).Add("delay", 0.3f);
		iTween.ValueTo(gameObject3, (Hashtable)hash3);
		GameObject gameObject4 = this.gameObject;
		Boo.Lang.Hash hash4 = new Boo.Lang.Hash();
		((Hashtable)hash4).Add("from", ((UITouchableSprite)btnMore).position);
		((Hashtable)hash4).Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.8f), 1f));
		((Hashtable)hash4).Add("oncomplete", "cbAnimState");
		((Hashtable)hash4).Add("oncompleteparams", false);
		((Hashtable)hash4).Add("onupdate", "cbMore");
		((Hashtable)hash4).Add("time", 0.3f);
		((Hashtable)hash4).Add("easetype", "spring");
		((Hashtable)hash4).Add("delay", 0.45f);
		iTween.ValueTo(gameObject4, (Hashtable)hash4);
		ResetAnim = false;
	}

	private void GoBack()
	{
		// Ignored while a slide is running, so Escape or Back pressed mid-animation does nothing
		// instead of starting a second set of tweens.
		if (Animating)
		{
			return;
		}
		GameObject gameObject = this.gameObject;
		// The back button has no tween here or in LoadMenu; it stays at its fixed corner and only
		// its hidden flag changes.
		Boo.Lang.Hash hash = new Boo.Lang.Hash();
		((Hashtable)hash).Add("from", ((UITouchableSprite)btnUpgrade).position);
		((Hashtable)hash).Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.2f), 1f));
		((Hashtable)hash).Add("onstart", "cbAnimState");
		((Hashtable)hash).Add("onstartparams", true);
		((Hashtable)hash).Add("onupdate", "cbUpgrade");
		((Hashtable)hash).Add("time", 0.3f);
		((Hashtable)hash).Add("easetype", "easeInBack");
		((Hashtable)hash).Add("delay", 0);
		iTween.ValueTo(gameObject, (Hashtable)hash);
		GameObject gameObject2 = this.gameObject;
		Boo.Lang.Hash hash2 = new Boo.Lang.Hash();
		((Hashtable)hash2).Add("from", ((UITouchableSprite)btnLeaderboard).position);
		((Hashtable)hash2).Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1f));
		((Hashtable)hash2).Add("onupdate", "cbLeaderboard");
		((Hashtable)hash2).Add("time", 0.3f);
		((Hashtable)hash2).Add("easetype", "easeInBack");
		((Hashtable)hash2).Add("delay", 0);
		iTween.ValueTo(gameObject2, (Hashtable)hash2);
		GameObject gameObject3 = this.gameObject;
		Boo.Lang.Hash hash3 = new Boo.Lang.Hash();
		((Hashtable)hash3).Add("from", ((UITouchableSprite)btnCustomization).position);
		((Hashtable)hash3).Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1f));
		((Hashtable)hash3).Add("onupdate", "cbCustomize");
		((Hashtable)hash3).Add("time", 0.3f);
		((Hashtable)hash3).Add("easetype", "easeInBack");
		((Hashtable)hash3).Add("delay", 0);
		iTween.ValueTo(gameObject3, (Hashtable)hash3);
		GameObject gameObject4 = this.gameObject;
		Boo.Lang.Hash hash4 = new Boo.Lang.Hash();
		((Hashtable)hash4).Add("from", ((UITouchableSprite)btnMore).position);
		((Hashtable)hash4).Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.8f), 1f));
		((Hashtable)hash4).Add("oncomplete", "LoadMain");
		((Hashtable)hash4).Add("onupdate", "cbMore");
		((Hashtable)hash4).Add("time", 0.3f);
		((Hashtable)hash4).Add("easetype", "easeInBack");
		((Hashtable)hash4).Add("delay", 0);
		iTween.ValueTo(gameObject4, (Hashtable)hash4);
	}

	private void LoadMain()
	{
		// Animating is cleared here because the slide-out never calls cbAnimState(false).
		Animating = false;
		Game.TitleState = TitleStates.Start;
		ResetAnim = true;
	}

	private void cbAnimState(bool bVal)
	{
		Animating = bVal;
	}

	private void cbUpgrade(Vector3 vPos)
	{
		((UITouchableSprite)btnUpgrade).position = vPos;
	}

	private void cbLeaderboard(Vector3 vPos)
	{
		((UITouchableSprite)btnLeaderboard).position = vPos;
	}

	private void cbCustomize(Vector3 vPos)
	{
		((UITouchableSprite)btnCustomization).position = vPos;
	}

	private void cbMore(Vector3 vPos)
	{
		((UITouchableSprite)btnMore).position = vPos;
	}

	public virtual void OnDestroy()
	{
		Unload();
	}

	public virtual void Unload()
	{
		// Guarded so OnDestroy and an explicit Unload call destroy the buttons only once; once
		// set, Update also stops touching the buttons.
		if (Unloading)
		{
			return;
		}
		Unloading = true;
		// Buttons may be null if the extras substate was never entered, so each is checked before
		// destroy.
		if (!RuntimeServices.EqualityOperator(btnUpgrade, null))
		{
			((UISprite)btnUpgrade).destroy();
		}
		if (!RuntimeServices.EqualityOperator(btnLeaderboard, null))
		{
			((UISprite)btnLeaderboard).destroy();
		}
		if (!RuntimeServices.EqualityOperator(btnCustomization, null))
		{
			((UISprite)btnCustomization).destroy();
		}
		if (!RuntimeServices.EqualityOperator(btnMore, null))
		{
			((UISprite)btnMore).destroy();
		}
		if (!RuntimeServices.EqualityOperator(btnBack, null))
		{
			((UISprite)btnBack).destroy();
		}
	}

	public virtual void Main()
	{
	}
}
