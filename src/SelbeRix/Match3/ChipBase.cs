/*
 * Base chip shared by the concrete chip types; capability flags come from the chip's property
 * data, with fixed defaults when it has none. Destroy rejects hits on a destroyed or cell-less
 * chip, then applies optional protection windows for each covered cell. OnDamage then collects for
 * the level goal, lowers the grade or destroys the chip, and puts its cells into JudgeFalling.
 * Destroy adds the configured score. Protection state lives in width-by-height arrays indexed by a
 * hit cell's offset from the chip's anchor Cell.
 */
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class ChipBase : PBDataHandler<PBChip>, ICellChip, ILinkedListNode<ICellChip>
    {
        /// <summary>
        /// Footprint in cells; every per-cell array below is sized [_width, _height] and indexed by
        /// the hit cell's X and Y offset from Cell.Pos.
        /// </summary>
        protected int _width;
        protected int _height;
        /// <summary>
        /// Per covered cell: the LeftSteps value at the last protected hit, and the frames until
        /// which generate and global protection last; all start at zero.
        /// </summary>
        protected int[,] _lastDestroyStep;
        protected int[,] _generateProtectEndFrame;
        protected int[,] _damageProtectEndFrame;
        /// <summary>
        /// A single flight protection end frame for the whole chip, not per covered cell.
        /// </summary>
        protected int _damageByFlightProtectEndFrame;

        /// <summary>
        /// Which protection checks apply; the constructor turns global and flight protection on and
        /// step and generate protection off, and subclasses change them.
        /// </summary>
        protected bool _useStepDamageProtect;
        protected bool _useGenerateDamageProtect;
        protected bool _useGlobalDamageProtect;
        protected bool _useFlightTargetProtect;

        public ChipBase(PBChip data, int grade) : this(data, grade, 1, 1)
        {
        }

        /// <summary>
        /// -1 means unset, in which case RealArea falls back to the cell's Area.
        /// </summary>
        int _realArea = -1;

        public ChipBase(PBChip data, int grade, int width, int height) : base(data)
        {
            LastCell = null;
            _cell = null;
            this.Grade = grade;
            _width = width;
            _height = height;
            Destroyed = false;
            _useStepDamageProtect = false;
            _useGenerateDamageProtect = false;
            _useGlobalDamageProtect = true;
            _lastDestroyStep = new int[_width, _height];
            _generateProtectEndFrame = new int[_width, _height];
            _damageProtectEndFrame = new int[_width, _height];
            _damageByFlightProtectEndFrame = 0;
            _useFlightTargetProtect = true;
        }

        public int Width => _width;
        public int Height => _height;
        public bool UseStepDamageProtect => _useStepDamageProtect;
        public bool UseGenerateDamageProtect => _useGenerateDamageProtect;
        public bool UseGlobalDamageProtect => _useGlobalDamageProtect;
        public bool UseFlightTargetProtect => _useFlightTargetProtect;

        public uint ChipId => this.Data.chip_id;
        public EChipType ChipType => this.Data.chip_type;
        public EColor Color => this.Data.color;

        public ICell LastCell { get; set; }

        ICell _cell;
        public ICell Cell 
        { 
            get => _cell;
            // Assigning a non-null cell calls OnAddToCell; assigning null only clears the field.
            set 
            { 
                _cell = value;
                if(_cell != null)
                {
                    OnAddToCell(_cell);
                }
            }
        }

        public ICell[] AdditionalCells { get; set; }

        /// <summary>
        /// Each capability reads Data.properties and uses a fixed default when it is null.
        /// Interactive, falling, colored, block_match, explosion and hammer damage and reshuffle
        /// default to true, and the rest to false.
        /// </summary>
        public virtual bool CouldInteractive => this.Data.properties == null ? true : this.Data.properties.interactive;

        public virtual bool CouldBlockSwap => this.Data.properties == null ? false : this.Data.properties.block_swap;

        public virtual bool NeedAutoFilling => this.Data.properties == null ? false : this.Data.properties.auto_filling;

        public virtual bool CouldBlockMove => this.Data.properties == null ? false : this.Data.properties.block_move;

        public virtual bool CouldFalling => this.Data.properties == null ? true : this.Data.properties.falling;

        public virtual bool CouldMatch => this.Data.properties == null ? true : this.Data.properties.colored;

        public virtual bool CouldBlockMatch => this.Data.properties == null ? true : this.Data.properties.block_match;

        public virtual bool CouldDestroyByMatch => this.Data.properties == null ? false : this.Data.properties.match_damage;

        public virtual bool CouldDestroyByBonusSpread => this.Data.properties == null ? false : this.Data.properties.wind_damage;

        public virtual bool CouldDestroyByBonus => this.Data.properties == null ? true : this.Data.properties.explosion_damage;

        public virtual bool CouldDestroyByHammer => this.Data.properties == null ? true : this.Data.properties.hummer_damage;

        public virtual bool CouldReshulffle => this.Data.properties == null ? true : this.Data.properties.reshulffle;

        public int Grade { get; protected set; }

        public virtual bool MultiGrade => this.Data.properties == null ? false : this.Data.properties.multigrades;

        public bool CouldBlockDamageUnder => this.Data.properties == null ? false : this.Data.properties.block_damage_u;

        public bool CouldBlockDamageThrough => this.Data.properties == null ? false : this.Data.properties.block_damage_t;

        public bool CouldBlockRainbowSelect => this.Data.properties == null ? false : this.Data.properties.block_rainbow_select;

        public bool CouldBlockInfect => this.Data.properties == null ? false : this.Data.properties.block_infect;

        public bool IsInfectionSrc => this.Data.properties == null ? false : this.Data.properties.infection_src;

        public bool IsInfectionCarrier => this.Data.properties == null ? false : this.Data.properties.infection_carrier;

        /// <summary>
        /// The getter needs Cell to be set whenever no explicit area was stored.
        /// </summary>
        public int RealArea
        {
            get => _realArea >= 0 ? _realArea : this.Cell.Area;
            set => _realArea = value;
        }

        public bool Destroyed { get; protected set; }

        public LinkedListNode<ICellChip> Node { get; set; }

        public LinkedListNode<ICellChip> NodeEx { get; set; }

        #region method
        public virtual void Setup() { }

        /// <summary>
        /// Spawning and exposure both start the generate protection window if this chip uses it.
        /// </summary>
        public virtual void OnSpawn()
        {
            CheckEnterGenerateDamageProtect();
        }

        public void OnExposure()
        {
            CheckEnterGenerateDamageProtect();
        }

        /// <summary>
        /// Sets every covered cell's end frame to now plus ChipGenerateProtectFrame; at frame 100
        /// with a 10 frame window, damage is refused through frame 109.
        /// </summary>
        void CheckEnterGenerateDamageProtect()
        {
            if (_useGenerateDamageProtect)
            {
                for (int i = 0; i < _generateProtectEndFrame.GetLength(0); i++)
                {
                    for (int j = 0; j < _generateProtectEndFrame.GetLength(1); j++)
                    {
                        _generateProtectEndFrame[i, j] = FrameSchedule.Inst.FrameCount + Match3Config.ChipGenerateProtectFrame;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when damage through the given cell must be refused, and a cell outside the
        /// footprint is always refused. With Cell at (3,5), width 2 and height 1, cell (4,5) maps
        /// to offset (1,0), while (5,5) gives posx 2 and is refused. The checks then run in order:
        /// flight, same source, step, generate, global.
        /// </summary>
        public virtual bool DamageProtectedFor(ICell cell, BonusTriggerList triggerList = null, bool forKiteFly = false)
        {
            int posx = cell.Pos.X - this.Cell.Pos.X;
            int posy = cell.Pos.Y - this.Cell.Pos.Y;
            if (posx < 0 || posx >= _width || posy < 0 || posy >= _height)
            {
                return true;
            }

            int fc = FrameSchedule.Inst.FrameCount;
            if (triggerList != null)
            {
                // For a kite flight hit with flight protection on, the flight window alone decides
                // and later checks are skipped; with flight protection off, the normal checks
                // follow.
                if (triggerList.LastTriggerType == eBonusTriggerType.KiteFly || forKiteFly)
                {
                    if (_useFlightTargetProtect)
                    {
                        if (fc < _damageByFlightProtectEndFrame)
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }

            // Refuses a repeat hit on the same covered cell from the same source list unless the
            // trigger list carries its one-shot bypass; kite flight hits are excluded.
            if (_useGlobalDamageProtect && 
                triggerList != null && 
                !triggerList.IngoreDestroyProtectOnce && 
                triggerList.LastTriggerType != eBonusTriggerType.KiteFly && 
                triggerList.SourceList.HasDamagedChip(this, posx, posy))
            {
                return true;
            }

            // Refuses a hit while LeftSteps still equals the value stored at the last protected
            // hit on that cell.
            if (_useStepDamageProtect)
            {
                var step = SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.LeftSteps;
                if (_lastDestroyStep[posx, posy] == step)
                {
                    return true;
                }
            }

            if (_useGenerateDamageProtect)
            {
                // The trigger list can lengthen the generate window by its extra frames.
                var add = triggerList != null ? triggerList.AdditionalDamageProtectFrame : 0;
                if (fc < _generateProtectEndFrame[posx, posy] + add)
                {
                    return true;
                }
            }

            if (_useGlobalDamageProtect)
            {
                if (fc < _damageProtectEndFrame[posx, posy])
                {
                    return true;
                }
            }

            return false;
        }

        protected virtual int OnDamage(ICellDestroyParam param, BonusTriggerList triggerList = null, ICell fromCell = null)
        {
            // A grade below zero means the chip already ran out of grades, so nothing happens and
            // no score is given.
            if(Grade < 0)
            {
                return 0;
            }

            int score = 0;
            // Goal collection runs before grade handling, so it happens even when the chip
            // survives the hit.
            if (param.Collect)
            {
                param.Collected = SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.Collect(this, param);
            }
         
            // Multi-grade chips lose one grade per hit: grade 2 becomes 1 and raises the
            // minus-grade event, while grade 0 becomes -1 and destroys the chip. Other chips are
            // destroyed by any hit.
            if (MultiGrade)
            {
                this.Grade--;
                if (this.Grade < 0)
                {
                    Destroyed = true;
                }
                else
                {
                    if(this.Cell != null)
                    {
                        SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipMinusGrade(this.Cell, fromCell, this, param);
                    }
                }
            }
            else
            {
                Destroyed = true;
            }

            if (Destroyed)
            {
                // The anchor cell and each additional covered cell enter JudgeFalling with the
                // parameter's lock frame and destroy protection.
                this.Cell.EnterState(eCellState.JudgeFalling, new CellStateJudgeFallingParam() { LockFrame = param.LockFrame, DestroyProtect = param.CellDestroyProtect});
                if (AdditionalCells != null)
                {
                    for(int i = 0; i < AdditionalCells.Length; i++)
                    {
                        AdditionalCells[i].EnterState(eCellState.JudgeFalling, new CellStateJudgeFallingParam() { LockFrame = param.LockFrame, DestroyProtect = param.CellDestroyProtect});
                    }
                }

                // The hit cell, or the anchor when none was given, is reported as the source to
                // the destroy event and the cell's destroyed handler, whose return adds to the
                // score.
                ICell realCell = fromCell == null ? this.Cell : fromCell;
                if(this.Cell != null)
                {
                    SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDestroy(this.Cell, this, param, realCell);
                    score += this.Cell.OnCellChipDestroyed(param, this, triggerList, realCell);
                }
                
            }

            return score;
        }

        public virtual void OnDestroyed(ICellDestroyParam param)
        {
        }

        /// <summary>
        /// Damage entry point returning the score earned; protection is checked and recorded only
        /// when param.ChipDestroyProtect is set, otherwise damage goes straight to OnDamage.
        /// </summary>
        public virtual int Destroy(ICellDestroyParam param, BonusTriggerList triggerList = null, ICell fromCell = null)
        {
            if (Destroyed)
            {
                return 0;
            }

            ICell realCell = fromCell == null ? this.Cell : fromCell;
            if (realCell == null)
            {
                return 0;
            }

            if (param.ChipDestroyProtect)
            {
                // A protected hit stops here with 0 and leaves all protection state unchanged.
                if (DamageProtectedFor(realCell, triggerList))
                {
                    return 0;
                }

                int posx = realCell.Pos.X - this.Cell.Pos.X;
                int posy = realCell.Pos.Y - this.Cell.Pos.Y;
                if (posx < 0 || posx >= _width || posy < 0 || posy >= _height)
                {
                    return 0;
                }

                int fc = FrameSchedule.Inst.FrameCount;
                if (triggerList != null)
                {
                    // This hit consumes the one-shot bypass, and the chip and offset are recorded
                    // on the source list so the same-source check refuses a repeat.
                    triggerList.IngoreDestroyProtectOnce = false;
                    triggerList.SourceList.AddDamagedChip(this, posx, posy);
                    if (triggerList.LastTriggerType == eBonusTriggerType.KiteFly && _useFlightTargetProtect)
                    {
                        // Only kite flight hits open the flight window,
                        // ChipDamageByFlightProtectFrame frames from now.
                        _damageByFlightProtectEndFrame = fc + Match3Config.ChipDamageByFlightProtectFrame;
                    }
                }

                // Each enabled protection is stamped for the hit cell before damage is applied, so
                // later hits in the same window or step are refused.
                if (_useStepDamageProtect)
                {
                    _lastDestroyStep[posx, posy] = SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.LeftSteps;
                }

                if (_useGenerateDamageProtect)
                {
                    _generateProtectEndFrame[posx, posy] = fc + Match3Config.ChipGenerateProtectFrame;
                }

                if (_useGlobalDamageProtect)
                {
                    _damageProtectEndFrame[posx, posy] = fc + Match3Config.ChipDamageProtectFrame;
                }
            }

            int score = OnDamage(param, triggerList, fromCell);

            if (Destroyed)
            {
                // TryGetValue leaves scoreForChip at 0 for ids missing from the table, so only
                // listed chips add a destroy bonus.
                Match3Config.DestroyChipScores.TryGetValue(this.Data.chip_id, out int scoreForChip);
                score += scoreForChip;
            }

            return score;
        }

        /// <summary>
        /// Damages the four orthogonal neighbours of fromCell (left, up, right, down) with a
        /// MatchingSpread destroy and sums their scores. A neighbour is skipped when it is missing,
        /// has no destroyable chip, or cannot be destroyed by a match. It is also skipped when its
        /// first destroyable chip is this chip, as when this chip covers that cell.
        /// </summary>
        public int DestroyNeighbourCellsMatch(BonusTriggerList triggerList, ICell fromCell)
        {
            int score = 0;
            var cell = fromCell.Container.GetCell(fromCell.Pos.Left);
            if (cell != null && cell.FirstDestroyableChip != null && cell.FirstDestroyableChip != this && cell.FirstDestroyableChip.CouldDestroyByMatch)
            {
                score += cell.Destroy(new CellDestroyParam(eCellDestroyType.MatchingSpread), triggerList);
            }
            cell = fromCell.Container.GetCell(fromCell.Pos.Up);
            if (cell != null && cell.FirstDestroyableChip != null && cell.FirstDestroyableChip != this && cell.FirstDestroyableChip.CouldDestroyByMatch)
            {
                score += cell.Destroy(new CellDestroyParam(eCellDestroyType.MatchingSpread), triggerList);
            }
            cell = fromCell.Container.GetCell(fromCell.Pos.Right);
            if (cell != null && cell.FirstDestroyableChip != null && cell.FirstDestroyableChip != this && cell.FirstDestroyableChip.CouldDestroyByMatch)
            {
                score += cell.Destroy(new CellDestroyParam(eCellDestroyType.MatchingSpread), triggerList);
            }
            cell = fromCell.Container.GetCell(fromCell.Pos.Down);
            if (cell != null && cell.FirstDestroyableChip != null && cell.FirstDestroyableChip != this && cell.FirstDestroyableChip.CouldDestroyByMatch)
            {
                score += cell.Destroy(new CellDestroyParam(eCellDestroyType.MatchingSpread), triggerList);
            }
            return score;
        }

        /// <summary>
        /// Same neighbour walk as DestroyNeighbourCellsMatch, but the neighbour's chip must allow
        /// bonus spread damage; the destroy type passed is still MatchingSpread.
        /// </summary>
        public int DestroyNeighbourCellsSpread(BonusTriggerList triggerList, ICell fromCell)
        {
            int score = 0;
            var cell = fromCell.Container.GetCell(fromCell.Pos.Left);
            if (cell != null && cell.FirstDestroyableChip != null && cell.FirstDestroyableChip != this && cell.FirstDestroyableChip.CouldDestroyByBonusSpread)
            {
                score += cell.Destroy(new CellDestroyParam(eCellDestroyType.MatchingSpread), triggerList);
            }
            cell = fromCell.Container.GetCell(fromCell.Pos.Up);
            if (cell != null && cell.FirstDestroyableChip != null && cell.FirstDestroyableChip != this && cell.FirstDestroyableChip.CouldDestroyByBonusSpread)
            {
                score += cell.Destroy(new CellDestroyParam(eCellDestroyType.MatchingSpread), triggerList);
            }
            cell = fromCell.Container.GetCell(fromCell.Pos.Right);
            if (cell != null && cell.FirstDestroyableChip != null && cell.FirstDestroyableChip != this && cell.FirstDestroyableChip.CouldDestroyByBonusSpread)
            {
                score += cell.Destroy(new CellDestroyParam(eCellDestroyType.MatchingSpread), triggerList);
            }
            cell = fromCell.Container.GetCell(fromCell.Pos.Down);
            if (cell != null && cell.FirstDestroyableChip != null && cell.FirstDestroyableChip != this && cell.FirstDestroyableChip.CouldDestroyByBonusSpread)
            {
                score += cell.Destroy(new CellDestroyParam(eCellDestroyType.MatchingSpread), triggerList);
            }
            return score;
        }

        /// <summary>
        /// Hook called by the Cell setter each time a non-null cell is assigned.
        /// </summary>
        public virtual void OnAddToCell(ICell cell)
        {

        }

        public void OnRemoveFromCell(ICell cell)
        {

        }

        public void OnCellStateChange(eCellState state)
        {
        }
        #endregion

        PBChip ICellChip.Data => this.Data;
    }
}
