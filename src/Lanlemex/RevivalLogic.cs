/*
 * Prices revivals in gems: three yen prices are converted to gems, and the number of revivals
 * already used picks the price. The first revival is free while the saved free count is below 3.
 */
using UnityEngine;

namespace Lanlemex
{
    public class RevivalLogic : MonoBehaviour
    {
        public static float GEM_VALUE_YEN = 0.05f;


        /// <summary>
        /// 復活石の値段の配列をゲットする
        /// </summary>
        public static int[] getRevivalGems()
        {

            int[] result = new int[]
            {
                getGemFromYen(15),
                getGemFromYen(30),
                getGemFromYen(60),
            };

            return result;
        }

        /// <summary>
        /// 復活に必要なジェムの値を取得する0ならフリー
        /// </summary>
        public static int getRevivalGem(int usedCount)
        {
            // Returns -1 once usedCount reaches the number of prices (3), 0 for a free first
            // revival, and otherwise the gem price. usedCount must not be negative, since a
            // negative value indexes outside the array.
            int[] revivalGems = getRevivalGems();

            //==使用している回数のほうが多くないかチェックして
            if (usedCount >= revivalGems.Length)
            {
                return -1;
            }

            //フリー回数内かつ0回目の場合、フリーになる
            if (usedCount == 0 && DatabaseManager.i.userData.revival_count_free < 3)
            {
                return 0;
            }

            //=配列データを使用回数でリターん
            return revivalGems[usedCount];
        }

        /// <summary>
        /// 復活石の値段をジェムの値に変換する
        /// </summary>
        public static int getGemFromYen(float yen)
        {
            // Divides the yen by GEM_VALUE_YEN and floors, so 15 yen gives about 300 gems.
            return Mathf.FloorToInt(yen / GEM_VALUE_YEN);
        }

        /// <summary>
        /// 復活で使った回数
        /// </summary>
        public static int getRevivalCountUsed()
        {
            return DatabaseManager.i.gameData.game_over_count - 1;
        }

        /// <summary>
        /// 復活できる回数の最大値を返す
        /// </summary>
        public static int getRevivalCountMax()
        {
            return getRevivalGems().Length;
        }
    }
}
