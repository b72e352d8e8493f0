/*
 * Draws a two-point LineRenderer stroke from a start to an end position and runs it through a
 * timed state machine: the tip flies out, holds, then fades, after which the object deactivates
 * and reports completion. Initialize must be called first. It stores the parameters, sets the
 * state to Fly and flags a rebuild, and the next Update then creates or reconfigures the
 * LineRenderer before animating. Without Initialize, Update returns early because no LineRenderer
 * exists yet. _pastTime measures time within the current state and is reset at each state change.
 */
using System;
using UnityEngine;

public class ClawPath : MonoBehaviour
{
    [SerializeField]
    private Vector3 _beginPos = Vector3.zero;
    [SerializeField]
    private Vector3 _endPos = Vector3.zero;
    [SerializeField]
    private float _width;
    [SerializeField]
    private float _flySpeed;
    [SerializeField]
    private float _stayDuration;
    [SerializeField]
    private float _fadeSpeed;

    public Material Mat;

    private LineRenderer _lineRender;

    private bool _needRebuild = false;
    /// <summary>
    /// Straight-line length from _beginPos to _endPos. Fly compares travelled distance against it,
    /// and Fade divides by it.
    /// </summary>
    private float _dist;

    /// <summary>
    /// Seconds spent in the current state. Fly, Stay and Fade each reset it when they hand over.
    /// </summary>
    private float _pastTime;

    /// <summary>
    /// 移动方向
    /// </summary>
    private Vector3 _dir;

	private eState _state;

    private Action _handleCompleted;

    public enum eState
    {
        Initialize,
        Fly,
        Stay,
        Fade,
        End
    }

    public void Initialize(Vector3 beginPos, Vector3 endPos, float width, float flySpeed, float stayDuration, float fadeSpeed, Action handleCompleted)
    {
        _beginPos = beginPos;
        _endPos = endPos;
        _dist = (_endPos - _beginPos).magnitude;

        _pastTime = 0f;
        
        _width = width;
        _flySpeed = flySpeed;
        _stayDuration = stayDuration;
        _fadeSpeed = fadeSpeed;

        // Unit direction of travel. If the two points are equal, this stays a zero vector and the
        // tip never moves.
        _dir = _endPos - _beginPos;
        _dir.Normalize();

        _state = eState.Fly;

        _handleCompleted = handleCompleted;

        // The rebuild is deferred to Update, so the line is set up on the first frame after
        // Initialize.
        _needRebuild = true;
    }

    void Awake()
    {
    }

    void OnEnable()
    {
    }

    private void OnDisable()
    {
        if (_lineRender != null)
        {
            // The renderer is only re-enabled by RebuildLineRender, so a disabled stroke stays
            // hidden until Initialize is called again.
            _lineRender.enabled = false;
        }
    }

    void Update()
    {
        if (_needRebuild)
            RebuildLineRender();

        if (_lineRender == null)
            return;

        _pastTime += Time.deltaTime;

        switch (_state)
        {
            case eState.Fly:
                {
                    // The tip moves at _flySpeed units per second. With a distance of 10 and a
                    // speed of 20 it reaches the end after 0.5 s and is clamped there.
                    float dist = _pastTime * _flySpeed;
                    if (dist > _dist)
                    {
                        dist = _dist;
                        _state = eState.Stay;
                        _pastTime = 0f;
                    }
                    Vector3 pos = _beginPos + _dir * dist;
                    // Only point 1 moves. Point 0 stays at _beginPos from the rebuild.
                    _lineRender.SetPosition(1, pos);
                }
                break;
            case eState.Stay:
                {
                    if (_pastTime > _stayDuration)
                    {
                        _state = eState.Fade;
                        _pastTime = 0f;
                    }
                }
                break;
            case eState.Fade:
                {
                    float distPast = _pastTime * _fadeSpeed;
                    // The fade covers the same length as the line at _fadeSpeed units per second,
                    // so ratio goes from 0 to 1. For a distance of 10 at speed 5 the fade takes 2
                    // s.
                    float ratio = distPast / _dist;
                    if (ratio > 1f)
                    {
                        ratio = 1f;
                        _state = eState.End;
                    }
                    
                    // Renderer.material hands back this renderer's own material instance, so the
                    // offset and tint changes do not touch the shared Mat asset.
                    Material mat = _lineRender.material;

                    var offset =  Mat.mainTextureOffset;
                    // Takes the offset from Mat and overrides only x, sliding the texture along
                    // the line while y keeps Mat's value.
                    offset.x = -ratio;
                    mat.mainTextureOffset = offset;

                    if (mat.HasProperty("_TintColor"))
                    {
                        Color c = mat.GetColor("_TintColor");
                        // Alpha falls linearly to 0 as ratio reaches 1. Shaders without _TintColor
                        // only get the offset change.
                        c.a = 1f - ratio;
                        mat.SetColor("_TintColor", c);
                    }
                }
                break;
            case eState.End:
                {
                    // Deactivating stops further Updates, so the completion callback runs once per
                    // Initialize.
                    gameObject.SetActive(false);
                    if (_handleCompleted != null)
                        _handleCompleted();
                }
                break;
        }
    }

    private void RebuildLineRender()
    {
        _needRebuild = false;

        if (_lineRender == null)
        {
            _lineRender = GetComponent<LineRenderer>();
            if (_lineRender == null)
                _lineRender = gameObject.AddComponent<LineRenderer>();
        }

        _lineRender.useWorldSpace = true;
        _lineRender.enabled = true;
        _lineRender.positionCount = 2;
        _lineRender.SetPosition(0, _beginPos);
        _lineRender.SetPosition(1, _beginPos);
        _lineRender.startWidth = _width;
        _lineRender.endWidth = _width;
        _lineRender.material = Mat;

        // Resets to Fly so that a rebuild always restarts the flight from _beginPos.
        _state = eState.Fly;
    }
}
