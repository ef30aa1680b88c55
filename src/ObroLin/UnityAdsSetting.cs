/*
 * Holds the pair of ad ids set in the inspector. getId returns the iOS or the Android one, and
 * null on any other platform.
 */
using System;
using UnityEngine;

namespace ObroLin
{
	public class UnityAdsSetting : MonoBehaviour
	{
	    [Serializable]
	    public class MovieAccount
	    {
	        public string IOS_ID;
	        public string AN_ID;
	    }

	    public MovieAccount movieAccount;

	    public string getId()
	    {
	        if (GameUtil.isIOS())
	        {
	            return this.movieAccount.IOS_ID;
	        }

	        if (GameUtil.isAndroid())
	        {
	            return this.movieAccount.AN_ID;
	        }

	        return null;
	    }
	}
}
