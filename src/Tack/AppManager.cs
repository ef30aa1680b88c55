using UnityEngine;

namespace Tack
{
	/// <summary>The app's scene object for device services.</summary>
	public class AppManager : MonoBehaviour
	{
		/// <summary>Registers the device for push notifications (the push service is outside; the request is printed).</summary>
		public void registPushToken()
		{
			Debug.Log("[push] registPushToken");
		}
	}
}
