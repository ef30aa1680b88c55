using System;
using UnityEngine;

namespace Tack
{
	/// <summary>The game's online leaderboard (the platform's game service), after signing the player in.</summary>
	public static class RankingUtility
	{
		/// <summary>Leaderboard of the best score.</summary>
		const string BEST_SCORE_BOARD = "best_score";

		public static void ShowLeaderboardUI()
		{
			authenticate(() => {
				Social.ShowLeaderboardUI();
			});
		}

		/// <summary>Reports the player's saved best score to the leaderboard.</summary>
		public static void sendAllRanking()
		{
			long bestScore = ManagerBase<Lanlemex.DatabaseManager>.i.userData.best_score;
			authenticate(() => {
				Social.ReportScore(bestScore, BEST_SCORE_BOARD, (bool success) => {
					Debug.Log("ReportScore " + BEST_SCORE_BOARD + " " + bestScore + " : " + success);
				});
			});
		}

		static void authenticate(Action next)
		{
			if (Social.localUser.authenticated)
			{
				next();
				return;
			}
			Social.localUser.Authenticate((bool success) => {
				if (success)
				{
					next();
				}
			});
		}
	}
}
