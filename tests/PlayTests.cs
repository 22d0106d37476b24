/*
 * Each test types commands into HostRun.Run as a player would: taps at screen points, frame
 * counts, trigger entries and exits, tilts, and show, which prints a state line followed by what
 * is on screen. The constants and helpers build the usual routes through the menus, and a prefs
 * file from HostRun.NewPrefs carries progress between runs within one test, which is why later
 * runs use Launch(false). Shows cuts the output into one block per show, so each test's asserts
 * index those blocks in the order the shows were typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing the game, each part run from the start as a player types them: the title menus to a stage, the
/// host's play levels, the notices' buttons. Points tapped are the centres `show` prints.
/// </summary>
public class PlayTests
{
	/// <summary>
	/// The splash needs a tap at the centre, then 60 frames to reach the next screen.
	/// </summary>
	const string Splash = "frames 5\ntap 400 240\nframes 60\n";
	// The notices' bottom row: Retry / Rate, Continue / Upgrade, Main Menu.
	const string Left = "tap 200 432\n", Middle = "tap 400 432\n", Right = "tap 600 432\n";
	/// <summary>
	/// Taps the middle of the bottom row, then gives the next screen 3 frames.
	/// </summary>
	const string Continue = Middle + "frames 3\n";
	/// <summary>
	/// The notices' single OK button sits at the same point as Middle.
	/// </summary>
	const string Ok = "tap 400 432\nframes 3\n";
	/// <summary>
	/// Dismisses the touch-to-start notice and lets the ball settle for 10 frames.
	/// </summary>
	const string Touch = "tap 400 240\nframes 10\n";
	/// <summary>
	/// Two taps on the title's right column, each followed by 40 frames for the screen change.
	/// </summary>
	const string ToWorld1Menu = "tap 640 96\nframes 40\ntap 640 144\nframes 40\n";

	/// <summary>A launch to the title menu: the first one of a prefs file passes the first-run screen.</summary>
	static string Launch(bool firstRun = true)
	{
		// Only a fresh prefs file shows the first-run screen; tapping 560 288 on it goes to the
		// title, while the tutorial test taps 240 288 instead.
		return Splash + (firstRun ? "tap 560 288\nframes 40\n" : "");
	}

	/// <summary>From the title to World 1's stage: loading, intro flight, then the touch-to-start notice.</summary>
	static string World1Stage(int stage)
	{
		// Stage 1 sits at y 192, any other stage at 288; 330 frames are 60 of loading, 150 of
		// intro flight and 120 more until the touch notice, the same counts the stage test shows.
		return ToWorld1Menu + "tap 640 " + (stage == 1 ? 192 : 288) + "\nframes 330\n";
	}

	static string Checkpoints(int from, int to, int framesBetween)
	{
		// Checkpoints(1, 12, 30) gives twelve "frames 30" and "enter CPi" pairs for CP1 to CP12,
		// then 2 frames so the last entry is handled.
		return string.Concat(Enumerable.Range(from, to - from + 1).Select(i => "frames " + framesBetween + "\nenter CP" + i + "\n")) + "frames 2\n";
	}

	/// <summary>Falls out of the maze and touches the notice away, n times.</summary>
	static string Falls(int n)
	{
		// Each fall leaves the Bounds trigger, waits 2 frames for the notice, taps it away and
		// gives the respawn 15 frames.
		return string.Concat(Enumerable.Repeat("exit Bounds\nframes 2\ntap 400 240\nframes 15\n", n));
	}

	/// <summary>Buys the time trial on the title's Global Challenge offer, the store paying this once.</summary>
	static void UnlockTimeTrial(string prefs, string platform)
	{
		// The platform is passed through so the purchase goes to that platform's store.
		HostRun.Run(Launch() + "tap 640 168\nframes 60\ntap 264 424\nframes 5\ntap 264 424\nframes 30\n", prefs, platform, () => AppStore.PayNext());
	}

	/// <summary>What each `show` printed: its state line and the lines of what the screen shows.</summary>
	static List<string> Shows(string output)
	{
		// Lines before the first state line are dropped, and only sprite, button, text, toggle and
		// slider lines join a block, so lines such as "sound:" or "url:" belong to none.
		List<string> shows = new List<string>();
		foreach (string line in output.Split('\n'))
		{
			if (line.StartsWith("state ")) shows.Add(line);
			else if (shows.Count > 0 && Regex.IsMatch(line, "^(sprite|button|text|toggle|slider) ")) shows[shows.Count - 1] += "\n" + line;
		}
		return shows;
	}

	static float BallX(string show)
	{
		// The invariant culture makes the "." of the printed x parse the same under any locale.
		return float.Parse(Regex.Match(show, @"ball \((-?[\d.]+),").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void TutorialLeadsFromControlsThroughItsCheckpointsBackToTheTitle()
	{
		// Ok and "enter CP" steps walk every tutorial page; the tilts test that a level device
		// counts down, a tilt holds the ball, and after Start a tilt rolls it.
		string o = HostRun.Run(Splash + "tap 240 288\nframes 200\nshow\n" + Ok + "show\nenter CP1\nframes 3\nshow\n" + Ok + "show\n" + Ok + "show\nframes 40\nshow\n"
			+ "tilt 0.5 0\nframes 120\nshow\ntilt 0 0\nframes 100\nshow\ntilt 0 0.5\nframes 30\nshow\nenter CP2\nframes 3\nshow\n" + Ok + "enter CP3\nframes 3\nshow\n" + Ok + "frames 200\nshow\n", HostRun.NewPrefs());
		List<string> s = Shows(o);
		Assert.Contains("state Tutorial", s[0]);
		Assert.Contains("tutorial Controls", s[0]);
		Assert.Contains("sprite Tutorial01.png", s[0]);
		Assert.Contains("tutorial TiltMeter", s[1]);
		Assert.DoesNotContain("Tutorial01.png", s[1]);
		Assert.Contains("tutorial Checkpoint1", s[2]);
		Assert.Contains("sprite Tutorial06.png", s[2]);
		// Entering CP1 in the tutorial already earns an epoint.
		Assert.Contains("epoints 1 ", s[2]);
		Assert.Contains("tutorial Vertical", s[3]);
		Assert.Contains("sprite Tutorial07.png", s[3]);
		// Balance counts 3-2-1 while the device is level; a tilt stops the count and holds the ball.
		Assert.Contains("tutorial Balance", s[4]);
		Assert.Contains("sprite Tutorial04_3.png", s[4]);
		Assert.Contains("sprite Tutorial04_2.png", s[5]);
		Assert.Contains("tutorial Balance", s[6]);
		Assert.DoesNotContain("Tutorial04_", s[6]);
		// During the Balance count a tilt of 0.5 0 leaves the ball at x 0.
		Assert.Equal(0, BallX(s[6]));
		Assert.Contains("tutorial Start", s[7]);
		Assert.True(BallX(s[8]) > 1, s[8]);
		Assert.Contains("tutorial Checkpoint2", s[9]);
		Assert.Contains("sprite Tutorial08.png", s[9]);
		Assert.Contains("tutorial End", s[10]);
		Assert.Contains("sprite Tutorial09.png", s[10]);
		Assert.Contains("state Title", s[11]);
		Assert.Contains("level 1 ", s[11]);
	}

	[Fact]
	public void StageLoadsFliesInAndWaitsForATouchThenTiltMovesTheBallExceptInDualControl()
	{
		string prefs = HostRun.NewPrefs();
		// 60, 150 and 120 frames between the shows land in the loading, intro and start phases in
		// turn.
		string o = HostRun.Run(Launch() + ToWorld1Menu + "tap 640 192\nframes 60\nshow\nframes 150\nshow\nframes 120\nshow\ntilt 0 0.5\nframes 30\nshow\ntap 400 240\nframes 30\nshow\n", prefs);
		List<string> s = Shows(o);
		Assert.Contains("state Loading", s[0]);
		Assert.Contains("sprite LoadingBG.jpg", s[0]);
		Assert.Contains("play Intro", s[1]);
		Assert.DoesNotContain("TouchStart.png", s[1]);
		Assert.Contains("play Start", s[2]);
		Assert.Contains("sprite TouchStart.png 400,240", s[2]);
		// Before the touch a tilt does nothing; after it the ball rolls along the tilt.
		Assert.Contains("ball (0.0,0.5,0.0)", s[3]);
		Assert.Contains("play Play", s[4]);
		Assert.DoesNotContain("TouchStart.png", s[4]);
		Assert.True(BallX(s[4]) > 1, s[4]);

		// Options: Joystick Only (Dual), Back saves it.
		o = HostRun.Run(Launch(false) + "tap 640 240\nframes 40\ntap 376 214\nframes 5\ntap 400 432\nframes 40\n" + World1Stage(1) + Touch + "tilt 0 0.5\nframes 30\nshow\n", prefs);
		s = Shows(o);
		Assert.Contains("play Play", s[0]);
		Assert.Contains("ball (0.0,0.5,0.0)", s[0]);
	}

	[Fact]
	public void CheckpointsCountOnlyInOrderAndAWrongOneAsksToRestartFromTheLast()
	{
		string yes = "tap 264 424\nframes 3\n", no = "tap 536 424\nframes 3\n";
		// CP1 twice, CP3 out of order, No, then CP2 and CP4 out of order, Yes, then a touch and
		// CP3.
		string o = HostRun.Run(Launch() + World1Stage(1) + Touch + "enter CP1\nframes 2\nenter CP1\nframes 2\nshow\nenter CP3\nframes 2\nshow\n" + no + "show\n"
			+ "enter CP2\nframes 2\nenter CP4\nframes 2\n" + yes + "show\nframes 15\nshow\n" + Touch + "enter CP3\nframes 2\nshow\n", HostRun.NewPrefs());
		List<string> s = Shows(o);
		// A checkpoint counts once.
		Assert.Contains("play Play", s[0]);
		Assert.Contains("epoints 1 ", s[0]);
		Assert.Contains("play WrongWay", s[1]);
		Assert.Contains("text \"Wrong   Way!\"", s[1]);
		Assert.Contains("epoints 1 ", s[1]);
		// No resumes; the order goes on from the last checkpoint.
		Assert.Contains("play Play", s[2]);
		Assert.DoesNotContain("Wrong", s[2]);
		// Yes puts the ball back at the last checkpoint (CP2) to wait for a touch.
		Assert.Contains("play Start", s[3]);
		Assert.Contains("epoints 2 ", s[3]);
		// x 8.0 is where CP2 puts the ball.
		Assert.Contains("ball (8.0,0.5,0.0)", s[3]);
		Assert.Contains("sprite TouchStart.png 400,240", s[4]);
		Assert.Contains("play Play", s[5]);
		Assert.Contains("epoints 3 ", s[5]);
	}

	[Fact]
	public void FallingOutCostsALifeRespawnsAtTheCheckpointAndEndsTheGameWhenNoneAreLeft()
	{
		// The ball rolls away from CP1 for 45 frames before falling, yet the respawn shows it back
		// at CP1's x 4.0.
		string o = HostRun.Run(Launch() + World1Stage(1) + Touch + "enter CP1\ntilt 0 0.5\nframes 45\ntilt 0 0\nexit Bounds\nframes 2\nshow\ntap 400 240\nframes 15\nshow\n"
			+ "exit Bounds\nframes 2\nshow\ntap 400 240\nframes 15\nshow\n", HostRun.NewPrefs());
		List<string> s = Shows(o);
		Assert.Contains("play Fallout", s[0]);
		Assert.Contains("lives 1 ", s[0]);
		Assert.Contains("sprite Fallout.png", s[0]);
		Assert.Contains("play Play", s[1]);
		Assert.Contains("ball (4.0,0.5,0.0)", s[1]);
		// A fall on the last life still shows its notice, now with lives 0; touching it away ends
		// the game.
		Assert.Contains("lives 0 ", s[2]);
		Assert.Contains("play GameOver", s[3]);
		Assert.Contains("text \"Game   Over\"", s[3]);
		Assert.Contains("button btn_Retry_N.png 200,432", s[3]);
		Assert.Contains("button btn_UpgradeBig_N.png 400,432", s[3]);
		Assert.Contains("button btn_MainMenu_N.png 600,432", s[3]);
	}

	[Fact]
	public void StaminaLastsThirtySecondsFromTheLastCheckpointAndRunningOutCostsALife()
	{
		// 750 frames after the touch and 750 after CP1 are still in play, since CP1 restarts the
		// count; 160 more run out. After the respawn 915 frames run out again.
		string o = HostRun.Run(Launch() + World1Stage(1) + Touch + "frames 750\nenter CP1\nframes 750\nshow\nframes 160\nshow\ntap 400 240\nframes 15\nshow\n"
			+ "frames 915\nshow\ntap 400 240\nframes 15\nshow\n", HostRun.NewPrefs());
		List<string> s = Shows(o);
		Assert.Contains("play Play", s[0]);
		Assert.Contains("play TimeOut", s[1]);
		Assert.Contains("sprite BallLost.png", s[1]);
		Assert.Contains("play Play", s[2]);
		Assert.Contains("lives 1 ", s[2]);
		Assert.Contains("ball (4.0,0.5,0.0)", s[2]);
		Assert.Contains("play TimeOut", s[3]);
		// The last ball is not spent: the game is over.
		Assert.Contains("play GameOver", s[4]);
		Assert.Contains("lives 1 ", s[4]);
	}

	[Fact]
	public void LevelEndShowsTheRunAndRetryRestartsTheStageWhileMainMenuLeaves()
	{
		// Twelve checkpoints 30 frames apart take 360 frames, shown as a record of 00:12 and three
		// stars. Left is Retry and Right is Main Menu.
		string o = HostRun.Run(Launch() + World1Stage(1) + Touch + Checkpoints(1, 12, 30) + "show\n" + Left + "frames 15\nshow\n" + Touch + "enter CP1\nframes 2\nshow\n"
			+ Checkpoints(2, 12, 30) + Right + "frames 200\nshow\n", HostRun.NewPrefs());
		List<string> s = Shows(o);
		Assert.Contains("play LevelEnd", s[0]);
		Assert.Contains("text \"Stage   1   Complete!\"", s[0]);
		Assert.Contains("sprite 3Star.png", s[0]);
		Assert.Contains("text \"Record:   00:12\"", s[0]);
		Assert.Contains("text \"Woah!   What   an   awesome   run!\"", s[0]);
		Assert.Contains("play Start", s[1]);
		Assert.Contains("ball (0.0,0.5,0.0)", s[1]);
		Assert.Contains("sprite TouchStart.png", s[1]);
		Assert.Contains("play Play", s[2]);
		// Epoints go on from the 12 of the first run: CP1 again makes 13.
		Assert.Contains("epoints 13 ", s[2]);
		Assert.Contains("state Title title Start", s[3]);
		Assert.Contains("level 1 ", s[3]);
	}

	[Fact]
	public void OnlyABetterTimeReplacesTheStageRecordAndRankAndEachFreshStartRestartsTheClock()
	{
		// After each stage-1 end: Continue into stage 2, 600 frames there, two falls for a game
		// over, Main Menu, and back to World 1's menu to show the stage buttons.
		string toMenu = Continue + "frames 600\n" + Falls(2) + Right + "frames 200\n" + ToWorld1Menu + "show\n";
		// Runs stage 1 three times: 210 frames per checkpoint (2520 frames, 01:24), then 30
		// (00:12), then 210 again, which must not replace the better record.
		string o = HostRun.Run(Launch() + World1Stage(1) + Touch + Checkpoints(1, 12, 210) + "show\n" + toMenu
			+ "tap 640 192\nframes 330\n" + Touch + Checkpoints(1, 12, 30) + "show\n" + toMenu
			+ "tap 640 192\nframes 330\n" + Touch + Checkpoints(1, 12, 210) + toMenu, HostRun.NewPrefs());
		List<string> s = Shows(o);
		Assert.Contains("sprite 2Star.png", s[0]);
		Assert.Contains("text \"Record:   01:24\"", s[0]);
		// 01:20 is the three-star limit that GetStageRank(3, 1, 80) also uses.
		Assert.Contains("text \"Try   finishing   in   less   than   01:20   to   get   3   stars\"", s[0]);
		Assert.Contains("button Stage1_2Star_N.png", s[1]);
		Assert.Contains("button Stage2_0Star_N.png", s[1]);
		// The 20 s played on stage 2 before the game over are not part of this run.
		Assert.Contains("text \"Record:   00:12\"", s[2]);
		Assert.Contains("button Stage1_3Star_N.png", s[3]);
		Assert.Contains("button Stage1_3Star_N.png", s[4]);
	}

	[Fact]
	public void AFinishedWorldShowsItsRewardsWithTheRatingOfferOnlyOnce()
	{
		string prefs = HostRun.NewPrefs();
		// Stage 1, Continue into stage 2, its end, Continue to the rewards, Left to rate, Right to
		// the title.
		string o = HostRun.Run(Launch() + World1Stage(1) + Touch + Checkpoints(1, 12, 30) + Continue + Checkpoints(13, 24, 30) + "show\n" + Continue + "show\n"
			+ Left + "frames 3\nshow\n" + Right + "frames 200\nshow\n", prefs);
		List<string> s = Shows(o);
		Assert.Contains("play End", s[0]);
		Assert.Contains("text \"Stage   2   Complete!\"", s[0]);
		Assert.Contains("text \"Record:   00:12\"", s[0]);
		Assert.Contains("play Rewards", s[1]);
		// 24 epoints are one per checkpoint of both stages; rating adds 50, giving 74.
		Assert.Contains("text \"24   EPOINTS\"", s[1]);
		Assert.Contains("text \"Rate   the   game   and   get   50   epoints!\"", s[1]);
		Assert.Contains("button btn_Rate_N.png", s[1]);
		Assert.Contains("url: http://store.example/rate?id=com.example.maze", o);
		Assert.Contains("text \"74   EPOINTS\"", s[2]);
		Assert.DoesNotContain("Rate", s[2]);
		Assert.Contains("state Title title Start", s[3]);

		// Stage 2 from its menu starts at its own marker; this world's end offers no rating.
		o = HostRun.Run(Launch(false) + World1Stage(2) + "show\n" + Touch + Checkpoints(13, 24, 30) + Continue + "show\n", prefs);
		s = Shows(o);
		Assert.Contains("ball (48.0,0.5,0.0)", s[0]);
		Assert.Contains("play Rewards", s[1]);
		Assert.Contains("text \"86   EPOINTS\"", s[1]);
		Assert.DoesNotContain("Rate", s[1]);
		Assert.DoesNotContain("url:", o);
	}

	[Fact]
	public void GameOverRestartsAtTheRestartCheckpointOrGoesToTheTitleSide()
	{
		// A game over in stage 2, then Retry; later two more game overs on stage 1, left by Main
		// Menu and then by Upgrade.
		string o = HostRun.Run(Launch() + World1Stage(1) + Touch + Checkpoints(1, 12, 30) + Continue + "frames 600\n" + Falls(2) + Left + "frames 360\nshow\n"
			+ Touch + Checkpoints(13, 24, 30) + "show\n" + Right + "frames 200\n"
			+ World1Stage(1) + Falls(2) + Right + "frames 200\nshow\n" + World1Stage(1) + Falls(2) + Middle + "frames 200\nshow\n", HostRun.NewPrefs());
		List<string> s = Shows(o);
		Assert.Contains("state World1", s[0]);
		Assert.Contains("play Start", s[0]);
		Assert.Contains("lives 2 ", s[0]);
		// x 48.0 is stage 2's marker, the same place the stage 2 menu entry starts from.
		Assert.Contains("ball (48.0,0.5,0.0)", s[0]);
		// Stage 2 goes on from CP13, timed from the restart only.
		Assert.Contains("play End", s[1]);
		Assert.Contains("epoints 24 ", s[1]);
		Assert.Contains("text \"Record:   00:12\"", s[1]);
		Assert.Contains("state Title title Start", s[2]);
		Assert.Contains("state Title title Upgrades", s[3]);
		Assert.Contains("level 1 ", s[3]);
	}

	[Theory]
	[InlineData("Android", @"openfeint: SubmitHighScore (\d+) ""00:\d\d"" 1089797")]
	[InlineData("IPhonePlayer", @"gamecenter: reportScore (\d+) \S*leaderboard_global")]
	public void TimeTrialHasNoStaminaDrainAndItsEndShowsSubmitsAndSavesTheTime(string platform, string submit)
	{
		string prefs = HostRun.NewPrefs();
		UnlockTimeTrial(prefs, platform);
		// 1200 frames without stamina loss, then twenty checkpoints 3 frames apart: about 1270
		// frames after the touch, accepted as 41 to 43 seconds.
		string o = HostRun.Run(Launch(false) + "tap 640 168\nframes 330\n" + Touch + "frames 1200\nshow\n" + Checkpoints(1, 20, 3) + "show\n" + Middle + "frames 200\nshow\n", prefs, platform);
		List<string> s = Shows(o);
		Assert.Contains("state TimeTrial", s[0]);
		Assert.Contains("play Play", s[0]);
		Assert.Contains("play End", s[1]);
		Assert.Contains("text \"Global   Challenge   Complete!\"", s[1]);
		Match m = Regex.Match(o, submit);
		Assert.True(m.Success, o);
		int time = int.Parse(m.Groups[1].Value);
		Assert.InRange(time, 41, 43);
		Assert.Contains("text \"Your   record   time   is   00:" + time + "\"", s[1]);
		// Exactly one submission on either platform.
		Assert.Single(Regex.Matches(o, "openfeint: SubmitHighScore|gamecenter: reportScore"));
		Assert.Contains("state Title title Start", s[2]);
		Assert.Equal(time, PlayerPref.GetInt("TimeTrialTime"));
	}

	[Fact]
	public void TimeTrialGameOverRestartsWithOneBallOrGoesToTheMenu()
	{
		string prefs = HostRun.NewPrefs();
		UnlockTimeTrial(prefs, "Android");
		// CP1, two falls for a game over, Retry, then one fall for another game over and Main
		// Menu.
		string o = HostRun.Run(Launch(false) + "tap 640 168\nframes 330\n" + Touch + "enter CP1\nframes 2\n" + Falls(2) + "show\n" + Left + "frames 360\nshow\n"
			+ Touch + Falls(1) + "show\n" + Right + "frames 200\nshow\n", prefs);
		List<string> s = Shows(o);
		Assert.Contains("play GameOver", s[0]);
		Assert.Contains("text \"You   have   travelled   a   distance   of   1   meters.\\nYour   record   time   is   00:00\"", s[0]);
		Assert.Contains("button btn_Retry_N.png 200,432", s[0]);
		Assert.Contains("state TimeTrial", s[1]);
		Assert.Contains("play Start", s[1]);
		// The retry starts with one ball, back at x 0.
		Assert.Contains("lives 1 ", s[1]);
		Assert.Contains("ball (0.0,0.5,0.0)", s[1]);
		Assert.Contains("play GameOver", s[2]);
		Assert.Contains("state Title title Start", s[3]);
	}

	[Fact]
	public void APlayLevelStartsTheMusicAndSoundOffKeepsEverythingSilent()
	{
		string prefs = HostRun.NewPrefs();
		string o = HostRun.Run(Launch() + World1Stage(1), prefs);
		Assert.Contains("sound: Tron (loop)", o);
		// Options: sound off, Back saves it.
		HostRun.Run(Launch(false) + "tap 640 240\nframes 40\ntap 376 344\nframes 5\ntap 400 432\nframes 40\n", prefs);
		// A whole stage with sound off must print no "sound:" line at all.
		o = HostRun.Run(Launch(false) + World1Stage(1) + Touch + Checkpoints(1, 12, 3) + Right + "frames 200\n", prefs);
		Assert.DoesNotContain("sound:", o);
	}

	[Fact]
	public void AWallBetweenTheCameraAndTheBallFadesAndComesBack()
	{
		string prefs = HostRun.NewPrefs();
		HostRun.Run(Launch() + World1Stage(1), prefs);
		// The scene's objects are still there after the run returns, so the wall's material can be
		// read.
		Material wall = Engine.Objects.Single(go => go.name == "Wall").renderer.sharedMaterial;
		// At the start the wall stands between the camera and the ball: alpha 0 with the gradient
		// shader.
		Assert.Equal(0, wall.color.a);
		Assert.EndsWith("/Transparent/LitGradient", wall.shader.name);
		HostRun.Run(Launch(false) + World1Stage(1) + Touch + "tilt 0 0.5\nframes 30\n", prefs);
		wall = Engine.Objects.Single(go => go.name == "Wall").renderer.sharedMaterial;
		// Once the ball has rolled on the wall is back: alpha 1 with the plain Lit shader.
		Assert.Equal(1, wall.color.a);
		Assert.EndsWith("/Transparent/Lit", wall.shader.name);
	}
}
