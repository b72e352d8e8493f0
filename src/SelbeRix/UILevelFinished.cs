/*
 * Runs the Match3 level-finished panel, which shows balances and applies the level rewards. OnShow
 * first reads the balances and displays them, with lives shown as the read value plus one. In game
 * mode it then advances the level, grants boosters unlocked by the new level and adds coins, a
 * heart, a badge and stars to the balance. PlayCloseAnim flies the gold, star and badge effects to
 * the top bar with a DOTween sequence. When the badge lands, the counters are re-read, so the
 * displayed values jump to the new totals. The continue button closes the panel and then exits the
 * level, or reloads the editor scene in editor mode. OnUpdate refreshes the lives countdown every
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using SelbeRix.Common;
using SelbeRix.Match3;
using SelbeRix.Config;
using LuaFramework;
using SelbeRix.BI;

namespace SelbeRix
{
    // Match3 的关卡完成界面
    public class UILevelFinished : UIBase
    {
        // 图标
        [SerializeField]
        Sprite _spriteLightStar;
        /// <summary>
        /// The unlit star sprite is taken in OnInit from the first star image, so the prefab must
        /// start with its stars unlit. The lit sprite is assigned in the inspector.
        /// </summary>
        Sprite _spriteStar;
        // 体力数量
        private Text _livesNum;
        // 体力计时器
        private Text _livesTimer;
        private Transform _livesInfinite;
        // 金币数量
        private Text _goldNum;
        // 染料数量
        private Text _badgeNum;
        // 星星数量
        private Text _starNum;
        // 金币奖励数量
        private Text _awardGoldNum;
        // 染料奖励数量
        private Text _awardBadgeNum;
        // 继续按键
        private Button _continueBtn;
        // 动画组件
        private Animation _animation;

        // 动效
        RectTransform _goldRoot;
        RectTransform _badgeRoot;
        RectTransform _starRoot;
        RectTransform _effectGoldRoot;
        /// <summary>
        /// Index i is the effect for star i+1. Index 2, the third star, also shrinks while it
        /// flies.
        /// </summary>
        RectTransform[] _effectStarRoot;
        RectTransform _effectBadgeRoot;
        /// <summary>
        /// World positions are captured once in OnInit, so each close animation can put the effects
        /// back where they began after an earlier run moved them.
        /// </summary>
        Vector3 _effectGoldOrginPos;
        Vector3[] _effectStarOrginPos;
        Vector3 _effectBadgeOrginPos;
        Image[] _imageStar;
        Transform _topStar;
        Transform _panelStars;
        Transform _badge;
        /// <summary>
        /// Set on the first continue click and cleared only in OnShow.
        /// </summary>
        private bool _clickContinueBtn;
        public override void OnInit()
        {
            _animation = transform.GetComponent<Animation>();

            // 获取动画效果的区域
            _topStar = transform.Find("topright/image_star");
            _panelStars = transform.Find("panel_stars");
            _badge = transform.Find("badge_icon");

            _livesNum = transform.Find("topleft/image_power/Num").GetComponent<Text>();
            _livesTimer = transform.Find("topleft/image_power/Timer").GetComponent<Text>();

            _livesInfinite = transform.Find("topleft/image_power/Infinite");
            // Only SetLiveInifinite turns the infinite marker back on.
            _livesInfinite.gameObject.SetActive(false);

            _goldNum = transform.Find("topleft/image_gold/Text").GetComponent<Text>();
            _badgeNum = transform.Find("topright/image_badge/Text").GetComponent<Text>();
            _starNum = transform.Find("topright/image_star/Text").GetComponent<Text>();

            _awardGoldNum = transform.Find("award/gold_num").GetComponent<Text>();
            _awardBadgeNum = transform.Find("badge_num").GetComponent<Text>();

            _continueBtn = transform.Find("exit_btn").GetComponent<Button>();
            _continueBtn.onClick.AddListener(OnClickContinueBtn);

            _goldRoot = transform.Find("topleft/image_gold/gold") as RectTransform;
            _badgeRoot = transform.Find("topright/image_badge/icon") as RectTransform;
            _starRoot = transform.Find("topright/image_star/star") as RectTransform;
            _effectGoldRoot = transform.Find("effect_gold") as RectTransform;
            // Both loops require exactly three children, named effect_star_1..3 and
            // panel_stars/star_icon_1..3.
            _effectStarRoot = new RectTransform[3];
            for (int i = 0; i < 3; ++i)
            {
                _effectStarRoot[i] = transform.Find(string.Format("effect_star_{0}", (i+1))) as RectTransform;
            }
            _effectBadgeRoot = transform.Find("effect_badge") as RectTransform;
            _imageStar = new Image[3];
            for (int i = 0; i < 3; ++i)
            {
                _imageStar[i] = transform.Find(string.Format("panel_stars/star_icon_{0}", (i + 1))).GetComponent<Image>();
            }
            _spriteStar = _imageStar[0].sprite;
            // 记录各个动效的初始位置
            _effectGoldOrginPos = _effectGoldRoot.transform.position;
            _effectStarOrginPos = new Vector3[3];
            for (int i = 0; i < 3; ++i)
            {
                _effectStarOrginPos[i] = _effectStarRoot[i].transform.position;
            }
            _effectBadgeOrginPos = _effectBadgeRoot.transform.position;
        }
        public override IEnumerator PlayOpenAnim()
        {
            LuaFramework.Util.PlayEffSound("celebration_after_level");
            yield return YieldPlayAnimation(_animation, "LevelFinished_open");
        }

        public override IEnumerator PlayCloseAnim()
        {
            LuaFramework.Util.PlayEffSound("collect_reward_after_level");

            LevelController levelController = LevelController.Inst;
            // Falls back to one star when the level or its score is missing. levelStar is then
            // used as a count of star effects, so the loops below assume at most three.
            int levelStar = 1;
            if (levelController.Level != null && levelController.Level.Score != null)
            {
                levelStar = levelController.Level.LevelGoal.GetStar(levelController.Level.Score.totalScore);
            }

            // 初始化动画
            _effectGoldRoot.gameObject.SetActive(true);
            
            // At or below the unlock level the star effects stay hidden, as OnShow left them.
            // Their positions are still reset and tweened, just not seen.
            if (LogicSingleton<PlayerLogic>.GetInstance().PlayerData != null
                && LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no > Match3Config.score.unlockLevel)
            {
                for (int i = 0; i < levelStar; ++i)
                {
                    _effectStarRoot[i].gameObject.SetActive(true);
                    // 重置第三颗星星的缩放
                    if (i == 2)
                    {
                        _effectStarRoot[i].localScale = Vector3.one;
                    }
                }
            }

            // The static badge and the panel star icons are hidden, so only the flying copies are
            // visible.
            _badge.gameObject.SetActive(false);
            _effectBadgeRoot.gameObject.SetActive(true);
            _effectGoldRoot.transform.position = _effectGoldOrginPos;
            foreach (Image star in _imageStar)
            {
                star.gameObject.SetActive(false);
            }
            for (int i = 0; i < levelStar; ++i)
            {
                _effectStarRoot[i].transform.position = _effectStarOrginPos[i];
            }
            _effectBadgeRoot.transform.position = _effectBadgeOrginPos;

            // 卡牌飞过去动画和item动画
            _animation.Play("LevelFinished_award");

            // The first tween is appended and every later one is joined, so all of them start
            // together and run 1.3 s. Gold's OnComplete hides the gold and star effects. Badge's
            // OnComplete hides the badge and re-reads gold, badge and star balances. For example,
            // 100 coins with a reward of 30 shows 100 during OnShow and 130 after the flight.
            Sequence _sequence = DOTween.Sequence();
            _sequence.Append(
                _effectGoldRoot.DOMove(_goldRoot.position, 1.3f, false).OnComplete(() => {
                    _effectGoldRoot.gameObject.SetActive(false);
                    for (int i = 0; i < levelStar; ++i)
                    {
                        _effectStarRoot[i].gameObject.SetActive(false);
                    }
                }));
            for (int i = 0; i < levelStar; ++i)
            {
                _sequence.Join(_effectStarRoot[i].DOMove(_starRoot.position, 1.3f, false));
                if (i == 2)
                {
                    // This scale is undone by the reset to Vector3.one above before the next
                    // playback.
                    _sequence.Join(_effectStarRoot[i].DOScale(Vector3.one * 0.78f, 1.3f));
                }
            }
            // The badge turns to -7.8 degrees on z and shrinks to 0.32 while moving onto the
            // top-bar icon.
            _sequence.Join(_effectBadgeRoot.DORotate(new Vector3(0, 0, -7.8f), 1.3f, RotateMode.Fast));
            _sequence.Join(_effectBadgeRoot.DOScale(new Vector3(0.32f, 0.32f, 1f), 1.3f));
            _sequence.Join(_effectBadgeRoot.DOMove(_badgeRoot.position, 1.3f, false).OnComplete(() => {
                _effectBadgeRoot.gameObject.SetActive(false);
                UpdateGold();
                UpdateDye();
                UpdateStar();
            }));

            // The ease is set on the whole sequence, so all the effects slightly overshoot their
            // targets before settling.
            _sequence.easeType = Ease.OutBack;
            yield return YieldTween(_sequence);

            // Holds for an extra half second after the flight before the close animation ends.
            yield return new WaitForSeconds(0.5f);
        }
        public override void OnShow(params object[] param)
        {
            _clickContinueBtn = false;
            foreach (RectTransform star in _effectStarRoot)
            {
                star.gameObject.SetActive(false);
            }
            foreach (Image star in _imageStar)
            {
                star.gameObject.SetActive(true);
            }
            _badge.gameObject.SetActive(true);

            // Every counter shows 0 if BalanceLogic is missing.
            int curLives = 0;
            int curGold = 0;
            int curStar = 0;
            int curBadge = 0;
            if (LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic != null)
            {
                curLives = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Heart);
                curGold = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin);
                curBadge = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Task);
                curStar = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Public);
            }

            LevelController levelController = LevelController.Inst;
            // Stars come from the level's total score, and the coin reward from the score's
            // coinCount.
            int levelStar = levelController.Level.LevelGoal.GetStar(levelController.Level.Score.totalScore);
            int rewardGold = levelController.Level.Score.coinCount;

            // 每次完成关卡加1点体力, 初始化体力为本次消费前值并增1
            SetLives(curLives + 1);
            SetGold(curGold);
            SetStar(curStar);
            SetBadge(curBadge);

            // Lights the first levelStar star icons.
            SetLevelStar(levelStar);

            // Editor play only displays values; no progress or balance changes are made.
            if (Match3PlayData.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
            {
                int curLevelIdx = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
                // Only the level advance, the star counters and the unlocked boosters depend on
                // the level being active and passed. The currency grants below happen whenever
                // BalanceLogic exists.
                if (levelController.IsActived && levelController.IsPassed)
                {
                    // For example, finishing with current_level_no 12 sets it to 13. Then one of
                    // the three star counters below grows, chosen by levelStar, and a levelStar of
                    // 0 adds to none.
                    LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no = curLevelIdx + 1;
                    // 添加新的获得星级的次数
                    LogicSingleton<PlayerLogic>.GetInstance().PlayerData.star1_level_count += (levelStar == 1 ? 1 : 0);
                    LogicSingleton<PlayerLogic>.GetInstance().PlayerData.star2_level_count += (levelStar == 2 ? 1 : 0);
                    LogicSingleton<PlayerLogic>.GetInstance().PlayerData.star3_level_count += (levelStar == 3 ? 1 : 0);

                    // 增加解锁道具
                    List<PBBoostersProduct> products = BoostersConfigManager.Instance.GetProducts();
                    for (int i = 0; i < products.Count; ++i)
                    {
                        // Grants products whose unlocked_level equals the new level number. With
                        // the level advanced from 12 to 13, a product with unlocked_level 13 is
                        // added with its init_count and logged.
                        if (products[i].unlocked_level == curLevelIdx + 1)
                        {
                            LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.AddBooster(products[i].id, products[i].init_count, false);
                            BIManager.instance.LogAcquireBoosters(EBIAcquireBoosterDetail.FinishLevel, products[i].id, products[i].init_count);
                        }
                    }
                }
                if (LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic != null)
                {
                    // Coins rise by rewardGold, hearts by 1, badges (Currency_Task) by 1 and stars
                    // (Currency_Public) by levelStar. The counters above were read before this,
                    // which is why they stay at the old values until PlayCloseAnim refreshes them.
                    LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Coin, rewardGold, eBITokenActionSource.PassLevel);
                    BIManager.instance.LogCostLives(1, 1, 11, 0, Match3PlayData.GetInstance().CurLevelIndex);
                    LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Heart, 1, eBITokenActionSource.PassLevel);   // 每完成一次关卡添加生命修改
                    LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Task, 1, eBITokenActionSource.PassLevel);
                    LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Public, levelStar, eBITokenActionSource.PassLevel);

                    // AwardStars is set to 1 whatever levelStar is.
                    levelController.AwardStars = 1;// （默认1个)
                }
                // 超过解锁关卡后显示星星
                if(LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no > Match3Config.score.unlockLevel)
                {
                    _topStar.gameObject.SetActive(true);
                    _panelStars.gameObject.SetActive(true);
                }
                else
                {
                    _topStar.gameObject.SetActive(false);
                    _panelStars.gameObject.SetActive(false);
                    foreach (Image star in _imageStar)
                    {
                        star.gameObject.SetActive(false);
                    }
                }
            }

            // 染料奖励
            _awardBadgeNum.text = (Match3PlayData.GetInstance().GameState == Match3PlayData.PlayState.E_Game
                && LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic != null) ? "1" : "0";
            _awardGoldNum.text = rewardGold.ToString();
        }
        public override void OnClose()
        { }
        public override void OnShowAnimFinished()
        { }
        public override void OnUpdate(float deltaTime)
        {
            // Keeps the countdown current while the panel is open.
            UpdateLiveTimerText();
        }
        private void OnClickContinueBtn()
        {
            LuaFramework.Util.PlayEffSound("button_click");
            // The click sound still plays on repeat clicks; only the exit is guarded.
            if (_clickContinueBtn)
            {
                return;
            }
            _clickContinueBtn = true;
            // Editor mode leaves at once: the panel closes, play data is cleared and the editor
            // scene loads, with no close callback.
            if (Match3PlayData.GetInstance().GameState == Match3PlayData.PlayState.E_Editor)
            {
                UIManager.instance.CloseUI("LevelFinished");
                Match3PlayData.GetInstance().ClearData();
                SceneManager.LoadScene("Landscape_Editor");
            }
            else
            {
                // The coroutine runs on UIManager, so it does not depend on this panel's own
                // GameObject once the panel has closed.
                UIManager.instance.CloseUI("LevelFinished", () => {
                    UIManager.instance.StartCoroutine(FinishedLevel());
                });
            }
        }
        IEnumerator FinishedLevel()
        {
            // Stores current_level_no, which OnShow has already advanced when the level was
            // passed, under "m3_award_booster".
            int curLevelIdx = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
            PlayerPrefs.SetInt("m3_award_booster", curLevelIdx);

            // Waits one frame between saving the preference and exiting the level.
            yield return null;
            GameManager.instance.ExitLevel(null, false);
        }
        #region 设置界面数据
        /// <summary>
        /// 从金币buff中更新体力的数值
        /// </summary>
        public void UpdateLives()
        {
            // Each Update method re-reads one balance and does nothing if BalanceLogic is missing.
            // UpdateGold, UpdateDye and UpdateStar run when the badge effect lands.
            if (LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic != null)
            {
                int lives = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Heart);
                this.SetLives(lives);
            }
        }
        /// <summary>
        /// 从金币goldbff中更新金币数值
        /// </summary>
        public void UpdateGold()
        {
            if (LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic != null)
            {
                int gold = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin);
                this.SetGold(gold);
            }
        }
        /// <summary>
        /// 从金币dyebuff中更新染料的数值
        /// </summary>
        public void UpdateDye()
        {
            if (LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic != null)
            {
                int num = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Task);
                this.SetBadge(num);
            }
        }
        /// <summary>
        /// 从金币starbuff中更新星星的数值
        /// </summary>
        public void UpdateStar()
        {
            if (LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic != null)
            {
                int num = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Public);
                this.SetStar(num);
            }
        }
        /// <summary>
        /// 设置体力不限状态
        /// </summary>
        /// <param name="inifinite"></param>
        public void SetLiveInifinite(bool inifinite)
        {
            // 设置体力不限状态
            this._livesInfinite.gameObject.SetActive(inifinite);
            // The number and the infinite marker are never shown together.
            this._livesNum.gameObject.SetActive(!inifinite);
        }
        /// <summary>
        /// 设置体力
        /// </summary>
        /// <param name="val"></param>
        public void SetLives(int val)
        {
            this._livesNum.text = val.ToString();
        }
        /// <summary>
        /// 设置金币
        /// </summary>
        /// <param name="val"></param>
        public void SetGold(int val)
        {
            this._goldNum.text = val.ToString();
        }
        /// <summary>
        /// 设置染料
        /// </summary>
        /// <param name="val"></param>
        public void SetBadge(int val)
        {
            this._badgeNum.text = val.ToString();
        }
        /// <summary>
        /// 设置星星
        /// </summary>
        /// <param name="val"></param>
        public void SetStar(int val)
        {
            this._starNum.text = val.ToString();
        }
        /// <summary>
        /// 设置关卡得星数量
        /// </summary>
        /// <param name="num"></param>
        public void SetLevelStar(int num)
        {
            for (int i = 0; i < _imageStar.Length; ++i)
            {
                // Icons with index below num are lit. num 2 lights icons 0 and 1, num 0 lights
                // none, and 3 or more lights all three.
                _imageStar[i].sprite = num > i ? _spriteLightStar : _spriteStar;
            }
        }

        /// <summary>
        /// 更新体力的下一次恢复倒计时
        /// </summary>
        private void UpdateLiveTimerText()
        {
            if (LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic != null)
            {
                int timer = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.LeftSecondsToUpdateLives;
                // For example, 125 seconds gives 2 minutes and 5 seconds, shown as "02:05".
                int minute = timer / 60;
                int seconds = timer % 60;
                this._livesTimer.text = string.Format("{0:00}:{1:00}", minute, seconds);
                // A lives_cd_timepoint of 0 replaces the countdown just written with "FULL".
                if (LogicSingleton<PlayerLogic>.GetInstance().PlayerData.balance.lives_cd_timepoint == 0)
                {
                    this._livesTimer.text = "FULL";
                }
            }
        }
        #endregion
    }
}
