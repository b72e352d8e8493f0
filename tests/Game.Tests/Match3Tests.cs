using System.Collections.Generic;
using SelbeRix.Match3;
using Xunit;

namespace Game.Tests
{
    public class Match3Tests
    {
        [Fact]
        public void ReshuffleTurnsStalemateIntoBoardWithAMoveAndNoMatch()
        {
            // 4x4, colours 1-4 laid so that every row differs and columns alternate: no swap matches.
            int[,] board = new int[4, 4];
            var cells = new List<Reshuffle.Cell>();
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 4; y++)
                {
                    board[x, y] = (x + 2 * y) % 4 + 1;
                    cells.Add(new Reshuffle.Cell(x, y, board[x, y], true, true, true));
                }
            Assert.False(HasMove(Grid(cells)));

            var rng = new MtRandom(7);
            var reshuffle = new Reshuffle();
            reshuffle.Init(max => rng.nextInt(max), true);

            Assert.Equal(1, reshuffle.CheckAndReshuffle(cells, board));
            int[,] after = Grid(cells);
            Assert.False(HasMatch(after));
            Assert.True(HasMove(after));
        }

        static int[,] Grid(List<Reshuffle.Cell> cells)
        {
            int[,] g = new int[4, 4];
            foreach (var c in cells)
                g[c.x, c.y] = c.type;
            return g;
        }

        /// <summary>A line of three or a 2x2 square of one colour.</summary>
        static bool HasMatch(int[,] g)
        {
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 4; y++)
                {
                    int t = g[x, y];
                    if (x < 2 && g[x + 1, y] == t && g[x + 2, y] == t) return true;
                    if (y < 2 && g[x, y + 1] == t && g[x, y + 2] == t) return true;
                    if (x < 3 && y < 3 && g[x + 1, y] == t && g[x, y + 1] == t && g[x + 1, y + 1] == t) return true;
                }
            return false;
        }

        static bool HasMove(int[,] g)
        {
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 4; y++)
                    foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
                    {
                        if (x + dx > 3 || y + dy > 3) continue;
                        (g[x, y], g[x + dx, y + dy]) = (g[x + dx, y + dy], g[x, y]);
                        bool match = HasMatch(g);
                        (g[x, y], g[x + dx, y + dy]) = (g[x + dx, y + dy], g[x, y]);
                        if (match) return true;
                    }
            return false;
        }
    }
}
