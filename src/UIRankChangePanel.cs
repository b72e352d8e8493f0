/*
 * Prepares and plays the friend leaderboard animation shown when the player climbs in rank.
 * GetNewRankData fetches the friends and ranks them together with the cached player entry, using
 * its values from before the refresh. It snapshots and trims that list, refreshes the player's
 * level and three-star percent, and re-ranks. It opens the panel only if the rank improved,
 * passing both lists. OnShow fills the scroll view with the old list, and ten frames later
 * BeginRolling swaps in the new list and slides the player's overlay row upward. The static
 * m_MyRankData, _OldRank and _NewRank carry state from the request into the panel.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using SuperScrollView;
using JacobGames.SuperInvoke;
using SelbeRix.Common;
using SelbeRix;
using SelbeRix.Network;
using SelbeRix.Config;
using DG.Tweening;
using UnityEngine;
using System;

public class UIRankChangePanel : SelbeRix.UIBase
{
	List<RankItemData> m_OldDataList = new List<RankItemData>();
    List<RankItemData> m_DataList = new List<RankItemData>();

	public LoopScrollRect m_RankListRect;
	public Button m_CloseBtn;

	public RankChangeItem m_MyRankItem;
    public Button m_TellFriendBtn;
    public static RankItemData m_MyRankData;

	public static int _OldRank;
	public static int _NewRank;

	public static RankItemData UpdateMyRankData()
	{
		int c1 = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.star1_level_count;
		int c2 = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.star2_level_count;
		int c3 = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.star3_level_count;
		int count = c1 + c2 + c3;
		// Percent of finished levels that earned three stars, rounded. With 2, 3 and 5 levels at
		// one, two and three stars, the result is 50. With no levels, it is 0.
		int percent = count == 0 ? 0 : Mathf.RoundToInt((float)c3 / count * 100);
        if (m_MyRankData == null)
        {
            // The first call creates the entry with placeholder rank 50. Later calls update it in
            // place, so any list already holding this object sees the new level and percent.
            m_MyRankData = new RankItemData(50, string.Empty, LogicSingleton<PlayerLogic>.GetInstance().PlayerData.account.user_id, percent, LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no, EFriendType.FT_Game);
        }
        else
        { 
            m_MyRankData.m_Level = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
            m_MyRankData.m_Percent = percent;
        }
        if (LogicSingleton<PlayerLogic>.GetInstance().PlayerData.player_name == string.Empty)
        {
            // Without a player name, the last six characters of the user id serve as the display
            // name.
            m_MyRankData.m_Name = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.account.user_id.Substring(LogicSingleton<PlayerLogic>.GetInstance().PlayerData.account.user_id.Length - 6, 6);
        }
        else
        {
            m_MyRankData.m_Name = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.player_name;
        }
        m_MyRankData.m_Selected = true;
        return m_MyRankData;
	}

	public static void GetNewRankData()
	{
		NetworkModule.Instance.ReqFriendOp(EFriendOpType.FOT_Ask, null, (PBFriendOperatorResponse ret)=>{
			List<RankItemData> dataList = new List<RankItemData>();
			int rank = 1;
			for(int i = 0; i < ret.friend_datas.db_data.Count; i++)
			{
				PlayerTypeFriends playerTypeFriend = ret.friend_datas.db_data[i];
				for(int j = 0; j < playerTypeFriend.friend.Count; j++)
				{
					RankItemData data = new RankItemData(rank,playerTypeFriend.type, playerTypeFriend.friend[j]);
					rank++;
					dataList.Add(data);
				}
			}

			// The callback relies on m_MyRankData having been built by UpdateMyRankData before
			// this response arrives.
			dataList.Add(m_MyRankData);

            RankListSort(dataList);

			_OldRank = m_MyRankData.m_Rank;

			List<RankItemData> oldRankList = new List<RankItemData>();
			CommonUtils.CopyFrom(oldRankList, dataList, true);

			// The old list keeps the rows down to the player's old position, so old rank 6 keeps
			// ranks 1–6. At rank 3 or better, only the top three rows are kept, and only when
			// there are more than four.
			if(m_MyRankData.m_Rank <= 3)
			{
				if(oldRankList.Count > 4)
				{
					oldRankList.RemoveRange(3, oldRankList.Count - 3);
				}
			}
			else
			{
				oldRankList.RemoveRange(m_MyRankData.m_Rank, oldRankList.Count - m_MyRankData.m_Rank);
			}

			// Refreshing the shared entry and sorting again gives the new rank. dataList is then
			// cut to the old list's length, so both lists cover the same window.
			UpdateMyRankData();
            RankListSort(dataList);

			_NewRank = m_MyRankData.m_Rank;

            dataList.RemoveRange(oldRankList.Count, dataList.Count - oldRankList.Count);

            if (_NewRank < _OldRank)
            {
                MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("UIRankChangePanel", oldRankList, dataList) ;
            }

        } );
	}

	#region interface
	public override void OnClose()
    {
        CameraController.GetInstance().LockCamera(false);

        SuperScrollView.ClickEventListener.Get(m_CloseBtn.gameObject).SetClickEventHandler(null);
        SuperScrollView.ClickEventListener.Get(m_TellFriendBtn.gameObject).SetClickEventHandler(null);
    }

    public override void OnInit()
    {

	}



	public override void OnShow(params object[] param)
    {
        CameraController.GetInstance().LockCamera(true);
        m_OldDataList = param[0] as List<RankItemData>;
        m_DataList = param[1] as List<RankItemData>;

        ClickEventListener.Get(m_CloseBtn.gameObject).SetClickEventHandler(OnCloseBtnClicked);
        ClickEventListener.Get(m_TellFriendBtn.gameObject).SetClickEventHandler(OnTellFriendBtnClicked);

        m_RankListRect.objectsToFill = m_OldDataList.ToArray();
        m_RankListRect.totalCount = m_OldDataList.Count;
        m_RankListRect.RefillCells();

		// Close stays hidden until the rolling animation ends. BeginRolling runs ten frames later
		// and reads the cells built by RefillCells.
		m_CloseBtn.gameObject.SetActive(false);

        SuperInvoke.SkipFrames(10, ()=>{
            BeginRolling();
        });
    }

    public override void OnShowAnimFinished()
    {
		
	}
	#endregion

	public void OnTellFriendBtnClicked(GameObject go)
    {
        List<string> idList = new List<string>();
        // Walks the new list from the bottom and stops at the player, collecting the ids ranked
        // below. With old rank 6 and new rank 4, these are the rows now at 5 and 6, and they are
        // sent in an FOT_Tell request.
        for(int i = m_DataList.Count - 1; i >= 0; i--)
        {
            if (m_DataList[i].m_Id == m_MyRankData.m_Id)
            {
                break;
            }
            idList.Add(m_DataList[i].m_Id);
        }
        NetworkModule.Instance.ReqFriendOp(EFriendOpType.FOT_Tell, idList, null);
        MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("UIRankChangePanel");
    }

    public void OnCloseBtnClicked(GameObject go)
    {
        MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("UIRankChangePanel");
    }

    #region private method
    public static void RankListSort(List<RankItemData> list)
    {
        // Sorts by level, then by three-star percent, both descending. Equal pairs compare as 0,
        // and List.Sort is unstable, so their order may vary. Ranks are then rewritten 1-based
        // from list position.
        list.Sort((RankItemData item1, RankItemData item2)=>{
            if (item1.m_Level > item2.m_Level)
            {
                return -1;
            }
            else if(item1.m_Level < item2.m_Level)
            {
                return 1;
            }
            else
            {
                if (item1.m_Percent > item2.m_Percent)
                {
                    return -1;
                }
                else if (item1.m_Percent < item2.m_Percent)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        } );

        for(int i = 0; i < list.Count; i++)
        {
            list[i].m_Rank = i + 1;
        }
    }

    public void BeginRolling()
    {
        m_RankListRect.objectsToFill = m_DataList.ToArray();

        RankChangeItem[] items = m_RankListRect.content.GetComponentsInChildren<RankChangeItem>();
        RankChangeItem item = null;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i]._Data.m_Id == m_MyRankData.m_Id)
            {
                m_MyRankItem.transform.position = items[i].transform.position;
                item = items[i];
            }

        }

        m_MyRankItem.gameObject.SetActive(true);
        m_MyRankItem.ScrollCellContent(m_MyRankData);

        Vector3 cachePos = m_MyRankItem.transform.localPosition;

        // The overlay rises one row of 124 units for a one-place climb and two rows for any larger
        // climb. For example, old rank 7 and new rank 4 give +248.
        float endPosY =  m_MyRankItem.transform.localPosition.y + 124 * (_OldRank - _NewRank > 1 ? 2.0f : 1.0f);

        var myItemMovingTween = m_MyRankItem.transform.DOLocalMoveY(endPosY, 1.0f);
        // Used only for climbs of three or more places. With 10 rows and new rank 2, the target is
        // cell 3 and the offset is (10 - 3) * 124 / 2 = 434.
        int toCellIndex = _NewRank + 1;
        float toRefreshCellPosY = (m_DataList.Count - toCellIndex) * 124f / 2;
        m_MyRankData.m_Selected = false;

        // Climbs of one or two places hide the real row and restore the list when the overlay
        // tween completes. Larger climbs refresh the cells and scroll, then restore in the scroll
        // callback. Both paths re-select the player entry and reveal Close.
        if (_OldRank - _NewRank < 3)
        {
	        if (item != null)
	        {
	        	item.Hide();
	        }
			
			myItemMovingTween.onComplete += () => 
			{
                m_MyRankItem.gameObject.SetActive(false);
                m_MyRankItem.transform.localPosition = cachePos;

                m_MyRankData.m_Selected = true;
                m_RankListRect.RefreshCells();
                m_CloseBtn.gameObject.SetActive(true);
            };
        }
        else
        {
            m_RankListRect.RefreshCells();

            m_RankListRect.SrollToCell(toCellIndex, toRefreshCellPosY, () => {
                m_MyRankItem.gameObject.SetActive(false);
                m_MyRankItem.transform.localPosition = cachePos;

                m_MyRankData.m_Selected = true;
                m_RankListRect.RefreshCells();
                m_CloseBtn.gameObject.SetActive(true);
            });
        }


	}

	#endregion

}
