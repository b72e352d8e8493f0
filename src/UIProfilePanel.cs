/*
 * Builds the player profile window: own name, level and star-rating percentages, plus a friend
 * ranking list loaded from the server. OnShow clears the list and requests the friend list. It
 * then merges that list with the player's own entry, sorts it and renumbers the ranks before the
 * list view reads it through OnGetItemByIndex. A click on a friend row keeps a single friend
 * selected. A click on the trailing suggestion entry fetches recommended players and opens the
 * add-friend window, which OnClose also closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;

using SelbeRix.Config;
using SelbeRix;
using SelbeRix.Network;

/// <summary>
/// Row data for the ranking list; item type 0 is a player entry and type 1 is the suggestion entry
/// at the end of the list.
/// </summary>
public class RankItemData
{
    public int m_ItemType;
    public int m_Rank;
    public string m_IconUrl;
    public string m_Id;
    public string m_Name;
    public int m_Percent;
    public int m_Level;

    public EFriendType m_FriendSouce;
    public bool m_Added;
    public bool m_Selected;

    /// <summary>
    /// Manual constructor; the name also serves as the id.
    /// </summary>
    public RankItemData(int rank, string iconUrl, string name, int percent,int level, EFriendType friendSource)
    {
        m_Id = name;
        m_Rank = rank;
        m_IconUrl = iconUrl;
        m_Name = name;
        m_Percent = percent;
        m_Level = level;
        m_FriendSouce = friendSource;

        m_ItemType = 0;

        m_Added = false;
    }

    public RankItemData(int rank,SelbeRix.Config.EFriendType type, SelbeRix.Config.PBPlayerFriendData friend)
    {
        m_Rank = rank;
        m_IconUrl = friend.head_name;
        m_Id = friend.user_id;
        // Ids used as names are shortened to their last six characters; a player who cannot be
        // added counts as already added.
        m_Name = (m_Id == friend.user_name) ? (friend.user_name.Substring(friend.user_name.Length - 6, 6)) : friend.user_name;
        m_Percent = friend.triple_star_pro;
        m_Level = friend.current_level;
        m_FriendSouce = type;

        m_ItemType = 0;
        m_Added = !friend.is_can_add;

    }
    /// <summary>
    /// Creates an entry with only its type set, used for the trailing suggestion row.
    /// </summary>
    public RankItemData(int type)
    {

        m_ItemType = type;
    }
}
public class UIProfilePanel : UIBase
{

    public Image m_PlayerIcon;
    public Text m_PlayerName;

    public Text m_CurLevelNum;
    public Text m_OneStarPercent;
    public Text m_TwoStarPercent;
    public Text m_ThreeStarPercent;
    
    public Text m_MyRank;
    
    public Button m_CloseBtn;

    public LoopListView2 m_FriendRankListView;

    public List<RankItemData> m_RankItemDataList = new List<RankItemData>();
    public GameObject m_Mask;
    public GameObject m_Content;
    public GameObject m_Tips;
    void Awake()
    {
        // Count -1 lets the list run until OnGetItemByIndex returns null past the last entry.
        m_FriendRankListView.InitListView(-1, OnGetItemByIndex);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void OnInit()
    {

    }

    /// <summary>
    /// Undoes what OnShow set up: unlocks the camera, clears both close handlers and closes any
    /// add-friend window opened from a row.
    /// </summary>
    public override void OnClose()
    {
        CameraController.GetInstance().LockCamera(false);
        UIManager.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim(false);

        ClickEventListener.Get(m_Mask).SetClickEventHandler(null);
        ClickEventListener.Get(m_CloseBtn.gameObject).SetClickEventHandler(null);

        UIManager.GetInstance().CloseUI("AddFriend");
    }

    public int index;
    public float offset;
    public override void OnShow(params object[] param)
    {
        CameraController.GetInstance().LockCamera(true);
        // The list is emptied and the view refreshed before the request, so rows from a previous
        // show are not drawn while the tips object is visible.
        m_FriendRankListView.ClearSnapData();
        m_Tips.SetActive(true);
        m_RankItemDataList.Clear();
        m_FriendRankListView.RefreshAllShownItem();
        SelbeRix.Network.NetworkModule.Instance.ReqFriendOp(EFriendOpType.FOT_Ask, null, (PBFriendOperatorResponse ret) =>
        {
            // Ranks counted here follow server order and are only provisional; they are
            // overwritten after sorting.
            int rank = 1;
            for (int i = 0; i < ret.friend_datas.db_data.Count; i++)
            {
                PlayerTypeFriends playerTypeFriend = ret.friend_datas.db_data[i];
                for (int j = 0; j < playerTypeFriend.friend.Count; j++)
                {
                    RankItemData data = new RankItemData(rank, playerTypeFriend.type, playerTypeFriend.friend[j]);
                    rank++;
                    m_RankItemDataList.Add(data);
                }
            }

            RankItemData myRank = UIRankChangePanel.UpdateMyRankData();
            m_RankItemDataList.Add(myRank);

            // Orders by level, highest first, then by percent, highest first. For entries (10,
            // 80), (10, 90) and (12, 50) the result is (12, 50), (10, 90), (10, 80), ranked 1, 2
            // and 3.
            m_RankItemDataList.Sort((item1, item2) =>
            {               
                if (item1.m_Level > item2.m_Level)
                {
                    return -1;
                }
                else if (item1.m_Level < item2.m_Level)
                {
                    return 1;
                }
                if (item1.m_Percent > item2.m_Percent)
                {
                    return -1;
                }
                else if (item1.m_Percent < item2.m_Percent)
                {
                    return 1;
                }
                return 0;
            });

            // Renumbering after the sort also updates the player's own entry, whose rank is shown
            // in m_MyRank below.
            for (int i = 0;i < m_RankItemDataList.Count; i++)
            {
                m_RankItemDataList[i].m_Rank = i + 1;
            }
            m_FriendRankListView.gameObject.SetActive(true);

            // The suggestion row is appended only while the list has 50 entries or fewer. It is
            // added after ranking, so it never receives a rank.
            if(m_RankItemDataList.Count < 51)
            {
                m_RankItemDataList.Add(new RankItemData(1));
            }
            m_FriendRankListView.MovePanelToItemIndex(0, 0f);
            m_MyRank.text = string.Format("Rank:{0}", myRank.m_Rank);

            m_Tips.SetActive(false);
        });

        ClickEventListener.Get(m_CloseBtn.gameObject).SetClickEventHandler(OnCloseBtnClick);
        ClickEventListener.Get(m_Mask).SetClickEventHandler(OnCloseBtnClick);

        // Without a player name, the last six characters of the account user id are shown instead.
        if (LogicSingleton<PlayerLogic>.GetInstance().PlayerData.player_name == string.Empty)
        {
            m_PlayerName.text = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.account.user_id.Substring(LogicSingleton<PlayerLogic>.GetInstance().PlayerData.account.user_id.Length - 6,6);
        }
        else
        {
            m_PlayerName.text = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.player_name;
        }
        m_CurLevelNum.text = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no.ToString();
        
        int star1Level = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.star1_level_count;
        int star2Level = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.star2_level_count;
        int star3Level = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.star3_level_count;
        

        // Each star count is shown as a rounded share of the total, with 0 when there are no
        // levels. Counts 1, 1 and 2 give 25%, 25% and 50%; counts 1, 1 and 1 give 33% each.
        int pp = star1Level + star2Level + star3Level;

        float star1Percent = (pp == 0) ? 0 : Mathf.RoundToInt(((float)star1Level / pp) * 100);
        float star2Percent = (pp == 0) ? 0 : Mathf.RoundToInt(((float)star2Level / pp) * 100);
        float star3Percent = (pp == 0) ? 0 : Mathf.RoundToInt(((float)star3Level / pp) * 100);

        m_OneStarPercent.text = string.Format("{0}%",star1Percent);
        m_TwoStarPercent.text = string.Format("{0}%",star2Percent);
        m_ThreeStarPercent.text = string.Format("{0}%",star3Percent);
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        if (index < 0 || index >= m_RankItemDataList.Count)
        {
            return null;
        }
        // Both entry types use the RankItem script but different prefabs; any other type yields no
        // row.
        if (m_RankItemDataList[index].m_ItemType == 0)
        {
            LoopListViewItem2 item = listView.NewListViewItem("RankItem");
            RankItem itemScript = item as RankItem;
            itemScript.FillItem(m_RankItemDataList[index]);
            itemScript.m_ItemClickHandler = OnItemClick;
            return item;
        }
        
        else if (m_RankItemDataList[index].m_ItemType == 1)
        {
            LoopListViewItem2 item = listView.NewListViewItem("SuggestedFriend");
            RankItem itemScript = item as RankItem;
            itemScript.FillItem(m_RankItemDataList[index]);
            itemScript.m_ItemClickHandler = OnItemClick;
            return item;

        }
        return null;
    }

    public override void OnShowAnimFinished()
    {

    }

    /// <summary>
    /// RankItem has already marked the clicked entry selected. Clearing all the others and
    /// refreshing leaves exactly one highlighted row.
    /// </summary>
    void OnItemClick(RankItemData item)
    {
        if(item.m_ItemType == 0)
        {
            foreach (RankItemData data in m_RankItemDataList)
            {
                if (item != data)
                {
                    data.m_Selected = false;
                }
            }
            m_FriendRankListView.RefreshAllShownItem();
        }
        else if (item.m_ItemType == 1)
        {
            OnSuggestedFriendClick();
        }
    }

    void OnCloseBtnClick(GameObject go)
    {
        UIManager.GetInstance().CloseUI("UIPlayerProfilePanel");
    }
    /// <summary>
    /// Requests recommended players, flattens all groups in the response into one list and opens
    /// the add-friend window in suggestion mode with it.
    /// </summary>
    void OnSuggestedFriendClick()
    {
        SelbeRix.Network.NetworkModule.Instance.ReqFriendOp(SelbeRix.Config.EFriendOpType.FOT_Recommend, null, (PBFriendOperatorResponse ret) =>
        {
            List<UIAddFriend.SuggestedFriendItemData> list = new List<UIAddFriend.SuggestedFriendItemData>();
            for (int i = 0;i < ret.friend_datas.db_data.Count;i++)
            {
                PlayerTypeFriends playerTypeFriend = ret.friend_datas.db_data[i];
                
                for (int j = 0;j < playerTypeFriend.friend.Count;j++)
                {                  
                    UIAddFriend.SuggestedFriendItemData data = new UIAddFriend.SuggestedFriendItemData(playerTypeFriend.friend[j]);
                    list.Add(data);
                }
            }
            UIManager.GetInstance().OpenUI("AddFriend", new UIAddFriend.UIAddFriendData( UIAddFriend.EAddFriendType.eAFT_SuggestedFriend, list));
        });
    }

}
