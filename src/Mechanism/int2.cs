/*
 * A value type with field-wise equality and hashing, so two points with the same x and y match in
 * == and as dictionary keys.
 */
namespace Mechanism
{
    /// <summary>
    /// An integer grid index; y grows upward, as in the chess board's Position.
    /// </summary>
    public struct int2 : System.IEquatable<int2>
    {
        public int x;
        public int y;

        /// <summary>
        /// Static readonly struct fields cannot be changed in place, so each direction stays fixed;
        /// Share.SideOffset returns these for the straight sides.
        /// </summary>
        public static readonly int2 up = new int2(0, 1);
        public static readonly int2 down = new int2(0, -1);
        public static readonly int2 left = new int2(-1, 0);
        public static readonly int2 right = new int2(1, 0);

        public int2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(int2 other) { return x == other.x && y == other.y; }
        public override bool Equals(object obj) { return obj is int2 && Equals((int2)obj); }
        /// <summary>
        /// Multiplying x by 397 before the XOR keeps (1,0) and (0,1) apart: 397 versus 1.
        /// </summary>
        public override int GetHashCode() { return x * 397 ^ y; }
        public static bool operator ==(int2 a, int2 b) { return a.Equals(b); }
        public static bool operator !=(int2 a, int2 b) { return !a.Equals(b); }
        public override string ToString() { return string.Format("({0},{1})", x, y); }
    }
}
