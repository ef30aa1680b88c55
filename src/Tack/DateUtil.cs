using System;

namespace Tack
{
	public static class DateUtil
	{
		/// <summary>Minutes passed since the given time (local clock).</summary>
		public static double getPassedTime(DateTime since)
		{
			return (DateTime.Now - since).TotalMinutes;
		}
	}
}
