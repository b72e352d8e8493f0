/*
 * Maps a gravity side to the cell or cells that flow reaches next, and checks whether a flow may
 * pass between two sides. GetStraightFlowNext and the two GetDiagonalFlowNext methods return
 * neighbour positions, and return false for anything but the four straight sides. The matching
 * IsEnabled methods compare two sides, g0 and g1, and reject combinations that turn the flow back.
 * GetVector turns any of the eight sides into a unit grid vector.
 */
using UnityEngine;
using SelbeRix.Config;
using SelbeRix.Common;

namespace SelbeRix.Match3 
{
	public static class GravityHelper
	{
		/// <summary>
		/// Gives the neighbour one step along gravity g; for example, Side_Left gives p.Left. Any
		/// other value, including the diagonal sides, returns false and leaves np as default.
		/// </summary>
		public static bool GetStraightFlowNext(Position p,ESide g,out Position np)
		{
			switch (g)
			{
			case ESide.Side_Bottom:
				np = p.Down;
				return true;
			case ESide.Side_Top:
				np = p.Up;
				return true;
			case ESide.Side_Left:
				np = p.Left;
				return true;
			case ESide.Side_Right:
				np = p.Right;
				return true;
			default:
				np = default(Position);
				return false;
			}
		}
        
		/// <summary>
		/// True unless g1 points straight against g0, as Bottom then Top does. A g0 that is not one
		/// of the four straight sides always yields false.
		/// </summary>
		public static bool IsStraightFlowEnabled(ESide g0,ESide g1)
		{
			switch (g0)
			{
			case ESide.Side_Bottom:
				return g1!=ESide.Side_Top;
			case ESide.Side_Top:
				return g1!=ESide.Side_Bottom;
			case ESide.Side_Left:
				return g1!=ESide.Side_Right;
			case ESide.Side_Right:
				return g1!=ESide.Side_Left;
			default:
				return false;
			}
		}
		
		/// <summary>
		/// The left diagonal turns with gravity: Bottom gives DownLeft, Left gives UpLeft, Top
		/// gives UpRight and Right gives DownRight. Each is the straight step plus a sideways step,
		/// and GetDiagonalFlowNextRight mirrors it.
		/// </summary>
		public static bool GetDiagonalFlowNextLeft(Position p,ESide g,out Position np)
		{
			switch (g)
			{
			case ESide.Side_Bottom:
				np = p.DownLeft;
				return true;
			case ESide.Side_Top:
				np = p.UpRight;
				return true;
			case ESide.Side_Left:
				np = p.UpLeft;
				return true;
			case ESide.Side_Right:
				np = p.DownRight;
				return true;
			default:
				np = default(Position);
				return false;
			}
		}
		
		public static bool GetDiagonalFlowNextRight(Position p,ESide g,out Position np)
		{
			switch (g)
			{
			case ESide.Side_Bottom:
				np = p.DownRight;
				return true;
			case ESide.Side_Top:
				np = p.UpLeft;
				return true;
			case ESide.Side_Left:
				np = p.DownLeft;
				return true;
			case ESide.Side_Right:
				np = p.UpRight;
				return true;
			default:
				np = default(Position);
				return false;
			}
		}
		
		/// <summary>
		/// Rejects g1 when it opposes g0 or opposes the sideways part of the left diagonal. For
		/// Bottom the diagonal is DownLeft, so Top and Right are rejected.
		/// </summary>
		public static bool IsDiagonalFlowNextLeftEnabled(ESide g0,ESide g1)
		{
			switch (g0)
			{
			case ESide.Side_Bottom:
				return g1!=ESide.Side_Top && g1 != ESide.Side_Right;
			case ESide.Side_Top:
				return g1!=ESide.Side_Bottom && g1 != ESide.Side_Left;
			case ESide.Side_Left:
				return g1!=ESide.Side_Right && g1 != ESide.Side_Bottom;
			case ESide.Side_Right:
				return g1!=ESide.Side_Left && g1 != ESide.Side_Top;
			default:
				return false;
			}
		}

		/// <summary>
		/// Same test for the right diagonal: for Bottom the step is DownRight, so Top and Left are
		/// rejected.
		/// </summary>
		public static bool IsDiagonalFlowNextRightEnabled(ESide g0,ESide g1)
		{
			switch (g0)
			{
			case ESide.Side_Bottom:
				return g1!=ESide.Side_Top && g1 != ESide.Side_Left;
			case ESide.Side_Top:
				return g1!=ESide.Side_Bottom && g1 != ESide.Side_Right;
			case ESide.Side_Left:
				return g1!=ESide.Side_Right && g1 != ESide.Side_Top;
			case ESide.Side_Right:
				return g1!=ESide.Side_Left && g1 != ESide.Side_Bottom;
			default:
				return false;
			}
		}

		/// <summary>
		/// Returns a unit grid vector for all eight sides, with x to the right and y up; any other
		/// value gives the zero vector.
		/// </summary>
		public static Vector2 GetVector(ESide s)
		{
			switch (s)
			{
			case ESide.Side_Right:
				return new Vector2(1, 0);
			case ESide.Side_TopRight:
				return new Vector2(1, 1);
			case ESide.Side_Top:
				return new Vector2(0, 1);
			case ESide.Side_TopLeft:
				return new Vector2(-1, 1);
			case ESide.Side_Left:
				return new Vector2(-1, 0);
			case ESide.Side_BottomLeft:
				return new Vector2(-1, -1);
			case ESide.Side_Bottom:
				return new Vector2(0, -1);
			case ESide.Side_BottomRight:
				return new Vector2(1, -1);
			}
			return new Vector2(0, 0);
		}
	}
}
