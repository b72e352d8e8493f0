/*
 * Draws the carpet that spreads over the board. Each board corner sits between four cells and gets
 * a floor_N tile, where N is a 4-bit mask of which of those cells hold an infection-source chip.
 * AddCarpet turns a request into a pooled event and queues it by source cell in one of three
 * queues, chosen by how the cell was destroyed. Repeating SuperInvoke jobs, started at the end of
 * Initialize, drain those queues at their own rates. BlanketCarpet plays an optional move or scale
 * animation, then refreshes the four corners touching the destination cell; after all four report,
 * the event goes back to the pool. Replaced corner instances are returned to the cache gradually
 * by another job, and Clear stops every job.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelbeRix.Common;
using DG.Tweening;
using JacobGames.SuperInvoke;

namespace SelbeRix.Match3.Display
{
    public class DisplayCarpetSet : SingletonDestroyOnLoad<DisplayCarpetSet>
    {
        /// <summary>
        /// 每帧处理no_interval的队列不超过5个
        /// </summary>
        const int ProcessCountPerFrameForNoInterval = 5;

        /// <summary>
        /// Selects which pending queue and which drain job an event uses; COUNT sizes the per-type
        /// arrays.
        /// </summary>
        enum eQueueType
        {
            NoInterval,
            IntervalForBomb,
            IntervalNormal,

            COUNT
        }

        /// <summary>
        /// One pending carpet placement, reused through the pool. LoadState counts finished corner
        /// updates and must reach 4 before the event is pooled again; AnimGameInst holds the
        /// temporary animation instance until then.
        /// </summary>
        class BlanketCarpetEvent
        {
            public Vector3 FromPos;
            public Vector3 DestPos;
            public ICell DestCell;
            public int LoadState;
            public GameInstance AnimGameInst;
            public eCellDestroyType DesType;
            public int DesPriority;

            public float Duration;
            public bool UseMoveAnim;
            public bool UseScaleAnim;
        }

        /// <summary>
        /// Returns one replaced corner instance to the cache per run.
        /// </summary>
        IJobRepeat _recycleReplacementCarpetJob;
        IJobRepeat[] _blanketCarpetJobs = new IJobRepeat[(int)eQueueType.COUNT];

        ChessBoard _chessBoard;
        /// <summary>
        /// Indexed by eQueueType. Each map keys a FIFO by source cell, so events from one source
        /// play in order while different sources advance side by side. Queues stay in the map after
        /// emptying and are skipped while empty.
        /// </summary>
        Dictionary<ICell, Queue<BlanketCarpetEvent>>[] _pendingBlanketCarpetEvts = new Dictionary<ICell, Queue<BlanketCarpetEvent>>[(int)eQueueType.COUNT];
        ObjectPool<BlanketCarpetEvent> _blanketCarpetEvtPool = new ObjectPool<BlanketCarpetEvent>();

        /// <summary>
        /// (x, y) cell:mask, x/y表示象限索引
        /// </summary>
        /// <value>The carpet corner direction.</value>
        Dictionary<Position, GameInstance> _carpetCorner = new Dictionary<Position, GameInstance>();
        /// <summary>
        /// _carpetCorner中已经覆盖过的就会把旧的丢到这里
        /// </summary>
        Queue<GameInstance> _recycleCarpets = new Queue<GameInstance>();

        /// <summary>
        /// Sorting order given to the next animated carpet. It cycles between CarpetAnimInitLayer
        /// and CarpetAnimMaxLayer, so each newer animation draws above the older ones until the
        /// value wraps.
        /// </summary>
        private int _currentAnimSpriteLayer;

        public IEnumerator Initialize(Cell[] cells)
        {
            _currentAnimSpriteLayer = Match3Config.CarpetAnimInitLayer;

            _blanketCarpetEvtPool.Initialize(1, 16);
            for (int i = 0; i < (int)eQueueType.COUNT; ++i)
            {
                _pendingBlanketCarpetEvts[i] = new Dictionary<ICell, Queue<BlanketCarpetEvent>>();
            }
        
            _chessBoard = LevelController.Inst.Level.ChessBoard;
            // Corners run one past the last cell in each direction so the far edges also get
            // tiles; a 3x2 board gives 4x3 corner positions.
            int w = _chessBoard.Data.width + 1;
            int h = _chessBoard.Data.height + 1;

            Position pos = new Position();
            for (int x = 0; x < w; ++x)
            {
                for(int y = 0; y < h; ++y)
                {
                    pos.X = x;
                    pos.Y = y;
                    int mask = GetCarpetMaskOfCorner(pos);
                    // Mask 0 means no carpeted neighbour and gets no tile. Four single bits reach
                    // 15 at most, so all four carpeted gives floor_15.
                    if(mask > 0 && mask < 16)
                    {
                        string resPath = string.Format("floor_{0}", mask);
                        var gameInst = GameInstanceManager.GetInstance().GetGameInstance(resPath, GameInstance.EType.Carpet, DisplayLayerHelper.DisplayLayer, (gameIns) => {
                        });
                        // The tile is placed halfway between the cell at pos and its down-left
                        // neighbour.
                        Vector3 p1 = LevelDisplayController.Inst.GetPos(pos);
                        Vector3 p2 = LevelDisplayController.Inst.GetPos(pos.DownLeft);
                        gameInst.SetPostion((p1 + p2) / 2);
                        gameInst.SetParent(Spawner.Inst.Root);
                        gameInst.SetScale(Vector3.one);

                        var cornerPos = new Position();
                        cornerPos.X = x;
                        cornerPos.Y = y;
                        _carpetCorner[cornerPos] = gameInst;
                    }
                }
            }

            yield return null;
            // The NoInterval job has a zero interval and runs on every repeat. The bomb and normal
            // jobs wait CarpetBlanketDurationForBomb or CarpetMinInterval between runs.
            _blanketCarpetJobs[(int)eQueueType.NoInterval] = SuperInvoke.RunRepeat(0f, 0f, -1, BlanketCarpetNoInterval);
            _blanketCarpetJobs[(int)eQueueType.IntervalForBomb] = SuperInvoke.RunRepeat(0f, Match3Config.CarpetBlanketDurationForBomb, -1, BlanketCarpetIntervalForBomb);
            _blanketCarpetJobs[(int)eQueueType.IntervalNormal] = SuperInvoke.RunRepeat(0f, Match3Config.CarpetMinInterval, -1, BlanketCarpetIntervalNormal);
            _recycleReplacementCarpetJob = SuperInvoke.RunRepeat(0f, 0.03f, -1, RecycleReplacementCarpet);
        }

        /// <summary>
        /// Builds the mask from the four cells around a corner: bit 1 for pos.Left, 2 for pos
        /// itself, 4 for pos.Down and 8 for pos.DownLeft. Example: only pos and pos.Down carpeted
        /// gives 2|4 = 6.
        /// </summary>
        int GetCarpetMaskOfCorner(Position pos)
        {
            int mask = 0;

            if(HasCarpet(_chessBoard, pos.Left))
            {
                mask |= 1;//1 ~ left-up (-1, 1)
            }

            if(HasCarpet(_chessBoard, pos))
            {
                mask |= 2;//2 ~ right-up (0, 0)
            }

            if(HasCarpet(_chessBoard, pos.Down))
            {
                mask |= 4;//4 ~ right-down (0, -1)
            }

            if(HasCarpet(_chessBoard, pos.DownLeft))
            {
                mask |= 8;//8 ~ left-down (-1, -1)
            }

            return mask;
        }

        bool HasCarpet(ChessBoard chessBoard, Position pos)
        {
            var c = chessBoard.GetCell(pos);
            // A missing cell counts as uncarpeted; a cell counts as carpeted when it holds an
            // infection-source chip.
            return c == null ? false : c.HasInfectionSrcChip;
        }

        public void AddCarpet(ICell cell, ICell fromCell, eCellDestroyType desType, int desPriority)
        {
            BlanketCarpetEvent evt = _blanketCarpetEvtPool.Get();

            evt.DestCell = cell;
            // With no fromCell, the event is queued under the destination itself and FromPos
            // equals DestPos.
            var srcCell = fromCell == null ? cell : fromCell;

            Vector3 srcPos = LevelDisplayController.Inst.GetPos(srcCell);
            Vector3 destPos = LevelDisplayController.Inst.GetPos(cell);
            evt.DestPos = destPos;
            evt.FromPos = srcPos;

            evt.DesType = desType;
            evt.DesPriority = desPriority;

            bool useScaleAnim = false;
            bool useMoveAnim = false;
            float duration = 0f;
            int type = (int)eQueueType.IntervalNormal;

            // The destroy type picks the animation and the queue. Bombs scale in and drain by
            // priority wave. Kite and rocket hits slide and scale in. Kite-fly and rainbow hits
            // are placed at once through NoInterval with no tween, so duration stays 0. Matching
            // and any other type only scales in.
            switch (evt.DesType)
            {
                case eCellDestroyType.DestroyByBomb:
                    useScaleAnim = true;
                    useMoveAnim = false;
                    duration = Match3Config.CarpetBlanketDurationForBomb;
                    type = (int)eQueueType.IntervalForBomb;
                    break;
                case eCellDestroyType.DestroyByKite:
                case eCellDestroyType.DestroyByHRocket:
                case eCellDestroyType.DestroyByVRocket:
                    useScaleAnim = true;
                    useMoveAnim = true;
                    duration = Match3Config.CarpetBlanketDuration;
                    type = (int)eQueueType.IntervalNormal;
                    break;
                case eCellDestroyType.DestroyByKiteFly:
                case eCellDestroyType.DestroyByRainbow:
                    useMoveAnim = false;
                    useScaleAnim = false;
                    //立即铺满
                    type = (int)eQueueType.NoInterval;
                    break;
                case eCellDestroyType.Matching:
                default:
                    useScaleAnim = true;
                    useMoveAnim = false;
                    duration = Match3Config.CarpetBlanketDuration;
                    type = (int)eQueueType.IntervalNormal;
                    break;
            }

            evt.Duration = duration;
            evt.UseMoveAnim = useMoveAnim;
            evt.UseScaleAnim = useScaleAnim;

            // Creates the source cell's queue on first use; later events from the same source join
            // its tail.
            if (!_pendingBlanketCarpetEvts[type].TryGetValue(srcCell, out var q))
            {
                q = new Queue<BlanketCarpetEvent>();
                _pendingBlanketCarpetEvts[type].Add(srcCell, q);
            }
            q.Enqueue(evt);
        }

        public void RemoveCarpet(ICell cell)
        {
        }

        /// <summary>
        /// Stops all four repeating jobs and returns every replacement instance still waiting in
        /// the recycle queue to the cache.
        /// </summary>
        public void Clear()
        {
            for(int i = 0; i < (int)eQueueType.COUNT; ++i)
            {
                if (_blanketCarpetJobs[i] != null)
                {
                    _blanketCarpetJobs[i].Kill();
                }
            }

            if (_recycleReplacementCarpetJob != null)
            {
                _recycleReplacementCarpetJob.Kill();
            }

            while(_recycleCarpets.Count > 0)
            {
                var gameInst = _recycleCarpets.Dequeue();
                GameInstanceManager.instance.AddCache(gameInst);
            }
        }

        /// <summary>
        /// Makes up to five passes per run, each taking at most one event from every source queue.
        /// A source holding 12 events therefore empties over three runs: 5, 5, 2.
        /// </summary>
        void BlanketCarpetNoInterval()
        {
            for(int i = 0; i < ProcessCountPerFrameForNoInterval; ++i)
            {
                // Placing a carpet only dequeues and never adds or removes map entries, so
                // enumerating Values while dequeuing is allowed.
                var queueEnum = _pendingBlanketCarpetEvts[(int)eQueueType.NoInterval].Values.GetEnumerator();

                while(queueEnum.MoveNext())
                {
                    var queue = queueEnum.Current;
                    if (queue.Count < 1)
                        continue;

                    var carpetEvt = queue.Dequeue();
                    BlanketCarpet(carpetEvt);
                }
            }
        }
           
        //爆炸特效里面的铺地毯不是按照队列的，所以每次从队列里去一个，是有执行顺序的
        void BlanketCarpetIntervalForBomb()
        {
            // Per run, each source queue releases every leading event that shares the head's
            // DesPriority, so one priority wave appears per interval. Example: priorities 0,0,1,2
            // play as {0,0}, then {1}, then {2}.
            var queueEnum = _pendingBlanketCarpetEvts[(int)eQueueType.IntervalForBomb].Values.GetEnumerator();
            while(queueEnum.MoveNext())
            {
                var queue = queueEnum.Current;
                if (queue.Count < 1)
                    continue;
				int curPriority = queue.Peek().DesPriority;
                while(queue.Count > 0)
                {
                    if (queue.Peek().DesPriority != curPriority)
                        break;
                    BlanketCarpet(queue.Dequeue());
                }
            }
        }

        /// <summary>
        /// Releases one event per source cell per CarpetMinInterval, so a source with three events
        /// finishes after three runs.
        /// </summary>
        void BlanketCarpetIntervalNormal()
        {
            var queueEnum = _pendingBlanketCarpetEvts[(int)eQueueType.IntervalNormal].Values.GetEnumerator();

            while (queueEnum.MoveNext())
            {
                var queue = queueEnum.Current;
                if (queue.Count < 1)
                    continue;

                var carpetEvt = queue.Dequeue();
                BlanketCarpet(carpetEvt);
            }
        }

        void BlanketCarpet(BlanketCarpetEvent evt)
        {
            // A pooled event may come back with an old count, so counting of the four corner
            // updates starts at zero here.
            evt.LoadState = 0;

            if (evt.UseMoveAnim || evt.UseScaleAnim)
            {
                // The load callback lifts every sprite of the animation instance to the next value
                // of the cycling sort order.
                var gameInst = GameInstanceManager.GetInstance().GetGameInstance("floor_anim", GameInstance.EType.Carpet, DisplayLayerHelper.DisplayLayer, (gameIns) => {
                    if(gameIns.FirstObject != null)
                    {
                        var spriteRenderers = gameIns.FirstObject.GetComponentsInChildren<SpriteRenderer>();
                        if(spriteRenderers != null && spriteRenderers.Length > 0)
                        {
                            _currentAnimSpriteLayer++;
                            if(_currentAnimSpriteLayer > Match3Config.CarpetAnimMaxLayer)
                            {
                                _currentAnimSpriteLayer = Match3Config.CarpetAnimInitLayer;
                            }

                            for(int i = 0; i < spriteRenderers.Length; ++i)
                            {
                                spriteRenderers[i].sortingOrder = _currentAnimSpriteLayer;
                            }
                        }
                    }
                });
                evt.AnimGameInst = gameInst;

                gameInst.SetParent(Spawner.Inst.Root);

                // Joined tweens run together, so the move and the scale both take Duration
                // seconds.
                Sequence mySequence = DOTween.Sequence();
                if(evt.UseMoveAnim)
                {
                    // The slide starts CarpetInitPosOffset units short of the destination, along
                    // the source-to-destination direction. When source and destination match,
                    // Unity normalizes the zero vector to zero and the slide starts at the
                    // destination.
                    Vector3 destToFrom = evt.DestPos - evt.FromPos;
                    destToFrom.Normalize();
                    Vector3 initPos = evt.DestPos - destToFrom * Match3Config.CarpetInitPosOffset;

                    gameInst.SetPostion(initPos);
                    mySequence.Join(gameInst.transform.DOMove(evt.DestPos, evt.Duration).SetEase(Match3Config.CarpetBlanketMoveCurve));
                }
                else
                {
                    gameInst.SetPostion(evt.DestPos);
                }

                if(evt.UseScaleAnim)
                {
                    gameInst.SetScale(Vector3.one * Match3Config.CarpetInitSizeFactor);
                    mySequence.Join(gameInst.transform.DOScale(Vector3.one, evt.Duration).SetEase(Match3Config.CarpetBlanketScaleCurve));
                }
                else
                {
                    gameInst.SetScale(Vector3.one);
                }

                // Corners are refreshed only after the animation ends, so the floor tiles change
                // as the carpet lands.
                mySequence.onComplete = () => {
                    SetCarpetCorner(evt.DestCell.Pos, evt);
                    SetCarpetCorner(evt.DestCell.Pos.Up, evt);
                    SetCarpetCorner(evt.DestCell.Pos.UpRight, evt);
                    SetCarpetCorner(evt.DestCell.Pos.Right, evt);
                };
            }
            else
            {
                // These are the four corners that have DestCell among the cells they test, so they
                // are the only tiles whose mask can change.
                SetCarpetCorner(evt.DestCell.Pos, evt);
                SetCarpetCorner(evt.DestCell.Pos.Up, evt);
                SetCarpetCorner(evt.DestCell.Pos.UpRight, evt);
                SetCarpetCorner(evt.DestCell.Pos.Right, evt);
            }
        }

        /// <summary>
        /// Called once per corner update. On the fourth, the animation instance goes back to the
        /// cache and the event back to the pool, so the event must not be used after that.
        /// </summary>
        void CheckLoadCarpetCornerState(BlanketCarpetEvent evt)
        {
            if (evt.LoadState < 4)
                return;

            GameInstanceManager.instance.AddCache(evt.AnimGameInst);
            evt.AnimGameInst = null;

            _blanketCarpetEvtPool.Push(evt);
        }

        /// <summary>
        /// Makes the tile at a corner match its current mask and adds one to evt.LoadState exactly
        /// once on each path. For a new tile this happens in the load callback; for an existing
        /// tile or mask 0 it happens right away.
        /// </summary>
        void SetCarpetCorner(Position pos, BlanketCarpetEvent evt)
        {
            int mask = GetCarpetMaskOfCorner(pos);
            if (mask > 0 && mask < 16)
            {
                string resPath = string.Format("floor_{0}", mask);

                // A corner with no tile yet gets a new instance; it is counted only when its load
                // callback runs.
                if(!_carpetCorner.TryGetValue(pos, out var gameInst))
                {
                    var newGameInst = GameInstanceManager.GetInstance().GetGameInstance(resPath, GameInstance.EType.Carpet, DisplayLayerHelper.DisplayLayer, (gameIns) => {
                        evt.LoadState += 1;
                        CheckLoadCarpetCornerState(evt);
                    });

                    Vector3 p1 = LevelDisplayController.Inst.GetPos(pos);
                    Vector3 p2 = LevelDisplayController.Inst.GetPos(pos.DownLeft);
                    newGameInst.SetPostion((p1 + p2) / 2);
                    newGameInst.SetParent(Spawner.Inst.Root);
                    newGameInst.SetScale(Vector3.one);

                    _carpetCorner.Add(pos, newGameInst);
                }
                else
                {
                    // An existing tile keeps its object and takes the sprite of a freshly loaded
                    // floor_N instance.
                    if (gameInst.FirstObject != null)
                    {
                        var spriteRender = gameInst.FirstObject.GetComponent<SpriteRenderer>();
                        if (spriteRender != null)
                        {
                            var gameInstance = GameInstanceManager.GetInstance().GetGameInstance(resPath, GameInstance.EType.Carpet, DisplayLayerHelper.DisplayLayer, (gameIns) => {
                                // Other events may change the corner before the load finishes, so
                                // the sprite is copied only if the mask still equals the one
                                // requested here.
                                var newMask = GetCarpetMaskOfCorner(pos);
                                if (mask == newMask && gameIns.FirstObject != null)
                                {
                                    var newSpriteRenderer = gameIns.FirstObject.GetComponent<SpriteRenderer>();
                                    if (newSpriteRenderer != null)
                                    {
                                        spriteRender.sprite = newSpriteRenderer.sprite;
                                    }
                                }

                                // The loaded instance only supplies a sprite, so it is queued for
                                // RecycleReplacementCarpet whether or not the sprite was used.
                                _recycleCarpets.Enqueue(gameIns);
                            }, false);
                        }
                    }

                    evt.LoadState += 1;
                    CheckLoadCarpetCornerState(evt);
                }
            }
            else
            {
                // Mask 0 still counts as a finished corner, so the event can reach 4 and return to
                // the pool.
                DebugWrapper.GetInstance().LogError("Wrong mask ");
                evt.LoadState += 1;
                CheckLoadCarpetCornerState(evt);
            }
        }

        /// <summary>
        /// Returns at most one replaced instance to the cache per 0.03-second run, spreading the
        /// work over time.
        /// </summary>
        void RecycleReplacementCarpet()
        {
            if(_recycleCarpets.Count > 0)
            {
                var gameInst = _recycleCarpets.Dequeue();
                GameInstanceManager.instance.AddCache(gameInst);
            }
        }
    }
}
