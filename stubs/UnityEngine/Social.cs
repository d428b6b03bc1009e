// Stand-in for the engine's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): nobody is signed in, so sign-in answers false and reports fail.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public enum UserState { Offline }

	public interface IAchievement { }

	/// <summary>The local player, never authenticated.</summary>
	public class LocalUser
	{
		public bool authenticated { get { return false; } }
		public string userName { get { return string.Empty; } }
		public UserState state { get { return UserState.Offline; } }

		public void Authenticate(Action<bool> callback) { callback(false); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static readonly LocalUser localUser = new LocalUser();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }

		public static void ReportScore(long score, string board, Action<bool> callback) { callback(false); }

		public static void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }
	}
}
