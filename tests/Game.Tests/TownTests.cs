using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TownTests
    {
        [Fact]
        public void PathGoesRoundAWallThroughItsGap()
        {
            var grid = new GridContainer(null, 5, 5, 1f / Mathf.Cos(MapEditor.tileRad), 1f, 0);
            grid.CreateGrid();
            for (int r = 0; r < 4; r++)
                grid[r * 5 + 2].available = false;

            var path = new PathFindingTool(grid[0].pivot, grid[4].pivot, grid).GetPath().ToList();

            Assert.Same(grid[0], path.First());
            Assert.Same(grid[4], path.Last());
            Assert.All(path, e => Assert.True(e.available));
            Assert.Contains(grid[4 * 5 + 2], path);
            for (int i = 1; i < path.Count; i++)
                Assert.Contains(path[i], grid.GetSurroundingDatas(path[i - 1]));
        }
    }
}
