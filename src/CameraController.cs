/*
 * Drives an orthographic camera over a grid map. Each frame, Update clamps the zoom and notifies
 * move listeners; unless the camera is locked, a UI-blocked press is active or a scripted move is
 * running, it then passes touches to RealControl. RealControl runs a None/Single/Double touch
 * state machine: one finger drags and, on release, starts the ThrowCamera inertia coroutine, while
 * two fingers pinch-zoom. MoveLimit clamps positions to a world-space rectangle near the top of
 * the map and to grid-space bounds below it. Drags may enter a spring band near those limits, and
 * SpringMove and SpringScale ease the camera back out frame by frame, while MoveToPos and
 * AutoScale run scripted moves and zooms as coroutines.
 */
using SelbeRix.Common.ClientEvents;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// Listeners registered through RegisterMoveCallback are called once per Update, even while the
/// camera is locked, and once per inertia frame in ThrowCamera.
/// </summary>
public delegate void CallbackOnCameraMove();
/// <summary>
/// Called once by MoveCamera after the camera comes within 0.1 of its target; a move stopped by a
/// later MoveToPos never calls it.
/// </summary>
public delegate void CallbackOnCameraMoveToPos();
/// <summary>
/// Expects a Camera on the same GameObject; static fields (instance, camera, lock flag, move
/// listeners) are shared by every instance.
/// </summary>
public class CameraController : MonoBehaviour
{
    public enum ZoomType
    {   // 缩放状态
        Zoomin,
        Zoomout
    };
    private MapManager map;
    /// <summary>
    /// Static, so it holds the Camera of whichever instance started last; CameraSize fetches it
    /// lazily if Start has not run yet.
    /// </summary>
    public static Camera camera;
    /// <summary>
    /// Number of fingers RealControl is currently handling; a touch count above two leaves the mode
    /// unchanged.
    /// </summary>
    public enum TouchType
    {    // 触屏状态
        None = 0,
        Single,
        Double
    };

    public Text touchCount;     //调试显示触摸状态

    public static CameraController instance;

    public float limitRange;    // 中上区域限制范围（相机）（世界坐标）
    /// <summary>
    /// Width of the band inside each movement limit: MoveToPos targets are pulled this far inside,
    /// drag slows and throw decays faster once the camera is in it, and SpringMove eases the camera
    /// back out of it.
    /// </summary>
    public float springRange = 1f;

    public float limitRange_TopLeft;    // 中上区域限制范围（左扇形）（网格）
    public float limitRange_BottomLeft = 15f;// 中上区域限制范围（左扇形）（网格）
    public float limitRange_TopRight;   // 中上区域限制范围（右扇形）（网格）
    public float limitRange_BottomRight = 15f;// 中上区域限制范围（右扇形）（网格）
    /// <summary>
    /// Added to the top tile's top y to give the top edge (a) of the upper rectangle used by
    /// MoveLimit, JudgeMoveSpring and FormatWorldPos.
    /// </summary>
    public float limitRect_HeightOffset;// 中上限制区域高度偏移 
    /// <summary>
    /// Half width (b) of that rectangle: x is kept within ±b, and b also sets where the rectangle
    /// hands over to the grid limits, at top y minus b × tangent.
    /// </summary>
    public float limitRect_WidthOffset ;// 中上限制区域宽度偏移

    public float moveSpeed = 1f;      // 滑动速度
    public float throwSpeed = 1f;    // 投掷速度
    public float scaleSpeed = 3f;   // 缩放速度
    public float minScale = 3f;	// 最小
    public float maxScale = 5f;	// 最大
    /// <summary>
    /// ScaleLimit lets the zoom overshoot minScale and maxScale by this much (2.5 to 5.5 with the
    /// defaults); SpringScale then pulls it back into 3 to 5.
    /// </summary>
    public float scaleSpringRange = .5f;	// 缓冲区

    /// <summary>
    /// Computed in Start from MapEditor.tileRad; turns a horizontal distance into a height along
    /// the map's slanted edge in MoveLimit and GetGridIndexByPos.
    /// </summary>
    private float tangent;          //45度正切值（预处理）
    private float throwSpeed_x;     //摄像机投掷速度(x)
    private float throwSpeed_y;     //摄像机投掷速度(y)

    /// <summary>
    /// Set when a pinch drops to one finger so the remaining finger continues from the last drag
    /// sample instead of jumping; it is subtracted from every later single-finger sample and
    /// cleared on release.
    /// </summary>
    private Vector3 offset;         //摄像机位移偏移
    /// <summary>
    /// Static, so a lock set through any instance or through the client event holds for all of
    /// them.
    /// </summary>
    private static bool locking = false;

    Touch touch1;
    Touch touch2;
    int lastFingerId = -1;
    int currentFingerId;

    private Vector3 mouseDownPos;
    private Vector3 mouseUpPos;
    /// <summary>
    /// Vector3.zero means there is no previous drag sample, so the first move frame after a press
    /// only records the position and the camera does not jump.
    /// </summary>
    private Vector3 mouseLastPos;
    /// <summary>
    /// Drag step of the last frame in world units; on release, half of it times throwSpeed becomes
    /// the starting inertia velocity.
    /// </summary>
    private Vector3 deltaPos;

    /// <summary>
    /// Finger distance from the previous pinch frame, in pixels; 0 means no sample yet, so the
    /// first moved frame of a pinch only records it.
    /// </summary>
    private float lastDistance;
    private TouchType touchMode = TouchType.None;
    /// <summary>
    /// Handles to running coroutines, kept so a new press, pinch or MoveToPos can stop the old one
    /// first.
    /// </summary>
    private IEnumerator throwCamera;
    private IEnumerator scaleCamera;
    private IEnumerator moveCamera;

    /// <summary>
    /// Set on release; while it is true, SpringMove runs each frame and clears it once the camera
    /// has left the spring band.
    /// </summary>
    private bool beginJudgeMoveSpring;
    /// <summary>
    /// Set when a pinch finger lifts; SpringScale runs each frame and clears it once the size is
    /// back within minScale to maxScale.
    /// </summary>
    private bool beginJudgeScaleSpring;
    public static bool IsLock
    {
        get { return locking; }
    }
    /// <summary>
    /// Fetches the Camera component first if the static field is still null, so it works before
    /// Start.
    /// </summary>
    public float CameraSize
    {
        get
        {
            if (camera == null)
                camera = this.GetComponent<Camera>();
            return camera.orthographicSize;
        }
        set
        {
            if (camera == null)
                camera = this.GetComponent<Camera>();
            camera.orthographicSize = value;
        }
    }
    /// <summary>
    /// True while a MoveCamera started with move = true is running; Update skips touch handling
    /// meanwhile.
    /// </summary>
    private bool autoMove = false;
    public Vector3 Position
    {
        get
        {
            return this.transform.position;
        }
    }

    void Awake()
    {
        // locking is static and outlives this object, so each new instance starts unlocked.
        locking = false;
        instance = this;

    }

    public static CameraController GetInstance()
    {
        return instance;
    }


    void Start()
    {
        map = FindObjectOfType<MapManager>();
        camera = this.GetComponent<Camera>();
        tangent = Mathf.Tan(MapEditor.tileRad);
        // The handler reads a bool from the event's first parameter and uses it as the lock state.
        ClientEventManager.GetInstance().RegisterEvent(100003, LockCamera);
    }
    private static event CallbackOnCameraMove moveCallBack;
    void Update()
    {
        // Fallback for sizes more than 1 past a limit, for example after an AutoScale overshoot;
        // it snaps straight to the bound instead of easing.
        if (CameraSize < minScale - 1f)
        {
            CameraSize = minScale;
        }
        else if (CameraSize > maxScale + 1f)
        {
            CameraSize = maxScale;
        }
        // Runs before the lock check, so listeners are notified every frame even while the camera
        // is locked.
        if (moveCallBack != null)
        {
            moveCallBack();
        }
        if (locking)
        {
            return;
        }

        // A press made while the EventSystem has a selected object blocks camera control until the
        // button is released.
        if (Input.GetMouseButtonDown(0) && EventSystem.current.currentSelectedGameObject != null)
        {
            CouldMove = false;
            return;
        }
        if (CouldMove && !autoMove)
        {
            RealControl();
        }

        if (Input.GetMouseButtonUp(0))
        {
            CouldMove = true;
        }
    }
    /// <summary>
    /// While the camera is locked, Update still clamps the size and fires move callbacks but skips
    /// input; coroutines already running carry on.
    /// </summary>
    public void LockCamera(bool state)
    {
        locking = state;
    }

    public void LockCamera(ClientEvent evt)
    {
        locking = evt.GetParameter<bool>(0);
    }

    /// <summary>
    /// Static event: callbacks stay registered across instances until they are unregistered.
    /// </summary>
    public static void RegisterMoveCallback(CallbackOnCameraMove callback)
    {
        moveCallBack += callback;
    }

    public static void UnregisterMoveCallback(CallbackOnCameraMove callback)
    {
        moveCallBack -= callback;
    }


    /// <summary>
    /// Mouse form of a one-finger drag: the scroll wheel changes the size through ScaleLimit, a
    /// press stops inertia and the spring, a drag pans at a third of the speed inside the spring
    /// band, and a release starts ThrowCamera and the spring.
    /// </summary>
    void EditorControl()
    {
        float value = Input.GetAxis("Mouse ScrollWheel");
        // Scrolling up gives a positive axis value, which shrinks the size and zooms in.
        float temp = ScaleLimit(camera.orthographicSize - value);
        camera.orthographicSize = temp;

        if (Input.GetMouseButtonDown(0))
        {
            beginJudgeMoveSpring = false;
            if (throwCamera != null)
            {
                StopCoroutine(throwCamera);
            }

            mouseDownPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        if (Input.GetMouseButtonUp(0))
        {
            throwCamera = ThrowCamera(deltaPos / 2 * throwSpeed);
            StartCoroutine(throwCamera);

            mouseLastPos = Vector3.zero;
            beginJudgeMoveSpring = true;
        }

        if (Input.GetMouseButton(0))
        {
            if (mouseLastPos != Vector3.zero)
            {
                float speed = JudgeMoveSpring(springRange) ? moveSpeed / 3 : moveSpeed;
                deltaPos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - mouseLastPos;

                // The camera moves opposite to the pointer so the map follows it; for example, the
                // pointer moving +0.2 in x moves the camera −0.2 × speed.
                Vector3 pos = MoveLimit(transform.position - deltaPos * speed);
                transform.position = pos;
            }
            mouseLastPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        if (beginJudgeMoveSpring == true)
        {
            SpringMove();
        }
    }

    /// <summary>
    /// First sets touchMode from Input.touchCount, then runs any pending move or scale spring, then
    /// handles a one-finger drag or a two-finger pinch for the current mode.
    /// </summary>
    void RealControl()
    {

        switch (touchMode)
        {
            case TouchType.None:
            case TouchType.Single:
                if (Input.touchCount == 1)
                {
                    touchMode = TouchType.Single;
                }
                else if (Input.touchCount == 2)
                {
                    touchMode = TouchType.Double;
                    offset = Vector3.zero;
                    lastFingerId = currentFingerId;
                }
                else if (Input.touchCount == 0)
                {
                    // All fingers lifted: drag state is cleared so the next touch starts with no
                    // stale sample or step.
                    mouseDownPos = mouseUpPos = mouseLastPos = deltaPos = Vector3.zero;
                    touchMode = TouchType.None;
                    lastFingerId = -1;
                }
                break;
            case TouchType.Double:
                if (Input.touchCount == 0)
                {
                    mouseDownPos = mouseUpPos = mouseLastPos = deltaPos = Vector3.zero;
                    touchMode = TouchType.None;
                    lastFingerId = -1;
                }
                else if (Input.touchCount == 1)
                {
                    touchMode = TouchType.Single;
                    Touch touch = Input.GetTouch(0);
                    // The remaining finger's world position minus the last drag sample, so its
                    // next Moved delta continues from that sample.
                    offset = TransPos(touch.position) - mouseLastPos;
                    // Zeroed so a release right after the pinch throws nothing.
                    deltaPos = Vector3.zero;
                }
                break;
        }

        if (beginJudgeMoveSpring == true)
        {
            SpringMove();
        }

        if (beginJudgeScaleSpring == true)
        {
            SpringScale();
        }

        if (touchMode == CameraController.TouchType.Single)
        {
            touch1 = Input.GetTouch(0);

            currentFingerId = touch1.fingerId;

            switch (touch1.phase)
            {
                // 触摸开始，停止惯性滑动，记录按下的位置
                case TouchPhase.Began:
                    if (throwCamera != null)
                    {
                        StopCoroutine(throwCamera);
                    }

                    mouseDownPos = TransPos(touch1.position);
                    break;

                // 手指离开屏幕，进行惯性滑动
                case TouchPhase.Ended:
                    // A Stationary frame just before lifting zeroes deltaPos, so a finger held
                    // still and then lifted throws nothing.
                    throwCamera = ThrowCamera(deltaPos / 2 * throwSpeed);
                    StartCoroutine(throwCamera);

                    mouseLastPos = Vector3.zero;
                    beginJudgeMoveSpring = true;
                    offset = Vector3.zero;
                    break;

                case TouchPhase.Stationary:
                    deltaPos = Vector3.zero;
                    break;

                case TouchPhase.Moved:
                    if (mouseLastPos != Vector3.zero)
                    {
                        // Sample minus offset minus previous sample gives this frame's world step;
                        // MoveLimit clamps with no inset, so the camera can enter the spring band.
                        deltaPos = TransPos(touch1.position) - offset - mouseLastPos;

                        Vector3 pos = MoveLimit(transform.position - deltaPos * moveSpeed);
                        transform.position = pos;
                    }
                    mouseLastPos = TransPos(touch1.position) - offset;

                    break;
            }
        }
        else if (touchMode == TouchType.Double)
        {
            touch1 = Input.GetTouch(0);
            touch2 = Input.GetTouch(1);

            // 抬起时，请空记录的上次两指距离
            if (touch2.phase == TouchPhase.Began)
            {
                // A second finger touching down cancels the scale spring and any stored scale
                // coroutine.
                beginJudgeScaleSpring = false;
                if (scaleCamera != null)
                {
                    StopCoroutine(scaleCamera);
                }
            }

            if (touch1.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Ended)
            {
                // Either finger lifting resets the pinch sample and starts the scale spring.
                lastDistance = 0f;
                beginJudgeScaleSpring = true;
            }

            if ((touch1.phase == TouchPhase.Moved) && (touch2.phase == TouchPhase.Moved))
            {
                float distance = Vector3.Distance(touch1.position, touch2.position);

                if (lastDistance != 0)
                {
                    // Spreading the fingers shrinks the size and zooms in; for example, a distance
                    // going from 200 to 300 pixels with moveSpeed 1 gives 100 × 0.001 × 1 × 2.5 =
                    // 0.25 less, before ScaleLimit clamps it.
                    float cameraSize = CameraSize - (distance - lastDistance) * 0.001f * moveSpeed * 2.5f;
                    float limitedSize = ScaleLimit(cameraSize);
                    this.CameraSize = limitedSize;
                }
                lastDistance = distance; // 记录此刻两只手指间的距离
            }
        }
    }

    /// <summary>
    /// The coroutine is not stored in scaleCamera, so the pinch's StopCoroutine(scaleCamera) does
    /// not affect it, and two calls can run side by side.
    /// </summary>
    public void AutoScale(float value, float speed = 1f)
    {
        StartCoroutine(AutoScaleCoroutine(value, speed));
    }
    /// <summary>
    /// The step grows each frame by deltaTime × speed / 20, so the zoom speeds up; at 60 fps and
    /// speed 1 the steps are about 0.00083, 0.00167, 0.0025 and so on. It stops on the first frame
    /// at or past the target, can overshoot by one step and does not go through ScaleLimit.
    /// </summary>
    public IEnumerator AutoScaleCoroutine(float target, float speed = 1f)
    {
        float value = 0f;
        if (CameraSize > target)
        {
            while (CameraSize > target)
            {
                value += Time.deltaTime * speed / 20;
                CameraSize -= value;
                yield return null;
            }
        }
        else
        {
            while (CameraSize < target)
            {
                value += Time.deltaTime * speed / 20;
                CameraSize += value;
                yield return null;
            }
        }
    }

    private bool CouldMove = true;


    /// <summary>
    /// Assigning a Vector2 sets z to 0, and the position does not go through MoveLimit.
    /// </summary>
    public void SetPosition(Vector2 pos)
    {
        this.transform.position = pos;
    }

    /// <summary>
    /// Stops any earlier scripted move, then aims at pos with z 0, pulled springRange inside the
    /// limits; move = false leaves touch input active during the move.
    /// </summary>
    public void MoveToPos(Vector3 pos, bool move = true, CallbackOnCameraMoveToPos callback = null, bool uniform = false, float speed = 1f)
    {
        if (moveCamera != null)
        {
            StopCoroutine(moveCamera);
        }
        pos.z = 0f;
        pos = MoveLimit(pos, springRange);
        moveCamera = MoveCamera(pos, move, callback, uniform, speed);
        StartCoroutine(moveCamera);
    }

    /// <summary>
    /// uniform moves 0.1 × speed world units per frame; otherwise each frame covers 10% of the
    /// remaining gap, so 10 units takes 44 frames to fall under 0.1. Only x and y count toward the
    /// distance, and the Vector2 results set z to 0.
    /// </summary>
    IEnumerator MoveCamera(Vector3 pos, bool move = true, CallbackOnCameraMoveToPos callback = null, bool uniform = false, float speed = 1f)
    {
        autoMove = move;
        float lastDistance = 0f;
        float distance = 0f;
        while ((distance = Vector2.Distance(transform.position, pos)) > 0.1f)
        {
            if (uniform)
            {
                transform.position = Vector2.MoveTowards(transform.position, pos, 0.1f * speed);
            }
            else
            {
                transform.position = Vector2.Lerp(transform.position, pos, 0.1f);
            }
            yield return null;
        }

        autoMove = false;
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// While the size is outside minScale to maxScale, moves it 0.1 per frame toward the fixed
    /// bounds 3 and 5.
    /// </summary>
    IEnumerator ScaleSpring()
    {
        while (JudgeScaleSpring() == true)
        {
            if (camera.orthographicSize < 3f)
            {
                camera.orthographicSize += 0.1f;
            }

            else if (camera.orthographicSize > 5f)
            {
                camera.orthographicSize -= 0.1f;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Each frame translates by −speed, clamps with MoveLimit (no inset) and notifies listeners,
    /// then cuts speed by 10%, or by 20% inside the spring band. For example, 0.2 in x decays as
    /// 0.2 × 0.9ⁿ, ends after 29 frames and covers about 1.9 units.
    /// </summary>
    IEnumerator ThrowCamera(Vector3 speed)
    {
        while (Mathf.Abs(speed.x) > 0.01f || Mathf.Abs(speed.y) > 0.01f)
        {

            this.transform.Translate(-speed);
            speed -= speed * 0.1f * (JudgeMoveSpring(springRange) == true ? 2 : 1);

            this.transform.position = MoveLimit(this.transform.position);
            
            if (moveCallBack != null)
            {
                moveCallBack();
            }
            yield return null;
        }
    }

    // 缩放限制（（最小值 - 缓冲）至（最大值 + 缓冲））
    float ScaleLimit(float scale)
    {
        // With the defaults, 2.2 becomes 2.5, 6 becomes 5.5 and 4 stays.
        float ccs = scale;
        if (ccs < minScale - scaleSpringRange)
        {
            ccs = minScale - scaleSpringRange;
        }
        else if (ccs > maxScale + scaleSpringRange)
        {
            ccs = maxScale + scaleSpringRange;
        }
        return ccs;
    }

    // 窗口坐标转世界坐标
    private Vector3 TransPos(Vector3 pos)
    {
        // Touch positions arrive as Vector2, so z is 0 here; Camera.main is used, not the cached
        // camera field.
        return Camera.main.ScreenToWorldPoint(pos);
    }

    // 移动限制
    private Vector3 MoveLimit(Vector3 pos, float springRang = 0f)
    {
        // With no grid container this returns the origin, so a drag, throw or MoveToPos moves the
        // camera to (0,0,0).
        if (MapManager.gridContainer == null)
        {
            return Vector3.zero;
        }
        else
        {
            Vector3 pos2;

            // a - 上限制
            float a = MapManager.gridContainer.TopTile.top.y + limitRect_HeightOffset;

            // b - 左 右限制
            float b = limitRect_WidthOffset;

            // y - 切点Y位置
            float y = MapManager.gridContainer.TopTile.top.y - b * tangent;
            // Above the tangent point the camera is held inside a rectangle in world space; below
            // it, the clamp is done in grid space so the edges follow the diamond-shaped map. The
            // branch depends on the target pos.
            if (pos.y >= y)
            {
                // Caps y at a and x at ±b, each moved inward by springRang; no lower y bound is
                // needed because lower targets go to the grid branch. For example, top y 10,
                // offsets 2 and 4 and tangent 0.5 give a = 12 and a threshold y of 8, and (5, 11)
                // becomes (4, 11).
                pos2 = pos;
                if (pos2.y > a - springRang)
                {
                    pos2.y = a - springRang;
                }
                if (pos2.x < -b + springRang)
                {
                    pos2.x = -b + springRang;
                }
                if (pos2.x > b - springRang)
                {
                    pos2.x = b - springRang;
                }
                return pos2;
            }
            // In grid coordinates each bound is a straight edge of the diamond, so each axis is
            // clamped alone and then converted back; for example, limitRange_BottomLeft 15 with
            // springRang 1 keeps grid x at 16 or more.
            Vector3 pos1 = MapManager.gridContainer.TransCoordinate(pos);
            //下左限制
            if (pos1.x < limitRange_BottomLeft + springRang)
            {
                pos1.x = limitRange_BottomLeft + springRang;
            }

            //下右限制
            if (pos1.y < limitRange_BottomRight + springRang)
            {
                pos1.y = limitRange_BottomRight + springRang;
            }

            //上右限制
            if (pos1.x > MapManager.gridContainer.Max_X - limitRange_TopRight - springRang)
            {
                pos1.x = MapManager.gridContainer.Max_X - limitRange_TopRight - springRang;
            }

            //上左限制
            if (pos1.y > MapManager.gridContainer.Max_Y - limitRange_TopLeft - springRang)
            {
                pos1.y = MapManager.gridContainer.Max_Y - limitRange_TopLeft - springRang;
            }

            pos2 = MapManager.gridContainer.DeTransCoordinate(pos1);

            return pos2;
        }
    }

    /// <summary>
    /// True while the size lies in the overshoot zone that ScaleLimit allows beyond minScale or
    /// maxScale.
    /// </summary>
    private bool JudgeScaleSpring()
    {
        return CameraSize < minScale || CameraSize > maxScale;
    }
    // 移动是否反弹

    private bool JudgeMoveSpring(float Range)
    {
        if (MapManager.gridContainer == null)
        {
            return false;
        }
        // a - 上限制
        float a = MapManager.gridContainer.TopTile.top.y + limitRect_HeightOffset;

        // b - 左 右限制
        float b = limitRect_WidthOffset;

        // y - 切点Y位置
        float y = MapManager.gridContainer.TopTile.top.y - b * tangent;

        if (this.transform.position.y >= y)
        {
            if (this.transform.position.y > a - Range ||
            this.transform.position.x > b - Range ||
            this.transform.position.x < -b + Range)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        Vector3 pos2 = MapManager.gridContainer.TransCoordinate(this.transform.position);
        if (pos2.x < Range + limitRange_BottomLeft ||
          pos2.y < Range + limitRange_BottomRight ||
          pos2.x > MapManager.gridContainer.Max_X - Range - limitRange_TopRight ||
          pos2.y > MapManager.gridContainer.Max_Y - Range - limitRange_TopRight)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    // 判断相机中点是否超出菱形可移动区域
    private bool InRhombus(Vector3 pos, float Range = 0)
    {
        // Returns true when pos, in grid coordinates, lies beyond any of the four bounds moved in
        // by Range, and false otherwise.
        Vector3 pos2 = MapManager.gridContainer.TransCoordinate(pos);
        if (pos2.x < Range + limitRange_BottomLeft ||
          pos2.y < Range + limitRange_BottomRight ||
          pos2.x > MapManager.gridContainer.Max_X - Range - limitRange_TopRight ||
          pos2.y > MapManager.gridContainer.Max_Y - Range - limitRange_TopRight)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    // 判断中点是否在矩形区域内
    private bool InRect(Vector3 pos, float Range = 0)
    {
        // a - 上限制
        float a = MapManager.gridContainer.TopTile.top.y + limitRect_HeightOffset;

        // b - 左 右限制
        float b = limitRect_WidthOffset;

        // True only when y lies strictly between Range and a − Range and |x| is below b − Range;
        // the lower bound is Range, not the handover y used by MoveLimit.
        if (pos.y > Range && pos.y < a - Range && Mathf.Abs(pos.x) < b - Range)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    // 取得距离矩形区域的距离
    private float GetRectDistance()
    {
        // Checks the grid position against the left, bottom-right, top-right and top-left bounds
        // in that order and returns a value for the first one crossed: the grid coordinate itself
        // for the two lower bounds, or Max minus a coordinate for the upper two. It returns 0 when
        // no bound is crossed or there is no grid container.
        if (MapManager.gridContainer == null)
        {
            return 0;
        }
        Vector3 pos2 = MapManager.gridContainer.TransCoordinate(this.transform.position);
        if (pos2.x < limitRange_BottomLeft + springRange)
        {
            return pos2.x;
        }
        else if (pos2.y < limitRange_BottomRight + springRange)
        {
            return pos2.y;
        }
        else if (pos2.x > MapManager.gridContainer.Max_X - limitRange_TopRight + springRange)
        {
            return MapManager.gridContainer.Max_X - pos2.x;
        }
        else if (pos2.y > MapManager.gridContainer.Max_Y - limitRange_TopLeft + springRange)
        {
            return MapManager.gridContainer.Max_Y - pos2.x;
        }
        else
        {
            return 0;
        }
    }

    // 菱形坐标
    private Vector3 FormatRhombusPos(Vector3 pos)
    {
        // Takes a position already in grid coordinates and clamps it to the four bounds moved in
        // by springRange; below the handover y, SpringMove eases toward this.
        if (MapManager.gridContainer == null)
        {
            return Vector3.zero;
        }
        if (pos.x < limitRange_BottomLeft + springRange)
        {
            pos.x = limitRange_BottomLeft + springRange;
        }

        //下右限制
        if (pos.y < limitRange_BottomRight + springRange)
        {
            pos.y = limitRange_BottomRight + springRange;
        }

        //上右限制
        if (pos.x > MapManager.gridContainer.Max_X - limitRange_TopRight - springRange)
        {
            pos.x = MapManager.gridContainer.Max_X - limitRange_TopRight - springRange;
        }

        //上左限制
        if (pos.y > MapManager.gridContainer.Max_Y - limitRange_TopLeft - springRange)
        {
            pos.y = MapManager.gridContainer.Max_Y - limitRange_TopLeft - springRange;
        }

        return pos;
    }

    // 世界坐标
    private Vector3 FormatWorldPos(Vector3 pos)
    {
        // World-space counterpart: caps y at a and x at ±b, each moved in by springRange, with no
        // lower bound.
        if (MapManager.gridContainer == null)
        {
            return Vector3.zero;
        }
        // a - 上限制
        float a = MapManager.gridContainer.TopTile.top.y + limitRect_HeightOffset;

        // b - 左 右限制
        float b = limitRect_WidthOffset;

        // y - 切点Y位置
        float y = MapManager.gridContainer.TopTile.top.y - b * tangent;

        if (pos.y > a - springRange)
        {
            pos.y = a - springRange;
        }
        if (pos.x > b - springRange)
        {
            pos.x = b - springRange;
        }
        if (pos.x < -b + springRange)
        {
            pos.x = -b + springRange;
        }

        return pos;
    }

    // 移动反弹
    private void SpringMove()
    {
        if (MapManager.gridContainer == null)
        {
            return;
        }
        // Eases the camera 10% per frame toward the limits moved in by springRange. For example,
        // with the camera at x = b and springRange 1 the target is b − 1, and after 22 frames the
        // gap is under 0.1, JudgeMoveSpring(0.9) turns false and the spring stops.
        beginJudgeMoveSpring = JudgeMoveSpring(springRange - .1f);

        //宽窗口
        if (beginJudgeMoveSpring == true)
        {
            // a - 上限制
            float a = MapManager.gridContainer.TopTile.top.y + limitRect_HeightOffset;

            // b - 左 右限制
            float b = limitRect_WidthOffset;

            // y - 切点Y位置
            float y = MapManager.gridContainer.TopTile.top.y - b * tangent;
            Vector3 newPos;
            if (this.transform.position.y >= y)
            {
                Vector3 pos2 = FormatWorldPos(this.transform.position);
                newPos = Vector3.Lerp(this.transform.position, pos2, 0.1f);
            }
            else
            {
                //深窗口
                Vector3 pos1 = MapManager.gridContainer.TransCoordinate(this.transform.position);
                pos1 = FormatRhombusPos(pos1);
                // Interpolating in grid coordinates makes the pull follow the diamond's edges
                // before the result is converted back to world space.
                Vector3 pos2 = Vector3.Lerp(MapManager.gridContainer.TransCoordinate(this.transform.position), pos1, 0.1f);
                newPos = MapManager.gridContainer.DeTransCoordinate(pos2);
            }

            this.transform.position = newPos;
        }
    }

    // 缩放反弹
    private void SpringScale()
    {
        // Moves 0.01 × scaleSpeed per frame (0.03 with the default), so a size of 5.5 needs 17
        // frames to get back under 5.
        beginJudgeScaleSpring = JudgeScaleSpring();

        if (beginJudgeScaleSpring == true)
        {
            if (CameraSize < minScale)
            {
                CameraSize += 0.01f * scaleSpeed;
            }

            if (CameraSize > maxScale)
            {
                CameraSize -= 0.01f * scaleSpeed;
            }
        }
    }

    public int GetGridIndexByPos()
    {
        // When the camera's center maps to no grid index (a negative result), this retries with y
        // set to the height of the map's slanted edge at the camera's x, measured from the right
        // or left corner tile using tangent. For example, a right corner at x 20, camera x 15 and
        // tangent 0.5 give a retry at (15, 2.5). At x exactly 0 the negative index is returned
        // unchanged.
        var index = MapManager.gridContainer.GetGridIndexByPos(this.transform.position);
        if (index < 0)
        {
            if (this.transform.position.x > 0)
            {
                var dx = MapManager.gridContainer.RightTile.right.x - this.transform.position.x;
                var height = dx * tangent;
                index = MapManager.gridContainer.GetGridIndexByPos(new Vector3(this.transform.position.x, height));
            }
            else if (this.transform.position.x < 0)
            {
                var dx = MapManager.gridContainer.LeftTile.left.x - this.transform.position.x;
                // Abs makes the height non-negative whatever the sign of dx.
                var height = Mathf.Abs(dx * tangent);
                index = MapManager.gridContainer.GetGridIndexByPos(new Vector3(this.transform.position.x, height));
            }
        }
        return index;
    }
}
