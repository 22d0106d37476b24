// Stand-in for the Game Center plug-in (not this project's code): GameCenterBinding, the iOS
// sign-in and leaderboard service. It is there only on an iPhone; each call is printed as the
// device would make it.
using UnityEngine;

public enum GameCenterLeaderboardTimeScope { AllTime }

public static class GameCenterBinding
{
	public static bool isGameCenterAvailable() { return Application.platform == RuntimePlatform.IPhonePlayer; }

	public static void authenticateLocalPlayer() { Engine.Print("gamecenter: authenticateLocalPlayer"); }

	public static void reportScore(long score, string leaderboardId) { Engine.Print("gamecenter: reportScore " + score + " " + leaderboardId); }

	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope)
	{
		Engine.Print("gamecenter: showLeaderboardWithTimeScope " + timeScope);
	}
}
