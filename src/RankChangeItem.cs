/*
 * Fills one ranking row outside the looping list: rank number or medal icon, name, selection
 * marker and friend-source toggle, then makes the row visible. Hide and Show only change the
 * CanvasGroup alpha, so they leave the row's active state and layout as they are.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;

using SelbeRix;

public class RankChangeItem : MonoBehaviour
{
    public Text m_Rank;
    public Image m_Icon;
    public Text m_NameText;

    public Toggle m_FB;
    public Toggle m_GH;
    public Toggle m_Game;
    public List<Toggle> m_RankIcons;
    public CanvasGroup m_CanvasGroup;
    public GameObject m_Select;

    public RankItemData _Data;

    void Start()
    {

    }

    void Update()
    {
        
    }


    public void ScrollCellContent(RankItemData itemData)
    {
        _Data = itemData;
        string name = itemData.m_Name;
        // Ranks above 3 show the number and hide the medal group. Ranks 1 to 3 hide the number and
        // turn on the medal toggle at index rank minus one, so rank 2 turns on m_RankIcons[1].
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
        m_Select.SetActive(itemData.m_Selected);
        m_NameText.text = itemData.m_Name;

        gameObject.name = name;

        // Only the toggle for the matching source is set on; any other source leaves the toggles
        // as they were.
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
        Show();
    }

    public void Hide()
    {
        m_CanvasGroup.alpha = 0;
    }

    public void Show()
    {
        m_CanvasGroup.alpha = 1;
    }
}
