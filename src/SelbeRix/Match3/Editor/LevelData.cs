/*
 * Keeps one level's editor data (goal, seeds, birth patterns, heroes, cameras and the chess board)
 * and converts it to and from the PBLevelSetting record. Saving builds the record in SaveToPB and
 * writes it as UTF-8 XML under the streaming-assets folder. Loading parses that XML and hands the
 * record to LoadFromPb, which rebuilds cells through GetChessBoard, links the halves of two-square
 * case chips and registers cameras with EditorCameraManager. Edits to the collection goal push
 * E_Editor_UpdateTarget_Temp events through ClientEventManager, and many lists are shared by
 * reference with the record rather than copied.
 */
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace SelbeRix.Match3.Editor
{
    public class LevelData
    {
        public string Folder;
        public string FullPath;
        private string m_LevelId;
        private int m_level_num;
        private string m_level_name;
        private PBLevelGoal m_level_goal;
        private List<string> m_level_background;
        public List<PBCameraInfo> level_cameraData;
        public List<PBSeed> level_seeds;
        /// <summary>
        /// The main birth pattern; it is written first in the saved drop table and read back from
        /// index 0.
        /// </summary>
        public PBBirthPattern level_bp;        
        /// <summary>
        /// Extra birth patterns; on load the drop table entries are sorted into this list and
        /// level_order_bp by pattern type.
        /// </summary>
        public List<PBBirthPattern> level_weight_bp;
        public List<PBBirthPattern> level_order_bp;
        public List<PBBirthPatternGroup> pattern_group;
        public LevelChessBoard level_chessboard;
        public List<PBHero> level_heros;
        public List<PBBirthPattern> level_droptable;
        public Dictionary<Cell, Cell> level_portaldata;
        public ECellwallDir wall_dir;
        public PBLevelBoosters boosters;

        /// <summary>
        /// A new level starts playable: a 30-step limit, a goal of 10 of chip 1, stars at 500/5000/50000, one seed of 0, and
        /// a birth pattern with chips 1 to 6 at equal weight.
        /// </summary>
        public LevelData()
        {
            Folder = String.Empty;
            FullPath = String.Empty;
            m_LevelId = String.Empty;
            m_level_num = -1;
            m_level_name = String.Empty;
            m_level_background = new List<string>();
            // The goal object has to exist before the two setters below, which write into it;
            // ELevelLimit.none falls into the step branch, so the default limit is in steps.
            m_level_goal = new PBLevelGoal();
            SetLevelGoalData(ELevelLimit.none, 0);
            SetCollectionData(null);
            m_level_goal.star_scores.AddRange(new uint[] { 500, 5000, 50000 });
            level_cameraData = new List<PBCameraInfo>();
            level_seeds = new List<PBSeed>();
            PBSeed data = new PBSeed();
            data.seed = 0;
            data.seed_name = "defaule";
            level_seeds.Add(data);
            level_bp = new PBBirthPattern();
            level_bp.pattern_id = 0;
            level_bp.pattern_type = EChipType.CT_BirthPoint;
            PBChipInfo ex = new PBChipInfo();
            ex.chip_id = 1;
            ex.weight = 100;
            level_bp.chips.Add(ex);
            ex = new PBChipInfo();
            ex.chip_id = 2;
            ex.weight = 100;
            level_bp.chips.Add(ex);
            ex = new PBChipInfo();
            ex.chip_id = 3;
            ex.weight = 100;
            level_bp.chips.Add(ex);
            ex = new PBChipInfo();
            ex.chip_id = 4;
            ex.weight = 100;
            level_bp.chips.Add(ex);
            ex = new PBChipInfo();
            ex.chip_id = 5;
            ex.weight = 100;
            level_bp.chips.Add(ex);
            ex = new PBChipInfo();
            ex.chip_id = 6;
            ex.weight = 100;
            level_bp.chips.Add(ex);
            level_weight_bp = new List<PBBirthPattern>();
            level_order_bp = new List<PBBirthPattern>();
            pattern_group = new List<PBBirthPatternGroup>();
            level_chessboard = new LevelChessBoard();
            level_heros = new List<PBHero>();
            level_droptable = new List<PBBirthPattern>();
            level_portaldata = new Dictionary<Cell, Cell>();
        }
        
        public string LevelId { get { return m_LevelId; } set { m_LevelId = value; } }
        
        public int level_num { get { return m_level_num; } set { m_level_num = value; } }

        public string level_name { get { return m_level_name; } set { m_level_name = value; } }

        public PBLevelGoal level_goal { get { return m_level_goal; } set { m_level_goal = value; } }

        public List<string> level_background { get { return m_level_background; } set { m_level_background = value; } }

        //遍历组下面 所有农场的列表信息
        public List<PBBirthPattern> GetHenhouseBirthPatternList()
		{
            // Returns the live list of the first henhouse group, so entries added to it go
            // straight into pattern_group. When no such group exists one is created and appended,
            // and later calls get that same list.
            for(int i = 0; i < pattern_group.Count; ++i)
            {
                if(pattern_group[i].birth_type == EChipType.CT_Henhouse)
                {
                    return pattern_group[i].birth_pattern;
                }
            }
            PBBirthPatternGroup bbg = new PBBirthPatternGroup();
            bbg.birth_type = EChipType.CT_Henhouse;
            bbg.birth_pattern = new List<PBBirthPattern>();
            pattern_group.Add(bbg);
            return bbg.birth_pattern;
		}
        public void Clear()
        {
            // Empties most lists, drops level_bp and clears the shared camera manager; the goal,
            // backgrounds, drop table and portal map are kept, and the board's cells stay in place
            // with only their contents reset.
            if (level_cameraData != null)
                level_cameraData.Clear();
            if (level_seeds != null)
                level_seeds.Clear();
            if (level_weight_bp != null)
                level_weight_bp.Clear();
            if (level_order_bp != null)
                level_order_bp.Clear();
			if (pattern_group != null)
				pattern_group.Clear ();
            level_bp = null;
            if (level_chessboard != null)
                level_chessboard.Clear();
            if (level_heros != null)
                level_heros.Clear();
            SingletonBase<EditorCameraManager>.GetInstance().Clear();
        }

        public void SetLevelGoalData(ELevelLimit p_type, int p_num)
        {
            // A count of 0 picks the default 30. Only limit_seconds selects the time limit; every
            // other type sets limit_steps, and the other limit keeps whatever value it had.
            if(p_type == ELevelLimit.limit_seconds)
            {
                if (p_num == 0)
                {
                    m_level_goal.limit_seconds = 30;
                }
                else
                {
                    m_level_goal.limit_seconds = (uint)p_num;
                }
            }
            else
            {
                if (p_num == 0)
                {
                    m_level_goal.limit_steps = 30;
                }
                else
                {
                    m_level_goal.limit_steps = (uint)p_num;
                }
            }
        }

        public void SetCollectionData(List<PBCollection> p_collections)
        {
            // A non-empty list is stored as given, not copied; null or empty falls back to a goal
            // of 10 of chip 1.
            if(p_collections != null && p_collections.Count > 0)
            {
                m_level_goal.collections = p_collections;
            }
            else
            {
                List<PBCollection> collections = new List<PBCollection>();
                PBCollection collection = new PBCollection();
                collection.chip_id = 1;
                collection.number = 10;
                collections.Add(collection);
                m_level_goal.collections = collections;
            }
        }

        private void GetLevelGoalData(PBLevelGoal p_goal)
        {
            // A missing goal in the record is replaced by the same defaults a new level gets;
            // otherwise the record's goal object is adopted directly.
            if (p_goal == null)
            {
                m_level_goal = new PBLevelGoal();
                level_goal.limit_steps = 30;
                List<PBCollection> collections = new List<PBCollection>();
                PBCollection collection = new PBCollection();
                collection.chip_id = 1;
                collection.number = 10;
                collections.Add(collection);
                level_goal.collections = collections;
                List<uint> star_score = new List<uint>();
                star_score.Add(500);
                star_score.Add(5000);
                star_score.Add(50000);
                level_goal.star_scores = star_score;
            }
            else
            {
                m_level_goal = p_goal;
            }
        }
        //--------------------------------
        //Goal目标
        //--------------------------------
        public uint GetCollectionCount(uint id)
        {
            // Besides returning the target count, this pushes an update event for the matching
            // entry; an id not in the goal returns 0 with no event.
            foreach (PBCollection collection in level_goal.collections)
            {
                if (collection.chip_id == id)
                {
                    object[] param = new object[]{false, collection};
                    MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Editor_UpdateTarget_Temp, true, 0f, param);
                    return collection.number;
                }
            }
            return 0;
        }
        /// <summary>
        /// The first value in the event payload is true when a new entry was created and false when
        /// an existing one changed. Adding 2 to an entry of 5 returns 7; adding 2 for an id not yet
        /// in the goal creates an entry of 2 and returns 2.
        /// </summary>
        public uint AddCollection(uint id, uint count)
        {
            bool isgot = false;
            foreach (PBCollection collection in level_goal.collections)
            {
                if (collection.chip_id == id)
                {
                    collection.number += count;
                    isgot = true;
                    object[] param = new object[]{false, collection};
                    MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Editor_UpdateTarget_Temp, true, 0f, param);
                    return collection.number;
                }
            }
            // Reached only when no entry matched, since a match returns inside the loop.
            if (!isgot)
            {
                PBCollection c = new PBCollection {chip_id = id, number = count};
                level_goal.collections.Add(c);
                object[] param = new object[]{true, c};
                MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Editor_UpdateTarget_Temp, true, 0f, param);
                return count;
            }
            return 0;
        }
        /// <summary>
        /// Subtracts count from the matching entry and returns the new count, e.g. 5 minus 2 gives
        /// 3. Once the count drops to zero or below, the entry is removed, an event still goes out
        /// and 0 is returned; the break matters because the list was just modified inside its own
        /// foreach.
        /// </summary>
        public uint RemoveCollection(uint id, uint count)
        {
            foreach (PBCollection collection in level_goal.collections)
            {
                if (collection.chip_id == id)
                {
                    collection.number -= count;
                    if (collection.number <= 0)
                    {
                        level_goal.collections.Remove(collection);
                        object[] param = new object[]{false, collection};
                        MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Editor_UpdateTarget_Temp, true, 0f, param);
                        break;
                    }
                    object[] param2 = new object[]{false, collection};
                    MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Editor_UpdateTarget_Temp, true, 0f, param2);
                    return collection.number;
                }
            }
            return 0;
        }
        public PBLevelSetting SaveToPB(string levelId = null)
        {
            // Passing null keeps the stored level id; a given id also replaces it.
            if (levelId != null)
            {
                m_LevelId = levelId;
            }
            PBLevelSetting setting = new PBLevelSetting();
            setting.level_id = m_LevelId;
            setting.level_num = (uint)level_num;
            setting.level_name = level_name;
            // Goal, background, heroes, seeds, cameras, pattern groups and each cell's layer list
            // are assigned by reference, so the returned record and this object share those lists.
            setting.level_goal = m_level_goal;
            setting.background = m_level_background;

            if (setting.hero == null)
            {
                setting.hero = new PBLevelHero();
            }
            setting.hero.heroes = level_heros;
            if(level_seeds != null && level_seeds.Count > 0)
            {
                setting.seed_info = new PBSeedInfo();
                // The first seed becomes the fixed seed and the whole list is kept as
                // alternatives.
                setting.seed_info.fixed_seed = level_seeds[0].seed;
                setting.seed_info.alternative_seed = level_seeds;
            }
            setting.cameras = level_cameraData;
            // Order matters: level_bp goes first, then weighted, then ordered patterns; LoadFromPb
            // takes index 0 as level_bp and sorts the rest by pattern type.
            setting.drop_table = new List<PBBirthPattern>();
            setting.drop_table.Add(level_bp);
            for (int i = 0; i < level_weight_bp.Count; i++)
            {
                setting.drop_table.Add(level_weight_bp[i]);
            }
            for (int i = 0; i < level_order_bp.Count; i++)
            {
                setting.drop_table.Add(level_order_bp[i]);
            }
            setting.pattern_group = pattern_group;
            setting.chess_board = new PBChessBoard();
            // Width, height and offsets are copied as they stand; nothing here calls
            // AutoCaculatio, so they must already match the cells.
            setting.chess_board.width = level_chessboard.width;
            setting.chess_board.height = level_chessboard.height;
            setting.chess_board.offset_x = level_chessboard.offset_x;
            setting.chess_board.offset_y = level_chessboard.offset_y;
            setting.chess_board.falling_init = level_chessboard.falling_init;
            // Runs before the cells are copied, so whatever it changes in the cells from level_bp
            // is part of the saved record.
            SingletonBase<UtilLayer>.GetInstance().SetCellsFromBirthPoint(level_chessboard.level_cells, level_bp, false);
            setting.chess_board.cells = new List<PBCell>();
            foreach (Cell cell in level_chessboard.level_cells)
            {
                PBCell cell1 = new PBCell();
                cell1.init_chip_id = cell.init_chip_id;
                cell1.cell_layer = cell.cell_layers;
                // right_wall and bottom_wall are copied to PBCell here, and GetPBCell
                // reads them on load.
                cell1.right_wall = cell.right_wall;
                cell1.bottom_wall = cell.bottom_wall;
                cell1.gravity_side = cell.gravity_side;
                cell1.pos = cell.cell_pos;
                cell1.birth_point = cell.birth_point;
                cell1.collection_point = cell.collection_point;
                cell1.teleporter = cell.teleporter;
                cell1.drop_point = cell.drop_point;
                cell1.BeltTranslatePos = cell.BeltTranslatePos;
                setting.chess_board.cells.Add(cell1);
            }
            return setting;
        }

        /// <summary>
        /// Paths are joined by plain concatenation, so p_path must carry its own separators. The
        /// folder is created if absent, an existing file of the same name is overwritten through
        /// FileMode.Create, and the path and id are also stored in UtilLayer's static fields.
        /// </summary>
        public void SaveToLocalFile(string p_path, string level_id)
        {
            PBLevelSetting setting = SaveToPB(level_id);

            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Editor_RefushData, true, 0f);
            
            string path = string.Format("{0}{1}", AssetPathDefine.StreamingAssetsPath, p_path);
            if(!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string info = string.Format("{0}{1}{2}", AssetPathDefine.StreamingAssetsPath, p_path, level_id);
            UtilLayer.g_level_path = p_path;
            UtilLayer.g_level_name = level_id;
            XmlSerializer xml = new XmlSerializer(setting.GetType());
            FileStream fs = new FileStream(info, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8);
            XmlSerializerNamespaces nameSpace = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops the serializer from adding its
            // default xmlns attributes to the root element.
            nameSpace.Add(string.Empty, string.Empty);
            xml.Serialize(sw, setting, nameSpace);
            fs.Close();
            sw.Close();

            // The save-end and upload events go out only after the file is written, while the
            // refresh event above is pushed before writing.
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Editor_SaveEnd, true, 0f);
            
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_EditorUpLoad, true, 0f);

        }

        /// <summary>
        /// Expects a fresh or cleared instance: weighted and ordered patterns and the board's cells
        /// are appended, not replaced, and Clear does not remove cells, so a second load into the
        /// same object keeps the first level's cells.
        /// </summary>
        public void LoadFromPb(PBLevelSetting pb)
        {
            LevelId = pb.level_id;
            level_num = (int)pb.level_num;
            level_name = pb.level_name;
            level_background = pb.background;
            GetLevelGoalData(pb.level_goal);
            level_droptable = pb.drop_table;
            level_cameraData = pb.cameras;
            if (pb.hero != null)
            {
                level_heros = pb.hero.heroes;
            }
            if(pb.seed_info != null)
            {
                if(pb.seed_info.alternative_seed != null)
                {
                    // Seeds are replaced only when the record has alternatives; otherwise the
                    // current list is kept.
                    level_seeds = pb.seed_info.alternative_seed;
                }
            }
            level_bp = pb.drop_table[0];
            if (pb.drop_table != null && pb.drop_table.Count > 1)
            {
                // Index 0 was taken as level_bp above; later entries whose type is neither weight
                // nor loop go into neither list, though they stay in level_droptable.
                for (int i = 1; i < pb.drop_table.Count; i++)
                {
                    if (pb.drop_table[i].pattern_type == EChipType.CT_BirthPointWeight)
                    {
                        level_weight_bp.Add(pb.drop_table[i]);
                    }
                    else if (pb.drop_table[i].pattern_type == EChipType.CT_BirthPointLoop)
                    {
                        level_order_bp.Add(pb.drop_table[i]);
                    }
                }
            }
			pattern_group = pb.pattern_group;
            GetChessBoard(pb.chess_board);

            //pb.cameras 数据获取
            if (level_cameraData != null && level_cameraData.Count > 0)
            {
                // Each saved camera is registered with EditorCameraManager by its min and max
                // corners.
                for (int i = 0; i < level_cameraData.Count; i++)
                {
                    SingletonBase<EditorCameraManager>.GetInstance().AddCamera(level_cameraData[i].pos_min.x, level_cameraData[i].pos_min.y, level_cameraData[i].pos_max.x, level_cameraData[i].pos_max.y);
                }
            }

        }

        private void GetChessBoard(PBChessBoard pb)
        {
            level_chessboard.width = pb.width;
            level_chessboard.height = pb.height;
            level_chessboard.offset_x = pb.offset_x;
            level_chessboard.offset_y = pb.offset_y;
            level_chessboard.falling_init = pb.falling_init;
            // All cells are built first, so the second pass below can find a case chip's partner
            // square wherever it sits in the list.
            for (int i = 0; i < pb.cells.Count; i++)
            {
                Cell cell = GetPBCell(pb.cells[i]);
                level_chessboard.level_cells.Add(cell);
            }

            for (int i = 0; i < level_chessboard.level_cells.Count; i++)
            {
                Cell cell1 = level_chessboard.level_cells[i];
                foreach (PBCellLayer gSChessData in cell1.cell_layers)
                {
                    PBChip chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(gSChessData.chip_id);
                    // A 1x2 case covers the square one step up in y, a 2x1 case the square one
                    // step right in x; the partner's mastercell points to the square with the case
                    // layer, and the break stops at the first case layer found.
                    if (chip.chip_type == EChipType.CT_Case1x2)
                    {
                        PBCellPos cp1 = new PBCellPos ();
                        cp1.x = cell1.cell_pos.x;
                        cp1.y = cell1.cell_pos.y + 1;
                        Cell cellp1 = Utils.GetCell(level_chessboard.level_cells, cp1);
                        cellp1.mastercell = cell1;
                        break;
                    }
                    else if(chip.chip_type == EChipType.CT_Case2x1)
                    {
                        PBCellPos cp1 = new PBCellPos ();
                        cp1.x = cell1.cell_pos.x + 1;
                        cp1.y = cell1.cell_pos.y;
                        Cell cellp1 = Utils.GetCell(level_chessboard.level_cells, cp1);
                        cellp1.mastercell = cell1;
                        break;
                    }
                }
            }
            // The load-end event carries the rebuilt board as its payload.
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Editor_LoadEnd, true, 0f, level_chessboard);
        }

        /// <summary>
        /// filled_layers_id starts empty rather than being rebuilt from the loaded layers, and the
        /// layer list is the PBCell's own list, shared rather than copied.
        /// </summary>
        Cell GetPBCell(PBCell p_cell)
        {
            return new Cell
            {
                filled_layers_id = new List<int>(),
                cell_pos = p_cell.pos,
                gravity_side = p_cell.gravity_side,
                init_chip_id = p_cell.init_chip_id,
                birth_point = p_cell.birth_point,
                teleporter = p_cell.teleporter,
                collection_point = p_cell.collection_point,
                right_wall = p_cell.right_wall,
                bottom_wall = p_cell.bottom_wall,
                cell_layers = p_cell.cell_layer,
                BeltTranslatePos = p_cell.BeltTranslatePos
            };
        }

        public void Load(string loadfilepath)
        {
            try
            {
                FileStream file = new FileStream(loadfilepath, FileMode.Open);
                StreamReader sr = new StreamReader(file, System.Text.Encoding.UTF8);
                XmlSerializer serializer = new XmlSerializer(typeof(PBLevelSetting));
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // DTD processing is refused and no resolver is set, so the XML cannot pull in DTDs
                // or external entities.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                XmlReader reader = XmlReader.Create(sr, readerSettings);
                PBLevelSetting res = (serializer.Deserialize(reader)) as PBLevelSetting;
                LoadFromPb(res);
                sr.Close();
                file.Close();
            }
            catch (Exception ex)
            {
                // Any failure, from opening the file through LoadFromPb, is logged and swallowed,
                // and fields filled before the failure keep the values they were given.
                DebugWrapper.GetInstance().LogError("Load Error");
                DebugWrapper.GetInstance().Log(ex.ToString());
            }
        }

    }
}
