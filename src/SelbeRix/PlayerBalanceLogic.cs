/*
 * Keeps the player's four currency balances and regenerates hearts over time. OnLoadData binds
 * m_Balance to the balance object inside the player data, creating it if absent, then runs
 * UpdateLives to credit hearts earned while away. AddMoney changes a balance, logs it to BIManager
 * except for hearts, and broadcasts a deep copy through NoticeMoneyUpdate, which a balance request
 * also triggers. OnSaveData has nothing to copy back, since m_Balance is the player data's own
 * object.
 */
using SelbeRix.BI;
using SelbeRix.Common;
using SelbeRix.Config;
using System;
using UnityEngine;

namespace SelbeRix
{
    public class PlayerBalanceLogic : PlayerLogicBase
    {
        private PBPlayerBalance m_Balance;
        /// <summary>
        /// Seconds until the next heart as of the last UpdateLives call; the value is not counted
        /// down between calls.
        /// </summary>
        private int _leftSecondsToUpdateLives = 0;
        private PBGameConfig _gameConfig;

        public int LeftSecondsToUpdateLives { get { return _leftSecondsToUpdateLives; } }
        public bool IsFullLive
        {
            get
            {
                if(_gameConfig == null)
                {
                    _gameConfig = SelbeRix.Common.MonoBehaviourSingleton<GameConfigManager>.GetInstance().GetXmlByName<PBGameConfig>("game_config");
                }
                return m_Balance.heart == _gameConfig.max_lives;
            }
        }


        protected override void OnLoadData()
        {
            if (m_PlayerData.balance == null)
            {
                m_PlayerData.balance = new PBPlayerBalance();
            }
            m_Balance = m_PlayerData.balance;
            UpdateLives();
            DebugWrapper.GetInstance().LogFormat("Load player balance {0}", JsonUtility.ToJson(m_Balance));
        }


        protected override void RegisterMessages()
        {
            MonoBehaviourSingleton<GameMessageManager>.GetInstance().RegisterHandler<PBBalanceRequest>(EMessageId.MSG_Balance_Request, OnBalanceRequest);
        }

        void OnBalanceRequest(PBBalanceRequest request, EMessageCode code)
        {
            NoticeMoneyUpdate();
        }

        protected override void OnSaveData()
        {
        }

        public int GetMoney(ECurrencyXType type)
        {
            // Task, Heart and Public types map onto the star, heart and dye fields; any other type
            // reads as 0.
            switch (type)
            {
                case ECurrencyXType.Currency_Coin: return m_Balance.gold_coin;
                case ECurrencyXType.Currency_Task: return m_Balance.star;
                case ECurrencyXType.Currency_Heart: return m_Balance.heart;
                case ECurrencyXType.Currency_Public: return m_Balance.dye;
                default: return 0;
            }
        }

        public bool HasEnoughMoneyFor(ECurrencyXType type, int amount)
        {
            int money = GetMoney(type);
            // Passes when the result would be zero or more: 10 coins and amount 10 gives true,
            // amount 11 gives false. For an unknown type money is 0, so only amounts of 0 or less
            // pass.
            if (money - amount < 0)
            {
                return false;
            }
            return true;
        }

        public void AddMoney(ECurrencyXType type, int amount, eBITokenActionSource src)
        {
            // A zero change returns before any log or notice is sent.
            if (amount == 0)
            {
                return;
            }
            switch (type)
            {
                case ECurrencyXType.Currency_Coin:
                    m_Balance.gold_coin += amount;
                    break;
                case ECurrencyXType.Currency_Task:
                    m_Balance.star += amount;
                    break;
                case ECurrencyXType.Currency_Heart:
                    m_Balance.heart += amount;
                    // Hearts are clamped at 5 here, independent of the configured max_lives.
                    if (m_Balance.heart > 5)
                    {
                        m_Balance.heart = 5;
                    }
                    break;
                case ECurrencyXType.Currency_Public:
                    m_Balance.dye += amount;
                    break;
                default: return;
            }
            // Heart changes are not logged here. The sign of amount picks the second argument and
            // its magnitude is passed.
            if (type!= ECurrencyXType.Currency_Heart)
                BIManager.instance.LogToken((int)type, amount >= 0 ? 1 : 2, (int)src, Mathf.Abs(amount));
            NoticeMoneyUpdate();
        }

        public void NoticeMoneyUpdate()
        {
            if (m_Balance == null)
            {
                return;
            }
            PBBalanceNotice notice = new PBBalanceNotice();
            // DeepClone gives the notice its own copy, so later changes to m_Balance don't alter
            // the message.
            notice.balance = ProtoBuf.Serializer.DeepClone<PBPlayerBalance>(m_Balance);
            DoSendMessage(EMessageId.MSG_Balance_Notice, notice);
        }

        /// <summary>
        /// Credits one heart per full cooldown since lives_cd_timepoint. Example: max_lives 5,
        /// heart 2, lives_cd_seconds 600 and 1500 s elapsed give 2 hearts (heart 4), move the
        /// timepoint 1200 s forward and leave 600 - 300 = 300 s. With heart 4 only 1 heart fits,
        /// and the timepoint resets to 0.
        /// </summary>
        public void UpdateLives()
        {
            if (_gameConfig == null)
            {
                _gameConfig = MonoBehaviourSingleton<GameConfigManager>.instance.GetXmlByName<PBGameConfig>("game_config");
            }
            if (_gameConfig != null)
            {
                if (m_Balance.heart < _gameConfig.max_lives)
                {
                    // ToFileTime counts 100-nanosecond ticks since 1601 UTC; dividing by
                    // 10,000,000 gives whole seconds.
                    Int64 timeStamp = System.DateTime.Now.ToFileTime() / 10000000L;
                    // Zero means no countdown is running, so it starts now and this call adds
                    // nothing.
                    if (m_Balance.lives_cd_timepoint == 0)
                    {
                        m_Balance.lives_cd_timepoint = timeStamp;
                    }
                    Int64 timeDif = timeStamp - m_Balance.lives_cd_timepoint;
                    if (timeDif < 0)
                    {
                        timeDif = 0;
                    }
                    // A configured cooldown of 0 is treated as 1 second so the division below
                    // cannot divide by zero.
                    Int64 livesCdSeconds = _gameConfig.lives_cd_seconds == 0 ? 1 : _gameConfig.lives_cd_seconds;
                    int livesToAdd = (int)(timeDif / livesCdSeconds);
                    if (m_Balance.heart + livesToAdd > (int)_gameConfig.max_lives)
                    {
                        m_Balance.lives_cd_timepoint = 0;
                        livesToAdd = (int)_gameConfig.max_lives - m_Balance.heart;
                    }
                    AddMoney(ECurrencyXType.Currency_Heart, livesToAdd, eBITokenActionSource.Auto);
                    //日志
                    if (livesToAdd > 0)
                    {
                        // The countdown moves forward by the cooldowns used, so the leftover
                        // seconds of a part-used cooldown are kept.
                        if (m_Balance.lives_cd_timepoint != 0)
                        {
                            m_Balance.lives_cd_timepoint += livesToAdd * livesCdSeconds;
                        }
                        BIManager.instance.LogCostLives(livesToAdd, 1, 1, 0);
                    }
                    int leftSeconds = (int)(timeDif % livesCdSeconds);
                    _leftSecondsToUpdateLives = (int)(livesCdSeconds - leftSeconds);
                }
                else
                {
                    m_Balance.lives_cd_timepoint = 0;
                }
            }
        }
    }
}
