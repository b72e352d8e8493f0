/*
 * Keeps a client-side copy of the player's mailbox and connects in-game mail messages to the
 * server's mail-operator call. Loading sends an MOT_Ask at once. An enable message of type MOT_Ask
 * registers the three mail handlers and starts a vp_Timer that repeats the ask; one of type
 * MOT_Del unregisters them and cancels the timer. Ask responses replace _cachedMailData, deletions
 * prune it in place, and count-update replies send it out. No server call is made while
 * current_level_no is 2 or less.
 */
using System.Collections.Generic;

using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Network;

// 邮件逻辑层
public class PlayerMailLogic : PlayerLogicBase
{
    /// <summary>
    /// Created on first use and then reused, so every poll sends the same object.
    /// </summary>
    private PBMailOperatorRequest _mailOperatorRequestForAsk = null;
    /// <summary>
    /// Set only from MOT_Ask responses; until the first one arrives, count-update replies carry
    /// null.
    /// </summary>
    private PBMailOperatorResponse _cachedMailData = null;

    public PlayerMailLogic() { }

    #region PlayerLogicBase

    protected override void OnLoadData()
    {
        this.PreSendMailRequsetMessage();
    }

    protected override void OnSaveData()
    {

    }

    protected override void RegisterMessages()
    {
        MonoBehaviourSingleton<GameMessageManager>.instance.RegisterHandler<PBMailOperatorRequest>(
            EMessageId.MSG_MailCheckingEnabled_Request, this.OnMailCheckingEnabled);
    }

    #endregion

    #region Messages

    private void OnMailCheckingEnabled(PBMailOperatorRequest request, EMessageCode code)
    {            
        if (request != null)
        {
            if (request.type == EMailOperatorType.MOT_Ask)
            {
                MonoBehaviourSingleton<GameMessageManager>.instance.RegisterHandler<PBMailOperatorRequest>(
                    EMessageId.MSG_MailCountUpdate_Request, this.OnMailCountUpdateRequest);
                MonoBehaviourSingleton<GameMessageManager>.instance.RegisterHandler<PBMailOperatorRequest>(
                    EMessageId.MSG_MailOperator_Request, this.OnMailOperatorRequest);
                MonoBehaviourSingleton<GameMessageManager>.instance.RegisterHandler<PBMailOperatorRequest>(
                    EMessageId.MSG_MailDeleteDirectly_Request, this.OnMailDeleteDirectlyRequest);

                // Zero delay with a 60 interval argument: OnTimerCallBack fires at once and then
                // on the timer's schedule until the MOT_Del branch cancels it.
                vp_Timer.In(0f, this.OnTimerCallBack, 0, 60f, null);
            }
            else if (request.type == EMailOperatorType.MOT_Del)
            {
                MonoBehaviourSingleton<GameMessageManager>.instance.UnRegisterHandler(
                    EMessageId.MSG_MailCountUpdate_Request);
                MonoBehaviourSingleton<GameMessageManager>.instance.UnRegisterHandler(
                    EMessageId.MSG_MailOperator_Request);
                MonoBehaviourSingleton<GameMessageManager>.instance.UnRegisterHandler(
                    EMessageId.MSG_MailDeleteDirectly_Request);

                vp_Timer.Cancel(this.OnTimerCallBack);
            }
        }
    }

    private void OnTimerCallBack(float deltaTime)
    {
        this.PreSendMailRequsetMessage();
    }

    private void OnMailCountUpdateRequest(PBMailOperatorRequest request, EMessageCode code)
    {
        // A delete here prunes only the local cache and makes no server call; any request, even
        // null, still gets the current cache back.
        if (request != null && request.type == EMailOperatorType.MOT_Del)
        {
            this.RemoveMailCellData(request.mail_ID);
        }
        MonoBehaviourSingleton<GameMessageManager>.instance.SendMessage<PBMailOperatorResponse>(
                EMessageId.MSG_MailCountUpdate_Response, _cachedMailData, EMessageCode.CODE_Success);
    }

    private void OnMailOperatorRequest(PBMailOperatorRequest request, EMessageCode code)
    {
        if (request != null)
        {
            // Ask is answered from the cache; every other type goes to the server.
            if (request.type == EMailOperatorType.MOT_Ask)
            {
                MonoBehaviourSingleton<GameMessageManager>.instance.SendMessage<PBMailOperatorResponse>(
                    EMessageId.MSG_MailOperator_Response, _cachedMailData, EMessageCode.CODE_Success);
            }
            else
            {
                this.SendMailRequsetMessage(request);
            }
        }
    }

    private void OnMailDeleteDirectlyRequest(PBMailOperatorRequest request, EMessageCode code)
    {
        if (request != null)
        {
            // Removes the IDs locally only, then sends the pruned cache out as a count update.
            this.RemoveMailCellData(request.mail_ID);
            MonoBehaviourSingleton<GameMessageManager>.instance.SendMessage<PBMailOperatorResponse>(
                    EMessageId.MSG_MailCountUpdate_Response, _cachedMailData, EMessageCode.CODE_Success);
        }
    }

    #endregion

    private void PreSendMailRequsetMessage()
    {
        if (this._mailOperatorRequestForAsk == null)
        {
            this._mailOperatorRequestForAsk = new PBMailOperatorRequest();
            this._mailOperatorRequestForAsk.type = EMailOperatorType.MOT_Ask;
        }

        this.SendMailRequsetMessage(this._mailOperatorRequestForAsk);
    }

    private void SendMailRequsetMessage(PBMailOperatorRequest request)
    {
        // Both polls and forwarded operations stop here, so no reply or cache update follows.
        if (PlayerLogic.GetInstance().PlayerData.current_level_no <= 2)
        {
            return;
        }

        NetworkModule.Instance.ReqMailOperator(request, result =>
        {
            PerformanceHelper.End("proMailOperator");

            PBMailOperatorResponse data = result.DeserializeReceiveData<PBMailOperatorResponse>();
            if (data != null)
            {
                if (data.type == EMailOperatorType.MOT_Ask)
                {
                    // The whole cache is replaced, so the server's list supersedes any local-only
                    // deletions made since the last ask.
                    this._cachedMailData = data;
                    MonoBehaviourSingleton<GameMessageManager>.instance.SendMessage<PBMailOperatorResponse>(
                        EMessageId.MSG_MailCountUpdate_Response, data, EMessageCode.CODE_Success);
                }
                else
                {
                    MonoBehaviourSingleton<GameMessageManager>.instance.SendMessage<PBMailOperatorResponse>(
                        EMessageId.MSG_MailOperator_Response, data, EMessageCode.CODE_Success);

                    if (data.type == EMailOperatorType.MOT_Del)
                    {
                        // A confirmed server delete also prunes the cache, so the count update
                        // matches before the next poll.
                        this.RemoveMailCellData(data.mail_ID);
                        MonoBehaviourSingleton<GameMessageManager>.instance.SendMessage<PBMailOperatorResponse>(
                        EMessageId.MSG_MailCountUpdate_Response, this._cachedMailData, EMessageCode.CODE_Success);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Removes every cached entry whose mail_ID matches any ID in the list, duplicates included; a
    /// null list or a null cache does nothing.
    /// </summary>
    private void RemoveMailCellData(List<string> mailIdList)
    {
        if (mailIdList == null || this._cachedMailData == null)
        {
            return;
        }

        for (int i = 0; i < mailIdList.Count; ++i)
        {
            // Walking backward keeps RemoveAt from skipping entries: with mail_data [a, b, a] and
            // ID a, j=2 removes, j=1 keeps, j=0 removes, leaving [b].
            for (int j = this._cachedMailData.mail_data.Count - 1; j >= 0; --j)
            {
                if (mailIdList[i] == this._cachedMailData.mail_data[j].mail_ID)
                {
                    this._cachedMailData.mail_data.RemoveAt(j);
                }
            }
        }
    }
}
