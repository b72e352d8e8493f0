/*
 * Lets the player trade coins for lives, with the amount and cost read from the "game_config"
 * table each time they are needed. OnShow writes the amount and cost and the countdown text, and
 * OnUpdate keeps that countdown current. UpdateDescText caches the last second count it showed, so
 * the localized string is fetched and formatted only when the number of seconds changes.
 * OnClickBuy compares the coin balance with the cost, then takes the coins, adds the lives and
 * closes the panel.
 */
using System.Collections;
using LuaFramework;
using SelbeRix.BI;
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix
{
    public class UIBuyLives : UIBase
    {
        private Text _livesText;
        private Text _livesDescText;
        private Text _costText;

        private Button _buyBtn;
        private Button _closeBtn;

        /// <summary>
        /// Seconds last written into the description; compared on every update to skip rewriting
        /// unchanged text.
        /// </summary>
        private int lastSeconds;

        public override void OnInit()
        {
            _livesText = transform.Find("bg/lives/num").GetComponent<Text>();
            _livesDescText = transform.Find("bg/text").GetComponent<Text>();
            _costText = transform.Find("bg/btn/text/gold").GetComponent<Text>();
            _buyBtn = transform.Find("bg/btn").GetComponent<Button>();
            _buyBtn.onClick.AddListener(OnClickBuy);
            _closeBtn = transform.Find("bg/btn_close").GetComponent<Button>();
            _closeBtn.onClick.AddListener(OnClickClose);
        }

        public override void OnShow(params object[] param)
        {
            // Resetting the cache makes UpdateDescText rewrite the text for any non-zero countdown
            // when the panel opens again.
            lastSeconds = 0;
            PBGameConfig config = MonoBehaviourSingleton<GameConfigManager>.instance.GetXmlByName<PBGameConfig>("game_config");
            if (config != null)
            {
                _livesText.text = config.buy_lives_once.ToString();
                _costText.text = config.buy_lives_cost.ToString();
            }
            UpdateDescText();
        }
        
        private void UpdateDescText()
        {
            int seconds = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.LeftSecondsToUpdateLives;
            if (lastSeconds != seconds)
            {
                lastSeconds = seconds;
                // For example, 125 seconds gives 2 minutes and 5 seconds, passed to the localized
                // format string in that order.
                int minutes = seconds / 60;
                int s = seconds % 60;
                string desc = MonoBehaviourSingleton<LocalizationAssistant>.GetInstance().GetStrById("buylives");
                // Without a localized "buylives" string the description is left as it was, though
                // the seconds are still cached.
                if (!string.IsNullOrEmpty(desc))
                {
                    _livesDescText.text = string.Format(desc, minutes, s);
                }
            }
        }

        public override void OnUpdate(float deltaTime)
        {
            // Called every frame, but thanks to the cache the text is rebuilt only about once per
            // second.
            UpdateDescText();
        }

        public override IEnumerator PlayOpenAnim()
        {
            Util.PlayEffSound("panel_open");
            yield return YieldPlayAnimation(GetComponent<Animation>(), "BuyLives_open");
        }

        public override IEnumerator PlayCloseAnim()
        {
            Util.PlayEffSound("panel_close");
            yield return YieldPlayAnimation(GetComponent<Animation>(), "BuyLives_close");
        }

        public override void OnShowAnimFinished()
        {
        }

        public override void OnClose()
        {
        }

        void OnClickBuy()
        {
            // The config is read again here, so the price charged is the current one, not the one
            // shown at open.
            PBGameConfig config = MonoBehaviourSingleton<GameConfigManager>.instance.GetXmlByName<PBGameConfig>("game_config");
            if (config == null)
            {
                return;
            }
            long coins = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin);
            if (coins < config.buy_lives_cost)
            {
                MonoBehaviourSingleton<UIManager>.instance.OpenUI("MessageBox", "dlg_nocoin");
            }
            else
            {
                // The cost is cast to int because AddMoney takes an int; it is passed negated to
                // take the coins away.
                LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Coin, -(int)config.buy_lives_cost, eBITokenActionSource.BuyLives);
                LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Heart, (int)config.buy_lives_once, eBITokenActionSource.BuyLives);
                MonoBehaviourSingleton<UIManager>.instance.CloseUI("BuyLives");
            }
        }

        void OnClickClose()
        {
            MonoBehaviourSingleton<UIManager>.instance.CloseUI("BuyLives");
        }
    }
}
