/*
 * Turns a score into a coin reward and a rank name; the ranks come from a threshold table built on
 * first use.
 */
using UnityEngine;

namespace Lanlemex
{
    public class ScoreLogic : MonoBehaviour
    {

        public static int scoreToCoin(int score, int play_count)
        {
            // Integer division: play_count 1 to 5 gives a bonus of 500 down to 100, 6 or more
            // falls below 100 and is set to 0, and 0 throws DivideByZeroException.
            int basePoint = 500 / play_count;
            if (basePoint < 100)
            {
                basePoint = 0;
            }
            int baseCoinCount = 15;
            int coinCount = score /200 + baseCoinCount;

            // The clamp applies before the bonus, so the total can reach 1500. Score 3000 with
            // play_count 2 gives 3000/200+15 = 30, plus 250, so 280.
            coinCount = Mathf.Clamp(coinCount, 0, 1000);

            coinCount += basePoint;
            return coinCount;
        }

        /// <summary>
        /// 得点をランクに変換
        /// 点数低いほうから回したいだけ
        /// </summary>
        public static string getRank(int score)
        {
            // The table is filled once, on the first call. It must stay in ascending score order
            // because the loop stops at the first threshold above the score.
            if (rankTables.Count == 0)
            {
                rankTables = new System.Collections.Generic.List<ScoreLogic.rankTable>();
                rankTables.Add(new rankTable() { score = 0, rank = "C" });
                rankTables.Add(new rankTable() { score = 150, rank = "B" });
                rankTables.Add(new rankTable() { score = 750, rank = "B+" });
                rankTables.Add(new rankTable() { score = 1650, rank = "A" });
                rankTables.Add(new rankTable() { score = 2850, rank = "A+" });
                rankTables.Add(new rankTable() { score = 4350, rank = "S" });
                rankTables.Add(new rankTable() { score = 9600, rank = "S+" });
                rankTables.Add(new rankTable() { score = 18300, rank = "S++" });
                rankTables.Add(new rankTable() { score = 29550, rank = "ADVANCED" });
                rankTables.Add(new rankTable() { score = 51600, rank = "EXPERT" });
                rankTables.Add(new rankTable() { score = 109500, rank = "MASTER" });
                rankTables.Add(new rankTable() { score = 200700, rank = "QUEEN" });
                rankTables.Add(new rankTable() { score = 323400, rank = "KING" });
                rankTables.Add(new rankTable() { score = 481950, rank = "GOD" });
                rankTables.Add(new rankTable() { score = 678450, rank = "AMATERAS" });
            }
            
            // Scores below every threshold, which here means negative scores, give "E"; 2000 gives
            // "A" because 1650 ≤ 2000 < 2850.
            var result = "E";
            foreach (var rankTable in rankTables)
            {
                if (score < rankTable.score)
                {
                    break;
                }
                result = rankTable.rank;
            }

            return result;
        }
        private static System.Collections.Generic.List<rankTable> rankTables = new System.Collections.Generic.List<rankTable>();

        private class rankTable
        {
            public int score;
            public string rank;
        }
    }
}
