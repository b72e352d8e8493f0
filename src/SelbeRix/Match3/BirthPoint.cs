/*
 * Spawns new chips into one board cell on a frame schedule. Setup adds the point to the board's
 * birth point list, Start registers Tick with the frame scheduler and Stop removes it. On each
 * tick while the cell waits and may fall, a countdown runs down. At zero a chip id is drawn from
 * the level's birth point setting, built by ChipFactory, put into the cell and sent falling, and a
 * coloured chip may be followed by a recycle chip. OnCellStateChange restores the countdown when
 * the cell waits again.
 */
using SelbeRix.Config;
using SelbeRix.Common;

namespace SelbeRix.Match3
{
    public class BirthPoint : LevelListenerBindPBData<PBBirthPattern>, ICellFallingParam
    {
        /// <summary>
        /// Private copy of the pattern id, type and link passed to the drop selector;
        /// ChangeEndingDropSetting rewrites this copy and leaves Data unchanged.
        /// </summary>
        PBBirthPattern _cachedSetting;
        int _spawnDeltaFrameCount;
        int _continuousSpawnCount;
        IFrameActionIndex _frameActionIndex;
        bool _ending;
        int generated;

        public BirthPoint(PBBirthPattern data) : base(data)
        {
            _spawnDeltaFrameCount = Match3Config.ChipSpawnDeltaFrame;
            _frameActionIndex = null;
            _continuousSpawnCount = 0;
            _cachedSetting = new PBBirthPattern();
            _cachedSetting.pattern_id = this.Data.pattern_id;
            _cachedSetting.pattern_type = this.Data.pattern_type;
            _cachedSetting.link = data.link;
            _ending = false;
        }

        public ICell Cell
        {
            get;
            set;
        }

        /// <summary>
        /// Reads through Cell, so Cell must be assigned before the start position is read.
        /// </summary>
        public Position StartPos { get => this.Cell.Pos;}
        public int Acceleration { get; private set; }

        public override void Setup()
        {
            SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.BirthPoints.Add(this);
        }

        /// <summary>
        /// Later draws use pattern 0 of type CT_BirthPoint and set the ending flag that Tick passes
        /// to the selector.
        /// </summary>
        public void ChangeEndingDropSetting()
        {
            _cachedSetting.pattern_id = 0;
            _cachedSetting.pattern_type = EChipType.CT_BirthPoint;
            _ending = true;
        }

        public override void Start()
        {
            _frameActionIndex = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.BirthPoint, Tick);
        }

        public override void Stop()
        {
            FrameSchedule.Inst.RemoveAction(_frameActionIndex);
        }

        public void Tick()
        {
            // Spawning happens only while the cell is in Wait, falling is enabled for it and its
            // falling is not locked.
            if(this.Cell.State == eCellState.Wait)
            {
                if(!this.Cell.IsEnableFalling || this.Cell.LockFalling)
                {
                    return;
                }
                // Decrements before testing for exactly zero: with ChipSpawnDeltaFrame at 3, the
                // spawn happens on the third eligible tick. Only OnCellStateChange(Wait) sets the
                // full delay again.
                _spawnDeltaFrameCount--;
                if (_spawnDeltaFrameCount == 0)
                {
                    _continuousSpawnCount++;

                    var level = SingletonDestroyOnLoad<LevelController>.Inst.Level;
                    // For each candidate id x, the selector gets the count of x on the board. It
                    // gets int.MaxValue instead when x is a goal target the board already covers:
                    // 3 on the board with 2 left to collect yields int.MaxValue.
                    var test = level.birthPointSetting.RandAnDroppedElement(_cachedSetting, x => 
                    {
                        var chipCount = level.ChessBoard.GetChipCount(x);
                        var chipData = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(x);
                        if (chipData.properties.target && chipCount >= level.LevelGoal.LeftCollectCount(x))
                        {
                            return 0x7fffffff;
                        }
                        else
                        {
                            return chipCount;
                        }
                    }, 
                    _ending);

                    // An id of 0 means nothing was chosen, so an unweighted draw is tried; if the
                    // id is still not above 0, nothing spawns.
                    if(test.id == 0)
                    {
                        test = level.birthPointSetting.RandAnElement();
                    }

                    if(test.id > 0)
                    {
                        var pb = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(test.id);
                        if (pb != null)
                        {
                            var baseChip = ChipFactory.New(pb, (int)test.grade, null);
                            if (baseChip != null)
                            {
                                // The birth point itself is passed as the falling parameter. The
                                // cell's falling state is reset, its speed set to
                                // ChipFallingSpeed, and it enters InFilling over
                                // FallingStraightLen.
                                this.Cell.AddChip(baseChip, this);
                                this.Cell.FallingProcess.ResetFallingState();
                                this.Cell.FallingProcess.Speed = Match3Config.ChipFallingSpeed;
                                this.Cell.EnterState(eCellState.InFilling, new CellStateInFillingParam() { Length = Match3Config.FallingStraightLen});
                                SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipSpawnFromBirthPoint(this.Cell, baseChip, this.Cell.FallingProcess);
                                generated++;

                                if (baseChip.ChipType == EChipType.CT_Color)
                                {
                                    // After a coloured chip, the board's current recycle chip
                                    // count goes to RandRecycle; a positive id builds a grade 0
                                    // recycle chip in the same cell.
                                    var count = level.ChessBoard.GetChipCount(EChipType.CT_Recycle);
                                    var id = level.birthPointSetting.RandRecycle(count);
                                    if (id>0)
                                    {
                                        var recyclePB = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(id);
                                        var recycleChip = ChipFactory.New(recyclePB, 0);
                                        this.Cell.AddChip(recycleChip, this);
                                        SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipSpawnFromBirthPoint(this.Cell, recycleChip, this.Cell.FallingProcess);
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wait restarts the spawn countdown at the configured delay; Filled zeroes the continuous
        /// spawn count and Acceleration.
        /// </summary>
        public void OnCellStateChange(eCellState state)
        {
            if(state == eCellState.Wait)
            {
                _spawnDeltaFrameCount = Match3Config.ChipSpawnDeltaFrame;
            }
            else if(state == eCellState.Filled)
            {
                _continuousSpawnCount = 0;
                this.Acceleration = 0;
            }
        }
    }
}
