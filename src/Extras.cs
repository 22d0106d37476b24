/*
 * Runs the Extras submenu of the title screen: five buttons on a shared UI toolkit, shown only
 * while the game is in the Title state with the Extras title substate. Start finds or creates the
 * shared toolkit. Update builds the buttons on the first frame the substate is active, then each
 * frame slides them in once and syncs their visibility. Four buttons are tweened between a parked
 * x offset and a shown one through callbacks looked up by name, with Animating blocking
 * overlapping slides. Leaving, by the back button or Escape, slides them out and then switches the
 * title substate to Start.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class Extras : MonoBehaviour
{
	/// <summary>
	/// Prefab used only when no object tagged UICommon exists; Start then overwrites this field
	/// with the shared object it found or created.
	/// </summary>
	public GameObject foreground;

	private UIToolkit foregroundUI;

	/// <summary>
	/// Holds the latest press pulse; each press replaces it.
	/// </summary>
	private UIAnimation ani;

	private IPositionablePositioningExtensions uiPos;

	private UIObjectAnimationExtensions uiAni;

	private UIButton btnUpgrade;

	private UIButton btnLeaderboard;

	private UIButton btnCustomization;

	private UIButton btnMore;

	private UIButton btnBack;

	/// <summary>
	/// Recomputed at the top of every Update from the global game state, so these two are never
	/// stale for more than a frame.
	/// </summary>
	private bool inState;

	private bool inSubState;

	/// <summary>
	/// Set at the end of Initialize; until then no button exists and Update only watches for the
	/// Extras substate.
	/// </summary>
	private bool Initialized;

	private bool isBusy;

	/// <summary>
	/// Once set by Unload, Update stops touching the destroyed buttons and Unload will not run
	/// again.
	/// </summary>
	private bool Unloading;

	/// <summary>
	/// True from the start of the first slide tween until the last one completes; LoadMenu and
	/// GoBack return early while it is set.
	/// </summary>
	private bool Animating;

	/// <summary>
	/// Starts true so the first entry into Extras plays the slide-in; cleared by LoadMenu and set
	/// again by LoadMain after leaving.
	/// </summary>
	private bool ResetAnim;

	public Extras()
	{
		ResetAnim = true;
	}

	public virtual void Start()
	{
		GameObject uiCommon = GameObject.FindWithTag("UICommon");
		if (uiCommon == null)
		{
			// No shared toolkit yet, so create it under the UIParent object and load its texture
			// before any sprite is made from it.
			uiCommon = (GameObject)UnityEngine.Object.Instantiate(foreground, Vector3.zero, Quaternion.identity);
			uiCommon.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit)uiCommon.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit)uiCommon.GetComponent(typeof(UIToolkit));
		foreground = uiCommon;
	}

	public virtual void Update()
	{
		// Returns before any state check, so nothing is built or shown until Start has found a
		// toolkit.
		if (foregroundUI == null)
		{
			Debug.Log(RuntimeServices.op_Addition("Foreground UI toolkit is not initialized on ", Game.State));
			return;
		}
		inState = Game.State == States.Title;
		inSubState = inState && Game.TitleState == TitleStates.Extras;
		if (Initialized)
		{
			if (!Unloading)
			{
				// Runs once per visit, since LoadMenu clears ResetAnim and only LoadMain sets it
				// back.
				if (inSubState && ResetAnim)
				{
					LoadMenu();
				}
				// When NoExtras is set the upgrade button is never unhidden and keeps the hidden
				// flag from Initialize; the leaderboard button is treated the same way when
				// GameCenterEnabled is false.
				if (!Game.NoExtras)
				{
					btnUpgrade.hidden = !inSubState;
				}
				if (Game.GameCenterEnabled)
				{
					btnLeaderboard.hidden = !inSubState;
				}
				btnCustomization.hidden = !inSubState;
				btnMore.hidden = !inSubState;
				// Must come after the line above, so a disabled more-apps feature overrides the
				// visibility just assigned.
				if (!Muneris.Manager.IsMoreAppsEnabled())
				{
					((UITouchableSprite)btnMore).hidden = true;
				}
				btnBack.hidden = !inSubState;
			}
		}
		else if (inSubState && !isBusy)
		{
			Initialize();
		}
		// Escape works even before the buttons exist; GoBack then reads their positions, so it
		// relies on Initialize having run in an earlier frame.
		if (inSubState && Input.GetKeyDown(KeyCode.Escape))
		{
			GoBack();
		}
	}

	public virtual void Initialize()
	{
		isBusy = true;
		// Each button is parked at -0.2 of the width from the right edge; LoadMenu moves it to
		// +0.2. Rows sit at 0.2, 0.4, 0.6 and 0.8 of the height from the top, and all share
		// DownHandler.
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
		// Buttons start hidden; the next Update unhides them for the active substate.
		Initialized = true;
		isBusy = false;
	}

	public virtual void DownHandler(UIButton objUIButton)
	{
		// Scales from 1 to 1.3 over 0.05 seconds and autoreverses back, giving a short pulse on
		// every press.
		ani = objUIButton.scaleFromTo(0.05f, new Vector3(1f, 1f, 1f), new Vector3(1.3f, 1.3f, 1f), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");
		// Dispatches by reference against the stored buttons; a button not among the five only
		// gets the pulse and the sound.
		if (objUIButton != btnUpgrade)
		{
			if (objUIButton != btnLeaderboard)
			{
				if (objUIButton != btnCustomization)
				{
					if (objUIButton != btnMore)
					{
						if (objUIButton != btnBack)
						{
							return;
						}
						GoBack();
						return;
					}
					Muneris.Manager.ShowMoreApps(null);
					return;
				}
				Game.Manager.FadeToState(TitleStates.Customization);
				return;
			}
			// The leaderboard opens a platform dashboard on iPhone and Android only; on any other
			// platform the press does nothing further.
			RuntimePlatform platform = Application.platform;
			if (platform == RuntimePlatform.IPhonePlayer)
			{
				GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
			}
			else if (platform == RuntimePlatform.Android)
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
		// A second call while tweens run would start competing tweens on the same positions.
		if (Animating)
		{
			return;
		}
		// Each tween interpolates a Vector3 and reports it to an onupdate method named as a
		// string, so renaming those methods silently stops the movement.
		Boo.Lang.Hash upgradeTween = new Boo.Lang.Hash();
		upgradeTween.Add("from", btnUpgrade.position);
		upgradeTween.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.2f), 1f));
		upgradeTween.Add("onstart", "cbAnimState");
		upgradeTween.Add("onstartparams", true);
		upgradeTween.Add("onupdate", "cbUpgrade");
		upgradeTween.Add("time", 0.3f);
		upgradeTween.Add("easetype", "spring");
		// Delays of 0, 0.15, 0.3 and 0.45 seconds with 0.3-second tweens stagger the buttons; the
		// last one finishes at 0.45 + 0.3 = 0.75 seconds, when its oncomplete clears Animating.
		upgradeTween.Add("delay", 0);
		iTween.ValueTo(gameObject, upgradeTween);
		Boo.Lang.Hash leaderboardTween = new Boo.Lang.Hash();
		leaderboardTween.Add("from", btnLeaderboard.position);
		leaderboardTween.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1f));
		leaderboardTween.Add("onupdate", "cbLeaderboard");
		leaderboardTween.Add("time", 0.3f);
		leaderboardTween.Add("easetype", "spring");
		leaderboardTween.Add("delay", 0.15f);
		iTween.ValueTo(gameObject, leaderboardTween);
		Boo.Lang.Hash customizationTween = new Boo.Lang.Hash();
		customizationTween.Add("from", btnCustomization.position);
		customizationTween.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1f));
		customizationTween.Add("onupdate", "cbCustomize");
		customizationTween.Add("time", 0.3f);
		customizationTween.Add("easetype", "spring");
		customizationTween.Add("delay", 0.3f);
		iTween.ValueTo(gameObject, customizationTween);
		Boo.Lang.Hash moreTween = new Boo.Lang.Hash();
		moreTween.Add("from", btnMore.position);
		moreTween.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.8f), 1f));
		// Only the last-starting tween clears the flag, so Animating stays true until the whole
		// cascade has ended.
		moreTween.Add("oncomplete", "cbAnimState");
		moreTween.Add("oncompleteparams", false);
		moreTween.Add("onupdate", "cbMore");
		moreTween.Add("time", 0.3f);
		moreTween.Add("easetype", "spring");
		moreTween.Add("delay", 0.45f);
		iTween.ValueTo(gameObject, moreTween);
		// Cleared even though the tweens have only just started; Animating is what guards against
		// a repeat while they run.
		ResetAnim = false;
	}

	private void GoBack()
	{
		if (Animating)
		{
			return;
		}
		// All four slide back at once with easeInBack and no delay; the upgrade tween's onstart
		// raises Animating as in LoadMenu.
		Boo.Lang.Hash upgradeTween = new Boo.Lang.Hash();
		upgradeTween.Add("from", btnUpgrade.position);
		upgradeTween.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.2f), 1f));
		upgradeTween.Add("onstart", "cbAnimState");
		upgradeTween.Add("onstartparams", true);
		upgradeTween.Add("onupdate", "cbUpgrade");
		upgradeTween.Add("time", 0.3f);
		upgradeTween.Add("easetype", "easeInBack");
		upgradeTween.Add("delay", 0);
		iTween.ValueTo(gameObject, upgradeTween);
		Boo.Lang.Hash leaderboardTween = new Boo.Lang.Hash();
		leaderboardTween.Add("from", btnLeaderboard.position);
		leaderboardTween.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.4f), 1f));
		leaderboardTween.Add("onupdate", "cbLeaderboard");
		leaderboardTween.Add("time", 0.3f);
		leaderboardTween.Add("easetype", "easeInBack");
		leaderboardTween.Add("delay", 0);
		iTween.ValueTo(gameObject, leaderboardTween);
		Boo.Lang.Hash customizationTween = new Boo.Lang.Hash();
		customizationTween.Add("from", btnCustomization.position);
		customizationTween.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f), 1f));
		customizationTween.Add("onupdate", "cbCustomize");
		customizationTween.Add("time", 0.3f);
		customizationTween.Add("easetype", "easeInBack");
		customizationTween.Add("delay", 0);
		iTween.ValueTo(gameObject, customizationTween);
		Boo.Lang.Hash moreTween = new Boo.Lang.Hash();
		moreTween.Add("from", btnMore.position);
		moreTween.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), 0f - UIRelative.yPercentFrom(UIyAnchor.Top, 0.8f), 1f));
		// LoadMain runs only after the more button finishes, so the substate changes after the
		// slide-out, not before.
		moreTween.Add("oncomplete", "LoadMain");
		moreTween.Add("onupdate", "cbMore");
		moreTween.Add("time", 0.3f);
		moreTween.Add("easetype", "easeInBack");
		moreTween.Add("delay", 0);
		iTween.ValueTo(gameObject, moreTween);
	}

	/// <summary>
	/// Clears Animating because no tween in GoBack resets it; setting ResetAnim lets the next visit
	/// slide in again.
	/// </summary>
	private void LoadMain()
	{
		Animating = false;
		Game.TitleState = TitleStates.Start;
		ResetAnim = true;
	}

	/// <summary>
	/// Receives the onstartparams or oncompleteparams value set in the tween hash.
	/// </summary>
	private void cbAnimState(bool bVal)
	{
		Animating = bVal;
	}

	/// <summary>
	/// Each of these four callbacks writes the interpolated position straight to one button.
	/// </summary>
	private void cbUpgrade(Vector3 vPos)
	{
		btnUpgrade.position = vPos;
	}

	private void cbLeaderboard(Vector3 vPos)
	{
		btnLeaderboard.position = vPos;
	}

	private void cbCustomize(Vector3 vPos)
	{
		btnCustomization.position = vPos;
	}

	private void cbMore(Vector3 vPos)
	{
		btnMore.position = vPos;
	}

	public virtual void OnDestroy()
	{
		Unload();
	}

	public virtual void Unload()
	{
		// Guards against a repeat call, such as an explicit Unload followed by OnDestroy.
		if (Unloading)
		{
			return;
		}
		Unloading = true;
		// Buttons exist only after Initialize, so any of them may still be null if this object is
		// destroyed before the Extras substate was ever entered.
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
