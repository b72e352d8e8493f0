/*
 * Lets the player spend coins on one booster product whose id comes in as the first show
 * parameter. OnInit finds the child widgets by fixed transform paths and wires the two buttons.
 * OnShow looks up the product, sets its title at once and starts a coroutine that fills in the
 * icon, description and price after the icon request completes. OnClickBuy checks the coin balance
 * against the stored product's price, then takes the coins, grants the booster, logs the
 * acquisition and closes the panel. OnClose clears the product so a click after closing does
 * nothing.
 */
using System.Collections;
using LuaFramework;
using SelbeRix.BI;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Match3;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix
{
    public class UIBuyBoosters : UIBase
    {
        private Text _titleText;
        private Text _boosterCount;
        private Text _descText;
        private Image _icon;
        private Text _goldText;
        private GameObject _numBg;

        private Button _buyBtn;
        private Button _closeBtn;

        /// <summary>
        /// Set in OnShow and cleared in OnClose; OnClickBuy does nothing while it is null.
        /// </summary>
        private PBBoostersProduct _product;

        public override void OnInit()
        {
            _titleText = transform.Find("bg/title").GetComponent<Text>();
            _descText = transform.Find("bg/text").GetComponent<Text>();
            _icon = transform.Find("bg/icon").GetComponent<Image>();
            _goldText = transform.Find("bg/btn/text/gold").GetComponent<Text>();
            // The icon stays hidden until LoadBoosterProduct has a sprite, so no stale or empty
            // icon shows.
            _icon.gameObject.SetActive(false);
            
            _buyBtn = transform.Find("bg/btn").GetComponent<Button>();
            _buyBtn.onClick.AddListener(OnClickBuy);
            _closeBtn = transform.Find("bg/btn_close").GetComponent<Button>();
            _closeBtn.onClick.AddListener(OnClickClose);
        }

        public override void OnShow(params object[] param)
        {
            if (param.Length < 1)
            {
                return;
            }
            // param[0] must be a boxed uint; a boxed int here makes the unboxing cast throw.
            uint productId = (uint)param[0];
            PBBoostersProduct product = BoostersConfigManager.Instance.GetProduct(productId);
            if (product == null)
            {
                return;
            }
            _titleText.text = product.name;
            _product = product;
            // Description and price are written only after the icon request yields, so until then
            // those texts keep what they showed before.
            StartCoroutine(LoadBoosterProduct(product));
        }


        public override IEnumerator PlayOpenAnim()
        {
            LuaFramework.Util.PlayEffSound("panel_open");
            yield return YieldPlayAnimation(GetComponent<Animation>(), "BuyBoosters_open");
        }

        public override IEnumerator PlayCloseAnim()
        {
            LuaFramework.Util.PlayEffSound("panel_close");
            yield return YieldPlayAnimation(GetComponent<Animation>(), "BuyBoosters_close");
        }

        IEnumerator LoadBoosterProduct(PBBoostersProduct product)
        {
            var request = BoostersConfigManager.Instance.GetBoostersIcon(product.id);
            yield return request;
            _icon.gameObject.SetActive(true);
            _icon.sprite = request.Tex;
            
            _descText.text = product.description;
            _goldText.text = product.price.ToString();
        }

        public override void OnShowAnimFinished()
        {
        }

        public override void OnClose()
        {
            _product = null;
            // Hiding the icon here lets the next OnShow start without the previous product's
            // sprite.
            _icon.gameObject.SetActive(false);
        }

        void OnClickBuy()
        {
            // Clicks during UI transitions are ignored.
            if (MonoBehaviourSingleton<UIManager>.instance.DisableInput)
            {
                return;
            }
            if (_product == null)
            {
                return;
            }
            int price = _product.price;
            int money = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin);
            // For example, price 30 with 25 coins opens the no-coin dialog and changes nothing;
            // with 50 coins the player keeps 20.
            if (money < price)
            {
                MonoBehaviourSingleton<UIManager>.instance.OpenDialogUI("MessageBox", "dlg_nocoin");
            }
            else
            {
                // Coins are taken by adding the negative price rather than through a separate
                // spend call.
                LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Coin, -price, eBITokenActionSource.BuyBoosters);
                // The player gets bind_count boosters of the product's id, and the same id and
                // count go to the acquisition log.
                LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.AddBooster(_product.id, _product.bind_count, true);
                MonoBehaviourSingleton<BIManager>.instance.LogAcquireBoosters(EBIAcquireBoosterDetail.BuyInLevel, _product.id, _product.bind_count);
                MonoBehaviourSingleton<UIManager>.instance.CloseUI("BuyBoosters");
            }
        }

        void OnClickClose()
        {
            MonoBehaviourSingleton<UIManager>.instance.CloseUI("BuyBoosters");
        }
    }
}
