using System;
using DG.Tweening;
using UnityEngine;

namespace Solrelio.MeepleModule
{
	/// <summary>
	/// Walks its object to a world position.
	/// </summary>
	public class Mover : MonoBehaviour
	{
		static float MOVE_TIME = 0.5f;

		public void moveTo(Vector2 worldPosition, Action onArrive)
		{
			transform.DOMove(worldPosition, MOVE_TIME).OnComplete(() => onArrive());
		}
	}
}
