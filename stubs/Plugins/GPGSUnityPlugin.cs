// Stand-in for the Google Play Games plugin's GPGSUnityPlugin: nobody can sign in, so the player stays signed out; unlocks and scores go to the log.
using UnityEngine;

public static class GPGSUnityPlugin
{
	public static bool IsSignedIn() { return false; }

	public static void StartPlay(bool signInIfNeeded) { }

	public static void StartConnections() { }

	public static void BeginUserInitiatedSignIn() { Debug.Log("GPGS: sign-in failed"); }

	public static void UnlockAchievement(string achievementId) { Debug.Log("GPGS: unlock achievement " + achievementId); }

	public static void SubmitScore(string leaderboardId, long score) { Debug.Log("GPGS: submit score " + score + " to " + leaderboardId); }
}
