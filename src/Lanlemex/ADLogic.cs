/*
 * Keeps a rolling allowance of reward movies in the persistent option data. updateLastMovie
 * restarts the window and sets the count to 1 once more than INTERVAL has passed since
 * lastMovieDate; otherwise it adds one to the count. It then saves the option, and
 * canAdMovieReward reads the same two fields. makePoint gives 100 for 1000 points or more, else
 * 300.
 */
using UnityEngine;

namespace Lanlemex
{
	public class ADLogic: MonoBehaviour
	{
		static int INTERVAL = 600;
		static int COUNT = 1;

		public static int makePoint(int current_point)
		{
			if (current_point >= 1000)
			{
				return 100;
			}
			return 300;
		}

		public static void updateLastMovie()
		{
			PermanentUserOptionData option = ManagerBase<DatabaseManager>.i.option();
			System.DateTime lastMovieDate = option.lastMovieDate;
			double diffMinutes = Tack.DateUtil.getPassedTime(lastMovieDate);

			if (diffMinutes > ADLogic.INTERVAL)
			{
				option.lastMovieDate = System.DateTime.Now;
				option.hasMovieCount = 1;
			}
			else
			{
				option.hasMovieCount++;
			}
			ManagerBase<DatabaseManager>.i.option(option);
		}

		public static bool canAdMovieReward()
		{
			PermanentUserOptionData option = ManagerBase<DatabaseManager>.i.option();
			System.DateTime lastMovieDate = option.lastMovieDate;
			double diffMinutes = Tack.DateUtil.getPassedTime(lastMovieDate);

			int count = COUNT;

			if( diffMinutes > ADLogic.INTERVAL )
			{
				return true;
			}
			Debug.Log(option.hasMovieCount );
			// With COUNT at 1, any movie recorded inside the window blocks the reward until
			// INTERVAL passes.
			if(option.hasMovieCount < count)
			{
				return true;
			}
			return false;

		}
	}
}
