using System.Linq;
using Xunit;

/// <summary>The start: boot with the saved progress, the splash, and the level loading screen.</summary>
public class BootTests
{
	[Fact]
	public void BootCountsLaunchesAndTheLoadingScreenLoadsTheLevel()
	{
		string prefs = HostRun.NewPrefs();
		string[] shows = HostRun.Run("frames 5\nshow\ntap 400 240\nframes 40\ntap 240 288\nframes 45\nshow\nframes 200\nshow\n", prefs).Split("state ").Skip(1).ToArray();
		Assert.StartsWith("Intro title Start play Start tutorial Start upgrade Select level 0 lives 2 epoints 0", shows[0]);
		Assert.Contains("sprite Intro.jpg 400,240", shows[0]);
		Assert.Equal(0, PlayerPref.GetInt("Run"));

		// The first-run screen's Tutorial: the fade, then the loading picture with a tip and the progress.
		Assert.StartsWith("Loading ", shows[1]);
		Assert.Contains("sprite LoadingBG.jpg 400,240", shows[1]);
		Assert.Matches("text \"[0-9]+%\"", shows[1]);
		Assert.Matches("text \"[A-Z][^\"]+\"", shows[1]);

		// Loaded: the next states apply and the loading screen is gone.
		Assert.StartsWith("Tutorial title Start play Start tutorial Controls upgrade Select level 2", shows[2]);
		Assert.DoesNotContain("LoadingBG.jpg", shows[2]);

		Assert.Contains("state Title title Start ", HostRun.Run("frames 5\ntap 400 240\nframes 40\nshow\n", prefs));
		Assert.Equal(1, PlayerPref.GetInt("Run"));
	}
}
