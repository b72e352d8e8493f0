/*
 * Drives the main in-game HUD. OnInit finds the corner anchor groups, their Animation components
 * and the child widgets by path, then wires every button. OnShow asks the server for a balance and
 * refreshes the level number, the new-task marker, the chest button, the player name and the
 * friend rank; balance replies arrive through OnBalanceNotice. The Play*Close methods play paired
 * close/open clips per corner group, and the canvas stays non-interactive from a task, public or
 * level click until the bottom group is reopened. Only one tip bubble shows at a time: ShowBubble
 * and CloseBubble share the _current* fields, and OnUpdate feeds a live-countdown callback into an
 * open heart bubble.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Match3;
using SelbeRix.Config;
using SelbeRix.Network;
using SelbeRix.Common;
using SelbeRix.Tutorial;

namespace SelbeRix
{
    public class UIGameView : UIBase
    {

        private Transform _topLeft;
        private Transform _topRight;
        private Transform _bottomLeft;
        private Transform _bottomRight;
        private Transform _middleRight;
        private Transform _taskNew;
        private Transform _publicEdit;
        private Transform _publicNew;
        private Transform _dyeIcon;

        private Text _livesNum;
        private Text _livesTimer;
        private Transform _livesInfinite;
        private Text _goldNum;
        private Text _dyeNum;
        private Text _starNum;
        private Text _levelNum;
        private Button _addLivesBtn;
        private Button _settingBtn;
        private Button _mailBtn;
        private GameObject _mailOpenObj;
        private GameObject _mailCountImgObj;
        private Text _mailCountText;

        private Animation anim_TopLeft;
        private Animation anim_TopRight;
        private Animation anim_BottomLeft;
        private Animation anim_BottomRight;
        private Animation anim_MiddleRight;
        private Animation anim_PublicEdit;

        /// <summary>
        /// Set non-interactable by the task, public and level button handlers; within this class it
        /// is made interactable again only when PlayBottomClose runs with forward false.
        /// </summary>
        private CanvasGroup canvasGroup;

        //currency tips
        private Button _powerBtn;
        private Button _goldBtn;
        private Button _dyeBtn;
        private Button _starBtn;
        private Button _taskButton;
        private Button _publicButton;
        private Button _playerHeadBtn;
        private Text _PlayerName;
        private Text _PlayerRank;
        private Image _PlayerIcon;
        private Button _ChestBtn;

        private Transform _powerTip;
        private Transform _goldTip;
        private Transform _dyeTip;
        private Transform _starTip;

        private Transform _bubbleLeft;
        private Text _leftContent;
        private Transform _bubbleRight;
        private Text _rightContent;

        /// <summary>
        /// State of the one open tip bubble, shared by ShowBubble and CloseBubble; _currentTipsPos
        /// is null while no bubble is considered open and doubles as the key that stops re-opening
        /// the same tip.
        /// </summary>
        private Transform _currentBubble;
        private Text _currentContent;
        private Transform _currentTipsPos;

        const int NEWBIE_TASK = 675; //新手任务任务Id;

        /// <summary>
        /// Every field used by the other methods is assigned here, so this must run before OnShow,
        /// the click handlers or any Play* call; lookups are by hierarchy path, so renaming a child
        /// in the prefab breaks the matching line.
        /// </summary>
        public override void OnInit()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            _topLeft = transform.Find("Anchor_TopLeft");
            anim_TopLeft = _topLeft.GetComponent<Animation>();
            _topRight = transform.Find("Anchor_TopRight");
            anim_TopRight = _topRight.GetComponent<Animation>();
            _bottomLeft = transform.Find("Anchor_BottomLeft");
            anim_BottomLeft = _bottomLeft.GetComponent<Animation>();
            // The shake clip lives on btn_public, the same object that _publicEdit and
            // _publicButton point at, so hiding the public button also hides what
            // PlayShakePublicAnim animates.
            anim_PublicEdit = _bottomLeft.Find("btn_public").GetComponent<Animation>();
            _bottomRight = transform.Find("Anchor_BottomRight");
            anim_BottomRight = _bottomRight.GetComponent<Animation>();
            _middleRight = transform.Find("Anchor_MiddleRight");
            anim_MiddleRight = _middleRight.GetComponent<Animation>();

            _dyeIcon = transform.Find("Anchor_TopLeft/image_dye/Dye");
            _taskNew = transform.Find("Anchor_BottomLeft/btn_task/New");
            _publicEdit = transform.Find("Anchor_BottomLeft/btn_public");
            _publicNew = transform.Find("Anchor_BottomLeft/btn_public/New");

            _taskButton = transform.Find("Anchor_BottomLeft/btn_task").GetComponent<Button>();
            _taskButton.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickTaskBtn));
            _publicButton = transform.Find("Anchor_BottomLeft/btn_public").GetComponent<Button>();
            _publicButton.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickPublicBtn));
            Button _levelBtn = transform.Find("Anchor_BottomRight/btn_match3").GetComponent<Button>();
            _levelBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickLevelBtn));
            _playerHeadBtn = transform.Find("Anchor_TopLeft/playerhead").GetComponent<Button>();
            _PlayerName = transform.Find("Anchor_TopLeft/playerhead/Name").GetComponent<Text>();
            _PlayerRank = transform.Find("Anchor_TopLeft/playerhead/Rank").GetComponent<Text>();
            _PlayerIcon = transform.Find("Anchor_TopLeft/playerhead/IconBoard/Icon").GetComponent<Image>();
            _playerHeadBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickPlayerHeadBtn));

            _ChestBtn = transform.Find("Anchor_TopLeft/chest").GetComponent<Button>();
            _ChestBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickChestBtn));

            _levelNum = transform.Find("Anchor_BottomRight/btn_match3/Level").GetComponent<Text>();
            _livesNum = transform.Find("Anchor_TopLeft/image_power/Num").GetComponent<Text>();
            _livesTimer = transform.Find("Anchor_TopLeft/image_power/Timer").GetComponent<Text>();
            _livesInfinite = transform.Find("Anchor_TopLeft/image_power/Infinite");
            _goldNum = transform.Find("Anchor_TopLeft/image_gold/Text").GetComponent<Text>();
            _dyeNum = transform.Find("Anchor_TopLeft/image_dye/Text").GetComponent<Text>();
            _starNum = transform.Find("Anchor_TopRight/image_star/Text").GetComponent<Text>();
            _addLivesBtn = transform.Find("Anchor_TopLeft/image_power/add").GetComponent<Button>();
            _addLivesBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickBuyLives));

            _powerBtn = transform.Find("Anchor_TopLeft/image_power").GetComponent<Button>();
            _goldBtn = transform.Find("Anchor_TopLeft/image_gold").GetComponent<Button>();
            _dyeBtn = transform.Find("Anchor_TopLeft/image_dye").GetComponent<Button>();
            _starBtn = transform.Find("Anchor_TopRight/image_star").GetComponent<Button>();
            _powerTip = _powerBtn.transform.Find("tipPos");
            _goldTip = _goldBtn.transform.Find("tipPos");
            _dyeTip =  _dyeBtn.transform.Find("tipPos");
            _starTip = _starBtn.transform.Find("tipPos");
            _bubbleLeft = transform.Find("BubbleTipsLeft");
            _leftContent = _bubbleLeft.GetComponentInChildren<Text>();
            _bubbleRight = transform.Find("BubbleTipsRight");
            _rightContent = _bubbleRight.GetComponentInChildren<Text>();


            // Registered once at init; OnShow only sends a balance request and relies on this
            // handler to update the four counters when the reply comes in.
            MonoBehaviourSingleton<GameMessageManager>.GetInstance().RegisterHandler<PBBalanceNotice>(EMessageId.MSG_Balance_Notice, OnBalanceNotice);

            ShowPublicBtn(LogicSingleton<PlayerLogic>.GetInstance().MapLogic.HasPublicArea());

            _settingBtn = _topRight.Find("btn_settings").GetComponent<Button>();
            _settingBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickSettingBtn));
            _mailBtn = _middleRight.Find("Mail_Button").GetComponent<Button>();
            _mailBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickMailBtn));
            _mailOpenObj = _middleRight.Find("Mail_Button/MailOpen_RawImage").gameObject;
            // The open-mail image and the count badge start hidden; the mail count response
            // decides later whether the badge appears.
            _mailOpenObj.SetActive(false);
            //新邮件提示红点图
            _mailCountImgObj = _middleRight.Find("Mail_Button/Count_RawImage").gameObject;
            _mailCountImgObj.SetActive(false);
            _mailCountText = _middleRight.Find("Mail_Button/Count_RawImage/Count_Text").GetComponent<Text>();

            // register the listeners
            _powerBtn.onClick.AddListener(() => { ShowCurrencyTips(ECurrencyXType.Currency_Heart); });
            // Each currency button routes to ShowCurrencyTips with its currency type, which picks
            // the tip anchor, bubble side and text; the heart button is wired the same way on the
            // line above.
            _goldBtn.onClick.AddListener(() => { ShowCurrencyTips(ECurrencyXType.Currency_Coin); });
            _dyeBtn.onClick.AddListener(() => { ShowCurrencyTips(ECurrencyXType.Currency_Public); });
            _starBtn.onClick.AddListener(() => { ShowCurrencyTips(ECurrencyXType.Currency_Task); });

            // The mask layer starts hidden and is only toggled by ActiveLadybugInGameView.
            _maskObj = transform.Find("MaskLayer").gameObject;
            if (_maskObj != null)
            {
                _maskObj.SetActive(false);
            }
            
            //切换头像，名字的显示
            OnPlayerProfileUpdate();
        }

        /// <summary>
        /// Copies all four balance values from the server notice into the labels; the hearts value
        /// goes to the number label only, while the countdown comes from BalanceLogic in
        /// UpdateLiveTimerText.
        /// </summary>
        private void OnBalanceNotice(PBBalanceNotice notice, EMessageCode code)
        {
            DebugWrapper.GetInstance().LogFormat("Balance update: {0}", JsonUtility.ToJson(notice, true));
            PBPlayerBalance balance = notice.balance;
            SetStar(balance.star);
            SetGold(balance.gold_coin);
            SetLives(balance.heart);
            SetDye(balance.dye);
        }

        //更新头像
        private void OnPlayerProfileUpdate()
        {
            // With no player name set, the last six characters of the account user id are shown
            // instead; for a 10-character id this is Substring(4, 6), characters 4 through 9.
            if (LogicSingleton<PlayerLogic>.GetInstance().PlayerData.player_name == string.Empty)
            {
                _PlayerName.text = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.account.user_id.Substring(
                        LogicSingleton<PlayerLogic>.GetInstance().PlayerData.account.user_id.Length - 6, 6);
            }
            else
            {
                _PlayerName.text = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.player_name;
            }
        }

        /// <summary>
        /// Chest button visibility follows has_chest each time the activity-update event fires.
        /// </summary>
        private void OnActivityUpdate(ClientEvent evt)
        {
            _ChestBtn.gameObject.SetActive(LogicSingleton<PlayerLogic>.GetInstance().PlayerData.has_chest);
        }

        //获取排行榜玩家的排位，排行榜的读取不在当前脚本进行处理;
        private void GetPlayerRank()
        {
            // Skips the request entirely when not logged in, leaving the rank label as it was.
            if (!NetworkModule.Instance.IsLoggedIn())
                return;
            NetworkModule.Instance.ReqFriendOp(EFriendOpType.FOT_Ask, null, (ret) =>
            {
                List<RankItemData> _FriendItemList = new List<RankItemData>();
                // Friends get consecutive numbers across all friend types in reply order; two
                // types with 3 and 2 friends yield 1..5, the sixth type-group entry continuing
                // from there.
                int tmp = 1;
                for (int i = 0; i < ret.friend_datas.db_data.Count; i++)
                {
                    PlayerTypeFriends _playerTypeFriends = ret.friend_datas.db_data[i];
                    for (int j = 0; j < _playerTypeFriends.friend.Count; j++)
                    {
                        RankItemData _FriendItemInfo
                            = new RankItemData(tmp, _playerTypeFriends.type, _playerTypeFriends.friend[j]);
                        tmp++;
                        _FriendItemList.Add(_FriendItemInfo);
                    }
                }
                // The player's own entry is appended after the friends, the whole list is passed
                // to RankListSort, and the label then shows the m_Rank read from that same entry
                // object.
                RankItemData mydata = UIRankChangePanel.UpdateMyRankData();
                _FriendItemList.Add(mydata);
                UIRankChangePanel.RankListSort(_FriendItemList);
                _PlayerRank.text = mydata.m_Rank.ToString();
            });
        }

        /// <summary>
        /// Each show re-requests the balance; the labels change only when OnBalanceNotice handles
        /// the reply.
        /// </summary>
        public override void OnShow(params object[] param)
        {
            MonoBehaviourSingleton<GameMessageManager>.GetInstance().SendMessage<PBBalanceRequest>(EMessageId.MSG_Balance_Request, null, EMessageCode.CODE_Success);

            int curLevelIdx = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
            _levelNum.text = curLevelIdx.ToString();

            PBLevelSetup levelSetup = MonoBehaviourSingleton<LevelManager>.GetInstance().GetLevelSetup(curLevelIdx);
            // Without a level setup for the current level number, the whole bottom-right group,
            // including the play-level button, is hidden.
            _bottomRight.gameObject.SetActive(levelSetup != null);
            ShowNewTaskIcon(false);
            List<PlayerTask> activeTasks = LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.GetCurBeganTasks();
            // The new-task marker appears if the task currency covers the total cost of any
            // started task; with 5 badges and tasks costing 8 and 3, the second task turns it on
            // and the loop stops.
            foreach (PlayerTask task in activeTasks)
            {
                if (LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Task) >=
                    task.GetTotalSpendNum())
                {
                    ShowNewTaskIcon(true);
                    break;
                }
            }

            // Registers before pushing so the pushed activity-update event can reach
            // OnActivityUpdate and set the chest button for this showing.
            ClientEventManager.instance.RegisterEvent((int)NetManagertoLua.GameEventID.E_Activity_Update,
                OnActivityUpdate);
            ClientEventManager.instance.PushEvent(NetManagertoLua.GameEventID.E_Activity_Update);

            GetPlayerRank();
            OnPlayerProfileUpdate();
        }

        /// <summary>
        /// Undoes what OnShow and OnShowAnimFinished set up: removes the activity listener and
        /// turns server mail checking off.
        /// </summary>
        public override void OnClose()
        {
            ClientEventManager.instance.UnRegisterEvent((int)NetManagertoLua.GameEventID.E_Activity_Update,
                OnActivityUpdate, true);

            this.SetMailCheckingEnable(false);
        }

        /// <summary>
        /// The mail button is hidden until a mail-count response reports at least one mail;
        /// checking starts only after the show animation ends.
        /// </summary>
        public override void OnShowAnimFinished()
        {
            if(_mailBtn != null)
            {
                _mailBtn.gameObject.SetActive(false);
            }

            this.SetMailCheckingEnable(true);
        }

        /// <summary>
        /// Refreshes the lives countdown every frame, which also drives any open heart bubble
        /// through timerCallback.
        /// </summary>
        public override void OnUpdate(float deltaTime)
        {
            UpdateLiveTimerText();
        }

        /// <summary>
        /// forward true plays the close clips, false plays the open clips; every Play*Close method
        /// below uses the same convention.
        /// </summary>
        public void PlayBottomClose(bool forward = true)
        {
            if (forward)
            {
                PlayAnimation(anim_BottomRight, "GameView_CloseBottomRight");
                PlayAnimation(anim_BottomLeft, "GameView_CloseBottomLeft");
            }
            else
            {
                PlayAnimation(anim_BottomRight, "GameView_OpenBottomRight");
                PlayAnimation(anim_BottomLeft, "GameView_OpenBottomLeft");
                ShowPublicBtn(LogicSingleton<PlayerLogic>.GetInstance().MapLogic.HasPublicArea());

                // Reopening the bottom group is what restores input after the task, public or
                // level buttons disabled it.
                canvasGroup.interactable = true;
            }
        }

        public void PlayTopClose(bool forward = true)
        {
            if (forward)
            {
                PlayAnimation(anim_TopLeft, "GameView_CloseTopLeft");
                PlayAnimation(anim_TopRight, "GameView_CloseTopRight");
                // The tip bubbles sit on the top buttons, so hiding the top groups also closes any
                // open bubble.
                StartCoroutine(CloseBubble());
            }
            else
            {
                PlayAnimation(anim_TopLeft, "GameView_OpenTopLeft");
                PlayAnimation(anim_TopRight, "GameView_OpenTopRight");
                OnPlayerProfileUpdate();
            }
        }

        public void PlayCloseSetting(bool forward = true)
        {
            if (forward)
            {
                PlayAnimation(anim_TopRight, "GameView_CloseSetting");
            }
            else
            {
                PlayAnimation(anim_TopRight, "GameView_OpenSetting");
            }
        }

        public void PlayTopLeftClose(bool forward = true)
        {
            if (forward)
            {
                PlayAnimation(anim_TopLeft, "GameView_CloseTopLeft");
                StartCoroutine(CloseBubble());
            }
            else
            {
                PlayAnimation(anim_TopLeft, "GameView_OpenTopLeft");
                OnPlayerProfileUpdate();
            }
        }

        public void PlayTopRightCloseFromTask()
        {
            PlayAnimation(anim_TopRight, "GameView_CloseTopRightFromTask");
            StartCoroutine(CloseBubble());
        }

        public void PlayMiddleRightClose(bool forward = true)
        {
            if (forward)
            {
                PlayAnimation(anim_MiddleRight, "GameView_CloseMiddleRight");
            }
            else
            {
                PlayAnimation(anim_MiddleRight, "GameView_OpenMiddleRight");
            }
        }

        /// <summary>
        /// Same as PlayAllCloseAnim but leaves the top-right group, holding the star counter and
        /// settings button, in place.
        /// </summary>
        public void PlayAllCloseAnimExStar(bool forward = true)
        {
            PlayTopLeftClose(forward);
            PlayBottomClose(forward);
            PlayMiddleRightClose(forward);
        }

        /// <summary>
        /// Used when leaving the map view for a full-screen panel, such as the player profile or
        /// level loading.
        /// </summary>
        public void PlayAllCloseAnim(bool forward = true)
        {
            PlayTopClose(forward);
            PlayBottomClose(forward);
            PlayMiddleRightClose(forward);
        }

        public void PlayShakePublicAnim()
        {
            PlayAnimation(anim_PublicEdit, "GameView_ShakePublic");
        }

        public void ShowNewTaskIcon(bool show)
        {
            _taskNew.gameObject.SetActive(show);
        }

        /// <summary>
        /// Shows either the infinite-lives marker or the number, never both.
        /// </summary>
        public void SetLiveInifinite(bool inifinite)
        {
            _livesInfinite.gameObject.SetActive(inifinite);
            _livesNum.gameObject.SetActive(!inifinite);
        }

        public void SetLives(int val)
        {
            _livesNum.text = val.ToString();
        }

        public void SetLivesTimer(int leftSeconds)
        {
            UpdateLiveTimerText();
        }

        public void SetGold(int val)
        {
            _goldNum.text = val.ToString();
        }

        public void SetDye(int val)
        {
            _dyeNum.text = val.ToString();
        }

        public void SetStar(int val)
        {
            _starNum.text = val.ToString();
        }

        public Vector3 GetDyeIconPos()
        {
            return _dyeIcon.position;
        }

        /// <summary>
        /// The New marker on the public button depends only on HasEnoughDye, independent of state.
        /// </summary>
        public void ShowPublicBtn(bool state)
        {
            _publicEdit.gameObject.SetActive(state);
            _publicNew.gameObject.SetActive(
                LogicSingleton<PlayerLogic>.GetInstance().MapLogic.HasEnoughDye());
        }

        /// <summary>
        /// The buy-lives screen opens only at zero or fewer hearts; with any hearts left the add
        /// button does nothing.
        /// </summary>
        void OnClickBuyLives()
        {
            int curLives = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Heart);
            if (curLives <= 0)
            {
                MonoBehaviourSingleton<UIManager>.instance.OpenUI("BuyLives");
            }
        }

        //添加任务按钮的点击的事件
        void OnClickTaskBtn()
        {
            // During the task tutorial step this click also advances the tutorial before the panel
            // opens.
            if (GameManager.TutorialState == eTutorialState.TeachTask)
            {
                TutorialManager.GetInstance().NextTutorial();
            }
            // Blocks further HUD input while the task panel is up; PlayBottomClose(false) turns it
            // back on.
            canvasGroup.interactable = false;
            LogicSingleton<UIPanelManager>.GetInstance().ShowUIPanel("p_taskPanel");
            // 显示锦囊界面
            if (LogicSingleton<PlayerLogic>.GetInstance().EventLogic.HasPlayerEventType(EPlayerEventType.PE_NewBluePrint))
            {
                MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_bluePrintPanel");
            }
            ShowNewTaskIcon(false);
        }

        //增加守护按钮的点击事件
        void OnClickPublicBtn()
        {
            if (GameManager.TutorialState == eTutorialState.PublicEdit)
            {
                TutorialManager.GetInstance().NextTutorial();
            }
            canvasGroup.interactable = false;
            MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_publicEditPanel");
        }

        //增加头像按钮点击事件
        void OnClickPlayerHeadBtn()
        {
            PlayAllCloseAnim();
            MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("UIPlayerProfilePanel");
        }

        /// <summary>
        /// Reuses the generic bubble path with the chest's own tipPos anchor on the left-side
        /// bubble.
        /// </summary>
        void OnClickChestBtn()
        {
            ShowCurrencyTips(_ChestBtn.transform.Find("tipPos"), EBubbleSide.Left, "Keep building to find the key to unlock the chest!");
        }

        public void ChangePublicBtnState(bool state)
        {
            _publicButton.interactable = state;
        }

        /// <summary>
        /// Disables input and closes all HUD groups, then opens the loading screen before the level
        /// preview or the booster award popups.
        /// </summary>
        void OnClickLevelBtn()
        {
            canvasGroup.interactable = false;
            PlayAllCloseAnim();
            
            MonoBehaviourSingleton<UIManager>.instance.OpenUI("LevelLoading",
                                                              "LevelLoading_prepare");

            // The key is deleted before the coroutine starts, so the award popups are shown at
            // most once per time the key is set.
            if (PlayerPrefs.HasKey("m3_award_booster"))
            {
                PlayerPrefs.DeleteKey("m3_award_booster");
                this.StartCoroutine(this.EnterLevelAfterAwardBooster());
            }
            else
            {
                MonoBehaviourSingleton<UIManager>.instance.OpenUI("LevelPreview");
            }
        }

        /// <summary>
        /// Opens the AwardBoosters dialog for each product unlocked at the current level with popup
        /// set, waiting on each dialog's yield before the next, then opens LevelPreview.
        /// </summary>
        IEnumerator EnterLevelAfterAwardBooster()
        {
            int curLevelIdx = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no;
            List<PBBoostersProduct> ps = BoostersConfigManager.Instance.GetProducts();
            for (int i = 0; i < ps.Count; i++)
            {
                if (ps[i].unlocked_level == curLevelIdx && ps[i].popup)
                {
                    // Matching products are shown in list order; with none matching, LevelPreview
                    // opens straight away on the first step.
                    yield return MonoBehaviourSingleton<UIManager>.instance.OpenDialogUI("AwardBoosters", ps[i].id);
                }
            }

            MonoBehaviourSingleton<UIManager>.instance.OpenUI("LevelPreview");
        }

        void OnClickSettingBtn()
        {
            MonoBehaviourSingleton<UIManager>.instance.OpenUI("Setting");
        }

        void OnClickMailBtn()
        {
            MonoBehaviourSingleton<UIManager>.instance.OpenUI("UIMail");
        }

        /// <summary>
        /// Enabling registers the mail-count handler and sends MOT_Ask; disabling unregisters it
        /// and sends MOT_Del, both on the same request message id.
        /// </summary>
        void SetMailCheckingEnable(bool isEnabled)
        {
            if(isEnabled)
            {
                MonoBehaviourSingleton<GameMessageManager>.instance.RegisterHandler<PBMailOperatorResponse>(EMessageId.MSG_MailCountUpdate_Response, this.OnMailCountUpdateResponse);
            }
            else
            {
                MonoBehaviourSingleton<GameMessageManager>.instance.UnRegisterHandler(EMessageId.MSG_MailCountUpdate_Response);
            }

            EMailOperatorType mailOpType = isEnabled ? EMailOperatorType.MOT_Ask : EMailOperatorType.MOT_Del;
            MonoBehaviourSingleton<GameMessageManager>.instance.SendMessage<PBMailOperatorRequest>(EMessageId.MSG_MailCheckingEnabled_Request, new PBMailOperatorRequest()
            { 
                type = mailOpType
            }, EMessageCode.CODE_Success);
        }

        /// <summary>
        /// Null replies or missing widgets change nothing; 0 mails hides the mail button, 1 mail
        /// shows it without a badge, and 3 mails shows it with the badge reading 3.
        /// </summary>
        void OnMailCountUpdateResponse(PBMailOperatorResponse mailData, EMessageCode code)
        {
            if(mailData != null)
            {
                if (mailData.mail_data != null)
                {
                    int mailsCount = mailData.mail_data.Count;
                    if (_mailBtn != null && _mailCountImgObj != null && _mailCountText != null)
                    {
                        if (mailsCount > 0)
                        {
                            _mailBtn.gameObject.SetActive(true);
                            if (mailsCount > 1)
                            {
                                _mailCountImgObj.SetActive(true);
                                _mailCountText.text = mailsCount.ToString();
                            }
                            else
                            {
                                _mailCountImgObj.SetActive(false);
                            }
                        }
                        else
                        {
                            _mailBtn.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits the seconds left into minutes and seconds; 125 seconds gives 2 and 5, formatted
        /// as 02:05.
        /// </summary>
        void UpdateLiveTimerText()
        {
            int leftSeconds = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.LeftSecondsToUpdateLives;
            int min = leftSeconds / 60;
            int sec = leftSeconds % 60;
            _livesTimer.text = string.Format("{0:00}:{1:00}", min, sec);
            // Subscribers receive the formatted time before the FULL check, so the label override
            // below does not change what they got.
            if (timerCallback != null)
                timerCallback(_livesTimer.text);
            if (LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.IsFullLive)
            {
                _livesTimer.text = "FULL";
            }
        }

        /// <summary>
        /// Maps each currency to its anchor, bubble side and text; types not listed show nothing.
        /// </summary>
        void ShowCurrencyTips(ECurrencyXType type)
        {
            switch (type)
            {
                case ECurrencyXType.Currency_Coin:
                    StartCoroutine(ShowBubble(_goldTip, EBubbleSide.Left, "Pass levels to earn more coins!"));
                    break;
                case ECurrencyXType.Currency_Public:
                    StartCoroutine(ShowBubble(_dyeTip, EBubbleSide.Left, "Beat levels to earn Public Coins, and use it to build public areas.")) ;
                    break;
                case ECurrencyXType.Currency_Heart:
                    // A zero lives cooldown time point gets the full-lives text; otherwise the
                    // empty text makes ShowBubble attach the live countdown.
                    if (LogicSingleton<PlayerLogic>.GetInstance().PlayerData.balance.lives_cd_timepoint == 0)
                    {
                        StartCoroutine(ShowBubble(_powerTip, EBubbleSide.Left, "You have a full set of lives. It's time to play!"));
                    }
                    else
                    {
                        StartCoroutine(ShowBubble(_powerTip, EBubbleSide.Left, string.Empty));
                    }
                    break;
                case ECurrencyXType.Currency_Task:
                    StartCoroutine(ShowBubble(_starTip, EBubbleSide.Right, "Beat levels to earn Badges and complete tasks!"));
                    break;
            }
        }

        //展示tips，其他脚本传来的 tipPos,side,content
        public void ShowCurrencyTips(Transform tipPos, EBubbleSide side, string content)
        {
            StartCoroutine(ShowBubble(tipPos, side, content));
        }

        /// <summary>
        /// Overwrites the bubble text each frame while subscribed, e.g. Time to next life 02:05.
        /// </summary>
        void SetTipsContentOnTimer(string timer)
        {
            _currentContent.text = "Time to next life " + timer;
        }
        public enum EBubbleSide
        {
            Left,
            Right
        }

        //tipPos 指当前点击的按钮的 Tips框的位置
        IEnumerator ShowBubble(Transform tipPos, EBubbleSide side, string Content)
        {
            // Tapping the tip that is already open does nothing, not even restarting the
            // auto-close timer; a different open tip is closed first, which waits 0.1 seconds.
            if (_currentTipsPos == tipPos)
                yield break;
            if (_currentTipsPos != null && _currentTipsPos != tipPos)
            {
                yield return StartCoroutine(CloseBubble());
            }

            switch (side)
            {

                case EBubbleSide.Left:
                    _currentBubble = _bubbleLeft;
                    _currentContent = _leftContent;
                    break;

                case EBubbleSide.Right:
                    _currentBubble = _bubbleRight;
                    _currentContent = _rightContent;
                    break;
            }

            // The bubble is moved to the world position of the tip anchor, so the anchor's
            // placement decides where the text appears.
            _currentBubble.gameObject.SetActive(true);
            _currentBubble.position = tipPos.position;
            _currentContent.text = Content;
            // An empty text means a live countdown: the bubble is subscribed to timerCallback, and
            // CloseBubble removes that subscription.
            if (string.IsNullOrEmpty(Content) == true)
            {
                //动态添加事件
                timerCallback += SetTipsContentOnTimer;
            }
            // The bubble grows to full size over 0.1 seconds through DOTween.
            _currentBubble.DOScale(1, 0.1f);
            _currentTipsPos = tipPos;
            //启动 “2S后自动关闭”协程
            if (closeBubbleCoroutine != null)
            {
                // Any earlier auto-close is stopped so a newly opened bubble gets its full 2
                // seconds.
                StopCoroutine(closeBubbleCoroutine);
            }
            closeBubbleCoroutine = DelayCloseBubble();
            StartCoroutine(closeBubbleCoroutine);

        }

        /// <summary>
        /// Removes the countdown subscription, shrinks the bubble over 0.1 seconds, waits for that
        /// to finish, then hides it and clears _currentTipsPos so the next ShowBubble is not
        /// treated as a repeat.
        /// </summary>
        IEnumerator CloseBubble()
        {
            if (_currentBubble == null)
                yield break;
            timerCallback -= SetTipsContentOnTimer;
            _currentBubble.DOScale(0, 0.1f);
            // The wait matches the 0.1-second scale tween so the bubble is hidden only after it
            // has shrunk.
            yield return new WaitForSeconds(0.1f);
            _currentBubble.gameObject.SetActive(false);
            _currentTipsPos = null;
        }

        private IEnumerator showBubbleCoroutine;
        private IEnumerator closeBubbleCoroutine;

        /// <summary>
        /// Stored in closeBubbleCoroutine so a later ShowBubble can stop it; after 2 seconds it
        /// runs CloseBubble inline.
        /// </summary>
        IEnumerator DelayCloseBubble()
        {
            yield return new WaitForSeconds(2);
            yield return CloseBubble();

        }

        /// <summary>
        /// Receives the formatted mm:ss lives countdown from UpdateLiveTimerText.
        /// </summary>
        public delegate void UpdateTimerCallback(string timer);

        /// <summary>
        /// Only ShowBubble subscribes and CloseBubble unsubscribes, so it has a listener only while
        /// a countdown bubble is open.
        /// </summary>
        private event UpdateTimerCallback timerCallback;


        //教学相关添加
        GameObject _maskObj;
        /// <summary>
        /// Shows or hides the tutorial mask and locks or unlocks the camera to match.
        /// </summary>
        public void ActiveLadybugInGameView(bool isActive)
        {
            if (_maskObj != null)
            {
                _maskObj.SetActive(isActive);
            }

            // Turning the mask off also runs the play-level flow, closing the HUD and opening
            // level loading.
            if(isActive == false)
            {
                OnClickLevelBtn();
            }

            CameraController.instance.LockCamera(isActive);
        }
    }
}
