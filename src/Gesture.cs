/*
 * Swipe gestures on a screen: the direction of a swipe (eight ways) and what a GestureController
 * hands its screen's GestureProcessor.
 */
using UnityEngine;

public class Gesture
{
	public enum Directions
	{
		None,
		Left,
		Right,
		Up,
		Down,
		UpLeft,
		UpRight,
		DownLeft,
		DownRight,
	}

	public class GestureData
	{
		public Directions direction = Directions.None;
	}

	/// <summary>
	/// The way a swipe from start to end goes, in eighths of a turn (screen y grows upward).
	/// </summary>
	public static Directions GetDirection(Vector2 start, Vector2 end)
	{
		Vector2 d = end - start;
		if (d.sqrMagnitude <= 0f)
		{
			return Directions.None;
		}
		float angle = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
		int sector = Mathf.RoundToInt(angle / 45f);
		switch (sector)
		{
			case 0: return Directions.Right;
			case 1: return Directions.UpRight;
			case 2: return Directions.Up;
			case 3: return Directions.UpLeft;
			case -1: return Directions.DownRight;
			case -2: return Directions.Down;
			case -3: return Directions.DownLeft;
			default: return Directions.Left;
		}
	}
}

/// <summary>
/// A screen that reacts to swipes; the bool form says whether it used the swipe.
/// </summary>
public class GestureProcessor : MonoBehaviour
{
	public virtual void ProcessGesture(Gesture.GestureData data, float delta)
	{
	}

	public virtual bool ProcessGesture(Gesture.Directions direction, float delta)
	{
		return false;
	}
}

/// <summary>
/// The town HUD's swipes; _hidePanel is whether its side panel is folded away.
/// </summary>
public class TownHUDGestureProcessor : GestureProcessor
{
	public static bool _hidePanel;
}
