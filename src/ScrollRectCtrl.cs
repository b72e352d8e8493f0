/*
 * Extends ScrollRect into a paged scroller. Awake measures one page step from element size,
 * spacing and elements per page. Init builds one snap position per page and sizes the content. The
 * page buttons or a finished drag then pick a target page, and a coroutine moves the content
 * toward it. _currentIndex is 1-based, while registered callbacks receive it 0-based after Init
 * and after each move finishes. SetBtnImage hides the buttons and disables scrolling when there is
 * a single page; otherwise it greys out the button at whichever end is reached.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LuaFramework;

/// <summary>
/// Receives the zero-based page index, that is _currentIndex minus one.
/// </summary>
public delegate void CallbackOnScrollRectMove(int currentIndex);

public class ScrollRectCtrl : ScrollRect
{
    public enum EDirectionType
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum EMoveType
    {
        Previous,
        Next
    }

    /// <summary>
    /// 滚动方式
    /// </summary>
    public EDirectionType _direction;

    /// <summary>
    /// 滚动元素
    /// </summary>
    public RectTransform _element;

    /// <summary>
    /// 上一页按钮
    /// </summary>
    public Button _previousBtn;

    /// <summary>
    /// 下一页按钮
    /// </summary>
    public Button _nextBtn;

    /// <summary>
    /// 上页可用的时候显示
    /// </summary>
    public Sprite _previousAvailable;

    /// <summary>
    /// 下页可用的时候显示
    /// </summary>
    public Sprite _nextAvailable;

    /// <summary>
    /// 上页不可用的时候显示
    /// </summary>
    public Sprite _previousUnavailable;

    /// <summary>
    /// 下页不可用的时候显示
    /// </summary>
    public Sprite _nextUnavailable;

    public float _changeByPage;

    /// <summary>
    /// 当前元素滚动速度
    /// </summary>
    public float _moveSpeed;
    /// <summary>
    /// 每页元素数量
    /// </summary>
    public int _elementPerPage;

    public int _displayPerPage;
    /// <summary>
    /// 元素间的间距
    /// </summary>
    private float _spacing;
    /// <summary>
    /// Content边距
    /// </summary>
    private float _padding;
    /// <summary>
    /// 切换元素滚动的最小量
    /// </summary>
    private float _dirSize;
    /// <summary>
    /// 目标位置
    /// </summary>
    private Vector3 _targetPos;
    /// <summary>
    /// 当前元素索引id
    /// </summary>
    private int _currentIndex;
    /// <summary>
    /// 元素页数
    /// </summary>
    private int _indexCount;
    /// <summary>
    /// 每一元素对应的坐标点
    /// </summary>
    private Vector3[] _posSigns;
    /// <summary>
    /// 移动中途的协程
    /// </summary>
    private IEnumerator _move;

    /// <summary>
    /// 回调事件
    /// </summary>
    event CallbackOnScrollRectMove callback;

    /// <summary>
    /// 滚动的页码
    /// </summary>
    public int CurrentIndex
    {
        get
        {
            return _currentIndex - 1; //省略1  
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Spacing and padding come from a horizontal or vertical layout group on content. Without
        // one, Awake logs and returns before measuring or wiring the buttons, leaving _dirSize at
        // zero.
        HorizontalOrVerticalLayoutGroup layout = content.GetComponent<HorizontalOrVerticalLayoutGroup>();
        if (layout == null)
        {
            DebugWrapper.GetInstance().LogError("Missing component HorizontalOrVerticalLayoutGroup on content ", null);
            return;
        }

        _spacing = layout.spacing;

        switch (_direction)
        {
            case EDirectionType.Horizontal:
                // One page step is _elementPerPage elements plus one spacing each: width 200,
                // spacing 10 and 4 per page give 840.
                _dirSize = _element.sizeDelta.x * _elementPerPage + (_spacing * _elementPerPage);
                // Padding along the scroll axis is only used when sizing the content in Init.
                _padding = layout.padding.left + layout.padding.right;
                break;
            case EDirectionType.Vertical:
                _dirSize = _element.sizeDelta.y * _elementPerPage + (_spacing * _elementPerPage);
                _padding = layout.padding.top + layout.padding.bottom;
                break;
        }
        //上一页按钮
        _previousBtn.onClick.AddListener(delegate ()
        {
            ChangePage(EMoveType.Previous);
        });
        //下一页按钮
        _nextBtn.onClick.AddListener(delegate ()
        {
            ChangePage(EMoveType.Next);
        });
    }

    /// <summary>
    /// Registrations are multicast, so a delegate registered twice is invoked twice.
    /// </summary>
    public void RegisterCallback(CallbackOnScrollRectMove action)
    {
        callback += action;
    }

    public void UnregisterCallback(CallbackOnScrollRectMove action)
    {
        callback -= action;
    }

    /// <summary>
    /// 初始化节点
    /// </summary>
    /// <param name="currentElement">当前元素ID</param>
    /// <param name="elementCount"></param>
    public void Init(int currentElement, int elementCount)
    {
        // Integer division maps the element to a 1-based page: element 5 with 4 per page is page 2
        // (5 / 4 + 1).
        _currentIndex = currentElement / _elementPerPage + 1;
        // Rounds up: 9 elements at 4 per page make 3 pages. Zero elements give 0 here, which is
        // raised to 1 below.
        _indexCount = ((elementCount % _elementPerPage == 0) ? (elementCount / _elementPerPage) : (elementCount / _elementPerPage) + 1);

        //显示的个数与数据相差的多少
        if (_elementPerPage != _displayPerPage)
        {
		//等分才有意义
            if (_displayPerPage % _elementPerPage != 0) {
			DebugWrapper.GetInstance().LogError("ScrollRect settings is wrong !!!", null);
		}

		// With 4 per page and 8 displayed, div is 1, so 3 pages become 2 snap stops.
		int div = (_displayPerPage / _elementPerPage) - 1;
		_indexCount -= div;
          
        }
        // At least one stop must exist so that _posSigns[_currentIndex - 1] is valid.
        _indexCount = Mathf.Max(_indexCount, 1);
        _currentIndex = Mathf.Min(_currentIndex, _indexCount);
        _posSigns = new Vector3[_indexCount];

        for (int i = 0; i < _indexCount; i++)
        {
            switch (_direction)
            {
                case EDirectionType.Horizontal:
                    {
                        // Horizontal stops step left (negative x) and vertical stops step up
                        // (positive y), one page step apart. The other coordinate keeps the
                        // content's current value.
                        _posSigns[i] = new Vector3(-_dirSize * i, content.localPosition.y);
                    }
                    break;
                case EDirectionType.Vertical:
                    {
                        _posSigns[i] = new Vector3(content.localPosition.x, _dirSize * i);
                    }
                    break;
            }
        }

        // Rounds the element count up to whole pages of slots: 9 elements at 4 per page reserve 12
        // slots.
        int _temp = (elementCount / _elementPerPage + (elementCount % _elementPerPage == 0 ? 0 : 1)) * _elementPerPage;
        // Length along the scroll axis is slots × (size + spacing), minus one trailing spacing,
        // plus padding. For example, 12 slots of 100 with spacing 10 and padding 20 give 1310. The
        // cross axis keeps its size.
        content.sizeDelta = new Vector2((_direction == EDirectionType.Horizontal ? _temp * (_element.sizeDelta.x + _spacing) - _spacing + _padding : content.sizeDelta.x), (_direction == EDirectionType.Vertical ? _temp * (_element.sizeDelta.y + _spacing) - _spacing + _padding : content.sizeDelta.y));
        
        // A start element past the last remaining stop was clamped to that stop above.
        _targetPos = _posSigns[_currentIndex - 1];
        content.localPosition = _targetPos;

        // Listeners hear the starting page at once, without waiting for a move.
        if (callback != null)
        {
            callback(_currentIndex - 1);
        }

        SetBtnImage();
    }

    /// <summary>
    /// 切换元素
    /// </summary>
    /// <param name="dir">移动的意图</param>
    private void ChangePage(EMoveType dir)
    {
        switch (dir)
        {
            case EMoveType.Previous:
                // ChangePage does no bounds check. It relies on SetBtnImage having disabled the
                // button at that end, and on MoveContent disabling both buttons while it runs.
                _currentIndex--;
                _targetPos = _posSigns[_currentIndex - 1];
                break;
            case EMoveType.Next:
                _currentIndex++;
                _targetPos = _posSigns[_currentIndex - 1];
                break;
        }

        Move();
    }

    /// <summary>
    /// 移动内容物
    /// </summary>
    private void Move()
    {
        // Stopping the running coroutine first means only one move drives the content at a time. A
        // new click or drag simply retargets it, and the stopped move never reaches its callback.
        if (_move != null)
        {
            StopCoroutine(_move);
        }

        _move = MoveContent();
        StartCoroutine(_move);
    }

    /// <summary>
    /// 移动内容的协程
    /// </summary>
    private IEnumerator MoveContent()
    {
        ChangeBtnInterctable(false);
        // Finishes within 1 unit of the target rather than exactly on it. Speed is _moveSpeed page
        // steps per second, so with a speed of 3 a one-page move takes about a third of a second.
        while (Vector3.Distance(_targetPos, content.localPosition) > 1)
        {
            content.localPosition = Vector3.MoveTowards(content.localPosition, _targetPos, _dirSize * Time.deltaTime * _moveSpeed);
            yield return null;
        }
        if (callback != null)
        {
            callback(_currentIndex - 1);  //索引从0开始
        }
        SetBtnImage();
    }

   
    /// <summary>
    /// 切换节点上下页按钮的状态
    /// </summary>
    private void SetBtnImage()
    {
        // Both buttons are re-enabled first, so only the end the page sits on is disabled below.
        ChangeBtnInterctable(true);

        if (_indexCount == 1)
        {
            _previousBtn.gameObject.SetActive(false);
            _nextBtn.gameObject.SetActive(false);
            // Turns off this ScrollRect itself, so a single page cannot be dragged.
            enabled = false;
            return;
        }

        _previousBtn.gameObject.SetActive(true);
        _nextBtn.gameObject.SetActive(true);
        enabled = true;

        _previousBtn.image.sprite = _previousAvailable;
        _nextBtn.image.sprite = _nextAvailable;

        // Page 1 disables Previous and the last page disables Next. With more than one page these
        // cases cannot coincide.
        if (_currentIndex == 1)
        {
            _previousBtn.image.sprite = _previousUnavailable;
            _previousBtn.interactable = false;
        }
        else if (_currentIndex == _indexCount)
        {
            _nextBtn.image.sprite = _nextUnavailable;
            _nextBtn.interactable = false;
        }
    }

    /// <summary>
    /// 设置按钮状态
    /// </summary>
    /// <param name="state"></param>
    private void ChangeBtnInterctable(bool state)
    {
        _previousBtn.interactable = state;
        _nextBtn.interactable = state;
    }

    /// <summary>
    /// 当拖动结束
    /// </summary>
    /// <param name="eventData"></param>
    public  override void OnEndDrag(PointerEventData eventData)
    {
        float cur = 0;
        switch (_direction)
        {
            case EDirectionType.Horizontal:
                // Horizontal x grows more negative as pages advance, hence the negation. Adding
                // half a page of element widths rounds to the nearest page: with step 840, width
                // 200, 4 per page and x = -500, (500 + 400) / 840 = 1.07, which gives page 2.
                cur = -(content.localPosition.x - _element.sizeDelta.x * _elementPerPage / 2f) / _dirSize;
                break;
            case EDirectionType.Vertical:
                // Vertical works the same way on y: with y = 300, height 100, 4 per page and step
                // 440, (300 + 200) / 440 = 1.14, which gives page 2.
                cur = (content.localPosition.y + (_element.sizeDelta.y * _elementPerPage / 2f)) / _dirSize;
                break;
        }

        // Truncation plus the clamp mean any drop before the first stop snaps to page 1, and any
        // drop past the last stop snaps to _indexCount.
        _currentIndex = (int)cur + 1;
        _currentIndex = _currentIndex < 1 ? 1 : _currentIndex;
        _currentIndex = _currentIndex > _indexCount ? _indexCount : _currentIndex;
        _targetPos = _posSigns[_currentIndex - 1];
        Move();
    }
}
