using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SelbeRix.Common.ClientEvents;

public class ResidentScrollViewCtrl : MonoBehaviour, IEndDragHandler
{
    /// <summary>
    /// 下拉列表内容物体
    /// </summary>
    public RectTransform content;

    /// <summary>
    /// 下拉列表中的单个选项物体
    /// </summary>
    public RectTransform item;

    /// <summary>
    /// 控制页面跳转的上页按钮
    /// </summary>
    public Button topBtn;

    /// <summary>
    /// 控制页面跳转的下页按钮
    /// </summary>
    public Button bottomBtn;

    /// <summary>
    /// 上页按钮图片
    /// </summary>
    public Image topImage;

    /// <summary>
    /// 下页按钮图片
    /// </summary>
    public Image bottomImage;

    /// <summary>
    /// 上页可用的时候显示
    /// </summary>
    public Sprite topAvailable;

    /// <summary>
    /// 下页可用的时候显示
    /// </summary>
    public Sprite bottomAvailable;

    /// <summary>
    /// 上页不可用的时候显示
    /// </summary>
    public Sprite topUnavailable;

    /// <summary>
    /// 下页不可用的时候显示
    /// </summary>
    public Sprite bottomUnavailable;

    /// <summary>
    /// 整体内容移动速度
    /// </summary>
    private float moveSpeed = 3f;

    /// <summary>
    /// 选项间距
    /// </summary>
    private float spacing;
    /// <summary>
    /// 最多展示的 商誉 数量
    /// </summary>
    private int characterPerPage = 4; 

    /// <summary>
    /// 改变商誉需要的最小滚动量
    /// </summary>
    private float tall;

    /// <summary>
    /// 目标位置
    /// </summary>
    private Vector3 targetPos;

    /// <summary>
    /// 当前页码
    /// </summary>
    private int currentPage;

    /// <summary>
    /// 总页码
    /// </summary>
    private int pageCout;

    /// <summary>
    /// 每一页对应的坐标点
    /// </summary>
    private Vector3[] signs;

    /// <summary>
    /// 移动中途的协程
    /// </summary>
    private IEnumerator move;

    public void Awake()
    {
        // Event 6001 carries the current character index and the total character count, in that
        // order.
        ClientEventManager.instance.RegisterEvent(6001, HandleEvent);
    }

    public void HandleEvent(ClientEvent evt)
    {
        Init(evt.GetParameter<int>(0), evt.GetParameter<int>(1));
    }

    public void Start()
    {
        spacing = content.GetComponent<VerticalLayoutGroup>().spacing;

        // Height of one page: four items plus four spacings, e.g. item 100 and spacing 10 give
        // 440.
        tall = item.sizeDelta.y * characterPerPage + (spacing * characterPerPage);

        topBtn.onClick.AddListener(delegate ()
        {
            ChangePage(MoveDirection.Up);
        });

        bottomBtn.onClick.AddListener(delegate ()
        {
            ChangePage(MoveDirection.Down);
        });
    }

    /// <summary>
    /// Init can arrive by event before Start has read spacing and tall, in which case every page
    /// point sits at y 0.
    /// </summary>
    public void Init(int currentCharacter, int characterCount)
    {
        //防止出现小数
        currentPage = currentCharacter / characterPerPage + 1;

        // Rounds up, so 9 characters make 3 pages; zero characters still make 1 page so the signs
        // lookup below has a point.
        pageCout = Mathf.Max(1, (characterCount % characterPerPage) == 0 ? (characterCount / characterPerPage) : (characterCount / characterPerPage) + 1);

        SetBtnImage();

        signs = new Vector3[pageCout];

        for (int i = 0; i < pageCout; i++)
        {
            // Page i sits tall * i higher; the list scrolls by raising the content's y.
            signs[i] = new Vector3(content.localPosition.x, tall * i, 0);
        }

        targetPos = signs[currentPage - 1];
        content.localPosition = targetPos;

        //这个18是为了当最大页码展示满4个的时候能多留出一点空间
        int fullPageCount = (characterCount / characterPerPage) + (characterCount % characterPerPage == 0 ? 0 : 1);
        int slotCount = fullPageCount * characterPerPage; 
       
        // Height covers full pages: 9 characters count as 12 items, so 12 * (item + spacing) -
        // spacing + 18.
        content.sizeDelta = new Vector2(content.sizeDelta.x, (slotCount * (item.sizeDelta.y + spacing)) - spacing + 18);
    }

    /// <summary>
    /// 切换页面
    /// </summary>
    /// <param name="dir">移动的意图</param>
    private void ChangePage(MoveDirection dir)
    {
        // Buttons never let the page go below 1 or above pageCout, because SetBtnImage disables
        // them at either end.
        switch (dir)
        {
            case MoveDirection.Up:
                currentPage--;
                targetPos = signs[currentPage - 1];
                break;
            case MoveDirection.Down:
                currentPage++;
                targetPos = signs[currentPage - 1];
                break;
           
        }

        Move();
    }

    /// <summary>
    /// 切换片区上下页按钮的状态
    /// </summary>
    private void SetBtnImage()
    {
        ChangeBtnInterctable(true);

        // With one page the buttons are hidden and dragging is switched off; with more they are
        // shown again.
        bool multiPage = pageCout != 1;
        topBtn.gameObject.SetActive(multiPage);
        bottomBtn.gameObject.SetActive(multiPage);
        GetComponent<ScrollRect>().enabled = multiPage;
        if (!multiPage)
        {
            return;
        }
        topImage.sprite = topAvailable;
        bottomImage.sprite = bottomAvailable;



        // Only one end is marked, so with exactly two pages only the first page's button is greyed
        // at a time.
        if (currentPage == 1)
        {
            topImage.sprite = topUnavailable;
            topBtn.interactable = false;
        }
        else if (currentPage == pageCout)
        {
            bottomImage.sprite = bottomUnavailable;
            bottomBtn.interactable = false;
        }
    }

    /// <summary>
    /// 移动内容物
    /// </summary>
    private void Move()
    {
        // Stopping the previous run keeps two coroutines from pulling the content toward different
        // pages.
        if (move != null)
        {
            StopCoroutine(move);
        }

        move = MoveContent();
        StartCoroutine(move);
    }

    public  void ChangeBtnInterctable(bool state)
    {
        topBtn.interactable = state;
        bottomBtn.interactable = state;
    }

    /// <summary>
    /// 移动内容的协程
    /// </summary>
    private IEnumerator MoveContent()
    {
        // Buttons stay locked during the move and are re-enabled by SetBtnImage when it ends.
        ChangeBtnInterctable(false);
        while (Vector3.Distance(signs[currentPage - 1], content.localPosition) > 1)
        {
            // Step is tall * moveSpeed per second, so any page change takes about a third of a
            // second.
            content.localPosition = Vector3.MoveTowards(content.localPosition, signs[currentPage - 1], tall * Time.deltaTime * moveSpeed);
            yield return null;
        }

        SetBtnImage();
    }

    /// <summary>
    /// 当拖动结束
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        // Adding two item heights rounds the drop point: past the middle of a page snaps to the
        // next. The page is clamped, so dragging past either end snaps to the first or last page.
        float cur = (content.localPosition.y + (item.sizeDelta.y * 2f)) / tall;

        currentPage = Mathf.Clamp((int)cur + 1, 1, pageCout);
        targetPos = signs[currentPage - 1];

        Move();
    }
}
