/*
 * Shows the continue offer after a level is lost: the goals still left to collect, and the
 * boosters of the product passed to OnShow as param[0]. Goal and booster entries come from three
 * pools built in OnInit. OnClose hands each entry back to its pool, so every OnShow starts from
 * empty roots. The buy button closes the panel and pushes E_Game_AddStep_Select with true; in game
 * mode it does this only when the coin balance covers the price. The close button pushes the same
 * event with false. In editor mode, closing also clears play data and reloads the editor scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;
using SelbeRix.Config;
using SelbeRix.Match3;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using NetManagertoLua;
using UnityEngine.SceneManagement;

namespace SelbeRix
{
    // 关卡继续界面
    public class UILevelContinue : UIBase
    {
        private Transform _targetRoot;
        private GameObject _targetPrefab;
        private Transform _boosterRoot;
        private GameObject _boosterAddStepPrefab;
        private GameObject _boosterPrefab;
        private GameObject _addIcon;
        private Button _buyBtn;
        private Text _goldText;
        private Button _closeBtn;
        /// <summary>
        /// Each pool is filled from a template found under "bg" and is keyed by the name given in
        /// OnInit.
        /// </summary>
        private GameObjectPool _targetPool;
        private GameObjectPool _boosterAddStepPool;
        private GameObjectPool _boosterPool;

        public override void OnInit()
        {
            // 关卡目标包含显示区和模板
            _targetRoot = transform.Find("bg/target_info");
            _targetPrefab = transform.Find("bg/target_template").gameObject;
            // 道具包含显示区和模板
            _boosterRoot = transform.Find("bg/boosters");
            _boosterAddStepPrefab = transform.Find("bg/booster_addstep_template").gameObject;
            _boosterPrefab = transform.Find("bg/booster_template").gameObject;

            // 购买需要的金币
            _goldText = transform.Find("bg/buy_btn/text/money").GetComponent<Text>();
            // 加号图标
            _addIcon = transform.Find("bg/boosters/add_icon").gameObject;
            // 购买按钮
            _buyBtn = transform.Find("bg/buy_btn").GetComponent<Button>();
            _buyBtn.onClick.AddListener(OnClickBuyBtn);
            // 关闭按钮
            _closeBtn = transform.Find("bg/close_btn").GetComponent<Button>();
            _closeBtn.onClick.AddListener(OnClickCloseBtn);

            // These pool names are passed again to ReturnObjectToPool in OnClose, so both places
            // must use the same strings.
            _targetPool = GetPool("targets", _targetPrefab, 1, 10);
            _boosterAddStepPool = GetPool("boostersAddStep", _boosterAddStepPrefab, 1, 10);
            _boosterPool = GetPool("boosters", _boosterPrefab, 1, 10);
        }
        public override void OnShow(params object[] param)
        {
            // 加载关卡的目标
            PBLevelGoal goals = LevelController.Inst.Level.LevelGoal.Data;
            if (goals != null)
            {
                LoadTarget(goals);
            }

            // boosters
            PBBoostersProduct product = param[0] as PBBoostersProduct;
            if (product != null)
            {
                LoadBoosters(product);
            }
        }
        public override IEnumerator PlayOpenAnim()
        {
            LuaFramework.Util.PlayEffSound("level_lose");
            yield return YieldPlayAnimation(GetComponent<Animation>(), "LevelContinue_open");
        }

        public override IEnumerator PlayCloseAnim()
        {
            LuaFramework.Util.PlayEffSound("panel_close");
            yield return YieldPlayAnimation(GetComponent<Animation>(), "LevelContinue_close");
        }

        private void LoadTarget(PBLevelGoal goals)
        {
            // A goal is shown only if its chip data has at least one grade_resource and some of it
            // is still left to collect. For example, a goal of 20 chips with all 20 collected
            // gives leftCount 0 and is skipped.
            for (int i = 0; i < goals.collections.Count; ++i)
            {
                PBCollection target = goals.collections[i];

                // 查找目标的数据
                PBChip data = LevelManager.instance.GetChipData(target.chip_id);
                // 检测目标是否进阶
                if (data == null || data.grade_resource.Count < 1)
                    continue;

                uint leftCount = LevelController.Inst.Level.LevelGoal.LeftCollectCount(target.chip_id);
                if (leftCount == 0)
                    continue;

                // 获取图标
                string res = data.grade_resource[0];
                // Pooled objects may come back with an old parent and transform, so the parent,
                // local position and scale are reset each time.
                GameObject go = _targetPool.NextAvailableObject();
                go.transform.SetParent(_targetRoot);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                // 设置剩余数目
                go.transform.Find("number_text").GetComponent<Text>().text = leftCount.ToString();
                // 设置图标
                // 加载目标的图标，图标名称跟 chip_id 保持一致
                Image icon = go.transform.Find("target_icon").GetComponent<Image>();
                string iconPath = string.Format("arts/ui/chipicons/{0}.png", res);
                // The sprite arrives asynchronously. icon is declared inside the loop, so each
                // callback fills its own entry. The code argument is ignored.
                ResourceManagerEx.instance.LoadAsync<Sprite>(iconPath, (Sprite sprite, int code) => {
                    icon.sprite = sprite;
                });
            }
        }

        private void LoadBoosters(PBBoostersProduct product)
        {
            for (int i = 0; i < product.items.Count; ++i)
            {
                uint itemID = product.items[i].item_id;
                int itemNum = product.items[i].number;

                PBBoostersItem data = BoostersConfigManager.Instance.GetItem(itemID);
                if (data == null)
                    continue;

                // Add-step boosters use their own template and pool; every other booster type
                // shares the general pool.
                GameObject go = null;
                if (data.type == EBoostersType.AddStep)
                {
                    go = _boosterAddStepPool.NextAvailableObject();
                }
                else
                {
                    go = _boosterPool.NextAvailableObject();
                }

                // boosters
                Image icon = null;
                // The two templates differ in whether they have an "icon" child. OnClose uses the
                // same test to pick the pool. SetParent appends a child as the last sibling, so
                // for an entry without that child, detaching and re-attaching _addIcon moves the
                // plus sign to sit right after that entry.
                Transform t = go.transform.Find("icon");
                if (t != null)
                {
                    icon = t.GetComponent<Image>();
                    go.transform.SetParent(_boosterRoot);
                }
                else
                {
                    icon = go.GetComponent<Image>();
                    _addIcon.transform.SetParent(null);
                    go.transform.SetParent(_boosterRoot);
                    _addIcon.transform.SetParent(_boosterRoot);
                }

                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                if (icon != null)
                {
                    string path = string.Format("arts/ui/boosters/{0}.png", data.icon);
                    // SetNativeSize runs after the sprite is set, so the Image takes that sprite's
                    // pixel size.
                    ResourceManagerEx.instance.LoadAsync<Sprite>(path, (Sprite sprite, int code) => {
                        icon.sprite = sprite;
                        // 重新根据宽高设置大小
                        icon.SetNativeSize();
                    });
                }
            }
            // The plus sign only separates items, so it shows only when there are two or more.
            // With a single item it is hidden.
            _addIcon.SetActive(product.items.Count>1);

            // The price shown comes from the product passed to OnShow.
            _goldText.text = product.price.ToString();
        }
        public override void OnClose()
        {
            // Sorts children back into their pools by the same "icon" test used when they were
            // added. The plus icon stays and is put back under the root after DetachChildren below.
            Transform[] children = _boosterRoot.GetChildren();
            for (int i = 0; i < children.Length; ++i)
            {
                // 移除加加号图标
                if (children[i].gameObject == _addIcon)
                    continue;

                if (children[i].Find("icon") != null)
                {
                    _boosterPool.ReturnObjectToPool("boosters", children[i].gameObject);
                }
                else
                {
                    _boosterAddStepPool.ReturnObjectToPool("boostersAddStep", children[i].gameObject);
                }
            }
            // DetachChildren also unparents _addIcon, which is why the next line re-attaches it.
            _boosterRoot.DetachChildren();
            _addIcon.transform.SetParent(_boosterRoot);

            children = _targetRoot.GetChildren();
            for (int i = 0; i < children.Length; ++i)
            {
                _targetPool.ReturnObjectToPool("targets", children[i].gameObject);
            }
            // The target root is cleared in the same way, so the next OnShow builds its goal list
            // from an empty root.
            _targetRoot.DetachChildren();
        }
        public override void OnShowAnimFinished()
        {}

        private void OnClickBuyBtn()
        {
            // The product is looked up again here from the level's Boosters.addStepsTimes instead
            // of reusing param[0]. If no product matches, the click does nothing.
            PBBoostersProduct product = BoostersConfigManager.Instance.GetAddStepsProducts(LevelController.Inst.Level.Boosters.addStepsTimes);
            if (product != null)
            {
                // Editor mode skips the coin check entirely.
                if (Match3PlayData.GetInstance().GameState == Match3PlayData.PlayState.E_Editor)
                {
                    UIManager.instance.CloseUI("LevelContinue");
                    ClientEventManager.instance.PushEvent(NetManagertoLua.GameEventID.E_Game_AddStep_Select, true, 0f, true);
                }
                else
                {
                    int balance = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin);
                    // The panel stays open only when the price exceeds the balance. An equal
                    // balance proceeds, for example price 900 with a balance of 900. This handler
                    // takes no coins itself; it only closes the panel and pushes the event with
                    // true.
                    if (product.price > balance)
                    {
                        // 弹出购买处
                        UIManager.instance.OpenDialogUI("MessageBox", "dlg_nocoin");
                    }
                    else
                    {
                        UIManager.instance.CloseUI("LevelContinue");
                        ClientEventManager.instance.PushEvent(NetManagertoLua.GameEventID.E_Game_AddStep_Select, true, 0f, true);
                    }
                }
            }
        }
        private void OnClickCloseBtn()
        {
            // The decline event (false) is pushed before the panel closes, in both modes.
            ClientEventManager.instance.PushEvent(NetManagertoLua.GameEventID.E_Game_AddStep_Select, true, 0f, false);
            if (Match3PlayData.GetInstance().GameState == Match3PlayData.PlayState.E_Editor)
            {
                UIManager.instance.CloseUI("LevelContinue");
                // Play data is cleared before the editor scene is loaded.
                Match3PlayData.GetInstance().ClearData();

                SceneManager.LoadScene("Landscape_Editor");
            }
            else
            {
                UIManager.instance.CloseUI("LevelContinue");
            }
        }
    }
}
