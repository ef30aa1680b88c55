/*
 * Score converts to exp one to one, and getGrade returns 1 for any exp.
 */
using UnityEngine;

namespace Lanlemex
{
	public class GradeLogic : MonoBehaviour
	{
		public static int scoreToExp( int score )
		{
			return score;
		}

		public static int getGrade( int exp )
		{
			return 1;
		}
	}
}
