/*
 * Drives the visuals of a kite bonus from launch to landing. OnFire spawns the kite prefab at its
 * cell and picks one row of animNames by the partner chip: plain, bomb or rocket. It records that
 * row at once, and records the instance in a per-scene cache keyed by board position once the
 * prefab loads. OnKiteKiteFly later takes the cached instance, or spawns a fresh one, adds a
 * shadow and a trail, and flies the kite on a curved path to the target cell, pooling everything
 * on arrival. Spine events in the fire animation spawn particles and start BlastWave, which shakes
 * chips in two rings around the kite.
 */
using System.Collections.Generic;
using DG.Tweening;
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public class KiteEffect
    {
        /// <summary>
        /// Offsets around a kite's cell, one row per ring: row 0 holds the four cells at distance 1
        /// and row 1 the four at distance 2. GetSwapChipsInRange groups chips by row, so BlastWave
        /// animates the inner ring before the outer one.
        /// </summary>
        public static readonly Position[,] range = new Position[,] {
            { new Position (0, 1), new Position (0, -1), new Position (-1, 0), new Position (1, 0) },
            { new Position (0, 2), new Position (0, -2), new Position (-2, 0), new Position (2, 0) }
        };

        /// <summary>
        /// Rows are the variant chosen by OnFire and kept in Cached.AnimIndex: 0 for a plain kite,
        /// 1 with a bomb, 2 with a rocket. Columns are the fire animation, the looping flight
        /// animation and the looping shadow animation, read in that order by OnFire and
        /// OnKiteKiteFly.
        /// </summary>
        public static readonly string[,] animNames = new string[,] {
            { "fire", "path", "path2" },
            { "fire_K+B", "path_K+B", "path_shadow_K+B" },
            { "fire_K+R", "path_K+R", "path_shadow_K+R" },
        };
        /// <summary>
        /// Per-scene state that links OnFire to the later OnKiteKiteFly for the same board
        /// position; OnKiteKiteFly removes both entries for a position when it uses them.
        /// </summary>
        class Cached: SingletonDestroyOnLoad<Cached>
        {
            /// <summary>
            /// Filled only from the prefab's load callback, so it can still lack a position whose
            /// AnimIndex entry already exists.
            /// </summary>
            public Dictionary<Position, GameInstance> KiteInstances = new Dictionary<Position, GameInstance>();
            public Dictionary<Position, int> AnimIndex = new Dictionary<Position, int>();
        }
        
        public static void OnFire(Position pos, ICellChip chip1, ICellChip chip2)
        {
            GameInstance ins = null;
            string animName = null;
            string resFireEffect = null;

            // Bomb and rocket partners use the combined prefab with rows 1 and 2; any other
            // partner, or none, uses the flying prefab with row 0.
            if (chip2 != null &&
                (
                    (chip2.Data.bonus_type == EBonusType.Bonus_Bomb) ||
                    (chip2.Data.bonus_type == EBonusType.Bonus_HRocket) ||
                    (chip2.Data.bonus_type == EBonusType.Bonus_VRocket) 
                ))
            {
                ins = GameInstanceManager.Instance.GetGameInstance (Match3Config.KiteCombinePrefab, GameInstance.EType.Other, LayerMask.NameToLayer ("ChessBoard"));
                if (chip2.Data.bonus_type == EBonusType.Bonus_Bomb)
                {
                    animName = animNames[1, 0];
                    // Dictionary.Add throws on a duplicate key, so a combined kite requires that
                    // no index is already stored for pos.
                    Cached.Inst.AnimIndex.Add(pos, 1);
                }
                else
                {
                    animName = animNames[2, 0];
                    Cached.Inst.AnimIndex.Add(pos, 2);
                }
            }
            else
            {
                ins = GameInstanceManager.Instance.GetGameInstance (Match3Config.KiteFlyingPrefab, GameInstance.EType.Other, LayerMask.NameToLayer ("ChessBoard"));
                animName = animNames[0, 0];
                // A plain kite keeps any index already stored for pos rather than overwriting it.
                if (!Cached.Inst.AnimIndex.ContainsKey(pos))
                {
                    Cached.Inst.AnimIndex.Add(pos, 0);
                }
            }

            // The fire particle uses a looser test than the prefab choice: any partner bonus,
            // including types that still get the plain prefab, selects the bonus fire effect.
            if(chip2 != null && chip2.Data.bonus_type != EBonusType.Bonus_None)
            {
                resFireEffect = Match3Config.KiteFireWithBonusEffect;
            }
            else
            {
                resFireEffect = Match3Config.KiteFireEffect;
            }
            if (ins != null)
            {
                // The position is stored on the instance so the load callback can read it back as
                // the cache key.
                ins.param = pos;
                // Stops tweens left on a reused pooled instance before it is placed at the cell
                // centre.
                ins.transform.DOKill();
                ins.SetPostion(SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(pos));
                ins.SetScale(Vector3.one);
                ins.AddLoadedCallBack(gameIns =>
                {
                    var kitePos = (Position)gameIns.param;
                    // Once the kite has loaded, the chip it replaces is removed at once so the two
                    // are never shown together.
                    var display = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chip1);
                    SingletonDestroyOnLoad<Spawner>.Inst.DestroyChipImmediately(display);
                    if(gameIns.MyDisplayChip == null)
                    {
                        SingletonDestroyOnLoad<Spawner>.Inst.BindDisplayChip(gameIns);
                    }
                    gameIns.MyDisplayChip.SetSortLayer(3000, "MatchEffect");
                    gameIns.SetParent (SingletonDestroyOnLoad<Spawner>.Inst.Root);
                    // Only the first instance loaded for a position is cached; a later one for the
                    // same position is not recorded.
                    if (!Cached.Inst.KiteInstances.ContainsKey(kitePos))
                    {
                        Cached.Inst.KiteInstances.Add(kitePos, gameIns);
                    }
                    
                    // The world position is captured now, so the event particles appear where the
                    // kite fired even after it moves.
                    var position = gameIns.transform.position;
                    // This overrides the order of 3000 set above, leaving the kite at 100 while
                    // the fire animation plays.
                    gameIns.MyDisplayChip.SetSortLayer(100, "MatchEffect");
                    var track = gameIns.MyDisplayChip.PlaySpineAnimation(animName, false);
                    if (track != null)
                    {
                        // The animation's Spine events drive the effects: "fire" spawns the chosen
                        // fire particle, "fire_wave" starts the ring wave and "fire2" spawns the
                        // bomb trail; each particle goes back to the pool after 2 seconds.
                        track.Event += (trackEntry, e) =>
                        {
                            if (e.Data.Name == "fire")
                            {
                                var p = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(resFireEffect, EParticleType.KiteEffect, LayerMask.NameToLayer("MatchEffect"));
                                p.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                                p.SetPostion(position);
                                p.SetRotation(Quaternion.identity);
                                p.AddLoadedCallBack((x) =>
                                {
                                    MonoBehaviourSingleton<ParticleManager>.Instance.AddCache(x, 2f);
                                });
                            }
                            else if (e.Data.Name == "fire_wave")
                            {
                                // Inside this lambda range is the static field, so the wave always
                                // covers both rings.
                                BlastWave(kitePos, range);
                            }

                            if (e.Data.Name == "fire2")
                            {
                                var p = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.KiteBombTrail, EParticleType.KiteEffect, LayerMask.NameToLayer("MatchEffect"));
                                p.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                                p.SetPostion(position);
                                p.SetRotation(Quaternion.identity);
                                p.AddLoadedCallBack((x) =>
                                {
                                    MonoBehaviourSingleton<ParticleManager>.Instance.AddCache(x, 2f);
                                });
                            }
                        };
                    }
                });
            }
        }

        public static void OnFireEnd(Position pos, ICellChip chip1, ICellChip chip2)
        {
        }

        /// <summary>
        /// Expects OnFire to have run for pos. If that kite has loaded, it and its row are reused;
        /// otherwise a plain kite is spawned and the row stays 0.
        /// </summary>
        public static void OnKiteKiteFly(Position pos, ICell targetCell, int flyFrame)
        {
            GameInstance ins = null;
            int shadowIndex = 0;
            Vector3 startPos = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(pos);
            if(Cached.Inst.KiteInstances.TryGetValue(pos, out ins))
            {
                shadowIndex = Cached.Inst.AnimIndex[pos];
                Cached.Inst.KiteInstances.Remove(pos);
                Cached.Inst.AnimIndex.Remove(pos);
                if(ins.MyDisplayChip == null)
                {
                    SingletonDestroyOnLoad<Spawner>.Inst.BindDisplayChip(ins);
                }
                // Switches the fired kite to its looping flight animation on track 0.
                ins.MyDisplayChip.PlaySpineAnimation(0, animNames[shadowIndex, 1], true);
            }
            else
            {
                // Drops any index left by OnFire whose kite has not loaded yet, since a plain kite
                // is used instead.
                Cached.Inst.AnimIndex.Remove(pos);
                ins = GameInstanceManager.Instance.GetGameInstance (Match3Config.KiteFlyingPrefab, GameInstance.EType.Bonus, startPos, LayerMask.NameToLayer ("MatchEffect"));
                ins.SetScale(Vector3.one);
                ins.SetParent (SingletonDestroyOnLoad<Spawner>.Inst.Root);
                ins.AddLoadedCallBack(gameIns=>
                {
                    if(gameIns.MyDisplayChip == null)
                    {
                        SingletonDestroyOnLoad<Spawner>.Inst.BindDisplayChip(gameIns);
                    }
                    gameIns.MyDisplayChip.PlaySpineAnimation(0, animNames[0, 1], true);
                    gameIns.MyDisplayChip.SetSortLayer(3000, "MatchEffect");
                });
            }
            // The shadow comes from the same prefab family as the kite: the flying prefab for row
            // 0, the combined prefab for rows 1 and 2.
            string kiteFlyingPrefab = shadowIndex == 0 ? Match3Config.KiteFlyingPrefab : Match3Config.KiteCombinePrefab;

            GameInstance shadowInstance = GameInstanceManager.Instance.GetGameInstance (kiteFlyingPrefab, GameInstance.EType.Bonus, startPos, LayerMask.NameToLayer ("MatchEffect"), gameIns=>
            {
                if(gameIns.MyDisplayChip == null)
                {
                    SingletonDestroyOnLoad<Spawner>.Inst.BindDisplayChip(gameIns);
                }
                gameIns.MyDisplayChip.PlaySpineAnimation(animNames[shadowIndex, 2], true);
                // The shadow draws five orders below the kite, read at the moment the shadow
                // loads.
                gameIns.MyDisplayChip.SetSortLayer(ins.MyDisplayChip.SortingOrder - 5, "MatchEffect");
            });
            shadowInstance.SetParent (SingletonDestroyOnLoad<Spawner>.Inst.Root);

            // The trail is a child of the kite and named so that the completion callback can find
            // it with transform.Find.
            var trail = MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance (Match3Config.KiteTrailEffect, EParticleType.KiteTrailEffect, LayerMask.NameToLayer ("MatchEffect"), ins.transform.position, ins.transform);
            trail.gameObject.name = "Trail";

            FlyingPathAnim.FlyingPathConfig pathConfig = new FlyingPathAnim.FlyingPathConfig ();
            pathConfig.FromPos = startPos;
            pathConfig.TargetPos = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos (targetCell);
            // Frames become seconds through the physics step, e.g. 30 frames at 0.02 s give 0.6 s.
            pathConfig.DuringTime = flyFrame * Time.fixedDeltaTime;
            pathConfig.InitAngle = Match3Config.KiteInitAngle;
            pathConfig.OffsetAngle = Match3Config.KiteOffsetAngle;
            pathConfig.FieldOfView = Match3Config.KiteFieldOfView;
            pathConfig.PathAngleStep = Match3Config.KiteFlyingPathAngleStep;
            // The angle step is negated when the target lies left of the start, which mirrors the
            // curve so it bows the same way in either direction.
            pathConfig.PathAngleStep = pathConfig.TargetPos.x < pathConfig.FromPos.x ? -pathConfig.PathAngleStep : pathConfig.PathAngleStep;
            pathConfig.PathPointStep = Match3Config.KiteFlyingPathPointStep;
            FlyingPathAnim.FlyToTarget (ins.RootTransform, pathConfig, true, Match3Config.kiteFlyingCurve, shadowInstance, null, () =>
            {
                ins.transform.DOKill();
                var t = ins.transform.Find("Trail");
                if(t != null)
                {
                    // The trail is detached before the kite is pooled, so it keeps drawing for 0.8
                    // seconds where the kite landed.
                    t.parent = ins.transform.parent;
                    GameObject.Destroy(t.gameObject, 0.8f);
                }
                GameInstanceManager.Instance.AddCache(shadowInstance, true);
                GameInstanceManager.Instance.AddCache(ins, true);

                // The landing burst is placed at the target cell and returned to the pool after 2
                // seconds.
                var des = MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance (Match3Config.DestroyChipEffectKite, EParticleType.DestroyChipEffect, LayerMask.NameToLayer ("MatchEffect"));
                des.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                des.SetPostion(pathConfig.TargetPos);
                des.SetRotation(Quaternion.identity);
                MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(des, 2f);
            });
        }

        public static void OnEndEffect(Position pos, ICell targetCell)
        {
        }

        public static void OnEndEffectWithBonus(Position pos, ICell targetCell, EBonusType bonusType)
        {
            OnEndEffect(pos, targetCell);
        }

        /// <summary>
        /// Each ring gets its own LeanTween call delayed by 0.05 s per ring index, so ring 0 starts
        /// at once and ring 1 after 0.05 s.
        /// </summary>
        public static void BlastWave(Position point, Position[,] range)
        {
            List<DisplayChip>[] chips = GetSwapChipsInRange(point, range);
            for (int i = 0; i < chips.Length; i++)
            {
                LeanTween.delayedCall(0.05f * i, (id) =>
                {
                    // The ring index arrives through setOnCompleteParam because a lambda capturing
                    // the for-loop variable would read its final value once the loop has ended.
                    int idx = (int)id;
                    List<DisplayChip> chipObjs = chips[idx];
                    for (int j = 0; j < chipObjs.Count; j++)
                    {
                        var chipScript = chipObjs[j];
                        // Chips can be destroyed or moved during the delay, so each one is checked
                        // again and the wave starts from its current cell.
                        if (chipScript != null && chipScript.GameInstanceOwner.FirstObject != null && chipScript.ChipOwner != null && chipScript.ChipOwner.Cell != null)
                        {
                            SingletonDestroyOnLoad<Match3.Display.LevelDisplayController>.Inst.PlayAffectByWaveAnim(chipScript, point, chipScript.ChipOwner.Cell.Pos, Match3Config.KiteDuringAffectByWave, Match3Config.KiteWaveStrength, Match3Config.KiteWave);
                        }
                    }
                }).setOnCompleteParam(i);
            }
        }


        /// <summary>
        /// Returns one list per row of range, each holding the displays of swappable chips on the
        /// cells at that row's offsets from point. Offsets off the board add nothing, and chips
        /// without a loaded display object are skipped.
        /// </summary>
        public static List<DisplayChip>[] GetSwapChipsInRange(Position point, Position[,] range)
        {
            List<DisplayChip>[] list = new List<DisplayChip>[range.GetLength(0)];
            for (int i = 0; i < range.GetLength(0); i++)
            {
                List<DisplayChip> chips = new List<DisplayChip>();
                for (int j = 0; j < range.GetLength(1); j++)
                {
                    var pos = range[i, j];
                    var cell = LevelController.Inst.Level.ChessBoard.GetCell(point + pos, true);
                    if (cell != null)
                    {
                        // Walks the cell's linked list of swappable chips from its first node.
                        var itr = cell.FirstCouldSwapChipNode;
                        while (itr != null)
                        {
                            var display = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(itr.Value);
                            if (display == null || display.FirstGameObject == null)
                            {
                                itr = itr.Next;
                                continue;
                            }
                            chips.Add(display);
                            itr = itr.Next;
                        }

                    }
                }

                list[i] = chips;
            }
            return list;
        }

    }

}
