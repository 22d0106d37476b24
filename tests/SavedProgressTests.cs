/*
 * Checks PlayerPref's checked reads and writes and Game's progress rules directly, without
 * launching the host. The constructor reopens PlayerPrefs and sets PlayerPref.keys before every
 * test, and a test can change those keys to see how reads behave under keys other than the ones a
 * value was saved with.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules the saved progress rests on: PlayerPref's checks and Game's progress rules.</summary>
public class SavedProgressTests
{
	public SavedProgressTests()
	{
		PlayerPrefs.Open(null);
		// Values written in a test are saved under these keys; reading them under other keys fails
		// the check.
		PlayerPref.keys = new[] { "k1", "k2" };
	}

	[Fact]
	public void MissingOrFailedCheckReadsAsMissing()
	{
		Assert.False(PlayerPref.HasKey("Epoints"));
		Assert.Equal(0, PlayerPref.GetInt("Epoints"));
		Assert.Equal(7, PlayerPref.GetInt("Epoints", 7));
		Assert.Equal("", PlayerPref.GetString("Style"));

		PlayerPref.SetInt("Epoints", 40);
		Assert.Equal(40, PlayerPref.GetInt("Epoints"));
		// A value edited outside the game fails its check.
		PlayerPrefs.SetString("Epoints", PlayerPrefs.GetString("Epoints").Replace("40|", "9000|"));
		Assert.False(PlayerPref.HasKey("Epoints"));
		Assert.Equal(0, PlayerPref.GetInt("Epoints"));

		// A value saved under other keys fails too.
		PlayerPref.SetString("Style", "USA");
		PlayerPref.keys = new[] { "k1", "other" };
		Assert.Equal("", PlayerPref.GetString("Style"));
	}

	[Fact]
	public void ValidatePurchaseSpendsOnlyWhatIsThere()
	{
		PlayerPref.SetInt("Epoints", 300);
		// 301 is more than the 300 there: refused and nothing spent; 300 spends it all, down to 0.
		Assert.False(Game.ValidatePurchase(301));
		Assert.Equal(300, PlayerPref.GetInt("Epoints"));
		Assert.True(Game.ValidatePurchase(300));
		Assert.Equal(0, PlayerPref.GetInt("Epoints"));
	}

	[Fact]
	public void UnlockUpgradesAppliesEachPack()
	{
		PlayerPref.SetInt("Lives", 2);
		Game.UnlockUpgrades(1);
		Game.UnlockUpgrades(1);
		// Each pack 1 adds a life: 2 to 4.
		Assert.Equal(4, PlayerPref.GetInt("Lives"));
		Game.UnlockUpgrades(2);
		Game.UnlockUpgrades(2);
		Assert.Equal(6, PlayerPref.GetInt("Styles"));
		Assert.True(Game.GetBool("TimeTrialUnlocked"));
		Assert.False(Game.GetBool("World3Unlocked"));
		Game.UnlockUpgrades(3);
		// Pack 3 adds 5 lives: 4 to 9.
		Assert.Equal(9, PlayerPref.GetInt("Lives"));
		Assert.True(Game.GetBool("World3Unlocked"));
		Game.UnlockUpgrades(4);
		Assert.True(Game.GetBool("RubberUnlocked"));
		Game.UnlockUpgrades(5);
		// Pack 5 leaves lives at 9.
		Assert.Equal(9, PlayerPref.GetInt("Lives"));
	}

	[Fact]
	public void SetStageRecordKeepsTheBestTimeWithItsRank()
	{
		Game game = new Game();
		PlayerPref.SetInt("World2Stage1Time", 999);
		Game.SetBool("NoTimeLimit", true);
		Game.State = States.World2;
		Game.Stage = 1;
		// 45 beats the saved 999, so it becomes the record with rank 2, and with NoTimeLimit set
		// the next stage unlocks; 70 is worse and changes nothing.
		game.SetStageRecord(45);
		Assert.Equal(45, PlayerPref.GetInt("World2Stage1Time"));
		Assert.Equal(2, PlayerPref.GetInt("World2Stage1Rank"));
		Assert.True(Game.GetBool("World2Stage2Unlocked"));
		game.SetStageRecord(70);
		Assert.Equal(45, PlayerPref.GetInt("World2Stage1Time"));
		Assert.Equal(2, PlayerPref.GetInt("World2Stage1Rank"));

		// Without NoTimeLimit a clear unlocks nothing in worlds 1 and 2.
		Game.SetBool("NoTimeLimit", false);
		Game.State = States.World1;
		game.SetStageRecord(100);
		Assert.False(Game.GetBool("World1Stage2Unlocked"));

		// The time trial keeps the larger value.
		Game.State = States.TimeTrial;
		game.SetStageRecord(80);
		game.SetStageRecord(60);
		// 80 then 60 leave 80.
		Assert.Equal(80, PlayerPref.GetInt("TimeTrialTime"));
	}

	[Fact]
	public void StageRankAndHintShareTheirBoundaries()
	{
		Game game = new Game();
		// World 3 stage 1: up to 80 s ranks 3, 81 to 120 ranks 2, 121 and up ranks 1; stage 3 at
		// 10 s ranks 0.
		Assert.Equal(3, game.GetStageRank(3, 1, 80));
		Assert.Equal(2, game.GetStageRank(3, 1, 81));
		Assert.Equal(2, game.GetStageRank(3, 1, 120));
		Assert.Equal(1, game.GetStageRank(3, 1, 121));
		Assert.Equal(0, game.GetStageRank(3, 3, 10));
		// At rank 3 there is nothing to beat, so the hint is a blank; otherwise it names the next
		// rank's limit, 01:20 or 02:00, and world 6 gives null.
		Assert.Equal(" ", game.GetStageTime(3, 1, 80));
		Assert.Contains("01:20", game.GetStageTime(3, 1, 81));
		Assert.Contains("02:00", game.GetStageTime(3, 1, 121));
		Assert.Null(game.GetStageTime(6, 1, 10));
	}
}
