/*
 * Drives a blueprint screen that shows one area element per blueprint area id inside a scroll
 * control and plays curtain, details and fill clips through a legacy Animation component. OnShow
 * reads optional parameters: with none the screen opens as Default, otherwise param[0] gives the
 * EOpenType and, for FillItem, param[1] gives the item id. The open type decides which clips
 * PlayOpenAnim and PlayCloseAnim run and what the full-screen close button does. Item clicks
 * arrive through the static _clickCallback, and the scroll control reports its index to
 * SetCurrentArea, which sets the _currentArea used by the details and fill steps.
 */
using DG.Tweening;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix
{
public class UIBluePrint : UIBase
{
    public Button _openCurtain;
    public Button _closeCurtain;

    public GameObject _areaSeat;
    /// <summary>
    /// Keyed by area id; an element is created once per id and kept across later shows.
    /// </summary>
    private Dictionary<int, BluePrintAreaElement> _areaDic = new Dictionary<int, BluePrintAreaElement>();
    public ScrollRectCtrl _scroll;

    public GameObject _details;
    public Transform _detailsContent;
    public Text _detailsTitle;
    public Text _detailsIntro;
    
    public Button[] _closeDetails;

    public Button _screenClose;
    /// <summary>
    /// Static so items can report clicks without a reference to this screen; each OnInit overwrites
    /// it.
    /// </summary>
    public static CallbackOnClickItem _clickCallback;
    private GameObject _currentItem;
    private Animation _animation;
    private BluePrintAreaElement _currentArea;
    private int[] areas;
    private string _currentItemId;
    public enum EOpenType
    {
        Default,
        FillItem,
        NewArea
    }

    /// <summary>
    /// Set on every OnShow and read by PlayOpenAnim, PlayCloseAnim and the screen-close handler.
    /// </summary>
    private EOpenType _openType;

    /// <summary>
    /// _openCallback is invoked without a null check in OpenCurtain and in the FillItem and NewArea
    /// open paths, so it needs a subscriber there; _closeCallback is checked first.
    /// </summary>
    public static event CallbackOnOpenCurtain _openCallback;
    public static event CallbackOnCloseCurtain _closeCallback;

    public override void OnClose()
    {
        
    }

    public override void OnInit()
    {
        _animation = GetComponent<Animation>();
        _clickCallback = ClickItem;
        _openCurtain.onClick.AddListener(() => OpenCurtain());
        _closeCurtain.onClick.AddListener(() => OpenCurtain(false));
        foreach (Button item in _closeDetails)
        {
            item.onClick.AddListener(() => OpenDetails(false));
        }

        // Closes this UI and raises the close callback. For FillItem, if no task id is saved (-1)
        // or OpenTaskSubMission returns false, it shows the task panel and reopens the blueprint
        // when a PE_NewBluePrint event is pending. NewArea does nothing here; it continues through
        // PlayCloseAnim.
        _screenClose.onClick.AddListener(() => {
            MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("p_bluePrintPanel");
            if (_closeCallback != null)
            {
                _closeCallback();
            }
            switch (_openType)
            {
                case EOpenType.FillItem:
                    if(LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_SavedTaskId == -1
                        || LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.OpenTaskSubMission(LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.m_SavedTaskId) == false)
                    {
                        LogicSingleton<UIPanelManager>.GetInstance().ShowUIPanel("p_taskPanel");
                        if (LogicSingleton<PlayerLogic>.GetInstance().EventLogic.HasPlayerEventType(EPlayerEventType.PE_NewBluePrint))
                        {
                            UIManager.GetInstance().OpenUI("p_bluePrintPanel");
                        }
                    }
                    break;
                case EOpenType.NewArea:


                    break;
            }
            
        });
        _scroll.RegisterCallback(SetCurrentArea);
    }

    public override void OnShow(params object[] param)
    {
        // Ids already in _areaDic reuse their element; only new ids get one instantiated and
        // initialised.
        areas = LogicSingleton<PlayerLogic>.GetInstance().MapLogic.GetBluePrintAreasId();
        foreach (var item in areas)
        {
            BluePrintAreaElement areaElement;
            if (!_areaDic.TryGetValue(item, out areaElement))
            {
                GameObject gameObject = Instantiate(_areaSeat, _scroll.content);
                areaElement = gameObject.GetComponent<BluePrintAreaElement>();
                _areaDic.Add(item, areaElement);
                gameObject.SetActive(true);
                areaElement.InitBluePrintArea(item);
            }
        }
        // Passes the last index and the count of areas.
        _scroll.Init(areas.Length - 1, areas.Length);
        // The curtain close button is shown only for a plain open; the screen-close button stays
        // hidden until PlayOpenAnim fades it in.
        _closeCurtain.gameObject.SetActive(param.Length == 0);
        _screenClose.gameObject.SetActive(false);
        if (param.Length>0)
        {
            // param[0] must be an EOpenType; for FillItem, param[1] is turned into the item id
            // with ToString.
            _openType = (EOpenType)param[0];
            switch ((EOpenType)param[0])
            {
                case EOpenType.FillItem:
                    _currentItemId = param[1].ToString();
                    break;
                case EOpenType.NewArea:
                    break;
                default:
                    break;
            }
        }
        else
        {
            _openType = EOpenType.Default;
        }
    }


    /// <summary>
    /// Maps the scroll index to an area id and then to its element; the index must be inside areas.
    /// </summary>
    void SetCurrentArea(int index)
    {
        _currentArea = _areaDic[areas[index]];
    }
    /// <summary>
    /// Destroys the previous preview before creating a new one from the item prefab. When the
    /// prefab is null the details still open, showing the previous title and intro.
    /// </summary>
    public void ClickItem(BluePrintItem item)
    {
        if(_currentItem != null)
        {
            Destroy(_currentItem);
        }
        if(item.ItemPrefab != null)
        {
            _currentItem = Instantiate(item.ItemPrefab, _detailsContent);
            _detailsTitle.text = item.Config.areaName;
            _detailsIntro.text = item.Config.areaDescription;
            _currentArea.MoveArea(item);
        }
        OpenDetails(true);
    }

    private void OpenFill(bool forward=true)
    {
        if (forward)
        {
            PlayAnimation(_animation, "BluePrint_OpenFill");
        }
        else
        {
            PlayAnimation(_animation, "BluePrint_CloseFill");
        }
    }

    private void OpenCurtain(bool forward=true)
    {
        if (forward)
        {
            _openCallback();
            PlayAnimation(_animation, "BluePrint_OpenCurtain");
        }
        else
        {
            PlayAnimation(_animation, "BluePrint_CloseCurtain");
        }
    }

    private void OpenDetails(bool forward = true)
    {
        if (forward)
        {
            PlayAnimation(_animation, "BluePrint_OpenDetails");
        }
        else
        {
            // Closing the details first resets the current area moved by ClickItem.
            _currentArea.RestArea();
            PlayAnimation(_animation, "BluePrint_CloseDetails");
        }
    }

    public override IEnumerator PlayOpenAnim()
    {
        switch (_openType)
        {
            case EOpenType.Default:
                yield return YieldPlayAnimation(_animation, "BluePrint_Open");
                break;
            // FillItem fills the current area, plays the fill clip, reveals the filled item, waits
            // 0.5 s and then fades in the screen-close button; _currentArea must already be set by
            // the scroll callback.
            case EOpenType.FillItem:
                _openCallback();
                _currentArea.UpdateFiller(_currentItemId);
                yield return YieldPlayAnimation(_animation, "BluePrint_OpenFill");
                _currentArea.ShowFillItem(_currentItemId);
                yield return new WaitForSeconds(0.5f);
                _screenClose.gameObject.SetActive(true);
                _screenClose.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
                break;
            case EOpenType.NewArea:
                _openCallback();
                yield return YieldPlayAnimation(_animation, "BluePrint_OpenFill");
                _screenClose.gameObject.SetActive(true);
                _screenClose.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
                break;
            default:
                break;
        }
    }

    public override IEnumerator PlayCloseAnim()
    {
        // The close sound plays before the clip; NewArea pushes E_BluePrint_Continue only after
        // its clip ends.
        LuaFramework.Util.PlayEffSound("panel_close");
        switch (_openType)
        {
            case EOpenType.Default:
                yield return YieldPlayAnimation(_animation, "BluePrint_Close");
                break;
            case EOpenType.FillItem:
                yield return YieldPlayAnimation(_animation, "BluePrint_CloseFill");
                break;
            case EOpenType.NewArea:
                yield return YieldPlayAnimation(_animation, "BluePrint_CloseFill");
                MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_BluePrint_Continue, true, 0);
                break;
            default:
                break;
        }
    }

    public override void OnShowAnimFinished()
    {

    }

}
}
