/*
 * Turns match-3 logic events into what the board shows: Setup subscribes handlers to the level,
 * cell and bonus logic delegates, and each handler spawns, moves, animates or removes display
 * chips and particle effects. Chip visuals are registered and looked up through DisplayContent by
 * their logic chip, while foam and jelly chips go to one set controller per chip id kept in
 * _chipSetControllers. Grid positions become world positions through GetPos, which scales by
 * CellSize under Spawner's root, and motion runs through each chip's action queue or through
 * DOTween and LeanTween tweens. LoadLevel runs as a coroutine to build the starting board and
 * leaves the root inactive until ShowChessboard(true) fades it in; Clear tears the display state
 * down again. Goal collection and score flights report back through OnCollectComplete and
 * OnAddScoreComplete.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using LuaFramework;
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine;


namespace SelbeRix.Match3.Display
{
    /// <summary>
    /// One instance reached through Inst; it owns the board's pipe, red carpet, vine and prompt
    /// display helpers plus the per-id chip set controllers, and holds every handler that Setup
    /// wires to the logic delegates.
    /// </summary>
    public class LevelDisplayController : SingletonDestroyOnLoad<LevelDisplayController>
    {
        /// <summary>
        /// Centre column and row of the board, set in LoadLevel by integer halving: width 9 or
        /// width 8 both give 4.
        /// </summary>
        public int MiddleX;
        public int MiddleY;
        /// <summary>
        /// Created only in OnLevelStart when the board does not use default gravity, and destroyed
        /// in OnDestroy; it stays null for default-gravity boards.
        /// </summary>
        private Gravity gravity;
        /// <summary>
        /// Current fade level shared by both tweens in ShowChessboard; DOTween reads it as the
        /// start value, so each fade begins where the previous one stopped (0 before the first
        /// fade).
        /// </summary>
        float tempTo;
        /// <summary>
        /// World units per grid cell, used in both directions by GetPos: with 1.12, cell (3,2) sits
        /// at local (3.36, 2.24) under Spawner's root.
        /// </summary>
        public float CellSize = 1.12f;
        /// <summary>
        /// Raised with the chip id when a goal collection finishes: right away for chips without a
        /// collect animation, or when the flying copy lands.
        /// </summary>
        public event Action<uint> OnCollectComplete;
        /// <summary>
        /// Raised after the score particle from OnAddScore reaches the score slider, passing the
        /// score, the amount and the world position the flight started from.
        /// </summary>
        public event Action<Score, int, Vector3> OnAddScoreComplete;
        private List<DisplayChip> _swapTipsChips = new List<DisplayChip>();
        PipesController pipesController = new PipesController();
        public PipesController PipesController { get { return pipesController; } }
        RedCarpetSet redCarpetSet = new RedCarpetSet();
        VineSet vineSet = new VineSet();
        public VineSet VineSet { get { return vineSet; } }
        /// <summary>
        /// Keyed by logic chip id; foam and jelly chips sharing an id share one controller, and
        /// spawn, grade-loss, destroy and conveyor events for those ids go to it instead of to a
        /// single DisplayChip.
        /// </summary>
        Dictionary<uint, DisplayChipSetController> _chipSetControllers = new Dictionary<uint, DisplayChipSetController>();
        PromptMessage promptMessage = new PromptMessage();

        public Dictionary<uint, DisplayChipSetController> ChipSetControllers { get { return _chipSetControllers; } }
        public RedCarpetSet RedCarpetSet
        {
            get
            {
                return redCarpetSet;
            }
        }
        /// <summary>
        /// Hooks each display handler to its logic delegate singleton; it has to run before the
        /// logic side raises events. Every call adds one more subscription per event, so a second
        /// call would make each handler run twice.
        /// </summary>
        public void Setup()
        {            
            LevelLogicDelegate.Inst.OnLevelStart += OnLevelStart;
            LevelLogicDelegate.Inst.OnLevelGoalCollect += OnLevelGoalCollect;
            LevelLogicDelegate.Inst.OnStepToBonus += OnStepToBonus;
            LevelLogicDelegate.Inst.OnReshuffle += OnReshuffle;
            CellLogicDelegate.Inst.OnCellChipSpawn += OnCellChipSpawn;
            CellLogicDelegate.Inst.OnCellChipSpawnFromBirthPoint += OnCellChipSpawnFromBirthPoint;
            CellLogicDelegate.Inst.OnCellChipDrop += OnCellChipDrop;
            CellLogicDelegate.Inst.OnCellChipDropEnd += OnCellChipDropEnd;
            CellLogicDelegate.Inst.OnCellChipMinusGrade += OnCellChipMinusGrade;
            CellLogicDelegate.Inst.OnCellChipDestroy += OnCellChipDestroy;
            CellLogicDelegate.Inst.OnCellChipSwap += OnCellChipSwap;
            CellLogicDelegate.Inst.OnCellStateChange += OnCellStateChange;
            CellLogicDelegate.Inst.OnCellBlanketCarpet += OnCellBlanketCarpet;
            CellLogicDelegate.Inst.OnPipesDamage += OnPipesDamage;
            BonusLogicDelegate.Inst.OnBonusBombFire += OnBonusBombFire;
            BonusLogicDelegate.Inst.OnBonusBombFireEffect += OnBonusBombFireEffect;
            BonusLogicDelegate.Inst.OnBonusRainbowFire += OnBonusRainbowFire;
            BonusLogicDelegate.Inst.OnBonusRainbowFireWithBonus += OnBonusRainbowFireWithBonus;
            BonusLogicDelegate.Inst.OnBonusRainbowLightning += OnBonusRainbowLightning;
            BonusLogicDelegate.Inst.OnRainbowLightningWithBonus += OnRainbowLightningWithBonus;
            BonusLogicDelegate.Inst.OnBonusRainbowEndEffect += OnBonusRainbowEndEffect;
            BonusLogicDelegate.Inst.OnBonusRainbowEndEffectWithBonus += OnBonusRainbowEndEffectWithBonus;

            BonusLogicDelegate.Inst.OnBonusKiteFire += OnBonusKiteFire;
            BonusLogicDelegate.Inst.OnBonusKiteFireWithBonus += OnBonusKiteFireWithBonus;
            BonusLogicDelegate.Inst.OnBonusKiteFireEnd += OnBonusKiteFireEnd;
            BonusLogicDelegate.Inst.OnBonusKiteFly += OnBonusKiteFly;
            BonusLogicDelegate.Inst.OnBonusKiteEndEffect += OnBonusKiteEndEffect;
            BonusLogicDelegate.Inst.OnBonusKiteEndEffectWithBonus += OnBonusKiteEndEffectWithBonus;

            BonusLogicDelegate.Inst.OnBonusHRoketFire += OnBonusHRoketFire;
            BonusLogicDelegate.Inst.OnBonusHRoketEffect += OnBonusHRoketEffect;
            BonusLogicDelegate.Inst.OnBonusVRoketFire += OnBonusVRoketFire;
            BonusLogicDelegate.Inst.OnBonusVRoketEffect += OnBonusVRoketEffect;
            BonusLogicDelegate.Inst.OnBonusSpawnByMatch += OnBonusSpawnByMatch;
            BonusLogicDelegate.Inst.OnBonusBombFireWave += OnBonusBombFireWave;
            BonusLogicDelegate.Inst.OnBonusRocketBombCombine += OnBonusRocketBombCombine;
            BonusLogicDelegate.Inst.OnBonusRainbowFireWithRainbow += OnBonusRainbowFireWithRainbow;
            BonusLogicDelegate.Inst.OnBonusRainbowRainbowCombine += OnBonusRainbowRainbowCombine;
            BonusLogicDelegate.Inst.OnBonusRocketRocket += OnBonusRocketRocket;
            BonusLogicDelegate.Inst.OnBonusBombBombCombine += OnBonusBombBombCombine;
            CellLogicDelegate.Inst.OnCellConveyorBeltBeginMove += OnCellConveyorBeltBeginMove;
            CellLogicDelegate.Inst.OnCellConveyorBeltEndMove += OnCellConveyorBeltEndMove;
            CellLogicDelegate.Inst.OnCellHenhouseUpdateGrade += OnCellHenhouseUpdateGrade;
            CellLogicDelegate.Inst.OnCellHenhouseBirthChip += OnCellHenhouseBirthChip;
            CellLogicDelegate.Inst.onCellSelect += OnCellSelect;
            LevelLogicDelegate.Inst.OnGameSuccessEnter += OnGameSuccessEnter;
            SwapTipsController.Inst.Initialize();
        }
        /// <summary>
        /// On entering the success state the board fades out, and once the fade ends its root is
        /// deactivated.
        /// </summary>
        private void OnGameSuccessEnter()
        {
            ShowChessboard(false);
        }
        /// <summary>
        /// Fades everything under Spawner's root in or out by tweening tempTo and writing it into
        /// sprite alpha, Spine skeleton alpha and particle start colors; the caller gets the tween
        /// so it can chain or wait on it. Fading out also deactivates the root on completion.
        /// </summary>
        public Tween ShowChessboard(bool isShow)
        {
            List<SpriteRenderer> spriteRenderList = new List<SpriteRenderer>();
            List<Spine.Unity.SkeletonAnimation> skeletonAnimList = new List<Spine.Unity.SkeletonAnimation>();
            List<ParticleCache> particleList = new List<ParticleCache>();
            // The root is switched on before collecting, because GetComponentsInChildren without
            // includeInactive skips objects that are inactive in the hierarchy.
            if (isShow)
            {
                Spawner.Inst.Root.gameObject.SetActive(true);
            }
            Transform[] transforms = Spawner.Inst.Root.GetComponentsInChildren<Transform>();
            foreach (var c in transforms)
            {
                ParticleCache particle = c.GetComponent<ParticleCache>();
                if (particle != null)
                {
                    particleList.Add(particle);
                }
                // A transform that has a SpriteRenderer is not also checked for a
                // SkeletonAnimation, so an object carrying both only gets its sprite faded.
                SpriteRenderer spriteRenderer = c.GetComponent<SpriteRenderer>();
                if (spriteRenderer != null)
                {
                    spriteRenderList.Add(spriteRenderer);
                }
                else
                {
                    Spine.Unity.SkeletonAnimation skeletonAnimation = c.GetComponent<Spine.Unity.SkeletonAnimation>();
                    if (skeletonAnimation != null)
                    {
                        skeletonAnimList.Add(skeletonAnimation);
                    }
                }
            }
            // For a fade-in everything is made fully transparent first, so the tween brings it up
            // from invisible.
            if (isShow)
            {
                foreach (var particle in particleList)
                {
                    Color color = particle.particle.main.startColor.color;
                    color.a = 0.0f;
                    particle.particle.startColor = color;
                }
                foreach (var spriteRenderer in spriteRenderList)
                {
                    Color color = spriteRenderer.color;
                    color.a = 0.0f;
                    spriteRenderer.color = color;
                }
                foreach (var skeletonAnimation in skeletonAnimList)
                {
                    skeletonAnimation.Skeleton.A = 0.0f;
                }
                // Drives tempTo toward 1 after the configured delay and along the configured
                // curve; every update copies the value into each sprite's alpha and skeleton alpha
                // and blends particle colors.
                return DOTween.To(() => tempTo, (value) =>
                {
                    tempTo = value;
                    foreach (var particle in particleList)
                    {
                        // Each update blends from the particle's current start color toward the
                        // color cached in ParticleCache, so colors move toward the cached value
                        // and equal it when value reaches 1.
                        particle.particle.startColor = Color.Lerp(particle.particle.main.startColor.color, particle.startColor, value);
                    }
                    foreach (var spriteRenderer in spriteRenderList)
                    {
                        Color color = spriteRenderer.color;
                        color.a = value;
                        spriteRenderer.color = color;
                    }
                    foreach (var skeletonAnimation in skeletonAnimList)
                    {
                        // Caps skeleton alpha at 1 in case the ease curve pushes the value above
                        // 1.
                        skeletonAnimation.Skeleton.A = Mathf.Min(value, 1.0f);
                    }
                }, 1f, Match3Config.transition.chessboardShowDuring).SetEase(Match3Config.transition.chessboardShowCurve).SetDelay(Match3Config.transition.chessboardShowDelay);

            }
            else
            {
                // Fade-out drives tempTo from its current value to 0 with the hide duration and
                // curve; particles blend toward a transparent copy of their own current color.
                return DOTween.To(()=>tempTo,(value)=>
                {
                    tempTo = value;
                    foreach (var particle in particleList)
                    {
                        Color color = particle.particle.main.startColor.color;
                        color.a = 0.0f;
                        particle.particle.startColor = Color.Lerp(particle.particle.main.startColor.color, color, value);
                    }
                    foreach (var spriteRenderer in spriteRenderList)
                    {
                        Color color = spriteRenderer.color;
                        color.a = value;
                        spriteRenderer.color = color;
                    }
                    foreach (var skeletonAnimation in skeletonAnimList)
                    {
                        skeletonAnimation.Skeleton.A = Mathf.Max(value, 0.0f);
                    }
                },0f, Match3Config.transition.chessboardHideDuring).SetEase(Match3Config.transition.chessboardHideCurve).OnComplete(() =>
                {
                    // After the fade, alpha and the cached particle colors are set back to full
                    // before the root is deactivated, so nothing under the root keeps the faded
                    // values while hidden.
                    foreach (var particle in particleList)
                    {
                        particle.particle.startColor = particle.startColor;
                    }
                    foreach (var spriteRenderer in spriteRenderList)
                    {
                        Color color = spriteRenderer.color;
                        color.a = 1.0f;
                        spriteRenderer.color = color;
                    }
                    foreach (var skeletonAnimation in skeletonAnimList)
                    {
                        skeletonAnimation.Skeleton.A = 1.0f;
                    }
                    Spawner.Inst.Root.gameObject.SetActive(false);
                });
            }
        }
        /// <summary>
        /// Score handler, subscribed in LoadLevel only once the player's level reaches the
        /// configured unlock level. A particle flies from the scoring cell to the score slider at a
        /// fixed speed: 6 units at a scoreFlySpeed of 12 takes 0.5 s.
        /// </summary>
        void OnAddScore(Score score, int amount, Position? position)
        {
            Vector3 to = Match3Game.Instance.GameCtrl.GetSliderScorePos();
            // With no cell position the flight starts at the world origin.
            Vector3 from = position == null ? Vector3.zero : GetPos(position.Value);

            Common.ParticleInstance flyObj = ParticleManager.GetInstance().GetParticleInstance(Match3Config.StepToBonus, EParticleType.Other, LayerMask.NameToLayer("CameraCanvas"), from, Spawner.Inst.Root);
            flyObj.SetSortLayer(10, "CameraCanvas");
            float distance = Vector3.Distance(from, to);
            float during = distance / Match3Config.score.scoreFlySpeed;
            // On landing the particle goes back to the particle cache before listeners hear about
            // the score.
            flyObj.transform.DOMove(to, during).onComplete += () =>
            {
                ParticleManager.GetInstance().AddCache(flyObj);
                if (OnAddScoreComplete != null)
                {
                    OnAddScoreComplete(score, amount, from);
                }
            };
        }
        /// <summary>
        /// Only the optional gravity helper is torn down here; display chips and set controllers
        /// are released by Clear.
        /// </summary>
        public override void OnDestroy()
        {
            if (gravity != null)
            {
                gravity.Destroy();
            }
        }
        /// <summary>
        /// Looks the cell's display instance up in DisplayCell, which LoadLevel fills.
        /// </summary>
        public GameInstance GetCell(Position pos)
        {
            return DisplayCell.Inst.GetCell(pos);
        }

        public Vector3 GetPos(ICell cell)
        {
            return GetPos(cell.Pos);
        }
        public Vector3 GetPos(Position pos)
        {
            return GetPos(pos.X, pos.Y);
        }
        /// <summary>
        /// Grid-to-world mapping: scales grid coordinates by CellSize and transforms them through
        /// Spawner's root, so fractional coordinates give in-between points such as cell edges.
        /// </summary>
        public Vector3 GetPos(float x, float y)
        {
            return Spawner.Inst.Root.TransformPoint(x * CellSize, y * CellSize, 0);
        }
        /// <summary>
        /// World-to-grid mapping: undoes the root transform, divides by CellSize and rounds to the
        /// nearest cell, so local (3.5, 2.2) gives (3.125, 1.96) and then cell (3,2).
        /// </summary>
        public Position GetPos(Vector3 pos)
        {
            Vector3 vec3 = Spawner.Inst.Root.InverseTransformPoint(pos) / CellSize;
            Vector2Int vec2 = Vector2Int.RoundToInt(vec3);
            return new Position(vec2.x, vec2.y);
        }

        public void Start()
        {
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Coroutine that builds the whole starting board for a level and yields between steps so
        /// the build is spread over frames. A null level ends it at once. The board is left
        /// inactive at the end, so something has to call ShowChessboard(true) to show it.
        /// </summary>
        public System.Collections.IEnumerator LoadLevel(Level level)
        {
        	if(level == null)
        	{
                yield break;
        	}
			// Red carpet data comes from LevelController's current level, not from the argument,
			// so LevelController must already hold this level.
			if (LevelController.Inst.Level.ChessBoard.RedCarpetSet != null)
		    {
		        RedCarpetSet.Spawn(LevelController.Inst.Level.ChessBoard.RedCarpetSet.DictChips);
		    }
			if(level.ChessBoard.PipesSet != null)
		    {
		        PipesController.InitPipes(level.ChessBoard.PipesSet.GetPipes());
		    }
            if (level.ChessBoard.VineSet != null)
            {
                VineSet.Spawn(level.ChessBoard.VineSet.GetAllSoils());
            }
            Cell[] cells = level.ChessBoard.Cells;
            MiddleX = level.ChessBoard.Data.width / 2;
            MiddleY = level.ChessBoard.Data.height / 2;
			
            // Waits for the cell backgrounds and the carpet layer to finish their own
            // initialisation before any chip is spawned.
            yield return DisplayCell.Inst.Initialize(cells);
			yield return DisplayCarpetSet.Inst.Initialize(cells);

            DisplayHeroPower.Inst.Initialize(level.HeroPower);
            promptMessage.Init();
            // Walks every cell and spawns the display for each chip in its chip list; special
            // types (capped mailbox, gnome groups, foam, jelly, carpet) take their own branch.
            for(int i = 0; i < cells.Length; ++i)
            {
                Cell cell = cells[i];
                foreach (var chipData in cell.Chips)
                {
                    //只读取格内主体
                    if (chipData.Cell != cell)
                    {
                        // A chip covering several cells appears in each of those cells' lists but
                        // is spawned once, from the cell that owns it.
                        continue;
                    }
                    uint chipId = chipData.ChipId;
                    EChipType chipType = chipData.ChipType;
                    DisplayChip chipScript = null;
                    // A mailbox that still has its cap is spawned with the "mailbox" resource
                    // instead of the default one.
                    if (chipType == EChipType.CT_Mailbox && (chipData as ChipMailbox).hasCap)
                    {                                             
                        chipScript = Spawner.Inst.SpawnChip(chipData, EBirthType.FromInitialFilling, "mailbox");
                    }
                    else if (chipType == EChipType.CT_Gnomes)
                    {
                        string resource = string.Empty;
                        ChipGnomes chipGnomes = chipData as ChipGnomes;
                        // Only the head gnome spawns anything; it spawns its whole group, so the
                        // other gnomes of the group add nothing when their own cells are visited.
                        if (chipGnomes.IsHead)
                        {
                            List<ChipGnomes> chipGnomesList = chipGnomes.GetGroupGnomes();
                            for (int j = 0; j < chipGnomesList.Count; j++)
                            {
                                // First gnome uses grade_resource[0], last uses [1], middle ones
                                // use [2]: a group of three gets [0], [2], [1], and a group of one
                                // gets only [0].
                                if (j == 0)
                                {
                                    resource = chipGnomesList[j].Data.grade_resource[0];
                                }
                                else if (j == chipGnomesList.Count - 1)
                                {
                                    resource = chipGnomesList[j].Data.grade_resource[1];
                                }
                                else
                                {
                                    resource = chipGnomesList[j].Data.grade_resource[2];                                 
                                }
                                // Gnome displays are registered and placed here directly;
                                // chipScript stays null, so the shared block below, including
                                // Spawn(), does not run for them.
                                DisplayChip chip = Spawner.Inst.SpawnChip(chipGnomesList[j], EBirthType.FromInitialFilling, resource);
                                if (chip != null)
                                {
                                    DisplayContent.Inst.AddChipObj(chipGnomesList[j], chip);
                                    chip.MoveController.ImmediatelyMoveTo(GetPos(chipGnomesList[j].Cell));
                                }
                            }
                        }
                    }
                    else if (chipType == EChipType.CT_Foam)
                    {                        
                        // First foam chip with this id creates the id's controller; later cells
                        // with the same id are added to that same controller.
                        if (!_chipSetControllers.ContainsKey(chipId))
                        {
                            _chipSetControllers.Add(chipId, new DisplayFoamSetController(level, chipId));
                        }
                        _chipSetControllers[chipId].OnCellChipSpawn(cell, chipData);
                    }
                    else if (chipType == EChipType.CT_Jelly)
                    {
                        if (!_chipSetControllers.ContainsKey(chipId))
                        {
                            _chipSetControllers.Add(chipId, new DisplayJellySetController(level, chipId));
                        }
                        _chipSetControllers[chipId].OnCellChipSpawn(cell, chipData);
                    }
                    else if (chipType == EChipType.CT_Carpet)
                    {
                        // Carpet chips are skipped here because DisplayCarpetSet already drew them
                        // from the same cells.
                        continue;
                    }
                    else
                    {
                        chipScript = Spawner.Inst.SpawnChip(chipData, EBirthType.FromInitialFilling, string.Empty);
                    }
                    if (chipScript != null)
                    {
                        chipScript.Spawn();
                        DisplayContent.Inst.AddChipObj(chipData, chipScript);
                        Vector3 pos = GetPos(cell);
                        // A chip that also covers extra cells is placed at the average of all its
                        // cell positions: a chip on (0,0) plus (1,0) sits at local (0.56, 0) with
                        // CellSize 1.12.
                        if (chipData.AdditionalCells != null && chipData.AdditionalCells.Length > 0)
                        {
                            for(int index = 0; index < chipData.AdditionalCells.Length; ++index)
                            {
                                pos += GetPos(chipData.AdditionalCells[index]);
                            }
                            pos /= chipData.AdditionalCells.Length + 1;
                        }
                        chipScript.MoveController.ImmediatelyMoveTo(pos);
                        // Yields one frame after each spawned chip, so large boards fill in over
                        // several frames.
                        yield return null;
                    }
                }
                if (cell.Collector != null)
                {
                    // Collection entries are offset half a cell toward the cell's gravity side
                    // (IsImageCenter true) and rotated to match that gravity.
                    DisplayChip chip = SpawnChipToChessBoard(EChipType.CT_CollectionEntry, cell.Gravity, cell.Pos, true, EBirthType.FromInitialFilling);
                    DisplayContent.Inst.AddCollector(cell, chip);
                }
                if (cell.Portal != null)
                {
                    // Each portal gets an entrance display on its cell and an exit display on its
                    // destination cell, each rotated for its own cell's gravity and carrying an
                    // idle particle effect parented to it.
                    DisplayChip chip = SpawnChipToChessBoard(EChipType.CT_PortalIn, cell.Gravity, cell.Pos, false, EBirthType.FromInitialFilling);
                    ParticleInstance effect = ParticleManager.instance.GetParticleInstance(Match3Config.PortalInIdleEffect, EParticleType.Other, LayerMask.NameToLayer("MatchEffect"), GetPos(cell.Pos), chip.transform);
                    effect.transform.localRotation = Quaternion.identity;
                    Cell dest = level.ChessBoard.GetCell(cell.Portal.DestPos);
                    DisplayChip chip2 = SpawnChipToChessBoard(EChipType.CT_PortalOut, dest.Gravity, cell.Portal.DestPos, false, EBirthType.FromInitialFilling);
                    ParticleInstance effect2 = ParticleManager.instance.GetParticleInstance(Match3Config.PortalOutIdleEffect, EParticleType.Other, LayerMask.NameToLayer("MatchEffect"), GetPos(cell.Portal.DestPos), chip2.transform);
                    effect2.transform.localRotation = Quaternion.identity;
                    DisplayContent.Inst.AddPortalIn(cell, chip);
                    DisplayContent.Inst.AddPortalOut(dest, chip2);
                }
            }
            // Without player data the level counts as int.MaxValue, so score flights are always
            // enabled in that case.
            int curLevel = LogicSingleton<PlayerLogic>.GetInstance().PlayerData != null ? LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no : int.MaxValue;
            if (curLevel >= Match3Config.score.unlockLevel)
            {
                LevelController.Inst.Level.Score.OnAddScore += OnAddScore;
            }
            // The finished board stays hidden until ShowChessboard(true) activates the root and
            // fades it in.
            Spawner.Inst.Root.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only boards whose gravity is not the default get a Gravity helper; OnDestroy releases
        /// it.
        /// </summary>
        private void OnLevelStart(Level level)
        {
            if (!level.ChessBoard.IsDefaultGravity)
            {
                gravity = new Gravity();
                gravity.Init();
            }
        }


        private void OnCellBlanketCarpet(ICell cell, ICell fromCell, eCellDestroyType desType,int desPriority)
        {
            DisplayCarpetSet.Inst.AddCarpet(cell, fromCell, desType, desPriority);
        }

        /// <summary>
        /// Display for a chip created during play. Carpets are drawn elsewhere and foam/jelly ids
        /// go to their set controller; otherwise the timing depends on why the chip appeared:
        /// step-to-bonus chips wait 0.25 s, combine-to-bonus chips wait the configured combine
        /// delay, and all others appear at once.
        /// </summary>
        private void OnCellChipSpawn(ICell cell, ICellChip chip, eSpawnType eSpawn)
        {
            if (chip.ChipType == EChipType.CT_Carpet)
            {
                return;
            }
            if (_chipSetControllers.ContainsKey(chip.ChipId))
            {
                _chipSetControllers[chip.ChipId].OnCellChipSpawn(cell, chip);
                return;
            }
            if(eSpawn == eSpawnType.StepToBonus)
            {
                // vp_Timer passes cell and chip back through an object array, and the callback
                // casts them back by position: index 0 is the cell and index 1 is the chip.
                vp_Timer.In(0.25f, 
                (x) => 
                {
                    object[] args = (object[])x;
                    SpawnChip((ICell)args [0], (ICellChip)args [1], EBirthType.FromChangeTo);
                }, new object[] { cell, chip });
            }else if (eSpawn == eSpawnType.CombineToBonus)
            {
                // Same delayed spawn through LeanTween, with the pair handed over as the
                // completion parameter and a FromMatch birth type.
                LeanTween.delayedCall(Match3Config.combineToBonusDelayTime, (x) => 
                {
                    object[] args = (object[])x;
                    SpawnChip((ICell)args[0], (ICellChip)args[1], EBirthType.FromMatch);
                }).setOnCompleteParam(new object[] { cell, chip });
            }else{
                SpawnChip(cell, chip, EBirthType.FromChangeTo);
            }
        }

        /// <summary>
        /// Spawns the display, registers it in DisplayContent so later events can find it, snaps it
        /// onto the cell, then plays its spawn animation; a null spawn result means nothing is
        /// shown.
        /// </summary>
        private void SpawnChip(ICell cell, ICellChip chip, EBirthType birthType)
        {
            DisplayChip chipScript = Spawner.Inst.SpawnChip(chip, birthType, string.Empty);
            if (chipScript == null)
            {
                return;
            }

            DisplayContent.Inst.AddChipObj(chip, chipScript);

            Vector3 pos = LevelDisplayController.Inst.GetPos(cell);
            chipScript.MoveController.ImmediatelyMoveTo(pos);
            chipScript.Spawn();
        }

        /// <summary>
        /// Chip that enters from a birth point. It starts one cell back against gravity (above the
        /// cell by default, to the right for left gravity, to the left for right gravity, below for
        /// top gravity) and slides in under moveProgress; without progress data it appears directly
        /// on the cell.
        /// </summary>
        private void OnCellChipSpawnFromBirthPoint(ICell cell, ICellChip chip, IMoveProgress moveProgress)
        {
            DisplayChip chipScript = Spawner.Inst.SpawnChip(chip, EBirthType.FromBirthPoint, string.Empty);
            if (chipScript == null)
            {
                return;
            }
            DisplayContent.Inst.AddChipObj(chip, chipScript);

            Position dir = cell.Pos;
            Position fromPos = cell.Pos.Up;
            switch (cell.Gravity)
            {
                case ESide.Side_Left:
                    fromPos = dir.Right;
                    break;
                case ESide.Side_Right:
                    fromPos = dir.Left;
                    break;
                case ESide.Side_Top:
                    fromPos = dir.Down;
                    break;
            }
            Vector3 fromPosV = LevelDisplayController.Inst.GetPos(fromPos);
            Vector3 toPosV = LevelDisplayController.Inst.GetPos(cell);

            DisplayObjectActionQueue ac = chipScript.AccquireActionQueue();
            if(moveProgress != null)
            {
                chipScript.MoveController.ImmediatelyMoveTo(fromPosV);
                // The slide is pushed onto the chip's action queue, so the chip's own visual
                // position follows the logic's move progress.
                ac.PushMove(moveProgress, fromPosV, toPosV);
            }
            else
            {
                chipScript.MoveController.ImmediatelyMoveTo(toPosV);
            }
            chipScript.SpawnFromBirthPoint();
        }

        /// <summary>
        /// Animates a batch of chips falling into cell. Each chip moves from its previous cell
        /// under the shared moveProgress; a chip leaving a portal cell instead runs to the portal
        /// edge, jumps to the exit edge and continues to the exit cell, driven by a CrossPortal
        /// component.
        /// </summary>
        private void OnCellChipDrop(ICell cell, ICellChip[] chips, int beginFrame, int animFrame, IMoveProgress moveProgress)
        {
            for (int i = 0; i < chips.Length; ++i)
            {
                ICellChip chip = chips[i];
                var fromCell = chip.LastCell;
                DisplayChip chipScript = DisplayContent.Inst.GetChipObj(chip);
                if (chipScript != null)
                {
                    Vector3 pos = GetPos(cell);
                    // A chip without a previous cell starts at its destination, so it does not
                    // visibly move.
                    Vector3 prePos = fromCell != null ? GetPos(fromCell) : pos;
                    if (fromCell != null && fromCell.Portal != null)
                    {
                        Cell outCell = LevelController.Inst.Level.ChessBoard.GetCell(fromCell.Portal.DestPos);
                        Vector2 dir = GravityHelper.GetVector(fromCell.Gravity);
                        // Entry point is half a cell from the portal cell along its gravity, exit
                        // point half a cell back from the destination against its gravity: with a
                        // gravity vector of (0,-1) on both, portal (2,5) and destination (7,3)
                        // give (2,4.5) and (7,3.5).
                        Vector2 enterPos = fromCell.Pos + dir * 0.5f;
                        Vector2 outPos = fromCell.Portal.DestPos - GravityHelper.GetVector(outCell.Gravity) * 0.5f;

                        var cp = chipScript.GetComponent<CrossPortal>();
                        // A CrossPortal is added only when none is enabled, so a chip that keeps
                        // dropping through the same portal keeps its first component and its
                        // callbacks.
                        if (cp == null || !cp.enabled)
                        {
                            cp = chipScript.gameObject.AddComponent<CrossPortal>();
                            cp.enabled = true;
                            cp.Direction = dir;
                            cp.InPosition = GetPos(enterPos.x, enterPos.y);
                            cp.OutPosition = GetPos(outPos.x, outPos.y);
                            // On crossing the entry point the chip is snapped to the exit edge and
                            // moved from there to the destination cell, with a fire effect at the
                            // entrance that is returned to the cache after 2.5 s.
                            cp.OnEnter = () => 
                            {
                                ParticleInstance effect = ParticleManager.instance.GetParticleInstance(Match3Config.PortalInFireEffect, EParticleType.Other, DisplayLayerHelper.DisplayLayer, cp.InPosition, Spawner.Inst.Root);
                                ParticleManager.GetInstance().AddCache(effect, 2.5f);
                                chipScript.MoveController.ImmediatelyMoveTo(cp.OutPosition);
                                DisplayObjectActionQueue ac1 = chipScript.AccquireActionQueue();
                                ac1.RunMove(moveProgress, cp.OutPosition, GetPos(outCell.Pos));
                            };
                            cp.OnExit = () =>
                            {
                                ParticleInstance effect = ParticleManager.instance.GetParticleInstance(Match3Config.PortalOutFireEffect, EParticleType.Other, DisplayLayerHelper.DisplayLayer, cp.OutPosition, Spawner.Inst.Root);
                                ParticleManager.GetInstance().AddCache(effect, 2.5f);

                            };
                        }
                        // Before entering, the chip is aimed one full cell past the portal cell, a
                        // target that takes it through the entry point so CrossPortal can detect
                        // the crossing.
                        Vector2 enterGoOut = fromCell.Pos + dir;
                        if (!cp.IsEntered)
                        {
                            DisplayObjectActionQueue ac = chipScript.AccquireActionQueue();
                            ac.RunMove(moveProgress, prePos, GetPos(enterGoOut.x, enterGoOut.y));
                        }
                        else
                        {
                            DisplayObjectActionQueue ac = chipScript.AccquireActionQueue();
                            ac.RunMove(moveProgress, cp.OutPosition, GetPos(outCell.Pos));
                        }
                    }
                    else
                    {
                        DisplayObjectActionQueue ac = chipScript.AccquireActionQueue();
                        ac.RunMove(moveProgress, prePos, pos);
                    }
                    // Drop gets the logical start and end even for portal drops; the action queue
                    // handles the actual route.
                    chipScript.Drop(prePos, pos);
                }
            }
        }

        /// <summary>
        /// Landing of a batch of chips: one landing sound per batch, then each chip is snapped
        /// exactly onto the cell, re-sorted, given a short punch in the gravity direction and told
        /// its drop has ended.
        /// </summary>
        private void OnCellChipDropEnd(ICell cell, ICellChip[] chips, int endFrame)
        {
            LuaFramework.Util.PlayEffSound("chip_hit_bottom");
            for (int i = 0; i < chips.Length; ++i)
            {
                DisplayChip chipScript = DisplayContent.Inst.GetChipObj(chips[i]);
                if (chipScript != null)
                {
                    int appendLayer = 0;
                    if (chipScript.ChipOwner.Cell != null && chipScript.ChipOwner.Data.show_layer > 0)
                    {
                        // Sorting order is show_layer plus X times Y of the chip's cell:
                        // show_layer 10 at (3,4) gives 22; chips with show_layer 0 keep their
                        // order.
                        appendLayer = chipScript.ChipOwner.Cell.Pos.X * chipScript.ChipOwner.Cell.Pos.Y;
                        chipScript.SetLayer((int)chipScript.ChipOwner.Data.show_layer + appendLayer);
                    }
                    Vector3 pos = LevelDisplayController.Inst.GetPos(cell);
                    chipScript.MoveController.ImmediatelyMoveTo(pos);
                    if (chips[i] is ChipBonus)
                    {
                        chipScript.AnimController.DoAnim("idle", true);
                    }

                    // Running tweens on the transform are killed first so an earlier tween does
                    // not fight the landing punch.
                    chipScript.transform.DOKill();

                    // Punch offset is the gravity vector scaled by the configured distance, so the
                    // bounce follows the direction the chip fell.
                    Vector3? vec = GravityHelper.GetVector(chips[i].Cell.Gravity);
                    Vector3 result = vec.Value * Match3Config.ChipLandPunchDistance;
                    chipScript.transform.DOPunchPosition(result, Match3Config.ChipLandPunchTime, Match3Config.ChipLandPunchVibrato);

                    
                    chipScript.DropEnd();
                }
            }
        }

        /// <summary>
        /// Builds a rotation punch as a multi-segment DOTween array tween on localEulerAngles.
        /// Segment weights grow with the segment index and are rescaled to sum to duration; the
        /// target angles alternate around -final with shrinking punch size and end at -final.
        /// SetPunch startup mode and NoFrom make DOTween use these values as a punch from the
        /// transform's current rotation.
        /// </summary>
        public static Tweener DOPunchRotation(Transform target, Vector3 final, Vector3 punch, float duration, int vibrato)
        {

            // Segment count is vibrato times duration, at least 1, plus 2: vibrato 10 over 0.5 s
            // gives 5 + 2 = 7 segments.
            int divisions = (int)(vibrato * duration);
            if (divisions < 1) divisions = 1;
            divisions = divisions + 2;
            float magnitude = punch.magnitude;
            float magnitudeA = final.magnitude;
            float factor = magnitudeA / magnitude;
            Vector3[] vectors = new Vector3[divisions];
            float[] durationsWeight = new float[divisions];
            float deltaPunch = magnitude / divisions;
            float totalDuration = 0;
            for (int i = 0; i < divisions; i++)
            {
                float elasticity = (float)(i + 1) / (float)divisions;
                float deltaDuration = duration * elasticity;
                totalDuration += deltaDuration;
                durationsWeight[i] = deltaDuration;
            }
            // Raw weights are duration times (i+1)/divisions; with 7 segments over 0.5 s they add
            // up to 2.0, so scaleFactor 0.25 brings the total back to 0.5 s, each segment taking
            // 0.5 × (i+1)/28.
            float scaleFactor = duration / totalDuration;

            for (int i = 0; i < divisions; i++)
            {
                durationsWeight[i] *= scaleFactor;
            }

            // The second segment is stretched by (1 + |final| / |punch|), so the larger the final
            // offset relative to the punch, the longer the swing back toward it.
            durationsWeight[1] = durationsWeight[1] * factor + durationsWeight[1];
            vectors[0] = punch;
            magnitude -= deltaPunch;
            // Each following target loses one divisions-th of the punch magnitude and flips side
            // around -final: odd indices subtract the clamped punch, even ones add it.
            vectors[1] = -final - Vector3.ClampMagnitude(punch, magnitude);
            magnitude -= deltaPunch;

            for (int i = 2; i < divisions - 1; i++)
            {
                if (i % 2 != 0)
                {
                    vectors[i] = -final - Vector3.ClampMagnitude(punch, magnitude);
                }
                else
                {
                    vectors[i] = -final + Vector3.ClampMagnitude(punch, magnitude);
                }
                magnitude -= deltaPunch;
            }
            // The last segment settles on -final.
            vectors[divisions - 1] = -final;

            return DOTween.ToArray(() => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), vectors, durationsWeight)
            .NoFrom()
            .SetSpecialStartupMode(DG.Tweening.Core.Enums.SpecialStartupMode.SetPunch);
        }

        /// <summary>
        /// Swap animation. On success two bonus chips go to SwapEffectController for their combined
        /// effect; otherwise each cell's swappable chips move to the other cell over animFrame
        /// frames with a flying swap particle each way. A failed but unblocked swap goes there and
        /// back in two half-length legs; a blocked failure shows nothing.
        /// </summary>
        private void OnCellChipSwap(ICell cell1, ICell cell2, bool isSuccess, int beginFrame, int animFrame, bool isSwapBlocked)
        {
            if (isSuccess)
            {
                // Static lists shared by every call, cleared before use, so their contents are
                // valid only inside one call.
                s_swapChipLst1.Clear();
                s_swapChipLst2.Clear();
                LinkedListNode<ICellChip> chipNode1 = cell1.FirstCouldSwapChipNode;
                LinkedListNode<ICellChip> chipNode2 = cell2.FirstCouldSwapChipNode;
                Cell.GetChipToList(chipNode1, s_swapChipLst1);
                Cell.GetChipToList(chipNode2, s_swapChipLst2);
                // Combined bonus swap only when the first swappable chip on both sides is a bonus.
                if(s_swapChipLst1.Count > 0 &&
                    s_swapChipLst2.Count > 0 &&
                    s_swapChipLst1[0].ChipType == EChipType.CT_Bonus &&
                    s_swapChipLst2[0].ChipType == EChipType.CT_Bonus)
                {
                    SwapEffectController.Inst.DoSwap(cell1, s_swapChipLst1, cell2, s_swapChipLst2, beginFrame, animFrame);
                } else {
                    for (int i = 0; i < s_swapChipLst1.Count; ++i)
                    {
                        DisplayChip chipScript = DisplayContent.Inst.GetChipObj(s_swapChipLst1[i]);
                        if (chipScript != null)
                        {
                            chipScript.Swap(GetPos(cell1), GetPos(cell2), true);
                            DisplayObjectActionQueue ac = chipScript.AccquireActionQueue();
                            // Each chip's move is started on its own action queue toward the other
                            // cell for the full animFrame.
                            DetermineRunMove(ac, s_swapChipLst1[i].Data.chip_type, animFrame, GetPos(cell2));
                        }
                    }
                    for (int i = 0; i < s_swapChipLst2.Count; ++i)
                    {
                        DisplayChip chipScript = DisplayContent.Inst.GetChipObj(s_swapChipLst2[i]);
                        if (chipScript != null)
                        {
                            chipScript.Swap(GetPos(cell2), GetPos(cell1), true);
                            DisplayObjectActionQueue ac = chipScript.AccquireActionQueue();
                            DetermineRunMove(ac, s_swapChipLst2[i].Data.chip_type, animFrame, GetPos(cell1));
                        }
                    }
                    var flyObj = ParticleManager.GetInstance().GetParticleInstance(Match3Config.SwapEffect, global::SelbeRix.Common.EParticleType.Other, LayerMask.NameToLayer("MatchEffect"), GetPos(cell1.Pos), Spawner.Inst.Root);
                    // Particle travel time is animFrame fixed steps: 10 frames with a fixed step
                    // of 0.02 s take 0.2 s.
                    flyObj.transform.DOMove(GetPos(cell2), animFrame * Time.fixedDeltaTime);
                    ParticleManager.GetInstance().AddCache(flyObj, 1.0f, true);
                    flyObj = ParticleManager.GetInstance().GetParticleInstance(Match3Config.SwapEffect, EParticleType.Other, LayerMask.NameToLayer("MatchEffect"), GetPos(cell2.Pos), Spawner.Inst.Root);
                    flyObj.transform.DOMove(GetPos(cell1), animFrame * Time.fixedDeltaTime);
                    ParticleManager.GetInstance().AddCache(flyObj, 1.0f, true);
                }
                LuaFramework.Util.PlayEffSound("chips_swap");
            }
            else
            {
                //失败交换
                if (!isSwapBlocked)
                {
                    // Reached only when the failed swap was not blocked; the sound and motion
                    // below play just for that case.
                    LuaFramework.Util.PlayEffSound("chips_swap");
                    LinkedListNode<ICellChip> chipNode1 = cell1.FirstCouldSwapChipNode;
                    while (chipNode1 != null)
                    {
                        DisplayChip chipScript1 = DisplayContent.Inst.GetChipObj(chipNode1.Value);
                        if (chipScript1 != null)
                        {
                            chipScript1.Swap(GetPos(cell1), GetPos(cell2), false);
                            DisplayObjectActionQueue ac = chipScript1.AccquireActionQueue();
                            // Each leg gets half the frames by integer division, so animFrame 9
                            // gives two legs of 4 frames. The first leg starts right away; the
                            // direction flip, the return leg and SwapEnd are pushed onto the same
                            // queue to follow in that order.
                            DetermineRunMove(ac, chipNode1.Value.Data.chip_type, animFrame / 2, GetPos(cell2));
                            ac.PushAction(() =>
                            {
                                chipScript1.Swap(GetPos(cell2), GetPos(cell1), false);
                            });
                            DeterminePushMove(ac, chipNode1.Value.Data.chip_type, animFrame / 2, GetPos(cell1));
                            ac.PushAction(() =>
                            {
                                chipScript1.SwapEnd(GetPos(cell2), GetPos(cell1), false);
                            });
                        }
                        chipNode1 = chipNode1.Next;
                    }
                    LinkedListNode<ICellChip> chipNode2 = cell2.FirstCouldSwapChipNode;
                    while (chipNode2 != null)
                    {
                        DisplayChip chipScript2 = DisplayContent.Inst.GetChipObj(chipNode2.Value);
                        if (chipScript2 != null)
                        {
                            chipScript2.Swap(GetPos(cell2), GetPos(cell1), false);
                            DisplayObjectActionQueue ac = chipScript2.AccquireActionQueue();
                            DetermineRunMove(ac, chipNode2.Value.Data.chip_type, animFrame / 2, GetPos(cell1));
                            ac.PushAction(() =>
                            {
                                chipScript2.Swap(GetPos(cell1), GetPos(cell2), false);
                            });
                            DeterminePushMove(ac, chipNode2.Value.Data.chip_type, animFrame / 2, GetPos(cell2));
                            ac.PushAction(() =>
                            {
                                chipScript2.SwapEnd(GetPos(cell1), GetPos(cell2), false);
                            });
                        }
                        chipNode2 = chipNode2.Next;
                    }
                    ParticleInstance effect = ParticleManager.GetInstance().GetParticleInstance(Match3Config.SwapEffect, EParticleType.Other, LayerMask.NameToLayer("MatchEffect"), GetPos(cell1.Pos), Spawner.Inst.Root);
                    effect.transform.DOMove(GetPos(cell2), animFrame * Time.fixedDeltaTime);
                    ParticleManager.GetInstance().AddCache(effect, 1.0f, true);
                    effect = ParticleManager.GetInstance().GetParticleInstance(Match3Config.SwapEffect, EParticleType.Other, LayerMask.NameToLayer("MatchEffect"), GetPos(cell2.Pos), Spawner.Inst.Root);
                    effect.transform.DOMove(GetPos(cell1), animFrame * Time.fixedDeltaTime);
                    ParticleManager.GetInstance().AddCache(effect, 1.0f, true);
                }
            }
        }

        /// <summary>
        /// Starts a move on the chip's action queue; CT_Recycle chips move along the dedicated swap
        /// curve via a DOTween animation, all others with a plain frame-counted move.
        /// </summary>
        private void DetermineRunMove(DisplayObjectActionQueue ac, EChipType chipType, int animFrame, Vector3 destPos)
        {
            if(chipType == EChipType.CT_Recycle)
            {
                ac.RunDoTweenAnim(destPos, animFrame, Match3Config.swapMoveCurveOfLadybug);
            }else{
                ac.RunMove(animFrame, destPos);
            }
        }

        /// <summary>
        /// Same choice as DetermineRunMove but pushed onto the queue to play after what is already
        /// there.
        /// </summary>
        private void DeterminePushMove(DisplayObjectActionQueue ac, EChipType chipType, int animFrame, Vector3 destPos)
        {
            if (chipType == EChipType.CT_Recycle)
            {
                ac.PushDoTweenAnim(destPos, animFrame, Match3Config.swapMoveCurveOfLadybug);
            }
            else
            {
                ac.PushMove(animFrame, destPos);
            }
        }

        /// <summary>
        /// Display for a chip losing a grade: set-controller ids are handled by their controller;
        /// otherwise the chip's Damage call may return a different element for the lower grade,
        /// which then replaces the old one in DisplayContent.
        /// </summary>
        private void OnCellChipMinusGrade(ICell cell, ICell fromCell, ICellChip chip, ICellDestroyParam param)
        {
            if (_chipSetControllers.ContainsKey(chip.ChipId))
            {
                _chipSetControllers[chip.ChipId].OnCellChipMinusGrade(cell, chip, param);
                return;
            }
            DisplayChip chipScript = DisplayContent.Inst.GetChipObj(chip);
            if (chipScript == null)
            {
                return;
            }
            DisplayElement element = chipScript.Damage();
            if (element != chipScript)
            {
                DisplayContent.Inst.RemoveChipObj(chip);
                DisplayContent.Inst.AddChipObj(chip, element as DisplayChip);
            }
            // Multi-grade chips hit by the hammer also get a small hammer effect at the source
            // cell, returned to the cache after 2 s.
            if(param != null && chip.MultiGrade && param.DestroyType == eCellDestroyType.DestroyByHammer)
            {
                ParticleInstance effect = ParticleManager.GetInstance().GetParticleInstance(Match3Config.HammerHitBigEffectSmall, global::SelbeRix.Common.EParticleType.UI, LayerMask.NameToLayer("MatchEffect"), GetPos(fromCell), null);
                ParticleManager.GetInstance().AddCache(effect, 2f, true);
            }
        }

        /// <summary>
        /// Chooses how a destroyed chip leaves the board from the destroy type: match-like and
        /// hammer destroys fade out after 0.5 s, line and rainbow bonuses also shake neighbouring
        /// chips, front boosters and collectable bombed chips go at once, and some types only
        /// damage or do nothing.
        /// </summary>
        private void OnCellChipDestroy(ICell cell, ICellChip chip, ICellDestroyParam param, ICell fromCell = null)
        {
            if (_chipSetControllers.ContainsKey(chip.ChipId))
            {
                _chipSetControllers[chip.ChipId].OnCellChipDestroy(cell, chip, param);
                // Red carpet path chips go through both their set controller and the normal
                // per-chip display below; other set-controller chips stop here.
                if(chip.ChipType != EChipType.CT_RedCarpetPath)
                {
                    return;
                }
            }

            DisplayChip chipScript = DisplayContent.Inst.GetChipObj(chip);
            if (chipScript == null)
            {
                return;
            }
            switch (param.DestroyType)
            {
                // Match-like and general destroys: the chip is unregistered and destroyed after
                // 0.5 s.
                case eCellDestroyType.Matching:
                case eCellDestroyType.MatchingCascade:
                case eCellDestroyType.MatchingCascadeKiteFly:
                case eCellDestroyType.MatchingSpread:
                case eCellDestroyType.DestroyByKiteFly:
                case eCellDestroyType.ReplaceByRainbow:
                case eCellDestroyType.CombineToBonus:
                case eCellDestroyType.Settlement:
                case eCellDestroyType.Collect:
                case eCellDestroyType.DestroyByHammer:
                case eCellDestroyType.Other:
                    // Soil chips stay registered in DisplayContent while their destroy animation
                    // plays.
                    if(chip.ChipType != EChipType.CT_Soil)
                    {
                        DisplayContent.Inst.RemoveChipObj(chip);
                    }
                    chipScript.Destroy(0.5f, param);
                    if (chip.MultiGrade && param.DestroyType == eCellDestroyType.DestroyByHammer)
                    {
                        var _cell = fromCell == null ? cell : fromCell;
                        ParticleInstance effect = ParticleManager.GetInstance().GetParticleInstance(Match3Config.HammerHitBigEffectSmall, EParticleType.UI, LayerMask.NameToLayer("MatchEffect"), GetPos(_cell), null);
                        ParticleManager.GetInstance().AddCache(effect, 2f, true);
                    }
                    break;
                // Destroys caused by kites, rockets and rainbows; horizontal and vertical rockets
                // also push chips in the neighbouring rows or columns.
                case eCellDestroyType.DestroyByKite:
                case eCellDestroyType.DestroyByHRocket:
                case eCellDestroyType.DestroyByVRocket:
                case eCellDestroyType.DestroyByRainbow:
                    PlayCellHighLightAnim(GetPos(cell.Pos));
                    if (param.DestroyType == eCellDestroyType.DestroyByHRocket)
                    {
                        // For a horizontal rocket, chips one cell above and below are pushed from
                        // two cells away toward the rocket's row after a 0.1 s delay.
                        var topLst = RocketEffect.GetSwapChips(cell.Pos.Up);
                        var bottomLst = RocketEffect.GetSwapChips(cell.Pos.Down);
                        if (topLst != null)
                        {
                            foreach (var chipUp in topLst)
                            {
                                PlayAffectByWaveAnim(chipUp, cell.Pos.Up.Up, cell.Pos.Up, Match3Config.RocketDuringAffectByWave, Match3Config.RocketWaveStrength, Match3Config.RocketWave).SetDelay(0.1f);
                            }
                        }
                        if (bottomLst != null)
                        {
                            foreach (var chipDown in bottomLst)
                            {
                                PlayAffectByWaveAnim(chipDown, cell.Pos.Down.Down, cell.Pos.Down, Match3Config.RocketDuringAffectByWave, Match3Config.RocketWaveStrength, Match3Config.RocketWave).SetDelay(0.1f);
                                PlayAffectByWaveAnim(chipDown, cell.Pos.Down.Down, cell.Pos.Down, Match3Config.RocketDuringAffectByWave, Match3Config.RocketWaveStrength, Match3Config.RocketWave).SetDelay(0.1f);
                            }
                        }
                        // An interactive chip hit by the rocket is itself pushed along the
                        // rocket's line with the stronger self-wave settings.
                        if (chip.CouldInteractive)
                        {
                            // The wave centre is the neighbour on the far side from the bonus, so
                            // the push points back toward the bonus: bonus at X=2 and cell at X=5
                            // gives centre X=6 and a push toward lower X.
                            Position dir = (cell.Pos.X > param.BonusPos.X ? cell.Pos.Right : cell.Pos.Left);
                            PlayAffectByWaveAnim(chipScript, dir, cell.Pos, Match3Config.RocketDuringAffectByWaveSelf, Match3Config.RocketWaveStrengthSelf, Match3Config.rocketWaveCurve);
                        }
                    }
                    else if (param.DestroyType == eCellDestroyType.DestroyByVRocket)
                    {
                        var lefLst = RocketEffect.GetSwapChips(cell.Pos.Left);
                        var rightLst = RocketEffect.GetSwapChips(cell.Pos.Right);
                        if (lefLst != null)
                        {
                            foreach (var chipLeft in lefLst)
                            {
                                PlayAffectByWaveAnim(chipLeft, cell.Pos.Left.Left, cell.Pos.Left, Match3Config.RocketDuringAffectByWave, Match3Config.RocketWaveStrength, Match3Config.RocketWave).SetDelay(0.1f);
                            }
                        }
                        if (rightLst != null)
                        {
                            foreach (var chipRight in rightLst)
                            {
                                PlayAffectByWaveAnim(chipRight, cell.Pos.Right.Right, cell.Pos.Right, Match3Config.RocketDuringAffectByWave, Match3Config.RocketWaveStrength, Match3Config.RocketWave).SetDelay(0.1f);
                            }
                        }
                        if (chip.CouldInteractive)
                        {
                            Position dir = (cell.Pos.Y > param.BonusPos.Y ? cell.Pos.Down : cell.Pos.Up);
                            PlayAffectByWaveAnim(chipScript, dir, cell.Pos, Match3Config.RocketDuringAffectByWaveSelf, Match3Config.RocketWaveStrengthSelf, Match3Config.rocketWaveCurve);
                        }
                    }
                    // The chip is unregistered after the wave tweens have been started on its
                    // transform.
                    DisplayContent.Inst.RemoveChipObj(chip);
                    chipScript.Destroy(0.5f, param);
                    break;
                case eCellDestroyType.DestroyByFrontBooster:
                    DisplayContent.Inst.RemoveChipObj(chip);
                    chipScript.Destroy(0, param);
                    break;
                // A bomb removes a chip at once when it is a collectable goal and matchable, and
                // after 0.5 s otherwise.
                case eCellDestroyType.DestroyByBomb:
                    DisplayContent.Inst.RemoveChipObj(chip);
                    if (LevelController.Inst.Level.LevelGoal.IsCanCollect(chip) && chip.CouldMatch)
                    {
                        chipScript.Destroy(0, param);
                    }
                    else
                    {
                        chipScript.Destroy(0.5f, param); 
                    }
                    break;
                // Chips that trigger a bonus are not removed here; only the highlight call runs.
                case eCellDestroyType.TriggerBonus:
                    PlayCellHighLightAnim(GetPos(cell.Pos));
                    break;
                case eCellDestroyType.Slient:
                    break;
                // Matchable chips that feed a new bonus are left for OnBonusSpawnByMatch to fly
                // into the bonus; only non-matchable ones are destroyed here.
                case eCellDestroyType.DevoteToSpawnBonus:
                    if (!chip.CouldMatch)
                    {
                        chipScript.Destroy(0.5f, param);
                    }
                    break;
                // Damage only; unlike OnCellChipMinusGrade, a replacement element from Damage is
                // not registered.
                case eCellDestroyType.OnlyDamage:
                    chipScript.Damage();
                    break;
                // Any other destroy type is unregistered and destroyed after 0.5 s.
                default:
                    DisplayContent.Inst.RemoveChipObj(chip);
                    chipScript.Destroy(0.5f, param);
                    break;

            }
        }

        /// <summary>
        /// Damaging a pipe segment can return a new element for its next grade, which is placed at
        /// the pipe's own point rather than a cell centre, takes over the registration and is
        /// rotated to the pipe's angle.
        /// </summary>
        private void OnPipesDamage(ChipWall pipes)
        {
            DisplayChip chipScript = DisplayContent.Inst.GetChipObj(pipes);
            if (chipScript == null)
            {
                return;
            }
            DisplayElement element = chipScript.Damage();
            if (element != chipScript)
            {
                Vector2 point = pipes.Point;
                point = GetPos(point.x, point.y);
                element.MoveController.ImmediatelyMoveTo(point);
                DisplayContent.Inst.RemoveChipObj(pipes);
                DisplayContent.Inst.AddChipObj(pipes, element as DisplayChip);
                element.transform.localRotation = Quaternion.Euler(0, 0, pipes.Euler);
            }
        }

		private void OnCellStateChange(ICell cell)
		{
           
		}

		/// <summary>
		/// Bomb explosions are handed to BombEffect with the affected cells unchanged.
		/// </summary>
		private void OnBonusBombFire(Position pos, ICellChip chip, ICell[] affectCells, eBombExplodeType explodeType)
		{
			BombEffect.OnFire (pos, chip, affectCells, explodeType);
		}
		private void OnBonusBombFireEffect(Position pos, ICell[] affectCells, eBombExplodeType explodeType)
		{
			BombEffect.OnFireEffect (pos, affectCells, explodeType);
		}

		/// <summary>
		/// Vertical rocket launch: an end position is passed only when the first destroyable chip
		/// in that end cell blocks damage; otherwise that end stays null for RocketEffect.
		/// </summary>
		private void OnBonusVRoketFire(Position pos, ICellChip chip, Position posTop, Position posBottom)
		{
			ChessBoard chessBoard = LevelController.Inst.Level.ChessBoard;
			Cell topCell = chessBoard.GetCell (posTop);
			Cell bottomCell = chessBoard.GetCell (posBottom);
			Nullable<Vector3> topV = null;
			Nullable<Vector3> bottomV = null;
			if (topCell != null && topCell.FirstDestroyableChip != null && topCell.FirstDestroyableChip.CouldBlockDamageThrough) {
				topV = GetPos (posTop);
			}
			if (bottomCell != null && bottomCell.FirstDestroyableChip != null && bottomCell.FirstDestroyableChip.CouldBlockDamageThrough) {
				bottomV = GetPos (posBottom);
			}
			RocketEffect.OnFireVRocket (pos, chip, topV, bottomV);
		}
		/// <summary>
		/// Same end checks as OnBonusVRoketFire, for the rocket's effect stage.
		/// </summary>
		private void OnBonusVRoketEffect(Position pos, Position posTop, Position posBottom)
		{
			ChessBoard chessBoard = LevelController.Inst.Level.ChessBoard;
			Cell topCell = chessBoard.GetCell (posTop);
			Cell bottomCell = chessBoard.GetCell (posBottom);
			Nullable<Vector3> topV = null;
			Nullable<Vector3> bottomV = null;
			if (topCell != null && topCell.FirstDestroyableChip != null && topCell.FirstDestroyableChip.CouldBlockDamageThrough) {
				topV = GetPos (posTop);
			}
			if (bottomCell != null && bottomCell.FirstDestroyableChip != null && bottomCell.FirstDestroyableChip.CouldBlockDamageThrough) {
				bottomV = GetPos (posBottom);
			}
			RocketEffect.OnVRocketEffect (pos, topV, bottomV);
		}
		/// <summary>
		/// Horizontal counterpart of OnBonusVRoketFire, checking the left and right end cells.
		/// </summary>
		private void OnBonusHRoketFire(Position pos, ICellChip chip, Position posLeft, Position posRight)
		{
            ChessBoard chessBoard = LevelController.Inst.Level.ChessBoard;
            Cell leftCell = chessBoard.GetCell(posLeft);
            Cell rightCell = chessBoard.GetCell(posRight);
            Nullable<Vector3> leftV = null;
            Nullable<Vector3> rightV = null;
            if (leftCell != null && leftCell.FirstDestroyableChip != null && leftCell.FirstDestroyableChip.CouldBlockDamageThrough)
            {
                leftV = GetPos(posLeft);
            }
            if (rightCell != null && rightCell.FirstDestroyableChip != null && rightCell.FirstDestroyableChip.CouldBlockDamageThrough)
            {
                rightV = GetPos(posRight);
            }
            RocketEffect.OnFireHRocket(pos, chip, leftV, rightV);
        }

        /// <summary>
        /// Horizontal counterpart of OnBonusVRoketEffect.
        /// </summary>
        private void OnBonusHRoketEffect(Position pos, Position posLeft, Position posRight)
        {
            ChessBoard chessBoard = LevelController.Inst.Level.ChessBoard;
            Cell leftCell = chessBoard.GetCell(posLeft);
            Cell rightCell = chessBoard.GetCell(posRight);
            Nullable<Vector3> leftV = null;
            Nullable<Vector3> rightV = null;
            if (leftCell != null && leftCell.FirstDestroyableChip != null && leftCell.FirstDestroyableChip.CouldBlockDamageThrough)
            {
                leftV = GetPos(posLeft);
            }
            if (rightCell != null && rightCell.FirstDestroyableChip != null && rightCell.FirstDestroyableChip.CouldBlockDamageThrough)
            {
                rightV = GetPos(posRight);
            }
            RocketEffect.OnHRocketEffect(pos, leftV, rightV);
        }

        /// <summary>
        /// Kite events are forwarded to KiteEffect; the plain and with-bonus fire events both go to
        /// KiteEffect.OnFire.
        /// </summary>
        private void OnBonusKiteFire(Position pos, ICellChip chip1, ICellChip chip2)
		{
			KiteEffect.OnFire (pos, chip1, chip2);
		}
		private void OnBonusKiteFireWithBonus(Position pos, ICellChip chip1, ICellChip chip2)
		{
			KiteEffect.OnFire (pos, chip1, chip2);
		}
		private void OnBonusKiteFireEnd(Position pos, ICellChip chip1, ICellChip chip2)
		{
			KiteEffect.OnFireEnd (pos, chip1, chip2);
		}
		private void OnBonusKiteFly(Position pos, ICell targetCell, EBonusType bonusType, int flyFrame)
		{
			KiteEffect.OnKiteKiteFly (pos, targetCell, flyFrame);
		}

		private void OnBonusKiteEndEffect(Position pos, ICell targetCell)
		{
			KiteEffect.OnEndEffect (pos, targetCell);
		}
		private void OnBonusKiteEndEffectWithBonus(Position pos, ICell targetCell, EBonusType bonusType)
		{
			KiteEffect.OnEndEffectWithBonus (pos, targetCell, bonusType);
		}

		/// <summary>
		/// Rainbow events are forwarded to RainbowEffect with their arguments unchanged.
		/// </summary>
		private void OnBonusRainbowFire(Position pos, ICellChip chip)
		{
			RainbowEffect.OnFire (pos, chip);
		}
		private void OnBonusRainbowFireWithBonus(Position pos, ICellChip chip)
		{
			RainbowEffect.OnFireWithBonus (pos, chip);
		}
        private void OnBonusRainbowRainbowCombine(Position pos, ICellChip chip1, ICellChip chip2, ICell cell0, ICell cell1)
        {
            RainbowEffect.OnFireWithRainbow(pos, chip1, chip2, cell0, cell1);
        }
        private void OnBonusRainbowFireWithRainbow(Position pos, ICellChip chip)
        {
        }
        private void OnBonusRainbowLightning(Position pos, ICellChip chip, ICell targetCell, int animFrame)
		{
			RainbowEffect.OnLightning (pos, chip, targetCell, animFrame);
        }

        private void OnRainbowLightningWithBonus(Position pos, ICellChip chip, ICell targetCell, int animFrame, EBonusType bonusType)
        {
        	RainbowEffect.OnLightningWithBonus (pos, chip, targetCell, animFrame, bonusType);
        }
		private void OnBonusRainbowEndEffect(Position pos, ICellChip chip, ICell[] affectCells, int animFrame)
		{
			RainbowEffect.OnEndEffect (pos, chip, affectCells, animFrame);
        }
        private void OnBonusRainbowEndEffectWithBonus(Position pos, ICellChip chip, ICell[] affectCells, int animFrame)
        {
            RainbowEffect.OnEndEffectWithBonus(pos, chip, affectCells, animFrame);
        }

        /// <summary>
        /// Rocket and bomb combined: one combine effect at the cell, returned to the cache after 2
        /// s, while both bonus chips play their "fire" animation on their action queues.
        /// </summary>
        private void OnBonusRocketBombCombine(Position pos, ICellChip chip1, ICellChip chip2)
        {
            Vector3 effPos = GetPos(pos);
            Common.ParticleInstance particle = ParticleManager.GetInstance().GetParticleInstance(Match3Config.BombRocketCombineEffect, EParticleType.BombEffect, DisplayLayerHelper.DisplayLayer);
            particle.SetParent(Spawner.Inst.Root);
            particle.SetPostion(effPos);
            ParticleManager.GetInstance().AddCache(particle, 2f, false);
            var chipScript1 = DisplayContent.Inst.GetChipObj(chip1);
            DisplayObjectActionQueue ac1 = chipScript1.AccquireActionQueue(false, true);
            ac1.RunAnim("fire", false);
            var chipScript2 = DisplayContent.Inst.GetChipObj(chip2);
            DisplayObjectActionQueue ac2 = chipScript2.AccquireActionQueue(false, true);
            ac2.RunAnim("fire", false);
        }
        /// <summary>
        /// Bomb shock wave on one cell: each swappable chip with a visual is pushed away from the
        /// bomb and back, and the cell's highlight is called. A null cell does nothing.
        /// </summary>
        private void OnBonusBombFireWave(ICell cell, Position bombPosition)
        {
            if (cell == null) return;
            var executeNode = cell.FirstCouldSwapChipNode;
            if (executeNode != null)
            {
                while (executeNode != null)
                {
                    DisplayChip chipScript = DisplayContent.Inst.GetChipObj(executeNode.Value);
                    if (chipScript != null && chipScript.FirstGameObject != null)
                    {
                        PlayAffectByWaveAnim(chipScript, bombPosition, cell.Pos, Match3Config.BombDuringAffectByWave, Match3Config.BombWaveStrength, Match3Config.bombWaveCurve);
                        Transform transform = chipScript.FirstTransform;
                        Vector3 pos1 = LevelDisplayController.Inst.GetPos(bombPosition);
                        Vector3 pos2 = LevelDisplayController.Inst.GetPos(cell);
                        Vector3 dir = (pos2 - pos1).normalized;
                        float _distance = Vector2.Distance(pos2, pos1);
                        // The push shrinks with distance: 0.8 divided by the world distance, so a
                        // chip one cell (1.12) away moves about 0.71 and one two cells away about
                        // 0.36.
                        Vector3 pos4 = pos2 + dir * 0.8f / _distance;
                        pos4 = chipScript.transform.InverseTransformPoint(pos4);
                        pos2 = Vector3.zero;

                        // Local path from the current position to the pushed point and back to
                        // zero, played linearly over 1 s along the bomb wave curve.
                        Vector3[] path = new Vector3[] { transform.localPosition, pos4, pos2 };
                        transform.DOLocalPath(path, 1f, PathType.Linear, PathMode.Ignore).SetEase(Match3Config.bombWaveCurve);
                        executeNode = executeNode.Next;
                    }
                    else
                    {
                        executeNode = executeNode.Next;
                    }
                }
            }
            PlayCellHighLightAnim(GetPos(cell.Pos));
        }
        private void OnBonusRocketRocket(Position pos, ICellChip chip1, ICellChip chip2, Position posLeft, Position posRight, Position posTop, Position posBottom)
        {
           RocketEffect.OnRocketRocketEffect(pos, chip1, chip2, posLeft, posRight, posTop, posBottom);
        }
        private void OnBonusBombBombCombine(Position pos, ICellChip chip1, ICellChip chip2)
        {
            BombEffect.OnBombBombEffect(pos, chip1, chip2);
        }

		/// <summary>
		/// Spawns a display chip that is not in the cell data (collection entries, portal ends)
		/// from the type's template with a new ChipBase, registers it, places it on the cell and
		/// rotates it for the given gravity; returns null when nothing was spawned.
		/// </summary>
		public DisplayChip SpawnChipToChessBoard(EChipType chipType, ESide gravity, Position cellPosition, bool IsImageCenter, EBirthType birthType)
		{
			var chipData = LevelManager.instance.GetChipByType(chipType);
			ChipBase base_chip_data = new ChipBase(chipData, 1);
			DisplayChip chipScript = Spawner.Inst.SpawnChip(base_chip_data, birthType, String.Empty);
			if (chipScript != null)
			{
				chipScript.Spawn();
				Vector3 pos = GetPos(cellPosition);
				float rotateZ = 0;
				// Bottom gravity is the unrotated pose; top turns 180°, right 90° and left -90°
				// about Z.
				switch(gravity){
					case ESide.Side_Top:
						rotateZ = 180;
						break;
					case ESide.Side_Right:
						rotateZ = 90;
						break;
					case ESide.Side_Bottom:
						rotateZ = 0;
						break;
					case ESide.Side_Left:
						rotateZ = -90;
						break;
				}
				// Centred images move half a cell toward the gravity side in world axes: 0.56
				// units with CellSize 1.12.
				if (IsImageCenter)
				{
					switch (gravity)
					{
						case ESide.Side_Top:
							pos += Vector3.up * CellSize * 0.5f;
							break;
						case ESide.Side_Right:
							pos += Vector3.right * CellSize * 0.5f;
							break;
						case ESide.Side_Bottom:
							pos += Vector3.down * CellSize * 0.5f;
							break;
						case ESide.Side_Left:
							pos += Vector3.left * CellSize * 0.5f;
							break;
					}
				}
				DisplayContent.Inst.AddChipObj(base_chip_data, chipScript);

				chipScript.MoveController.ImmediatelyMoveTo(pos);

				chipScript.transform.localRotation = Quaternion.Euler(0, 0, rotateZ);
			}
			return chipScript;
		}
		/// <summary>
		/// Sorting order for a chip at a grid position: show_layer plus X times Y when show_layer
		/// is positive, so show_layer 5 at (2,3) gives 11; chips with show_layer 0 stay at 0.
		/// </summary>
		public int GetSortLayer(ICellChip chip, Position position)
		{
			if (chip.Data.show_layer > 0)
			{
				int appendLayer = 0;
				appendLayer = position.X * position.Y;
				return (int)(chip.Data.show_layer + appendLayer);
			}
			return (int)chip.Data.show_layer;
		}

        /// <summary>
        /// Float variant for in-between positions; the product is rounded up, so (2.5, 3) adds
        /// ceil(7.5) = 8.
        /// </summary>
        public int GetSortLayer(ICellChip chip, float x, float y)
        {
            if (chip.Data.show_layer > 0)
            {
                int appendLayer = 0;
                appendLayer = Mathf.CeilToInt(x * y);
                return (int)(chip.Data.show_layer + appendLayer);
            }
            return (int)chip.Data.show_layer;
        }
        /// <summary>
        /// Has no body, so the highlight calls in the destroy, wave and bonus-spawn handlers
        /// produce nothing visible.
        /// </summary>
        public void PlayCellHighLightAnim(Vector3 pos)
        {
        }
        /// <summary>
        /// Pushes a chip's first transform away from the center cell and back to its rest position
        /// along a linear local path, with an optional ease curve; returns the tween so callers can
        /// add a delay.
        /// </summary>
        public Tweener PlayAffectByWaveAnim(DisplayChip chipScript, Position center, Position targetPos, float during = 1f, float strength = 0.8f, AnimationCurve curve = null)
        {
            Transform transform = chipScript.FirstTransform;
            Vector3 pos1 = LevelDisplayController.Inst.GetPos(center);
            Vector3 pos2 = LevelDisplayController.Inst.GetPos(targetPos);
            Vector3 dir = (pos2 - pos1).normalized;
            float _distance = Vector2.Distance(pos2, pos1);
            // The push length is strength divided by the world distance between the two cells:
            // strength 0.8 for neighbouring cells 1.12 apart gives about 0.71.
            Vector3 pos4 = pos2 + dir * strength / _distance;
            pos4 = chipScript.transform.InverseTransformPoint(pos4);
            pos2 = Vector3.zero;

            // The path ends at local zero, so the chip settles back to its rest position under its
            // parent.
            Vector3[] path = new Vector3[] { transform.localPosition, pos4, pos2 };
            Tweener tween = transform.DOLocalPath(path, during, PathType.Linear, PathMode.Ignore);
            if(curve != null)
            {
                tween.SetEase(curve);
            }
            return tween;
        }

        /// <summary>
        /// Chip set controllers are destroyed and removed from the dictionary.
        /// </summary>
        public void Clear()
        {
            // Display layers are cleared before the set controllers are destroyed; the red carpet
            // set is cleared last.
            DisplayCell.Inst.Clear();
            DisplayCarpetSet.Inst.Clear();
            DisplayContent.Inst.Clear();
            PipesController.Clear();
            foreach (var kv in _chipSetControllers)
            {
                kv.Value.Destroy();
            }
            _chipSetControllers.Clear();
            if (redCarpetSet != null)
            {
                redCarpetSet.Clear();
            }
        }

        /// <summary>
        /// Step-to-bonus: a particle flies from the step counter to the cell over StepToBonusFrame
        /// fixed steps and is returned to the cache on arrival.
        /// </summary>
        void OnStepToBonus(Cell cell)
        {
            Vector3 from = Match3Game.Instance.GameCtrl.GetStepPos();
            Vector3 to = GetPos(cell.Pos);
            Common.ParticleInstance flyObj = ParticleManager.GetInstance().GetParticleInstance(Match3Config.StepToBonus, EParticleType.Other, LayerMask.NameToLayer("CameraCanvas"), from, Spawner.Inst.Root);
            flyObj.SetSortLayer(10, "CameraCanvas");
            flyObj.transform.DOMove(to, Match3Config.StepToBonusFrame * Time.fixedDeltaTime).onComplete += () =>
            {
                ParticleManager.GetInstance().AddCache(flyObj);
            };
        }

        /// <summary>
        /// Visual for a collected goal chip, chosen by the chip's collect type: no animation plays
        /// the sound and raises OnCollectComplete at once, a custom type lets the DisplayChip
        /// animate and report, and the default flies a copy to the goal counter.
        /// </summary>
        void OnLevelGoalCollect(ICellChip chip, uint chipId, uint num, ICellDestroyParam param = null)
        {
            PBChip chipInfo = LevelManager.instance.GetChipData(chipId);
            if(chipInfo == null)
            {
                return;
            }
            PBChipCollect collectInfo = LevelManager.instance.GetCollectType(chipInfo.chip_id);
            // A chip id without collect info is treated as having no animation.
            ECollectDisplayType collectDisplayType = collectInfo == null ? ECollectDisplayType.Collect_NoAnim:collectInfo.collect_type;
            if (collectDisplayType == ECollectDisplayType.Collect_NoAnim)
            {
                LuaFramework.Util.PlayEffSound("level_collect_goal");
                if (OnCollectComplete != null)
                {
                    OnCollectComplete(chipId);
                }
                return;
            }
            DisplayChip chipScript = DisplayContent.Inst.GetChipObj(chip);
            if (chipScript == null)
            {
                return;
            }
            Vector3 target = Match3Game.Instance.GameCtrl.GetTargetPos(chipId);
            Vector3 from = chipScript.transform.position;
            if (collectDisplayType == ECollectDisplayType.Collect_Custom)
            {
                chipScript.Collect(chipId, target, (id) =>
                {
                    if (OnCollectComplete != null)
                    {
                        OnCollectComplete(id);
                    }
                });
                return;
            }
            // Chips devoted to spawning a bonus skip the flight here because OnBonusSpawnByMatch
            // starts their collect flight from the bonus cell.
            if (param == null || param.DestroyType != eCellDestroyType.DevoteToSpawnBonus)
            {
                PlayCollectAnim(from, target, chipId);
            }
        }
		/// <summary>
		/// Spawns a canvas copy of the chip from its first grade resource at the start point and
		/// flies it to the goal; for a no-animation type nothing spawns and OnCollectComplete is
		/// not raised.
		/// </summary>
		public void PlayCollectAnim(Vector3 from, Vector3 to, uint chipId)
		{
			PBChipCollect collectInfo = LevelManager.instance.GetCollectType(chipId);
            ECollectDisplayType collectDisplayType = collectInfo == null ? ECollectDisplayType.Collect_NoAnim : collectInfo.collect_type;
            if (collectDisplayType == ECollectDisplayType.Collect_NoAnim)
            {
                return;
            }
            PBChip chipData = LevelManager.instance.GetChipData(chipId);
            string random = chipData.grade_resource[0];
            GameInstance cell = Spawner.Inst.SpawnToCanvas(random, from, (int)chipData.show_layer);
			PlayCollectAnim(cell, from, to, chipId);
		}
		/// <summary>
		/// Flies a spawned instance to the goal along a path built by FlyingPathAnim from the chip
		/// collect path settings, then caches the instance, plays the collect sound and raises
		/// OnCollectComplete.
		/// </summary>
		public void PlayCollectAnim(GameInstance gameInstance, Vector3 from, Vector3 to, uint chipId)
		{
            FlyingPathAnim.FlyingPathConfig flyingPathConfig = new FlyingPathAnim.FlyingPathConfig();
            flyingPathConfig.FromPos = from;
            flyingPathConfig.TargetPos = to;
            // Duration grows with distance but never drops below the configured minimum: distance
            // 5 with initSpeed 0.1 gives 0.5 s, raised to 0.6 s if minimumDuring is 0.6.
            flyingPathConfig.DuringTime = Mathf.Max(Vector2.Distance(from, to) * Match3Config.chipCollectPath.initSpeed, Match3Config.chipCollectPath.minimumDuring);
            flyingPathConfig.InitAngle = Match3Config.chipCollectPath.initAngle;
            flyingPathConfig.OffsetAngle = Match3Config.chipCollectPath.offsetAngle;
            flyingPathConfig.FieldOfView = Match3Config.chipCollectPath.targetAngleRange;
            flyingPathConfig.PathAngleStep = Match3Config.chipCollectPath.deltaRotation;
            flyingPathConfig.PathPointStep = Match3Config.chipCollectPath.deltaPoint;
            flyingPathConfig.MaxPoint = Match3Config.chipCollectPath.pointLimit;
            // The first callback binds a DisplayChip if needed and sets the material's _Clip to 0;
            // the second sets it to 1, stops tweens and returns the instance to the cache before
            // the completion event.
            FlyingPathAnim.FlyToTarget(gameInstance.RootTransform, flyingPathConfig, false, Match3Config.chipCollectPath.speedCurve, null, () =>
            {
                if (gameInstance.FirstObject != null)
                {
                    if (gameInstance.MyDisplayChip == null)
                    {
                        Spawner.Inst.BindDisplayChip(gameInstance);
                    }
                    Material mat = gameInstance.FirstObject.GetComponent<Renderer>().material;
                    mat.SetFloat("_Clip", 0f);
                }
            },
            () =>
            {
                Material mat = gameInstance.FirstObject.GetComponent<Renderer>().material;
                mat.SetFloat("_Clip", 1f);
                gameInstance.transform.DOKill();
                GameInstanceManager.GetInstance().AddCache(gameInstance, true);
                LuaFramework.Util.PlayEffSound("level_collect_goal");
                if (OnCollectComplete != null)
                {
                    OnCollectComplete(chipId);
                }
            });
		}
        /// <summary>
        /// Gives every renderer under the object the chip's show_layer as its sorting order, with
        /// no per-cell addition.
        /// </summary>
        void SetLayer(GameObject obj, PBChip chipData)
        {
            int appendLayer = (int)chipData.show_layer;
            Renderer[] renders = obj.GetComponentsInChildren<Renderer>();
            if (renders != null && renders.Length > 0)
            {
                for (int i = 0; i < renders.Length; i++)
                {
                    renders[i].sortingOrder = appendLayer;
                }
            }
        }

		void OnMailPlayEvent(Spine.TrackEntry trackEntry, Spine.Event e)
		{
		}
		/// <summary>
		/// When a match creates a bonus, each matched chip is unregistered, flashed and flown into
		/// the bonus cell while it stretches toward it and shrinks away; collectable goal chips
		/// also start a collect flight from the bonus cell.
		/// </summary>
		private void OnBonusSpawnByMatch(MatchResult result)
		{
			if (result.BonusType == EBonusType.Bonus_Kite)
			{
				LuaFramework.Util.PlayEffSound("bonus_kite_composed");
			}
			else
			{
				LuaFramework.Util.PlayEffSound("bonus_other_composed");
			}
			Position bonusPosition = result.GenerateBonusPos;
            Vector3 bonusPos = GetPos(bonusPosition);
            // Timings in seconds: flights start after 0.1 s and last 0.35 s.
            float wattingTime = 0.1f;
            float during = 0.35f;
            float minScale = 1f;
            float maxScale = 1.8f;
            DisplayChip chipScript = null;
            ICellChip chipData = null;
            int index = 0;
            foreach (var pos in result.CellPoss)
            {
                var cell = LevelController.Inst.Level.ChessBoard.GetCell(pos);
                // Only cells that still hold both a match chip and swappable chips take part; a
                // chip without a display is skipped without counting toward the stagger.
                if (cell.HasMatchChip && cell.HasSwapChips)
                {
                    chipData = cell.MatchChip;
                    chipScript = DisplayContent.Inst.GetChipObj(chipData);
                    if (chipScript == null)
                    {
                        continue;
                    }
                    PlayCellHighLightAnim(GetPos(pos));
                    // Unregistered before animating, so later events no longer find this display.
                    DisplayContent.Inst.RemoveChipObj(chipData);
                    ParticleInstance particle = ParticleManager.GetInstance().GetParticleInstance(Match3Config.ChipCombineBonusFlash, global::SelbeRix.Common.EParticleType.ChipBirthEffect, DisplayLayerHelper.DisplayLayer, chipScript.transform.position, chipScript.transform);
                    ParticleManager.GetInstance().AddCache(particle, during + wattingTime, true);
                    var flyAnim = chipScript.transform.DOMove(bonusPos, during).SetDelay(wattingTime);
                    flyAnim.easeType = Ease.InCubic;
                    // Collect flights are staggered by 0.05 s per animated chip after the 0.1 s
                    // wait: the third chip (index 2) starts at 0.2 s. Whether the chip is
                    // collectable is worked out now and passed in the array.
                    vp_Timer.In(wattingTime + 0.05f * index, (x) =>
                    {
                        object[] objs = (object[])x;
                        ICellChip _chip = (ICellChip)objs[0];

                        if ((bool)objs[2])
                        {
                            Vector3 to = Match3Game.Instance.GameCtrl.GetTargetPos(_chip.ChipId);
                            PlayCollectAnim(GetPos(bonusPosition), to, _chip.ChipId);
                        }
                    }, new object[] { chipData, chipScript, LevelController.Inst.Level.LevelGoal.IsCanCollect(chipData) });

                    // Stretch follows the line to the bonus: none on the bonus cell, 1.8 tall in
                    // the same column, 1.8 wide in the same row.
                    Vector3 scale = Vector3.zero;
                    if (pos == bonusPosition)
                    {
                        scale = new Vector3(minScale, minScale, 1);
                    }
                    else if (bonusPosition.X == pos.X)
                    {
                        scale = new Vector3(minScale, maxScale, 1);
                    }
                    else if (bonusPosition.Y == pos.Y)
                    {
                        scale = new Vector3(maxScale, minScale, 1);
                    }
                    else
                    {
                        // Diagonal chips stretch tall and tilt 30° one way or the other depending
                        // on which diagonal quadrant the bonus is in.
                        scale = new Vector3(minScale, maxScale, 1);
                        float angle = 30;
                        if (bonusPosition.X < pos.X && bonusPosition.Y < pos.Y)
                        {
                            angle = -30;
                        }
                        if (bonusPosition.X > pos.X && bonusPosition.Y < pos.Y)
                        {
                            angle = 30;
                        }
                        if (bonusPosition.X < pos.X && bonusPosition.Y > pos.Y)
                        {
                            angle = 30;
                        }
                        if (bonusPosition.X > pos.X && bonusPosition.Y > pos.Y)
                        {
                            angle = -30;
                        }
                        chipScript.transform.DORotate(new Vector3(0, 0, angle), during, RotateMode.Fast).SetDelay(wattingTime).SetEase(Ease.InCubic);
                    }
                    // Stretch takes 70% of the flight (0.245 s), then shrinking to zero takes the
                    // remaining 0.105 s starting at 0.345 s; the chip is destroyed at 0.46 s, just
                    // after both finish.
                    chipScript.transform.DOScale(scale, during * 0.7f).SetDelay(wattingTime).SetEase(Ease.InCubic);
                    chipScript.transform.DOScale(Vector3.zero, during * 0.3f).SetDelay(wattingTime + during * 0.7f).SetEase(Ease.InCubic);
                    chipScript.Destroy(during + wattingTime + 0.01f);
                    index++;
                }
            }
        }

		/// <summary>
		/// Selection and press feedback. Selecting places one shared cell_select marker on the
		/// cell, created on first use and reused after; deselecting hides it. A press separately
		/// tells the top chip's display where it was pressed.
		/// </summary>
		void OnCellSelect(Position? position, bool isSelect, bool isPress)
		{
			if (isSelect)
			{
				if (position != null)
				{
					var cell = LevelController.Inst.Level.ChessBoard.GetCell(position.Value);
					if (cell != null)
					{
						ICellChip chip = cell.GetToppestChip();
						if(chip != null)
						{
							// The marker sorts five below the top chip's show_layer, so show_layer
							// 20 puts it at 15.
							int layer = (int)chip.Data.show_layer - 5;
							if (DisplayContent.Inst.cellSelect == null)
							{
								GameInstance cell_select = Spawner.Inst.SpawnToChessBoard("cell_select", GetPos(position.Value), layer, null);
                                DisplayContent.Inst.cellSelect = cell_select;
							}
							else
							{
								GameInstance cell_select = DisplayContent.Inst.cellSelect;
								if (cell_select != null)
								{
                                    if(cell_select.MyDisplayChip == null)
                                    {
                                        Spawner.Inst.BindDisplayChip(cell_select);
                                    }
                                    cell_select.MyDisplayChip.SetSortLayer(layer, null);
									cell_select.gameObject.SetActive(true);
									cell_select.SetPostion(GetPos(position.Value));
								}
							}

						}
					}
				}
			}else{
				if (DisplayContent.Inst.cellSelect != null)
				{
					DisplayContent.Inst.cellSelect.gameObject.SetActive(false);
				}
			}
			// The press is handled independently of the selection branch, whenever a position is
			// given.
			if (isPress && position != null)
			{
				var cell = LevelController.Inst.Level.ChessBoard.GetCell(position.Value);
				if (cell != null)
				{
					ICellChip chip = cell.GetToppestChip();
					if (chip != null)
					{
						DisplayChip chipScript = DisplayContent.Inst.GetChipObj(chip);
						if (chipScript != null)
						{
							chipScript.Press(GetPos(position.Value));
						}
					}
				}
			}
		}
        /// <summary>
        /// Scratch lists for OnCellChipSwap, shared by all instances.
        /// </summary>
        private static List<ICellChip> s_swapChipLst1 = new List<ICellChip>();
        private static List<ICellChip> s_swapChipLst2 = new List<ICellChip>();

        /// <summary>
        /// Both henhouse handlers assume the registered display for the henhouse is a
        /// DisplayHenhouse and pass the event to it.
        /// </summary>
        private void OnCellHenhouseBirthChip(ICellChip henhouseChip, ICellChip newChip, ICellChip replaceChip, int beginFrame, int animFrame)
        {
            DisplayHenhouse chipScript = DisplayContent.Inst.GetChipObj(henhouseChip) as DisplayHenhouse;
            chipScript.BirthChip(newChip, replaceChip, beginFrame, animFrame);
        }

        private void OnCellHenhouseUpdateGrade(ICellChip henhouseChip)
        {
            DisplayHenhouse chipScript = DisplayContent.Inst.GetChipObj(henhouseChip) as DisplayHenhouse;
            chipScript.UpdateGrade();
        }

        /// <summary>
        /// Conveyor belt step: the set controllers first group the source cells, then each belt
        /// display moves its chips and each controller's spines for that cell. fromCells, toCells
        /// and moveChips are read by the same index.
        /// </summary>
        private void OnCellConveyorBeltBeginMove(List<ICell> fromCells, List<ICell> toCells, List<List<ICellChip>> moveChips, int beginFrame, int animFrame)
        {
            foreach (var set in _chipSetControllers)
            {
                set.Value.SetGroup(fromCells);
            }

            for (int cellIndex = 0; cellIndex < fromCells.Count; cellIndex++)
            {
                ICellChip chip = fromCells[cellIndex].GetChip(EChipType.CT_ConveyorBelt);
                DisplayConveyorBelt chipScript = DisplayContent.Inst.GetChipObj(chip) as DisplayConveyorBelt;
                chipScript.Move(fromCells[cellIndex], toCells[cellIndex], moveChips[cellIndex], beginFrame, animFrame);

                foreach (var set in _chipSetControllers)
                {
                    List<GameInstance> gameList = set.Value.GetGroupSpines(fromCells[cellIndex]);
                    if (gameList != null)
                    {
                        chipScript.Move(fromCells[cellIndex], toCells[cellIndex], gameList, beginFrame, animFrame);
                    }
                }
            }
        }

        /// <summary>
        /// After a belt step each set controller drops its grouping and updates its cells from the
        /// moves.
        /// </summary>
        private void OnCellConveyorBeltEndMove(List<ICell> fromCells, List<ICell> toCells)
        {
            foreach(var set in _chipSetControllers)
            {
                set.Value.CancelGroup();
                set.Value.OnConveyorMove(fromCells, toCells);
            }
        }

        /// <summary>
        /// Reshuffle display: holds the state machine by clearing enterNextState, then after 1 s
        /// leaves a copy of each chip at its old place, moves the real chips to their new cells and
        /// hides them, and swaps them in row by row from the top with scale and fade tweens before
        /// releasing the state again.
        /// </summary>
        private void OnReshuffle(ReshuffleState state, Cell[] cells, int[,] cellMap)
        {
            state.enterNextState = false;
            LeanTween.delayedCall(1f, () =>
            {
                var chessBoard = LevelController.Inst.Level.ChessBoard;
                var rect = chessBoard.ActiveRect;
                Dictionary<Position, GameObject> originalDisplayMap = new Dictionary<Position, GameObject>();
                LTSeq seq = LeanTween.sequence(true);
                for (int i = 0; i < cells.Length; ++i)
                {
                    var cell = cells[i];
                    var chip = DisplayContent.Inst.GetChipObj(cell.SwapChip);
                    if (chip != null)
                    {
                        // The copy keeps the old look at the old position, while the real chip
                        // jumps to its new cell and is made transparent.
                        var objNode1 = GameObject.Instantiate(chip.FirstGameObject);
                        var pos = GetPos(chip.transform.position);
                        objNode1.transform.position = chip.transform.position;
                        // Copies are keyed by the grid cell the chip was showing on before the
                        // move, found from its world position.
                        originalDisplayMap.Add(pos , objNode1);
                        chip.MoveController.ImmediatelyMoveTo(GetPos(cell.Pos.X, cell.Pos.Y));
                        var sprite = chip.GetComponentInChildren<SpriteRenderer>();
                        var skeletonAni = chip.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
                        if (sprite != null)
                        {
                            Color color = sprite.color;
                            color.a = 0;
                            sprite.color = color;
                        }
                        else if (skeletonAni != null)
                        {
                            skeletonAni.Skeleton.A = 0.0f;
                        }
                    }
                }
                // A 0.1 s pause after the instant moves, then one sequence step per row from
                // yMax-1 down to yMin with reshuffleScaleLineDeltaTime between rows.
                seq.append(0.1f);
                var scale = Match3Config.reshuffleScaleLimit;
                var during = Match3Config.reshuffleScaleDuring;
                
                for (int y = rect.yMax - 1; y >= rect.yMin; --y)
                {
                    seq.append((value) =>
                    {
                        // The row comes from the value passed with the step, because by the time
                        // the callbacks run the shared loop variable no longer holds each row.
                        y = (int)value;
                        for (int x = rect.xMin; x < rect.xMax; ++x)
                        {
                            var cell = chessBoard.GetCell(x, y);
                            if (cell == null || !cell.HasReshulffleChip)
                            {
                                continue;
                            }
                            // Where a copy exists, the new chip scales along the reshuffle curve
                            // and fades in over half the duration while the copy scales and fades
                            // out and is destroyed after the full duration.
                            if (originalDisplayMap.ContainsKey(new Position(x, y)))
                            {
                                var chip = DisplayContent.Inst.GetChipObj(cell.SwapChip);
                                chip.transform.DOKill();
                                chip.transform.DOScale(scale, during).SetEase(Match3Config.reshuffleScaleCurve);
                                var sprite = chip.GetComponentInChildren<SpriteRenderer>();
                                if (sprite != null)
                                {
                                    sprite.DOFade(1.0f, during / 2);
                                }
                                else
                                {
                                    var skeleton = chip.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
                                    if (skeleton != null)
                                    {
                                        LeanTween.value(skeleton.gameObject, (alpha) =>
                                        {
                                            skeleton.Skeleton.A = alpha;
                                        }, 0, 1, during / 2);
                                    }
                                }
                            
                                var originalObj = originalDisplayMap[new Position(x, y)];
                                originalObj.transform.DOScale(scale, during / 2);
                                var originalSprite = originalObj.GetComponentInChildren<SpriteRenderer>();
                                if (originalSprite != null)
                                {
                                    originalSprite.DOFade(0.0f, during / 2);
                                }
                                else
                                {
                                    var skeleton = originalObj.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
                                    if (skeleton != null)
                                    {
                                        LeanTween.value(skeleton.gameObject, (alpha) =>
                                        {
                                            skeleton.Skeleton.A = alpha;
                                        }, 1, 0, during / 2);
                                    }
                                }
                                GameObject.Destroy(originalObj, during);
                            }
                            else if (!cell.HasFlag(eCellFlag.BlockSwap))
                            {
                                // Cells without a copy that do not block swapping only have their
                                // swappable chips scaled.
                                var node = cell.FirstSwapChipNode;
                                while (node != null)
                                {
                                    var chip = DisplayContent.Inst.GetChipObj(node.Value);
                                    chip.transform.DOScale(scale, during).SetEase(Match3Config.reshuffleScaleCurve);
                                    node = node.Next;
                                }
                            }
                        }
                    }, y);
                    seq.append(Match3Config.reshuffleScaleLineDeltaTime);
                }
                // The last sequence step lets the reshuffle state move on once every row has
                // played.
                seq.append(() =>
                {
                    state.enterNextState = true;
                });
            });
        }
    }
}
