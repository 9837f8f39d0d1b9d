// Stand-in for UnityEngine.Social: a local platform on this machine. The local user signs in; the best
// score of each leaderboard and the achievement progress are kept in memory and read back.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
	public static class Social
	{
		private static readonly LocalUser user = new LocalUser();
		private static readonly Dictionary<string, Score> scores = new Dictionary<string, Score>();
		private static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

		internal static bool ShowCompletionBanner;

		public static ILocalUser localUser
		{
			get { return user; }
		}

		/// <summary>
		/// Keeps the score when it beats the user's best on that board; only a signed-in user reports.
		/// </summary>
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Score best;
			if(user.authenticated && (!scores.TryGetValue(board, out best) || best.value < score))
			{
				best = new Score();
				best.leaderboardID = board;
				best.value = score;
				best.userID = user.id;
				best.date = DateTime.Now;
				best.rank = 1;
				scores[board] = best;
			}
			Debug.Log("Social: score " + score + " reported to " + board);
			Answer(callback, user.authenticated);
		}

		public static void LoadScores(string board, Action<IScore[]> callback)
		{
			Score best;
			callback(scores.TryGetValue(board, out best) ? new IScore[] { best } : new IScore[0]);
		}

		public static void LoadUsers(string[] userIds, Action<IUserProfile[]> callback)
		{
			callback(Array.IndexOf(userIds, user.id) >= 0 ? new IUserProfile[] { user } : new IUserProfile[0]);
		}

		/// <summary>
		/// Progress in percent; it never goes down.
		/// </summary>
		public static void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			Achievement achievement;
			if(user.authenticated)
			{
				if(!achievements.TryGetValue(achievementId, out achievement))
				{
					achievement = new Achievement();
					achievement.id = achievementId;
					achievements[achievementId] = achievement;
				}
				bool wasCompleted = achievement.completed;
				achievement.percentCompleted = Math.Max(achievement.percentCompleted, progress);
				if(achievement.completed && !wasCompleted && ShowCompletionBanner)
				{
					Debug.Log("Social: achievement completed " + achievementId);
				}
			}
			Debug.Log("Social: progress " + progress + " reported to " + achievementId);
			Answer(callback, user.authenticated);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(new List<IAchievement>(achievements.Values).ToArray());
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social: leaderboards shown");
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social: achievements shown");
		}

		private static void Answer(Action<bool> callback, bool success)
		{
			if(callback != null)
			{
				callback(success);
			}
		}
	}
}
