using UnityEngine;

namespace Solrelio.HexModule
{
	/// <summary>
	/// Marks a monument tile; a monument offers nothing to do.
	/// </summary>
	public class HexMonument : MonoBehaviour
	{
	}
}
