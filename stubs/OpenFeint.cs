// Stand-in for the OpenFeint plug-in (not this project's code): OpenFeintFacade, the Android
// sign-in and leaderboard service. The player counts as signed in; each call is printed as the
// device would make it.
using UnityEngine;

public class OpenFeintFacade
{
	static OpenFeintFacade instance;

	public static OpenFeintFacade getInstance() { return instance ?? (instance = new OpenFeintFacade()); }

	public bool isUserLoggedIn() { return true; }

	public void SubmitHighScore(long score, string displayText, string leaderboardId, bool silently)
	{
		Engine.Print("openfeint: SubmitHighScore " + score + " \"" + displayText + "\" " + leaderboardId);
	}

	public void OpenDashboard(string dashboard)
	{
		Engine.Print("openfeint: OpenDashboard" + (dashboard == null ? "" : " " + dashboard));
	}
}
