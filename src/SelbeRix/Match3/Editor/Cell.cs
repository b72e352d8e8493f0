/*
 * Holds the editor-side state of one board square: its position, gravity, walls, birth, collection
 * and teleporter markers, and a stack of chip layers, each a PBCellLayer with a chip id and a
 * grade. Placement goes through PlaceChip, which either adds a layer or, for a chip already
 * present with several grade resources, steps its grade round a cycle. Group occupancy is tracked
 * apart from the layers in filled_layers_id, which CheckLayers fills after asking UtilLayer.IsFill
 * and the Remove methods empty again. Chip metadata such as type and block ids is looked up
 * through the EditorChipResourceMgr singleton, and LevelData builds Cells from saved PBCell
 * records and copies them back when saving.
 */
using SelbeRix.Config;
using System;
using System.Collections.Generic;

namespace SelbeRix.Match3.Editor
{
    public class Cell
    {
        //is_active 表示该格子能否放置物体， false时会在该格子的下方自动生成一排樱桃填充
        public bool is_active;

        //cell initial chip id
        public uint init_chip_id;
        /// <summary>
        /// Stack of chip layers on this square; PlaceChip adds a new layer only when no layer with
        /// that chip id exists, and on save and load this same list object is shared with the
        /// PBCell record.
        /// </summary>
        public List<PBCellLayer> cell_layers;

        /// <summary>
        /// Board coordinates of the square; LevelChessBoard reads x and y from it to compute the
        /// board extents, and Clear sets it to null.
        /// </summary>
        public PBCellPos cell_pos;

        //cell重力方向
        public ESide gravity_side;

        //生成点 Bitrh Point
        public PBBirthPattern birth_point;

        // 传送门
        public PBCellPos teleporter;
        public bool collection_point;

        public bool right_wall;
        public bool bottom_wall;
        // 落点
        public List<PBBirthPattern> drop_point;
        public List<PBCellPos> drop_pos;
        /// <summary>
        /// Set on load for the second square covered by a 1x2 or 2x1 case chip, pointing back at
        /// the square that holds the case layer.
        /// </summary>
        public Cell mastercell;
		// 传送带
		public PBCellPos BeltTranslatePos;

        //使用此List来查询此格子已有的Layer层数，如果同一个Group已有Layer则放置失败
        public List<int> filled_layers_id;

        /// <summary>
        /// Starts with empty layer and group lists and downward gravity; all other references stay
        /// null and flags false.
        /// </summary>
        public Cell()
        {
            cell_layers = new List<PBCellLayer>();
            gravity_side = ESide.Side_Bottom;
            filled_layers_id = new List<int>();
        }


        /// <summary>
        /// 清除cell棋盘上的内容
        /// </summary>
        public void Clear()
        {
            // Resets gravity, markers, walls and both lists to the constructor state and also
            // drops cell_pos; is_active, init_chip_id, drop_point, drop_pos, mastercell and
            // BeltTranslatePos are left as they are.
            gravity_side = ESide.Side_Bottom;
            if (teleporter != null)
            {
                teleporter = null;
            }
            if (birth_point != null)
            {
                birth_point = null;
            }
            if (cell_pos != null)
            {
                cell_pos = null;
            }
            if (cell_layers != null)
            {
                cell_layers.Clear();
            }
            if (filled_layers_id != null)
            {
                filled_layers_id.Clear();
            }
            if(collection_point)
            {
                collection_point = false;
            }
            if(right_wall)
            {
                right_wall = false;
            }
            if(bottom_wall)
            {
                bottom_wall = false;
            }
        }

        /// <summary>
        /// cell is block
        /// </summary>
        /// <returns></returns>
        public bool IsBlock()
        {
            // Fetches the block chip ids and returns true as soon as any layer's chip id appears
            // among them; a square with no layers, or whose layers match none of them, is not a
            // block.
            List<uint> blocks = SingletonBase<EditorChipResourceMgr>.GetInstance().GetBlockChipIds();
            if (cell_layers != null && cell_layers.Count > 0)
            {
                for (int i = 0; i < cell_layers.Count; i++)
                {
                    for (int j = 0; j < blocks.Count; j++)
                    {
                        if (cell_layers[i].chip_id == blocks[j])
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            return false;
        }

        /// <summary>
        /// Layers 不能放置两个在同一个组里的，需要检查
        /// </summary>
        /// <param name="chip"></param>
        /// <returns>可以放置则返回TRUE</returns>
        public bool CheckLayers(PBChip chip)
        {
            // The IsFill test is skipped while no group is recorded, so the first chip on an empty
            // square is accepted outright. After a pass its group index is recorded, and the
            // Contains check keeps a group from being listed twice, e.g. groups {2} plus a chip of
            // group 2 stays {2}.
            if (filled_layers_id.Count > 0)
            {
                if (!SingletonBase<UtilLayer>.GetInstance().IsFill(filled_layers_id, (int)chip.group_index))
                {
                    return false;
                }
            }
            if (!filled_layers_id.Contains((int)chip.group_index))
            {
                filled_layers_id.Add((int)chip.group_index);
            }
            return true;
        }

        /// <summary>
        /// 判断是否成功 但不添加
        /// </summary>
        /// <param name="chip"></param>
        /// <returns></returns>
        public bool JustCheckLayer(PBChip chip)
        {
            // Same acceptance test as CheckLayers but with no write to filled_layers_id, so it can
            // be used to ask before placing.
            if (filled_layers_id.Count > 0)
            {
                if (!SingletonBase<UtilLayer>.GetInstance().IsFill(filled_layers_id, (int)chip.group_index))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Remove layers
        /// </summary>
        /// <param name="chip"></param>
        public void RemoveLayers(PBChip chip)
        {
            // List.Remove drops only the first matching entry; CheckLayers stores each group once,
            // so that clears the group for the whole square.
            filled_layers_id.Remove((int)chip.group_index);
        }

        public void RemoveLayersByID(int p_layer_id)
        {
            filled_layers_id.Remove(p_layer_id);
        }
        public PBCellPos GetCellPos()
        {
            return cell_pos;
        }
		/// <summary>
		/// Returns the grade of the first layer holding chip id, or 0 when none does, so a missing
		/// chip and a grade-0 chip look the same to the caller.
		/// </summary>
		public int GetBlockLayer (uint id) {
			foreach (PBCellLayer chip in cell_layers)
			{
				if (chip.chip_id == id)
				{
                    return chip.block_grade;
				}
			}
            return 0;
		}
        /// <summary>
        /// Background chips are accepted without adding a layer. Placing a chip id that is already
        /// on the square advances its grade instead of stacking a second layer, and fails when the
        /// chip has one grade resource or none; filled_layers_id is not touched here.
        /// </summary>
        public bool PlaceChip(PBChip chip, out int p_level)
        {
            p_level = 0;
            if(chip.chip_type == EChipType.CT_Background)
            {
                return true;
            }

            foreach (PBCellLayer p_chip in cell_layers)
            {
                if (p_chip.chip_id == chip.chip_id)
                {
					if (chip.grade_resource.Count > 1)
					{
						p_chip.block_grade++;
						// 信箱除外  它是 1+n格
						if (chip.chip_type == EChipType.CT_Mailbox)
						{
							// Mailbox grades wrap one step earlier than other chips: with 4 grade
							// resources a mailbox cycles 0,1,2,0 while other chips cycle
							// 0,1,2,3,0.
							if ((p_chip.block_grade) > ((chip.grade_resource.Count- 2)))
							{
								p_chip.block_grade = 0;
							}
						}
						else
						{
							if (p_chip.block_grade > (chip.grade_resource.Count - 1))
							{
								p_chip.block_grade = 0;
							}
						}
                        // p_level reports the grade after the step, including a wrap back to 0.
                        p_level = p_chip.block_grade;
                        return true;
					}
					return false;
                }
            }

            // New chip: a fresh layer is added, only block and henhouse chips get extra fields
            // set, and p_level stays 0.
            PBCellLayer cp = new PBCellLayer();
            cp.chip_id = chip.chip_id;
            if(chip.chip_type == EChipType.CT_Color)
            {
                cell_layers.Add(cp);
            }
            else if(chip.chip_type == EChipType.CT_Block)
            {
                cp.block_grade = 0;
                p_level = cp.block_grade;
                cell_layers.Add(cp);
            }
            else if(chip.chip_type == EChipType.CT_Henhouse)
            {
				//存储鸡舍数组序列号
                cp.birth_pattern_id = (uint)SingletonBase<EditorBrithPointMgr>.GetInstance()._select_index;
                // The henhouse layer carries the birth-pattern index currently selected in
                // EditorBrithPointMgr, read at the moment of placement.
                cell_layers.Add(cp);
            }
            else
            {
                cell_layers.Add(cp);
            }

            return true;
        }
        /// <summary>
        /// Writes p_level to every layer with the chip's id, not just the first, without
        /// range-checking it against the grade resources.
        /// </summary>
        public void SetLevel(PBChip chip, int p_level)
        {
            foreach (PBCellLayer p_chip in cell_layers)
            {
                if (p_chip.chip_id == chip.chip_id)
                {
                    p_chip.block_grade = p_level;
                }
            }
        }
        /// <summary>
        /// Adds nothing; it reports the stored value of a chip already on the square. Gnome,
        /// conveyor-belt and red-carpet chips report their group number, other chips their grade,
        /// and an absent chip still returns true with p_level 0.
        /// </summary>
        public bool LoadPlaceChip(PBChip chip, out int p_level)
        {
            p_level = 0;
            if (chip.chip_type == EChipType.CT_Background)
            {
                return true;
            }
            foreach (PBCellLayer p_chip in cell_layers)
            {
                if (p_chip.chip_id == chip.chip_id)
                {
                    //直接返回数值
                    if (chip.chip_type == EChipType.CT_Gnomes
                        || chip.chip_type == EChipType.CT_ConveyorBelt
                        || chip.chip_type == EChipType.CT_RedCarpetPath)
                    {
                        p_level = p_chip.group_info.group;
                        return true;
                    }
                    p_level = p_chip.block_grade;
                    return true;
                }
            }
            return true;
        }
        /// <summary>
        /// Clears the birth point only when its pattern type matches the chip's type, also dropping
        /// that chip's group from filled_layers_id; false means nothing changed.
        /// </summary>
        public bool RemoveBirthPoint(PBChip p_chip)
        {
            if(birth_point == null)
            {
                return false;
            }
            if(birth_point.pattern_type == p_chip.chip_type)
            {
                RemoveLayers(p_chip);
                birth_point = null;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Removes the first layer with the chip's id and its group entry; returning straight after
        /// List.Remove keeps the foreach from advancing over a modified list, which would throw.
        /// </summary>
        public bool RemoveRandomChip(PBChip p_chip)
        {
            if (cell_layers != null && cell_layers.Count > 0)
            {
                foreach (PBCellLayer chip in cell_layers)
                {
                    if (chip.chip_id == p_chip.chip_id)
                    {
                        RemoveLayers(p_chip);
                        cell_layers.Remove(chip);
                        return true;
                    }
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Same removal as RemoveRandomChip, without the null check on cell_layers.
        /// </summary>
        public bool RemoveChip(PBChip chip)
        {
            foreach (PBCellLayer p_chip in cell_layers)
            {
                if (p_chip.chip_id == chip.chip_id)
                {
                    RemoveLayers(chip);
                    cell_layers.Remove(p_chip);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Clears the collection flag on p_cell, which may be another square, while the group entry
        /// is removed from this square's filled_layers_id.
        /// </summary>
        public bool RemoveCollectionEntry(PBChip chip, Cell p_cell)
        {
            if (p_cell.collection_point)
            {
                RemoveLayers(chip);
                p_cell.collection_point = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches by chip type rather than id: each layer's chip is looked up, and the first layer
        /// of the same type as chip is removed along with chip's group entry.
        /// </summary>
        public bool RemoveGroupChip(PBChip chip)
        {
            foreach (PBCellLayer p_chip in cell_layers)
            {
                PBChip p_chip1 =  SingletonBase< EditorChipResourceMgr>.GetInstance().GetChipByID(p_chip.chip_id);
                if (p_chip1.chip_type == chip.chip_type)
                {
                    RemoveLayers(chip);
                    cell_layers.Remove(p_chip);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when at least one layer is a background chip; a null or empty layer list gives
        /// false.
        /// </summary>
        public bool IsHaveCell()
        {
            if (cell_layers == null || cell_layers.Count == 0)
            {
                return false;
            }
            foreach (PBCellLayer chip in cell_layers)
            {
                if (GetChipType(chip.chip_id) == EChipType.CT_Background)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Scans every key of chip_data_Editor without stopping early, so if two entries share an
        /// id the last one wins; an unknown id gives CT_None.
        /// </summary>
        public EChipType GetChipType(uint id)
        {
            EChipType res = EChipType.CT_None;
            foreach (PBChip b in SingletonBase<EditorChipResourceMgr>.GetInstance().chip_data_Editor.Keys)
            {
                if(id == b.chip_id)
                {
                    res = b.chip_type;
                }
            }
            return res;
        }
    }
}
