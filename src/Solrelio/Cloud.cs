/*
 * Drifts a sprite on the FX sorting layer 0.005 units left per frame and, once it passes x = -20,
 * moves it 40 units right so it loops.
 */
using UnityEngine;

namespace Solrelio
{
	public class Cloud : MonoBehaviour
	{	
		void Awake ()
		{
			GetComponent<SpriteRenderer>().sortingLayerName = "FX";
		}

		// 雲を流す
		private void Update () 
		{
			fieldLoop();
		}

		// 雲を始点終点で表示するための処理
		void fieldLoop ()
		{
			transform.position = new Vector3(transform.position.x - 0.005f, transform.position.y, transform.position.z);

			if ( transform.position.x < -20) 
			{
				Vector3 pos = transform.position;
				pos.x += 40;
				transform.position = pos;
			}
		}
	}
}
