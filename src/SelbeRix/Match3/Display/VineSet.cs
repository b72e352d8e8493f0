/*
 * Draws vines growing out of soil pieces, and fades or destroys those drawings one soil at a time.
 * Spawn draws each vine segment with a shadow. It then adds corner sprites where a segment turns,
 * where a starting segment points away from its soil's direction, and where a segment ends. The
 * Add methods file corners and shadows under their soil in dictionaries created on first use.
 * Destroy, Hide and Clear read those dictionaries back, while vine and soil chips are looked up
 * through DisplayContent instead.
 */
using System.Collections.Generic;
using DG.Tweening;
using SelbeRix.Common;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    /// <summary>
    /// 藤蔓 显示辅助类
    /// </summary>
    public class VineSet
    {
        Dictionary<ChipSoil, List<GameInstance>> dictCorner;
        Dictionary<ChipSoil, List<GameInstance>> dictShadow;//阴影列表
        Dictionary<ChipSoil, DisplaySoil> dictSoil;
        /// <summary>
        /// World-space shift of shadows from their sprites: down for horizontal pieces, right for
        /// all others.
        /// </summary>
        const float shadowOffset = 0.24f;

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the same soil is added twice.
        /// </summary>
        public void AddSoil(ChipSoil data, DisplaySoil display)
        {
            if (dictSoil == null) dictSoil = new Dictionary<ChipSoil, DisplaySoil>();
            dictSoil.Add(data, display);
        }
        
        /// <summary>
        /// Creates the map on first use and appends, so a soil can hold any number of corners in
        /// spawn order; RemoveLastCorners depends on that order.
        /// </summary>
        public void AddCorners(ChipSoil joints, GameInstance display)
        {
            List<GameInstance> insts = null;
            if (dictCorner == null) dictCorner = new Dictionary<ChipSoil, List<GameInstance>>();
            if (!dictCorner.ContainsKey(joints))
            {
                dictCorner.Add(joints, insts = new List<GameInstance>());
            }
            
            else
            {
                insts=    dictCorner[joints];
            }
            insts.Add(display);
        }
        
        public void AddShadow(ChipSoil soil, GameInstance display)
        {
            List<GameInstance> insts = null;
            if (dictShadow == null) dictShadow = new Dictionary<ChipSoil, List<GameInstance>>();
            if (!dictShadow.ContainsKey(soil))
            {
                dictShadow.Add(soil, insts = new List<GameInstance>());
            }
            else
            {
                insts=dictShadow[soil];
            }
            insts.Add(display);
        }

        /// <summary>
        /// Returns null for a soil without corners; dictCorner exists only after the first
        /// AddCorners call.
        /// </summary>
        public List<GameInstance> GetCorners(ChipSoil soil)
        {
            List<GameInstance> insts = null;
            dictCorner.TryGetValue(soil, out insts);
            return insts;
        }

        /// <summary>
        /// Destroys and forgets only the most recently added corner of the soil, and does nothing
        /// when the soil has none.
        /// </summary>
        public void RemoveLastCorners(ChipSoil soil)
        {
            List<GameInstance> insts = null;
            if (dictCorner.TryGetValue(soil, out insts) && insts.Count > 0)
            {
                Spawner.Inst.Destroy(insts[insts.Count - 1], 0);
                insts.RemoveAt(insts.Count - 1);
            }
        }

        /// <summary>
        /// Order matters: the index i picks the alternating sprite in SpawnVine, and a corner is
        /// added whenever the following piece changes direction. After all segments are drawn, Flow
        /// is called on a chain whose first segment IsBreak, guarded so that an empty chain is
        /// skipped.
        /// </summary>
        public void Spawn(ChipSoil[] soils)
        {
            foreach (var soil in soils)
            {
                var vines = soil.vines;
                for (var i = 0; i < vines.Count; i++)
                {
                    var vine = vines[i];
                    SpawnVine(soil, vine, i);
                    if (vine.nextPipes != null && vine.nextPipes.Direction != vine.Direction)
                    {
                        SpawnCorner(vine, soil);
                    }
                    if (vine.IsStart && soil.Direction != vine.Direction)
                    {
                        SpawnSoilEnd(vine, soil);
                    }
                    if (vine.IsEnd)
                    {
                        SpawnEnd(vine, soil);
                    }
                }

                if (vines.Count > 0 && vines[0].IsBreak)
                {
                    vines[0].Flow();
                }
            }
        }
        private void SpawnVine(ChipSoil soil, ChipVine vine, int idx)
        {
            // The braces hold a constant, so only the suffix alternates: idx 0, 1, 2, 3 give
            // vines_2_0, vines_2_1, vines_2_0, vines_2_1.
            var type = $"vines_{2}_{idx % 2}";
            var display = Spawner.Inst.SpawnChip(vine, EBirthType.FromInitialFilling, type);
            var pos = vine.Point;
            // targetPos is reused for the shadow after being shifted by shadowOffset; the vine has
            // already been moved by then, so only the shadow is offset.
            var targetPos = LevelDisplayController.Inst.GetPos(pos.x, pos.y);
            if (display != null)
            {
                display.Spawn();
                display.MoveController.ImmediatelyMoveTo(targetPos);
                display.transform.localRotation = Quaternion.Euler(0, 0, vine.Euler);

                DisplayContent.Inst.AddChipObj(vine, display);
            }

            //生成阴影
            if (vine.IsHorizontal) targetPos.y -= shadowOffset;
            else targetPos.x += shadowOffset;
            // The shadow takes the vine's own rotation, so it is placed even when display is null.
            var shadow = Spawner.Inst.SpawnToChessBoard("vine_shadow_1", targetPos, (int)vine.soil.Data.show_layer - 20);
            shadow.SetRotation(Quaternion.Euler(0, 0, vine.Euler));
            AddShadow(vine.soil, shadow);

        }
        /// <summary>
        /// At the segment's end point, one vine_corner is drawn 10 layers above the vine, and two
        /// vine_corner_1 pieces are drawn 10 below the soil. The first is rotated toward the
        /// segment's direction, and the second toward the reverse of the next piece's direction.
        /// SignedAngle from up gives the z rotation that turns up onto a direction; e.g. heading
        /// right (1,0) gives -90. Needs nextPipes to be set, which Spawn checks before calling.
        /// </summary>
        private void SpawnCorner(ChipVine vine, ChipSoil soil)
        {
            var lvlDisplayCtrl = LevelDisplayController.Inst;
            var pos = vine.EndPoint;
            var targetPos = lvlDisplayCtrl.GetPos(pos.x, pos.y);

            var corner = Spawner.Inst.SpawnToChessBoard("vine_corner", targetPos, (int)vine.Data.show_layer + 10);
            AddCorners(soil, corner);

            var corner1 = Spawner.Inst.SpawnToChessBoard("vine_corner_1", targetPos, (int)soil.Data.show_layer - 10);
            corner1.transform.rotation = Quaternion.Euler(0, 0, Vector3.SignedAngle(Vector3.up, vine.Direction, Vector3.forward));
            AddCorners(soil, corner1);

            var corner2 = Spawner.Inst.SpawnToChessBoard("vine_corner_1", targetPos, (int) soil.Data.show_layer - 10);
            corner2.transform.rotation =
                Quaternion.Euler(0, 0,
                    Vector2.SignedAngle(Vector2.up, -vine.nextPipes.Direction));
            AddCorners(soil, corner2);

            Vector3 shadowPos = targetPos;
            Vector3 shadowPos2 = targetPos;
            // The two shadows move along different axes: for a horizontal segment shadowPos goes
            // down and shadowPos2 right, and for a vertical one shadowPos goes right and
            // shadowPos2 down.
            if (vine.IsHorizontal)
            {
                shadowPos.y -= shadowOffset;
                shadowPos2.x += shadowOffset;
            }
            else
            {
                shadowPos.x += shadowOffset;
                shadowPos2.y -= shadowOffset;
            }
            var shadow1 = Spawner.Inst.SpawnToChessBoard("vine_shadow_2", shadowPos, (int)soil.Data.show_layer - 20);
            shadow1.SetRotation(corner1.transform.rotation);
            AddShadow(soil, shadow1);

            var shadow2 = Spawner.Inst.SpawnToChessBoard("vine_shadow_2", shadowPos2, (int)soil.Data.show_layer - 20);
            shadow2.SetRotation(corner2.transform.rotation);
            AddShadow(soil, shadow2);
        }
        /// <summary>
        /// Places three pieces at the segment's start point: a vine_corner above the vine, one
        /// vine_corner_1 facing the soil's direction, and one facing against the outgoing
        /// direction. All three are filed as corners of the soil.
        /// </summary>
        private void SpawnSoilEnd(ChipVine vine, ChipSoil soils)
        {
            var startPos = vine.StartPoint;
            var startCorner = Spawner.Inst.SpawnToChessBoard("vine_corner", LevelDisplayController.Inst.GetPos(startPos.x, startPos.y), (int)vine.Data.show_layer + 10);
            AddCorners(soils, startCorner);

            var startCorner2 = Spawner.Inst.SpawnToChessBoard("vine_corner_1", LevelDisplayController.Inst.GetPos(startPos.x, startPos.y), (int) soils.Data.show_layer - 10);
            startCorner2.transform.rotation =
                Quaternion.Euler(0, 0, Vector3.SignedAngle(Vector3.up, soils.Direction, Vector3.forward));
            AddCorners(soils, startCorner2);

            var startCorner3 = Spawner.Inst.SpawnToChessBoard("vine_corner_1", LevelDisplayController.Inst.GetPos(startPos.x, startPos.y), (int) soils.Data.show_layer - 10);
            // Uses the following piece's direction, or the vine's own when there is no following
            // piece.
            var outDir = vine.nextPipes != null ? (Vector2)vine.nextPipes.Direction : (Vector2)vine.Direction;
            startCorner3.transform.rotation =
                Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.up, -outDir));
            AddCorners(soils, startCorner3);
        }
        /// <summary>
        /// The cap is rotated to the segment's direction. When Grade is above zero, a vines_end_old
        /// sprite is stacked 10 layers lower. The shadow copies the cap's rotation and is offset
        /// like a segment's.
        /// </summary>
        private void SpawnEnd(ChipVine vine, ChipSoil soil)
        {
            var pos = vine.EndPoint;
            var targetPos = LevelDisplayController.Inst.GetPos(pos.x, pos.y);
            var corner = Spawner.Inst.SpawnToChessBoard("vine_corner_1", targetPos, (int) vine.Data.show_layer - 10);
            corner.transform.rotation = Quaternion.Euler(0, 0, Vector3.SignedAngle(Vector3.up, vine.Direction, Vector3.forward));
            AddCorners(soil, corner);
            if (vine.Grade > 0)
            {
                var corner2 = Spawner.Inst.SpawnToChessBoard("vines_end_old", targetPos, (int) vine.Data.show_layer - 20);
                corner2.transform.rotation = Quaternion.Euler(0, 0, Vector3.SignedAngle(Vector3.up, vine.Direction, Vector3.forward));
                AddCorners(soil, corner2);
            }
            if (vine.IsHorizontal) targetPos.y -= shadowOffset;
            else targetPos.x += shadowOffset;
            var shadow = Spawner.Inst.SpawnToChessBoard("vine_shadow_2", targetPos, (int)vine.soil.Data.show_layer - 20);
            shadow.SetRotation(corner.transform.rotation);
            AddShadow(soil, shadow);
        }


        /// <summary>
        /// Vine chips are destroyed only when the soil has a corners entry. The soil chip and any
        /// shadows are destroyed in every case, and then both dictionary entries are removed.
        /// </summary>
        public void Destroy(ChipSoil soil)
        {
            List<GameInstance> display;
            if (dictCorner.TryGetValue(soil, out display))
            {
                foreach (var item in display)
                {
                    Spawner.Inst.Destroy(item, 0);
                }
                for (var i = 0; i < soil.vines.Count; i++)
                {
                    var vine = soil.vines[i];
                    var vineDis = DisplayContent.Inst.GetChipObj(vine);
                    Spawner.Inst.DestroyChip(vineDis, 0);
                }
            }
            var soilDis =DisplayContent.Inst.GetChipObj(soil);
            Spawner.Inst.DestroyChip(soilDis, 0);
            if (dictShadow.TryGetValue(soil, out display ))
            {
                foreach (var item in display)
                {
                    Spawner.Inst.Destroy(item, 0);
                }
            }

            dictShadow.Remove(soil);
            dictCorner.Remove(soil);
        }

        /// <summary>
        /// Backing value for Hide's fade tween; it is one shared field and is reset to 1 before
        /// each fade.
        /// </summary>
        private float tempTo = 1f;
        /// <summary>
        /// Reparents the soil's corners, vine chips, shadows and soil chip under a new VineGroup
        /// beneath Spawner.Inst.Root, so that one GetComponentsInChildren pass finds all their
        /// renderers. The renderer lists are collected once, before the tween starts.
        /// </summary>
        public void Hide(ChipSoil soil)
        {
            var group  = new GameObject("VineGroup").transform;
            group.parent = Spawner.Inst.Root;
            List<GameInstance> display;
            if (dictCorner.TryGetValue(soil, out display))
            {
                foreach (var corners in display)
                {
                    corners.transform.parent = group;
                }
            }
            for (var i = 0; i < soil.vines.Count; i++)
            {
                var vine = soil.vines[i];
                var vineDis = DisplayContent.Inst.GetChipObj(vine);
                 vineDis.transform.parent = group;
            }
            if (dictShadow.TryGetValue(soil, out display ))
            {
                foreach (var shadow in display)
                {
                    shadow.transform.parent = group;
                }
            }
            var soilDis =DisplayContent.Inst.GetChipObj(soil);
            soilDis.transform.parent = group;
            
            var listSkeleton = group.GetComponentsInChildren<Spine.Unity.SkeletonAnimation>();
             var listSprite = group.GetComponentsInChildren<SpriteRenderer>();
            tempTo = 1f;
            // Fades alpha from 1 to 0 over 0.4 seconds on every collected sprite and skeleton,
            // with the skeleton alpha clamped at zero. On completion, Destroy removes the soil's
            // objects and its dictionary entries.
            DOTween.To(()=>tempTo, (value)=>
                {
                tempTo = value;
                foreach (var item in listSprite)
                {
                    var temp = item.color;
                    temp.a = value;
                    item.color = temp;
                }

                foreach (var item in  listSkeleton)
                {
                    item.Skeleton.A = Mathf.Max(value, 0);
                }
            }, 0, 0.4f).OnComplete(() =>
            {
                Destroy(soil);
            });
        }

        /// <summary>
        /// Returns every corner to GameInstanceManager's cache and empties dictCorner; shadows and
        /// the soil map are not touched.
        /// </summary>
        public void Clear()
        {
            if (dictCorner != null)
            {
                foreach (var item in dictCorner)
                {
                    foreach (var display in item.Value)
                    {
                        MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(display, true);
                    }
                }
                dictCorner.Clear();
            }
        }
    }
}
