// Stand-in for Google Play Games (not available here): a local player signs in; achievements and best scores are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		bool authenticated;

		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public static bool DebugLogEnabled { get; set; }

		/// <summary>
		/// The configuration is ignored.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

		public static PlayGamesPlatform Activate() { return Instance; }

		/// <summary>
		/// Succeeds at once and ignores silent, where the real platform can fail or show its
		/// sign-in screen.
		/// </summary>
		public void Authenticate(Action<bool> callback, bool silent)
		{
			authenticated = true;
			Debug.Log("[PlayGames] signed in a local player");
			if (callback != null) callback(true);
		}

		public bool IsAuthenticated() { return authenticated; }

		public void SignOut()
		{
			authenticated = false;
			Debug.Log("[PlayGames] signed out");
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			achievements[achievementID] = achievements.TryGetValue(achievementID, out double old) ? Math.Max(old, progress) : progress;
			if (callback != null) callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!scores.TryGetValue(board, out long best) || score > best) scores[board] = score;
			if (callback != null) callback(true);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("[PlayGames] achievements unlocked: " + string.Join(", ", achievements.Where(a => a.Value >= 100.0).Select(a => a.Key)));
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("[PlayGames] best scores: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
		}
	}
}
