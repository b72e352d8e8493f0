/*
 * Keeps the editor-side view of one match-3 board cell and of the chips placed on it.
 * EditorGridCell owns what hangs off a cell: a gravity arrow, one portal object per portal type,
 * one wall per edge, and its chips keyed by a uint. Adding or removing a wall also adjusts the
 * current level's collection count for that wall chip. EditorGridChip draws one chip: it offsets
 * multi-cell chips, layers its renderers, and builds grade and index labels that coroutines fill
 * in once Start has created them. The cell's removal methods renumber index-bearing chips so their
 * indices stay contiguous. Pos is a plain integer grid coordinate.
 */
using System.Collections;
using System.Collections.Generic;
using SelbeRix.Config;
using UnityEngine;

/// <summary>
/// Integer grid coordinate, compared by value through Equal because the struct defines no ==
/// operator.
/// </summary>
public struct Pos
{
    public int x;
    public int y;

    public Pos(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public bool Equal(Pos p_pos)
    {
        if (p_pos.x == x && p_pos.y == y)
        {

            return true;
        }

        return false;
    }

    /// <summary>
    /// The two numbers are joined with no separator, so Pos(3, 4) gives "34".
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}{1}", x, y);
    }
}

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// Editor view of one board cell, holding its chips, portals, walls and gravity arrow as
    /// children of its transform.
    /// </summary>
    public class EditorGridCell : MonoBehaviour
    {
        /// <summary>
        /// Chips on this cell; the remove methods find a chip here by type and drop its key.
        /// </summary>
        public Dictionary<uint, EditorGridChip> grid_chips = new Dictionary<uint, EditorGridChip>();
        /// <summary>
        /// At most one portal object per portal type, because SetPortal reuses an existing entry.
        /// </summary>
        public Dictionary<EPortalType, GameObject> portal_obj = new Dictionary<EPortalType, GameObject>();
        /// <summary>
        /// At most one wall per edge, stored with the grade level it was built from.
        /// </summary>
        public Dictionary<ECellwallDir, wallstruct> m_wall_dic = new Dictionary<ECellwallDir, wallstruct>();
        public List<PBChip> chips;
        public ESide gravity_side;

        /// <summary>
        /// Child renderer that draws the gravity arrow; Awake creates it and SetGravity sets its
        /// sprite, color and rotation.
        /// </summary>
        private SpriteRenderer gravity_render;
        private Sprite[] gravity_sprites;

        /// <summary>
        /// Builds the gravity arrow as a hidden child at the cell's centre, then applies the
        /// level's default gravity direction.
        /// </summary>
        void Awake()
        {
            var go = new GameObject("gravity", typeof(SpriteRenderer));
            chips = new List<PBChip>();
            gravity_render = go.GetComponent<SpriteRenderer>();
            if (gravity_render == null)
            {
                go.AddComponent<SpriteRenderer>();
            }
            if (gravity_render != null)
            {
                // The arrow's sorting order comes from the order layer of the gravity chip
                // definition.
                var chip = EditorChipResourceMgr.GetInstance().GetChipByType(EChipType.CT_Gravity);
                gravity_render.sortingOrder = EditorChipResourceMgr.GetInstance().GetOrderLayer(chip.chip_id);
            }
            gravity_sprites = EditorChipResourceMgr.GetInstance().GetSpritesRes(EChipType.CT_Gravity);
            gravity_render.transform.SetParent(transform);
            gravity_render.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // The arrow stays hidden until SetActive(true).
            gravity_render.enabled = false;
            SetGravity(EditorLevelDataMgr.GetInstance().DefaultGravityDir);
        }

        void Start()
        {
        }

        /// <summary>
        /// Shows or hides only the gravity arrow renderer; the cell's GameObject and its other
        /// children stay as they are.
        /// </summary>
        public void SetActive(bool show)
        {
            gravity_render.enabled = show;
        }

        /// <summary>
        /// 设置物体引力
        /// </summary>
        /// <param name="side"></param>
        public void SetGravity(ESide side)
        {
            // Sprite, color and rotation are set only when the side differs from the stored one,
            // so repeating a call does nothing.
            if (gravity_side == side) return;
            gravity_side = side;
            var angle = Utils.GetAngleBySide(gravity_side);
            // The first gravity sprite is always used; the direction is shown by the z rotation
            // and the per-side color.
            gravity_render.sprite = gravity_sprites[0];
            gravity_render.color = Utils.GetColorBySide(gravity_side);
            gravity_render.transform.localEulerAngles = new Vector3(0, 0, angle);
        }

        /// <summary>
        ///根据引力方向 改变出生点出生棋子方向
        /// </summary>
        /// <param name="obj"></param>
        public void SetBirthPointGravity(GameObject obj)
        {
            // A null object is ignored; otherwise its local z rotation is set to match this cell's
            // gravity side.
            if (obj != null)
            {
                var angle = Utils.GetAngleBySide(gravity_side);
                obj.transform.localEulerAngles = new Vector3(0, 0, angle);
            }
        }

        /// <summary>
        /// 设置入口
        /// </summary>
        /// <param name="p_side"></param>
        public void SetPortal(EPortalType type, ESide p_side)
        {
            // The first call for a type fetches a new object from the resource manager; later
            // calls for that type only rotate the existing object.
            var angle = Utils.GetAngleBySide(p_side);

            if (!portal_obj.ContainsKey(type))
            {
                var go = EditorChipResourceMgr.GetInstance().GetPortalGameObjectRes(type);
                go.transform.SetParent(transform);
                go.transform.localPosition = Vector3.zero;
                // The cell's world scale is used as the portal's local scale.
                go.transform.localScale = transform.lossyScale;
                go.transform.localEulerAngles = new Vector3(0, 0, angle);
                go.SetActive(true);
                portal_obj.Add(type, go);
            }
            else
            {
                GameObject value;
                portal_obj.TryGetValue(type, out value);
                value.transform.localEulerAngles = new Vector3(0, 0, angle);
            }
            // Reactivates the portal in both branches, so a hidden existing portal is shown again.
            portal_obj[type].SetActive(true);
        }

        public void RemovePortal(EPortalType type)
        {
            // A portal of this type must already be present, because the Dictionary indexer throws
            // KeyNotFoundException for a missing key.
            if (portal_obj[type] == null) return;
            // The object is only deactivated, not destroyed, and its entry is dropped, so the next
            // SetPortal for this type fetches a new object.
            portal_obj[type].SetActive(false);
            portal_obj.Remove(type);
        }

        /// <summary>
        /// Places a wall of the given grade level on one edge of the cell, replacing any wall of
        /// another level already on that edge.
        /// </summary>
        public void SetWall(PBChip chip, ECellwallDir p_dir, int p_level, bool autoCountCollecting)
        {
            if (m_wall_dic != null)
            {
                if (m_wall_dic.ContainsKey(p_dir))
                {
                    wallstruct value;
                    m_wall_dic.TryGetValue(p_dir, out value);
                    // Asking for the level already on that edge logs an error and leaves the wall
                    // unchanged.
                    if (value.m_level == p_level)
                    {
                        DebugWrapper.GetInstance().LogError("Same level");
                        return;
                    }

                    // A replaced wall is cleared without touching the collection count, because
                    // the edge was already counted once.
                    value.m_obj.Clear();
                    m_wall_dic.Remove(p_dir);
                }
                else if (autoCountCollecting)
                {
                    // Only a wall on an edge that had none adds one to the level's collection
                    // count, and only when autoCountCollecting is set.
                    EditorLevelDataMgr.GetInstance().CurrentLevel.AddCollection(chip.chip_id, 1);
                }
            }

            // p_level indexes the chip's grade resources, so it must be within that list's range.
            var assetBundlePath = chip.grade_resource[p_level];

            var partner = Common.MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(assetBundlePath,
            GameInstance.EType.Wall,
            LayerMask.NameToLayer("ChessBoard"));

            partner.SetParent(transform);
            partner.SetScale(Vector3.one);

            Vector3 m_pos = Vector3.zero;

            // Half-unit offsets put the wall on the matching edge of the cell at z = 1. Left and
            // right walls are turned by -90 degrees, so for example a right wall sits at (0.5, 0,
            // 1). Any other direction leaves the wall at the cell centre.
            switch (p_dir)
            {
                case ECellwallDir.top:
                    m_pos = new Vector3(0f, 0.5f, 1f);
                    break;
                case ECellwallDir.right:
                    partner.SetRotation(Quaternion.Euler(0, 0, -90));
                    m_pos = new Vector3(0.5f, 0, 1f);
                    break;
                case ECellwallDir.bottom:
                    m_pos = new Vector3(0f, -0.5f, 1f);
                    break;
                case ECellwallDir.left:
                    partner.SetRotation(Quaternion.Euler(0, 0, -90));
                    m_pos = new Vector3(-0.5f, 0, 1f);
                    break;
            }
            partner.SetLocalPostion(m_pos);
            m_wall_dic.Add(p_dir, new wallstruct(partner, p_level));
        }

        /// <summary>
        /// Clears and forgets the wall on that edge and subtracts one from the level's collection
        /// count; an empty edge does nothing.
        /// </summary>
        public void RemoveWall(PBChip chip, ECellwallDir p_dir)
        {
            wallstruct value;
            if (m_wall_dic != null && m_wall_dic.ContainsKey(p_dir) && m_wall_dic.TryGetValue(p_dir, out value))
            {
                value.m_obj.Clear();
                m_wall_dic.Remove(p_dir);
                EditorLevelDataMgr.GetInstance().CurrentLevel.RemoveCollection(chip.chip_id, 1);
            }
        }

        /// <summary>
        /// Removes the random or group chip whose index equals index, or shifts a chip with a
        /// higher index down by one so indices stay contiguous.
        /// </summary>
        public void RemoveRandomChip(EChipType group_Type, int index)
        {
            EditorGridChip chip = null;
            uint key = 0;
            var enumerator = grid_chips.GetEnumerator();
            // Scans every chip and keeps the last one of the requested type met in enumeration
            // order.
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                if (current.Value.chip.chip_type == group_Type)
                {
                    chip = current.Value;
                    key = current.Key;
                }
            }
            if (chip == null) return;
            if (chip.brithpoint_indx == index)
            {
                var tmpchip = EditorChipResourceMgr.GetInstance().GetChipByType(group_Type);
                // Deletion happens only when a chip definition exists for the type. The event is
                // pushed with that chip id before the chip's GameObject is destroyed and its key
                // removed.
                if (tmpchip != null)
                {
                    var args = new object[]{
                                  tmpchip.chip_id,
                                  false
                              };
                    SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.Common.ClientEvents.ClientEventManager>.instance
                            .PushEvent4ChipId(tmpchip.chip_id, true, 0, args);
                    DestroyImmediate(chip.gameObject);
                    grid_chips.Remove(key);
                }
            }
            else if (chip.brithpoint_indx > index)
            {
                // Random and group chips carry their group index (SetIndex, as when placed).
                chip.SetIndex(chip.brithpoint_indx - 1);
            }
        }

        /// <summary>
        /// Works the same way as RemoveRandomChip, but for birth point chips.
        /// </summary>
        public void RemoveBrithPoint(EChipType brithpoint_Type, int index)
        {
            EditorGridChip chip = null;
            uint key = 0;
            var enumerator = grid_chips.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                if (current.Value.chip.chip_type == brithpoint_Type)
                {
                    chip = current.Value;
                    key = current.Key;
                }
            }
            if (chip == null) return;
            if (chip.brithpoint_indx == index)
            {
                var tmpchip = EditorChipResourceMgr.GetInstance().GetChipByType(brithpoint_Type);
                if (tmpchip != null)
                {
                    var args = new object[]{
                                  tmpchip.chip_id,
                                  false
                              };
                    SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.Common.ClientEvents.ClientEventManager>.instance
                            .PushEvent4ChipId(tmpchip.chip_id, true, 0, args);
                    DestroyImmediate(chip.gameObject);
                    grid_chips.Remove(key);
                }
            }
            else if (chip.brithpoint_indx > index)
            {
                // Example: after removing index 2, a birth point with index 3 becomes 2, while one
                // with index 1 is left as it is.
                chip.SetIndex(chip.brithpoint_indx - 1);
            }
        }
    }

    // NOTE: 物体
    public class EditorGridChip : MonoBehaviour
    {
        /// <summary>
        /// Definition of the chip this object draws; Start and SetLevel branch on its chip_type.
        /// </summary>
        public PBChip chip;
        private SpriteRenderer render;
        private TextMesh m_gradeText;
        private TextMesh m_indexText;
        private Sprite[] sprites;
        /// <summary>
        /// Index shown in the index label, kept for chips whose SetLevel value is an index rather
        /// than a grade.
        /// </summary>
        public int brithpoint_indx = 0;

        /// <summary>
        /// Positions the chip, layers its renderers, builds the grade and index labels, and adds a
        /// "forbiden" overlay to non-auto-filling block chips.
        /// </summary>
        void Start()
        {
            // Multi-cell case chips are shifted half a unit toward +y, +x or both, so a 2x2 case
            // sits at (0.5, 0.5, 0).
            if (chip.chip_type == EChipType.CT_Case1x2)
            {
                transform.localPosition = Vector3.zero + new Vector3(0, 0.5f, 0);
            }
            else if (chip.chip_type == EChipType.CT_Case2x1)
            {
                transform.localPosition = Vector3.zero + new Vector3(0.5f, 0, 0);
            }
            else if (chip.chip_type == EChipType.CT_Case2x2)
            {
                transform.localPosition = Vector3.zero + new Vector3(0.5f, 0.5f, 0);
            }
            else
            {
                transform.localPosition = Vector3.zero;
            }
            var oplayer = EditorChipResourceMgr.GetInstance().GetOrderLayer(chip.chip_id);
            render = GetComponent<SpriteRenderer>();
            var chiList = GetComponentsInChildren<SpriteRenderer>();
            if (chiList != null)
            {
                foreach (var sp in chiList)
                {
                    if (render != sp)
                    {
                        // Child sprites keep their own order and gain the chip's order layer, so
                        // their stacking relative to each other is preserved.
                        sp.sortingOrder += oplayer;
                    }
                }
            }
            var mes = GetComponent<Renderer>();
            if (mes != null)
            {
                mes.sortingOrder = oplayer;
            }
            // Grade label: blue and anchored upper-left, drawn 10 orders above the chip.
            GameObject m_numObject = new GameObject("gradeText", typeof(TextMesh));
            m_gradeText = m_numObject.GetComponent<TextMesh>();
            var gr = m_gradeText.GetComponent<MeshRenderer>();
            gr.sortingOrder = oplayer + 10;
            m_gradeText.transform.SetParent(this.transform);
            m_gradeText.transform.localPosition = Vector3.zero;
            m_gradeText.transform.localEulerAngles = Vector3.zero;
            m_gradeText.offsetZ = -10f;
            m_gradeText.text = string.Empty;
            m_gradeText.characterSize = 0.1f;
            m_gradeText.fontSize = 50;
            m_gradeText.color = Color.blue;
            m_gradeText.anchor = TextAnchor.UpperLeft;
            //索引
            GameObject m_indObject = new GameObject("numText", typeof(TextMesh));
            // Index label: white and anchored lower-centre, at the same order as the grade label.
            m_indexText = m_indObject.GetComponent<TextMesh>();
            gr = m_indexText.GetComponent<MeshRenderer>();
            gr.sortingOrder = oplayer + 10;
            m_indexText.transform.SetParent(this.transform);
            m_indexText.transform.localPosition = Vector3.zero;
            m_indexText.transform.localEulerAngles = Vector3.zero;
            m_indexText.offsetZ = -10f;
            m_indexText.text = string.Empty;
            m_indexText.characterSize = 0.1f;
            m_indexText.fontSize = 50;
            m_indexText.color = Color.white;
            m_indexText.anchor = TextAnchor.LowerCenter;
            var proper = EditorChipResourceMgr.GetInstance().GetChipPropertiesById(chip.chip_id);
            // The overlay is drawn 20 orders above the chip's own Renderer at 0.8 scale, and it
            // reads that Renderer's order, so it relies on the chip having one.
            if (proper != null && proper.auto_filling == false && proper.chip_type == EChipType.CT_Block)
            {
                var sp = new GameObject("sp").AddComponent<SpriteRenderer>();
                sp.transform.parent = this.transform;
                sp.transform.localPosition = Vector3.zero;
                sp.transform.localScale = Vector3.one * 0.8f;
                sp.sortingOrder = mes.sortingOrder + 20;
                sp.gameObject.layer = this.gameObject.layer;
                sp.sprite = EditorChipResourceMgr.GetInstance().GetEditorChipMenuIcon("forbiden");
            }
        }

        /// <summary>
        /// Negative values are ignored. For the four types listed below the value is an index,
        /// which is stored and shown in the index label; for every other type it is a grade shown
        /// in the grade label.
        /// </summary>
        public void SetLevel(int p_level, bool is_lastSprite = false)
        {
            if (p_level < 0) return;
            if (chip.chip_type != EChipType.CT_RedCarpetPath && chip.chip_type != EChipType.CT_Gnomes
            && chip.chip_type != EChipType.CT_ConveyorBelt && chip.chip_type != EChipType.CT_Case2x2)
            {
                StartCoroutine(SetSprite(p_level, is_lastSprite));
            }
            else
            {
                brithpoint_indx = p_level;
                StartCoroutine(SetIndexText(p_level));
            }
        }

        public void SetIndex(int index)
        {
            brithpoint_indx = index;
            StartCoroutine(SetIndexText(index));
        }

        /// <summary>
        /// Only writes the grade label; is_lastSprite does not change what is shown.
        /// </summary>
        IEnumerator SetSprite(int level, bool is_lastSprite)
        {
            yield return StartCoroutine(SetGradeText(level));
        }

        private IEnumerator SetGradeText(int level)
        {
            // Waits one frame at a time until Start has created the label, so SetLevel can be
            // called before Start has run.
            while (m_gradeText == null)
            {
                yield return 0;
            }
            m_gradeText.text = level.ToString();
        }

        private IEnumerator SetIndexText(int level)
        {
            while (m_indexText == null)
            {
                yield return 0;
            }
            m_indexText.text = level.ToString();
        }

        public void ConveyorBelt(int index, ESide side = ESide.Side_None)
        {
            // An index past the end only logs an error and keeps the current sprite. A negative
            // index selects the last sprite. The belt's grade sprites are read on first use (it may
            // come before Start).
            if (sprites == null)
            {
                render = GetComponent<SpriteRenderer>();
                sprites = EditorChipResourceMgr.GetInstance().GetSpritesRes(chip);
            }
            // Example with four sprites: index 4 logs the error, and index -1 selects sprite 3.
            if (index > sprites.Length - 1)
            {
                DebugWrapper.GetInstance().LogError("The ConveyorBelt spriteImage index is out range");
            }
            else
            {
                if (index < 0)
                {
                    index = sprites.Length - 1;
                }
                render.sprite = sprites[index];
            }

            // The angles are world-space.
            if (side == ESide.Side_None || side == ESide.Side_Right)
            {
                this.transform.eulerAngles = new Vector3(0, 0, 0);
            }
            // Top turns the belt by 90 degrees, bottom by -90 and left by 180; side values that
            // are not listed leave the rotation unchanged.
            if (side == ESide.Side_Top)
            {
                this.transform.eulerAngles = new Vector3(0, 0, 90);
            }

            if (side == ESide.Side_Bottom)
            {
                this.transform.eulerAngles = new Vector3(0, 0, -90);
            }
            if (side == ESide.Side_Left)
            {
                this.transform.eulerAngles = new Vector3(0, 0, 180);
            }
        }
    }
}
