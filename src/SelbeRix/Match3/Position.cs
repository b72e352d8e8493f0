/*
 * Integer grid coordinate for board cells, a value type in which Up adds one to y and Right adds
 * one to x. It gives neighbor positions, half-cell corner and edge points as Unity Vector2 values,
 * adjacency tests, and arithmetic between positions and with vectors.
 */
using UnityEngine;
namespace SelbeRix.Match3
{
    public struct Position
    {
        /// <summary>
        /// Unit steps in the order up, right, down, left, the same order Neighbors uses.
        /// </summary>
        public static Position[] Direction = new Position[] { new Position(0,1), new Position(1,0), new Position(0,-1), new Position(-1,0) };

        private int _x;
        private int _y;

        public Position(int x, int y)
        {
            _x = x;
            _y = y;
        }

        public int X { get { return _x; } set { _x = value; } }
        public int Y { get { return _y; } set { _y = value; } }

        public Position Left { get { return new Position(_x - 1, _y); } }
        public Position Right { get { return new Position(_x + 1, _y); } }
        public Position Up { get { return new Position(_x, _y + 1); } }
        public Position Down { get { return new Position(_x, _y - 1); } }
        public Position UpLeft { get { return new Position(_x - 1, _y + 1); } }
        public Position UpRight { get { return new Position(_x + 1, _y + 1); } }
        public Position DownLeft { get { return new Position(_x - 1, _y - 1); } }
        public Position DownRight { get { return new Position(_x + 1, _y - 1); } }

        
        /// <summary>
        /// Corner and side points lie half a unit from the integer coordinate, treating each cell
        /// as a unit square centered on it; for example, (2,3).UpLeftCorner is (1.5,3.5).
        /// </summary>
        public Vector2 UpLeftCorner { get { return new Vector2(_x - 0.5f, _y + 0.5f); } }
        public Vector2 UpRightCorner { get { return new Vector2(_x + 0.5f, _y + 0.5f); } }
        public Vector2 DownLeftCorner { get { return new Vector2(_x - 0.5f, _y - 0.5f); } }
        public Vector2 DownRightCorner { get { return new Vector2(_x + 0.5f, _y - 0.5f); } }
        public Vector2 LeftSide { get { return new Vector2(_x - 0.5f, _y); } }
        public Vector2 RightSide { get { return new Vector2(_x + 0.5f, _y); } }
        public Vector2 UpSide { get { return new Vector2(_x, _y + 0.5f); } }
        public Vector2 DownSide { get { return new Vector2(_x, _y - 0.5f); } }

        /// <summary>
        /// Offsets by (x,y); for example, (2,3).Transform(1,-1) is (3,2).
        /// </summary>
        public Position Transform(int x, int y) { return this + new Position(x, y); }

        /// <summary>
        /// Each Is...NeighborOf test asks where this position lies relative to pos. For example,
        /// (2,3).IsLeftNeighborOf((3,3)) is true because this position sits one column left of the
        /// argument.
        /// </summary>
        public bool IsLeftNeighborOf(Position pos) { return pos._x == _x + 1 && pos._y == _y; }
        public bool IsRightNeighborOf(Position pos) { return pos._x == _x - 1 && pos._y == _y; }
        public bool IsUpNeighborOf(Position pos) { return pos._x == _x && pos._y == _y - 1; }
        public bool IsDownNeighborOf(Position pos) { return pos._x == _x && pos._y == _y + 1; }

        public bool IsUpLeftNeighborOf(Position pos) { return pos._x == _x + 1 && pos._y == _y - 1; }
        public bool IsUpRightNeighborOf(Position pos) { return pos._x == _x - 1 && pos._y == _y - 1; }
        public bool IsDownLeftNeighborOf(Position pos) { return pos._x == _x + 1 && pos._y == _y + 1; }
        public bool IsDownRightNeighborOf(Position pos) { return pos._x == _x - 1 && pos._y == _y + 1; }

        /// <summary>
        /// Only orthogonal adjacency counts; the same position or a diagonal one gives false.
        /// </summary>
        public bool IsLeftOrRightNeighborOf(Position pos) { return pos._y == _y && (pos._x == _x - 1 || pos._x == _x + 1); }
        public bool IsUpOrDownNeighborOf(Position pos) { return pos._x == _x && (pos._y == _y - 1 || pos._y == _y + 1); }

        /// <summary>
        /// A new array is built on each read, so callers may modify it without affecting others.
        /// </summary>
        public Position[] Neighbors { get { return new Position[]{Up, Right, Down, Left}; } }

        //操作符
        public static bool operator ==(Position lhs, Position rhs) { return lhs.Equals(rhs); }
        public static bool operator !=(Position lhs, Position rhs) { return !lhs.Equals(rhs); }
        /// <summary>
        /// Subtracting two positions gives the offset between them; for example, (5,2)-(3,3) is
        /// (2,-1).
        /// </summary>
        public static Position operator -(Position lhs, Position rhs) { return new Position(lhs._x - rhs._x, lhs._y - rhs._y); }
        public static Position operator +(Position lhs, Position rhs) { return new Position(lhs._x + rhs._x, lhs._y + rhs._y); }
        public static Vector2 operator +(Position lhs, Vector2 rhs) { return new Vector2(lhs._x + rhs.x, lhs._y + rhs.y); }
        public static Vector2 operator -(Position lhs, Vector2 rhs) { return new Vector2(lhs._x - rhs.x, lhs._y - rhs.y); }
        /// <summary>
        /// Scales a grid position into a Vector2; for example, (2,3)*0.5f gives (1,1.5).
        /// </summary>
        public static Vector2 operator *(Position lhs, float rhs) { return new Vector2(lhs._x * rhs, lhs._y * rhs); }

        /// <summary>
        /// Accepts a boxed Position and compares its coordinates; null or any other type is
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            if (obj is Position) { return Equals((Position)obj); }
            return false;
        }

        public bool Equals(Position rhs)
        {
            return _x == rhs._x && _y == rhs._y;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Formats the position as bracketed coordinates, such as [2,3].
            return string.Format("[{0},{1}]", _x, _y);
        }
    }
}
