/*
 * Tracks a level's win conditions: remaining counts per goal chip id, remaining steps, and score
 * with star thresholds. The constructor drops zero-count goals and loads per-goal counts and chip
 * definitions from LevelManager. Collect maps a chip to a goal id and decrements it, raising
 * events. Once every goal reaches zero, it sets the final-animation flag and end frame that
 * IsAllAnimFinished compares with the frame counter. Step and score changes go out through C#
 * events; step changes also go out through a client event and the logic delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;

namespace SelbeRix.Match3
{
    public class LevelGoal : PBDataHandler<PBLevelGoal>//关卡配置表（静态）数据逻辑
    {
        /// <summary>
        /// Keyed by goal chip id; a value of 0 means that goal is done but its key stays, which
        /// IsInitContain and IsContain tell apart.
        /// </summary>
        private readonly Dictionary<uint, uint> _needCollectGoals = new Dictionary<uint, uint>();//收集goal哪个棋子收集次数(key : 场景中棋子id)
        private readonly List<PBChip> _needCollectGoalDatas = new List<PBChip>();//收集带Goal标记的棋子配置表数据
        public int _currentScore;//当前得分
        public int _finalAnimEndFrame;//结束帧
        public bool _finalAnim = false;
        public bool openScore = true;//显示得分

        public LevelGoal(PBLevelGoal data, bool openScore) : base(data)
        {
            // Mutates the setting itself; zero-count goals never enter the dictionary and so never
            // block IsAllCollected.
            this.Data.collections.RemoveAll(x => x.number == 0);//从关卡目标收集中，去掉需要收集数量为0的数据
            for (int i = 0; i < this.Data.collections.Count; i++)//获取带Goal标记的棋子数据
            {
                // A chip id listed twice makes Dictionary.Add throw here.
                this._needCollectGoals.Add(this.Data.collections[i].chip_id, this.Data.collections[i].number);//添加收集棋子id，和数量（key: 场景中棋子id   value :该棋子需收集数量）
                PBChip chipData = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(this.Data.collections[i].chip_id);//从chips_definition，通过chip_id查找棋子相关配置表数据
                // A goal without a chip definition still counts toward completion but is skipped
                // by IsCellNotYetCollect.
                if (chipData != null)
                {
                    this._needCollectGoalDatas.Add(chipData);
                }
            }
            LeftSteps = (int)this.Data.limit_steps;//剩余步数
            this.openScore = openScore;
        }

        public int LeftSteps { get; private set; }//剩余步数
        public int GoalCount { get { return this._needCollectGoals.Count; } }

        public event Action<uint, uint> OnCollect;//收集事件
        public event Action<int> OnStepChange;//步数变化
        public event Action<LevelGoal, int, int, List<uint>> OnAddScore;//得分变化
        public event Action<LevelGoal> OnAllCollect;//全部收集完成

        //增加棋子需收集数量
        public void AddCollectChipNum(uint chipId, uint num)
        {
            // Only existing goals can grow; adding to a goal already at 0 makes it collectable
            // again.
            if (this._needCollectGoals.ContainsKey(chipId))
                this._needCollectGoals[chipId] += num;
        }

        //清空所有收集目标
        public void ClearGoals()
        {
            uint[] chipIds = this._needCollectGoals.Keys.ToArray();
            for (int i = 0; i < chipIds.Length; i++)
                this._needCollectGoals[chipIds[i]] = 0;

            // Every count is now 0, so this is true and the end frame is the current frame, with
            // no collect animation waited for.
            if (this.IsAllCollected())
            {
                this._finalAnim = true;
                this._finalAnimEndFrame = FrameSchedule.Inst.FrameCount;
            }
        }

        /// <summary>
        /// 收集棋子
        /// </summary>
        /// <param name="chip">棋子</param>
        /// <param name="param">棋子携带信息</param>
        /// <returns>是否成功收集</returns>
        public bool Collect(ICellChip chip, ICellDestroyParam param = null)
        {
            // Graded chips map to their downgrade id or to 0, so a graded chip without a downgrade
            // id counts only if a goal with chip id 0 exists.
            uint collectId = this.GetCanCollectChipId(chip);
            // IsContain rejects finished goals, so the uint count is never decremented past 0.
            if (this.IsContain(collectId))
            {
                this._needCollectGoals[collectId]--;//对应棋子收集数量

                SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseLevelGoalCollect(chip, collectId, this._needCollectGoals[collectId], param);

                if (this.OnCollect != null)
                    this.OnCollect(collectId, this._needCollectGoals[collectId]);//回调 
                
                // Counts are uint, so <= 0 only matches exactly 0.
                if (this._needCollectGoals[collectId] <= 0 && this.IsAllCollected())//当前棋子消除够了，并且所有棋子都消除完成
                {
                    this._finalAnim = true;
                    PBChipCollect collectTypeData = MonoBehaviourSingleton<LevelManager>.instance.GetCollectType(collectId);
                    // Without a collect entry the default is anim-then-fly, which with no anim_frame waits
                    // CollectFlyFrame frames.
                    ECollectDisplayType collectDisplayType = collectTypeData != null ? collectTypeData.collect_type : ECollectDisplayType.Collect_AnimThenFly;
                    // At frame 100 with anim_frame 20, AnimThenFly ends at 120 plus
                    // CollectFlyFrame and NoAnim ends at 100. Any other display type ends at 100
                    // plus CollectFlyFrame.
                    if (collectDisplayType == ECollectDisplayType.Collect_NoAnim)
                    {
                        this._finalAnimEndFrame = FrameSchedule.Inst.FrameCount;
                    }
                    else if(collectDisplayType == ECollectDisplayType.Collect_AnimThenFly && collectTypeData!=null)
                    {
                        this._finalAnimEndFrame = FrameSchedule.Inst.FrameCount + (int)collectTypeData.anim_frame + Match3Config.CollectFlyFrame;
                    }
                    else
                    {
                        this._finalAnimEndFrame = FrameSchedule.Inst.FrameCount + Match3Config.CollectFlyFrame;
                    }            

                    if (this.OnAllCollect != null)
                        this.OnAllCollect(this);//回调
                }
                return true;
            }
            return false;
        }

        //是否收集完成，且动画播放完成
        public bool IsAllAnimFinished()
        {
            // False until a collect or ClearGoals has finished every goal, then true from the end
            // frame onward.
            if (!this._finalAnim)
                return false;
            int nowFrame = FrameSchedule.Inst.FrameCount;
            if (nowFrame >= this._finalAnimEndFrame)
                return true;
            return false;
        }
        //是否收集完成
        public bool IsAllCollected()
        {
            // Walks the configured list, whose ids the constructor put in the dictionary; with no
            // goals it returns true.
            for (int i = 0; i < this.Data.collections.Count; i++)
                if (this._needCollectGoals[this.Data.collections[i].chip_id] > 0)//有未收集完的
                    return false;
            return true;
        }
        //棋子是否收集完成
        public bool IsCollected(uint chipId)
        {
            // Unknown chip ids report false, not collected.
            if (this._needCollectGoals.ContainsKey(chipId) && this._needCollectGoals[chipId] <= 0)
                return true;
            return false;
        }

        //检查剩余步数
        public bool IsCanUseSteps()
        {
            return (this.LeftSteps > 0);
        }
        //使用步
        public void UseSteps(int condition = (int)SwapConditionType.Normal)
        {
            // Callers check IsCanUseSteps first; this decrements unconditionally.
            this.LeftSteps--;

            if (this.OnStepChange != null)
                this.OnStepChange(this.LeftSteps);//步数变化回调

            // Notification order is the C# event, then the client event with the new count, then
            // the logic delegate, which also gets the swap condition.
            ClientEventManager.instance.PushEvent(NetManagertoLua.GameEventID.E_Game_LevelUseStep, false, 0, this.LeftSteps);

            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseUseStep(this.LeftSteps, condition);
        }
        //清空步数
        public void ClearSteps()
        {
            // Nothing is raised when no steps are left.
            if (this.LeftSteps > 0)
            {
                this.LeftSteps = 0;

                if (this.OnStepChange != null)
                    this.OnStepChange(this.LeftSteps);//步数变化回调
            }
        }

        //添加步数
        public void AddSteps(int steps)
        {
            // The controller keeps the level-wide total of added steps alongside the goal's own
            // count.
            LevelController.Inst.AddSteps += steps;
            this.LeftSteps += steps;

            if (this.OnStepChange != null)
                this.OnStepChange(this.LeftSteps);//步数变化回调
        }

        //添加得分
        public void AddScore(Position pos, int score)//消除坐标，消除点（带棋子类型分数）
        {
            // With score display off, score never accumulates and OnAddScore is never raised.
            if (!this.openScore)
            {
                return;
            }
            if (score <= 0)
            {
                return;
            }

            this._currentScore += score;

            // Handlers receive the running total, the increment and the star thresholds.
            if (this.OnAddScore != null)
                this.OnAddScore(this, this._currentScore, score, this.Data.star_scores);//得分变化回调
        }

        public int GetStar()
        {
            return this.GetStar(this._currentScore);
        }

        public int GetStar(int score)
        {
            // Thresholds are read in order and counting stops at the first one above the score.
            // With star_scores 1000, 2000, 3000, a score of 2500 gives 2 stars and 999 gives 0.
            int star = 0;
            for (int i = 0; i < this.Data.star_scores.Count; i++)
            {
                if (score < this.Data.star_scores[i])
                    break;
                star += 1;
            }
            return star;
        }

        public uint GetCanCollectChipId(ICellChip chip)//获取棋子Id
        {
            if (chip.Data.downgrade_chip_id > 0 && chip.Grade > 0)//棋子配置表的降级chipID > 0，并且棋子等级大于0
            {
                return chip.Data.downgrade_chip_id;
            }
            if (chip.Grade > 0)//棋子等级大于0
            {
                return 0;
            }
            if (chip.Data.collapsed_chip_id > 0)//降落棋子配置id
            {
                return chip.Data.collapsed_chip_id;
            }
            return chip.ChipId;
        }

        /// <summary>
        /// Unlike GetCanCollectChipId, a graded chip without a downgrade id still maps to its
        /// collapsed or own id, so IsGoal and IsInitContain see it as a goal chip.
        /// </summary>
        private uint GetCollectId(ICellChip chip)
        {
            if (chip.Data.downgrade_chip_id > 0 && chip.Grade > 0)
            {
                return chip.Data.downgrade_chip_id;
            }
            if (chip.Data.collapsed_chip_id > 0)//降落棋子id
            {
                return chip.Data.collapsed_chip_id;
            }
            return chip.ChipId;
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, in configured order, only goals with a
        /// count above 0.
        /// </summary>
        public void GetCollectChipIds(List<uint> chipIds)
        {
            for (int i = 0; i < this.Data.collections.Count; i++)
            {
                uint chipId = this.Data.collections[i].chip_id;
                if (this._needCollectGoals[chipId] > 0)
                {
                    chipIds.Add(chipId);
                }
            }
        }
        
        /// <summary>
        /// Reports every goal, including finished ones with count 0.
        /// </summary>
        public void GetCollectionGoal(Action<uint, uint> result)
        {
            if (result == null)
                return;

            foreach (KeyValuePair<uint, uint> item in this._needCollectGoals)
            {
                result(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Unknown ids and finished goals both return 0.
        /// </summary>
        public uint LeftCollectCount(uint collectId)//返回棋子剩余数量
        {
            if (this._needCollectGoals.TryGetValue(collectId, out uint leftCount))
                return leftCount;
            return 0;
        }

        public bool IsInitContain(ICellChip chip)//是否初始化包含
        {
            uint collectId = this.GetCollectId(chip);
            // True for any configured goal, even one already finished; IsGoal requires a remaining
            // count.
            if (this._needCollectGoals.ContainsKey(collectId))
                return true;
            return false;
        }

        private bool IsContain(uint collectId)
        {
            // A finished goal (count 0) is not contained, which Collect, IsGoal and IsCanCollect
            // rely on.
            if (this._needCollectGoals.ContainsKey(collectId))
                return this._needCollectGoals[collectId] != 0;
            else
                return false;
        }

        public bool IsGoal(ICellChip chip)//是否是目标棋子
        {
            uint collectId = this.GetCollectId(chip);
            return this.IsContain(collectId);
        }

        /// <summary>
        /// Uses the same id mapping as Collect, so it tells whether Collect would succeed for this
        /// chip.
        /// </summary>
        public bool IsCanCollect(ICellChip chip)//是否能收集
        {
            return this.IsContain(this.GetCanCollectChipId(chip));
        }

        public bool IsCellNotYetCollect(ICell cell)//cell格子所有chips，是否包含需要收集的棋子
        {
            for (int i = 0; i < _needCollectGoalDatas.Count; i++)
            {

                // For goals whose chip has infection_src set, the cell counts as not yet collected
                // when that chip is absent; for other goals, when it is present.
                if (_needCollectGoalDatas[i].properties != null && _needCollectGoalDatas[i].properties.infection_src)
                {
                    if (!IsCellHasCollectId(cell, _needCollectGoalDatas[i].chip_id))
                        return true;
                }
                else 
                {
                    if (IsCellHasCollectId(cell, _needCollectGoalDatas[i].chip_id))
                        return true;
                }

                // Pipe pieces are checked only while not filled, using the same id mapping as
                // GetCollectId.
                if (cell.PipesUp != null && !cell.PipesUp.Filled)//上管道是否有目标棋子
                {
                    uint chipId = GetCollectId(cell.PipesUp);
                    if (_needCollectGoalDatas[i].chip_id == chipId)
                    {
                        return true;
                    }
                }
                if (cell.PipesDown != null && !cell.PipesDown.Filled)//下管道是否有目标棋子
                {
                    uint chipId = GetCollectId(cell.PipesDown);
                    if (_needCollectGoalDatas[i].chip_id == chipId)
                    {
                        return true;
                    }
                }
                if (cell.PipesLeft != null && !cell.PipesLeft.Filled)//左管道是否有目标棋子
                {
                    uint chipId = GetCollectId(cell.PipesLeft);
                    if (_needCollectGoalDatas[i].chip_id == chipId)
                    {
                        return true;
                    }
                }
                if (cell.PipesRight != null && !cell.PipesRight.Filled)//右管道是否有目标棋子
                {
                    uint chipId = GetCollectId(cell.PipesRight);
                    if (_needCollectGoalDatas[i].chip_id == chipId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsCellHasCollectId(ICell cell, uint collectId)//cell格子所有chips，是否包含collectId棋子
        {
            // Walks the cell's chip list from its first node to the end, comparing mapped ids.
            LinkedListNode<ICellChip> linkNode = cell.FirstChipNode;
            while (linkNode != null)
            {
                uint chip = GetCollectId(linkNode.Value);
                if (chip == collectId)
                {
                    return true;
                }
                linkNode = linkNode.Next;
            }
            return false;
        }
    }
}
