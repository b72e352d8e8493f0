/*
 * Keeps the editor's grid of scene objects in step with the level being edited. It subscribes to
 * events from the EditorLevelDataMgr singleton and, for each one, creates, rescales, relabels or
 * destroys the objects under the affected cell. A background chip creates the cell object itself,
 * which is kept in levelcells by grid position. Every other chip is parented under an existing
 * cell object and tracked in that cell's grid_chips by chip id. Portal arrows and conveyor-belt
 * arrows are kept in side dictionaries keyed by their start cell, so placing again reuses and
 * reorients the same arrow. Most adds and removals also push a chip-id event through
 * ClientEventManager, with a final flag of true on add and false on remove.
 */
using SelbeRix.Config;
using SelbeRix.Tools;
using UnityEngine;
using System;
using System.Collections.Generic;
using SelbeRix.Common.ClientEvents;

namespace SelbeRix.Match3.Editor
{
    public class EditorGridChipPanel : MonoBehaviour
    {
        public const string DEFAULT_PREFAB_PATH = "";
        /// <summary>
        /// Supplies the local position of each background cell object through ChipPosition.
        /// </summary>
        public EditorGridPanel Grid;
        [NonSerialized]
        public Vector3 PositionOffset;

        /// <summary>
        /// Portal arrow per portal entry cell; a new exit for the same entry reuses and reorients
        /// this arrow instead of creating another.
        /// </summary>
        Dictionary<EditorGridCell, GameInstance> protal_arrows = new Dictionary<EditorGridCell, GameInstance>();
        /// <summary>
        /// Conveyor-belt direction arrow per link start cell, reused the same way as the portal
        /// arrows.
        /// </summary>
        Dictionary<EditorGridCell, GameInstance> belt_link =new Dictionary<EditorGridCell, GameInstance>();
        /// <summary>
        /// Cell objects by grid position. Only background chips add entries, and every other
        /// handler looks its cell up here first.
        /// </summary>
        Dictionary<Pos, EditorGridCell> levelcells = new Dictionary<Pos, EditorGridCell>();
        /// <summary>
        /// Portal entry cell to exit cell, so replacing a portal can find the old exit and clear
        /// its Out marker.
        /// </summary>
        Dictionary<EditorGridCell, EditorGridCell> placed_protal = new Dictionary<EditorGridCell, EditorGridCell>();
        /// <summary>
        /// Cached in Start and read by GetWorldPosition together with _gridSize.
        /// </summary>
        RectTransform _rectTransform;
        float _gridSize;

        public Dictionary<Pos, EditorGridCell> ECells
        {
            get { return levelcells; }
        }
        /// <summary>
        /// Each subscription made here has a matching removal in OnDestroy; keep the two lists in
        /// step when adding a handler.
        /// </summary>
        void Start()
        {
            // The client-event route and the manager's OnGravityChaneged both end in
            // ChanegeGravity, so gravity changes from either source are handled the same way.
            ClientEventManager.instance.RegisterEvent((int)LitchiEventIdClient.Gravity_Set, SetGravitySide);
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnPlaceChip += AddChipObject;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnRemoveChip += RemoveChipObject;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnShowGravity += ShowGravity;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnGravityChaneged += ChanegeGravity;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnPortalSet += OnPortalSeted;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnPortalRemove += OnProtalRemoved;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnResetLevel += OnResetLevel;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnPlaceWall += OnPlaceWall;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnRemoveWall += OnRemoveWall;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnDeleteBrithPointGroup +=OnDeleteBrithPointGroup;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnDeleteRandomChipGroup += OnDeleteRandomChipGroup;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnConveyorBeltSort += UpdateConveyourBelt;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnLinkPlaced += PlaceLink;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnLinkRemoved += RemoveLink;
            _rectTransform = GetComponent<RectTransform>();
            _gridSize = EditorUIConfig.Inst.GridSize;
        }
        /// <summary>
        /// Unsubscribing drops the singleton manager's delegates to this component, so events
        /// raised after the panel is destroyed no longer reach it.
        /// </summary>
        void OnDestroy()
        {
            ClientEventManager.instance.UnRegisterEvent((int)LitchiEventIdClient.Gravity_Set, SetGravitySide, true);
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnPlaceChip -= AddChipObject;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnRemoveChip -= RemoveChipObject;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnShowGravity -= ShowGravity;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnGravityChaneged -= ChanegeGravity;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnPortalSet -= OnPortalSeted;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnPortalRemove -= OnProtalRemoved;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnResetLevel -= OnResetLevel;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnPlaceWall -= OnPlaceWall;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnRemoveWall -= OnRemoveWall;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnDeleteBrithPointGroup -= OnDeleteBrithPointGroup;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnDeleteRandomChipGroup -= OnDeleteRandomChipGroup;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnConveyorBeltSort -= UpdateConveyourBelt;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnLinkPlaced -= PlaceLink;
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnLinkRemoved -= RemoveLink;
        }

        /// <summary>
        /// Takes the centre of cell (x, y) in screen units, e.g. x = 2 with a grid size of 100
        /// gives 250. It maps that point into the panel's rectangle through the configured camera
        /// and then into world space. It returns Vector2.zero when the screen point cannot be
        /// mapped onto the rectangle's plane.
        /// </summary>
        Vector2 GetWorldPosition(int x, int y)
        {
            float worldX = (x + .5f) * _gridSize;
            float worldY = (y + .5f) * _gridSize;

            Vector2 screenWorldPosition;

            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, new Vector2(worldX, worldY), EditorUIConfig.Inst.Camera, out screenWorldPosition))
            {
                return _rectTransform.TransformPoint(screenWorldPosition);
            }
            return Vector2.zero;
        }

        public void SetGravitySide(ClientEvent eve)
        {
            // The event carries x, y and the side at parameter indices 0, 1 and 2.
            int x = eve.GetParameter<int>(0);
            int y = eve.GetParameter<int>(1);
            ESide side = eve.GetParameter<ESide>(2);
            ChanegeGravity(x, y, side);
        }
        /// <summary>
        /// Builds or refreshes the scene object for one chip at (x, y). A background creates the
        /// cell object. Any other chip is attached under the existing cell, which must already
        /// exist. p_level picks the grade sprite unless last_sprite asks for the final one, and
        /// p_index is passed to group-indexed chips.
        /// </summary>
        void AddChipObject(int x, int y, PBChip chip,int p_level, int p_index,bool last_sprite)
        {
            Pos cell_pos = new Pos(x, y);
            if (levelcells.ContainsKey(cell_pos))
            {
                // Placing a chip id that the cell already holds first destroys the old object and
                // removes it from grid_chips, so the code below builds a fresh one instead of
                // leaving a duplicate.
                if (levelcells[cell_pos].grid_chips.ContainsKey(chip.chip_id))
                {
                    levelcells[cell_pos].grid_chips[chip.chip_id].SetLevel(p_level,last_sprite);
                    GameObject.Destroy(levelcells[cell_pos].grid_chips[chip.chip_id].gameObject);
                    levelcells[cell_pos].grid_chips.Remove(chip.chip_id);
                    // Mailbox chips never push the chip-id event, here or in the other add and
                    // remove paths.
                    if (chip.chip_type != EChipType.CT_Mailbox)
                    {
                        SelbeRix.Common.MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent4ChipId(chip.chip_id, true, 0f, chip.chip_id, false);
                    }
                }
                // A background placed on a position that already has a cell stops here, so the
                // existing cell object and all its child chips are kept.
                if (chip.chip_type==EChipType.CT_Background)
                {
                    return;
                }
            }

            // With last_sprite the final grade resource is used, e.g. three resources give index
            // 2; otherwise the level itself is the resource index.
            int graderes;
            if(last_sprite)
            {
                graderes = chip.grade_resource.Count - 1;
            }else
            {
                graderes = p_level;
            }
            //创建格子中的物件
            GameObject newCell = null;
            newCell = SingletonBase<EditorChipResourceMgr>.GetInstance().GetGameObject(chip, graderes);
            newCell.SetActive(true);
            newCell.transform.localScale = Vector2.one;

            //创建背景
            if (chip.chip_type == EChipType.CT_Background)
            {
                // Backgrounds hang directly under the panel, scaled to grid size times ChipScale
                // and placed at Grid.ChipPosition. They are named "x,y", e.g. "3,5".
                newCell.transform.SetParent(_rectTransform);
                // The sorting order comes per chip id from the resource manager, so backgrounds
                // layer consistently.
                newCell.GetComponent<SpriteRenderer>().sortingOrder = SingletonBase<EditorChipResourceMgr>.GetInstance().GetOrderLayer(chip.chip_id);
                Vector2 cellscale = Grid.ContentRTF.localScale;
                Vector2 cell_size = new Vector2(EditorUIConfig.Inst.GridSize, EditorUIConfig.Inst.GridSize);
                newCell.transform.localScale = cell_size*EditorUIConfig.Inst.ChipScale;
                Vector3 pos = Grid.ChipPosition(x, y);
                newCell.name = string.Format("{0},{1}", x, y);
                newCell.transform.localPosition = pos;
                 
                var ecell = newCell.GetComponent<EditorGridCell>();
                if(ecell == null)
                {
                    ecell = newCell.AddComponent<EditorGridCell>();
                }
                // An existing cell already returned above, so reaching here means a new position:
                // the cell is registered and the add event pushed once.
                if (!levelcells.ContainsKey(cell_pos))
                {
                    SelbeRix.Common.MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent4ChipId(chip.chip_id, true, 0f, chip.chip_id, true);
                    levelcells.Add(cell_pos, ecell);
                }
            }
            else
            {
                //增加物件
                if (levelcells[cell_pos].grid_chips.ContainsKey(chip.chip_id))
                {
                    return;
                }
                // The indexer throws KeyNotFoundException when no background has created a cell at
                // this position, so other chips need a background placed first.
                newCell.transform.SetParent(levelcells[cell_pos].transform);
                newCell.transform.localScale = Vector3.one;
                newCell.transform.localPosition = Vector3.zero;
                // Scaling runs before the new chip is added to grid_chips, so the checks look only
                // at chips already in the cell.
                ADDSetChipScale(levelcells[cell_pos].grid_chips, chip, newCell);
                EditorGridChip b = newCell.GetComponent<EditorGridChip>();
                if (b == null)
                {
                    b = newCell.AddComponent<EditorGridChip>();
                }
  
                b.chip = chip;
                // Birth-point and init-group chips get their group index. Case2x2 and RedCarpet
                // get their level without the last sprite, and Mailbox passes last_sprite through.
                // Other chips with more than one grade resource and a non-negative level get their
                // level, and Henhouse also gets its index. Single-resource chips get neither.
                if (chip.chip_type == EChipType.CT_BirthPointLoop ||chip.chip_type==EChipType.CT_BirthPointWeight)
                {
                    b.SetIndex(p_index);
                }else if(chip.chip_type==EChipType.CT_InitRandom||chip.chip_type==EChipType.CT_InitGroup)
                {
                    b.SetIndex(p_index);
                }else if(chip.chip_type==EChipType.CT_Case2x2)
                {
                    b.SetLevel(p_level, false);
                } else if (chip.chip_type == EChipType.CT_Mailbox)
                {
                    b.SetLevel(p_level, last_sprite);
                } else if (chip.chip_type == EChipType.CT_RedCarpet)
                {
                    b.SetLevel(p_level, false);
                } else if (chip.grade_resource.Count>1 && p_level>=0)
                {
                    b.SetLevel(p_level, false);
                    if(chip.chip_type==EChipType.CT_Henhouse)
                    {
                        b.SetIndex(p_index);
                    }
                }
                // Birth points are oriented from the cell's current gravity; ChanegeGravity
                // repeats this when gravity changes later.
                if (chip.chip_type == EChipType.CT_BirthPoint|| chip.chip_type == EChipType.CT_BirthPointLoop || chip.chip_type == EChipType.CT_BirthPointWeight)
                {
                    EditorGridCell editor_cell = null;
                    if (levelcells.TryGetValue(cell_pos, out editor_cell))
                    {
                        editor_cell.SetBirthPointGravity(newCell);
                    }
                }
                if (chip.chip_type != EChipType.CT_Mailbox)
                {
                    SelbeRix.Common.MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent4ChipId(chip.chip_id, true, 0f, chip.chip_id, true);
                }

                b.chip = chip;
                // Keyed by chip id, so a cell holds at most one object per chip id.
                levelcells[cell_pos].grid_chips.Add(chip.chip_id, b);//存放物品
               
            }
        }
        /// <summary>
        /// Color, bonus and init chips are shown at 0.7 when the cell already holds a block and at
        /// 0.9 otherwise. Placing a block instead shrinks the cell's existing color-type chip to
        /// 0.7. RemoveSetChipScale reverses the block case.
        /// </summary>
        private void ADDSetChipScale(Dictionary<uint, EditorGridChip> p_grid_chips,PBChip p_chip,GameObject p_obj)
        {
            if (p_chip.chip_type == EChipType.CT_Color || p_chip.chip_type == EChipType.CT_Bonus || p_chip.chip_type == EChipType.CT_InitGroup || p_chip.chip_type == EChipType.CT_InitRandom)
            {
                if (HaveBox(p_grid_chips))
                {
                    p_obj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                }
                else
                {
                    p_obj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                }
            }
            else if (p_chip.chip_type == EChipType.CT_Block)
            {
                GameObject gameobj = GetChipObj(p_grid_chips);
                if (gameobj != null)
                {
                    gameobj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                }
            }
        }
        /// <summary>
        /// Called after a removed chip has left grid_chips; if it was a block, the remaining
        /// color-type chip goes back to 0.9.
        /// </summary>
        private void RemoveSetChipScale(Dictionary<uint, EditorGridChip> p_grid_chips, PBChip p_chip)
        {
            if (p_chip.chip_type == EChipType.CT_Block)
            {
                GameObject gameobj = GetChipObj(p_grid_chips);
                if (gameobj != null)
                {
                    gameobj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                }
            }

        }
        /// <summary>
        /// Returns the object of the first color, bonus or init chip the dictionary enumeration
        /// yields, or null if there is none. Ids the resource manager cannot resolve are skipped.
        /// </summary>
        private GameObject GetChipObj(Dictionary<uint, EditorGridChip> p_grid_chips)
        {
            PBChip p_chip =null;
            foreach (var key in p_grid_chips.Keys)
            {
                p_chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(key);
                if(p_chip!=null)
                {
                    if (p_chip.chip_type == EChipType.CT_Color || p_chip.chip_type == EChipType.CT_Bonus || p_chip.chip_type == EChipType.CT_InitGroup || p_chip.chip_type == EChipType.CT_InitRandom)
                    {
                        EditorGridChip p_value = null;
                        p_grid_chips.TryGetValue(p_chip.chip_id, out p_value);
                        return p_value.gameObject;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// True as soon as any chip id in the cell resolves to a CT_Block chip; ids that resolve to
        /// null are skipped.
        /// </summary>
        private bool HaveBox(Dictionary<uint,EditorGridChip> p_grid_chips)
        {
            PBChip p_chip = null;
            foreach (var key in p_grid_chips.Keys)
            {
                p_chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(key);
                if (p_chip!=null && p_chip.chip_type == EChipType.CT_Block)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Backgrounds remove the whole cell. Color and bonus chips are matched by type, not id, so
        /// the cell's chip of that type is removed whatever id was passed. All other chips are
        /// matched by exact id. Positions without a cell are ignored.
        /// </summary>
        void RemoveChipObject(int x, int y, PBChip chip)
        {
            Pos cell_pos = new Pos(x, y);
            EditorGridCell editor_Cell = null; ;
            if (levelcells.TryGetValue(cell_pos, out editor_Cell))
            {
                //清理背景
                if (chip.chip_type == EChipType.CT_Background)
                {
                    // DestroyImmediate removes the cell object and every chip object under it at
                    // once, and its position is dropped from levelcells.
                    GameObject.DestroyImmediate(editor_Cell.gameObject);
                    levelcells.Remove(cell_pos);
                    SelbeRix.Common.MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent4ChipId(chip.chip_id, true, 0f, chip.chip_id, false);
                    return;
                }
                else
                {
                    if (chip.chip_type == EChipType.CT_Bonus||chip.chip_type==EChipType.CT_Color)
                    {
                        EditorGridChip editor_chip=null;
                        PBChip p_chip = null;
                        foreach (var key in editor_Cell.grid_chips.Keys)
                        {
                            p_chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(key);
                            if(p_chip.chip_type==chip.chip_type)
                            {
                                editor_Cell.grid_chips.TryGetValue(p_chip.chip_id, out editor_chip);
                                // Stopping at the first match also ends the enumeration before
                                // grid_chips is changed, which a Dictionary does not allow during
                                // foreach.
                                break;
                            }
                        }
                        // No chip of this type in the cell, so there is nothing to remove or
                        // report.
                        if(editor_chip==null)
                        {
                            return;
                        }
                        editor_Cell.grid_chips.Remove(editor_chip.chip.chip_id);
                        SelbeRix.Common.MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent4ChipId(editor_chip.chip.chip_id, true, 0f, editor_chip.chip.chip_id, false);
                        GameObject.DestroyImmediate(editor_chip.gameObject);
                    }
                    else
                    {
                        EditorGridChip editor_chip;
                        if (!editor_Cell.grid_chips.TryGetValue(chip.chip_id, out editor_chip))
                        {
                            return;
                        }
                        GameObject.DestroyImmediate(editor_chip.gameObject);
                        editor_Cell.grid_chips.Remove(chip.chip_id);
                        if (chip.chip_type != EChipType.CT_Mailbox)
                        {
                            SelbeRix.Common.MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent4ChipId(chip.chip_id, true, 0f, chip.chip_id, false);
                        }
                        // Runs after the removal so the rescale sees the cell without the removed
                        // block.
                        RemoveSetChipScale(editor_Cell.grid_chips,chip);
                    }
                 
                }
            }
        }

        /// <summary>
        /// Passes the flag to SetActive on every registered cell.
        /// </summary>
        void ShowGravity(bool show)
        {
            foreach ( var pos in levelcells)
            {
                pos.Value.SetActive(show);
            }
        }
        /// <summary>
        /// Walks the belt's cells in list order and stops at the first cell that is unregistered or
        /// has no chip components, leaving the later cells unchanged. For each cell it takes the
        /// group index stored on the layer matching the chip id; the last match wins, and with no
        /// match it stays 1. A conveyor belt at index 0 is marked as the start and one at index
        /// Count - 1 as the end. Any other index is a middle piece pointing toward the next cell.
        /// Every matched chip gets the group as its level.
        /// </summary>
        void UpdateConveyourBelt(List<Cell> p_cells, int group,PBChip p_chip)
        {
            for (int i = 0; i < p_cells.Count; i++)
            {
                //给line 组赋值
                Pos cell_pos = new Pos(p_cells[i].cell_pos.x, p_cells[i].cell_pos.y);
                if (!levelcells.ContainsKey(cell_pos))
                {
                    break;
                }
                EditorGridChip[] chip;
                // Collects chip components from the cell object's children rather than from
                // grid_chips.
                chip = levelcells[cell_pos].GetComponentsInChildren<EditorGridChip>();
                if (chip == null || chip.Length < 1)
                {
                    break;
                }
               
                // The side points from this cell toward the next one in the list; the last cell
                // gets Side_None.
                ESide side = GetConveyourBeltDir(p_cells, i);
                int fake_index = 1;
                for (int cell_layer_index = 0;cell_layer_index<p_cells[i].cell_layers.Count;cell_layer_index++)
                {
                    if(p_cells[i].cell_layers[cell_layer_index].chip_id==p_chip.chip_id)
                    {
                        fake_index= p_cells[i].cell_layers[cell_layer_index].group_info.index;
                    }
                }
                if (p_chip.chip_type == EChipType.CT_ConveyorBelt)
                {
                    foreach (var _chip in chip)
                    {
                        if( _chip.chip==p_chip)
                        {
                            if(fake_index==0)
                            {
                                // Example with four cells: index 0 is the start, index 3 the end,
                                // and indices 1 and 2 are middle pieces with a side.
                                _chip.ConveyorBelt(0, ESide.Side_None);
                            }else if(fake_index==p_cells.Count-1)
                            {
                                _chip.ConveyorBelt(-1, ESide.Side_None);
                            }else
                            {
                                _chip.ConveyorBelt(1, side);
                            }
                          
                            _chip.SetLevel(group, false);
                            _chip.SetIndex(fake_index);
                        }
                    }
                }
                else
                {
                    foreach (var _chip in chip)
                    {
                        if (_chip.chip == p_chip)
                        {
                            _chip.SetLevel(group, false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns Side_None for the last cell. A step to smaller x gives Left, larger y gives Top
        /// and smaller y gives Bottom. The y checks run last, so a diagonal step resolves by y, and
        /// a step to larger x with equal y leaves Side_None. Example: (2,3) to (2,4) gives Top.
        /// </summary>
        ESide GetConveyourBeltDir(List<Cell> p_cells, int cur_index)
        {
            Cell start_cell, end_cell;
            ESide p_side = ESide.Side_None;
            if(cur_index+1>p_cells.Count-1)
            {
                return p_side;
            }
            start_cell = p_cells[cur_index];
            end_cell = p_cells[cur_index + 1];
            if ((end_cell.cell_pos.x - start_cell.cell_pos.x) <0)
            {
                p_side=ESide.Side_Left;
            }

            if ((end_cell.cell_pos.y - start_cell.cell_pos.y) > 0)
            {
                p_side=ESide.Side_Top;
            }

            if ((end_cell.cell_pos.y - start_cell.cell_pos.y) < 0)
            {
                p_side=ESide.Side_Bottom;
            }
            return p_side;
        }
        /// <summary>
        /// Both positions must already have cells, since the indexers throw otherwise. The entry's
        /// arrow is reused or fetched from GameInstanceManager at the entry position, rotated
        /// toward the exit and parented to the entry cell. Both cells get their portal markers with
        /// their current gravity side. A replacement moves the mapping off the old exit without a
        /// new add event; a new portal is mapped and pushes an add event for the portal chip.
        /// </summary>
        void OnPortalSeted(PBCellPos startpos, PBCellPos endpos,bool is_replace)
        {
            Pos posa = new Pos(startpos.x, startpos.y);
            Pos posb = new Pos(endpos.x, endpos.y);
            EditorGridCell cell_a = levelcells[posa];
            EditorGridCell cell_b = levelcells[posb];
            GameInstance protal_arrow;
            if (protal_arrows.ContainsKey(cell_a))
            {
                protal_arrow = protal_arrows[cell_a];
            }
            else
            {
                 protal_arrow = SelbeRix.Common.MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance
                   ("portal_arrow", GameInstance.EType.Arrow,cell_a.transform.position);
            }
            Vector3 f_dir = (cell_b.transform.position - cell_a.transform.position).normalized;
            // Rotation from +x to the exit direction, e.g. an exit straight above the entry gives
            // 90 degrees about z.
            Vector3 direction = Quaternion.FromToRotation(Vector2.right, f_dir).eulerAngles;
            float t_distance = Vector3.Distance(cell_a.transform.position, cell_b.transform.position);
            protal_arrow.transform.eulerAngles = direction;
            protal_arrow.transform.SetParent(cell_a.transform);

            // The sprite length is only set once the instance has loaded: it is the captured
            // cell-to-cell distance, with a height of 0.35.
            protal_arrow.AddLoadedCallBack((gameInstance) =>
            {
                //设置初始大小
                gameInstance.GetComponentInChildren<SpriteRenderer>().size = new Vector2(t_distance, 0.35f);
            });
            if(!protal_arrows.ContainsKey(cell_a))
            {
                protal_arrows.Add(cell_a, protal_arrow);
            }
           
            cell_a.SetPortal(EPortalType.In, cell_a.gravity_side);
            cell_b.SetPortal(EPortalType.Out, cell_b.gravity_side);
            if(is_replace)
            {
                // Needs an existing mapping for this entry; the old exit loses its Out marker
                // before the mapping moves to the new exit.
                placed_protal[cell_a].RemovePortal(EPortalType.Out);
                placed_protal[cell_a] = cell_b;
            }else
            {
                PBChip p_chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Portal);
                // Add throws if this entry is already mapped, so a second exit for the same entry
                // has to come through the replace path.
                placed_protal.Add(cell_a, cell_b);
                SelbeRix.Common.MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent4ChipId(p_chip.chip_id, true, 0f, p_chip.chip_id, true);
            }
        }
        /// <summary>
        /// Clears both markers only when the entry is in placed_protal. The entry's arrow is
        /// cleared and dropped if one exists, and the remove event for the portal chip is pushed in
        /// every case.
        /// </summary>
        void OnProtalRemoved(PBCellPos portal_in, PBCellPos portal_out)
        {
            Pos posa = new Pos(portal_in.x, portal_in.y);
            Pos posb = new Pos(portal_out.x, portal_out.y);
            EditorGridCell cell_a = levelcells[posa];
            EditorGridCell cell_b = levelcells[posb];
            if (placed_protal.ContainsKey(cell_a))
            {
                cell_a.RemovePortal(EPortalType.In);
                cell_b.RemovePortal(EPortalType.Out);
                placed_protal.Remove(cell_a);
            }
            PBChip p_chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Portal);
            GameInstance game;
            if (protal_arrows.TryGetValue(cell_a, out game))
            {
                game.Clear();
                protal_arrows.Remove(cell_a);
               
            }
            SelbeRix.Common.MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent4ChipId(p_chip.chip_id, true, 0f, p_chip.chip_id, false);
        }

        /// <summary>
        /// Works like portal placement for belt links, but parenting, local position, rotation and
        /// length are all applied inside the loaded callback. The arrow therefore takes its place
        /// only after it has loaded.
        /// </summary>
        private void PlaceLink(int startX, int startY, int endX, int endY,PBChip chip)
        {
            GameInstance gi_link;
            Pos posa = new Pos(startX, startY);
            Pos posb = new Pos(endX, endY);
            EditorGridCell start_cell = levelcells[posa];
            EditorGridCell end_cell = levelcells[posb];
            if (belt_link.ContainsKey(start_cell))
            {
                gi_link = belt_link[start_cell];
            }
            else
            {
                gi_link = SelbeRix.Common.MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance
                   ("ConveyorBeltDir", GameInstance.EType.Arrow, start_cell.transform.position);
            }
            Vector3 f_dir = (end_cell.transform.position - start_cell.transform.position).normalized;
            Vector3 direction = Quaternion.FromToRotation(Vector2.right, f_dir).eulerAngles;
            float t_distance = Vector3.Distance(start_cell.transform.position, end_cell.transform.position);
            gi_link.AddLoadedCallBack((gameinstace) =>
              {
                  gi_link.GetComponentInChildren<SpriteRenderer>().size = new Vector2(t_distance, 0.35f);
                  gi_link.transform.SetParent(start_cell.transform);
                  gi_link.transform.localPosition = Vector3.zero;
                  gi_link.transform.eulerAngles = direction;
              });
            if (!belt_link.ContainsKey(start_cell))
            {
                belt_link.Add(start_cell, gi_link);
            }
        }
        /// <summary>
        /// Immediately destroys the arrow starting at (x, y); the position must have a cell, since
        /// the indexer throws otherwise.
        /// </summary>
        private void RemoveLink(int x, int y, PBChip chip)
        {
            Pos posa = new Pos(x, y);
            EditorGridCell cell_a = levelcells[posa];
            if (belt_link.ContainsKey(cell_a))
            {
                GameObject.DestroyImmediate(belt_link[cell_a].gameObject);
                belt_link.Remove(cell_a);
            }
        }
        //重设重力
        void ChanegeGravity(int x, int y, ESide side)
        {
            // Positions without a cell are ignored. After the cell's gravity is set, each portal
            // marker on it and each birth-point chip is oriented again from the new side, since
            // both were set from the gravity at placement.
            Pos cell_pos = new Pos(x, y);

            EditorGridCell editor_cell;
            if (levelcells.TryGetValue(cell_pos, out editor_cell))
            {
                editor_cell.SetGravity(side);
                if (editor_cell.portal_obj.Count>0)
                {
                    foreach (var portal in editor_cell.portal_obj.Keys)
                    {
                        editor_cell.SetPortal(portal, side);
                    }
                }
                foreach (var chip in editor_cell.grid_chips.Values)
                {
                    if (chip.chip.chip_type==EChipType.CT_BirthPoint || chip.chip.chip_type == EChipType.CT_BirthPointLoop || chip.chip.chip_type==EChipType.CT_BirthPointWeight)
                    {
                        editor_cell.SetBirthPointGravity(chip.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the deletion of one birth-point group index to every registered cell.
        /// </summary>
        void OnDeleteBrithPointGroup(EChipType brithpoint_Type, int index)
        {
            foreach (var cell in levelcells)
            {
                cell.Value.RemoveBrithPoint(brithpoint_Type, index);
            }
        }
        /// <summary>
        /// Forwards the deletion of one random-chip group index to every registered cell.
        /// </summary>
        void OnDeleteRandomChipGroup(EChipType group_Type, int index)
        {
            foreach (var cell in levelcells)
            {
                cell.Value.RemoveRandomChip(group_Type, index);
            }
        }
        /// <summary>
        /// Wall placement on a position without a cell is ignored; otherwise the cell draws the
        /// wall with its level and counting flag.
        /// </summary>
        void OnPlaceWall(PBChip chip, PBCellPos cell_pos, ECellwallDir wall_dir,int p_level,bool autoCountCollecting)
        {
            Pos pos = new Pos(cell_pos.x, cell_pos.y);
            if (levelcells.ContainsKey(pos))
            {
                EditorGridCell editor_cell = levelcells[pos];
                editor_cell.SetWall(chip, wall_dir,p_level, autoCountCollecting);
            }
           
        }
        /// <summary>
        /// Like OnPlaceWall, a position without a cell is ignored.
        /// </summary>
        void OnRemoveWall(PBChip chip,PBCellPos cell_pos, ECellwallDir p_dir)
        {
            Pos pos = new Pos(cell_pos.x, cell_pos.y);
            if (levelcells.ContainsKey(pos))
            {
                EditorGridCell editor_cell = levelcells[pos];
                editor_cell.RemoveWall(chip, p_dir);
            }
        }

        /// <summary>
        /// Collects the cells into a list, immediately destroys each cell object with its child
        /// chips, then empties levelcells.
        /// </summary>
        void OnResetLevel()
        {
            List<EditorGridCell> editorGrid = new List<EditorGridCell>();
            editorGrid.Clear();
            foreach (var cell in levelcells)
            {
                editorGrid.Add(cell.Value);
            }
            foreach (var cell in editorGrid)
            {
                // Unity objects that were already destroyed compare equal to null, so those cells
                // are skipped rather than destroyed again.
                if (cell != null)
                {
                    GameObject.DestroyImmediate(cell.gameObject);
                }
            }
            levelcells.Clear();
        }
    }

}
