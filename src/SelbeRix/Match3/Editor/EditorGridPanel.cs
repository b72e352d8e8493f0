/*
 * Runs the level editor's grid view, which can be panned and zoomed. It sizes itself from
 * EditorUIConfig, pans ContentRTF on drag, zooms it with the scroll wheel around the mouse, and on
 * each repaint draws the grid lines and the outline of the valid cell area. GetGridIdx maps screen
 * points to cell indices and GetGridRect maps them back; both are offset by
 * ContentRTF.anchoredPosition and scaled by its zoom. Start sizes the panel and schedules SetGrid,
 * which records the view's screen origin and initializes the rulers. OnGUI then recomputes the
 * first visible cell and the sub-cell offset and pushes them to the rulers whenever
 * _needUpdateRuler is set. A press either starts a brush stroke on EditorBrush.Current or, when
 * none starts, leaves the drag free to pan.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SelbeRix.Common;
using SelbeRix.Config;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
    public class EditorGridPanel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Rulers are initialized in SetGrid and refreshed by UpdateRuler, which skips rulers whose
        /// GameObject is inactive.
        /// </summary>
        public EditorGridRulerPanel[] Rulers;

        //Grid或者ChipPanel移动
        public RectTransform GridChipPanelRTF;

        //Content移动RectTransform
        public RectTransform ContentRTF;

        ////初始开始位置
        private int _originViewStartGridX;
        /// <summary>
        /// Index bases: OnGUI derives _viewStartGridX from these by subtracting the whole-cell
        /// content offset, and _viewStartGridY by adding it.
        /// </summary>
        private int _originViewStartGridY;

        //格子参数
        private Vector2 _originGridSize;
        /// <summary>
        /// On-screen cell size in pixels is GridSize times the content scale times _screenScale.
        /// For example, 100 × 0.5 × 0.5 = 25 pixels at half zoom on a 960-pixel-wide screen.
        /// </summary>
        private Vector2 _runtimeGridSize;

        //缩放系数
        private float _zoomFactor;

        //Grid RectTransform
        private RectTransform _rectTransform;

        ////Grid Panel 实际坐标
        private Vector2 _originPosition;
        ////Grid Panel 实际尺寸
        private Vector2 _screenSize;

        ////移动起始偏移值
        Vector2 _startOffset;

        //////绘制参数
        ////绘制起始偏移
        Vector2 _drawGridOffset = Vector2.zero;
        ////绘制Grid
        Rect _gridRect = new Rect();
        ////有效绘制范围
        Rect _drawValidRect = new Rect();
        Color _drawValidColor = Color.red;
        Color _drawGuideColor = Color.green;

        //当前起始点坐标 像素
        int _viewStartGridX;
        int _viewStartGridY;

        //屏幕缩放系数
        float _screenScale;

        /// <summary>
        /// Screen-space view rectangle with the same bounds IsPositionValid tests; it is empty
        /// until SetGrid fills _screenSize.
        /// </summary>
        public Rect ViewRect
        {
            get {
                return new Rect() { position = _originPosition, size = this._screenSize * _screenScale };
            }
        }

        public Rect Rect {
            get {
                return _rectTransform.rect;
            }
        }

        public Vector2 ScreenSize {
            get {  return _screenSize; }
        }

        public float ScreenScale {
            get { return _screenScale; }
        }

        public Vector2 StartOffset {
            get { return _startOffset; }
        }

        public int StartGridX {
            get { return _viewStartGridX; }
        }

        public int StartGridY {
            get { return _viewStartGridY; }
        }

        public Vector2 RuntimeGridSize {
            get { return _runtimeGridSize; }
        }

        public int OriginViewStartGridX {
            get { return _originViewStartGridX; }
        }

        public int OriginViewStartGridY {
            get { return _originViewStartGridY; }
        }

        public Vector2 OriginPosition {
            get { return _originPosition; }
        }

        public Vector2 OriginGridSize {
            get { return _originGridSize; }
        }

        /// <summary>
        /// Cell size in the panel's local units at the current zoom, read from
        /// ContentRTF.localScale.x for both axes; unlike _runtimeGridSize, it leaves out
        /// _screenScale.
        /// </summary>
        public Vector2 ZoomedOriginGridSize {
            get { return _originGridSize * ContentRTF.localScale.x; }
        }
        /// <summary>
        /// Panel size in unscaled units: ColumnCount cells wide and RowCount cells high, each
        /// GridSize across.
        /// </summary>
        private float m_width;
        private float m_height;
        /// <summary>
        /// Set by MakeViewCenter and consumed by the next OnGUI call that runs while the grid is
        /// shown.
        /// </summary>
        private bool _needCenterView = false;
        /// <summary>
        /// Marks that the content moved or zoomed. OnGUI then recomputes offsets even outside
        /// Repaint, calls UpdateRuler and clears the flag.
        /// </summary>
        private bool _needUpdateRuler = false;

        private void Start()
        {
            EditorGridChipPanel chipPanel = GridChipPanelRTF.GetComponent<EditorGridChipPanel>();
            _rectTransform = this.GetComponent<RectTransform>();

            // The column base is a fixed -500; the row base depends on the level height, e.g.
            // RowCount 9 gives 9 - 1 - 500 = -492.
            _originViewStartGridX = -HALF_MAX_GRID_INDEX_COUNT;
            _originViewStartGridY = EditorUIConfig.Inst.RowCount - 1 - HALF_MAX_GRID_INDEX_COUNT;

            _zoomFactor = 1;
            _originGridSize = new Vector2(EditorUIConfig.Inst.GridSize, EditorUIConfig.Inst.GridSize);
            // Scale relative to a 1920-pixel-wide reference, e.g. 2 on a 3840-pixel screen; it
            // turns unscaled units into screen pixels.
            _screenScale = Screen.width / 1920f;
            _runtimeGridSize = _originGridSize * _screenScale;

            m_width = EditorUIConfig.Inst.ColumnCount * _originGridSize.x;
            m_height = EditorUIConfig.Inst.RowCount * _originGridSize.y;

            _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_width);
            _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_height);


            // Invoke finds SetGrid by its name string, so renaming the method breaks the call
            // without a compile error. Until it runs, _screenSize and _originPosition are zero, so
            // IsPositionValid rejects every point except the exact origin.
            Invoke("SetGrid", 0.3f);


        }

        /// <summary>
        /// Captures the panel's lower-left corner in screen pixels and its unscaled size, places
        /// ContentRTF at the centred position, sets up every ruler and then flags a ruler refresh.
        /// </summary>
        void SetGrid()
        {
            Rect rect = _rectTransform.rect;
            _screenSize = rect.size;
            _originPosition = rect.position;
            _originPosition = _rectTransform.TransformPoint(_originPosition);//转世界坐标
            // Converted through the editor camera; IsPositionValid, _gridRect and _drawValidRect
            // all measure from this screen point.
            _originPosition = RectTransformUtility.WorldToScreenPoint(EditorUIConfig.Inst.Camera, _originPosition);

            _startOffset = Vector2.zero;

            // One step outside the bases (column base - 1, row base + 1), which is what OnGUI
            // yields for a zero content offset.
            _viewStartGridX = _originViewStartGridX - 1;
            _viewStartGridY = _originViewStartGridY + 1;

            // Puts the lower-left corner of cell (500, -500), the middle of the index range
            // IsIndexValid accepts, at the panel's local origin; it uses unscaled cell size.
            ContentRTF.anchoredPosition = new Vector2(-HALF_MAX_GRID_INDEX_COUNT * _originGridSize.x, HALF_MAX_GRID_INDEX_COUNT * _originGridSize.y);

            for (int i = 0; i < Rulers.Length; i++)
            {
                Rulers[i].Initialize();
            }

            _needUpdateRuler = true;
        }

        /// <summary>
        /// 关卡坐标系，根据关卡坐标索引获得真实坐标位置，返回中心点
        /// 关卡坐标x向右，y向上
        /// </summary>
        public Vector3 ChipPosition(int x, int y)
        {
            // Works in unscaled content units, ignoring zoom and panning: x = 2 with GridSize 100
            // gives 250, the centre of that cell.
            Vector3 pos = Vector3.zero;
            int resultX = (x);
            pos.x = (resultX + 0.5f) * _originGridSize.x;
            int resultY = (y);
            pos.y = (resultY + 0.5f) * _originGridSize.y;

            return pos;
        }


        /// <summary>
        /// 关卡坐标系，根据关卡坐标索引获得编辑器窗口Grid位置
        /// 关卡坐标系x向右，y向上
        /// Grid移动位置为Content
        /// </summary>
        public Rect GetGridRect(int x, int y)
        {
            // Takes the cell's lower-left corner in panel units from the zoomed size plus the
            // content offset, then converts it to screen pixels; the size is already in pixels via
            // _runtimeGridSize.
            Rect rect = new Rect();
            int result = (x);
            rect.x = result * ZoomedOriginGridSize.x;
            int result2 = (y);
            rect.y = result2 * ZoomedOriginGridSize.y;

            //Content移动
            rect.position += ContentRTF.anchoredPosition;

            rect.position = _rectTransform.TransformPoint(rect.position);//转世界坐标
            rect.position = RectTransformUtility.WorldToScreenPoint(EditorUIConfig.Inst.Camera, rect.position);
            rect.size = _runtimeGridSize;
            return rect;
        }

        /// <summary>
        /// Inverse of GetGridRect: the screen point becomes a panel-local point, the content offset
        /// is subtracted, and the result is divided by the zoomed cell size and floored. Floor
        /// rounds negative values down, so local offsets (150, -250) with 100-unit cells give x =
        /// 1, y = -3. Returns false with (0, 0) when the point cannot be projected onto the panel
        /// plane.
        /// </summary>
        public bool GetGridIdx(Vector2 screenPoint, out int x, out int y)
        {
            x = 0;
            y = 0;
            Vector2 localPoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, screenPoint, EditorUIConfig.Inst.Camera, out localPoint))
            {
                Vector2 content_pos = ContentRTF.anchoredPosition;
                float realX = localPoint.x - content_pos.x;
                float realY = localPoint.y - content_pos.y;

                realX /= ZoomedOriginGridSize.x;
                realY /= ZoomedOriginGridSize.y;
                x = Mathf.FloorToInt(realX);
                y = Mathf.FloorToInt(realY);
                return true;
            }
            return false;
        }

        //在Content里的坐标  全屏坐标的100倍
        public bool GetGridPos(Vector2 screenPoint, out int x, out int y)
        {
            // Same mapping as GetGridIdx, but multiplied by 100 before flooring, so results are in
            // hundredths of a cell: 1.5 cells becomes 150.
            x = 0;
            y = 0;
            Vector2 localPoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, screenPoint, EditorUIConfig.Inst.Camera, out localPoint))
            {
                Vector2 content_pos = ContentRTF.anchoredPosition;
                float realX = localPoint.x - content_pos.x;
                float realY = localPoint.y - content_pos.y;

                realX /= ZoomedOriginGridSize.x;
                realY /= ZoomedOriginGridSize.y;

                realX *= 100;
                realY *= 100;

                x = Mathf.FloorToInt(realX);
                y = Mathf.FloorToInt(realY);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Inclusive bounds test of a screen point against the view rectangle that starts at
        /// _originPosition and has size _screenSize × _screenScale.
        /// </summary>
        public bool IsPositionValid(Vector2 pos)
        {
            Vector2 viewSize = _screenSize * _screenScale;
            if (pos.x < _originPosition.x || pos.x > _originPosition.x + viewSize.x ||
                    pos.y < _originPosition.y || pos.y > _originPosition.y + viewSize.y)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// IsIndexValid accepts columns 0 to 999 and rows -1000 to -1; the valid area OnGUI
        /// computes spans 1000 cells from the content anchor.
        /// </summary>
        private const int MAX_GRID_INDEX_COUNT = 1000;
        private const int HALF_MAX_GRID_INDEX_COUNT = 500;

        /// <summary>
        /// 获取指定gridIndex是否在Grid绘制范围之内
        /// </summary>
        public bool IsIndexValid(int x, int y)
        {
            // Needs both the index range and an overlap, edges included, between the cell's screen
            // rect and _drawValidRect. _drawValidRect matches the current pan and zoom only after
            // OnGUI has recomputed it.
            Rect nextRect = GetGridRect(x, y);
            if (x >= 0 && nextRect.x <= _drawValidRect.x + _drawValidRect.width && nextRect.x + nextRect.width >= _drawValidRect.x &&
                x < MAX_GRID_INDEX_COUNT && y < 0 && nextRect.y <= _drawValidRect.y + _drawValidRect.height && nextRect.y + nextRect.height >= _drawValidRect.y && y >= -MAX_GRID_INDEX_COUNT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only sets a flag; the move happens in OnGUI, and only while the grid is shown.
        /// </summary>
        public void MakeViewCenter()
        {
            _needCenterView = true;
        }
        /// <summary>
        /// Unity calls this once per GUI event, several times a frame. Offsets are recomputed on
        /// Repaint or when a change is flagged, and drawing happens only on Repaint.
        /// </summary>
        private void OnGUI()
        {
            Vector2 mousePosition = Input.mousePosition;
            int show_x, show_y;
            if (GetGridIdx(mousePosition, out show_x, out show_y))
            {
                // Shows the index of the hovered cell. The shared skin font size is restored
                // afterwards so other IMGUI labels keep their size.
                GUILayout.Space(100);
                int fontSize = GUI.skin.label.fontSize;
                GUI.skin.label.fontSize = 36;
                GUI.Label(new Rect(200, 100, 300, 100), (show_x) + " " + (show_y));
                GUI.skin.label.fontSize = fontSize;
            }

            // Nothing below runs while EditorUIMgr hides the grid, including brush drawing and
            // ruler updates.
            if (MonoBehaviourSingleton<EditorUIMgr>.GetInstance()._showGrid)
            {
                // Recentering writes an absolute position scaled by the current zoom, so repeating
                // it in several GUI events of one frame gives the same result.
                if (Input.GetKeyDown(KeyCode.Space) || _needCenterView)
                {
                    _needCenterView = false;
                    ContentRTF.anchoredPosition = new Vector2(-HALF_MAX_GRID_INDEX_COUNT * ZoomedOriginGridSize.x, HALF_MAX_GRID_INDEX_COUNT * ZoomedOriginGridSize.y);
                    _needUpdateRuler = true;
                }

                //缩放
                if (Event.current.isScrollWheel)
                {
                    Vector3 anchorPos;
                    // The world point under the mouse becomes the zoom anchor; if the mouse ray
                    // misses the panel plane, no zoom happens.
                    if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_rectTransform, Input.mousePosition, EditorUIConfig.Inst.Camera, out anchorPos))
                    {
                        //以鼠标位置锚点
                        float lastScale = ContentRTF.localScale.x;
                        Vector3 zoomingOffset = ContentRTF.position - anchorPos;

                        Vector3 scale = Vector3.zero;
                        Vector2 delta = Event.current.delta;
                        // A negative delta.y multiplies the factor by GridZoomSpeed and any other
                        // wheel movement divides it; the result is clamped to 0.2 to 1.
                        if (delta.y < 0)
                        {
                            _zoomFactor *= EditorUIConfig.Inst.GridZoomSpeed;

                            if (_zoomFactor > 1)
                            {
                                _zoomFactor = 1;
                            }
                        }
                        else
                        {
                            _zoomFactor /= EditorUIConfig.Inst.GridZoomSpeed;

                            if (_zoomFactor < 0.2f)
                            {
                                _zoomFactor = 0.2f;
                            }
                        }
                        scale.Set(1, 1, 1);
                        scale *= _zoomFactor;

                        ContentRTF.localScale = scale;

                        // Scaling the content-to-anchor vector by new scale over old scale keeps
                        // the point under the mouse fixed: a 100-unit offset going from scale 1 to
                        // 0.5 becomes 50.
                        Vector3 pos = anchorPos + zoomingOffset * (_zoomFactor / lastScale);

                        ContentRTF.position = pos;

                        _needUpdateRuler = true;
                    }
                }
                // Runs on every Repaint and on any event after a flagged change, so the ruler
                // update below always sees fresh values.
                if (_needUpdateRuler || Event.current.type == EventType.Repaint)
                {
                    float scale = ContentRTF.localScale.x;
                    _runtimeGridSize.x = _originGridSize.x * scale * _screenScale;
                    _runtimeGridSize.y = _originGridSize.y * scale * _screenScale;

                    _gridRect.position = _originPosition;

                    _gridRect.size = new Vector2(_screenSize.x * _screenScale, _screenSize.y * _screenScale);

                    // Screen position of the content anchor, which is the top-left edge of the
                    // valid index area used below.
                    Vector2 content_anchor = RectTransformUtility.WorldToScreenPoint(EditorUIConfig.Inst.Camera, _rectTransform.TransformPoint(ContentRTF.anchoredPosition));
                    _startOffset = ContentRTF.anchoredPosition;

                    // Splits the content offset into whole cells and a signed fraction; the int
                    // cast truncates toward zero, so the branch corrects the start cell for
                    // negative offsets. Example with 100-unit cells: x = -50250 gives -502.5,
                    // whole part -502 and fraction -0.5, so the start column is -500 + 502 = 2.
                    // The fraction wraps to 0.5, giving _startOffset.x = 50.
                    _startOffset.x /= ZoomedOriginGridSize.x;
                    int startGridOffsetX = (int)_startOffset.x;
                    _startOffset.x -= startGridOffsetX;
                    if (_startOffset.x >= 0)
                    {
                        _viewStartGridX = _originViewStartGridX - startGridOffsetX - 1;
                    }
                    else
                    {
                        _viewStartGridX = _originViewStartGridX - startGridOffsetX;
                    }

                    // Wraps the fraction into 0 to 1, so grid lines and rulers shift by a
                    // non-negative sub-cell amount.
                    if (_startOffset.x < 0) _startOffset.x = 1 + _startOffset.x;

                    _drawGridOffset.x = _startOffset.x;
                    _drawGridOffset.x *= _runtimeGridSize.x;

                    // Stored in panel units for the rulers, while _drawGridOffset stays in screen
                    // pixels for DrawGrid.
                    _startOffset.x *= ZoomedOriginGridSize.x;


                    // Same steps for rows, except that a whole-cell offset is added to the row
                    // base instead of subtracted.
                    _startOffset.y /= ZoomedOriginGridSize.y;
                    int startGridOffsetY = (int)_startOffset.y;
                    _startOffset.y -= startGridOffsetY;
                    if (_startOffset.y >= 0)
                    {
                        _viewStartGridY = _originViewStartGridY + startGridOffsetY + 1;
                    }
                    else
                    {
                        _viewStartGridY = _originViewStartGridY + startGridOffsetY;
                    }
                    if (_startOffset.y < 0) _startOffset.y = 1 + _startOffset.y;

                    _drawGridOffset.y = _startOffset.y;
                    _drawGridOffset.y *= _runtimeGridSize.y;

                    _startOffset.y *= ZoomedOriginGridSize.y;


                    // The valid area spans 1000 cells right and down from content_anchor, measured
                    // in screen pixels.
                    float validTop = content_anchor.y;
                    float validBottom = content_anchor.y - MAX_GRID_INDEX_COUNT * _runtimeGridSize.y;
                    float validLeft = content_anchor.x;
                    float validRight = content_anchor.x + MAX_GRID_INDEX_COUNT * _runtimeGridSize.y;

                    // Clamps the valid area to the view rectangle, so the outline and IsIndexValid
                    // stay within the visible panel.
                    _drawValidRect.x = Mathf.Min(_originPosition.x + _gridRect.size.x, Mathf.Max(validLeft, _originPosition.x));
                    _drawValidRect.y = Mathf.Min(_originPosition.y + _gridRect.size.y, Mathf.Max(validBottom, _originPosition.y));
                    _drawValidRect.width = Mathf.Min(_originPosition.x + _gridRect.size.x, validRight) - _drawValidRect.x;
                    _drawValidRect.height = Mathf.Min(_originPosition.y + _gridRect.size.y, validTop) - _drawValidRect.y;
                }

                // Drawing order is grid lines, then the valid-area outline, then the current
                // brush's own overlay on top.
                if (Event.current.type == EventType.Repaint)
                {
                    EditorDrawUtils.DrawGrid(_gridRect, EditorUIConfig.Inst.LineColor, _drawGridOffset, _runtimeGridSize.x, _runtimeGridSize.y, _originGridSize.x, _originGridSize.y);
                    EditorDrawUtils.DrawQuad(_drawValidRect, _drawValidColor, false);

                    if (EditorBrush.Current != null)
                    {
                        EditorBrush.Current.OnGUI(this);
                    }
                }

                // Runs after the recompute above in the same call, so the rulers receive this
                // event's offsets.
                if (_needUpdateRuler)
                {
                    UpdateRuler();
                    _needUpdateRuler = false;
                }
            }
        }

        Vector2 _beginDragPos;
        Vector2 _originAnchorPos;
        bool _drgging;
        bool _brushing = false;
        /// <summary>
        /// A drag that follows a brush-starting press belongs to the brush; any other drag pans.
        /// The press position and content anchor are stored so OnDrag applies the total delta
        /// instead of adding up per-event steps.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (_brushing)
            {
                return;
            }
            _beginDragPos = eventData.position;
            _originAnchorPos = ContentRTF.anchoredPosition;
            _drgging = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_drgging)
            {
                _needUpdateRuler = true;

                // The delta in screen pixels is added directly to anchoredPosition.
                Vector2 delta = eventData.position - _beginDragPos;
                ContentRTF.anchoredPosition = _originAnchorPos + delta;
            }
            else if (EditorBrush.Current != null && _brushing)
            {
                // Brush updates reach only cells that are in view and valid; other positions are
                // skipped without ending the stroke.
                if (IsPositionValid(eventData.position))
                {
                    int x, y;
                    GetGridIdx(eventData.position, out x, out y);
                    if (IsIndexValid(x, y))
                    {
                        EditorBrush.Current.MouseUpdate(this, (eEditorSimulateMouseButton)eventData.button, x, y, eventData.position);
                    }
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (_drgging)
            {
                _drgging = false;
                _needUpdateRuler = true;
                Vector2 delta = eventData.position - _beginDragPos;
                ContentRTF.anchoredPosition = _originAnchorPos + delta;
            }
        }

        /// <summary>
        /// Sends each active ruler the panel-unit sub-cell offset and the start cells from the
        /// latest recompute.
        /// </summary>
        void UpdateRuler()
        {
            for (int i = 0; i < Rulers.Length; i++)
            {
                if (Rulers[i].gameObject.activeSelf)
                {
                    Rulers[i].UpdateRuler(_startOffset, _viewStartGridX, _viewStartGridY);
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {

        }


        /// <summary>
        /// A new press first cancels any unfinished stroke. It starts a new one only when Left
        /// Control and the middle button are up, the point is in view, a brush is selected and the
        /// cell is valid; otherwise _brushing stays false and the following drag pans.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (_brushing)
            {
                if (EditorBrush.Current != null)
                {
                    EditorBrush.Current.Cancel();
                }
            }
            _brushing = false;
            bool m = Input.GetMouseButton(2);     //点击鼠标中键

            //中键移动进行制作时，不需要触发笔刷效果
            if (!Input.GetKey(KeyCode.LeftControl) && IsPositionValid(eventData.position) && !m)
            {
                if (EditorBrush.Current != null)
                {
                    int x, y;
                    GetGridIdx(eventData.position, out x, out y);
                    if (IsIndexValid(x, y))
                    {
                        _brushing = true;
                        EditorBrush.Current.MouseDown(this, (eEditorSimulateMouseButton)eventData.button, x, y, eventData.position);
                    }
                }
            }
        }

        /// <summary>
        /// Ends the stroke only on a valid cell in view; _brushing stays set until the next press
        /// resets it.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (IsPositionValid(eventData.position) && EditorBrush.Current != null && _brushing)
            {
                int x, y;
                GetGridIdx(eventData.position, out x, out y);
                if (IsIndexValid(x, y))
                {
                    EditorBrush.Current.MouseUp(this, (eEditorSimulateMouseButton)eventData.button, x, y, eventData.position);
                }
            }
        }
    }
}
