/*
 * Models a flowerbed chip that sits at the end of pipe networks and registers itself in the
 * board's shared PipesSet for its lifetime. GetFirstPipes finds the pipes touching its edges, and
 * recursive walks follow pipe links from there. GetAllCorner maps the network into corner, joint
 * and water-source records and sends water from any source it meets. pipesList collects the pipes
 * reachable through prePipes, and Watering detaches the reached pipes before destroying the
 * flowerbed. RecursivePipes sets IsInitialized on each pipe it maps, so GetAllCorner skips a pipe
 * that an earlier walk has already mapped.
 */
using Config;
using SelbeRix.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 花坛
    /// </summary>
    public class ChipFlowerbed : ChipBase
    {
        /// <summary>
        /// Cache behind pipesList; it is built on the first read and not rebuilt by this class.
        /// </summary>
        private List<ChipPipes> _pipesList; //连起来的水管列表
        public ChipFlowerbed(PBChip data, int grade, int width, int height) : base(data, grade, width, height)
        {
            // Grade is forced to 0 whatever grade was passed to the base constructor.
            this.Grade = 0;
            connectPoint = new List<Vector2>(2);
            // The board's PipesSet is created here on first need; later flowerbeds add themselves
            // to the same set.
            if (LevelController.Inst.Level.ChessBoard.PipesSet == null)
            {
                LevelController.Inst.Level.ChessBoard.PipesSet = new PipesSet();
            }
            LevelController.Inst.Level.ChessBoard.PipesSet.Add(this);
        }

        /// <summary>
        /// Lazily gathers every pipe reachable through prePipes links, starting from the first
        /// pipes that list this flowerbed in PersistentFlowerbeds. The result is cached, so pipes
        /// linked after the first read are not picked up.
        /// </summary>
        public List<ChipPipes> pipesList
        {
            get
            {
                if (_pipesList == null)
                {
                    _pipesList = new List<ChipPipes>();
                    List<ChipPipes> pipesList = GetFirstPipes();
                    foreach (ChipPipes pipes in pipesList)
                    {
                        if (pipes.PersistentFlowerbeds.Contains(this))
                            RecursiveFilledPipes(pipes, null, _pipesList);
                    }
                }
                return _pipesList;
            }
        }
        /// <summary>
        /// True only for the CT_Case2x1 chip type; any other type counts as vertical.
        /// </summary>
        public bool IsHorizontal //是否是横向的
        {
            get
            {
                if (this.ChipType == EChipType.CT_Case2x1)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Filled by OnAddToCell with two corners of the flowerbed's cell.
        /// </summary>
        public List<Vector2> connectPoint { get; private set; }

        /// <summary>
        /// A horizontal flowerbed takes the two right-hand corners of its cell and a vertical one
        /// the two upper corners. Each call appends, so after the first placement the list holds
        /// two points.
        /// </summary>
        public override void OnAddToCell(ICell cell)
        {
            if (IsHorizontal)
            {
                connectPoint.Add(cell.Pos.UpRightCorner);
                connectPoint.Add(cell.Pos.DownRightCorner);
            }
            else
            {
                connectPoint.Add(cell.Pos.UpLeftCorner);
                connectPoint.Add(cell.Pos.UpRightCorner);
            }
        }
        public override void OnDestroyed(ICellDestroyParam param)
        {
            // Unregisters from the shared PipesSet when the chip is destroyed.
            LevelController.Inst.Level.ChessBoard.PipesSet.Remove(this);
        }

        /// <summary>
        /// 被水浇到
        /// </summary>
        public void Watering(int distance = 1)
        {
            DebugWrapper.GetInstance().Log("Watering");
            // A flowerbed that has no cell does nothing.
            if (Cell == null)
                return;

            //阻挡接触到的水管 知道水管与其它花坛相连 遍历水管上连的花坛 当水管连的花坛都收集时 销毁水管和花坛
            List<ChipPipes> pipesList = GetFirstPipes();
            // Each first pipe gets its own walked set, so a pipe reachable from two first pipes is
            // visited once in each of those walks.
            foreach (ChipPipes pipes in pipesList)
                RecusiveDestroyPipes(pipes, null, new HashSet<ChipPipes>());

            //销毁自己
            Destroy(new CellDestroyParam(eCellDestroyType.Collect, Match3Config.FlowerbedLockFrame));
        }

        /// <summary>
        /// Looks up the pipe slot on a given side of four neighbouring cells and returns the
        /// distinct ChipPipes found, in lookup order. The side numbers follow the convention the
        /// position helpers below use: 0 up, 1 right, 2 down, 3 left.
        /// </summary>
        public List<ChipPipes> GetFirstPipes()
        {
            List<ChipPipes> result = new List<ChipPipes>();
            var curPos = this.Cell.Pos;
            Position[] positons = null;
            int[] sides = null;
            // A two-tall flowerbed checks the cells left and right of its own cell on side 0, and
            // the cells left and right of the cell above on side 2. A two-wide one checks above
            // and below its cell on side 1, and above and below the cell to its right on side 3.
            if(this._height == 2)
            {
                positons = new[] { curPos.Left, curPos.Right, curPos.Left.Up, curPos.Right.Up };
                sides = new[] { 0, 0, 2, 2 };
			}
            else if(this._width == 2)
            {
                positons = new[] { curPos.Up, curPos.Down, curPos.Up.Right, curPos.Down.Right };
                sides = new[] { 1, 1, 3, 3 };
            }
            for (int i = 0; i < positons.Length; i++)
            {
                var pos = positons[i];
                var side = sides[i];
                ChipWall chip = LevelController.Inst.Level.ChessBoard.GetPipes(pos, side);
                if (chip != null)
                {
                    ChipPipes pipes = chip as ChipPipes;
                    // Two slots can name the same pipe, so duplicates are dropped.
                    if (!result.Contains(pipes))
                    {
                        result.Add(pipes);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获得所有的转折位置
        /// </summary>
        /// <returns></returns>
        public List<JointData> GetAllCorner(List<JointData> joint, List<JointData> waterSource)
        {
            // Only the corner list is returned; joint and waterSource are lists owned by the
            // caller, and this walk appends to them.
            List<JointData> corner = new List<JointData>();
            List<ChipPipes> pipesList = GetFirstPipes();
            foreach (ChipPipes pipes in pipesList)
            {
                // Pipes already mapped by an earlier walk are skipped, as are pipes that do not
                // list this flowerbed as persistent.
                if (pipes.IsInitialized == true)
                    continue;
                if (pipes.PersistentFlowerbeds.Contains(this) == false)
                    continue;
                // The first-pipe list is passed as the sibling list, so a walk that starts at one
                // first pipe does not step straight into another first pipe.
                RecursivePipes(pipes, null, pipesList, corner, joint, waterSource);
            }
            return corner;
        }
        /// <summary>
        /// Depth-first walk that records a record at each turning point. The onward pipes are the
        /// linked pipes minus the one the walk came from and minus the siblings in prePipesList,
        /// which keeps the walk moving forward. Position z tags the record kind (2 for a bend, 3
        /// for two onward pipes, 4 for three) and w holds a rotation in degrees.
        /// </summary>
        private void RecursivePipes(ChipPipes curPipes, ChipPipes prePipes, List<ChipPipes> prePipesList,
            List<JointData> corner, List<JointData> joint, List<JointData> waterSource)
        {
            //空判断
            if (curPipes == null || curPipes.IsInitialized)
                return;

            //获得下一个横竖交叉水管
            List<ChipPipes> nextPipesList = curPipes.GetLinkedPipes();
            nextPipesList.RemoveAll(item => item == prePipes || (prePipesList != null && prePipesList.Contains(item)));

            // A joint is recorded where the walk starts, and where a pipe keeps the previous
            // pipe's Euler and has at most one way on. Its position is the pipe's EndPoint widened
            // to Vector4, with w replaced by Euler.
            if (prePipes == null || (prePipes.Euler == curPipes.Euler && nextPipesList.Count <= 1))
            {
                if (joint != null)
                {
                    Vector4 point = GetJointPosition(curPipes);
                    point.w = curPipes.Euler;                                       //记录旋转角度
                    JointData jointData = new JointData(curPipes, point);
					joint.Add(jointData);
                }
            }

            //判断是否是水源
            if (curPipes.IsWaterSource)
            {
                // A water source records its transform and fills the network from itself through
                // the onward pipes. It then ends this branch without setting IsInitialized, so
                // pipes past the source are not mapped by this walk.
                Vector4 point = GetWaterSourceTransform(curPipes);
                JointData waterData = new JointData(curPipes, point);
                waterSource.Add(waterData);
                RecursiveFillPipes(curPipes, null, nextPipesList);
                return;
            }

            //旋转
            if (nextPipesList.Count == 1)
            {
                // Sides differ in parity when one pipe lies on a horizontal edge and the other on
                // a vertical one. Sides 0 and 3 give -3 % 2 = -1, which is a bend, while 0 and 2
                // give 0, a straight run that adds no record.
                if ((nextPipesList[0].Side - curPipes.Side) % 2 != 0)
                {
                    if (corner != null)
                    {//成90度递进
                        Vector4 point = GetCornerPosition(curPipes, nextPipesList[0]);
                        point.z = 2;
                        point.w = GetCornerEuler(curPipes, nextPipesList[0]);
                        JointData jointData = new JointData(curPipes, nextPipesList[0], point);
                        corner.Add(jointData);
                    }
                }
            }
            else if (nextPipesList.Count == 2)
            {
                if (corner != null)
                {
                    //成180度分支
                    int rotation = GetCornerEuler(curPipes, nextPipesList[0], nextPipesList[1]);
                    // -1 means the three pipes do not form a T; such a branch is still walked but
                    // not recorded.
                    if (rotation != -1)
                    {
                        Vector4 point = GetCornerPosition(curPipes, nextPipesList[0]);
                        point.z = 3;
                        point.w = GetCornerEuler(curPipes, nextPipesList[0], nextPipesList[1]);
                        JointData jointData = new JointData(curPipes, nextPipesList[0], nextPipesList[1], point);
                        corner.Add(jointData);
                    }
                }
            }
            else if (nextPipesList.Count == 3)
            {
                if (corner != null)
                {
                    //成90度三种分支 在强相连的情况下获得
                    Vector4 point = GetCornerPosition(curPipes, nextPipesList[0]);
                    // With three onward pipes only the kind is set; w keeps the 0 it got when the
                    // Vector2 corner position was widened to Vector4.
                    point.z = 4;
                    JointData jointData = new JointData(curPipes, nextPipesList[0], nextPipesList[1], nextPipesList[2], point);
                    corner.Add(jointData);
                }
            }
            // The pipe is marked before the walk descends, so a path that loops back to it stops
            // at the IsInitialized check.
            curPipes.IsInitialized = true;

            // Each onward pipe is visited with the other onward pipes as its siblings.
            foreach (ChipPipes next in nextPipesList)
                RecursivePipes(next, curPipes, nextPipesList, corner, joint, waterSource);
        }
        /// <summary>
        /// Sends water from a source along linked pipes and calls Flow on each pipe it reaches. A
        /// pipe with Grade above 0 halts the flow there, so pipes reached only through it stay dry
        /// in this pass.
        /// </summary>
        private void RecursiveFillPipes(ChipPipes curPipes, ChipPipes prePipes, List<ChipPipes> prePipesList)
        {
            //空判断
            // A pipe already filled is not walked again, so a closed loop of pipes ends.
            if (curPipes == null || curPipes.Filled)
                return;

            //如果正在加载数字则不往下执行了
            if (curPipes.Grade > 0)
                return;

            //充满后水管
            curPipes.Flow();

            //获得下一个横竖交叉水管
            List<ChipPipes> nextPipesList = curPipes.GetLinkedPipes();
            // Only the pipe the flow came from is skipped here; other pipes rely on the Filled
            // check to end the walk.
            foreach (ChipPipes next in nextPipesList)
            {
                if (next == prePipes)
                    continue;
                RecursiveFillPipes(next, curPipes, nextPipesList);
            }
        }
        /// <summary>
        /// 获得所有充满的水管
        /// </summary>
        private void RecursiveFilledPipes(ChipPipes curPipes, ChipPipes prePipes, List<ChipPipes> list)
        {
            //空判断
            if (curPipes == null)
                return;

            // Stops at a pipe already in the list, so a closed loop ends here.
            if (curPipes == prePipes || list.Contains(curPipes))
                return;
            list.Add(curPipes);
            // Follows prePipes links, whereas the fill and mapping walks use GetLinkedPipes.
            foreach (ChipPipes next in curPipes.prePipes)
            {
                if (next == curPipes || next == prePipes)
                    continue;
                RecursiveFilledPipes(next, curPipes, list);
            }
        }
        /// <summary>
        /// 递归连续销毁水管
        /// </summary>
        private void RecusiveDestroyPipes(ChipPipes curPipes, ChipPipes prePipes, HashSet<ChipPipes> walked)
        {
            // HashSet.Add returns false for a pipe already walked, which ends loops and prevents a
            // second visit.
            if (curPipes == null || !walked.Add(curPipes))
                return;

            //先销毁自己
            curPipes.flowerbeds.Remove(this);
            // Each reached pipe drops this flowerbed from its flowerbeds and leaves the shared
            // PipesSet.
            LevelController.Inst.Level.ChessBoard.PipesSet.Remove(curPipes);

            //再看看能不能销毁周围
            foreach (ChipPipes next in curPipes.prePipes)
            {
                if (next == curPipes || next == prePipes)
                    continue;
                RecusiveDestroyPipes(next, curPipes, walked);
            }
        }

        /// <summary>
        /// 获得连接点的旋转角度
        /// </summary>
        private int GetCornerEuler(ChipPipes curPipes, ChipPipes nextPipes)
        {
            // Picks a bend rotation of 0, 90, 180 or 270 from cur's side and where next lies. When
            // next shares cur's column (side 0 or 2) or row (side 1 or 3), next's side breaks the
            // tie. Example: cur at (4,4) on side 0 with next at (5,5) goes to the above-and-right
            // branch and gives 90.
            var curPos = curPipes.Cell.Pos;
            var nextPos = nextPipes.Cell.Pos;
            switch (curPipes.Side)
            {
                case 0:
                    if (nextPos.Y > curPos.Y)
                    {
                        if (nextPos.X < curPos.X)
                            return 0;
                        else if (nextPos.X > curPos.X)
                            return 90;
                        else
                        {
                            if (nextPipes.Side == 3)
                                return 0;
                            else
                                return 90;
                        }
                    }
                    else
                    {
                        if (nextPos.X < curPos.X)
                            return 270;
                        else if (nextPos.X > curPos.X)
                            return 180;
                        else
                        {
                            if (nextPipes.Side == 3)
                                return 270;
                            else
                                return 180;
                        }
                    }
                case 1:
                    if (nextPos.X > curPos.X)
                    {
                        if (nextPos.Y > curPos.Y)
                            return 270;
                        else if (nextPos.Y < curPos.Y)
                            return 0;
                        else
                        {
                            if (nextPipes.Side == 0)
                                return 270;
                            else
                                return 0;
                        }
                    }
                    else
                    {
                        if (nextPos.Y > curPos.Y)
                            return 180;
                        else if (nextPos.Y < curPos.Y)
                            return 90;
                        else
                        {
                            if (nextPipes.Side == 0)
                                return 180;
                            else
                                return 90;
                        }
                    }
                case 2:
                    if (nextPos.Y < curPos.Y)
                    {
                        if (nextPos.X < curPos.X)
                            return 270;
                        else if (nextPos.X > curPos.X)
                            return 180;
                        else
                        {
                            if (nextPipes.Side == 3)
                                return 270;
                            else
                                return 180;
                        }
                    }
                    else
                    {
                        if (nextPos.X < curPos.X)
                            return 0;
                        else if (nextPos.X > curPos.X)
                            return 90;
                        else
                        {
                            if (nextPipes.Side == 3)
                                return 0;
                            else
                                return 90;
                        }
                    }
                case 3:
                    if (nextPos.X < curPos.X)
                    {
                        if (nextPos.Y > curPos.Y)
                            return 180;
                        else if (nextPos.Y < curPos.Y)
                            return 90;
                        else
                        {
                            if (nextPipes.Side == 0)
                                return 180;
                            else
                                return 90;
                        }
                    }
                    else
                    {
                        if (nextPos.Y > curPos.Y)
                            return 270;
                        else if (nextPos.Y < curPos.Y)
                            return 0;
                        else
                        {
                            if (nextPipes.Side == 0)
                                return 270;
                            else
                                return 0;
                        }
                    }
            }
            // Reached only when cur's side is outside 0 to 3.
            return 0;
        }
        /// <summary>
        /// 获得两个水管是否可成为拐角的旋转值
        /// </summary>
        private int GetCornerEuler(ChipPipes curPipes, ChipPipes nextPipes1, ChipPipes nextPipes2)
        {
            // Counts the pipes on side 0 or 2. With one such pipe, the T is judged from that
            // pipe's cell: 90 if its PipesRight is one of the three pipes, otherwise -90. With
            // two, the one pipe on side 1 or 3 decides: 180 if its cell's PipesUp is one of the
            // three, otherwise 0. A count of 0 or 3 gives -1. Example: sides 0, 1 and 3 give a
            // count of 1.
            int count = 0;
            ChipPipes[] pipes = new[] { curPipes, nextPipes1, nextPipes2 };
            foreach (ChipPipes p in pipes)
            {
                if (p.Side % 2 == 0)
                    count++;
            }
            if (count == 1)
            {
                //三个方位分别为Up Down Right
                foreach (ChipPipes p in pipes)
                {
                    if (p.Side % 2 == 0)
                    {
                        foreach (ChipPipes p1 in pipes)
                        {
                            if ((p.Cell as Cell).PipesRight == p1)
                                return 90;
                        }
                        return -90;
                    }
                }
            }
            else if (count == 2)
            {
                foreach (ChipPipes p in pipes)
                {
                    if (p.Side % 2 != 0)
                    {
                        foreach (ChipPipes p1 in pipes)
                        {
                            if ((p.Cell as Cell).PipesUp == p1)
                                return 180;
                        }
                        return 0;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// 获得两个水管柔和连接的坐标点
        /// </summary>
        private Vector2 GetCornerPosition(ChipPipes curPipes, ChipPipes nextPipes)
        {
            // Returns the corner of cur's cell at the end of the edge that faces next. Side 0 uses
            // the top corners, 2 the bottom, 1 the right and 3 the left. The corner on that edge
            // is chosen by next's position and, on a tie, by next's side. Example: side 0 with
            // next at a smaller X gives UpLeftCorner.
            var curPos = curPipes.Cell.Pos;
            var nextPos = nextPipes.Cell.Pos;
            switch (curPipes.Side)
            {
                case 0:
                    if (nextPos.X < curPos.X)
                        return curPos.UpLeftCorner;
                    else if (nextPos.X > curPos.X)
                        return curPos.UpRightCorner;
                    else
                    {
                        if (nextPipes.Side == 1)
                            return curPos.UpRightCorner;
                        else
                            return curPos.UpLeftCorner;
                    }
                case 2:
                    if (nextPos.X < curPos.X)
                        return curPos.DownLeftCorner;
                    else if (nextPos.X > curPos.X)
                        return curPos.DownRightCorner;
                    else
                    {
                        if (nextPipes.Side == 1)
                            return curPos.DownRightCorner;
                        else
                            return curPos.DownLeftCorner;
                    }
                case 1:
                    if (nextPos.Y < curPos.Y)
                        return curPos.DownRightCorner;
                    else if (nextPos.Y > curPos.Y)
                        return curPos.UpRightCorner;
                    else
                    {
                        if (nextPipes.Side == 0)
                            return curPos.UpRightCorner;
                        else
                            return curPos.DownRightCorner;
                    }
                case 3:
                    if (nextPos.Y < curPos.Y)
                        return curPos.DownLeftCorner;
                    else if (nextPos.Y > curPos.Y)
                        return curPos.UpLeftCorner;
                    else
                    {
                        if (nextPipes.Side == 0)
                            return curPos.UpLeftCorner;
                        else
                            return curPos.DownLeftCorner;
                    }
            }
            // Reached only when cur's side is outside 0 to 3.
            return Vector2.zero;
        }
        /// <summary>
        /// 获得不同水管颜色之间的连接关节柔和坐标点
        /// </summary>
        private Vector2 GetJointPosition(ChipPipes curPipes, ChipPipes nextPipes)
        {
            var curPos = curPipes.Cell.Pos;
            var nextPos = nextPipes.Cell.Pos;
            // Takes the midpoint between the two cells; when both pipes sit on the same side, the
            // point moves half a cell onto that edge. Example: cells (2,3) and (3,3), both on side
            // 0, give (2.5, 3.5).
            var jointPoint = curPos + (nextPos - curPos) * 0.5f;
            if (curPipes.Side == nextPipes.Side)
            {
                switch (curPipes.Side)
                {
                    case 0:
                        jointPoint.y += 0.5f;
                        break;
                    case 2:
                        jointPoint.y -= 0.5f;
                        break;
                    case 1:
                        jointPoint.x += 0.5f;
                        break;
                    case 3:
                        jointPoint.x -= 0.5f;
                        break;
                }
            }
            return jointPoint;
        }
        /// <summary>
        /// 获得水头的转折位置
        /// </summary>
        private Vector2 GetJointPosition(ChipPipes curPipes)
        {
            return curPipes.EndPoint;
        }

        /// <summary>
        /// 获得水源的位置和旋转值
        /// </summary>
        private Vector4 GetWaterSourceTransform(ChipPipes curPipes)
        {
            // Starts half a Direction step back from Point, and z stays 0. w is the signed angle
            // in degrees from up to the reversed Direction. Example: Direction (1,0) moves x back
            // by 0.5, and the reversed Direction (-1,0) gives w = 90.
            var result = (Vector4)(curPipes.Point - curPipes.Direction * 0.5f);
            result.w = Vector2.SignedAngle(Vector2.up, -curPipes.Direction);
            return result;
        }
    }

    /// <summary>
    /// A corner, joint or water-source record: the one to four pipes involved, plus a Vector4 whose
    /// xy is a board point, z the record kind where it is set, and w a rotation.
    /// </summary>
    public struct JointData
    {
        public List<ChipPipes> pipesList;
        public Vector4 position;
        public JointData(ChipPipes pipes1, Vector4 position)
        {
            this.pipesList = new List<ChipPipes>(1) { pipes1 };
            this.position = position;
        }
        public JointData(ChipPipes pipes1, ChipPipes pipes2, Vector4 position)
        {
            this.pipesList = new List<ChipPipes>(2) { pipes1, pipes2 };
            this.position = position;
        }
        public JointData(ChipPipes pipes1, ChipPipes pipes2, ChipPipes pipes3, Vector4 position)
        {
            this.pipesList = new List<ChipPipes>(3) { pipes1, pipes2, pipes3 };
            this.position = position;
        }
        public JointData(ChipPipes pipes1, ChipPipes pipes2, ChipPipes pipes3, ChipPipes pipes4, Vector4 position)
        {
            this.pipesList = new List<ChipPipes>(4) { pipes1, pipes2, pipes3, pipes4 };
            this.position = position;
        }
        public JointData(List<ChipPipes> pipesList, Vector4 position)
        {
            // Keeps the caller's list instance rather than building a new one.
            this.pipesList = pipesList;
            this.position = position;
        }
    }
}
