/*
 * Shows the add-friend window in one of two modes, chosen by the data passed to OnShow. One mode
 * is a single-player panel with one add button; the other is a paged list of suggested players.
 * OnShow wires the listeners for the chosen mode and OnClose removes the same set, so the mode
 * stored in _AddFriendData must still match when the window closes. Both modes send an add request
 * through the network module and, on response, mark the data as added and refresh the button
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SelbeRix;
using SuperScrollView;
using System;
using SelbeRix.Config;

public class UIAddFriend : UIBase
{
    public GameObject m_CommonAddPanel;
    public Text m_PlayerName;
    public Text m_FriendSouce;
    public Button m_AddFriend;

    public GameObject m_SuggestedFriendPanel;
    public Button m_CloseSuggestedFriendBtn;

    public Button m_LeftPageBtn;
    public Button m_RightPageBtn;
    public LoopListView2 m_FriendList;

    public enum EAddFriendType
    {
        eAFT_CommonAdd = 0,
        eAFT_SuggestedFriend = 1,
    }
    /// <summary>
    /// Carries either one ranking entry for common-add mode or a list of suggestions for suggested
    /// mode; the unused field keeps its default.
    /// </summary>
    public class UIAddFriendData
    {
        public EAddFriendType m_Type;
        public RankItemData m_AddFriendData;
        public List<SuggestedFriendItemData> m_SuggetedFriendList = new List<SuggestedFriendItemData>();

        public UIAddFriendData(EAddFriendType type, RankItemData addFrinedData)
        {
            m_Type = type;
            m_AddFriendData = addFrinedData;
        }
        public UIAddFriendData(EAddFriendType type, List<SuggestedFriendItemData> list)
        {
            m_Type = type;
            m_SuggetedFriendList = list;
        }
    }

    public class SuggestedFriendItemData
    {
        public string m_PlayerIconUrl;
        public int m_Level;
        public string m_Id;
        public string m_Name;
        public bool m_Added;
        public SuggestedFriendItemData(string playerIconUrl,int level, string name, string playerId)
        {
            m_PlayerIconUrl = playerIconUrl;
            m_Level = level;
            m_Name = name;
            m_Id = playerId;
        }

        /// <summary>
        /// Builds a suggestion from server friend data. The icon string is the head id as text, and
        /// a player who cannot be added counts as already added.
        /// </summary>
        public SuggestedFriendItemData(SelbeRix.Config.PBPlayerFriendData friend)
        {
            m_PlayerIconUrl = (friend.head_id).ToString();
            m_Level = friend.current_level;
            m_Id = friend.user_id;
            // When the user name equals the id, only the last six characters of the name are
            // shown.
            m_Name = (m_Id == friend.user_name) ? (friend.user_name.Substring(friend.user_name.Length - 6, 6)) : friend.user_name;

            m_Added = !friend.is_can_add;
        }
    }
    private UIAddFriendData _AddFriendData;
    /// <summary>
    /// Current page of the suggestion list; each page starts three items further on.
    /// </summary>
    private int pageIndex;
    void Awake()
    {
        // Item count -1 leaves the list unbounded, so OnGetItemByIndex ends it by returning null.
        m_FriendList.InitListView(-1, OnGetItemByIndex);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Clears exactly the listeners that OnShow set for the current mode.
    /// </summary>
    public override void OnClose()
    {
        if (_AddFriendData.m_Type == EAddFriendType.eAFT_CommonAdd)
        {
            m_AddFriend.onClick.RemoveListener(OnAddFriendBtnClick);
        }
        else if (_AddFriendData.m_Type == EAddFriendType.eAFT_SuggestedFriend)
        {          
            ClickEventListener.Get(m_CloseSuggestedFriendBtn.gameObject).SetClickEventHandler(null);

            ClickEventListener.Get(m_LeftPageBtn.gameObject).SetClickEventHandler(null);
            ClickEventListener.Get(m_RightPageBtn.gameObject).SetClickEventHandler(null);
        }
    }

    public override void OnInit()
    {

    }

    public override void OnShow(params object[] param)
    {
        _AddFriendData = param[0] as UIAddFriendData;
        if (_AddFriendData.m_Type == EAddFriendType.eAFT_CommonAdd)
        {
            InitCommonAddPanel();
        }
        else if (_AddFriendData.m_Type == EAddFriendType.eAFT_SuggestedFriend)
        {
            InitSuggestedFriendPanel();
        }
    }

    private void InitCommonAddPanel()
    {
        m_CommonAddPanel.SetActive(true);
        m_SuggestedFriendPanel.SetActive(false);

        // Added on every show in this mode and removed in OnClose, which keeps a click from firing
        // the handler more than once.
        m_AddFriend.onClick.AddListener(OnAddFriendBtnClick);

        m_PlayerName.text = _AddFriendData.m_AddFriendData.m_Name;
        switch (_AddFriendData.m_AddFriendData.m_FriendSouce)
        {
            case SelbeRix.Config.EFriendType.FT_FaceBook:
                m_FriendSouce.text = "FaceBook Friend";
                break;
            case SelbeRix.Config.EFriendType.FT_Council:
                m_FriendSouce.text = "Council Member";
                break;
            default:
                m_FriendSouce.text = string.Empty;
                break;
        }

        m_AddFriend.interactable = !_AddFriendData.m_AddFriendData.m_Added;
    }

    private void InitSuggestedFriendPanel()
    {
        m_CommonAddPanel.SetActive(false);
        m_SuggestedFriendPanel.SetActive(true);

        ClickEventListener.Get(m_CloseSuggestedFriendBtn.gameObject).SetClickEventHandler(OnCloseSuggestedFriendBtnClick);

        ClickEventListener.Get(m_LeftPageBtn.gameObject).SetClickEventHandler(OnLeftBtnClick);
        ClickEventListener.Get(m_RightPageBtn.gameObject).SetClickEventHandler(OnRightBtnClick);
        pageIndex = 0;
        m_FriendList.MovePanelToItemIndex(3 * pageIndex, 0f);
    }

    void OnLeftBtnClick(GameObject obj)
    {
        // maxPage is the item count divided by three, rounded down. With 7 suggestions it is 2, so
        // pages 0 to 2 start at items 0, 3 and 6.
        int maxPage = _AddFriendData.m_SuggetedFriendList.Count / 3;
        pageIndex--;
        pageIndex = Mathf.Clamp(pageIndex, 0, maxPage);
        m_FriendList.MovePanelToItemIndex(3 * pageIndex, 0f);

    }
    void OnRightBtnClick(GameObject obj)
    {
        int maxPage = _AddFriendData.m_SuggetedFriendList.Count / 3;
        pageIndex++;
        pageIndex = Mathf.Clamp(pageIndex, 0, maxPage);
        m_FriendList.MovePanelToItemIndex(3 * pageIndex, 0f);
    }


    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        // Returns null before OnShow has supplied data and past the last suggestion.
        if (_AddFriendData == null)
        {
            return null;
        }
        if (index < 0 || index >= _AddFriendData.m_SuggetedFriendList.Count)
        {
            return null;
        }
        LoopListViewItem2 item = listView.NewListViewItem("AddFriend");
        AddFriendItem itemScript = item as AddFriendItem;
        itemScript.FillItem(_AddFriendData.m_SuggetedFriendList[index]);
        // The handler is set on every fill, so a reused row always reports to this window.
        itemScript.m_AddBtnClickHandler = OnAddBtnClick;
        return item;
    }


    public override void OnShowAnimFinished()
    {

    }

    /// <summary>
    /// Sends an add request for this one player. The response marks the suggestion as added and
    /// refreshes the visible rows, so its button becomes non-interactable.
    /// </summary>
    void OnAddBtnClick(SuggestedFriendItemData data)
    {
        List<string> ids = new List<string>();
        ids.Add(data.m_Id);
        SelbeRix.Network.NetworkModule.Instance.ReqFriendOp(SelbeRix.Config.EFriendOpType.FOT_Add, ids, (PBFriendOperatorResponse ret) =>
        {
            DebugWrapper.GetInstance().Log("AddFriend Received response");
            data.m_Added = true;

            m_FriendList.RefreshAllShownItem();
        });

    }

    /// <summary>
    /// Sends the same request for the single-player panel; the response disables the add button
    /// through the m_Added flag.
    /// </summary>
    void OnAddFriendBtnClick()
    {
        List<string> ids = new List<string>();
        ids.Add(_AddFriendData.m_AddFriendData.m_Id);
        SelbeRix.Network.NetworkModule.Instance.ReqFriendOp(SelbeRix.Config.EFriendOpType.FOT_Add, ids, (PBFriendOperatorResponse ret) =>
        {
            DebugWrapper.GetInstance().Log("AddFriend Received response");
            _AddFriendData.m_AddFriendData.m_Added = true;
            m_AddFriend.interactable = !_AddFriendData.m_AddFriendData.m_Added;
        });
    }


    void OnCloseSuggestedFriendBtnClick(GameObject go)
    {
        UIManager.GetInstance().CloseUI("AddFriend");
    }
}
