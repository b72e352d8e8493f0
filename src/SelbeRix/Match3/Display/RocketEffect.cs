/*
 * Static helpers that play rocket visuals. The fire paths animate a rocket chip's display, then
 * spawn a directional rocket particle and an explosion at its position and destroy the display.
 * The On*Effect entries play the same particles from a board Position with no chip display
 * involved. OnRocketRocketEffect chains a combined burst with delayed horizontal and vertical
 * rockets, and GetSwapChips collects the displays of a cell's swappable chips.
 */
using System.Collections.Generic;
using Spine;
using SelbeRix.Common;
using UnityEngine;

namespace SelbeRix.Match3.Display {
    public class RocketEffect {
        
        public static void OnFireHRocket(Position pos, ICellChip chip, Vector3? posLeft, Vector3? posRight) {
            DisplayChip chipScript =
                SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chip);
            // If the chip has no display, nothing plays.
            if (chipScript == null) {
                return;
            }
            
            TrackEntry tk = chipScript.PlaySpineAnimation("fire", false);
            // If the fire animation cannot start, no effect plays and the display is not
            // destroyed.
            if (tk != null) {
                // The effect uses the display's current position, not pos.
                tk.Complete += x => {
                    //播放火箭炸裂效果
                    HRocketEffect(chipScript.transform.position, posLeft, posRight);
                    //销毁图片
                    chipScript.Destroy();
                };
            }
        }

        public static void OnHRocketEffect(Position pos, Vector3? posLeft, Vector3? posRight) {
            HRocketEffect(SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(pos), posLeft, posRight);
        }
        
        /// <summary>
        /// Both particles go to the same position, are parented under Spawner's root and are cached
        /// with 2. The Rocket component, when present, receives the target points, which may be
        /// null.
        /// </summary>
        private static void HRocketEffect(Vector3 pos, Vector3? posLeft, Vector3? posRight) {
            //横向火箭
            ParticleInstance hrocket = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance()
                .GetParticleInstance(Match3Config.HRocketEffect,
                    EParticleType.HRocketEffect, DisplayLayerHelper.DisplayLayer);
            hrocket.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root); //挂在Spawner.Root上
            hrocket.SetPostion(pos);
            hrocket.SetRotation(Quaternion.identity);
            //刚好和动效相对应
            SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(hrocket, 2);
            if (hrocket.ParticleObj != null) {
                Rocket rkt = hrocket.ParticleObj.GetComponent<Rocket>();
                if (rkt != null) {
                    rkt.TargetPointLeftOrTop = posLeft;
                    rkt.TargetPointRightOrBottom = posRight;
                }
            }
            
            ParticleInstance rocket = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance()
                .GetParticleInstance(Match3Config.RocketExplodeEffect,
                    EParticleType.RocketEffect, DisplayLayerHelper.DisplayLayer);
            rocket.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root); //挂在Spawner.Root上
            rocket.SetPostion(pos);
            rocket.SetRotation(Quaternion.identity);
            //刚好和动效相对应
            SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(rocket, 2);
        }

        /// <summary>
        /// Vertical counterpart of OnFireHRocket, using VRocketEffect with top and bottom targets.
        /// </summary>
        public static void OnFireVRocket(Position pos, ICellChip chip, Vector3? posTop, Vector3? posBottom) {
            DisplayChip chipScript =
                SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chip);
            if (chipScript == null) {
                return;
            }
            
            TrackEntry tk = chipScript.PlaySpineAnimation("fire", false);
            if (tk != null) {
                tk.Complete += x => {
                    //播放火箭炸裂效果
                    VRocketEffect(chipScript.transform.position, posTop, posBottom);
                    //销毁图片
                    chipScript.Destroy();
                };
            }
        }
        public static void OnVRocketEffect(Position pos, Vector3? posTop, Vector3? posBottom) {
            VRocketEffect(SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(pos), posTop, posBottom);
        }
        public static void OnRocketRocketEffect(Position pos, ICellChip chip1, ICellChip chip2, 
            Position posLeft, Position posRight, Position posTop, Position posBottom) {
            // A missing display chip only skips its own animation; the combined effect still plays.
            DisplayChip chipScript1 =
                SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chip1);
            if (chipScript1 != null) {
                //播放爆炸的动效
                DisplayObjectActionQueue queue1 = chipScript1.AccquireActionQueue(false);
                queue1.RunAnim("fire", false);
                queue1.PushAction(() => {
                    chipScript1.Destroy();
                });
            }
            
            DisplayChip chipScript2 =
                SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chip2);
            if (chipScript2 != null) {
                //播放爆炸的动效
                DisplayObjectActionQueue queue2 = chipScript2.AccquireActionQueue(false);
                queue2.RunAnim("fire", false);
                queue2.PushAction(() => {
                    chipScript2.Destroy();
                });
            }

            //播放组合爆炸
            ParticleInstance pi = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance()
                .GetParticleInstance(Match3Config.BombRocketCombineEffect,
                    EParticleType.BombEffect, DisplayLayerHelper.DisplayLayer);
            pi.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
            pi.SetPostion(SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(pos));
            SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(pi, 2);
            
            //爆炸后，延迟发射效果
            float timeScale = Match3Config.RocketRocketFireFrame * Time.fixedDeltaTime;
            
            LeanTween.delayedCall(timeScale * 0.8f, x => {
                //播放横竖向上的火箭动效和爆炸动效
                ParticleInstance rocketPi =
                    SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(
                        Match3Config.RocketRocketEffect, EParticleType.BombEffect, DisplayLayerHelper.DisplayLayer);
                rocketPi.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                rocketPi.SetPostion(SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos((Position)x));
                SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(rocketPi, 2);
            }).setOnCompleteParam(pos);
            
            LeanTween.delayedCall(timeScale, x => {
                // Only param[0] is read from the array; the four neighbour positions come from the
                // enclosing method's parameters.
                object[] param = (x as object[]);
                ChessBoard cb = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard;
                Cell cell1 = cb.GetCell(posLeft, true);
                Cell cell2 = cb.GetCell(posRight, true);

                Vector3? pos1 = null;
                Vector3? pos2 = null;
                // A target point is passed only when the neighbour cell exists and its first
                // destroyable chip reports CouldBlockDamageThrough; otherwise that side stays
                // null.
                if (cell1 != null && cell1.FirstDestroyableChip != null && 
                    cell1.FirstDestroyableChip.CouldBlockDamageThrough) {
                    pos1 = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(posLeft);
                }
                if (cell2 != null && cell2.FirstDestroyableChip != null && 
                    cell2.FirstDestroyableChip.CouldBlockDamageThrough) {
                    pos2 = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(posRight);
                }

                // The horizontal and vertical rockets both start from the centre pos in the same
                // callback.
                OnHRocketEffect((Position) (param[0]) , pos1, pos2);

                Cell cell3 = cb.GetCell(posTop, true);
                Cell cell4 = cb.GetCell(posBottom, true);
                
                Vector3? pos3 = null;
                Vector3? pos4 = null;
                if (cell3 != null && cell3.FirstDestroyableChip != null && 
                    cell3.FirstDestroyableChip.CouldBlockDamageThrough) {
                    pos3 = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(posTop);
                }
                if (cell4 != null && cell4.FirstDestroyableChip != null && 
                    cell4.FirstDestroyableChip.CouldBlockDamageThrough) {
                    pos4 = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(posBottom);
                }

                OnVRocketEffect((Position) (param[0]) , pos3, pos4);
            }).setOnCompleteParam(new object[]{ pos, posLeft, posRight, posTop, posBottom });

        }
        
        /// <summary>
        /// Vertical counterpart of HRocketEffect, with the VRocketEffect particle and top and
        /// bottom targets.
        /// </summary>
        private static void VRocketEffect(Vector3 pos, Vector3? posTop, Vector3? posBottom) {
            //纵向火箭
            ParticleInstance vrocket = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance()
                .GetParticleInstance(Match3Config.VRocketEffect,
                    EParticleType.VRocketEffect, DisplayLayerHelper.DisplayLayer);
            vrocket.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root); //挂在Spawner.Root上
            vrocket.SetPostion(pos);
            vrocket.SetRotation(Quaternion.identity);
            //刚好和动效相对应
            SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(vrocket, 2);
            if (vrocket.ParticleObj != null) {
                Rocket rkt = vrocket.ParticleObj.GetComponent<Rocket>();
                if (rkt != null) {
                    rkt.TargetPointLeftOrTop = posTop;
                    rkt.TargetPointRightOrBottom = posBottom;
                }
            }
            
            ParticleInstance rocket = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance()
                .GetParticleInstance(Match3Config.RocketExplodeEffect,
                    EParticleType.RocketEffect, DisplayLayerHelper.DisplayLayer);
            rocket.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root); //挂在Spawner.Root上
            rocket.SetPostion(pos);
            rocket.SetRotation(Quaternion.identity);
            //刚好和动效相对应
            SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(rocket, 2);
        }

        /// <summary>
        /// Returns null when the cell or its first swappable node is missing, but an empty list
        /// when every node is skipped.
        /// </summary>
        public static List<DisplayChip> GetSwapChips(Position point) {
            Cell cell = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(point, true);
            if (cell != null) {
                LinkedListNode<ICellChip> node = cell.FirstCouldSwapChipNode;
                if (node != null) {
                    List<DisplayChip> ret = new List<DisplayChip>();
                    // Walks from the first swappable node to the end of the cell's list, so every
                    // later node is visited without any swap check of its own.
                    while (node != null) {
                        DisplayChip chip = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(node.Value);
                        // Skips chips that have no display, no game instance or no first object.
                        if (chip == null || chip.GameInstanceOwner == null ||
                            chip.GameInstanceOwner.FirstObject == null) {
                            node = node.Next;
                            continue;
                        }

                        ret.Add(chip);
                        node = node.Next;
                    }

                    return ret;
                }
            }

            return null;
        }
    }
}
