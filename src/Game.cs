/*
 * Keeps one game controller alive across scene loads and holds the game's shared state in static
 * fields: the top-level, title, play and menu states, player and maze references, timers, lives
 * and settings. Start builds a full-screen fade sprite, a loading backdrop and loading text, then
 * LoadPrefs seeds or reads saved progress through PlayerPref. Transitions run as chains of iTween
 * value tweens. Their update callback writes fadeAlpha, and their completion callbacks, named by
 * string, switch state or start the asynchronous scene load. isFading blocks a new transition
 * until the chain ends with FadeState(false). Each frame Update mirrors these flags onto the
 * overlay, advances play timers and shows the input widgets for the chosen control scheme.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Game : MonoBehaviour
{
	/// <summary>
	/// Set only by Main, which looks the component up in the scene, and cleared to null on quit.
	/// </summary>
	[NonSerialized]
	public static Game Manager;

	/// <summary>
	/// The renderer's shared material of this toolkit is tinted each fading frame, so the fade
	/// alpha applies to everything drawn through it.
	/// </summary>
	public UIToolkit fadeToolkit;

	public UIToolkit loadingToolkit;

	public UIToolkit textUI;

	/// <summary>
	/// Applied once in Awake, so changing it later has no effect on the frame rate.
	/// </summary>
	public int targetFPS = 30;

	[NonSerialized]
	public static string InfoPage = "http://www.studio.example/?page_id=584";

	[NonSerialized]
	public static bool NoExtras;

	[NonSerialized]
	public static bool Samsung;

	[NonSerialized]
	public static string RatingURL;

	[NonSerialized]
	public static bool GameCenterEnabled = true;

	[NonSerialized]
	public static string DefaultBallStyle = "Silver";

	[NonSerialized]
	public static bool ExtraBallsAvailable = true;

	[NonSerialized]
	public static int RateRewardScreens = 1;

	[NonSerialized]
	public static int RateReward = 50;

	/// <summary>
	/// Filled in Awake. NowLoading shows one entry at random on each load.
	/// </summary>
	private string[] Tips;

	/// <summary>
	/// Read every frame by Update. While it is Intro, Loading or any state outside Update's
	/// gameplay cases, none of the per-frame lookups, timers or control switching run.
	/// </summary>
	[NonSerialized]
	public static States State = States.Intro;

	[NonSerialized]
	public static TitleStates TitleState = TitleStates.Start;

	[NonSerialized]
	public static PlayStates PlayState = PlayStates.Start;

	[NonSerialized]
	public static TutorialStates TutorialState = TutorialStates.Start;

	/// <summary>
	/// Saved as its integer value under the Control key, so reordering the enum changes what
	/// existing saved settings mean.
	/// </summary>
	[NonSerialized]
	public static MazeControls MazeControl = MazeControls.SmartTilt;

	[NonSerialized]
	public static UpgradeStates UpgradeState = UpgradeStates.Select;

	[NonSerialized]
	public static CustomizationStates CustomizationState = CustomizationStates.Select;

	[NonSerialized]
	public static GameObject Player;

	[NonSerialized]
	public static float Stamina;

	/// <summary>
	/// Play timers advance only while this is true and PlayState is Play.
	/// </summary>
	[NonSerialized]
	public static bool CanMove;

	[NonSerialized]
	public static bool IsRespawning;

	[NonSerialized]
	public static GameObject Maze;

	[NonSerialized]
	public static bool Upgrading = true;

	[NonSerialized]
	public static Transform StartingPoint;

	[NonSerialized]
	public static Transform CheckPoint;

	[NonSerialized]
	public static Vector3 CPRotation;

	[NonSerialized]
	public static int CPIndex;

	[NonSerialized]
	public static string PlayerName = "Player";

	[NonSerialized]
	public static float Zoom = 1f;

	[NonSerialized]
	public static int Stage = 1;

	[NonSerialized]
	public static int Lives = 2;

	/// <summary>
	/// Persisted as an int, so a fractional value such as 90.5 is stored and reloaded as 90.
	/// </summary>
	[NonSerialized]
	public static float TiltSpeed = 90f;

	/// <summary>
	/// Kept between 0 and 1. NowLoading drives it, and Update shows it as a rounded percentage.
	/// </summary>
	[NonSerialized]
	public static float LoadProgress;

	/// <summary>
	/// Reloaded from EarnedPoints at the end of every LoadPrefs call.
	/// </summary>
	[NonSerialized]
	public static float Points;

	[NonSerialized]
	public static bool EnableAudio = true;

	[NonSerialized]
	public static int RestartWorld;

	[NonSerialized]
	public static int RestartIndex;

	[NonSerialized]
	public static Vector3 RestartRotation;

	[NonSerialized]
	public static float PlayStartTime;

	/// <summary>
	/// Seconds accumulated by Update only during active play. TimeElapsed formats this value for
	/// display.
	/// </summary>
	[NonSerialized]
	public static float PlayElapsed;

	/// <summary>
	/// Advanced in the same Update step as PlayElapsed, under the same conditions.
	/// </summary>
	[NonSerialized]
	public static float TrialElapsed;

	[NonSerialized]
	public static int ChallengeStage = 1;

	/// <summary>
	/// LoadStart and LoadEnd define a fixed nine-second window. The first progress phase is mapped
	/// onto it, however long the load actually takes.
	/// </summary>
	private float LoadStart;

	private float LoadEnd;

	private AsyncOperation LoadAsync;

	/// <summary>
	/// True from the start of NowLoading until EndLoading. Update uses it to show the loading
	/// backdrop, the percentage and the tip.
	/// </summary>
	private bool isLoading;

	/// <summary>
	/// Guards all transitions. It is set when a chain starts and cleared only by FadeState through
	/// a tween's completion callback, so transition calls made mid-transition are ignored.
	/// </summary>
	private bool isFading;

	/// <summary>
	/// Written by FadeUpdate from the tween value. The tweens here keep it between 0 and 0.5.
	/// </summary>
	private float fadeAlpha;

	private UISprite sprFade;

	private UISprite sprLoading;

	private UIText txtRoot;

	private UITextInstance txtLoadProgress;

	private UITextInstance txtLoadTips;

	private Material fadeMaterial;

	/// <summary>
	/// NextLevel, NextState and NextPlayState carry the requested destination from LoadLevel or
	/// ReloadLevel through NowLoading to EndLoading.
	/// </summary>
	private int NextLevel;

	private States NextState;

	private PlayStates NextPlayState;

	/// <summary>
	/// Screen sleep setting captured in Awake and restored in OnApplicationQuit.
	/// </summary>
	private float DeviceTimeout;

	/// <summary>
	/// Re-fetched from the main camera whenever it reads as null, as a destroyed Unity object does
	/// after its scene is unloaded.
	/// </summary>
	private AudioListener Audio;

	/// <summary>
	/// LJoystick, RJoystick and TiltNav are found by tag on demand and re-found after a scene
	/// change. Any of them may be absent, which is why Update checks each for null.
	/// </summary>
	private GameObject LJoystick;

	private GameObject RJoystick;

	private GameObject TiltNav;

	public virtual void Awake()
	{
		// Keeps this object alive across scene loads, so the loading coroutine and its tweens keep
		// running after the old scene is gone.
		UnityEngine.Object.DontDestroyOnLoad(this);
		// The device's sleep setting is remembered before being overridden, so OnApplicationQuit
		// can put it back.
		DeviceTimeout = Screen.sleepTimeout;
		Screen.sleepTimeout = 0;
		Application.targetFrameRate = targetFPS;
		// Lines are broken with embedded newlines. NowLoading picks one tip at random per load.
		Tips = new string[10]
		{
			"Tilt   your   device\ncarefully   when   the   ball\nis   in   a   blind   corner.",
			"Moving   the   ball   is\neasy   so   you   don't\nneed   to   tilt   your\ndevice   too   much.",
			"Maximize   the   user\ninterface   controls.\nZoom   in   and   out   to   get   a   better\nview   of   the   path.",
			"Don't   miss   the\ncheckpoints.   You   will\nbe   resumed   at   the   last\nCheckpoint   when   you\nfall   out   of   the   maze.",
			"Use   the   Smart   Tilt   control\ntype   to   move   the   ball\nsafely   and   avoid   falling.",
			"Move   the   ball   in   the\ndirection   of   the\narrows   on   the   path.",
			"The   numbers   on   the\npath   guide   you   where\nyou   should   move   the\nball   next.",
			"When   in   an   upward\npath,   gradually   tilt   the\ndevice   to   the   level   with\nthe   new   direction.",
			"Adjust   the   Tilt   Sensitivity\nfor   a   better   control   of   the\nball   when   tilting   your\ndevice.",
			"Sometimes   you   will\nneed   to   drop   the   ball\nto   a   different   part   in\nthe   maze   to\ncontinue."
		};
	}

	public virtual void Start()
	{
		// The fade sprite covers the whole screen. Its visible darkness comes from the material
		// tint that Update sets, not from the sprite itself.
		sprFade = fadeToolkit.addSprite("Black.png", 0, 0, 0);
		sprFade.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
		// The loading backdrop starts hidden, and Update shows it only while isLoading is true.
		sprLoading = loadingToolkit.addSprite("LoadingBG.jpg", 0, 0, 1);
		sprLoading.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
		sprLoading.hidden = true;
		// Because this is the shared material, the tint set in Update changes every renderer that
		// uses it.
		fadeMaterial = fadeToolkit.renderer.sharedMaterial;
		txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		// A single-space placeholder. Update overwrites it with the percentage while loading.
		txtLoadProgress = txtRoot.addTextInstance(" ", UIRelative.xPercentFrom(UIxAnchor.Right, 0.08f), UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.08f), 1f, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtLoadProgress.hidden = true;
		txtLoadTips = txtRoot.addTextInstance(" ", UIRelative.xPercentFrom(UIxAnchor.Right, 0.25f), UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.58f), 1.2f, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtLoadTips.hidden = true;
		// PlayerPref's key list must be assigned before LoadPrefs, its first user here.
		PlayerPref.keys = new string[5]
		{
			"PLACEHOLDER_KEY_1",
			"PLACEHOLDER_KEY_2",
			"PLACEHOLDER_KEY_3",
			"PLACEHOLDER_KEY_4",
			"PLACEHOLDER_KEY_5"
		};
		// LoadPrefs runs before UnlockUpgrades so the defaults exist first. UnlockUpgrades(3) then
		// overwrites the saved Lives with 9, while the static Lives keeps the value LoadPrefs just
		// read.
		LoadPrefs();
		if (NoExtras)
		{
			UnlockUpgrades(3);
		}
	}

	public virtual void Update()
	{
		// Visibility is re-derived from the flags every frame, so the fade and load methods only
		// need to flip isFading and isLoading.
		sprFade.hidden = !isFading;
		sprLoading.hidden = !isLoading;
		txtLoadProgress.hidden = !isLoading;
		txtLoadTips.hidden = !isLoading;
		if (isLoading)
		{
			// Example: a LoadProgress of 0.456 rounds to 46 and displays as 46%.
			txtLoadProgress.text = Mathf.Round(LoadProgress * 100f) + "%";
		}
		if (isFading)
		{
			// Only the alpha varies, carried into the shared material's tint.
			Color color = new Color(0.5f, 0.5f, 0.5f, fadeAlpha);
			fadeMaterial.SetColor("_TintColor", color);
		}
		if (Audio == null)
		{
			Audio = (AudioListener)Camera.main.GetComponent(typeof(AudioListener));
		}
		// Only the gameplay states and Title do the per-frame work below. Every other state skips
		// it.
		switch (State)
		{
		case States.Tutorial:
		case States.World1:
		case States.World2:
		case States.World3:
		case States.TimeTrial:
		case States.Title:
			if (PlayState == PlayStates.Play && CanMove)
			{
				PlayElapsed += Time.deltaTime;
				TrialElapsed += Time.deltaTime;
			}
			if (Player == null)
			{
				Player = GameObject.FindWithTag("Player");
			}
			if (Maze == null)
			{
				Maze = GameObject.FindWithTag("Maze");
			}
			if (LJoystick == null)
			{
				LJoystick = GameObject.FindWithTag("LeftJoystick");
			}
			if (RJoystick == null)
			{
				RJoystick = GameObject.FindWithTag("RightJoystick");
			}
			if (TiltNav == null)
			{
				TiltNav = GameObject.FindWithTag("TiltNav");
			}
			// On the title screen the value set in Awake is left as is. After a gameplay state has
			// set NeverSleep, returning to Title does not undo it.
			if (State != States.Title && Screen.sleepTimeout != SleepTimeout.NeverSleep)
			{
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
			}
			// Each scheme enables or disables the three widgets. The active checks avoid calling
			// SetActiveRecursively every frame. Tilt and SmartTilt produce the same layout: both
			// joysticks off and the tilt navigator on.
			switch (MazeControl)
			{
			// Shows the tilt navigator plus the right joystick only.
			case MazeControls.TiltSingle:
				if (LJoystick != null && LJoystick.active)
				{
					LJoystick.SetActiveRecursively(false);
				}
				if (RJoystick != null && !RJoystick.active)
				{
					RJoystick.SetActiveRecursively(true);
				}
				if (TiltNav != null && !TiltNav.active)
				{
					TiltNav.SetActiveRecursively(true);
				}
				break;
			case MazeControls.Tilt:
				if (LJoystick != null && LJoystick.active)
				{
					LJoystick.SetActiveRecursively(false);
				}
				if (RJoystick != null && RJoystick.active)
				{
					RJoystick.SetActiveRecursively(false);
				}
				if (TiltNav != null && !TiltNav.active)
				{
					TiltNav.SetActiveRecursively(true);
				}
				break;
			// Shows both joysticks and hides the tilt navigator.
			case MazeControls.Dual:
				if (LJoystick != null && !LJoystick.active)
				{
					LJoystick.SetActiveRecursively(true);
				}
				if (RJoystick != null && !RJoystick.active)
				{
					RJoystick.SetActiveRecursively(true);
				}
				if (TiltNav != null && TiltNav.active)
				{
					TiltNav.SetActiveRecursively(false);
				}
				break;
			case MazeControls.SmartTilt:
				if (LJoystick != null && LJoystick.active)
				{
					LJoystick.SetActiveRecursively(false);
				}
				if (RJoystick != null && RJoystick.active)
				{
					RJoystick.SetActiveRecursively(false);
				}
				if (TiltNav != null && !TiltNav.active)
				{
					TiltNav.SetActiveRecursively(true);
				}
				break;
			}
			break;
		}
		// Only the exact volumes 0 and 1 are switched, so a volume set elsewhere to something in
		// between is left untouched.
		if (EnableAudio && AudioListener.volume == 0f)
		{
			AudioListener.volume = 1f;
		}
		else if (!EnableAudio && AudioListener.volume == 1f)
		{
			AudioListener.volume = 0f;
		}
	}

	public virtual void OnApplicationQuit()
	{
		// Restores the sleep setting captured in Awake, casting the float field back to the int
		// Unity expects.
		Screen.sleepTimeout = (int)DeviceTimeout;
		Manager = null;
	}

	public virtual void LoadPrefs()
	{
		// Launch counter: it stores 0 on the first call and one more on each later call, so the
		// third call stores 2.
		if (!PlayerPref.HasKey("Run"))
		{
			PlayerPref.SetInt("Run", 0);
		}
		else
		{
			PlayerPref.SetInt("Run", PlayerPref.GetInt("Run") + 1);
		}
		// For each setting, a missing key is seeded from the current static default, and otherwise
		// the saved value replaces the static. The same pattern repeats for Control, TiltSpeed,
		// EnableAudio and Lives.
		if (!PlayerPref.HasKey("Control"))
		{
			PlayerPref.SetInt("Control", (int)MazeControl);
		}
		else
		{
			MazeControl = (MazeControls)PlayerPref.GetInt("Control");
		}
		if (!PlayerPref.HasKey("TiltSpeed"))
		{
			PlayerPref.SetInt("TiltSpeed", (int)TiltSpeed);
		}
		else
		{
			TiltSpeed = PlayerPref.GetInt("TiltSpeed");
		}
		if (!PlayerPref.HasKey("EnableAudio"))
		{
			SetBool("EnableAudio", EnableAudio);
		}
		else
		{
			EnableAudio = GetBool("EnableAudio");
		}
		if (!PlayerPref.HasKey("Lives"))
		{
			PlayerPref.SetInt("Lives", Lives);
		}
		else
		{
			Lives = PlayerPref.GetInt("Lives");
		}
		// Best times start at 999 seconds because SetStageRecord keeps the lower time, so any
		// first finish under 999 is recorded.
		if (!PlayerPref.HasKey("World1Stage1Time"))
		{
			PlayerPref.SetInt("World1Stage1Time", 999);
		}
		if (!PlayerPref.HasKey("World1Stage2Time"))
		{
			PlayerPref.SetInt("World1Stage2Time", 999);
		}
		if (!PlayerPref.HasKey("World2Stage1Time"))
		{
			PlayerPref.SetInt("World2Stage1Time", 999);
		}
		if (!PlayerPref.HasKey("World2Stage2Time"))
		{
			PlayerPref.SetInt("World2Stage2Time", 999);
		}
		if (!PlayerPref.HasKey("World2Stage3Time"))
		{
			PlayerPref.SetInt("World2Stage3Time", 999);
		}
		if (!PlayerPref.HasKey("World3Stage1Time"))
		{
			PlayerPref.SetInt("World3Stage1Time", 999);
		}
		if (!PlayerPref.HasKey("World3Stage2Time"))
		{
			PlayerPref.SetInt("World3Stage2Time", 999);
		}
		if (!PlayerPref.HasKey("World3Stage3Time"))
		{
			PlayerPref.SetInt("World3Stage3Time", 999);
		}
		// The trial record starts at 0 because SetStageRecord keeps the higher value for
		// TimeTrial.
		if (!PlayerPref.HasKey("TimeTrialTime"))
		{
			PlayerPref.SetInt("TimeTrialTime", 0);
		}
		// Ranks start at 0, below the 1 to 3 that GetStageRank gives for known stages.
		if (!PlayerPref.HasKey("World1Stage1Rank"))
		{
			PlayerPref.SetInt("World1Stage1Rank", 0);
		}
		if (!PlayerPref.HasKey("World1Stage2Rank"))
		{
			PlayerPref.SetInt("World1Stage2Rank", 0);
		}
		if (!PlayerPref.HasKey("World2Stage1Rank"))
		{
			PlayerPref.SetInt("World2Stage1Rank", 0);
		}
		if (!PlayerPref.HasKey("World2Stage2Rank"))
		{
			PlayerPref.SetInt("World2Stage2Rank", 0);
		}
		if (!PlayerPref.HasKey("World2Stage3Rank"))
		{
			PlayerPref.SetInt("World2Stage3Rank", 0);
		}
		if (!PlayerPref.HasKey("World3Stage1Rank"))
		{
			PlayerPref.SetInt("World3Stage1Rank", 0);
		}
		if (!PlayerPref.HasKey("World3Stage2Rank"))
		{
			PlayerPref.SetInt("World3Stage2Rank", 0);
		}
		if (!PlayerPref.HasKey("World3Stage3Rank"))
		{
			PlayerPref.SetInt("World3Stage3Rank", 0);
		}
		// Unlock flags are seeded only when absent, so existing progress is never reset. Among the
		// world and stage flags, only World2Unlocked starts as true.
		if (!PlayerPref.HasKey("World1Stage2Unlocked"))
		{
			SetBool("World1Stage2Unlocked", false);
		}
		if (!PlayerPref.HasKey("World2Unlocked"))
		{
			SetBool("World2Unlocked", true);
		}
		if (!PlayerPref.HasKey("World2Stage2Unlocked"))
		{
			SetBool("World2Stage2Unlocked", false);
		}
		if (!PlayerPref.HasKey("World2Stage3Unlocked"))
		{
			SetBool("World2Stage3Unlocked", false);
		}
		if (!PlayerPref.HasKey("World3Unlocked"))
		{
			SetBool("World3Unlocked", false);
		}
		if (!PlayerPref.HasKey("World3Stage2Unlocked"))
		{
			SetBool("World3Stage2Unlocked", false);
		}
		if (!PlayerPref.HasKey("World3Stage3Unlocked"))
		{
			SetBool("World3Stage3Unlocked", false);
		}
		if (!PlayerPref.HasKey("TimeTrialUnlocked"))
		{
			SetBool("TimeTrialUnlocked", false);
		}
		// NoTimeLimit starts true, which lets SetStageRecord unlock the next stage of World1 and
		// World2 after each finish.
		if (!PlayerPref.HasKey("NoTimeLimit"))
		{
			SetBool("NoTimeLimit", true);
		}
		// Epoints and Styles are spendable balances, checked and reduced by ValidatePurchase and
		// ValidateStylePurchase.
		if (!PlayerPref.HasKey("Epoints"))
		{
			PlayerPref.SetInt("Epoints", 0);
		}
		if (!PlayerPref.HasKey("Styles"))
		{
			PlayerPref.SetInt("Styles", 0);
		}
		if (!PlayerPref.HasKey("Style"))
		{
			PlayerPref.SetString("Style", string.Empty);
		}
		// Ball style unlock flags, seeded false unless noted below.
		if (!PlayerPref.HasKey("USAUnlocked"))
		{
			SetBool("USAUnlocked", false);
		}
		if (!PlayerPref.HasKey("UKUnlocked"))
		{
			SetBool("UKUnlocked", false);
		}
		if (!PlayerPref.HasKey("CanadaUnlocked"))
		{
			SetBool("CanadaUnlocked", false);
		}
		if (!PlayerPref.HasKey("AustraliaUnlocked"))
		{
			SetBool("AustraliaUnlocked", false);
		}
		if (!PlayerPref.HasKey("BrazilUnlocked"))
		{
			SetBool("BrazilUnlocked", false);
		}
		if (!PlayerPref.HasKey("ChinaUnlocked"))
		{
			SetBool("ChinaUnlocked", false);
		}
		if (!PlayerPref.HasKey("FranceUnlocked"))
		{
			SetBool("FranceUnlocked", false);
		}
		if (!PlayerPref.HasKey("GermanyUnlocked"))
		{
			SetBool("GermanyUnlocked", false);
		}
		if (!PlayerPref.HasKey("HKUnlocked"))
		{
			SetBool("HKUnlocked", false);
		}
		if (!PlayerPref.HasKey("JapanUnlocked"))
		{
			SetBool("JapanUnlocked", false);
		}
		if (!PlayerPref.HasKey("SpainUnlocked"))
		{
			SetBool("SpainUnlocked", false);
		}
		if (!PlayerPref.HasKey("TennisUnlocked"))
		{
			SetBool("RastaUnlocked", false);
		}
		if (!PlayerPref.HasKey("HappyUnlocked"))
		{
			SetBool("HappyUnlocked", false);
		}
		if (!PlayerPref.HasKey("AngryUnlocked"))
		{
			SetBool("AngryUnlocked", false);
		}
		if (!PlayerPref.HasKey("CrazyUnlocked"))
		{
			SetBool("CrazyUnlocked", false);
		}
		if (!PlayerPref.HasKey("CheeseUnlocked"))
		{
			SetBool("CheeseUnlocked", false);
		}
		if (!PlayerPref.HasKey("SteelUnlocked"))
		{
			SetBool("SteelUnlocked", false);
		}
		if (!PlayerPref.HasKey("RubberUnlocked"))
		{
			SetBool("RubberUnlocked", false);
		}
		// The next three style flags are seeded as already unlocked.
		if (!PlayerPref.HasKey("Samsung WhiteUnlocked"))
		{
			SetBool("Samsung WhiteUnlocked", true);
		}
		if (!PlayerPref.HasKey("Samsung BlueUnlocked"))
		{
			SetBool("Samsung BlueUnlocked", true);
		}
		if (!PlayerPref.HasKey("Samsung BlackUnlocked"))
		{
			SetBool("Samsung BlackUnlocked", true);
		}
		// The default style is pre-unlocked only while DefaultBallStyle is Silver. Any other
		// default gets no flag here.
		if (DefaultBallStyle == "Silver" && !PlayerPref.HasKey("SilverUnlocked"))
		{
			SetBool("SilverUnlocked", true);
		}
		if (!PlayerPref.HasKey("EarnedPoints"))
		{
			PlayerPref.SetInt("EarnedPoints", 0);
		}
		// After this call Points always mirrors the saved EarnedPoints, whether or not the key was
		// just created.
		Points = PlayerPref.GetInt("EarnedPoints");
	}

	/// <summary>
	/// Example: a PlayElapsed of 125.7 gives 2 minutes and 5 seconds, formatted as 02:05. Minutes
	/// are not capped, so 6000 seconds shows as 100:00.
	/// </summary>
	public virtual string TimeElapsed()
	{
		int minutes = (int)(PlayElapsed / 60f);
		int seconds = (int)(PlayElapsed % 60f);
		return string.Format("{0:00}:{1:00}", minutes, seconds);
	}

	public static void SetBool(string name, bool value)
	{
		// Booleans are stored as the integers 1 and 0.
		PlayerPref.SetInt(name, (!value) ? 0 : 1);
	}

	public static bool GetBool(string name)
	{
		// Any stored value other than 1 reads as false.
		return PlayerPref.GetInt(name) == 1;
	}

	public static bool GetBool(string name, bool defaultValue)
	{
		// Returns the default only when the key is absent. A present key is read through GetBool.
		return (!PlayerPref.HasKey(name)) ? defaultValue : GetBool(name);
	}

	/// <summary>
	/// Writes the same three keys that LoadPrefs reads back on the next launch. Lives is not saved
	/// here.
	/// </summary>
	public static void SaveSettings()
	{
		PlayerPref.SetInt("Control", (int)MazeControl);
		PlayerPref.SetInt("TiltSpeed", (int)TiltSpeed);
		SetBool("EnableAudio", EnableAudio);
	}

	/// <summary>
	/// Checks and charges in one step. With 120 Epoints, a cost of 50 leaves 70 and returns true,
	/// while a cost of 150 returns false and changes nothing.
	/// </summary>
	public static bool ValidatePurchase(int iVal)
	{
		bool result;
		if (PlayerPref.GetInt("Epoints") >= iVal)
		{
			PlayerPref.SetInt("Epoints", PlayerPref.GetInt("Epoints") - iVal);
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Applies the same check-and-deduct rule to the Styles balance.
	/// </summary>
	public static bool ValidateStylePurchase(int iVal)
	{
		bool result;
		if (PlayerPref.GetInt("Styles") >= iVal)
		{
			PlayerPref.SetInt("Styles", PlayerPref.GetInt("Styles") - iVal);
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// First half of a transition. iTween moves a value from 0 to 0.5 over half a second,
	/// FadeUpdate copies it into fadeAlpha, and on completion SwitchState receives newState. A
	/// request for the current state, or one made while another transition is running, does
	/// nothing.
	/// </summary>
	public virtual void FadeToState(States newState)
	{
		if (!isFading && State != newState)
		{
			isFading = true;
			Hashtable parameters = new Hashtable();
			parameters["from"] = 0;
			parameters["to"] = 0.5f;
			parameters["time"] = 0.5f;
			parameters["onupdate"] = "FadeUpdate";
			parameters["onupdateparams"] = "float";
			parameters["oncomplete"] = "SwitchState";
			parameters["oncompleteparams"] = newState;
			iTween.ValueTo(base.gameObject, parameters);
		}
	}

	/// <summary>
	/// Second half, reached at full dimming. The state changes while the screen is covered, then
	/// the tween runs back from 0.5 to 0 and FadeState(false) ends the transition. Does nothing
	/// unless a transition is in progress.
	/// </summary>
	private void SwitchState(States newState)
	{
		if (isFading)
		{
			State = newState;
			Hashtable parameters = new Hashtable();
			parameters["from"] = 0.5f;
			parameters["to"] = 0;
			parameters["time"] = 0.5f;
			parameters["onupdate"] = "FadeUpdate";
			parameters["onupdateparams"] = "float";
			parameters["oncomplete"] = "FadeState";
			parameters["oncompleteparams"] = false;
			iTween.ValueTo(base.gameObject, parameters);
		}
	}

	/// <summary>
	/// The same two-step fade as the States overload, applied to TitleState.
	/// </summary>
	public virtual void FadeToState(TitleStates newState)
	{
		if (!isFading && TitleState != newState)
		{
			isFading = true;
			Hashtable parameters = new Hashtable();
			parameters["from"] = 0;
			parameters["to"] = 0.5f;
			parameters["time"] = 0.5f;
			parameters["onupdate"] = "FadeUpdate";
			parameters["onupdateparams"] = "float";
			parameters["oncomplete"] = "SwitchState";
			parameters["oncompleteparams"] = newState;
			iTween.ValueTo(base.gameObject, parameters);
		}
	}

	/// <summary>
	/// Switches TitleState at full dimming, then fades back out and ends the transition.
	/// </summary>
	private void SwitchState(TitleStates newState)
	{
		if (isFading)
		{
			TitleState = newState;
			Hashtable parameters = new Hashtable();
			parameters["from"] = 0.5f;
			parameters["to"] = 0;
			parameters["time"] = 0.5f;
			parameters["onupdate"] = "FadeUpdate";
			parameters["onupdateparams"] = "float";
			parameters["oncomplete"] = "FadeState";
			parameters["oncompleteparams"] = false;
			iTween.ValueTo(base.gameObject, parameters);
		}
	}

	/// <summary>
	/// The same two-step fade, applied to PlayState.
	/// </summary>
	public virtual void FadeToState(PlayStates newState)
	{
		if (!isFading && PlayState != newState)
		{
			isFading = true;
			Hashtable parameters = new Hashtable();
			parameters["from"] = 0;
			parameters["to"] = 0.5f;
			parameters["time"] = 0.5f;
			parameters["onupdate"] = "FadeUpdate";
			parameters["onupdateparams"] = "float";
			parameters["oncomplete"] = "SwitchState";
			parameters["oncompleteparams"] = newState;
			iTween.ValueTo(base.gameObject, parameters);
		}
	}

	/// <summary>
	/// Switches PlayState at full dimming, then fades back out and ends the transition.
	/// </summary>
	private void SwitchState(PlayStates newState)
	{
		if (isFading)
		{
			PlayState = newState;
			Hashtable parameters = new Hashtable();
			parameters["from"] = 0.5f;
			parameters["to"] = 0;
			parameters["time"] = 0.5f;
			parameters["onupdate"] = "FadeUpdate";
			parameters["onupdateparams"] = "float";
			parameters["oncomplete"] = "FadeState";
			parameters["oncompleteparams"] = false;
			iTween.ValueTo(base.gameObject, parameters);
		}
	}

	/// <summary>
	/// Every tween chain in this class calls it with false, which re-enables transitions and hides
	/// the overlay on the next Update.
	/// </summary>
	private void FadeState(bool bVal)
	{
		isFading = bVal;
	}

	/// <summary>
	/// Receives each intermediate tween value, which Update then applies to the material.
	/// </summary>
	private void FadeUpdate(float fVal)
	{
		fadeAlpha = fVal;
	}

	/// <summary>
	/// Chooses a leaderboard id from the current State and the platform. For states other than the
	/// four listed, boardId stays null. On Android the score is sent only when the user is logged
	/// in, on iPhone it is reported without that check, and other platforms send nothing.
	/// </summary>
	public virtual void SubmitWorldScore(long time)
	{
		string boardId = null;
		if (Application.platform == RuntimePlatform.Android)
		{
			switch (State)
			{
			case States.TimeTrial:
				boardId = "1089797";
				break;
			case States.World1:
				boardId = "1089827";
				break;
			case States.World2:
				boardId = "1089837";
				break;
			case States.World3:
				boardId = "1089847";
				break;
			}
			if (OpenFeintFacade.getInstance().isUserLoggedIn())
			{
				// The display text casts time to int before formatting, so 95 shows as 01:35.
				Debug.Log("Submitting OpenFeint score: " + time + ", " + TimeFormat((int)time) + " board ID: " + boardId);
				OpenFeintFacade.getInstance().SubmitHighScore(time, TimeFormat((int)time), boardId, false);
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			switch (State)
			{
			case States.TimeTrial:
				boardId = "ultimaze_leaderboard_global";
				break;
			case States.World1:
				boardId = "ultimaze_leaderboard_undiscovered";
				break;
			case States.World2:
				boardId = "ultimaze_leaderboard_titan";
				break;
			case States.World3:
				boardId = "ultimaze_leaderboard_ultramaze";
				break;
			}
			Debug.Log("Submitting GameCenter score: " + time + ", " + TimeFormat((int)time) + " board ID: " + boardId);
			GameCenterBinding.reportScore(time, boardId);
		}
	}

	/// <summary>
	/// Starts a scene change to iLevel and keeps the current PlayState for after the load. Ignored
	/// while fading or when iLevel is already the loaded scene. The one-second fade to 0.5 then
	/// calls NowLoading.
	/// </summary>
	public virtual void LoadLevel(int iLevel, States iState)
	{
		if (!isFading && Application.loadedLevel != iLevel)
		{
			isFading = true;
			NextLevel = iLevel;
			NextState = iState;
			NextPlayState = PlayState;
			Hashtable parameters = new Hashtable();
			parameters["from"] = 0;
			parameters["to"] = 0.5f;
			parameters["time"] = 1;
			parameters["onupdate"] = "FadeUpdate";
			parameters["onupdateparams"] = "float";
			parameters["oncomplete"] = "NowLoading";
			iTween.ValueTo(base.gameObject, parameters);
		}
	}

	/// <summary>
	/// Like LoadLevel but without the loaded-scene check, so it can restart the current scene with
	/// a chosen PlayState.
	/// </summary>
	public virtual void ReloadLevel(int iLevel, States iState, PlayStates iPlayState)
	{
		if (!isFading)
		{
			isFading = true;
			NextLevel = iLevel;
			NextState = iState;
			NextPlayState = iPlayState;
			Hashtable parameters = new Hashtable();
			parameters["from"] = 0;
			parameters["to"] = 0.5f;
			parameters["time"] = 1;
			parameters["onupdate"] = "FadeUpdate";
			parameters["onupdateparams"] = "float";
			parameters["oncomplete"] = "NowLoading";
			iTween.ValueTo(base.gameObject, parameters);
		}
	}

	/// <summary>
	/// A variant that also sets the PlayState to apply once loading ends.
	/// </summary>
	public virtual void LoadLevel(int iLevel, States iState, PlayStates iPlayState)
	{
		if (!isFading && Application.loadedLevel != iLevel)
		{
			isFading = true;
			NextLevel = iLevel;
			NextState = iState;
			NextPlayState = iPlayState;
			Hashtable parameters = new Hashtable();
			parameters["from"] = 0;
			parameters["to"] = 0.5f;
			parameters["time"] = 1;
			parameters["onupdate"] = "FadeUpdate";
			parameters["onupdateparams"] = "float";
			parameters["oncomplete"] = "NowLoading";
			iTween.ValueTo(base.gameObject, parameters);
		}
	}

	/// <summary>
	/// Runs across frames. It fades the overlay back out to reveal the loading screen, loads
	/// NextLevel asynchronously and animates LoadProgress. It then fades in again and hands off to
	/// EndLoading.
	/// </summary>
	private IEnumerator NowLoading()
	{
		Hashtable parameters = new Hashtable();
		parameters["from"] = 0.5f;
		parameters["to"] = 0;
		parameters["time"] = 1;
		parameters["onupdate"] = "FadeUpdate";
		parameters["onupdateparams"] = "float";
		// This FadeState(false) clears isFading partway through loading. It is set again before
		// the final fade.
		parameters["oncomplete"] = "FadeState";
		parameters["oncompleteparams"] = false;
		iTween.ValueTo(base.gameObject, parameters);
		txtLoadTips.clear();
		txtLoadTips.text = Tips[UnityEngine.Random.Range(0, Tips.Length)];
		// Loading is outside Update's gameplay cases, so no tag lookups or timers run during the
		// load.
		State = States.Loading;
		isLoading = true;
		LoadStart = Time.time;
		// Example: 4.5 seconds after the start, InverseLerp gives 0.5. The clamp then holds the
		// bar at 0.9 once about 8.1 seconds have passed, however long the load takes.
		LoadEnd = LoadStart + 9f;
		LoadProgress = 0f;
		LoadAsync = Application.LoadLevelAsync(NextLevel);
		while (!LoadAsync.isDone)
		{
			LoadProgress = Mathf.InverseLerp(LoadStart, LoadEnd, Time.time);
			LoadProgress = Mathf.Clamp(LoadProgress, 0f, 0.9f);
			yield return null;
		}
		// Runs once the new scene is in place, releasing assets the old scene no longer
		// references.
		Resources.UnloadUnusedAssets();
		// Fills the rest of the bar at 0.3 per second. From 0.9 that takes about a third of a
		// second, and from 0.2 about 2.7 seconds.
		while (LoadProgress < 1f)
		{
			LoadProgress += 0.3f * Time.deltaTime;
			LoadProgress = Mathf.Clamp(LoadProgress, 0f, 1f);
			yield return null;
		}
		// Music starts only for the gameplay destinations, and only if a Sound manager exists.
		if (Sound.Manager && (NextState == States.World1 || NextState == States.World2 || NextState == States.World3 || NextState == States.TimeTrial || NextState == States.Tutorial))
		{
			Sound.Manager.Play("Tron", true);
		}
		// Set again because the earlier fade-out cleared it. This blocks new transitions until
		// EndLoading's fade finishes.
		isFading = true;
		parameters = new Hashtable();
		parameters["from"] = 0;
		parameters["to"] = 0.5f;
		parameters["time"] = 1;
		parameters["onupdate"] = "FadeUpdate";
		parameters["onupdateparams"] = "float";
		parameters["oncomplete"] = "EndLoading";
		iTween.ValueTo(base.gameObject, parameters);
	}

	/// <summary>
	/// Applies NextState and NextPlayState while the screen is dimmed, fades back out and clears
	/// isLoading. The isLoading check makes a call outside a load do nothing.
	/// </summary>
	public virtual void EndLoading()
	{
		if (isLoading)
		{
			State = NextState;
			PlayState = NextPlayState;
			Hashtable parameters = new Hashtable();
			parameters["from"] = 0.5f;
			parameters["to"] = 0;
			parameters["time"] = 1;
			parameters["onupdate"] = "FadeUpdate";
			parameters["onupdateparams"] = "float";
			parameters["oncomplete"] = "FadeState";
			parameters["oncompleteparams"] = false;
			iTween.ValueTo(base.gameObject, parameters);
			isLoading = false;
		}
	}

	/// <summary>
	/// Maps a completion time in seconds to 3, 2 or 1 stars using per-world, per-stage thresholds,
	/// and gives 0 for an unknown world or stage. Bounds are inclusive: for world 4, stage 2, a
	/// time of 50 gives 3, 65 gives 2 and 81 gives 1. Every path in the inner switches returns, so
	/// no case falls through.
	/// </summary>
	public virtual int GetStageRank(int iWorld, int iStage, int iTime)
	{
		switch (iWorld)
		{
		default:
			return 0;
		case 3:
			switch (iStage)
			{
			default:
				return 0;
			case 1:
				if (iTime <= 80)
				{
					return 3;
				}
				if (iTime > 80 && iTime <= 120)
				{
					return 2;
				}
				return 1;
			case 2:
				if (iTime <= 60)
				{
					return 3;
				}
				if (iTime > 60 && iTime <= 120)
				{
					return 2;
				}
				return 1;
			}
		case 4:
			switch (iStage)
			{
			default:
				return 0;
			case 1:
				if (iTime <= 30)
				{
					return 3;
				}
				if (iTime > 30 && iTime <= 60)
				{
					return 2;
				}
				return 1;
			case 2:
				if (iTime <= 50)
				{
					return 3;
				}
				if (iTime > 50 && iTime <= 80)
				{
					return 2;
				}
				return 1;
			case 3:
				if (iTime <= 75)
				{
					return 3;
				}
				if (iTime > 75 && iTime <= 100)
				{
					return 2;
				}
				return 1;
			}
		case 5:
			switch (iStage)
			{
			default:
				return 0;
			case 1:
				if (iTime <= 60)
				{
					return 3;
				}
				if (iTime > 60 && iTime <= 120)
				{
					return 2;
				}
				return 1;
			case 2:
				if (iTime <= 60)
				{
					return 3;
				}
				if (iTime > 60 && iTime <= 120)
				{
					return 2;
				}
				return 1;
			case 3:
				if (iTime <= 60)
				{
					return 3;
				}
				if (iTime > 60 && iTime <= 120)
				{
					return 2;
				}
				return 1;
			}
		}
	}

	/// <summary>
	/// Returns a hint naming the next better threshold from the same table as GetStageRank. Gives a
	/// single space when the time already earns 3 stars, and null for an unknown world or stage.
	/// Example: world 3, stage 1 at 100 seconds is in the 2-star band and gets the 01:20 hint.
	/// </summary>
	public virtual string GetStageTime(int iWorld, int iStage, int iTime)
	{
		switch (iWorld)
		{
		default:
			return null;
		case 3:
			switch (iStage)
			{
			default:
				return null;
			case 1:
				if (iTime > 80 && iTime <= 120)
				{
					return "Try   finishing   in   less   than   01:20   to   get   3   stars";
				}
				if (iTime > 120)
				{
					return "Try   finishing   in   less   than   02:00   to   get   2   stars";
				}
				return " ";
			case 2:
				if (iTime > 60 && iTime <= 120)
				{
					return "Try   finishing   in   less   than   01:00   to   get   3   stars";
				}
				if (iTime > 120)
				{
					return "Try   finishing   in   less   than   02:00   to   get   2   stars";
				}
				return " ";
			}
		case 4:
			switch (iStage)
			{
			default:
				return null;
			case 1:
				if (iTime > 30 && iTime <= 60)
				{
					return "Try   finishing   in   less   than   00:30   to   get   3   stars";
				}
				if (iTime > 60)
				{
					return "Try   finishing   in   less   than   01:00   to   get   2   stars";
				}
				return " ";
			case 2:
				if (iTime > 50 && iTime <= 80)
				{
					return "Try   finishing   in   less   than   00:50   to   get   3   stars";
				}
				if (iTime > 80)
				{
					return "Try   finishing   in   less   than   01:20   to   get   2   stars";
				}
				return " ";
			case 3:
				if (iTime > 75 && iTime <= 100)
				{
					return "Try   finishing   in   less   than   01:15   to   get   3   stars";
				}
				if (iTime > 100)
				{
					return "Try   finishing   in   less   than   01:40   to   get   2   stars";
				}
				return " ";
			}
		case 5:
			switch (iStage)
			{
			default:
				return null;
			case 1:
				if (iTime > 60 && iTime <= 120)
				{
					return "Try   finishing   in   less   than   01:00   to   get   3   stars";
				}
				if (iTime > 120)
				{
					return "Try   finishing   in   less   than   02:00   to   get   2   stars";
				}
				return " ";
			case 2:
				if (iTime > 60 && iTime <= 120)
				{
					return "Try   finishing   in   less   than   01:00   to   get   3   stars";
				}
				if (iTime > 120)
				{
					return "Try   finishing   in   less   than   02:00   to   get   2   stars";
				}
				return " ";
			case 3:
				if (iTime > 60 && iTime <= 120)
				{
					return "Try   finishing   in   less   than   01:00   to   get   3   stars";
				}
				if (iTime > 120)
				{
					return "Try   finishing   in   less   than   02:00   to   get   2   stars";
				}
				return " ";
			}
		}
	}

	public virtual void SetStageRecord(int iVal)
	{
		// GetStageRank receives the numeric State value, so ranks are non-zero only for states
		// whose value is 3, 4 or 5.
		int rank = GetStageRank((int)State, Stage, iVal);
		switch (State)
		{
		case States.World1:
			switch (Stage)
			{
			case 1:
				// A world time replaces the record only when strictly lower, and the rank is
				// stored with it. An equal time therefore keeps the older rank.
				if (iVal < PlayerPref.GetInt("World1Stage1Time"))
				{
					PlayerPref.SetInt("World1Stage1Time", iVal);
					PlayerPref.SetInt("World1Stage1Rank", rank);
				}
				// The next stage unlocks on every finish when NoTimeLimit is set, even without a
				// new record.
				if (GetBool("NoTimeLimit") && !GetBool("World1Stage2Unlocked"))
				{
					SetBool("World1Stage2Unlocked", true);
				}
				break;
			case 2:
				if (iVal < PlayerPref.GetInt("World1Stage2Time"))
				{
					PlayerPref.SetInt("World1Stage2Time", iVal);
					PlayerPref.SetInt("World1Stage2Rank", rank);
				}
				break;
			}
			break;
		case States.World2:
			switch (Stage)
			{
			case 1:
				Debug.Log(iVal + " vs " + PlayerPref.GetInt("World2Stage1Time"));
				if (iVal < PlayerPref.GetInt("World2Stage1Time"))
				{
					PlayerPref.SetInt("World2Stage1Time", iVal);
					PlayerPref.SetInt("World2Stage1Rank", rank);
				}
				if (GetBool("NoTimeLimit") && !GetBool("World2Stage2Unlocked"))
				{
					SetBool("World2Stage2Unlocked", true);
				}
				break;
			case 2:
				Debug.Log(iVal + " vs " + PlayerPref.GetInt("World2Stage2Time"));
				if (iVal < PlayerPref.GetInt("World2Stage2Time"))
				{
					PlayerPref.SetInt("World2Stage2Time", iVal);
					PlayerPref.SetInt("World2Stage2Rank", rank);
				}
				if (GetBool("NoTimeLimit") && !GetBool("World2Stage3Unlocked"))
				{
					SetBool("World2Stage3Unlocked", true);
				}
				break;
			case 3:
				Debug.Log(iVal + " vs " + PlayerPref.GetInt("World2Stage3Time"));
				if (iVal < PlayerPref.GetInt("World2Stage3Time"))
				{
					PlayerPref.SetInt("World2Stage3Time", iVal);
					PlayerPref.SetInt("World2Stage3Rank", rank);
				}
				break;
			}
			break;
		case States.World3:
			switch (Stage)
			{
			case 1:
				if (iVal < PlayerPref.GetInt("World3Stage1Time"))
				{
					PlayerPref.SetInt("World3Stage1Time", iVal);
					PlayerPref.SetInt("World3Stage1Rank", rank);
				}
				// World 3 unlocks its next stage after any finish, without the NoTimeLimit check
				// used for the other worlds.
				if (!GetBool("World3Stage2Unlocked"))
				{
					SetBool("World3Stage2Unlocked", true);
				}
				break;
			case 2:
				if (iVal < PlayerPref.GetInt("World3Stage2Time"))
				{
					PlayerPref.SetInt("World3Stage2Time", iVal);
					PlayerPref.SetInt("World3Stage2Rank", rank);
				}
				if (!GetBool("World3Stage3Unlocked"))
				{
					SetBool("World3Stage3Unlocked", true);
				}
				break;
			case 3:
				if (iVal < PlayerPref.GetInt("World3Stage3Time"))
				{
					PlayerPref.SetInt("World3Stage3Time", iVal);
					PlayerPref.SetInt("World3Stage3Rank", rank);
				}
				break;
			}
			break;
		case States.TimeTrial:
			// The time trial keeps the higher value, unlike the world stages, and stores no rank.
			if (iVal > PlayerPref.GetInt("TimeTrialTime"))
			{
				PlayerPref.SetInt("TimeTrialTime", iVal);
			}
			break;
		}
	}

	/// <summary>
	/// Applies an upgrade pack by number, and other values do nothing. Packs 1 to 3 all set
	/// NoTimeLimit. Pack 1 adds one saved life, pack 2 unlocks the time trial and adds three Styles
	/// credits, and pack 3 sets Lives to exactly 9 rather than adding. Only PlayerPref changes, not
	/// the static Lives.
	/// </summary>
	public static void UnlockUpgrades(int iVal)
	{
		switch (iVal)
		{
		case 1:
			PlayerPref.SetInt("Lives", PlayerPref.GetInt("Lives") + 1);
			SetBool("NoTimeLimit", true);
			break;
		case 2:
			SetBool("TimeTrialUnlocked", true);
			SetBool("NoTimeLimit", true);
			PlayerPref.SetInt("Styles", PlayerPref.GetInt("Styles") + 3);
			break;
		case 3:
			SetBool("World3Unlocked", true);
			SetBool("NoTimeLimit", true);
			SetBool("TimeTrialUnlocked", true);
			PlayerPref.SetInt("Lives", 9);
			break;
		// Pack 4 sets the ball style unlock flags listed below.
		case 4:
			SetBool("USAUnlocked", true);
			SetBool("UKUnlocked", true);
			SetBool("CanadaUnlocked", true);
			SetBool("AustraliaUnlocked", true);
			SetBool("BrazilUnlocked", true);
			SetBool("ChinaUnlocked", true);
			SetBool("FranceUnlocked", true);
			SetBool("GermanyUnlocked", true);
			SetBool("HKUnlocked", true);
			SetBool("JapanUnlocked", true);
			SetBool("SpainUnlocked", true);
			SetBool("TennisUnlocked", true);
			SetBool("HappyUnlocked", true);
			SetBool("AngryUnlocked", true);
			SetBool("CrazyUnlocked", true);
			SetBool("CheeseUnlocked", true);
			SetBool("SteelUnlocked", true);
			SetBool("RubberUnlocked", true);
			break;
		}
	}

	public virtual string TimeFormat(int sVal)
	{
		// Converts whole seconds to mm:ss, so 85 gives 01:25.
		int minutes = sVal / 60;
		int seconds = sVal % 60;
		return string.Format("{0:00}:{1:00}", minutes, seconds);
	}

	public virtual void Main()
	{
		// Looks up the Game component in the loaded scene and publishes it as Manager. If none is
		// found, Manager stays null and a message is logged.
		Manager = (Game)UnityEngine.Object.FindObjectOfType(typeof(Game));
		if (Manager == null)
		{
			Debug.Log("Could not locate the Game Manager.");
		}
	}
}
