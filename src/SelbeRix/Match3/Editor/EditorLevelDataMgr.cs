/*
 * Holds the level being edited and applies every editor action to its cells: placing and removing
 * chips, multi-cell cases, walls, portals, gravity, path groups such as gnomes, belts and red
 * paths, and copy and paste. Board edits find a Cell with a linear search of level_cells, change
 * its layers or fields, and then raise a matching event so the view can redraw. Loading replays
 * saved chips through LoadPlace, which fills the loaded_* maps that GnomesData, ConveyorBeltData
 * and RedPathData later turn into path groups. Levels are written to and read from local XML
 * files, sent to the server through HttpMessageClient, and checked by a chain of validators before
 * play. Most events are raised without a null check, so view handlers must be attached before
 * editing, and Init or a level load must set the current level first.
 */
using UnityEngine;
using SelbeRix;
using SelbeRix.Config;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SelbeRix.Common.UI;
using SelbeRix.Common.ClientEvents;
using DisplayResolution;
using SelbeRix.Common;
using SelbeRix.Common.Match3;
using ProtoBuf;
using NetManagertoLua;
using SelbeRix.Match3.Display;
using System;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// Singleton reached through SingletonBase GetInstance; the drawing state for paths, gravity
    /// clicks and copy and paste lives on this one instance, so the same instance must serve the
    /// whole editing session.
    /// </summary>
    public class EditorLevelDataMgr : SingletonBase<EditorLevelDataMgr>
    {
        /// <summary>
        /// Level under edit. Most members read m_currentlevel.level_chessboard without a null
        /// check, so Init, CreatNewLevel or LoadFileFromLocal must have set it before any board
        /// method runs.
        /// </summary>
        private LevelData m_currentlevel;
        public LevelData CurrentLevel
        {
            get { return m_currentlevel; }
            set { m_currentlevel = value; }
        }
        /// <summary>
        /// Summary created fresh by Init; setDirty writes its sync_tag, isDirty reads its
        /// modify_time, and SaveLocal stores it in PlayerPrefs.
        /// </summary>
        public PBLevelSummary m_LevelSummary;
        /// <summary>
        /// Image bytes that SyncCurrenLevel copies into the summary sent with each save request.
        /// </summary>
        public byte[] thumbnail;
        private string m_ParentId;
        public ESide DefaultGravityDir = ESide.Side_Bottom;
        /// <summary>
        /// m_x and m_y remember the last cell clicked in per-cell gravity mode so that a second
        /// click on the same cell rotates it; SetGravity writes 9999 into both when the global mode
        /// is used, so the next click never counts as a repeat. GlobleGravity is the side given to
        /// newly clicked cells and the side that OnGravityChaneged reports.
        /// </summary>
        int m_x = 9999, m_y = 9999; private ESide GlobleGravity = ESide.Side_Bottom;
        /// <summary>
        /// Shared result flag: Place and LoadPlace reset it on entry, and PlaceCase overwrites it
        /// with the master cell's PlaceChip result.
        /// </summary>
        private bool placed = false;
        /// <summary>
        /// Collection count for the collapsed chip of the 2x2 case, refreshed by LoadCase,
        /// PlaceCase and RemoveCase from the values LevelData returns; ClearLoadedData puts it back
        /// to 0.
        /// </summary>
        public int m_case2x2_number = 0;
        /// <summary>
        /// Gnome path being drawn: PlaceGnomes creates it on a head click, grows it with adjacent
        /// cells, and sets it to null when a non-adjacent cell abandons it.
        /// </summary>
        private PathGrop m_gnomesgroup;
        private int m_gnomescount;
        /// <summary>
        /// Belt path being drawn by PlaceConveyorBelt; m_beltgcount is the running index written
        /// into group_info.index of each cell added to a path.
        /// </summary>
        private PathGrop m_beltgroup;
        private int m_beltgcount;
        /// <summary>
        /// Red path being drawn by PlaceRedPath, with m_redpathcount as its running cell index;
        /// UpdateRedPath rolls it back if its carpet ends cannot be placed.
        /// </summary>
        private PathGrop m_redpathgroup;
        private int m_redpathcount;
        /// <summary>
        /// Door toggle copied into every Mailbox layer that Place puts down, and passed to
        /// OnPlaceChip as its last argument.
        /// </summary>
        public bool m_havedoor;
        /// <summary>
        /// Level reported to OnPlaceChip by Place. It starts at -1 and is not reset on entry to
        /// Place, so the birth-point, random-chip and collection-entry branches, which leave it
        /// alone, report the value left by the previous placement.
        /// </summary>
        private int m_blockLevel = -1;
        /// <summary>
        /// Finished path groups, one list per path kind, that the update methods renumber; each
        /// loaded_* map holds the cells LoadPlace collected, keyed by the group number that
        /// Cell.LoadPlaceChip returned.
        /// </summary>
        private List<PathGrop> gnomesGroups = new List<PathGrop>();
        private Dictionary<int, PathGrop> loaded_gnomes = new Dictionary<int, PathGrop>();
        private List<PathGrop> beltGroups = new List<PathGrop>();
        private Dictionary<int, PathGrop> loaded_belt = new Dictionary<int, PathGrop>();
        private List<PathGrop> redpathGroups = new List<PathGrop>();
        private Dictionary<int, PathGrop> loaded_redpath = new Dictionary<int, PathGrop>();
        /// <summary>
        /// Raised after a chip lands on a cell; level is the layer level or path group, index the
        /// birth-point or random-chip index, and last_sprite receives the door flag.
        /// </summary>
        public delegate void PlaceChipDelegate(int x, int y, PBChip addchip, int level, int index, bool last_sprite = false);
        public event PlaceChipDelegate OnPlaceChip;
        public delegate void RemoveChipDelegate(int x, int y, PBChip addchip);
        public event RemoveChipDelegate OnRemoveChip;
        public delegate void ShowGravityDelegate(bool show);
        public event ShowGravityDelegate OnShowGravity;
        public delegate void ChanegeGravityDelegate(int x, int y, ESide side);
        public event ChanegeGravityDelegate OnGravityChaneged;
        /// <summary>
        /// is_replace is always passed as false by SetPortal in this class.
        /// </summary>
        public delegate void SetPortalDelegate(PBCellPos startpos, PBCellPos endpos, bool is_replace);
        public event SetPortalDelegate OnPortalSet;
        public delegate void RemovePortalDelegate(PBCellPos portal_in, PBCellPos portal_out);
        public event RemovePortalDelegate OnPortalRemove;
        public delegate void ResetLevelDelegate();
        public event ResetLevelDelegate OnResetLevel;
        /// <summary>
        /// autoCountCollecting receives IsAutoTarget for the wall chip when the editor places a
        /// wall, and false when LoadWall replays a saved one.
        /// </summary>
        public delegate void PlaceWallDelegate(PBChip chip, PBCellPos cell_pos, ECellwallDir wall_dir, int p_level, bool autoCountCollecting);
        public event PlaceWallDelegate OnPlaceWall;
        public delegate void RemoveWallDelegate(PBChip chip, PBCellPos cell_pos, ECellwallDir p_dir);
        public event RemoveWallDelegate OnRemoveWall;
        public delegate void ReflectTargetDelegate();
        public event ReflectTargetDelegate OnReflectionTarget;
        /// <summary>
        /// Raised after OnRemoveBrithPoint has removed and renumbered the birth points of a deleted
        /// pattern index.
        /// </summary>
        public delegate void DeleteBrithPointGroup(EChipType brithpoint_Type, int index);
        public event DeleteBrithPointGroup OnDeleteBrithPointGroup;
        public delegate void DeleteRandomChipGroup(EChipType group_Type, int index);
        public event DeleteRandomChipGroup OnDeleteRandomChipGroup;
        /// <summary>
        /// Raised before OnPlaceChip whenever Place or LoadPlace puts a birth point on a cell.
        /// </summary>
        public delegate void PlaceBrithPattern(Cell cell);
        public event PlaceBrithPattern OnBrithPointPlace;
        public delegate void RemoveBrithPoint(Cell cell);
        public event RemoveBrithPoint BrithPointRemove;

        /// <summary>
        /// Raised once per group after sorting; gnome, belt and red path groups all report through
        /// this one event with their cells in sorted order.
        /// </summary>
        public delegate void UpDateConveyorBelt(List<Cell> p_cells, int index, PBChip chip);
        public event UpDateConveyorBelt OnConveyorBeltSort;
        /// <summary>
        /// Carries the start and end cells of a belt link created by PlaceLink.
        /// </summary>
        public delegate void PlacedLink(int startX, int startY, int endX, int endY, PBChip chip);
        public event PlacedLink OnLinkPlaced;
        /// <summary>
        /// Carries the start cell of the link that RemoveLink cleared.
        /// </summary>
        public delegate void RemovedLink(int x, int y, PBChip chip);
        public event RemovedLink OnLinkRemoved;
        /// <summary>
        /// 初始化，这个方法会在场景对象初始化之前执行，所以需要其他内容对本类进行引用。
        /// </summary>
        public void Init()
        {
            // A new summary on every call drops any sync state held by the previous one.
            m_LevelSummary = new PBLevelSummary();
            // An existing level is kept, so calling Init again does not discard the board being
            // edited.
            if (m_currentlevel == null)
            {
                m_currentlevel = new LevelData();
                MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Editor_RefushData, true);
            }
            // Place pushes E_Editor_DealNewCell after creating a cell; this handler copies walls
            // from neighbours onto that new cell.
            MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(GameEventID.E_Editor_DealNewCell, DealWallForNewCell);
            // The brush managers raise these when a pattern or random-chip group is deleted, so
            // the cells can shift their stored indexes down.
            SingletonBase<EditorBrithPointMgr>.GetInstance().OnDeletePointWeight += OnRemoveBrithPoint;
            SingletonBase<EditorRandomChipManager>.GetInstance().OnDeleteRandomChip += OnRemoveRandomChip;
            SingletonBase<EditorLevelManager>.GetInstance().OnLevelDataPathChanged += OnLevelDataPathChanged;
        }

        /// <summary>
        /// Detaches the new-cell handler and the birth-point and random-chip delete handlers that
        /// Init attached; calling Init twice without it would run those handlers twice per event.
        /// </summary>
        public void Clear()
        {
            MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent(GameEventID.E_Editor_DealNewCell, DealWallForNewCell);
            SingletonBase<EditorBrithPointMgr>.GetInstance().OnDeletePointWeight -= OnRemoveBrithPoint;
            SingletonBase<EditorRandomChipManager>.GetInstance().OnDeleteRandomChip -= OnRemoveRandomChip;
        }

        /// <summary>
        /// Empties the maps that LoadPlace fills, so a following load does not merge its path cells
        /// into the groups of an earlier level.
        /// </summary>
        public void ClearLoadedData()
        {
            m_case2x2_number = 0;
            loaded_belt.Clear();
            loaded_gnomes.Clear();
            loaded_redpath.Clear();
        }
        /// <summary>
        /// check this location is can placed a chip.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="chip"></param>
        /// <returns></returns>
        public bool Place(int x, int y, PBChip chip, bool p_check = false, int p_level = -1, bool isdrag = false)
        {
            // placedLevel receives the layer level from Cell.PlaceChip; BrithPointindex is the
            // index passed to OnPlaceChip.
            int placedLevel = 0;
            int BrithPointindex = 0;
            // placed is a field shared with other methods, so it has to start false on every call.
            placed = false;
            //x,y pos,chip type,level
            if (m_currentlevel == null)
            {
                return false;
            }
            var cell = GetBoardCell(x, y);
            if (cell == null)
            {
                //当此cell不存在时，如果是background当新建cell
                if (chip.chip_type == EChipType.CT_Background)
                {
                    cell = new Cell();
                    cell.cell_pos = new PBCellPos();
                    cell.cell_pos.x = x;
                    cell.cell_pos.y = y;

                    // PlaceChip chooses the level; a p_level above 0 then overrides it through
                    // SetLevel, which is how a pasted block grade survives.
                    placed = cell.PlaceChip(chip, out placedLevel);
                    if (p_level > 0)
                    {
                        cell.SetLevel(chip, p_level);
                        placedLevel = p_level;
                    }
                    // The cell must be on the board before the new-cell event is handled, because
                    // the PlaceWall calls that DealWallForNewCell makes look the new cell up by
                    // position.
                    m_currentlevel.level_chessboard.level_cells.Add(cell);

                    // DealWallForNewCell reads the cell back as parameter 0 of this event.
                    MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Editor_DealNewCell, false, 0.5f, cell);
                }
            }
            else
            {
                // A check call answers from JustCheckLayer without changing the cell or raising
                // events.
                if (p_check)
                {
                    return cell.JustCheckLayer(chip);
                }
                // CheckLayers decides whether the chip fits; if it does not, placed stays false
                // and nothing is reported.
                if (cell.CheckLayers(chip))
                {
                    //放置图层
                    //部分图层不是cell.cell_layers里面包含元素
                    if (chip.chip_type == EChipType.CT_BirthPoint || chip.chip_type == EChipType.CT_BirthPointWeight || chip.chip_type == EChipType.CT_BirthPointLoop)
                    {
                        PBBirthPattern birthpoint = new PBBirthPattern();
                        // A p_level of 0 or more becomes the pattern id, so pasting a cell whose
                        // pattern_id is 2 stores 2; a normal click passes -1 and stores the
                        // brush's selected index.
                        birthpoint.pattern_id = (uint)(p_level >= 0 ? p_level : SingletonBase<EditorBrithPointMgr>.GetInstance()._select_index);
                        birthpoint.pattern_type = chip.chip_type;
                        cell.birth_point = birthpoint;
                        placed = true;

                        // The index is forwarded to OnPlaceChip. A p_level of 0 or more, as from a
                        // paste, wins over the current selection.
                        if (p_level >= 0)
                        {
                            BrithPointindex = p_level;
                        }
                        else
                        {
                            BrithPointindex = SingletonBase<EditorBrithPointMgr>.GetInstance()._select_index;
                        }

                    }
                    else if (chip.chip_type == EChipType.CT_InitRandom || chip.chip_type == EChipType.CT_InitGroup)
                    {
                        // Random and group init chips get a new layer tagged with the random-chip
                        // brush's selected index; p_level above 0 changes only the index sent to
                        // OnPlaceChip, not the stored id.
                        PBCellLayer layrt = new PBCellLayer();
                        layrt.chip_id = chip.chip_id;
                        layrt.birth_pattern_id = (uint)SingletonBase<EditorRandomChipManager>.GetInstance()._select_index;
                        cell.cell_layers.Add(layrt);
                        placed = true;
                        if (p_level > 0)
                        {
                            BrithPointindex = p_level;
                        }
                        else
                        {
                            BrithPointindex = SingletonBase<EditorRandomChipManager>.GetInstance()._select_index;
                        }
                    }
                    else if (chip.chip_type == EChipType.CT_CollectionEntry)
                    {
                        // A collection entry is only a flag on the cell, so placing it twice
                        // leaves the cell unchanged.
                        cell.collection_point = true;
                        placed = true;
                    }
                    else if (chip.chip_type == EChipType.CT_RedCarpet)
                    {

                        // After PlaceChip, the first layer with this chip id gets p_level as its
                        // path group, and m_blockLevel takes the same value, so OnPlaceChip
                        // reports the group number as the level.
                        cell.PlaceChip(chip, out placedLevel);
                        foreach (var item in cell.cell_layers)
                        {
                            if (item.chip_id == chip.chip_id)
                            {
                                if (item.group_info == null)
                                {
                                    item.group_info = new PBGroupInfo();
                                }
                                item.group_info.group = p_level;
                                m_blockLevel = p_level;
                                placed = true;
                                break;
                            }
                        }
                    }
                    else if (chip.chip_type == EChipType.CT_Mailbox)
                    {
                        // Every layer carrying the mailbox chip id takes the current door flag.
                        placed = cell.PlaceChip(chip, out placedLevel);
                        m_blockLevel = placedLevel;
                        // 需要遍历找到需要设置的数据
                        foreach (var item in cell.cell_layers)
                        {
                            if (item.chip_id == chip.chip_id)
                            {
                                item.havedoor = m_havedoor;
                            }
                        }
                        // 屎一样的设置（变色地块需要额外单独设置）
                        if (chip.collapsed_chip_id > 0 && placedLevel == 0)
                        {
                            CurrentLevel.AddCollection(chip.collapsed_chip_id, 1);
                        }
                        placed = true;
                    }
                    else
                    {
                        // A normal click lets PlaceChip choose the level and remembers it in
                        // m_blockLevel; a drag places the chip and then forces that remembered
                        // level. Example: a click that lands at level 2 sets m_blockLevel to 2,
                        // and each cell dragged over afterwards is set to level 2.
                        if (!isdrag)
                        {
                            placed = cell.PlaceChip(chip, out placedLevel);
                            m_blockLevel = placedLevel;
                        }
                        // A p_level above 0 overrides the remembered level for this call and for
                        // later drags.
                        if (p_level > 0)
                        {
                            m_blockLevel = p_level;
                        }
                        if (isdrag)
                        {
                            placed = cell.PlaceChip(chip, out placedLevel);
                            cell.SetLevel(chip, m_blockLevel);
                        }
                        //设置添加数据
                        if (chip.chip_type == EChipType.CT_Henhouse)
                        {
                            // A henhouse reports the birth-point brush's selected index to the
                            // view.
                            BrithPointindex = SingletonBase<EditorBrithPointMgr>.GetInstance()._select_index;
                        }
                    }
                }
            }

            //通知界面
            if (placed && !p_check)
            {
                if (chip.chip_type == EChipType.CT_BirthPoint || chip.chip_type == EChipType.CT_BirthPointWeight || chip.chip_type == EChipType.CT_BirthPointLoop)
                {
                    OnBrithPointPlace(cell);
                }
                OnPlaceChip(x, y, chip,  m_blockLevel, BrithPointindex, m_havedoor);
            }

            return placed;
        }

        private void DealWallForNewCell(ClientEvent p_eve)
        {
            Cell new_cell = p_eve.GetParameter<Cell>(0);
            // The cell at y+1 is checked for a wall on its bottom side and the cell at x+1 for a
            // wall on its left side; these are the sides PlaceWall keeps on a neighbour when the
            // position next to it had no cell.
            Cell bottom_cell = GetBoardCell(new_cell.cell_pos.x, new_cell.cell_pos.y + 1);
            Cell right_cell = GetBoardCell(new_cell.cell_pos.x + 1, new_cell.cell_pos.y);
            if (bottom_cell != null)
            {
                SetWallForNewCell(new_cell, bottom_cell, ECellwallDir.bottom, ECellwallDir.top);
            }
            if (right_cell != null)
            {
                SetWallForNewCell(new_cell, right_cell, ECellwallDir.left, ECellwallDir.right);
            }
        }

        /// <summary>
        /// For each wall layer of the neighbour with the facing side set, places a wall on the new
        /// cell's matching side. Grade -1 marks a side with no wall, since PlaceWall starts every
        /// side at -1. PlaceWall on the new cell's top or right side first clears the neighbour's
        /// facing side, so the wall moves onto the new cell instead of being stored twice.
        /// </summary>
        private void SetWallForNewCell(Cell p_cell, Cell p_other_cell, ECellwallDir p_other_dir, ECellwallDir p_dir)
        {
            var layers = p_other_cell.cell_layers;
            if (layers != null)
            {
                var wall_chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Wall);
                foreach (var layer in layers)
                {
                    if (layer.chip_id == wall_chip.chip_id)
                    {
                        if (layer.sides != null && layer.sides.Count > 0 && layer.sides[(int)p_other_dir].grade != -1)
                        {
                            PlaceWall(wall_chip, p_cell.cell_pos.x, p_cell.cell_pos.y, (int)p_dir);
                        }
                    }
                }
            }
        }
        // 加载关卡做数据初始化，不做业务处理
        public bool LoadPlace(int x, int y, PBChip chip, Cell p_cell)
        {
            int placedLevel = 0;
            int BrithPointindex = 0;
            placed = false;
            // Sent as the last OnPlaceChip argument: true for red path cells, and the stored door
            // flag for mailboxes.
            bool h_have_door = false;
            var cell = GetBoardCell(x, y);
            if (cell == null)
            {
                //当此cell不存在时，如果是background当新建cell
                if (chip.chip_type == EChipType.CT_Background)
                {
                    placed = true;
                }
            }
            else
            {
                if (chip.chip_type == EChipType.CT_BirthPoint || chip.chip_type == EChipType.CT_BirthPointWeight || chip.chip_type == EChipType.CT_BirthPointLoop)
                {
                    placed = true;
                    BrithPointindex = SingletonBase<EditorBrithPointMgr>.GetInstance()._select_index;
                    // Unlike Place, the birth-point event is raised here directly, and the index
                    // reported is the brush's selected index.
                    OnBrithPointPlace(cell);
                }
                else if (chip.chip_type == EChipType.CT_InitRandom || chip.chip_type == EChipType.CT_InitGroup)
                {
                    placed = true;
                    BrithPointindex = SingletonBase<EditorRandomChipManager>.GetInstance()._select_index;
                }
                else if (chip.chip_type == EChipType.CT_CollectionEntry)
                {
                    cell.collection_point = true;
                    placed = true;
                }
                else if (chip.chip_type == EChipType.CT_ConveyorBelt)
                {
                    // LoadPlaceChip returns the belt group of the cell; cells are appended per
                    // group in load order, and ConveyorBeltData later builds the belt list from
                    // this map.
                    int group;
                    placed = cell.LoadPlaceChip(chip, out group);
                    if (loaded_belt.ContainsKey(group))
                    {
                        loaded_belt[group].cells.Add(cell);
                    }
                    else
                    {
                        PathGrop newgnome = new PathGrop();
                        newgnome.cells.Add(cell);
                        loaded_belt.Add(group, newgnome);
                    }
                    placed = true;
                }
                else if (chip.chip_type == EChipType.CT_Gnomes)
                {
                    // Gnome cells are grouped the same way, and a new group also records its group
                    // number so the list can be sorted.
                    int group;
                    placed = cell.LoadPlaceChip(chip, out group);
                    if (loaded_gnomes.ContainsKey(group))
                    {
                        loaded_gnomes[group].cells.Add(cell);
                    }
                    else
                    {
                        PathGrop newgnome = new PathGrop();
                        newgnome.cells.Add(cell);
                        newgnome.group = group;
                        loaded_gnomes.Add(group, newgnome);
                    }
                    placed = true;
                }
                else if (chip.chip_type == EChipType.CT_RedCarpetPath)
                {
                    // Red path cells report their group as the level and a true door flag to the
                    // view.
                    int group;
                    placed = cell.LoadPlaceChip(chip, out group);
                    if (loaded_redpath.ContainsKey(group))
                    {
                        loaded_redpath[group].cells.Add(cell);
                    }
                    else
                    {
                        PathGrop newgnome = new PathGrop();
                        newgnome.cells.Add(cell);
                        newgnome.group = group;
                        loaded_redpath.Add(group, newgnome);
                    }
                    placedLevel = group;
                    h_have_door = true;
                    placed = true;
                }
                else if (chip.chip_type == EChipType.CT_Case2x2 || chip.chip_type == EChipType.CT_Case2x1 || chip.chip_type == EChipType.CT_Case1x2)
                {
                    // Case size by type: a 2x1 spans (x, y) and (x+1, y), a 1x2 spans (x, y) and
                    // (x, y+1), a 2x2 spans four cells with (x, y) as master.
                    int wid = 0, hei = 0;
                    switch (chip.chip_type)
                    {
                        case EChipType.CT_Case2x2:
                            {
                                wid = 2;
                                hei = 2;
                                break;
                            }
                        case EChipType.CT_Case2x1:
                            {
                                wid = 2;
                                hei = 1;
                                break;
                            }
                        case EChipType.CT_Case1x2:
                            {
                                wid = 1;
                                hei = 2;
                                break;
                            }
                    }
                    if (wid > 0 && hei > 0)
                    {
                        // IsMutex is asked about the chip's group index against itself; when it
                        // returns false, LoadCase wires the cells and raises OnPlaceChip, so this
                        // method returns early to avoid a second event.
                        bool isMixed = SingletonBase<UtilLayer>.GetInstance().IsMutex(chip.group_index, chip.group_index);
                        if (!isMixed)
                        {
                            LoadCase(x, y, wid, hei, chip);
                            return true;
                        }
                    }
                    placed = true;
                }
                else if (chip.chip_type == EChipType.CT_Mailbox)
                {
                    // The door flag comes from the first layer that carries the mailbox chip id.
                    placed = cell.LoadPlaceChip(chip, out placedLevel);
                    foreach (var item in cell.cell_layers)
                    {
                        if (item.chip_id == chip.chip_id)
                        {
                            h_have_door = item.havedoor;
                            break;
                        }
                    }
                }
                else
                {
                    placed = cell.LoadPlaceChip(chip, out placedLevel);
                }
            }


            //通知界面
            if (placed)
            {
                OnPlaceChip(x, y, chip, placedLevel, BrithPointindex, h_have_door);
            }

            return placed;
        }

        /// <summary>
        /// check this location is can remove a chip.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="chip"></param>
        /// <returns></returns>
        public void Remove(int x, int y, PBChip chip)
        {
            //需要更新界面的位置
            PBCellPos portalpos = new PBCellPos();
            // This position is used only to look up a portal pair that involves the cell.
            portalpos.x = x;
            portalpos.y = y;

            var cell = GetBoardCell(x, y);
            bool removed = false;
            if (cell == null)
            {
                return;
            }
            if (chip.chip_type == EChipType.CT_Background)
            {
                //方块也要移除
                // The cases share one group index, so a 2x2 is told apart by its master's layer.
                PBChip p_case2x2 = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Case2x2);
                if (p_case2x2 != null)
                {
                    // Secondary cells of a case point to their master, and the case layer lives on
                    // the master, so the layer check must look there.
                    Cell p_master = cell.mastercell != null ? cell.mastercell : cell;
                    if (cell.filled_layers_id.Contains((int)p_case2x2.group_index) && p_master.cell_layers.Exists(l => l.chip_id == p_case2x2.chip_id))
                    {
                        RemoveCase(x, y, 2, 2, p_case2x2);
                    }
                }
                // RemoveCase takes the shared group index off every covered cell, so after one
                // case is removed the later checks no longer match.
                PBChip p_case1x2 = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Case1x2);
                if (p_case1x2 != null)
                {
                    if (cell.filled_layers_id.Contains((int)p_case1x2.group_index))
                    {
                        RemoveCase(x, y, 1, 2, p_case1x2);
                    }
                }
                PBChip p_case2x1 = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Case2x1);
                if (p_case2x1 != null)
                {
                    if (cell.filled_layers_id.Contains((int)p_case2x1.group_index))
                    {
                        RemoveCase(x, y, 2, 1, p_case2x1);
                    }
                }
                //移除背景
                //移除传送门
                RemovePortal(portalpos);
                //移除出生点
                if (cell.birth_point != null)
                {
                    PBChip birthpoint = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(cell.birth_point.pattern_type);
                    if (birthpoint != null)
                    {
                        Remove(x, y, birthpoint);
                    }
                }
                // Chips are gathered first and removed afterwards, because each Remove changes
                // cell_layers and would shift the indexes of the loop scanning it.
                var removelayers = new List<PBChip>();
                if (cell.cell_layers != null && cell.cell_layers.Count > 0)
                {
                    for (int i = 0; i < cell.cell_layers.Count; i++)
                    {
                        if (cell.cell_layers[i] != null)
                        {
                            var remchip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(cell.cell_layers[i].chip_id);
                            if (remchip != null)
                            {
                                // A wall layer is cleared side by side; RemoveWall also clears the
                                // facing sides held by the cells at y-1 and x-1.
                                if (remchip.chip_type == EChipType.CT_Wall)
                                {
                                    for (int j = 0; j < 4; j++)
                                    {
                                        RemoveWall(remchip, cell.cell_pos.x, cell.cell_pos.y, j);
                                    }
                                }
                                else
                                {
                                    removelayers.Add(remchip);
                                }
                            }
                        }
                    }
                    for (int i = 0; i < removelayers.Count; i++)
                    {
                        Remove(x, y, removelayers[i]);
                    }
                }
                // removed is true only if the cell was still in the board list.
                removed = m_currentlevel.level_chessboard.level_cells.Remove(cell);
            }
            else if (chip.chip_type == EChipType.CT_Color || chip.chip_type == EChipType.CT_Bonus)
            {
                // Colour and bonus chips are removed as a group through RemoveGroupChip.
                removed = cell.RemoveGroupChip(chip);
            }
            else if (chip.chip_type == EChipType.CT_BirthPoint || chip.chip_type == EChipType.CT_BirthPointLoop || chip.chip_type == EChipType.CT_BirthPointWeight)
            {
                // BrithPointRemove is raised only when the cell actually had a birth point
                // removed.
                removed = cell.RemoveBirthPoint(chip);
                if (removed)
                {
                    BrithPointRemove(cell);
                }
            }
            else if (chip.chip_type == EChipType.CT_InitRandom || chip.chip_type == EChipType.CT_InitGroup)
            {
                removed = cell.RemoveChip(chip);
            }
            else if (chip.chip_type == EChipType.CT_CollectionEntry)
            {
                removed = cell.RemoveCollectionEntry(chip, cell);
            }
            else
            {
                //屎一样的设置（变色地块需要额外单独设置）
                if (chip.chip_type == EChipType.CT_Mailbox && chip.collapsed_chip_id > 0)
                {
                    foreach (var item in cell.cell_layers)
                    {
                        if (item.chip_id == chip.chip_id)
                        {
                            CurrentLevel.RemoveCollection(chip.collapsed_chip_id, 1);
                            break;
                        }
                    }
                }
                removed = cell.RemoveChip(chip);
            }
            //通知界面
            if (removed)
            {
                // The view hears only about removals that succeeded.
                OnRemoveChip(x, y, chip);
            }
        }
        /// <summary>
        /// load 2x2 box
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="chip"></param>
        public void LoadCase(int x, int y, int width, int height, PBChip chip)
        {
            int placedLevel = 0;
            //放置背景(主要是加载数据四个cell盒子也会
            Cell mastercell = null;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    var cell = GetBoardCell(x + i, y + j);
                    cell.filled_layers_id.Add((int)chip.group_index);
                    if (i == 0 && j == 0)
                    {
                        mastercell = cell;
                        // The level already stored on the master is reported as is.
                        placedLevel = cell.GetBlockLayer(chip.chip_id);
                        if (chip.chip_type == EChipType.CT_Case2x2)
                        {
                            // The count is read back rather than added, because a loaded level's
                            // collection goals already include its cases.
                            m_case2x2_number = (int)CurrentLevel.GetCollectionCount(chip.collapsed_chip_id);
                        }
                        OnPlaceChip(x + i, y + j, chip, placedLevel, 0);
                    }
                    else
                    {
                        cell.mastercell = mastercell;
                    }
                }
            }
        }
        /// <summary>
        /// 放置 2 *1
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="chip"></param>
        public void PlaceCase(int x, int y, int width, int height, PBChip chip)
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    var cell = GetBoardCell(x + i, y + j);
                    if (cell == null || !cell.JustCheckLayer(chip))
                    {
                        return;
                    }
                }
            }
            int placedLevel = 0;
            //放置背景(主要是加载数据四个cell盒子也会
            int newplacedLevel = 0;
            Cell mastercell = null;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    var cell = GetBoardCell(x + i, y + j);
                    cell.filled_layers_id.Add((int)chip.group_index);
                    if (i == 0 && j == 0)
                    {
                        mastercell = cell;
                        // The level before placing is read so that the 2x2 collection count can
                        // grow by the difference.
                        placedLevel = cell.GetBlockLayer(chip.chip_id);
                        placed = cell.PlaceChip(chip, out newplacedLevel);
                        if (placed)
                        {
                            if (chip.chip_type == EChipType.CT_Case2x2)
                            {
                                // Example: an existing level of 1 raised to 2 adds 1; a fresh case
                                // reports 0 before and after, and that case is counted as 1.
                                int add = newplacedLevel - placedLevel;
                                if (newplacedLevel == 0 && placedLevel == 0)
                                {
                                    add = 1;
                                }
                                m_case2x2_number = (int)CurrentLevel.AddCollection(chip.collapsed_chip_id, (uint)add);
                            }
                            OnPlaceChip(x + i, y + j, chip, newplacedLevel, 0);
                        }
                    }
                    else
                    {
                        cell.mastercell = mastercell;
                    }
                }
            }
        }
        //移除2 * 1 2 *2图层
        public void RemoveCase(int x, int y, int width, int height, PBChip chip)
        {
            var cell = GetBoardCell(x, y);
            if (!cell.filled_layers_id.Contains((int)chip.group_index))
            {
                return;
            }
            Cell mastercell = cell.mastercell != null ? cell.mastercell : cell;
            PBCellPos masterpos = mastercell.cell_pos;
            if (chip.chip_type == EChipType.CT_Case2x2)
            {
                var collid = chip.collapsed_chip_id;
                foreach (var item in mastercell.cell_layers)
                {
                    if (item.chip_id == chip.chip_id)
                    {
                        // A 2x2 gives back block_grade + 1 collections; a layer at grade 2 removes
                        // 3.
                        m_case2x2_number = (int)CurrentLevel.RemoveCollection(collid, (uint)(item.block_grade + 1));
                    }
                }
            }
            mastercell.RemoveChip(chip);
            OnRemoveChip(masterpos.x, masterpos.y, chip);
            // The loop starts at the master, so the covered area is correct even when (x, y) is a
            // secondary cell.
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    var tempcell = GetBoardCell(masterpos.x + i, masterpos.y + j);
                    tempcell.filled_layers_id.Remove((int)chip.group_index);
                    tempcell.mastercell = null;
                }
            }
        }
        //检测是否苹果收集，返回苹果的数量
        public int CheckAppleCollect()
        {
            foreach (var item in CurrentLevel.level_goal.collections)
            {
                if (item.chip_id == 47)
                {
                    return (int)item.number;
                }
            }
            return 0;
        }
        /// <summary>
        /// After click to set the gravity 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetGravity(int x, int y, bool useGloble, ESide p_side = ESide.Side_None)
        {

            var cell = GetBoardCell(x, y);
            if (cell == null)
            {
                return;
            }
            if (useGloble)
            {
                cell.gravity_side = GlobleGravity;
                m_x = 9999;
                m_y = 9999;
            }
            else
            {
                bool isLastClickCell = false;
                if (m_x == x && m_y == y)
                {
                    isLastClickCell = true;
                }
                else
                {
                    m_x = x;
                    m_y = y;
                }
                if (isLastClickCell)
                {
                    // A side outside the four listed, such as Side_None, stays unchanged.
                    switch (cell.gravity_side)
                    {
                        case ESide.Side_Bottom:
                            cell.gravity_side = ESide.Side_Right;
                            break;
                        case ESide.Side_Right:
                            cell.gravity_side = ESide.Side_Top;
                            break;
                        case ESide.Side_Top:
                            cell.gravity_side = ESide.Side_Left;
                            break;
                        case ESide.Side_Left:
                            cell.gravity_side = ESide.Side_Bottom;
                            break;
                    }
                    GlobleGravity = cell.gravity_side;
                }
                else
                {
                    cell.gravity_side = GlobleGravity;
                }
            }
            // A given p_side replaces the global side after the cell is set, so the event can
            // report a side the cell does not hold; PasteCell sets the cell's side afterwards for
            // that reason.
            if (p_side != ESide.Side_None)
            {
                GlobleGravity = p_side;
            }
            OnGravityChaneged(x, y, GlobleGravity);
        }
        /// <summary>
        /// 设置所有单元格的方块重力方向
        /// </summary>
        public void SetAllGravity()
        {
            foreach (var item in m_currentlevel.level_chessboard.level_cells)
            {
                if (item == null) continue;
                switch (item.gravity_side)
                {
                    case ESide.Side_Bottom:
                        item.gravity_side = ESide.Side_Right;
                        break;
                    case ESide.Side_Right:
                        item.gravity_side = ESide.Side_Top;
                        break;
                    case ESide.Side_Top:
                        item.gravity_side = ESide.Side_Left;
                        break;
                    case ESide.Side_Left:
                        item.gravity_side = ESide.Side_Bottom;
                        break;
                }
                GlobleGravity = item.gravity_side;
                OnGravityChaneged(item.cell_pos.x, item.cell_pos.y, GlobleGravity);
            }

        }
        /// <summary>
        /// 设置所有格子 方块 重力方向 为下(默认)
        /// </summary>
        public void SetGravityDefault()
        {
            foreach (var item in m_currentlevel.level_chessboard.level_cells)
            {
                item.gravity_side = ESide.Side_Bottom;
                GlobleGravity = item.gravity_side;
                OnGravityChaneged(item.cell_pos.x, item.cell_pos.y, GlobleGravity);
            }
        }
        /// <summary>
        /// show the gravity image
        /// </summary>
        /// <param name="show"></param>
        public void ShowGravity(bool show)
        {
            DebugWrapper.GetInstance().Log("123");
            OnShowGravity(show);
        }
        /// <summary>
        /// Links an entry cell to an exit cell. The call does nothing when the positions are the
        /// same, when either cell is missing, when the entry already has a portal, or when the exit
        /// is already some portal's exit. The pair is keyed by the entry cell, which stores the
        /// exit position in teleporter.
        /// </summary>
        public void SetPortal(PBCellPos startpos, PBCellPos endpos)
        {
            var startcell = GetBoardCell(startpos.x, startpos.y);
            var endcell = GetBoardCell(endpos.x, endpos.y);
            if (startpos.x == endpos.x && startpos.y == endpos.y)
            {

                return;
            }
            if (startcell == null || endcell == null)
            {
                return;
            }
            if (m_currentlevel.level_portaldata.ContainsKey(startcell))
            {
                return;
            }
            if (m_currentlevel.level_portaldata.ContainsValue(endcell))
            {
                return;
            }

            m_currentlevel.level_portaldata.Add(startcell, endcell);
            startcell.teleporter = endcell.cell_pos;
            OnPortalSet(startcell.cell_pos, endcell.cell_pos, false);
        }

        /// <summary>
        /// Removes the first portal pair in which the cell is entry or exit: portal-in layers are
        /// stripped from the entry cell and portal-out layers from the exit cell by group index,
        /// then the view is told and the entry's teleporter cleared.
        /// </summary>
        public void RemovePortal(PBCellPos p_pos)
        {
            var select_cell = GetBoardCell(p_pos.x, p_pos.y);
            if (select_cell == null)
            {
                return;
            }
            foreach (var item in m_currentlevel.level_portaldata)
            {
                if (item.Key == select_cell || item.Value == select_cell)
                {
                    Cell temp = GetBoardCell(item.Key.cell_pos.x, item.Key.cell_pos.y);
                    PBChip chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_PortalIn);
                    temp.RemoveLayersByID((int)chip.group_index);
                    temp = GetBoardCell(item.Value.cell_pos.x, item.Value.cell_pos.y);
                    chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_PortalOut);
                    temp.RemoveLayersByID((int)chip.group_index);

                    OnPortalRemove(item.Key.cell_pos, item.Value.cell_pos);
                    item.Key.teleporter = null;
                    m_currentlevel.level_portaldata.Remove(item.Key);
                    // The method returns right after removing the entry, because changing the
                    // dictionary while its foreach continues would throw an
                    // InvalidOperationException.
                    return;
                }
            }
        }

        /// <summary>
        /// ishead starts a new group. Later cells join while tempCount &lt;= 1. tempCount is |dx| +
        /// |dy| from the last cell; for example, last (2,3) and new (3,3) give |−1| + |0| = 1. Any
        /// other step removes the whole group being edited.
        /// </summary>
        public void PlaceGnomes(int x, int y, PBChip chip, bool ishead)
        {
            var cell = GetBoardCell(x, y);
            bool ret = false;
            if (cell == null)
            {
                return;
            }
            // The group object is replaced even when Place fails, so a failed head click ends the
            // previous drawing session.
            if (ishead)
            {
                m_gnomesgroup = new PathGrop();
                ret = Place(x, y, chip);
                if (ret)
                {
                    // The group number set here is provisional; EndPlaceGnomes renumbers every
                    // group by list position.
                    m_gnomesgroup.group = gnomesGroups.Count - 1;
                    m_gnomesgroup.cells.Add(cell);
                    gnomesGroups.Add(m_gnomesgroup);
                    m_beltgcount = 0;
                    // Each placed cell records its position in the path in group_info.index,
                    // starting at 0 for the head.
                    foreach (var item in cell.cell_layers)
                    {
                        if (item.chip_id == chip.chip_id)
                        {
                            item.group_info = new PBGroupInfo();
                            item.group_info.index = m_beltgcount;
                        }
                    }
                }
            }
            else
            {
                // Without a head there is nothing to extend, so later cells are ignored until a
                // new head is placed.
                if (m_gnomesgroup == null)
                {
                    return;
                }
                int tempCount = Mathf.Abs(m_gnomesgroup.cells[m_gnomesgroup.cells.Count - 1].cell_pos.x - cell.cell_pos.x) +
    Mathf.Abs(m_gnomesgroup.cells[m_gnomesgroup.cells.Count - 1].cell_pos.y - cell.cell_pos.y);
                if (tempCount <= 1)
                {
                    ret = Place(x, y, chip);
                    if (ret)
                    {
                        m_gnomesgroup.cells.Add(cell);
                        ++m_beltgcount;
                        foreach (var item in cell.cell_layers)
                        {
                            if (item.chip_id == chip.chip_id)
                            {
                                item.group_info = new PBGroupInfo();
                                item.group_info.index = m_beltgcount;
                            }
                        }
                    }
                }
                else
                {
                    //清理当前编辑的地鼠组
                    foreach (var item in m_gnomesgroup.cells)
                    {
                        Remove(item.cell_pos.x, item.cell_pos.y, chip);
                    }
                    gnomesGroups.Remove(m_gnomesgroup);
                    m_gnomesgroup = null;
                }
            }
        }
        /// <summary>
        /// Removes the whole gnome group that contains the cell, matched by reference, chip by chip
        /// through Remove.
        /// </summary>
        public void RemoveGnomes(int x, int y, PBChip chip)
        {

            var cell = GetBoardCell(x, y);
            if (cell == null)
            {
                return;
            }
            {
                PathGrop gnomesgroup = null;
                //找到移除的地鼠组
                foreach (var item in gnomesGroups)
                {
                    foreach (var remove in item.cells)
                    {
                        if (remove == cell)
                        {
                            gnomesgroup = item;
                            break;
                        }
                    }
                }

                if (gnomesgroup != null)
                {
                    foreach (var item in gnomesgroup.cells)
                    {
                        Remove(item.cell_pos.x, item.cell_pos.y, chip);
                    }
                    gnomesGroups.Remove(gnomesgroup);
                }
            }
        }
        /// <summary>
        /// Ends gnome drawing: a current group with fewer than 2 cells is removed, then the groups
        /// are numbered 0 to n-1 in list order, that number is written into every matching layer's
        /// group_info, and each group is sorted and reported. Every matching layer must already
        /// have group_info.
        /// </summary>
        public void EndPlaceGnomes(PBChip chip)
        {
            if (m_gnomesgroup != null && m_gnomesgroup.cells.Count < 2)
            {
                foreach (var item in m_gnomesgroup.cells)
                {
                    Remove(item.cell_pos.x, item.cell_pos.y, chip);
                }
                gnomesGroups.Remove(m_gnomesgroup);
            }
            if (gnomesGroups == null || gnomesGroups.Count < 1)
            {
                return;
            }
            for (int i = 0; i < gnomesGroups.Count; i++)
            {
                gnomesGroups[i].group = i;
                for (int j = 0; j < gnomesGroups[i].cells.Count; j++)
                {
                    foreach (var item in gnomesGroups[i].cells[j].cell_layers)
                    {
                        if (item.chip_id == chip.chip_id)
                        {
                            item.group_info.group = i;
                        }
                    }
                }
            }
            foreach (var item in gnomesGroups)
            {
                item.SortCell(chip);
                OnConveyorBeltSort(item.cells, item.group, chip);
            }
        }
        // 根据子路径点计算每个路径的group和下一个子路径点的位置信息
        public void GnomesData()
        {
            gnomesGroups.Clear();
            foreach (var item in loaded_gnomes)
            {
                if (item.Value != null)
                {
                    gnomesGroups.Add(item.Value);
                }
            }
            PBChip chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Gnomes);
            gnomesGroups.Sort();
            EndPlaceGnomes(chip);
        }

        public int GetGnomesGroupCount()
        {
            return gnomesGroups.Count;
        }

        #region BELT

        /// <summary>
        /// Belt drawing follows the same rules as PlaceGnomes: a head starts a group, later cells
        /// join only when one step from the last cell, and any other cell removes the group being
        /// drawn.
        /// </summary>
        public void PlaceConveyorBelt(int x, int y, PBChip chip, bool is_head = false)
        {
            var cell = GetBoardCell(x, y);
            bool ret = false;
            if (cell == null)
            {
                return;
            }
            if (is_head)
            {
                m_beltgroup = new PathGrop();
                ret = Place(x, y, chip);
                if (ret)
                {
                    m_beltgroup.group = beltGroups.Count - 1;
                    m_beltgroup.cells.Add(cell);
                    beltGroups.Add(m_beltgroup);
                    m_beltgcount = 0;
                    foreach (var item in cell.cell_layers)
                    {
                        if (item.chip_id == chip.chip_id)
                        {
                            item.group_info = new PBGroupInfo();
                            item.group_info.index = m_beltgcount;
                        }
                    }
                }
            }
            else
            {
                if (m_beltgroup == null)
                {
                    return;
                }
                int tempCount = Mathf.Abs(m_beltgroup.cells[m_beltgroup.cells.Count - 1].cell_pos.x - cell.cell_pos.x) +
    Mathf.Abs(m_beltgroup.cells[m_beltgroup.cells.Count - 1].cell_pos.y - cell.cell_pos.y);
                if (tempCount <= 1)
                {
                    ret = Place(x, y, chip);
                    if (ret)
                    {
                        m_beltgroup.cells.Add(cell);
                        ++m_beltgcount;
                        foreach (var item in cell.cell_layers)
                        {
                            if (item.chip_id == chip.chip_id)
                            {
                                item.group_info = new PBGroupInfo();
                                item.group_info.index = m_beltgcount;
                            }
                        }
                    }
                }
                else
                {
                    //清理当前编辑的组
                    foreach (var item in m_beltgroup.cells)
                    {
                        Remove(item.cell_pos.x, item.cell_pos.y, chip);
                    }
                    beltGroups.Remove(m_beltgroup);
                    m_beltgroup = null;
                }
            }
        }
        /// <summary>
        /// Removes belt cells by reference. When the group has more than one cell, clicking its
        /// first or last cell trims just that end; any other click removes the whole group.
        /// Example: for a belt (1,1),(2,1),(3,1), clicking (3,1) leaves (1,1),(2,1), while clicking
        /// (2,1) removes all three. Links on removed cells are cleared too.
        /// </summary>
        public void RemoveConveyorBelt(int x, int y, PBChip chip)
        {

            var cell = GetBoardCell(x, y);
            if (cell == null)
            {
                return;
            }
            {
                PathGrop belt = null;
                //找到移除的传送带组
                foreach (var item in beltGroups)
                {
                    foreach (var remove in item.cells)
                    {
                        if (remove == cell)
                        {
                            belt = item;
                            break;
                        }
                    }
                }

                if (belt != null)
                {
                    if (belt.cells.Count > 1)
                    {
                        if (belt.cells[0] == cell)
                        {
                            belt.RemoveFirst(chip);
                            Remove(cell.cell_pos.x, cell.cell_pos.y, chip);
                            RemoveLink(cell.cell_pos.x, cell.cell_pos.y, chip);
                            return;
                        }
                        if (belt.cells[belt.cells.Count - 1] == cell)
                        {
                            belt.RemoveLast(chip);
                            Remove(cell.cell_pos.x, cell.cell_pos.y, chip);
                            RemoveLink(cell.cell_pos.x, cell.cell_pos.y, chip);
                            return;
                        }
                    }
                    foreach (var item in belt.cells)
                    {
                        Remove(item.cell_pos.x, item.cell_pos.y, chip);
                        RemoveLink(item.cell_pos.x, item.cell_pos.y, chip);
                    }
                    beltGroups.Remove(belt);
                }
            }
        }
        /// <summary>
        /// Numbers belt groups 0 to n-1 by list position, writes the number into each matching
        /// layer, then sorts each group and reports it. Every matching layer must already have
        /// group_info.
        /// </summary>
        public void UpdateConveyorBelt(PBChip chip)
        {
            if (beltGroups == null || beltGroups.Count < 1)
            {
                return;
            }
            if (beltGroups != null || beltGroups.Count > 0)
            {
                for (int i = 0; i < beltGroups.Count; i++)
                {
                    beltGroups[i].group = i;
                    for (int j = 0; j < beltGroups[i].cells.Count; j++)
                    {
                        foreach (var item in beltGroups[i].cells[j].cell_layers)
                        {
                            if (item.chip_id == chip.chip_id)
                            {
                                item.group_info.group = i;
                            }
                        }
                    }
                }
                foreach (var item in beltGroups)
                {
                    item.SortCell(chip);
                    OnConveyorBeltSort(item.cells, item.group, chip);
                }
            }
        }

        /// <summary>
        /// Rebuilds the belt list from the loaded map without sorting the list, then numbers and
        /// reports the groups.
        /// </summary>
        public void ConveyorBeltData()
        {
            beltGroups.Clear();
            foreach (var item in loaded_belt)
            {
                if (item.Value != null)
                {
                    beltGroups.Add(item.Value);
                }
            }
            PBChip chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_ConveyorBelt);
            UpdateConveyorBelt(chip);
        }


        /// <summary>
        /// Links two belts. Each cell's group comes from the last layer whose chip is a conveyor
        /// belt; both need a group of 0 or more and the groups must differ, otherwise nothing
        /// happens. The start cell stores the end position, so a new link from the same start
        /// replaces the old one.
        /// </summary>
        public void PlaceLink(PBCellPos StartPos, PBCellPos EndPos, PBChip chip)
        {
            var SCell = GetBoardCell(StartPos.x, StartPos.y);
            var ECell = GetBoardCell(EndPos.x, EndPos.y);
            int SGroup = -1;
            int EGroup = -1;
            if (SCell == null || ECell == null)
            {
                return;
            }
            //获得start点的index
            foreach (var item in SCell.cell_layers)
            {
                var ischip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(item.chip_id);
                if (ischip.chip_type == EChipType.CT_ConveyorBelt)
                {
                    SGroup = item.group_info.group;
                }
            }
            foreach (var item in ECell.cell_layers)
            {
                var ischip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(item.chip_id);
                if (ischip.chip_type == EChipType.CT_ConveyorBelt)
                {
                    EGroup = item.group_info.group;
                }
            }
            if (SGroup < 0 || EGroup < 0 || SGroup == EGroup)
            {
                return;
            }
            SCell.BeltTranslatePos = new PBCellPos();
            SCell.BeltTranslatePos.x = ECell.cell_pos.x;
            SCell.BeltTranslatePos.y = ECell.cell_pos.y;
            OnLinkPlaced(SCell.cell_pos.x, SCell.cell_pos.y, ECell.cell_pos.x, ECell.cell_pos.y, chip);
        }

        /// <summary>
        /// If the cell starts a link, that link is cleared. Otherwise every belt cell whose link
        /// ends at this position is cleared, and the event reports the last such start. Example:
        /// links from (1,1) and (4,2) both ending at (3,3); removing at (3,3) clears both and
        /// reports (4,2).
        /// </summary>
        public void RemoveLink(int px, int py, PBChip chip)
        {
            int X = -1;
            int Y = -1;
            bool isRemove = false;
            var cell = GetBoardCell(px, py);
            if (cell == null)
            {
                return;
            }
            if (cell.BeltTranslatePos != null)
            {
                cell.BeltTranslatePos = null;
                X = px;
                Y = py;
                isRemove = true;
            }
            else
            {
                foreach (var group in beltGroups)
                {
                    foreach (var item in group.cells)
                    {
                        if (item.BeltTranslatePos == null)
                        {
                            continue;
                        }
                        if (item.BeltTranslatePos.x == px && item.BeltTranslatePos.y == py)
                        {
                            X = item.cell_pos.x;
                            Y = item.cell_pos.y;
                            item.BeltTranslatePos = null;
                            isRemove = true;
                        }
                    }
                }
            }
            if (isRemove)
            {
                OnLinkRemoved(X, Y, chip);
            }
        }
        #endregion
        #region RedPath


        /// <summary>
        /// Red path drawing: a head is placed first and a group is created only when Place
        /// succeeds; later cells must be one step from the last cell. Returns true only when the
        /// placed cell's layer received its index. When the list is empty it is first filled from
        /// the groups collected at load.
        /// </summary>
        public bool PlaceRedPath(int x, int y, PBChip chip, bool is_head = false)
        {
            var cell = GetBoardCell(x, y);
            bool ret = false;
            if (cell == null)
            {
                return false;
            }
            if (redpathGroups == null || redpathGroups.Count == 0)
            {
                redpathGroups = RedPathData();
            }
            if (is_head)
            {
                ret = Place(x, y, chip);
                if (ret)
                {
                    m_redpathgroup = new PathGrop();
                    m_redpathgroup.group = redpathGroups.Count - 1;
                    m_redpathgroup.cells.Add(cell);
                    redpathGroups.Add(m_redpathgroup);
                    m_redpathcount = 0;
                    foreach (var item in cell.cell_layers)
                    {
                        if (item.chip_id == chip.chip_id)
                        {
                            item.group_info = new PBGroupInfo();
                            item.group_info.index = m_redpathcount;
                            // Returning inside the loop skips the shared false at the end, so true
                            // means the index was written.
                            return true;
                        }
                    }
                }
            }
            else
            {
                if (m_redpathgroup == null)
                {
                    return false;
                }
                int tempCount = Mathf.Abs(m_redpathgroup.cells[m_redpathgroup.cells.Count - 1].cell_pos.x - cell.cell_pos.x) +
    Mathf.Abs(m_redpathgroup.cells[m_redpathgroup.cells.Count - 1].cell_pos.y - cell.cell_pos.y);
                if (tempCount <= 1)
                {
                    ret = Place(x, y, chip);
                    if (ret)
                    {
                        m_redpathgroup.cells.Add(cell);
                        ++m_redpathcount;
                        foreach (var item in cell.cell_layers)
                        {
                            if (item.chip_id == chip.chip_id)
                            {
                                item.group_info = new PBGroupInfo();
                                item.group_info.index = m_redpathcount;
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    //清理当前编辑的组
                    foreach (var item in m_redpathgroup.cells)
                    {
                        Remove(item.cell_pos.x, item.cell_pos.y, chip);
                    }
                    redpathGroups.Remove(m_redpathgroup);
                    m_redpathgroup = null;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the red path containing the cell, matched by coordinates, including the carpet
        /// start and end chips placed on its ends; Remove raises nothing for cells lacking one of
        /// those chips.
        /// </summary>
        public void RemoveRedPath(int x, int y, PBChip chip)
        {
            var cell = GetBoardCell(x, y);
            if (cell == null)
            {
                return;
            }
            if (redpathGroups == null || redpathGroups.Count == 0)
            {
                redpathGroups = RedPathData();
            }
            {
                PathGrop redpath = null;
                //找到移除的传送带组
                foreach (var item in redpathGroups)
                {
                    foreach (var remove in item.cells)
                    {
                        if (remove.cell_pos.x == cell.cell_pos.x && remove.cell_pos.y == cell.cell_pos.y)
                        {
                            redpath = item;
                            break;
                        }
                    }
                }

                if (redpath != null)
                {
                    PBChip p_chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_RedCarpet);
                    PBChip p_chip2 = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_RedCarpetEnd);
                    foreach (var item in redpath.cells)
                    {
                        Remove(item.cell_pos.x, item.cell_pos.y, chip);
                        Remove(item.cell_pos.x, item.cell_pos.y, p_chip);
                        Remove(item.cell_pos.x, item.cell_pos.y, p_chip2);
                    }
                    redpathGroups.Remove(redpath);
                }
            }
        }

        /// <summary>
        /// Finishes a red path. A current group with fewer than 2 cells is removed first. The last
        /// group in the list then gets group 0, or one more than the group before it: after a group
        /// 3 it becomes 4. Group and cell count are written into its layers, carpet start and end
        /// chips go on its first and last cells, and the view is told.
        /// </summary>
        public void UpdateRedPath(PBChip chip)
        {
            if (redpathGroups == null || redpathGroups.Count == 0)
            {
                redpathGroups = RedPathData();
            }
            if (m_redpathgroup != null && m_redpathgroup.cells.Count < 2)
            {
                foreach (var item in m_redpathgroup.cells)
                {
                    Remove(item.cell_pos.x, item.cell_pos.y, chip);
                }
                redpathGroups.Remove(m_redpathgroup);
            }
            if (redpathGroups == null || redpathGroups.Count < 1)
            {
                return;
            }
            PathGrop redpath = redpathGroups[redpathGroups.Count - 1];
            if (redpathGroups.Count == 1)
            {
                redpath.group = 0;
            }
            if (redpathGroups.Count > 1)
            {
                redpath.group = redpathGroups[redpathGroups.Count - 2].group + 1;
            }
            redpath.SortCell(chip);

            for (int j = 0; j < redpath.cells.Count; j++)
            {
                foreach (var item in redpath.cells[j].cell_layers)
                {
                    if (item.chip_id == chip.chip_id)
                    {
                        item.group_info.group = redpath.group;
                        item.group_info.count = redpath.cells.Count;
                    }
                }
            }
            redpath.SortCell(chip);
            if (redpath.cells != null && redpath.cells.Count > 0)
            {
                PBChip p_chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_RedCarpet);
                PBChip p_chip2 = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_RedCarpetEnd);
                // Both ends receive the group as p_level, which Place stores as the carpet's
                // group; if the first placement fails the second is not tried, because of the
                // short-circuit.
                if (!Place(redpath.cells[0].cell_pos.x, redpath.cells[0].cell_pos.y, p_chip, false, redpath.group) ||
                    !Place(redpath.cells[redpath.cells.Count - 1].cell_pos.x, redpath.cells[redpath.cells.Count - 1].cell_pos.y, p_chip2, false, redpath.group))
                {
                    // On failure the path being drawn is removed along with any end chip already
                    // placed.
                    if (m_redpathgroup != null)
                    {
                        foreach (var item in m_redpathgroup.cells)
                        {
                            Remove(item.cell_pos.x, item.cell_pos.y, chip);
                        }
                        redpathGroups.Remove(m_redpathgroup);
                        Remove(redpath.cells[0].cell_pos.x, redpath.cells[0].cell_pos.y, p_chip);
                        Remove(redpath.cells[redpath.cells.Count - 1].cell_pos.x, redpath.cells[redpath.cells.Count - 1].cell_pos.y, p_chip2);
                    }
                }
            }
            OnConveyorBeltSort(redpath.cells, redpath.group, chip);
        }
        // 根据子路径点计算每个路径的group和下一个子路径点的位置信息
        public List<PathGrop> RedPathData()
        {
            DebugWrapper.GetInstance().Log("RedPathData");
            List<PathGrop> redpathgroups = new List<PathGrop>();
            foreach (var item in loaded_redpath)
            {
                if (item.Value != null)
                {
                    redpathgroups.Add(item.Value);
                }
            }
            redpathgroups.Sort();
            return redpathgroups;
        }

        #endregion

        /// <summary>
        /// Replays a saved wall for the view only; the cell data is not touched and auto counting
        /// is off.
        /// </summary>
        public void LoadWall(PBChip chip, int x, int y, int p_dir, int p_level)
        {
            var cell = GetBoardCell(x, y);
            if (cell == null)
            {
                return;
            }
            OnPlaceWall(chip, cell.cell_pos, (ECellwallDir)p_dir, p_level, false);
        }

        /// <summary>
        /// Places or upgrades a wall on side p_dir of (x, y). Walls are kept on top and right sides
        /// where possible: a bottom wall is stored as side 0 of the cell at y-1 and a left wall as
        /// side 1 of the cell at x-1 when those cells exist, otherwise on the clicked cell's own
        /// side. Top and right placements first clear the facing side of the neighbour at y+1 or
        /// x+1 so one wall is not held twice.
        /// </summary>
        public void PlaceWall(PBChip p_chip, int x, int y, int p_dir)
        {
            bool findData = false;
            int p_level = -1;
            Cell cell = null;
            Cell other_cell = null;
            switch ((ECellwallDir)p_dir)
            {
                case ECellwallDir.top:
                    cell = GetBoardCell(x, y);
                    other_cell = GetBoardCell(x, y + 1);
                    if (other_cell != null)
                    {
                        DealRemoveWall(p_chip, other_cell, 2);
                    }
                    break;
                case ECellwallDir.right:
                    cell = GetBoardCell(x, y);
                    other_cell = GetBoardCell(x + 1, y);
                    if (other_cell != null)
                    {
                        DealRemoveWall(p_chip, other_cell, 3);
                    }
                    break;
                case ECellwallDir.bottom:
                    cell = GetBoardCell(x, y - 1);
                    if (cell != null)
                    {
                        p_dir = 0;
                    }
                    else
                    {
                        cell = GetBoardCell(x, y);
                    }
                    break;
                case ECellwallDir.left:
                    cell = GetBoardCell(x - 1, y);
                    if (cell != null)
                    {
                        p_dir = 1;
                    }
                    else
                    {
                        cell = GetBoardCell(x, y);
                    }
                    break;
            }
            if (cell == null)
            {
                return;
            }
            if (cell.cell_layers != null)
            {
                foreach (var item in cell.cell_layers)
                {
                    if (item.chip_id == p_chip.chip_id)
                    {
                        findData = true;
                        if (item.sides != null)
                        {
                            if (item.sides[p_dir] != null)
                            {
                                // Repeated clicks cycle the grade through the chip's resources:
                                // with 3 resources a side goes -1, 0, 1, 2, 0 and so on; with a
                                // single resource it stays 0.
                                if (p_chip.grade_resource.Count > 1)
                                {
                                    item.sides[p_dir].grade += 1;
                                    p_level = item.sides[p_dir].grade;
                                    if (item.sides[p_dir].grade > p_chip.grade_resource.Count - 1)
                                    {
                                        item.sides[p_dir].grade = 0;
                                        p_level = 0;
                                    }
                                }
                                else
                                {
                                    item.sides[p_dir].grade = 0;
                                    p_level = 0;
                                }
                            }
                        }
                        else
                        {
                            // A wall layer without sides gets four sides at -1, meaning no wall,
                            // before the clicked side is set to 0.
                            item.sides = new List<PBLayerSide>();
                            for (int i = 0; i < 4; i++)
                            {
                                PBLayerSide side = new PBLayerSide();
                                side.grade = -1;
                                item.sides.Add(side);
                            }
                            p_level = 0;
                            item.sides[p_dir].grade = 0;
                        }
                    }

                }
            }
            else
            {
                cell.cell_layers = new List<PBCellLayer>();
                PBCellLayer layer = new PBCellLayer();
                layer.chip_id = p_chip.chip_id;
                layer.sides = new List<PBLayerSide>();
                for (int i = 0; i < 4; i++)
                {
                    PBLayerSide side = new PBLayerSide();
                    side.grade = -1;
                    layer.sides.Add(side);
                }
                p_level = 0;
                layer.sides[p_dir].grade = 0;
                cell.cell_layers.Add(layer);
            }
            // No wall layer was found on the cell, so one is added with only the clicked side set.
            if (!findData)
            {
                PBCellLayer layer = new PBCellLayer();
                layer.chip_id = p_chip.chip_id;
                layer.sides = new List<PBLayerSide>();
                for (int i = 0; i < 4; i++)
                {
                    PBLayerSide side = new PBLayerSide();
                    side.grade = -1;
                    layer.sides.Add(side);
                }
                p_level = 0;
                layer.sides[p_dir].grade = 0;
                cell.cell_layers.Add(layer);
            }
            // A level of -1 means the wall layer's side entry was null and nothing was placed, so
            // no event is raised.
            if (p_level == -1)
            {
                return;
            }

            OnPlaceWall(p_chip, cell.cell_pos, (ECellwallDir)p_dir, p_level, SingletonBase<EditorChipResourceMgr>.GetInstance().IsAutoTarget(p_chip.chip_id));

        }

        /// <summary>
        /// Clears a wall side, reversing the storage rule of PlaceWall: a bottom or left wall is
        /// cleared both on the clicked cell's own side and on side 0 of the cell at y-1 or side 1
        /// of the cell at x-1. Top and right clear only the clicked cell's side.
        /// </summary>
        public void RemoveWall(PBChip p_chip, int x, int y, int p_dir)
        {
            Cell cell = null;
            switch ((ECellwallDir)p_dir)
            {
                case ECellwallDir.top:
                    cell = GetBoardCell(x, y);
                    break;
                case ECellwallDir.right:
                    cell = GetBoardCell(x, y);
                    break;
                case ECellwallDir.bottom:
                    cell = GetBoardCell(x, y - 1);
                    if (cell != null)
                    {
                        Cell other_cell = GetBoardCell(x, y);
                        if (other_cell != null)
                        {
                            DealRemoveWall(p_chip, other_cell, p_dir);
                        }
                        p_dir = 0;
                    }
                    else
                    {
                        cell = GetBoardCell(x, y);
                    }
                    break;
                case ECellwallDir.left:
                    cell = GetBoardCell(x - 1, y);
                    if (cell != null)
                    {
                        Cell other_cell = GetBoardCell(x, y);
                        if (other_cell != null)
                        {
                            DealRemoveWall(p_chip, other_cell, p_dir);
                        }
                        p_dir = 1;
                    }
                    else
                    {
                        cell = GetBoardCell(x, y);
                    }
                    break;
            }
            if (cell == null)
            {
                return;
            }
            if (cell.cell_layers == null)
            {
                return;
            }
            DealRemoveWall(p_chip, cell, p_dir);
        }

        /// <summary>
        /// Clears one side on the first wall layer of the cell and raises OnRemoveWall only when
        /// the side held a wall, so clearing twice raises one event. The sides list must have an
        /// entry at p_dir.
        /// </summary>
        private void DealRemoveWall(PBChip p_chip, Cell t_cell, int p_dir)
        {
            foreach (var item in t_cell.cell_layers)
            {
                if (item.chip_id == p_chip.chip_id)
                {
                    if (item.sides != null && item.sides[p_dir] != null && item.sides[p_dir].grade != -1)
                    {
                        item.sides[p_dir].grade = -1;
                        OnRemoveWall(p_chip, t_cell.cell_pos, (ECellwallDir)p_dir);
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Handles deletion of random-chip group index in the brush manager. In each cell, the
        /// first layer of that type with the deleted id is removed and the scan of that cell stops;
        /// layers with a higher id move down by one. Then the patterns of the type are renumbered 0
        /// to n-1. Example: groups 0, 1, 2 with 1 deleted: layers tagged 1 lose that layer, layers
        /// tagged 2 become 1.
        /// </summary>
        private void OnRemoveRandomChip(int index, EChipType p_type)
        {
            if (m_currentlevel == null)
            {
                return;
            }
            for (int i = 0; i < m_currentlevel.level_chessboard.level_cells.Count; i++)
            {
                var layers = m_currentlevel.level_chessboard.level_cells[i].cell_layers;
                if (layers == null || layers.Count <= 0)
                {
                    continue;
                }
                foreach (var item in layers)
                {
                    var chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(item.chip_id);
                    if (chip.chip_type == p_type)
                    {
                        if (item.birth_pattern_id == index)
                        {
                            m_currentlevel.level_chessboard.level_cells[i].RemoveRandomChip(chip);
                            break;
                        }
                        else if (item.birth_pattern_id > index)
                        {
                            item.birth_pattern_id--;
                        }
                    }
                }
            }
            var pattern = GetChipTypyList(p_type);
            for (int i = 0; i < pattern.Count; i++)
            {
                pattern[i].pattern_id = (uint)i;
            }
            OnDeleteRandomChipGroup(p_type, index);
        }
        Cell m_TempCell;
        /// <summary>
        /// Remembers the cell object itself, not a snapshot, so edits made to it before pasting
        /// show up in the paste.
        /// </summary>
        public void CopyCell(int x, int y)
        {
            var cell = GetBoardCell(x, y);
            if (cell == null)
            {
                return;
            }
            m_TempCell = cell;
        }

        /// <summary>
        /// Rebuilds the copied cell at (x, y): any existing cell there is torn down by removing its
        /// background, a new background is placed, and then copyable layers with their block grade,
        /// the birth point with its pattern id, the collection entry and the gravity side are
        /// applied.
        /// </summary>
        public void PasteCell(int x, int y)
        {
            if (m_TempCell == null)
            {
                return;
            }
            DebugWrapper.GetInstance().Log(x + "," + y);
            var SBGround = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Background);
            var cell = GetBoardCell(x, y);
            if (cell != null)
            {
                Remove(x, y, SBGround);
            }
            Place(x, y, SBGround);
            //复制普通图层
            if (m_TempCell.cell_layers != null && m_TempCell.cell_layers.Count > 0)
            {
                foreach (var item in m_TempCell.cell_layers)
                {
                    if (SingletonBase<EditorChipResourceMgr>.GetInstance().IsCopyable(item.chip_id))
                    {
                        DebugWrapper.GetInstance().Log("1111111111111111111111");
                        // block_grade becomes p_level, which Place applies only when above 0, so a
                        // grade of 0 keeps the level PlaceChip chose.
                        Place(x, y, SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(item.chip_id), false, item.block_grade);
                    }
                }
            }
            if (m_TempCell.birth_point != null)
            {
                PBChip birthchip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(m_TempCell.birth_point.pattern_type);
                Place(x, y, birthchip, false, (int)m_TempCell.birth_point.pattern_id);
            }
            if (m_TempCell.collection_point)
            {
                PBChip collchip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_CollectionEntry);
                Place(x, y, collchip);
            }
            // SetGravity makes the copied side the global side and raises the event; the side is
            // then set on the cell directly, because SetGravity may have given it the old global
            // side or rotated it.
            SetGravity(x, y, false, m_TempCell.gravity_side);
            var pastedCell = GetBoardCell(x, y);
            if (pastedCell != null)
            {
                pastedCell.gravity_side = m_TempCell.gravity_side;
            }
        }

        /// <summary>
        /// Handles deletion of birth-point pattern index for one type: cells with that pattern lose
        /// their birth point, cells with a higher id move down by one, and weighted patterns are
        /// renumbered 0 to n-1 in list order. Example: patterns 0, 1, 2 with 1 deleted leave ids 0
        /// and 1.
        /// </summary>
        private void OnRemoveBrithPoint(int index, EChipType p_type)
        {
            if (m_currentlevel == null)
            {
                return;
            }
            for (int i = 0; i < m_currentlevel.level_chessboard.level_cells.Count; i++)
            {
                if (m_currentlevel.level_chessboard.level_cells[i].birth_point == null)
                {
                    continue;
                }
                if (m_currentlevel.level_chessboard.level_cells[i].birth_point.pattern_type == p_type)
                {
                    if (m_currentlevel.level_chessboard.level_cells[i].birth_point.pattern_id == index)
                    {
                        PBChip chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetBrithPointChipByType(p_type);
                        m_currentlevel.level_chessboard.level_cells[i].RemoveBirthPoint(chip);
                    }
                    else if (m_currentlevel.level_chessboard.level_cells[i].birth_point.pattern_id > index)
                    {
                        m_currentlevel.level_chessboard.level_cells[i].birth_point.pattern_id--;
                    }
                }
            }
            if (p_type == EChipType.CT_BirthPointWeight)
            {
                for (int i = 0; i < m_currentlevel.level_weight_bp.Count; i++)
                {
                    m_currentlevel.level_weight_bp[i].pattern_id = (uint)i;
                }
            }
            OnDeleteBrithPointGroup(p_type, index);
        }

        //新建关卡
        public LevelData CreatNewLevel()
        {
            if (m_currentlevel != null)
            {
                OnResetLevel();
                m_currentlevel.Clear();
            }
            m_currentlevel = new LevelData();
            SingletonBase<EventCount>.GetInstance().Reset();
            LoadLevelDefault();
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Editor_RefushData, true);
            OnReflectionTarget();
            return m_currentlevel;
        }

        /// <summary>
        /// Asks the server for a new level id; OnLevelIdCreate receives the reply and saves the
        /// level.
        /// </summary>
        public void CreateLevelRemote(string parentId)
        {
            m_ParentId = parentId;
            PBM3LevelIdCreateRequest request = new PBM3LevelIdCreateRequest();
            HttpMessageClient insctance = MonoBehaviourSingleton<HttpMessageClient>.GetInstance();
            insctance.RequestForCalling<PBM3LevelIdCreateRequest, PBM3LevelIdCreateResponse>(OnLevelIdCreate,
                EMessageId.MSG_M3LevelIdCreate_Request, request);
        }

        /// <summary>
        /// Adopts the server's id, gives an unnamed level the name "&lt;id&gt; need a name", and
        /// syncs, which also writes the local file.
        /// </summary>
        public void OnLevelIdCreate(PBHttpMessage header, PBM3LevelIdCreateResponse response)
        {
            m_currentlevel.LevelId = response.level_info.level_id;
            if (string.IsNullOrEmpty(m_currentlevel.level_name))
            {
                m_currentlevel.level_name = string.Format("{0} need a name", m_currentlevel.LevelId);
            }
            SyncCurrenLevel();
        }

        /// <summary>
        /// A folder's parent id is the file name, without extension, of the first file ending in
        /// ".id"; an empty string when there is none. Directory.GetFiles throws if the folder does
        /// not exist.
        /// </summary>
        private string GetParentIdOfFolder(string folderPath)
        {
            string[] files = System.IO.Directory.GetFiles(folderPath);
            string textName = string.Empty;
            for (int k = 0; k < files.Length; k++)
            {
                if (files[k].EndsWith(".id"))
                {
                    textName = System.IO.Path.GetFileNameWithoutExtension(files[k]);
                    return textName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Saves the level locally, then sends it to the server with a summary and the parent id of
        /// its folder. If the reply names an old parent id, the folder under "M3 Level Lib" whose
        /// id file matches is found and its copy named "&lt;name&gt;_&lt;id&gt;.xml" is deleted, so
        /// the level is not left in its previous folder. The level is then marked synced.
        /// </summary>
        public void SyncCurrenLevel()
        {
            PBM3LevelSaveRequest request = new PBM3LevelSaveRequest();
            PBLevelSetting pb = m_currentlevel.SaveToPB();
            request.level_data = pb;
            PBLevelSummary summary = new PBLevelSummary();
            summary.level_id = pb.level_id;
            summary.thumbnail = thumbnail;
            summary.alias_name = pb.level_name;

            request.level_info = summary;
            string parentId = GetParentIdOfFolder(m_currentlevel.Folder);
            request.parent_id = parentId;
            HttpMessageClient insctance = MonoBehaviourSingleton<HttpMessageClient>.GetInstance();
            //设置本地
            SaveFileToLocal(m_currentlevel.Folder, m_currentlevel.level_name, m_currentlevel.LevelId);
            string levelFileName = string.Format("{0}_{1}.xml", pb.level_name, pb.level_id);
            insctance.RequestForCalling<PBM3LevelSaveRequest, PBM3LevelSaveResponse>(EMessageId.MSG_M3LevelSave_Request, request,
              (header, response) =>
              {
                  if (!string.IsNullOrEmpty(response.old_parent_id))
                  {
                      string findLevelPath = string.Empty;
                      // Folders are matched through the same id file convention that
                      // GetParentIdOfFolder reads.
                      string localPathRoot = SingletonBase<EditorLevelManager>.GetInstance().LevelDataPath + "/M3 Level Lib";
                      if (System.IO.Directory.Exists(localPathRoot))
                      {
                          var dirs = System.IO.Directory.GetDirectories(localPathRoot);
                          for (int p = 0; p < dirs.Length; p++)
                          {
                              string _p_parentId = GetParentIdOfFolder(dirs[p]);
                              if (response.old_parent_id.Equals(_p_parentId))
                              {
                                  findLevelPath = dirs[p] + "/" + levelFileName;
                                  break;
                              }
                          }
                      }
                      if (!string.IsNullOrEmpty(findLevelPath) && System.IO.File.Exists(findLevelPath))
                      {
                          System.IO.File.Delete(findLevelPath);
                      }
                  }
                  setDirty(false);
                  EditorUIMgr.GetInstance().ShowTip(string.Format("level {0} saved done!", response.level_id));
              });
        }

        public void ShowWaiting()
        {
            EditorUIMgr.GetInstance().ShowTip("Remote processing. Please wait!");
        }

        /// <summary>
        /// A new level data path invalidates the cached play data.
        /// </summary>
        private void OnLevelDataPathChanged(string levelDataPath)
        {
            SingletonBase<Match3PlayData>.GetInstance().ClearData();
        }

        public void SaveCurrentToLocal()
        {
            SaveFileToLocal(m_currentlevel.Folder, m_currentlevel.level_name, m_currentlevel.LevelId);
        }

        /// <summary>
        /// Writes the level to "&lt;dir&gt;&lt;name&gt;_&lt;id&gt;.xml"; dir is joined without a
        /// separator, so it must end with one. Example: "Levels/A/", "Forest" and "12" give
        /// "Levels/A/Forest_12.xml". The path is recorded as the last played level and pushed in a
        /// refresh event.
        /// </summary>
        public void SaveFileToLocal(string dir, string levelName, string levelId)
        {
            m_currentlevel.Folder = dir;
            m_currentlevel.level_name = levelName;
            m_currentlevel.LevelId = levelId;
            var levelsetting = m_currentlevel.SaveToPB();
            string path = string.Format("{0}{1}_{2}.xml", dir, levelName, levelId);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            m_currentlevel.FullPath = path;
            SingletonBase<EditorLevelManager>.GetInstance().SaveAsLastPlayLevel(path);
            // The previous file becomes "<path>.bak"; an older .bak is deleted first because
            // File.Move throws when its target exists.
            if (System.IO.File.Exists(path))
            {
                string bak = string.Format("{0}.bak", path);
                if (System.IO.File.Exists(bak))
                {
                    System.IO.File.Delete(bak);
                }
                System.IO.File.Move(path, bak);
            }
            XmlSerializer serializer = new XmlSerializer(levelsetting.GetType());
            FileStream fileStream = new FileStream(path, FileMode.Create);
            StreamWriter sw = new StreamWriter(fileStream, System.Text.Encoding.UTF8);
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from writing the
            // xsi and xsd namespace attributes.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            serializer.Serialize(sw, levelsetting, ns);
            sw.Close();
            fileStream.Close();
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Editor_RefushData, true);
        }

        /// <summary>
        /// Loads a level XML written by SaveFileToLocal and raises the refresh and falling events.
        /// Any exception is logged and a tip shown, and the current level is then the new, partly
        /// filled object.
        /// </summary>
        public void LoadFileFromLocal(string filePath)
        {
            // Backslashes are normalised so the LastIndexOf('/') below finds the folder on any
            // path style.
            filePath = filePath.Replace("\\", "/");
            if (!File.Exists(filePath))
            {
                return;
            }
            try
            {
                if (m_currentlevel != null)
                {
                    if (OnResetLevel != null)
                    {
                        OnResetLevel();
                    }
                    m_currentlevel.Clear();
                }
                m_currentlevel = new LevelData();
                SingletonBase<EventCount>.GetInstance().Reset();
                PBLevelSetting levesetting = null;
                XmlSerializer serializer = new XmlSerializer(typeof(PBLevelSetting));
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open))
                {
                    using (var sr = new StreamReader(fileStream, System.Text.Encoding.UTF8))
                    {
                        levesetting = serializer.Deserialize(sr) as PBLevelSetting;
                    }
                }
                int dirIndex = filePath.LastIndexOf('/');
                string parentFolderPath = filePath.Substring(0, dirIndex + 1);
                string fileName = Path.GetFileNameWithoutExtension(filePath);
                // Name and id come from the file name split on '_': "Forest_12" gives name
                // "Forest" and id "12"; "Big_Forest_12" gives name "Big" and id "Forest"; a name
                // without '_' throws and is caught below.
                string[] names = fileName.Split('_');
                m_currentlevel.Folder = parentFolderPath;
                m_currentlevel.FullPath = filePath;
                m_currentlevel.level_name = names[0].Trim();
                m_currentlevel.LevelId = names[1].Trim();
                m_currentlevel.LoadFromPb(levesetting);
                OnReflectionTarget();
                MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Editor_RefushData, true);
                MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Editor_InitFalling, true);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                EditorUIMgr.GetInstance().ShowTip("Load level failed!");
            }
        }

        #region load date

        /// <summary>
        /// Stores the summary in PlayerPrefs under "level" as protobuf bytes in Base64.
        /// </summary>
        public void SaveLocal()
        {
            if (m_LevelSummary == null)
            {
                return;
            }
            MemoryStream ms = new MemoryStream();
            Serializer.Serialize(ms, m_LevelSummary);
            PlayerPrefs.SetString("level", Convert.ToBase64String(ms.ToArray()));
        }

        /// <summary>
        /// Reopens the path stored in PlayerPrefs under "LastLevelFile", if any.
        /// </summary>
        public void LoadLastEditorLevel()
        {
            //加载最后一次打开的关卡(文件路径)
            string filePath = PlayerPrefs.GetString("LastLevelFile");
            if (!string.IsNullOrEmpty(filePath))
            {
                LoadFileFromLocal(filePath);
            }
        }

        /// <summary>
        /// sync_tag holds the opposite of dirty, so setDirty(false) after a successful sync sets it
        /// true; Init must have created the summary.
        /// </summary>
        public void setDirty(bool dirty = true)
        {
            m_LevelSummary.sync_tag = !dirty;
        }

        public bool isDirty()
        {
            return m_LevelSummary != null && m_LevelSummary.modify_time != 0;
        }

        /// <summary>
        /// The template is "&lt;streamingAssetsPath&gt;/&lt;DefaultName&gt;.xml"; the global level
        /// path and name are cleared because the template is not a saved level.
        /// </summary>
        private void LoadLevelDefault()
        {
            string path = string.Format("{0}/{1}.xml", Application.streamingAssetsPath, GameViewUtils.DefaultName);
            UtilLayer.g_level_path = string.Empty;
            UtilLayer.g_level_name = string.Empty;
            m_currentlevel.Load(path);
            OnReflectionTarget();
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Editor_InitFalling, true);
        }

        public void LoadPreLevel()
        {
        }

        public void LoadNextLevel()
        {
        }

        #region 编辑器属性配置保存
        #region 指定下落
        /// <summary>
        /// Null-safe access to the board's falling_init flag; reads false and ignores writes when
        /// there is no board.
        /// </summary>
        public bool InitFallintState
        {
            get
            {
                if (m_currentlevel==null||m_currentlevel.level_chessboard == null) return false;
                return m_currentlevel.level_chessboard.falling_init;
            }
            set
            {
                if (m_currentlevel != null && m_currentlevel.level_chessboard != null)
                    m_currentlevel.level_chessboard.falling_init = value;
            }
        }
        #endregion

        #region 收集配置
        /// <summary>
        /// 收集物总数量
        /// </summary>
        public int CollectionsCount
        {
            get
            {
                if (m_currentlevel==null||m_currentlevel.level_goal==null)
                    return 0;
                if (m_currentlevel.level_goal.collections == null)
                    return 0;
                return m_currentlevel.level_goal.collections.Count;
            }
        }
        
 
        /// <summary>
        /// Returns the goal's own list, so changes through it edit the level; null when there is no
        /// goal.
        /// </summary>
        public List<PBCollection> ListCollections
        {
            get
            {
                if (m_currentlevel==null||m_currentlevel.level_goal==null)
                    return null;
                return m_currentlevel.level_goal.collections;
            }
            set
            {
                if (m_currentlevel != null && m_currentlevel.level_goal != null)
                    m_currentlevel.level_goal.collections = value;
            }
        }

        /// <summary>
        /// Move limit of the goal; 0 when there is no goal.
        /// </summary>
        public uint GoalSetp
        {
            get
            {
                if (m_currentlevel==null||m_currentlevel.level_goal==null)
                    return 0;
                return m_currentlevel.level_goal.limit_steps;
            }
            set
            {
                if (m_currentlevel != null && m_currentlevel.level_goal != null)
                    m_currentlevel.level_goal.limit_steps = value;
            }
        }

        #endregion

        #region cell配置
        /// <summary>
        /// level cell 总数量
        /// </summary>
        public int CellsCount
        {
            get
            {
                if (m_currentlevel==null||m_currentlevel.level_chessboard==null)
                    return 0;
                if (m_currentlevel.level_chessboard.level_cells == null)
                    return 0;

                return m_currentlevel.level_chessboard.level_cells.Count;
            }
        }
        /// <summary>
        /// Returns the live cell list, null when the board or its list is missing; the setter
        /// replaces the board's list.
        /// </summary>
        public List<Cell> ListCells
        {
            get
            {
                if (m_currentlevel==null||m_currentlevel.level_chessboard == null)
                    return null;
                if (m_currentlevel.level_chessboard.level_cells == null)
                    return null;
                return m_currentlevel.level_chessboard.level_cells;
            }
            set
            {
                if (m_currentlevel != null && m_currentlevel.level_chessboard != null)
                    m_currentlevel.level_chessboard.level_cells = value;
            }
        }

        public PBBirthPattern DefaultBirthPattern
        {
            get { return m_currentlevel.level_bp; }
        }
        #endregion

        #region 出生点配置

        /// <summary>
        /// Returns the pattern list for one chip type, creating an empty list or a new group on
        /// demand, so null comes back only when there is no level or no pattern_group. The list is
        /// live, so renumbering through it edits the level.
        /// </summary>
        public List<PBBirthPattern> GetChipTypyList(EChipType p_type)
        {
            if (m_currentlevel != null && m_currentlevel.pattern_group != null)
            {
                for (int i = 0; i < m_currentlevel.pattern_group.Count; i++)
                {
                    if (p_type == m_currentlevel.pattern_group[i].birth_type)
                    {
                        if (m_currentlevel.pattern_group[i].birth_pattern == null)
                        {
                            m_currentlevel.pattern_group[i].birth_pattern = new List<PBBirthPattern>();
                        }
                        return m_currentlevel.pattern_group[i].birth_pattern;
                    }
                }
                PBBirthPatternGroup group = new PBBirthPatternGroup();
                group.birth_type = p_type;
                group.birth_pattern = new List<PBBirthPattern>();
                m_currentlevel.pattern_group.Add(group);
                return m_currentlevel.pattern_group[m_currentlevel.pattern_group.Count - 1].birth_pattern;
            }
            return null;
        }
        #endregion
        #region 相机镜头限制
        #region 设置镜头限制数据
        /// <summary>
        /// Rebuilds the camera limits from the editor cameras: Start becomes pos_min and End
        /// becomes pos_max; no cameras gives an empty list.
        /// </summary>
        public void SetCameraData()
        {
            EditorCamera[] cameras = SingletonBase<EditorCameraManager>.GetInstance().Cameras;
            m_currentlevel.level_cameraData = new List<PBCameraInfo>();
            if (cameras.Length > 0)
            {
                foreach (var item in cameras)
                {
                    PBCameraInfo cameraInfo = new PBCameraInfo();
                    cameraInfo.pos_max = new PBCellPos();
                    cameraInfo.pos_min = new PBCellPos();
                    cameraInfo.pos_max.x = item.EndX;
                    cameraInfo.pos_max.y = item.EndY;
                    cameraInfo.pos_min.x = item.StartX;
                    cameraInfo.pos_min.y = item.StartY;
                    m_currentlevel.level_cameraData.Add(cameraInfo);
                }
            }
        }
        #endregion

        #region 镜头覆盖测试
        /// <summary>
        /// 镜头覆盖测试
        /// </summary>
        /// <returns></returns>
        public bool CheckCameraData()
        {
            for (int j = 0; j < m_currentlevel.level_chessboard.level_cells.Count; j++)
            {
                for (int i = 0; i < m_currentlevel.level_cameraData.Count; i++)
                {
                    if (IsInclude(m_currentlevel.level_chessboard.level_cells[j].cell_pos, m_currentlevel.level_cameraData[i]))
                    {
                        break;
                    }
                    else
                    {
                        if (i == m_currentlevel.level_cameraData.Count - 1)
                        {
                            return false;
                        }
                        continue;
                    }
                }
            }
            return true;
        }

        #endregion 
        #region 关卡设置检测
       /// <summary>
       /// Passes when the goal lists at least one collection.
       /// </summary>
       public bool Checkgoal()
        {
            if(m_currentlevel.level_goal == null)
            {
                return false;
            }
            if (m_currentlevel.level_goal.collections != null && m_currentlevel.level_goal.collections.Count > 0)
            {
                return true;
            }
            return false;
        }
        #endregion


        /// <summary>
        /// 默认出生配置数量检测 大于3
        /// </summary>
        /// <returns></returns>
        public bool CheckDefaultBirthPoint()
        {
            int count = 0;
            for (int i = 0; i < m_currentlevel.level_bp.chips.Count; i++)
            {
                if (m_currentlevel.level_bp.chips[i].weight > 0)
                    count++;
            }

            if (count >= 3)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 消除可通过性检测
        /// </summary>
        /// <returns></returns>
        public bool CheckCellReachable()
        {
            var cells = ListCells;
            if (cells != null)
            {
                for (int i = 0; i < cells.Count; i++)
                {
                    if (cells[i].drop_point == null || cells[i].drop_point.Count == 0)
                    {
                        return false;
                    }
                }
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// 出生点数量检测
        /// </summary>
        /// <returns></returns>
        public int GetBirthPointCount()
        {
            int p_count = 0;
            p_count = GetAllBithPointCells().Count;
            return p_count;
        }
        private List<Cell> GetAllBithPointCells()
        {
            List<Cell> cells = new List<Cell>();
            var _cells = ListCells;
            if (_cells != null)
            {
                for (int i = 0; i < _cells.Count; i++)
                {
                    if (_cells[i].birth_point != null)
                    {
                        cells.Add(_cells[i]);
                    }
                }
            }
            return cells;
        }
        /// <summary>
        /// 检测所有有出生点格子是否有被覆盖
        /// </summary>
        /// <returns></returns>
        public bool CheckAllBirthPointHaveBlock()
        {
            var cells = GetAllBithPointCells();
            if (cells != null && cells.Count > 0)
            {
                for (int i = 0; i < cells.Count; i++)
                {
                    if (cells[i].mastercell != null)
                    {
                        if (!cells[i].mastercell.IsBlock())
                        {
                            return false;
                        }
                    }
                    else if (!cells[i].IsBlock())
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 检测关卡内是否包含所设置的目标
        /// return -1 目标不存在或者未配置出生点
        /// 0 收集不够
        /// 1 收集足够
        /// 2 收集足够 但未激活
        /// </summary>
        /// <returns></returns>
        public int CheckTargetInLevel()
        {
            var collections = ListCollections;
            if (collections != null && collections.Count > 0)
            {
                for (int i = 0; i < collections.Count; i++)
                {
                    var find_chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(collections[i].chip_id);
                    if (find_chip != null)
                    {
                        if (find_chip.chip_type == EChipType.CT_Color || find_chip.chip_type == EChipType.CT_Bonus || find_chip.chip_type == EChipType.CT_TargetOnly)
                        {
                            //新需求 彩色蛋目标 啥都不用检测
                        }
                        else
                        {
                            if (SingletonBase<EditorChipResourceMgr>.GetInstance().IsAutoTarget(find_chip.chip_id))
                            {
                                continue;
                            }
                            int eventNum = SingletonBase<EventCount>.GetInstance().GetCollectCount(collections[i].chip_id);
                            if (eventNum == 0)
                            {
                                foreach (var item in m_currentlevel.pattern_group)
                                {
                                    if (find_chip.chip_type == item.birth_type)
                                    {
                                        foreach (var birth in item.birth_pattern)
                                        {
                                            if (birth.link > 0)
                                            {
                                                return 2;
                                            }
                                        }
                                    }
                                }

                                return -1;
                            }
                            else if (eventNum < collections[i].number)
                            {
                                foreach (var item in m_currentlevel.pattern_group)
                                {
                                    if (find_chip.chip_type == item.birth_type)
                                    {
                                        foreach (var birth in item.birth_pattern)
                                        {
                                            if (birth.link > 0)
                                            {
                                                return 2;
                                            }
                                        }
                                    }
                                }
                                return 0;
                            }
                        }
                    }
                }
            }
            else
            {
                return -1;
            }
            return 1;
        }
        /// <summary>
        /// Check the cell width and height
        /// </summary>
        /// <returns></returns>
        public bool CheckCellRange()
        {
            // With camera limits set the board size is not checked; otherwise width and height
            // must fit GameViewUtils.DisplayColumn and DisplayRow.
            if (m_currentlevel == null || m_currentlevel.level_chessboard == null)
            {
                return false;
            }
            //当关卡内有镜头配置时，取消对宽高的检测
            if (m_currentlevel.level_cameraData != null && m_currentlevel.level_cameraData.Count > 0)
            {
                return true;
            }
            if (this.m_currentlevel.level_chessboard.width > GameViewUtils.DisplayColumn || this.m_currentlevel.level_chessboard.height > GameViewUtils.DisplayRow)
            {
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Linear search returning the first cell at (x, y), or null; it runs once per lookup, so
        /// loops that call it per grid point cost cells times points. Throws when there is no
        /// current level.
        /// </summary>
        public Cell GetBoardCell(int x, int y)
        {
            foreach (var item in m_currentlevel.level_chessboard.level_cells)
            {
                if (item.cell_pos.x == x && item.cell_pos.y == y)
                {
                    return item;
                }
            }
            return null;
        }

        //判定该点是否在区域内
        private bool IsInclude(PBCellPos p_pos, PBCameraInfo p_cam)
        {
            if (p_pos.x >= p_cam.pos_min.x && p_pos.y >= p_cam.pos_min.y && p_pos.x <= p_cam.pos_max.x && p_pos.y <= p_cam.pos_max.y)
            {
                return true;
            }
            return false;
        }

        public void AutoCaculatRange()
        {
            if (m_currentlevel == null || m_currentlevel.level_chessboard == null)
            {
                return;
            }
            m_currentlevel.level_chessboard.AutoCaculatio();
        }

         /// <summary>
         /// Depth-first search: a direct child found by Transform.Find wins, otherwise each child's
         /// subtree is searched in order.
         /// </summary>
         GameObject FindChild(Transform transform, string childName)
        {
            Transform childTrans = transform.Find(childName);
            if (childTrans)
            {
                return childTrans.gameObject;
            }
            GameObject goChild = null;
            for (int i = 0; i < transform.childCount; i++)
            {
                childTrans = transform.GetChild(i);
                goChild = FindChild(childTrans, childName);
                if (goChild)
                {
                    return goChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Draws the board outline. For each grid corner in (width+1) by (height+1), a 4-bit mask
        /// records which surrounding cells exist: 1 for (i-1, j), 2 for (i, j), 4 for (i, j-1), 8
        /// for (i-1, j-1), offset by the board origin. Mask 0 is empty and 15 is interior, so
        /// neither draws; a corner with only (i, j) gives 2 and loads "cell_2". Each piece sits at
        /// (i-0.5, j-0.5).
        /// </summary>
        public void SetEdges(RectTransform _rectTransform)
        {
            if (m_currentlevel.level_chessboard.level_cells.Count > 0)
            {
                GameObject temp = FindChild(_rectTransform.transform, "Edges");
                if (temp == null)
                    temp = new GameObject("Edges");
                temp.transform.SetParent(_rectTransform.transform);
                temp.transform.localScale = new Vector3(EditorUIConfig.Inst.GridSize, EditorUIConfig.Inst.GridSize, 1);
                // Bounds are recalculated first so width, height and offsets match the current
                // cells.
                SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_chessboard.AutoCaculatio();
                int row = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_chessboard.width;
                int line = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_chessboard.height;
                int offsetX = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_chessboard.offset_x;
                int offsetY = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_chessboard.offset_y;
                EditorGridChipPanel p_grid = _rectTransform.GetComponent<EditorGridChipPanel>();
                Vector3 vec = p_grid.Grid.ChipPosition(offsetX, offsetY);
                temp.transform.localPosition = new Vector3(vec.x + 5,vec.y + 5, 1);

                for (int i = 0; i < row + 1; i++)
                {
                    for (int j = 0; j < line + 1; j++)
                    {
                        int TYPE = 0;
                        if (SingletonBase<EditorLevelDataMgr>.GetInstance().GetBoardCell(i + offsetX - 1, j + offsetY) != null)
                        {
                            TYPE |= 1;
                        }
                        if (SingletonBase<EditorLevelDataMgr>.GetInstance().GetBoardCell(i + offsetX, j + offsetY) != null)
                        {
                            TYPE |= 2;
                        }
                        if (SingletonBase<EditorLevelDataMgr>.GetInstance().GetBoardCell(i + offsetX, j + offsetY - 1) != null)
                        {
                            TYPE |= 4;
                        }
                        if (SingletonBase<EditorLevelDataMgr>.GetInstance().GetBoardCell(i + offsetX - 1, j + offsetY - 1) != null)
                        {
                            TYPE |= 8;
                        }
                        if (TYPE > 0 && TYPE < 15)
                        {
                            string chipSetPrefix = string.Format("cell_{0}", TYPE);
                            GameInstance gameIns1 = MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(chipSetPrefix, GameInstance.EType.Edge, LayerMask.NameToLayer("ChessBoard"));
                            gameIns1.SetParent(temp.transform);
                            gameIns1.SetScale(Vector3.one * 0.895f);
                            gameIns1.SetLocalPostion((new Vector3(i, j, 1) + new Vector3(i - 1, j - 1, 1)) * 0.5f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws joined sprites for one chip the same way SetEdges draws edges, except that the
        /// mask counts cells holding a layer with chipId and mask 15 is drawn too: a corner
        /// surrounded on all four sides by that chip loads chipSetPrefix followed by "15". Sorting
        /// order is applied to the renderers once each instance has loaded.
        /// </summary>
        public void SetChipSets(RectTransform _rectTransform, uint chipId, string chipSetPrefix, GameInstance.EType spineType, int order)
        {
            if (m_currentlevel.level_chessboard.level_cells.Count > 0)
            {
                GameObject temp = FindChild(_rectTransform.transform, "Set_" + chipId);
                if (temp == null)
                    temp = new GameObject("Set_" + chipId);
                temp.transform.SetParent(_rectTransform.transform);
                temp.transform.localScale = new Vector3(EditorUIConfig.Inst.GridSize, EditorUIConfig.Inst.GridSize, 1);
                SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_chessboard.AutoCaculatio();
                int row = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_chessboard.width;
                int line = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_chessboard.height;
                int offsetX = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_chessboard.offset_x;
                int offsetY = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_chessboard.offset_y;
                EditorGridChipPanel p_grid = _rectTransform.GetComponent<EditorGridChipPanel>();
                Vector3 vec = p_grid.Grid.ChipPosition(offsetX, offsetY);
                temp.transform.localPosition = new Vector3(vec.x, vec.y, 1);
                for (int i = 0; i < row + 1; i++)
                {
                    for (int j = 0; j < line + 1; j++)
                    {
                        int TYPE = 0;
                        Cell _cell = SingletonBase<EditorLevelDataMgr>.GetInstance().GetBoardCell(i + offsetX - 1, j + offsetY);
                        if (_cell != null && _cell.cell_layers.Find(c => { return c.chip_id == chipId; }) != null)
                        {
                            TYPE |= 1;
                        }
                        _cell = SingletonBase<EditorLevelDataMgr>.GetInstance().GetBoardCell(i + offsetX, j + offsetY);
                        if (_cell != null && _cell.cell_layers.Find(c => { return c.chip_id == chipId; }) != null)
                        {
                            TYPE |= 2;
                        }
                        _cell = SingletonBase<EditorLevelDataMgr>.GetInstance().GetBoardCell(i + offsetX, j + offsetY - 1);
                        if (_cell != null && _cell.cell_layers.Find(c => { return c.chip_id == chipId; }) != null)
                        {
                            TYPE |= 4;
                        }
                        _cell = SingletonBase<EditorLevelDataMgr>.GetInstance().GetBoardCell(i + offsetX - 1, j + offsetY - 1);
                        if (_cell != null && _cell.cell_layers.Find(c => { return c.chip_id == chipId; }) != null)
                        {
                            TYPE |= 8;
                        }
                        if (TYPE > 0 && TYPE <= 15)
                        {
                            string chipSetName = chipSetPrefix + TYPE;
                            GameInstance gameIns1 = MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(chipSetName, spineType, DisplayLayerHelper.DisplayLayer);
                            gameIns1.SetParent(temp.transform);
                            gameIns1.SetScale(Vector3.one);
                            gameIns1.SetLocalPostion((new Vector3(i, j, 1) + new Vector3(i - 1, j - 1, 1)) * 0.5f);
                            gameIns1.AddLoadedCallBack(gameIns =>
                            {
                                Renderer[] renderers = gameIns.GetComponentsInChildren<Renderer>();
                                if (renderers != null && renderers.Length > 0)
                                {
                                    foreach (var renderer in renderers)
                                    {
                                        renderer.sortingOrder = order;
                                    }
                                }
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tints the grid square green when the chip could go there and red otherwise, at 0.3
        /// alpha.
        /// </summary>
        public void DrawRect(int x, int y, EditorGridPanel gridDrawer, PBChip p_chip)
        {
            if (gridDrawer.IsIndexValid(x, y))
            {
                Rect rect = gridDrawer.GetGridRect(x, y);
                Color color = SingletonBase<EditorLevelDataMgr>.GetInstance().GetColor(x, y, p_chip);
                EditorDrawUtils.DrawFilledQuadInView(gridDrawer.ViewRect, rect, color);
            }
        }

        /// <summary>
        /// Red means no cell or a layer conflict from JustCheckLayer; alpha is 0.3 in both cases.
        /// </summary>
        public Color GetColor(int p_x, int p_y, PBChip p_chip)
        {
            Cell temp = SingletonBase<EditorLevelDataMgr>.GetInstance().GetBoardCell(p_x, p_y);
            Color color = Color.green;
            if (temp == null)
            {
                color = Color.red;
            }
            else if (!temp.JustCheckLayer(p_chip))
            {
                color = Color.red;
            }
            color.a = 0.3f;
            return color;
        }
        /// <summary>
        /// Picks the wall side under the pointer in a cell taken as 100 units wide: the local
        /// position is folded into distances from the nearest vertical and horizontal edges, and
        /// the nearer edge wins. Example: local (50,90) gives 50 and 10, so a horizontal edge with
        /// y above 50 returns 0; local (95,40) gives 5 and 40, so a vertical edge with x above 50
        /// returns 1. Points with both local x and y below offset return -1.
        /// </summary>
        public int GetDir(EditorGridPanel gridDrawer, Vector2 mousePosition, int p_x, int p_y, int offset = 0)
        {
            int x, y;
            gridDrawer.GetGridPos(mousePosition, out x, out y);
            x = x - p_x * 100;
            y = y - p_y * 100;
            int sepc_x = x;
            int sepc_y = y;
            int sepc_dir = -1;
            if (x > 50)
            {
                sepc_x = 100 - x;
            }
            if (y > 50)
            {
                sepc_y = 100 - y;
            }
            if (sepc_x > sepc_y)
            {
                if (y > 50)
                {
                    sepc_dir = 0;
                }
                else
                {
                    sepc_dir = 2;
                }
            }
            else
            {
                if (x > 50)
                {
                    sepc_dir = 1;
                }
                else
                {
                    sepc_dir = 3;
                }
            }
            if (x < offset && y < offset)
            {
                sepc_dir = -1;
            }
            return sepc_dir;
        }
        /// <summary>
        /// 关卡是否可以试玩
        /// </summary>
        /// <returns></returns>
        public bool CheckLevelDataRunable(out string errMsg, out bool runable)
        {
            errMsg = string.Empty;
            runable = false;
            if (!CheckDefaultBirthPoint())
            {
                runable = true;
                errMsg = "Can not use less than 3 colors of chips！！！！";
                return false;
            }
            if (GetBirthPointCount() < 1)
            {
                runable = true;
                errMsg = "have one birthpoint at least！！！！";
                return false;
            }
            // The count EventCount reports for chip id 0 must be at least 10.
            if (SingletonBase<EventCount>.GetInstance().GetCountByChipID(0) < 10)
            {
                runable = true;
                errMsg = "cell is very less！！！！";
                return false;
            }
            if (!Checkgoal())
            {
                runable = true;
                errMsg = "No goals！！！！";
                return false;
            }
            // GoalSetp is unsigned, so this fails only for a limit of 0.
            if (this.GoalSetp <= 0)
            {
                runable = true;
                errMsg = "Minimum amount of moves should be - 1！！！！";
                return false;
            }
            // Results 1 and 2 pass; -1 and 0 fail.
            if (this.CheckTargetInLevel() <= 0)
            {
                runable = true;
                errMsg = "Set goals are not available at the level！！！！";
                return false;
            }
            if (!CheckCameraData())
            {
                runable = true;
                errMsg = "Your camera can not cover all the cell！！！！";
                return false;
            }
            if (!this.CheckCellRange())
            {
                errMsg = "Your Cells width/height is Over！！！！";
                return false;
            }
            // A true result, every birth point blocked, stops the run.
            if (this.CheckAllBirthPointHaveBlock())
            {
                errMsg = "Missing free birth points！！！！";
                return false;
            }
            if (!this.CheckCellReachable())
            {
                errMsg = "There are cells that will not be filled！！！！";
                return true;
            }
            return true;
        }
        #endregion
        #endregion
    }
}
