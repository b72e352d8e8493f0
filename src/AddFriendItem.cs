/*
 * Shows one suggested player in the add-friend list and forwards add-button clicks. FillItem
 * stores the row's data and refreshes name, level and button state. The click handler passes that
 * stored data to m_AddBtnClickHandler, which the owning list assigns after filling.
 */
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;
using System;

public class AddFriendItem : LoopListViewItem2
{
    public Image m_PlayerIcon;
    public Text m_PlayerLevel;
    public Text m_PlayerName;

    public Button m_AddFriendBtn;
    public Action<UIAddFriend.SuggestedFriendItemData> m_AddBtnClickHandler;
    void Awake()
    {
        ClickEventListener.Get(m_AddFriendBtn.gameObject).SetClickEventHandler(OnItemClick);

    }


    void OnItemClick(GameObject go)
    {
        m_AddBtnClickHandler(_Data);
    }

    private UIAddFriend.SuggestedFriendItemData _Data;
    public void FillItem(UIAddFriend.SuggestedFriendItemData itemData)
    {
        _Data = itemData;
        string name = itemData.m_Name;
        m_PlayerName.text = itemData.m_Name;
        m_PlayerLevel.text = string.Format("LV:{0}", itemData.m_Level);

        gameObject.name = name;
        // Players already added get a disabled button, so this row cannot send a second add
        // request.
        if (itemData.m_Added)
        {
            m_AddFriendBtn.interactable = false;
        }
        else
        {
            m_AddFriendBtn.interactable = true;
        }
    }
}
