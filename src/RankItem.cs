/*
 * Represents one entry of the friend ranking list view. FillItem copies a RankItemData into the
 * labels, medal toggles, source toggle and head icon, and keeps it for the click handler. Entries
 * with item type 1 are stored but draw nothing. A click on a friend entry opens or closes the
 * add-friend panel, marks the entry selected and reports it to m_ItemClickHandler, which the
 * owning panel uses to clear other selections. Rainbow is a separate helper that maps a value from
 * 0 to 1 to a fully saturated color.
 */
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;
using System;
using System.Collections.Generic;

using SelbeRix;

public class RankItem : LoopListViewItem2
{
    public Text m_Rank;
    public Image m_Icon;
    public Text m_NameText;
    public Text m_Percent;
    public Text m_Level;
    public Toggle m_FB;
    public Toggle m_GH;
    public Toggle m_Game;
    public List<Toggle> m_RankIcons;
    public GameObject m_ClickReceiver;
    public GameObject m_Select;
    public Action<RankItemData> m_ItemClickHandler;

    private RankItemData _Data;
    private string _IconPath;

    void Awake()
    {
        ClickEventListener.Get(m_ClickReceiver).SetClickEventHandler(OnItemClick);
    }

    void OnItemClick(GameObject go)
    {
        // For friend entries, game-source friends close any open add-friend panel, while other
        // sources open it in common-add mode with this entry. Selection is set here before the
        // handler runs.
        if (_Data.m_ItemType == 0)
        {
            if (_Data.m_FriendSouce == SelbeRix.Config.EFriendType.FT_Game)
            {
                UIManager.GetInstance().CloseUI("AddFriend");
            }
            else
            {
                UIManager.GetInstance().OpenUI("AddFriend", new UIAddFriend.UIAddFriendData(UIAddFriend.EAddFriendType.eAFT_CommonAdd, _Data));
            }
            _Data.m_Selected = true;
            m_ItemClickHandler(_Data);
        }
        else
        {
            m_ItemClickHandler(_Data);
        }
    }

    /// <summary>
    /// Remembers the last requested path, so a load that finishes after the row was refilled with
    /// other data does not overwrite the newer icon.
    /// </summary>
    void LoadHeadIconAsync(Image icon, string headName)
    {
        string path = string.Format("arts/ui/Player Profile/{0}.png",headName);
        _IconPath = path;
        ResourceManagerEx.instance.LoadAsync<Sprite>(path, (sprite, code) => {
            if (_IconPath == path)
            {
                icon.sprite = sprite;
            }
        });
    }
    public void FillItem(RankItemData itemData)
    {
        _Data = itemData;
        if (itemData.m_ItemType == 0)
        {
            m_Select.SetActive(itemData.m_Selected);
            
            string name = itemData.m_Name;
            // Ranks above 3 show as text; ranks 1 to 3 hide the text and turn on medal toggle rank
            // minus one.
            if (itemData.m_Rank > 3)
            {
                m_Rank.gameObject.SetActive(true);
                m_RankIcons[0].transform.parent.gameObject.SetActive(false);
                m_Rank.text = itemData.m_Rank.ToString();
            }
            else
            {
                m_Rank.gameObject.SetActive(false);
                m_RankIcons[0].transform.parent.gameObject.SetActive(true);
                m_RankIcons[itemData.m_Rank - 1].isOn = true;
            }

            m_NameText.text = itemData.m_Name;
            m_Percent.text = string.Format("{0}%", itemData.m_Percent);
            m_Level.text = itemData.m_Level.ToString();
            if (m_NameText != null)
            {
                m_NameText.text = name;
            }
            if (m_Icon != null)
            {           
                // Entries without an icon name fall back to the default head image.
                if(itemData.m_IconUrl != string.Empty)
                {
                    LoadHeadIconAsync(m_Icon, itemData.m_IconUrl);
                }
                else
                {
                    LoadHeadIconAsync(m_Icon, "profile_panel_head_others");
                }
            }
            
            gameObject.name = name;
            switch (itemData.m_FriendSouce)
            {
                case SelbeRix.Config.EFriendType.FT_FaceBook:
                    m_FB.isOn = true;
                    break;
                case SelbeRix.Config.EFriendType.FT_Game:
                    m_Game.isOn = true;
                    break;
                case SelbeRix.Config.EFriendType.FT_Council:
                    m_GH.isOn = true;
                    break;
                default:
                    break;
            }
        }
        else if (itemData.m_ItemType == 1)
        {

        }
    }


    /// <summary>
    /// Walks the hue wheel in six segments: i picks the segment and f the position within it. For
    /// progress 0.25, i is 1 and f is 0.5, giving (0.5, 1, 0). Progress 1 gives i 6, which wraps to
    /// segment 0 with f 0, so the result is pure red.
    /// </summary>
    public static Color Rainbow(float progress)
    {
        progress = Mathf.Clamp01(progress);
        float r = 0f;
        float g = 0f;
        float b = 0f;
        int i = (int)(progress * 6);
        float f = progress * 6f - i;
        float q = 1f - f;
        switch (i % 6)
        {
            case 0:
                r = 1f;
                g = f;
                b = 0f;
                break;

            case 1:
                r = q;
                g = 1f;
                b = 0f;
                break;

            case 2:
                r = 0f;
                g = 1f;
                b = f;
                break;

            case 3:
                r = 0f;
                g = q;
                b = 1f;
                break;

            case 4:
                r = f;
                g = 0f;
                b = 1f;
                break;

            case 5:
                r = 1f;
                g = 0f;
                b = q;
                break;
        }
        return new Color(r, g, b);
    }

}
