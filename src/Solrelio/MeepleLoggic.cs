using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Solrelio.MeepleModule;

namespace Solrelio
{
    /// <summary>
    /// Counts actions within one day across all meeples.
    /// </summary>
    public class MeepleLoggic : MonoBehaviour
    {

        /// <summary>
        /// アクション数の最大値を取得
        /// </summary>
        /// <param name="meepleList"></param>
        public static int getDayActionCountMax(List<Meeple> meepleList)
        {
            int result = 0;

            foreach (Meeple meeple in meepleList)
            {
                // The day's total is the sum of each player's action_count.
                result = result + meeple.playerData.action_count;
            }

            return result;
        }

        /// <summary>
        /// 現在のアクション数を取得
        /// </summary>
        /// <param name="meepleList"></param>
        /// <param name="gameData"></param>
        public static int getDayActionIndex(List<Meeple> meepleList, GameData gameData)
        {
            //結果
            int result = 0;

            //現在のオーダーと、どれだけ動いたかを考慮して計算する
            int turn_index = gameData.turn_index;
            int action_index = gameData.action_index;

            // turn_index is the place of the turn's player in the order. Players before it count
            // all their actions, the turn's player adds action_index and later players nothing.
            List<Meeple> meepleAllOrder = meepleList.OrderBy(a => a.playerData.order_index).ToList();

            //今までに動いたプレイヤーの動いた数を考慮する
            foreach (Meeple meeple in meepleAllOrder)
            {
                if (meepleAllOrder.IndexOf(meeple) < turn_index)
                {
                    result = result + meeple.playerData.action_count;
                }
                else if (meepleAllOrder.IndexOf(meeple) == turn_index)
                {
                    result = result + action_index;
                }
            }

            return result;
        }

    }
}
