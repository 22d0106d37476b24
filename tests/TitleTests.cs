/*
 * Drives the game's title screens end to end: each test starts a fresh launch through HostRun with
 * a prefs file, types taps, keys and frame counts, and checks the printed show blocks. Launched
 * prepares a prefs path that has already had one launch, plus saved values. Play prepends the
 * splash-and-tap Boot and splits the output into one block per show, with the device lines printed
 * around it. Menu asserts that a block is the title menu. Taps use the centres the blocks print,
 * such as 640 96 for Challenge, 640 240 for Options, 640 312 for Extras, 640 384 for Help and 120
 * 408 for Back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The title side played from the start: the title menu, the first-run screen and each menu's work,
/// by typed commands on the host's own levels (button centres as `show` prints them).
/// </summary>
public class TitleTests
{
	/// <summary>Splash, then a tap on it: the title menu (or the first-run screen on a first launch).</summary>
	const string Boot = "frames 5\ntap 400 240\nframes 40\n";

	/// <summary>A prefs file past its first launch, with these saved values written through the game's PlayerPref.</summary>
	static string Launched(params (string key, int value)[] values)
	{
		string prefs = HostRun.NewPrefs();
		// A two-frame launch counts a launch on this path, so later launches here open the title
		// menu, not the first-run screen.
		HostRun.Run("frames 2\n", prefs);
		// These are set after that launch has returned, so it never sees them; only later launches
		// on this path do.
		foreach ((string key, int value) in values) PlayerPref.SetInt(key, value);
		return prefs;
	}

	/// <summary>
	/// Runs the commands after Boot; returns one block per `show`: its lines, then what the device
	/// printed since the show before (what it printed after the last show ends the last block).
	/// </summary>
	static string[] Play(string prefs, string commands, string platform = "Android", Action beforeStart = null)
	{
		// shows holds one growing block per state line, before[i] keeps the device lines printed
		// between show i-1 and show i, and device collects the lines since the latest show.
		List<string> shows = new List<string>(), before = new List<string>();
		string device = "";
		// Carriage returns are dropped so Windows line endings split the same way; the empty piece
		// after the final newline adds one blank line to device.
		foreach (string line in HostRun.Run(Boot + commands, prefs, platform, beforeStart).Replace("\r", "").Split('\n'))
		{
			// A state line opens a new block and closes off the device lines gathered before it;
			// element lines belong to the latest block.
			if (line.StartsWith("state ")) { shows.Add(line + "\n"); before.Add(device); device = ""; }
			else if (Regex.IsMatch(line, "^(sprite|button|toggle|slider|text) ")) shows[shows.Count - 1] += line + "\n";
			else device += line + "\n";
		}
		// Example: the output lines sound: A, state X, button b, quit give one block holding the
		// state and button lines, then sound: A, then quit, because only the last block takes what
		// follows the final show.
		return shows.Select((show, i) => show + before[i] + (i == shows.Count - 1 ? device : "")).ToArray();
	}

	static void Menu(string block)
	{
		// The trailing space makes the title field exactly Start.
		Assert.StartsWith("state Title title Start ", block);
		// All five title entries must print as buttons, not only as sprites.
		foreach (string b in new[] { "Challenge", "GlobalChallenge", "Options", "Extras", "Help" }) Assert.Contains("button btn_" + b + "_N.png", block);
	}

	[Fact]
	public void FirstRunOffersTutorialOrTitleAndTheSecondLaunchGoesToTitle()
	{
		string prefs = HostRun.NewPrefs();
		// A fresh path is a first launch, so the first show is the first-run screen; its
		// right-hand button (560 288) goes on to the title menu.
		string[] s = Play(prefs, "show\ntap 560 288\nframes 40\nshow\n");
		Assert.StartsWith("state PostIntro ", s[0]);
		Assert.Contains("button btn_Tutorial_N.png 240,288", s[0]);
		Assert.Contains("button btn_MainMenu_N.png 560,288", s[0]);
		Assert.DoesNotContain("btn_Challenge_N.png", s[0]);
		Menu(s[1]);

		// The same path again is a second launch, so Boot lands straight on the menu.
		Menu(Play(prefs, "show\n")[0]);

		// Another fresh path takes the first-run Tutorial button instead; 240 frames cover the
		// fade and the loading screen.
		s = Play(HostRun.NewPrefs(), "tap 240 288\nframes 240\nshow\n");
		Assert.StartsWith("state Tutorial title Start play Start tutorial Controls upgrade Select level 2 ", s[0]);
	}

	[Fact]
	public void TitleMenuButtonsReachTheirScreensAndBackOrEscapeReturns()
	{
		// Screens are left alternately by Back (120 408) and by Escape, so both ways back are
		// checked against Menu.
		string[] s = Play(Launched(),
			"show\ntap 640 96\nframes 40\nshow\ntap 120 408\nframes 40\nshow\n" +
			"tap 640 240\nframes 40\nshow\nkey escape\nframes 40\nshow\n" +
			"tap 640 312\nframes 40\nshow\ntap 120 408\nframes 40\nshow\n" +
			"tap 640 384\nframes 40\nshow\nkey escape\nframes 40\nshow\nkey escape\nframes 1\nshow\n");
		Menu(s[0]);
		// The button sound was printed between the first and second show, so Play attaches it to
		// block 1.
		Assert.Contains("sound: ButtonSelect", s[1]);
		Assert.StartsWith("state Title title Challenge ", s[1]);
		Assert.Contains("button btn_Undiscovered_N.png 640,144", s[1]);
		Assert.DoesNotContain("btn_Options_N.png", s[1]);
		Menu(s[2]);
		Assert.StartsWith("state Title title Options ", s[3]);
		Menu(s[4]);
		Assert.StartsWith("state Title title Extras ", s[5]);
		Menu(s[6]);
		Assert.StartsWith("state Title title Help ", s[7]);
		Menu(s[8]);
		// Escape on the menu itself quits, as on the splash: the host stops before the last show.
		Assert.Equal(9, s.Length);
		// quit is printed after the ninth show, so it lands in the last block as trailing device
		// output.
		Assert.Contains("\nquit\n", s[8]);
	}

	[Fact]
	public void GlobalChallengeOffersItsUpgradeUntilUnlockedThenStartsTheTimeTrial()
	{
		// Without TimeTrialUnlocked, the tap at 640 168 opens the time trial's upgrade offer
		// instead of the game.
		string[] s = Play(Launched(), "tap 640 168\nframes 40\nshow\n");
		Assert.StartsWith("state Title title Upgrades play Start tutorial Start upgrade TimeTrial ", s[0]);
		Assert.Contains("text \"Global   Challenge   Upgrade\"", s[0]);
		Assert.Contains("button btn_Yes_N.png", s[0]);

		// Unlocked, the same tap starts the time trial, and the saved Lives of 5 carry into its
		// state line.
		s = Play(Launched(("TimeTrialUnlocked", 1), ("Lives", 5)), "tap 640 168\nframes 240\nshow\n");
		Assert.StartsWith("state TimeTrial title Start play Intro tutorial Start upgrade Select level 6 lives 5 ", s[0]);
	}

	[Fact]
	public void WithoutExtrasTheExtrasButtonOpensTheBallStyles()
	{
		// beforeStart runs after ResetStatics, so NoExtras holds for this launch only, and the
		// next Run puts it back.
		string[] s = Play(Launched(), "tap 640 312\nframes 40\nshow\n", beforeStart: () => Game.NoExtras = true);
		Assert.StartsWith("state Title title Customization ", s[0]);
	}

	[Fact]
	public void ChallengeOpensTheThreeWorldsWithUltramazeLockedUntilUnlocked()
	{
		// 640 144 and 640 240 open the first two worlds, left by Escape and by Back; 640 336 is
		// the Ultramaze slot.
		string[] s = Play(Launched(),
			"tap 640 96\nframes 40\nshow\ntap 640 144\nframes 40\nshow\nkey escape\nframes 40\ntap 640 240\nframes 40\nshow\ntap 120 408\nframes 40\ntap 640 336\nframes 40\nshow\n");
		// Locked, Ultramaze prints as a sprite, not a button.
		Assert.Contains("sprite btn_Ultramaze_L.png 640,336", s[0]);
		Assert.DoesNotContain("btn_Ultramaze_N.png", s[0]);
		Assert.StartsWith("state Title title World1Stages ", s[1]);
		Assert.StartsWith("state Title title World2Stages ", s[2]);
		// The lock is only a picture: tapping it stays on the challenge menu.
		Assert.StartsWith("state Title title Challenge ", s[3]);

		// Saving World3Unlocked turns the slot into a button that opens World3Stages.
		s = Play(Launched(("World3Unlocked", 1)), "tap 640 96\nframes 40\nshow\ntap 640 336\nframes 40\nshow\n");
		Assert.Contains("button btn_Ultramaze_N.png 640,336", s[0]);
		Assert.DoesNotContain("btn_Ultramaze_L.png", s[0]);
		Assert.StartsWith("state Title title World3Stages ", s[1]);
	}

	[Fact]
	public void StageMenuShowsRanksAndLocksAndAStageStartsAtItsCheckpoint()
	{
		// Stage 1 has rank 3, and stage 2 has rank 2 and is unlocked; stage 3 has neither, so it
		// shows 0 stars and no button.
		string prefs = Launched(("World2Stage1Rank", 3), ("World2Stage2Rank", 2), ("World2Stage2Unlocked", 1));
		// Tapping stage 2 (640 288) brings up the loading screen, and 200 more frames reach the
		// world.
		string[] s = Play(prefs, "tap 640 96\nframes 40\ntap 640 240\nframes 40\nshow\ntap 640 288\nframes 40\nshow\nframes 200\nshow\n");
		Assert.Contains("button Stage1_3Star_N.png 640,192", s[0]);
		Assert.Contains("button Stage2_2Star_N.png 640,288", s[0]);
		Assert.Contains("sprite Stage3_0Star_N.png 640,384", s[0]);
		Assert.DoesNotContain("button Stage3", s[0]);
		Assert.StartsWith("state Loading ", s[1]);
		Assert.Contains("sprite LoadingBG.jpg", s[1]);
		Assert.StartsWith("state World2 title World2Stages play Intro tutorial Start upgrade Select level 4 ", s[2]);
		// Stage 2 of Titan starts at checkpoint 7, not at the world's start.
		Assert.Contains("ball (28.0,0.5,0.0)", s[2]);
	}

	[Fact]
	public void OptionsBackOrEscapeSavesTheSettings()
	{
		string prefs = Launched();
		// Full tilt, the slider a quarter along (95), sound off, Info, Back.
		string[] s = Play(prefs, "tap 640 240\nframes 40\ntap 624 152\nframes 2\ntap 352 291\nframes 2\ntap 376 344\nframes 2\nshow\ntap 624 344\nframes 2\ntap 400 432\nframes 40\nshow\n");
		Assert.Contains("toggle btn_Radio_On.png 624,152", s[0]);
		Assert.Contains("toggle btn_Radio_Off.png 624,214", s[0]);
		Assert.Contains("slider SliderBG.png 384,291 0.25", s[0]);
		Assert.Contains("toggle btn_Radio_Off.png 376,344", s[0]);
		Assert.Contains("url: http://www.studio.example/?page_id=584", s[1]);
		Assert.DoesNotContain("sound:", s[1]);
		Menu(s[1]);

		// A new launch keeps them; changes left by Escape are kept too.
		s = Play(prefs, "tap 640 240\nframes 40\nshow\ntap 376 214\nframes 2\nkey escape\nframes 40\n");
		// This block was shown before the 376 214 tap, so it holds the first launch's saved
		// settings, with sound still silent.
		Assert.DoesNotContain("sound:", s[0]);
		Assert.Contains("toggle btn_Radio_On.png 624,152", s[0]);
		Assert.Contains("slider SliderBG.png 384,291 0.25", s[0]);
		// A third launch shows that the toggle change left by Escape was saved.
		s = Play(prefs, "tap 640 240\nframes 40\nshow\n");
		Assert.Contains("toggle btn_Radio_Off.png 624,152", s[0]);
		Assert.Contains("toggle btn_Radio_On.png 376,214", s[0]);
	}

	[Fact]
	public void ExtrasOpenUpgradesLeaderboardStylesAndMoreApps()
	{
		// Shared by both platforms: leaderboard (640 192) and more apps (640 384) print device
		// lines; Upgrades (640 96) and styles (640 288) are opened and left by Escape; Back
		// returns to the menu.
		const string commands = "tap 640 312\nframes 40\ntap 640 192\nframes 2\ntap 640 384\nframes 2\nshow\ntap 640 96\nframes 40\nshow\nkey escape\nframes 40\ntap 640 288\nframes 40\nshow\nkey escape\nframes 40\ntap 120 408\nframes 40\nshow\n";
		string[] s = Play(Launched(), commands);
		// s[0] carries every device line printed before the first show, the leaderboard and
		// more-apps calls among them.
		Assert.Contains("openfeint: OpenDashboard", s[0]);
		Assert.Matches("url: https://[^ ]+/moreapps/android/", s[0]);
		Assert.StartsWith("state Title title Upgrades ", s[1]);
		Assert.StartsWith("state Title title Customization ", s[2]);
		Menu(s[3]);

		// On IPhonePlayer the same leaderboard tap goes to Game Center instead.
		s = Play(Launched(), commands, "IPhonePlayer");
		Assert.Contains("gamecenter: showLeaderboardWithTimeScope AllTime", s[0]);
		Assert.DoesNotContain("openfeint", s[0]);
	}

	[Fact]
	public void UpgradesSpendEpointsOrFailToTheStoreAndFreePointsFollowOffers()
	{
		// With 300 epoints, the upgrade at 200 336 is bought and confirmed at 264 424, then after
		// Back (400 432) the one at 600 336 is tried with none left.
		string[] s = Play(Launched(("Epoints", 300)),
			"tap 640 312\nframes 40\ntap 640 96\nframes 40\nshow\ntap 200 336\nframes 2\ntap 264 424\nframes 2\nshow\ntap 400 432\nframes 2\nshow\n" +
			"tap 600 336\nframes 2\ntap 264 424\nframes 2\nshow\ntap 264 424\nframes 2\nshow\ntap 600 432\nframes 40\nshow\n");
		Assert.Contains("text \"300   EPOINTS\"", s[0]);
		Assert.Contains("button btn_FreePoints.png 200,432", s[0]);
		// The purchase took all 300 epoints.
		Assert.Contains("upgrade Success level 0 lives 2 epoints 0 ", s[1]);
		Assert.Contains("text \"Congratulations!\"", s[1]);
		// Back to the list: the bought upgrade is greyed, the other still offered.
		Assert.Contains("sprite btn_UpgradeBig_N.png 200,336", s[2]);
		Assert.Contains("button btn_UpgradeBig_N.png 600,336", s[2]);
		Assert.Contains("upgrade UltraFail ", s[3]);
		Assert.Contains("enough   epoints", s[3]);
		// Confirming again on the failure screen goes to the store; the purchase is reported
		// unpaid, and the upgrade list is back.
		Assert.Matches("store: purchase [^ ]+800_ePoints -> unpaid", s[4]);
		Assert.Contains("upgrade Select ", s[4]);
		Assert.StartsWith("state Title title Extras ", s[5]);

		// An empty offer list, opened before the launch starts and deleted once Play has returned.
		string offers = Path.GetTempFileName();
		File.WriteAllText(offers, "[]");
		s = Play(Launched(), "tap 640 312\nframes 40\ntap 640 96\nframes 40\nshow\n", beforeStart: () => AdNetwork.Open(offers));
		File.Delete(offers);
		// With no offers there is a close button and no free points button.
		Assert.Contains("button btn_Close_N.png", s[0]);
		Assert.DoesNotContain("btn_FreePoints.png", s[0]);
	}

	[Fact]
	public void StylesPageAroundUnlockWithACreditAndTheChosenOneDressesTheNextBall()
	{
		// One style credit to spend.
		string prefs = Launched(("Styles", 1));
		string[] s = Play(prefs,
			"tap 640 312\nframes 40\ntap 640 288\nframes 40\nshow\ntap 200 432\nframes 2\nshow\ntap 600 432\nframes 2\n" +
			"tap 400 338\nframes 2\nshow\ntap 400 338\nframes 2\nshow\ntap 640 338\nframes 40\nshow\n");
		Assert.Contains("text \"Silver   Ball\" 160,278", s[0]);
		Assert.Contains("button btn_Unlock_N.png 400,338", s[0]);
		// Prev from the first page wraps to the last: styles 16 to 18.
		Assert.Contains("text \"Crazy   Ball\" 160,278", s[1]);
		Assert.Contains("text \"Steel   Ball\" 640,278", s[1]);
		// Next wraps back; the credit unlocks USA, then Select makes it the style.
		Assert.Contains("button btn_Select_N.png 400,338", s[2]);
		Assert.Contains("sprite btn_Selected.png 400,338", s[3]);
		// No credit left: UK's Unlock sends to the upgrades.
		Assert.StartsWith("state Title title Upgrades ", s[4]);

		// A new launch on the same prefs plays World1's first stage, and the ball wears the style
		// chosen before.
		s = Play(prefs, "tap 640 96\nframes 40\ntap 640 144\nframes 40\ntap 640 192\nframes 240\nshow\n");
		Assert.StartsWith("state World1 ", s[0]);
		Assert.Contains(" material USA", s[0]);
	}

	[Fact]
	public void HelpInstructionsWrapAndCloseAndTutorialStartsTheTutorial()
	{
		// On the instructions, prev (200 432) from page 1 wraps to page 6, next (600 432) wraps
		// back, and close (400 432) returns to Help; then 640 288 starts the tutorial.
		string[] s = Play(Launched(),
			"tap 640 384\nframes 40\ntap 640 192\nframes 40\nshow\ntap 200 432\nframes 2\nshow\ntap 600 432\nframes 2\nshow\ntap 400 432\nframes 40\nshow\ntap 640 288\nframes 240\nshow\n");
		Assert.Contains("sprite Instructions01.png", s[0]);
		Assert.Contains("sprite Instructions06.png", s[1]);
		Assert.DoesNotContain("Instructions01", s[1]);
		Assert.Contains("sprite Instructions01.png", s[2]);
		Assert.StartsWith("state Title title Help ", s[3]);
		Assert.StartsWith("state Tutorial ", s[4]);
		// The tutorial begins at its Controls step.
		Assert.Contains("tutorial Controls upgrade Select level 2 ", s[4]);
	}
}
