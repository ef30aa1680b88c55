/*
 * Shared colour constants, each a UnityEngine Color given as red, green, blue and alpha in the 0
 * to 1 range, grouped by game under the comments above them.
 */
using UnityEngine;

/// <summary>The games' colours.</summary>
public static class Pallete
{
	/// <summary>
	/// These are static readonly because a Color struct cannot be a C# constant; the fields can't
	/// be reassigned once the type initializer has run.
	/// </summary>
	public static readonly Color WHITE = new Color(1f, 1f, 1f, 1f);
	public static readonly Color GRAY = new Color(0.6f, 0.6f, 0.6f, 1f);

	// Lanlemex
	public static readonly Color HONEY_ORANGE = new Color(1f, 0.76f, 0.22f, 1f);
	public static readonly Color HONEY_ORANGE_DARK = new Color(0.87f, 0.55f, 0.08f, 1f);
	public static readonly Color HEX_HIGHLIGHT = new Color(1f, 0.95f, 0.55f, 1f);
	public static readonly Color HEX_FOUNDATION = new Color(0.95f, 0.93f, 0.88f, 1f);
	public static readonly Color FIRE_RED = new Color(0.93f, 0.33f, 0.3f, 1f);
	public static readonly Color LEAF_GREEN = new Color(0.45f, 0.78f, 0.33f, 1f);
	public static readonly Color WATER_BLUE = new Color(0.25f, 0.6f, 0.92f, 1f);
	/// <summary>
	/// At 0.55 on each channel this grey is a little darker than GRAY's 0.6.
	/// </summary>
	public static readonly Color FOUNDATION_GRAY = new Color(0.55f, 0.55f, 0.55f, 1f);

	// Solrelio
	public static readonly Color BLUE = new Color(0.2f, 0.45f, 0.9f, 1f);
	public static readonly Color RED = new Color(0.9f, 0.25f, 0.25f, 1f);
	public static readonly Color GREEN = new Color(0.3f, 0.72f, 0.35f, 1f);
	public static readonly Color BG_ENOUGH = new Color(0.86f, 0.95f, 0.86f, 1f);
	public static readonly Color BG_NOT_ENOUGH = new Color(0.96f, 0.86f, 0.86f, 1f);
	/// <summary>
	/// This is black at alpha 0.6, so with normal alpha blending 40% of whatever lies beneath shows
	/// through.
	/// </summary>
	public static readonly Color DARK_ALPHA = new Color(0f, 0f, 0f, 0.6f);
}
