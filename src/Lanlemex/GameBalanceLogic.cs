/*
 * Derives per-level balance figures from three curves: a chain count, an average combo and a stack
 * equal to 1 plus all earlier chain counts. makeLevelData combines them into an amount cut down to
 * a multiple of 50, and makeLevelDataList builds levels 1 to 99.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lanlemex
{
	public class GameBalanceLogic : MonoBehaviour
	{
		[System.Serializable]
		public class LevelData
		{
			public int level;
			public float combo;
			public int stack; // グループA相当の枚数
			public float amount;
			public int amount_i;
		}

		public static List<GameBalanceLogic.LevelData> makeLevelDataList()
		{
			List<GameBalanceLogic.LevelData> levelDataList = new List<LevelData>();

			int level = 1;
			for( int i = 1 ; i < 100 ; i++ )
			{
				levelDataList.Add( GameBalanceLogic.makeLevelData( i ) );
			}
			return levelDataList;
		}

		public static GameBalanceLogic.LevelData makeLevelData( int level )
		{
			float amount = 0f;
			int stack = GameBalanceLogic.getStack( level );
			int chain_count = GameBalanceLogic.getChainCount( level );
			float combo = GameBalanceLogic.getComboAvg( level );

			// The bracketed part is integer arithmetic before combo applies: level 2 has chain 10
			// and stack 6 → 9×10/2 + 6×9 = 99, × combo 1 = 99, clamped to 50.
			amount = ( chain_count - 1 ) * chain_count / 2 + stack * ( chain_count - 1 );
			amount *= combo;

			int amount_i = GameBalanceLogic.clamp(amount);
			LevelData levelData = new LevelData()
			{
				level = level , amount = amount , amount_i = amount_i , combo = combo , stack = stack
			};
			return levelData;
		}

		private static int clamp( float amount )
		{
			// Rounds to nearest, then truncates to a multiple of 50: 149.6 → 150, 99 → 50, 14 → 0.
			int amount_i = ( Mathf.RoundToInt(amount) / 50 )*50;
			return amount_i;
		}

		private static int getChainCount(int level)
		{
			if(level == 1)
			{
				return 5;
			}
			if( level <= 10 )
			{
				return 10;
			}
			if(level <= 15)
			{
				return 10;
			}
			if(level <= 20)
			{
				return 11;
			}
			return 12;
		}

		private static float getComboAvg( int level )
		{
			if( level <= 2 )
			{
				return 1f;
			}
			if(level <= 6)
			{
				return 1.1f;
			}
			if(level <= 7)
			{
				return 1.4f;
			}
			if( level == 8)
			{
				return 1.6f;
			}
			if( level == 9)
			{
				return 1.8f;
			}
			if(level == 10)
			{
				return 2f;
			}
			// Integer division steps combo by 0.1 every three levels: 11 and 12 give 2.0, 13 gives
			// 2.1.
			float level_point = ( ( ( level - 10 ) / 3 ) * 0.1f );
			float val = 2f + level_point;
			return val;
			
		}

		private static int getStack( int level )
		{
			int stack = 1;
			// Sums chain counts of all lower levels: level 3 → 1 + 5 + 10 = 16.
			for( int i = 1 ; i < level ; i++ )
			{
				stack += getChainCount( i );
			}
			return stack;
		}
	}
}
