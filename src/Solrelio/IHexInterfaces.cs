using System;
using UnityEngine;

namespace Solrelio
{
	/// <summary>
	/// A tile that offers the meeple standing on it something to do.
	/// </summary>
	public interface IHexActionable
	{
	}

	/// <summary>
	/// A tile whose offer is shown as soon as the meeple arrives.
	/// </summary>
	public interface IHexForceActionable
	{
		void forceAction(GameObject meeple, Action callback);
	}

	/// <summary>
	/// A tile that gives materials to the meeple arriving on it.
	/// </summary>
	public interface IHexCollectable
	{
		void collect(GameObject meeple, Action callback);
	}

	/// <summary>
	/// A tile that shows its offer read-only when held.
	/// </summary>
	public interface IHexInfo
	{
		void info(GameObject meeple);
	}

	/// <summary>
	/// A card that draws a dialog row.
	/// </summary>
	public interface ICardRendable
	{
	}
}
