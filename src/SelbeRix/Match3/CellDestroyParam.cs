/*
 * Holds the settings for one destroy request on a cell: a destroy type, a lock-frame count, a
 * bonus position, an end layer, a collect flag, two protection flags and a match-damage flag.
 * Every constructor fills the fields it doesn't take with the same defaults: a new Position, end
 * layer -1, collect true and both protection flags true. CellStateSpawnBonus, for example, builds
 * one from just a destroy type and passes it to the cell's Destroy.
 */
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 消除参数
    /// </summary>
    public class CellDestroyParam : ICellDestroyParam
    {
        /// <summary>
        /// Destroy type, the one argument that every constructor requires.
        /// </summary>
        private eCellDestroyType _dt;
        /// <summary>
        /// In the one-argument form, the lock-frame count comes from
        /// Match3Config.CellDestroyLockFrame instead of from the caller.
        /// </summary>
        public CellDestroyParam(eCellDestroyType dt)
        {
            this._dt = dt;
            this._lockFrame = Match3Config.CellDestroyLockFrame;
            this._bonusPos = new Position();
            this._destroyEndLayer = -1;
            this._collect = true;
            this._cellDestroyProtect = true;
            this._chipDestroyProtect = true;
        }
        public CellDestroyParam(eCellDestroyType dt, bool collect)
        {
            this._dt = dt;
            this._bonusPos = new Position();
            this._destroyEndLayer = -1;
            this._collect = collect;
            this._cellDestroyProtect = true;
            this._chipDestroyProtect = true;
        }
        /// <summary>
        /// From here on, each overload adds one argument to the one before it: lockFrame, then the
        /// bonus position, then the end layer, then collect. Fields that are not passed keep the
        /// shared defaults.
        /// </summary>
        public CellDestroyParam(eCellDestroyType dt, int lockFrame)
        {
            this._dt = dt;
            this._lockFrame = lockFrame;
            this._bonusPos = new Position();
            this._destroyEndLayer = -1;
            this._collect = true;
            this._cellDestroyProtect = true;
            this._chipDestroyProtect = true;
        }
        public CellDestroyParam(eCellDestroyType dt, int lockFrame, Position pos)
        {
            this._dt = dt;
            this._lockFrame = lockFrame;
            this._bonusPos = pos;
            this._destroyEndLayer = -1;
            this._collect = true;
            this._cellDestroyProtect = true;
            this._chipDestroyProtect = true;
        }
        public CellDestroyParam(eCellDestroyType dt, int lockFrame, Position pos, int destroyEndLayer)
        {
            this._dt = dt;
            this._lockFrame = lockFrame;
            this._bonusPos = pos;
            this._destroyEndLayer = destroyEndLayer;
            this._collect = true;
            this._cellDestroyProtect = true;
            this._chipDestroyProtect = true;
        }
        public CellDestroyParam(eCellDestroyType dt, int lockFrame, Position pos, int destroyEndLayer, bool collect)
        {
            this._dt = dt;
            this._lockFrame = lockFrame;
            this._bonusPos = pos;
            this._destroyEndLayer = destroyEndLayer;
            this._collect = collect;
            this._cellDestroyProtect = true;
            this._chipDestroyProtect = true;
        }

        private int _lockFrame;
        public int LockFrame { get { return _lockFrame; } }
        public eCellDestroyType DestroyType
        {
            get { return _dt; }
            set { _dt = value; }
        }
        /// <summary>
        /// Separate from Collect. No constructor touches this auto-property, so it starts false.
        /// </summary>
        public bool Collected { get; set; }
        private Position _bonusPos;
        public Position BonusPos { get { return _bonusPos; } }
        private int _destroyEndLayer;
        public int DestroyEndLayer { get { return _destroyEndLayer; } }
        private bool _collect;
        /// <summary>
        /// 是否需要收集
        /// </summary>
        public bool Collect
        {
            get { return _collect; }
            set { _collect = value; }
        }
        private bool _cellDestroyProtect;
        /// <summary>
        /// 是否带有阻断保护
        /// </summary>
        public bool CellDestroyProtect
        {
            get { return _cellDestroyProtect; }
            set { _cellDestroyProtect = value; }
        }
        private bool _chipDestroyProtect;
        /// <summary>
        /// 是否带有chip消除保护
        /// </summary>
        public bool ChipDestroyProtect
        {
            get
            {
                return _chipDestroyProtect;
            }
            set
            {
                _chipDestroyProtect = value;
            }
        }
        /// <summary>
        /// Initialised at its declaration, so it is true whichever constructor ran.
        /// </summary>
        private bool _matchDamage = true;
        public bool MatchDamage
        {
            get { return _matchDamage; }
            set { _matchDamage = value; }
        }
    }
}
