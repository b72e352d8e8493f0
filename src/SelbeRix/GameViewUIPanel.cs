/*
 * Shows the player's star, coin, lives and dye counts. Awake registers a handler for balance
 * notices, and each OnEnable sends a balance request. The handler logs the notice as JSON and
 * writes the four values into the text fields.
 */
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine.UI;
using Google.Protobuf;

using SelbeRix.Common.ClientEvents;

namespace SelbeRix{
	public class GameViewUIPanel:UIPanelBase{
		public Text m_StarNum;
		public Text m_CoinNum;
        public Text m_LivesNum;
        public Text m_DyeNum;
        public GameViewUIPanel()
		{

		}

        void Awake()
        {
            // Registered once in Awake, so the handler is not added again on each enable.
            MonoBehaviourSingleton<GameMessageManager>.GetInstance().RegisterHandler<PBBalanceNotice>(EMessageId.MSG_Balance_Notice, OnBalanceNotice);

        }

        void OnEnable()
        {
            //向服务端获取玩家资产
            MonoBehaviourSingleton<GameMessageManager>.GetInstance().SendMessage<PBBalanceRequest>(EMessageId.MSG_Balance_Request, null, EMessageCode.CODE_Success);
        }

        void OnBalanceNotice(PBBalanceNotice notice, EMessageCode code)
        {
            DebugWrapper.GetInstance().LogFormat("Balance update: {0}", JsonUtility.ToJson(notice, true));

            var balance = notice.balance;
            // Each count is written as its plain ToString text.
            m_StarNum.text = balance.star.ToString();
            m_CoinNum.text = balance.gold_coin.ToString();
            m_LivesNum.text = balance.heart.ToString();
            m_DyeNum.text = balance.dye.ToString();

        }
    } 
}
