/*
 * Builds the static board graphics: one checkerboard tile per cell and one edge piece per corner
 * where cells and gaps meet. Initialize first requests each cell tile and wires a CellInput on it
 * so the tile knows its position, board and owning cell. After a frame, it computes a 4-bit mask
 * per corner from which of the four surrounding cells exist, and loads a cell_N border for partial
 * masks. Tiles are kept by position in Cells and borders in BorderMap, and Clear returns both to
 * the instance cache.
 */
using Animancer;
using SelbeRix.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public class DisplayCell : SingletonDestroyOnLoad<DisplayCell>
    {
        Dictionary<Position, GameInstance> _cells = new Dictionary<Position, GameInstance>();
        public GameInstance[,] BorderMap { get; private set; }

        public Dictionary<Position, GameInstance> Cells => _cells;

        public IEnumerator Initialize(Cell[] cells)
        {
            var chessBoard = LevelController.Inst.Level.ChessBoard;

            for (int i = 0; i < cells.Length; ++i)
            {
                var cell = cells[i];
                // Alternates 0 and 1 like a checkerboard: (0,0) gives 0, (1,0) gives 1 and (1,1)
                // gives 0.
                int idx = (cell.Pos.Y % 2 + cell.Pos.X % 2) % 2;
                var gameInst = GameInstanceManager.GetInstance().GetGameInstance($"Cell {idx}", GameInstance.EType.Cell, DisplayLayerHelper.DisplayLayer, (gameIns) => {
                    // On load, an existing CellInput is reused or a new one added and pointed at
                    // this cell. The chip wrapper is bound if missing and drawn on sorting layer
                    // ChessBoard at order -1.
                    if(gameIns.FirstObject != null)
                    {
                        CellInput input = gameIns.FirstObject.GetComponent<CellInput>();
                        if(input == null)
                        {
                            input = gameIns.FirstObject.AddComponent<CellInput>();
                        }
                        input.Pos = cell.Pos;
                        input.ChessBoard = chessBoard;
                        input.CellOwner = cell;
                    }
                    
                    if (gameIns.MyDisplayChip == null)
                    {
                        Spawner.Inst.BindDisplayChip(gameIns);
                    }
                                
                    gameIns.MyDisplayChip.SetSortLayer(-1, "ChessBoard");
                });

                // Only the first tile for a position is stored; a duplicate is still placed but
                // not kept in Cells.
                if (!_cells.ContainsKey(cell.Pos))
                {
                    _cells.Add(cell.Pos, gameInst);
                }

                gameInst.SetPositionAndRotation(LevelDisplayController.Inst.GetPos(cell), Quaternion.identity);
                gameInst.SetParent(Spawner.Inst.Root);
                gameInst.SetScale(Vector3.one);
            }

            yield return null;

            // One extra row and column cover the corners on the far edges.
            int w = chessBoard.Data.width + 1;
            int h = chessBoard.Data.height + 1;
            //边框
            float offset = LevelDisplayController.Inst.CellSize - 1f;
            BorderMap = new GameInstance[w, h];
            for (int x = 0; x < w; ++x)
            {
                for (int y = 0; y < h; ++y)
                {
                    int mask = 0;
                    Position targetPos = new Position(x, y);
                    // Bits follow the same layout as the carpet corners: 1 left, 2 the position
                    // itself, 4 down, 8 down-left, here set when the cell exists.
                    if (chessBoard.GetCell(targetPos.Left) != null)
                    {
                        mask = mask | 1;
                    }

                    if (chessBoard.GetCell(targetPos) != null)
                    {
                        mask = mask | 2;
                    }

                    if (chessBoard.GetCell(targetPos.Down) != null)
                    {
                        mask = mask | 4;
                    }

                    if (chessBoard.GetCell(targetPos.DownLeft) != null)
                    {
                        mask = mask | 8;
                    }

                    // Mask 0 lies outside the board and 15 is fully inside, so neither gets an
                    // edge. If only pos and pos.Down exist, the mask is 6 and cell_6 is loaded.
                    if (mask > 0 && mask < 15)
                    {
                        string resPath = "cell_" + mask;
                        var gameInst = GameInstanceManager.GetInstance().GetGameInstance(resPath, GameInstance.EType.Edge, DisplayLayerHelper.DisplayLayer, (gameIns) => {
                            if (gameIns.MyDisplayChip == null)
                            {
                                Spawner.Inst.BindDisplayChip(gameIns);
                            }
                            gameIns.MyDisplayChip.SetSortLayer(-1, "ChessBoard");
                        });

                        Vector3 p1 = LevelDisplayController.Inst.GetPos(targetPos);
                        Vector3 p2 = LevelDisplayController.Inst.GetPos(targetPos.DownLeft);
                        // Shifting p2 by CellSize - 1 moves the midpoint by half that amount on x
                        // and y; with CellSize 1 it is the plain midpoint.
                        p2.x += offset;
                        p2.y += offset;

                        gameInst.SetPostion((p1 + p2) / 2);
                        gameInst.SetParent(Spawner.Inst.Root);
                        gameInst.SetScale(Vector3.one);

                        BorderMap[x, y] = gameInst;
                    }
                }
            }

            yield return null;
        }

        public GameInstance GetCell(Position pos)
        {
            if (_cells.TryGetValue(pos, out var gameInst))
            {
                return gameInst;
            }
            return null;
        }

        public void Clear()
        {
            foreach (var kv in _cells)
            {
                GameInstanceManager.GetInstance().AddCache(kv.Value);
            }
            _cells.Clear();

            if (BorderMap != null)
            {
                // Walks every slot, including corners that got no border.
                for (int x = 0; x < BorderMap.GetLength(0); ++x)
                {
                    for (int y = 0; y < BorderMap.GetLength(1); ++y)
                    {
                        GameInstanceManager.GetInstance().AddCache(BorderMap[x, y]);
                    }
                }
                BorderMap = null;
            }
        }
    }
}
