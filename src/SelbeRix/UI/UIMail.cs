/*
 * Mail list panel. On show it locks the camera, plays the game view's close animation and asks the
 * server for the mail list. The reply handler builds one UIMailCell per mail under the scroll
 * content and keys each one by mail ID. Later replies, while the panel is open, report receive or
 * delete results for given IDs. A receive result grants rewards locally and sends a delete
 * request, and a delete result hands the result to the cell and drops it from the dictionary.
 * Closing unlocks the camera, destroys every cell and unregisters the response handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelbeRix.Common;
using UnityEngine.UI;
using SelbeRix;
using SelbeRix.HGUI;
using SelbeRix.Config;
using LuaFramework;

namespace SelbeRix.UI
{
public class UIMail :  UIBase
{
    [SerializeField]
    GameObject _mailCellPrefab = null;
    [SerializeField]
    StrMailElementLayoutParam _elementLayoutParam;

    Animation _animation = null;
    RectTransform _contentRectTrans = null;
    VerticalLayoutGroup _verticalLayoutGroup = null;
    Button _closeBtn = null;

    /// <summary>
    /// Cells by MailId. Dictionary.Add throws on a duplicate key, so one reply cannot list the same
    /// mail twice.
    /// </summary>
    Dictionary<string, UIMailCell> _mailCellDic = new Dictionary<string, UIMailCell>();

	public override void OnInit()
    {
        _animation = GetComponent<Animation>();
        // Null when the path is missing, which makes OnShow skip the request.
        _contentRectTrans = transform.Find("Panel/ScrollView/Viewport/Content") as RectTransform;
        if (_contentRectTrans != null)
        {
            _verticalLayoutGroup = _contentRectTrans.GetComponent<VerticalLayoutGroup>();
        }
		_closeBtn = transform.Find ("Panel/Bg_RawImage/Close_Button").GetComponent <Button>();
		// The listener is added once here, not on every show.
		_closeBtn.onClick.AddListener (OnClickCloseBtn);
	}

    public override void OnShow(params object[] param)
    {
        // Camera lock and game view animation are undone in OnClose and OnClickCloseBtn.
        CameraController.GetInstance().LockCamera(true);
        MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim(true);

        if (_mailCellPrefab == null || _contentRectTrans == null)
        {
            return;
        }
        // The reply goes to OnMailOperatorResponse; OnClose unregisters the response message.
        MonoBehaviourSingleton<GameMessageManager>.instance.SendRequestFor<PBMailOperatorRequest,PBMailOperatorResponse>(EMessageId.MSG_MailOperator_Request, new PBMailOperatorRequest { type = SelbeRix.Config.EMailOperatorType.MOT_Ask }, OnMailOperatorResponse);
	}

    public override IEnumerator PlayOpenAnim()
    {
        LuaFramework.Util.PlayEffSound("panel_open");
        yield return YieldPlayAnimation(_animation, "Mail_Open");
    }

    public override IEnumerator PlayCloseAnim()
    {
        LuaFramework.Util.PlayEffSound("panel_close");
        yield return YieldPlayAnimation(_animation, "Mail_Close");
    }

    public override void OnShowAnimFinished()
    {
        // The layout group is switched off while cells are built and is switched back on here,
        // after the open animation.
        _verticalLayoutGroup.enabled = true;
    }

    void OnMailOperatorResponse(PBMailOperatorResponse mailData,SelbeRix.Config.EMessageCode code)
    {
        if (mailData==null)
        {
            return;
        }
        if (mailData.type == SelbeRix.Config.EMailOperatorType.MOT_Ask)
        {
            // An empty list builds nothing and leaves the layout group as it was.
            if (mailData.mail_data.Count <1)
            {
                return;
            }
            // Layout is switched off and the list scrolled to the top before the cells are
            // created.
            _verticalLayoutGroup.enabled = false;
            _contentRectTrans.anchoredPosition = Vector2.zero;
            GameObject go = null;
            UIMailCell cell = null;
            // A copy of the list: a cell whose mail has expired deletes it from the logic's cache,
            // which is this list.
            List<PBMailData> mails = new List<PBMailData>(mailData.mail_data);
            // i is advanced only inside the Init call, so a mail whose Init fails is skipped, and
            // its object destroyed, rather than retried.
            for (int i = 0; i < mails.Count;)
            {
                go = GameObject.Instantiate(_mailCellPrefab, _contentRectTrans);
                if (go == null)
                {
                    Object.Destroy(go);
                    continue;
                }
                cell = go.GetComponent<UIMailCell>();
                if (cell == null)
                {
                    Object.Destroy(go);
                    continue;

                }
                PBMailData data = mails[i];
                // The cell receives its list index, the layout group, the layout parameters, its
                // mail data and this panel.
                if (!cell.Init(i++, _verticalLayoutGroup, _elementLayoutParam , data ,this))
                {
                    Object.Destroy(go);
                    continue;
                }
                // Only cells whose Init succeeded get an entry.
                _mailCellDic.Add(cell.MailId, cell);

            }
        }
        else if (State == eUIState.Opened)
        {
            if (mailData.result == EMailGetBackType.MOT_Expired)
            {
                // Shown once per reply, even if the reply lists several IDs.
                MonoBehaviourSingleton<UIManager>.instance.OpenDialogUI("MessageBox", "mail_expired");
            }
            // IDs without a live cell are skipped.
            if (mailData.mail_ID.Count > 0)
            {
                foreach (var mailId in mailData.mail_ID)
                {
                    if (string.IsNullOrEmpty(mailId))
                    {
                        continue;
                    }
                    UIMailCell cell = GetMailCell(mailId);
                    if (cell!=null)
                    {
                        //接受奖励
                        if (mailData.type == SelbeRix.Config.EMailOperatorType.MOT_Receive)
                        {
                            // Expired mail: the cell handles the result and is dropped from the
                            // dictionary, and a delete request goes out with no reply handler.
                            if (mailData.result == EMailGetBackType.MOT_Expired)
                            {
                                cell.HandleMailCell(mailData.type);
                                RemoveMailCell(mailId);
                                MonoBehaviourSingleton<GameMessageManager>.instance.SendMessage<PBMailOperatorRequest>(EMessageId.MSG_MailOperator_Request, new PBMailOperatorRequest { type = SelbeRix.Config.EMailOperatorType.MOT_Del, mail_ID = new List<string>(1) { mailId } }, EMessageCode.CODE_Success);
                            }
                            else if (ReceiveItems(mailData.receive_data))
                            {
                                //No need to callback
                                MonoBehaviourSingleton<GameMessageManager>.instance.SendMessage<PBMailOperatorRequest>(EMessageId.MSG_MailOperator_Request, new PBMailOperatorRequest { type = SelbeRix.Config.EMailOperatorType.MOT_Del, mail_ID = new List<string>(1) { mailId } }, EMessageCode.CODE_Success);
                            }
                              
                        }
                        else if (mailData.type == SelbeRix.Config.EMailOperatorType.MOT_Del)
                        {
                            // The cell handles the delete result and then leaves the dictionary.
                            cell.HandleMailCell(mailData.type);
                            RemoveMailCell(mailId);
                        }
                    }
                   
                }
            }
        }
    }

    UIMailCell GetMailCell(string mailId)
    {
        // Null or empty IDs and unknown IDs both give null.
        if (string.IsNullOrEmpty(mailId))
        {
            return null;
        }
        UIMailCell mailCell = null;
        if (_mailCellDic.TryGetValue(mailId,out mailCell))
        {
            return mailCell;
        }
        return null;
    }

    /// <summary>
    /// Removes only the dictionary entry and leaves the cell's GameObject in place.
    /// </summary>
    public void RemoveMailCell(string mailId)
    {
        UIMailCell mailCell = null;
        if (_mailCellDic.TryGetValue(mailId, out mailCell))
        {
            _mailCellDic.Remove(mailId);
        }
    }

    bool ReceiveItems(PBReceiveData receiveData)
    {
        // Returns true if hearts were added or an item list was present, even an empty one. For
        // example, 0 hearts with an empty add_item list returns true, while a null receiveData
        // returns false.
        bool result = false;
        if (receiveData != null)
        {
            if (receiveData.add_heart > 0)
            {
                LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Heart, receiveData.add_heart, SelbeRix.BI.eBITokenActionSource.Award);
                result = true;
            }
            if (receiveData.add_item != null)
            {
                for (int i = receiveData.add_item.Count, index=0; index<i; index++)
                {
                    // Entries with ID 33 are added as coin currency; every other ID is added as a
                    // booster with its count.
                    if (receiveData.add_item[index].item_ID == 33)
                    {
                        LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Coin, receiveData.add_item[index].item_count, SelbeRix.BI.eBITokenActionSource.Award);
                    }
                    else
                    {
                        LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.AddBooster((uint)receiveData.add_item[index].item_ID, (uint)receiveData.add_item[index].item_count);
                    }
                }
                result = true;
            }
        }
        return result;
    }

    public void OnClickCloseBtn()
	{
        MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim(false);
        MonoBehaviourSingleton<UIManager>.instance.CloseUI ("UIMail");
	}

    void Clear()
    {
        // Every child of the content is destroyed, including cells that are no longer in the
        // dictionary.
        int childCount = _contentRectTrans.childCount;
        for (int i = childCount - 1; i >= 0; i--)
        {
            Object.Destroy(_contentRectTrans.GetChild(i).gameObject);
        }
        _mailCellDic.Clear();
    }

	public override void OnClose()
    {
        // Undoes the lock set in OnShow.
        CameraController.GetInstance().LockCamera(false);
        Clear();
        MonoBehaviourSingleton<GameMessageManager>.instance.UnRegisterHandler(EMessageId.MSG_MailOperator_Response);
	}
}

}
