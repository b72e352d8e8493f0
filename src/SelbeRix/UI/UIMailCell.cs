/*
 * Builds and runs one row of a mail list UI from a server mail record. Init positions the row,
 * then InitContents picks the icon, texts, buttons, timer and detailed layout by mail type.
 * InitPreviewPanel fills the collapsed row and starts a countdown, and InitIconAndDesByCenter
 * builds the expanded layout from cloned prefabs. SetDisplay switches between the two views and
 * resizes the row. Button clicks and countdown expiry go through SendEventMessage, which posts a
 * mail request and can remove the row from its owning UIMail. HandleMailCell and OnDestroy tear
 * down the row and its timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 414 //  is assigned but its value is never used

namespace SelbeRix.UI
{
    public class UIMailCell : MonoBehaviour
    {
        /// <summary>
        /// The integer value of each member is used as an index into _mailElements, so the prefab
        /// array must keep this order (Text at 0, Image at 1).
        /// </summary>
        public enum EMailElementType
        {
            Text,
            Image
        }

        /// <summary>
        /// Chooses how the expanded panel is built. Only Icon_Des_Center builds content; None
        /// leaves the detailed panel empty and _cellHeightInDetailed at 0.
        /// </summary>
        public enum EMailDetailedType
        {
            None,
            Icon_Des_Center
        }

        [SerializeField] Transform _commonPanelRoot;
        [SerializeField] Transform _previewPanelRoot;
        [SerializeField] Transform _detailedPanelRoot;

        [SerializeField] Button _foldingBtn;

        [SerializeField] Button _eventBtn;
        [SerializeField] Text _eventBtnText;

        [SerializeField] Button _eventBtn1;
        [SerializeField] Text _eventBtnText1;

        [SerializeField] Image _previewIcon;
        [SerializeField] Text _previewText;
        [SerializeField] Text _time;

        /// <summary>
        /// Prefab templates that GetElement clones, indexed by EMailElementType.
        /// </summary>
        [SerializeField] GameObject[] _mailElements;

        Config.EMailType _mailType;
        EMailDetailedType _mailDetailedType;
        /// <summary>
        /// Layout constants (fonts, margins, button and award positions, heights) shared by every
        /// step that places an element.
        /// </summary>
        StrMailElementLayoutParam _mailElementLayoutParam;
        UIMail _mailOwner;
        Config.PBMailData _mailServerData;

        RectTransform _rectTrans;
        float _cellWidth;
        float _cellHeightInPreview;
        /// <summary>
        /// Built up in InitIconAndDesByCenter as each element is stacked downward; SetDisplay
        /// applies it when the row is expanded.
        /// </summary>
        float _cellHeightInDetailed;

        /// <summary>
        /// True while the detailed panel is shown and false while the preview panel is shown.
        /// </summary>
        bool _isFoldingState;
        bool _isShowEventBtnInPreview;
        bool _isShowEventBtn1InPreview;
        bool _isShowEventBtnInDetailed;
        bool _isHaveTime;
        /// <summary>
        /// Milliseconds until the mail expires. The countdown callbacks format it and then subtract
        /// their own tick length.
        /// </summary>
        long _leftTime;

        /// <summary>
        /// Falls back to an empty string when no server data has been assigned, so request building
        /// never dereferences null.
        /// </summary>
        public string MailId
        {
            get
            {
                if (null == _mailServerData)
                {
                    return string.Empty;
                }
                return _mailServerData.mail_ID;
            }
        }

		/// <summary>
		/// 初始化邮件单元
		/// </summary>
		/// <param name="index">邮件信息在队列中的索引，用于计算单元的位置</param>
		/// <param name="mailElementLayoutParam">各类邮件的具体布局参数</param>
		public bool Init(int index, VerticalLayoutGroup vlg, StrMailElementLayoutParam mailElementLayoutParam, Config.PBMailData mailData, UIMail mailOwner)
        {
            // The row's height and width are read from its current rect, so the prefab's size must
            // already be final when Init is called.
            _rectTrans = transform as RectTransform;

            // Stacks rows downward as a vertical layout group would, from the group's padding and
            // spacing. With height 100, spacing 10, top padding 20 and index 2, y = (100 + 10) * 2
            // * -1 - 20 = -240. With no group, rows touch and start at 0.
            float anchoredPositionX = null == vlg ? 0 : vlg.padding.left * 1.0f;
            float anchoredPositionY = null == vlg ? 0 : vlg.spacing;
            anchoredPositionY = (_rectTrans.rect.height + anchoredPositionY) * index * -1 - (null == vlg ? 0 : vlg.padding.top);
            _rectTrans.anchoredPosition = new Vector2(anchoredPositionX, anchoredPositionY);

            _mailElementLayoutParam = mailElementLayoutParam;
            _mailServerData = mailData;
            _mailOwner = mailOwner;

            // Width comes from the prefab, while the preview height comes from the shared layout
            // parameters. The detailed height is computed later.
            _cellWidth = _rectTrans.rect.width;
            _cellHeightInPreview = _mailElementLayoutParam._cellHeightInPreview;

            if (null != _eventBtn)
            {
                _eventBtn.onClick.AddListener(OnClickEventBtn);
            }

            if (null != _foldingBtn)
            {
                _foldingBtn.onClick.AddListener(OnClickFoldingBtn);
            }

            // The mail type must be stored before InitContents, because its switch and the click
            // handlers read it.
            _mailType = mailData.type;

            // A false result covers both an unsupported mail type and a mail already expired in
            // InitPreviewPanel. In either case all three panels are hidden and the caller gets
            // false.
            if (!InitContents())
            {
                _commonPanelRoot.gameObject.SetActive(false);
                _previewPanelRoot.gameObject.SetActive(false);
                _detailedPanelRoot.gameObject.SetActive(false);
                return false;
            }

            // The detailed panel starts hidden. SetDisplay(false) inside InitContents has already
            // chosen the preview layout.
            _commonPanelRoot.gameObject.SetActive(true);
            _previewPanelRoot.gameObject.SetActive(true);
            _detailedPanelRoot.gameObject.SetActive(false);

            return true;
        }

        /// <summary>
        /// Sets the per-type flags and texts first, because InitPreviewPanel and SetDisplay read
        /// them. Then it builds the preview, builds the detailed panel, enables the folding button
        /// only for types that expand, and shows the collapsed view. Any type not listed returns
        /// false.
        /// </summary>
        bool InitContents()
        {
            int iconId = 0;
            bool isHaveFoldingBtn = false;
            EMailDetailedType detailedType = EMailDetailedType.None;
            switch (_mailType)
            {
                case Config.EMailType.MT_FriendApply:
                    // Each type maps to a fixed numeric icon id, which InitPreviewPanel turns into
                    // a string key for the mail_config icon list.
                    iconId = 101;
                    _isShowEventBtnInPreview = true;
                    // Only this type shows the second button, wired later to OnClickEvent1Btn.
                    _isShowEventBtn1InPreview = true;
                    if (null != _previewText)
                    {
                        // A missing sender name is replaced by "Player" before being put into the
                        // localized format string.
                        string nickName = string.IsNullOrEmpty(_mailServerData.user_name) ? "Player" : _mailServerData.user_name;
                        _previewText.text = string.Format(Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("mail_friend_request"), nickName);
                    }
                    if (null != _eventBtnText)
                    {
                        _eventBtnText.text = Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("accept");
                    }
                    if (null != _eventBtnText1)
                    {
                        _eventBtnText1.text = Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("ignore");
                    }

                    _isHaveTime = false;

                    _isShowEventBtnInDetailed = false;
                    detailedType = EMailDetailedType.None;
                    break;
                case Config.EMailType.MT_FriendAgreed:
                    iconId = 102;
                    _isShowEventBtnInPreview = true;
                    _isShowEventBtn1InPreview = false;
                    if (null != _previewText)
                    {
                        string nickName = string.IsNullOrEmpty(_mailServerData.user_name) ? "Player" : _mailServerData.user_name;
                        _previewText.text = string.Format(Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("mail_friend_accepted"), nickName);
                    }
                    if (null != _eventBtnText)
                    {
                        _eventBtnText.text = Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("ok");
                    }
                    _isHaveTime = false;

                    _isShowEventBtnInDetailed = false;
                    detailedType = EMailDetailedType.None;
                    break;
                // The only type with a visible countdown. InitPreviewPanel uses _isHaveTime to
                // start a timer and place the time label.
                case Config.EMailType.MT_EnergySend:
                    iconId = 103;
                    _isShowEventBtnInPreview = true;
                    _isShowEventBtn1InPreview = false;
                    if (null != _previewText)
                    {
                        string nickName = string.IsNullOrEmpty(_mailServerData.user_name) ? "Player" : _mailServerData.user_name;
                        _previewText.text = string.Format(Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("mail_send_life"), nickName);
                    }
                    if (null != _eventBtnText)
                    {
                        _eventBtnText.text = Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("collect");
                    }

                    _isHaveTime = true;

                    _isShowEventBtnInDetailed = false;
                    detailedType = EMailDetailedType.None;
                    break;
                case Config.EMailType.MT_CouncilPromotionNotice:
                    iconId = 104;
                    _isShowEventBtnInPreview = true;
                    _isShowEventBtn1InPreview = false;
                    if (null != _previewText)
                    {
                        // Notice types show the server-supplied short description instead of a
                        // localized template.
                        _previewText.text = _mailServerData.short_des;
                    }
                    if (null != _eventBtnText)
                    {
                        _eventBtnText.text = Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("check");
                    }

                    _isHaveTime = false;

                    _isShowEventBtnInDetailed = false;
                    detailedType = EMailDetailedType.None;
                    break;
                case Config.EMailType.MT_CouncilDemotionNotice:
                    iconId = 105;
                    _isShowEventBtnInPreview = true;
                    _isShowEventBtn1InPreview = false;
                    if (null != _previewText)
                    {
                        _previewText.text = _mailServerData.short_des;
                    }
                    if (null != _eventBtnText)
                    {
                        _eventBtnText.text = Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("check");
                    }

                    _isHaveTime = false;

                    _isShowEventBtnInDetailed = false;
                    detailedType = EMailDetailedType.None;
                    break;
                case Config.EMailType.MT_CouncilTransferNotice:
                    iconId = 106;
                    _isShowEventBtnInPreview = true;
                    _isShowEventBtn1InPreview = false;
                    if (null != _previewText)
                    {
                        _previewText.text = _mailServerData.short_des;
                    }
                    if (null != _eventBtnText)
                    {
                        _eventBtnText.text = Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("check");
                    }

                    _isHaveTime = false;

                    _isShowEventBtnInDetailed = false;
                    detailedType = EMailDetailedType.None;
                    break;
                case Config.EMailType.MT_CouncilOutNotice:
                    iconId = 107;
                    _isShowEventBtnInPreview = true;
                    _isShowEventBtn1InPreview = false;
                    if (null != _previewText)
                    {
                        _previewText.text = _mailServerData.short_des;
                    }
                    if (null != _eventBtnText)
                    {
                        _eventBtnText.text = Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("check");
                    }

                    _isHaveTime = false;

                    _isShowEventBtnInDetailed = false;
                    detailedType = EMailDetailedType.None;
                    break;
                case Config.EMailType.MT_CouncilInNotice:
                    iconId = 108;
                    _isShowEventBtnInPreview = true;
                    _isShowEventBtn1InPreview = false;
                    if (null != _previewText)
                    {
                        _previewText.text = _mailServerData.short_des;
                    }
                    if (null != _eventBtnText)
                    {
                        _eventBtnText.text = Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("check");
                    }

                    _isHaveTime = false;

                    _isShowEventBtnInDetailed = false;
                    detailedType = EMailDetailedType.None;
                    break;
                // The only type that can expand. It has no preview button, but its event button
                // appears in the detailed view with a server-supplied caption.
                case Config.EMailType.MT_System:
                    iconId = 109;
                    isHaveFoldingBtn = true;
                    _isShowEventBtnInPreview = false;
                    _isShowEventBtn1InPreview = false;
                    if (null != _previewText)
                    {
                        _previewText.text = _mailServerData.short_des;
                    }
                    if (null != _eventBtnText)
                    {
                        _eventBtnText.text = _mailServerData.button;
                    }

                    _isHaveTime = false;

                    _isShowEventBtnInDetailed = true;
                    detailedType = EMailDetailedType.Icon_Des_Center;
                    break;
                case Config.EMailType.MT_RankSurpassed:
                    iconId = 110;
                    _isShowEventBtnInPreview = true;
                    _isShowEventBtn1InPreview = false;
                    if (null != _previewText)
                    {
                        string strNickName = string.IsNullOrEmpty(_mailServerData.user_name) ? "Player" : _mailServerData.user_name;
                        _previewText.text = string.Format(Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("mail_rank_surpassed"), strNickName);
                    }

                    if (null != _eventBtnText)
                    {
                        _eventBtnText.text = Common.MonoBehaviourSingleton<LocalizationAssistant>.instance.GetStrById("check");
                    }

                    _isHaveTime = false;

                    _isShowEventBtnInDetailed = false;
                    detailedType = EMailDetailedType.None;
                    break;
                default:
                    return false;
            }

            // Stop here if the preview failed, which happens when the countdown has already run
            // out and the mail was deleted.
            if (!InitPreviewPanel(iconId))
            {
                return false;
            }

            // Built before SetDisplay so that _cellHeightInDetailed is ready whenever the row is
            // expanded.
            InitDetailedPanel(detailedType);

            _foldingBtn.gameObject.SetActive(isHaveFoldingBtn && null != _foldingBtn);

            // The second button's listener is attached only when that button will be shown, which
            // is only for friend-apply mail.
            if (_isShowEventBtn1InPreview && null != _eventBtn1 && null != _eventBtnText1)
            {
                _eventBtn1.onClick.AddListener(OnClickEvent1Btn);
            }

            // Shows the collapsed view: preview panel on, row sized to the preview height, and
            // buttons placed.
            SetDisplay(false);

            return true;
        }

        /// <summary>
        /// Loads the preview icon asynchronously and, for timed mail, starts the countdown. It
        /// returns false only when the mail has 1000 ms or less left; in that case the mail is
        /// deleted directly instead of being shown.
        /// </summary>
        bool InitPreviewPanel(int iconId)
        {
            Config.PBMailIcon iconData = GetMailIconDataById(iconId.ToString());
            if (null != iconData && !string.IsNullOrEmpty(iconData.path) && null != _previewIcon)
            {
                // The sprite arrives later, so the icon is resized to the sprite's texture rect
                // only once loading succeeds. A failed load leaves the prefab's icon.
                Common.MonoBehaviourSingleton<ResourceManagerEx>.instance.LoadAsync<Sprite>(iconData.path, (sprite, code) =>
                 {
                     if (null != sprite)
                     {
                         _previewIcon.sprite = sprite;
                         _previewIcon.rectTransform.sizeDelta = new Vector2(sprite.textureRect.width, sprite.textureRect.height);
                     }
                 });
            }

            _time.gameObject.SetActive(_isHaveTime);
            if (_isHaveTime)
            {
                long curTimestamp = TimeHelper.GetUTCTimestamp();
                // end_time is multiplied by 1000 to match the timestamp's units, and the
                // difference is then treated as milliseconds, as the 3600000-per-hour division
                // shows.
                long diffTime = (long)_mailServerData.end_time * 1000 - curTimestamp;
                if (diffTime <= 1000)
                {
                    SendEventMessage(Config.EMailOperatorType.MOT_Del, true);
                    return false;
                }
                else
                {
                    _leftTime = diffTime;
                    // Under 24 whole hours (below 86,400,000 ms) the label ticks every second.
                    // Otherwise it ticks every minute, and OnTimerPerMinute switches to per-second
                    // ticks later. For example, 86,399,000 ms gives hour 23 and per-second ticks.
                    int hour = (int)(_leftTime / 3600000L);
                    if (hour < 24)
                    {
                        // Starts immediately and repeats without limit (-1) until CancelAllTimer
                        // or a switch cancels it.
                        vp_Timer.In(0, OnTimerPerSceond, -1, 1.0f);
                    }
                    else
                    {
                        vp_Timer.In(0, OnTimerPerMinute, -1, 60.0f);
                    }

                    Vector2 anchoredPosition = _time.rectTransform.anchoredPosition;
                    // The time label moves along x depending on whether a preview button sits
                    // beside it, and keeps its prefab y.
                    if (_isShowEventBtnInPreview)
                    {
                        _time.rectTransform.anchoredPosition = new Vector2(_mailElementLayoutParam._timePositionWithButton, anchoredPosition.y);
                    }
                    else
                    {
                        _time.rectTransform.anchoredPosition = new Vector2(_mailElementLayoutParam._timePositionWithoutButton, anchoredPosition.y);
                    }
                }
            }

            return true;
        }

        void InitDetailedPanel(EMailDetailedType type)
        {
            if (EMailDetailedType.Icon_Des_Center == type)
            {
                InitIconAndDesByCenter();
            }
        }

        /// <summary>
        /// Stacks top-centered elements downward: title, picture, content text, and then up to two
        /// award items. The running total grows by a margin plus each element's height, and every
        /// new element is placed at that total plus one more margin. Example: with margin 20, a
        /// title 40 high gives 60; the picture goes at y -80 and, if 200 high, brings the total to
        /// 280; the content goes at -300.
        /// </summary>
        void InitIconAndDesByCenter()
        {
            Text title = GetElement<Text>(EMailElementType.Text, _detailedPanelRoot);
            RectTransform rectTrans = title.rectTransform;
            rectTrans.anchorMax = rectTrans.anchorMin = new Vector2(0.5f, 1);
            rectTrans.pivot = new Vector2(0.5f, 1);
            rectTrans.anchoredPosition = new Vector2(0, -_mailElementLayoutParam._margins.y);

            title.font = _mailElementLayoutParam._titleFont;
            title.fontSize = _mailElementLayoutParam._titleFontSize;
            title.color = _mailElementLayoutParam._TitleFontColor;
            title.text = _mailServerData.title;
            title.alignment = TextAnchor.UpperCenter;
            title.raycastTarget = false;

            // Sets the text box to the full row width and to the height the text needs at that
            // width.
            rectTrans.sizeDelta = new Vector2(_cellWidth, title.preferredHeight);

            _cellHeightInDetailed = _mailElementLayoutParam._margins.y + title.preferredHeight;
            
            Image icon = GetElement<Image>(EMailElementType.Image, _detailedPanelRoot);
            rectTrans = icon.rectTransform;
            rectTrans.anchorMax = rectTrans.anchorMin = new Vector2(0.5f, 1);
            rectTrans.pivot = new Vector2(0.5f, 1);
            rectTrans.anchoredPosition = new Vector2(0, -_cellHeightInDetailed - _mailElementLayoutParam._margins.y);

            // sys_pic_name is used directly as the string key into the mail_config icon list.
            Config.PBMailIcon iconData = GetMailIconDataById(_mailServerData.sys_pic_name);
            if (null != iconData)
            {
                // The picture's size comes from the config entry. Without an entry, the prefab's
                // own rect height is what gets added below.
                rectTrans.sizeDelta = new Vector2(iconData.width, iconData.height);
                if (!string.IsNullOrEmpty(iconData.path))
                {
                    Common.MonoBehaviourSingleton<ResourceManagerEx>.instance.LoadAsync<Sprite>(iconData.path, (sprite, code) =>
                    {
                        if (null != sprite)
                        {
                            icon.sprite = sprite;
                        }
                    });

                }
            }

            _cellHeightInDetailed += _mailElementLayoutParam._margins.y + rectTrans.rect.height;

            // Keeps the picture's rect so the content text can be wrapped to the same width and
            // the awards can line up with its left edge.
            RectTransform iconRectTrans = rectTrans;

            title = GetElement<Text>(EMailElementType.Text, _detailedPanelRoot);
            rectTrans = title.rectTransform;
            rectTrans.anchorMax = rectTrans.anchorMin = new Vector2(0.5f, 1);
            rectTrans.pivot = new Vector2(0.5f, 1);
            rectTrans.anchoredPosition = new Vector2(0, -_cellHeightInDetailed - _mailElementLayoutParam._margins.y);

            title.font = _mailElementLayoutParam._contentFont;
            title.fontSize = _mailElementLayoutParam._contentFontSize;
            title.color = _mailElementLayoutParam._contentFontColor;
            title.text = _mailServerData.content;
            title.alignment = TextAnchor.UpperLeft;
            title.raycastTarget = false;

            rectTrans.sizeDelta = new Vector2(iconRectTrans.rect.width, title.preferredHeight);

            _cellHeightInDetailed += _mailElementLayoutParam._margins.y + title.preferredHeight;

            // With no award items, only the detailed button's height is added below the content,
            // and no award elements are built.
            if (null == _mailServerData.item || _mailServerData.item.Count < 1)
            {
                _cellHeightInDetailed += _mailElementLayoutParam._buttonHeightInDetailed;
                return;
            }

            icon = GetElement<Image>(EMailElementType.Image, _detailedPanelRoot);
            rectTrans = icon.rectTransform;
            rectTrans.anchorMax = rectTrans.anchorMin = new Vector2(0, 1);
            rectTrans.pivot = new Vector2(0, 1);
            // Anchored top-left, so x = (rowWidth - pictureWidth) / 2 puts the first award at the
            // left edge of the centered picture and content column.
            rectTrans.anchoredPosition = new Vector2((_cellWidth - iconRectTrans.rect.width) * 0.5f, -_cellHeightInDetailed - _mailElementLayoutParam._margins.y);

            SetAwardImage(_mailServerData.item[0].item_ID, icon);

            iconRectTrans = rectTrans;

            // The count text is a child of the award image, anchored bottom-left and shifted right
            // by the award width plus a gap, so it sits just to the right of its image.
            title = GetElement<Text>(EMailElementType.Text, iconRectTrans);
            rectTrans = title.rectTransform;
            rectTrans.anchorMax = rectTrans.anchorMin = new Vector2(0, 0);
            rectTrans.pivot = new Vector2(0, 0);
            rectTrans.anchoredPosition = new Vector2(_mailElementLayoutParam._awardTextDistance.x + _mailElementLayoutParam._awardRect.x, _mailElementLayoutParam._awardTextDistance.y);

            title.font = _mailElementLayoutParam._awardTextFont;
            title.fontSize = _mailElementLayoutParam._awardTextSize;
            title.color = _mailElementLayoutParam._awardTextColor;
            // Shown as "x" plus the count, for example "x5".
            title.text = "x" + _mailServerData.item[0].item_count.ToString();
            title.alignment = TextAnchor.LowerLeft;
            title.raycastTarget = false;

            rectTrans.sizeDelta = new Vector2(title.preferredWidth, title.preferredHeight);

            // At most two award items are displayed. The second is offset horizontally from the
            // first by _awardDistance at the same y.
            if (_mailServerData.item.Count > 1)
            {
                icon = GetElement<Image>(EMailElementType.Image, _detailedPanelRoot);
                rectTrans = icon.rectTransform;
                rectTrans.anchorMax = rectTrans.anchorMin = new Vector2(0, 1);
                rectTrans.pivot = new Vector2(0, 1);
                rectTrans.anchoredPosition = new Vector2(iconRectTrans.anchoredPosition.x + _mailElementLayoutParam._awardDistance, iconRectTrans.anchoredPosition.y);

                SetAwardImage(_mailServerData.item[1].item_ID, icon);

                iconRectTrans = rectTrans;

                title = GetElement<Text>(EMailElementType.Text, iconRectTrans);
                rectTrans = title.rectTransform;
                rectTrans.anchorMax = rectTrans.anchorMin = new Vector2(0, 0);
                rectTrans.pivot = new Vector2(0, 0);
                rectTrans.anchoredPosition = new Vector2(_mailElementLayoutParam._awardTextDistance.x + _mailElementLayoutParam._awardRect.x, _mailElementLayoutParam._awardTextDistance.y);

                title.font = _mailElementLayoutParam._awardTextFont;
                title.fontSize = _mailElementLayoutParam._awardTextSize;
                title.color = _mailElementLayoutParam._awardTextColor;
                title.text = "x" + _mailServerData.item[1].item_count.ToString();
                title.alignment = TextAnchor.LowerLeft;
                title.raycastTarget = false;

                rectTrans.sizeDelta = new Vector2(title.preferredWidth, title.preferredHeight);
            }

            // The awards row adds a margin, one award height and the taller button area used when
            // awards exist.
            _cellHeightInDetailed += _mailElementLayoutParam._margins.y + _mailElementLayoutParam._awardRect.y + _mailElementLayoutParam._buttonHeightInDetailedWithAward;
        }

        /// <summary>
        /// One specific item id loads a fixed currency sprite path. Every other id is resolved
        /// through the boosters config in a coroutine. Both paths size the image to _awardRect.
        /// </summary>
        void SetAwardImage(int id, Image image)
        {
            // Kept as a local copy that the load callback captures.
            Image imageTemp = image;
            if (33 == id)
            {
                Common.MonoBehaviourSingleton<ResourceManagerEx>.instance.LoadAsync<Sprite>("Arts/ui/currency_info/topinfo_money.png", (sprite, code) =>
                {
                    if (null != sprite)
                    {
                        imageTemp.sprite = sprite;
                        imageTemp.rectTransform.sizeDelta = new Vector2(_mailElementLayoutParam._awardRect.x, _mailElementLayoutParam._awardRect.y);
                    }
                });
            }
            else
            {
                StartCoroutine(LoadBoosterProduct((int)id, imageTemp));
            }
        }

        /// <summary>
        /// Yields on the icon request until it finishes, then applies the result and the fixed
        /// award size. Because it runs as a coroutine on this component, it stops if the row is
        /// destroyed first.
        /// </summary>
        IEnumerator LoadBoosterProduct(int id, Image image)
        {
            SelbeRix.Match3.BoostersConfigManager.IconRequest request = SelbeRix.Match3.BoostersConfigManager.Instance.GetBoostersIcon((uint)id);
            yield return request;

            image.sprite = request.Tex;
            image.rectTransform.sizeDelta = new Vector2(_mailElementLayoutParam._awardRect.x, _mailElementLayoutParam._awardRect.y);
        }

        /// <summary>
        /// Clones the prefab for the element type under the given parent and resets local rotation
        /// and scale, so the parent's transform does not distort it. Each call creates a new
        /// object, which is why InitIconAndDesByCenter calls it once per element.
        /// </summary>
        T GetElement<T>(EMailElementType type, Transform rootPanel) where T : UnityEngine.Object
        {
            GameObject go = Instantiate(_mailElements[(int)type], rootPanel);
            if (null == go)
            {
                Destroy(go);
                return null;
            }

            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;

            return go.GetComponent<T>();
        }

        /// <summary>
        /// Maps the mail type to a request. Acknowledgement-style mails are deleted, rank mail is
        /// deleted and also closes the mail window and opens the player profile, and friend-apply,
        /// energy and system mails are received. Any other type sends MOT_None. Nothing is removed
        /// locally here, because isDeleteDirectly is false.
        /// </summary>
        void OnClickEventBtn()
        {
            Config.EMailOperatorType type = Config.EMailOperatorType.MOT_None;
            if (_mailType == Config.EMailType.MT_FriendAgreed
                || _mailType == Config.EMailType.MT_CouncilPromotionNotice
                || _mailType == Config.EMailType.MT_CouncilDemotionNotice
                || _mailType == Config.EMailType.MT_CouncilTransferNotice
                || _mailType == Config.EMailType.MT_CouncilOutNotice
                || _mailType == Config.EMailType.MT_CouncilInNotice)
            {
                type = Config.EMailOperatorType.MOT_Del;
            }
            else if (_mailType == Config.EMailType.MT_RankSurpassed)
            {
                type = Config.EMailOperatorType.MOT_Del;

                _mailOwner.OnClickCloseBtn();
                Common.MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("UIPlayerProfilePanel");
            }
            else if (_mailType == Config.EMailType.MT_FriendApply || _mailType == Config.EMailType.MT_EnergySend || _mailType == Config.EMailType.MT_System)
            {
                type = Config.EMailOperatorType.MOT_Receive;
            }

            SendEventMessage(type, false);
        }

        /// <summary>
        /// The second button only means "ignore" for friend-apply mail, which is sent as a delete
        /// request without local removal.
        /// </summary>
        void OnClickEvent1Btn()
        {
            if (_mailType == Config.EMailType.MT_FriendApply)
            {
                SendEventMessage(Config.EMailOperatorType.MOT_Del, false);
            }
        }

        /// <summary>
        /// Detaches the row from the layout and destroys it, then cancels both countdown callbacks
        /// so they do not fire on a destroyed row.
        /// </summary>
        public void HandleMailCell(Config.EMailOperatorType type)
        {
            _rectTrans.SetParent(null);
            Destroy(_rectTrans.gameObject);

            CancelAllTimer();
        }

        void OnClickFoldingBtn()
        {
            SetDisplay(!_isFoldingState);
        }

        /// <summary>
        /// Toggles between the two views, resizes the row to the matching stored height, and
        /// mirrors the folding button vertically by the sign of its y scale. It also decides which
        /// event buttons are visible and where they sit.
        /// </summary>
        void SetDisplay(bool isFoldingState)
        {
            _isFoldingState = isFoldingState;

            RectTransform rectTrans = _eventBtn.transform as RectTransform;
            Vector3 foldingBtnScale = _foldingBtn.transform.localScale;
            if (_isFoldingState)
            {
                _previewPanelRoot.gameObject.SetActive(false);
                _detailedPanelRoot.gameObject.SetActive(true);
                _rectTrans.sizeDelta = new Vector2(_cellWidth, _cellHeightInDetailed);
                // A negative y scale flips the arrow while keeping its magnitude, so repeated
                // toggles do not shrink or invert it again.
                _foldingBtn.transform.localScale = new Vector3(foldingBtnScale.x, -System.Math.Abs(foldingBtnScale.y));

                // In the expanded view, only types flagged for it (system mail) show the main
                // button, placed at the first preview x and the detailed y. The second button and
                // the time label are hidden.
                _eventBtn.gameObject.SetActive(_isShowEventBtnInDetailed && null != _eventBtnText);
                _eventBtn1.gameObject.SetActive(false);
                if (_eventBtn.gameObject.activeSelf && null != rectTrans)
                {
                    rectTrans.anchoredPosition = new Vector2(_mailElementLayoutParam._eventButtonPositonXInPreview1, _mailElementLayoutParam._eventButtonPositonYInDetailed);
                }

                _time.gameObject.SetActive(false);
            }
            else
            {
                _previewPanelRoot.gameObject.SetActive(true);
                _detailedPanelRoot.gameObject.SetActive(false);
                _rectTrans.sizeDelta = new Vector2(_cellWidth, _cellHeightInPreview);
                _foldingBtn.transform.localScale = new Vector3(foldingBtnScale.x, System.Math.Abs(foldingBtnScale.y));

                // The second button is shown only when flagged and all of its parts exist.
                // Otherwise it is hidden, which the main button's placement below relies on.
                if (_isShowEventBtn1InPreview && null != _eventBtn1 && null != _eventBtnText1)
                {
                    RectTransform rectTrans1 = _eventBtn1.transform as RectTransform;
                    if (null != rectTrans1)
                    {
                        _eventBtn1.gameObject.SetActive(true);
                        rectTrans1.anchoredPosition = new Vector2(_mailElementLayoutParam._eventButtonPositonXInPreview1, _mailElementLayoutParam._eventButtonPositonYInPreview);
                    }
                    else
                    {
                        _eventBtn1.gameObject.SetActive(false);
                    }
                }
                else
                {
                    _eventBtn1.gameObject.SetActive(false);
                }

                if (_isShowEventBtnInPreview && null != _eventBtn && null != _eventBtnText && null != rectTrans)
                {
                    _eventBtn.gameObject.SetActive(true);
                    // With two buttons, the main one moves to the second x slot so the pair does
                    // not overlap. A lone main button takes the first slot.
                    if (_eventBtn1.gameObject.activeSelf)
                    {
                         rectTrans.anchoredPosition = new Vector2(_mailElementLayoutParam._eventButtonPositonXInPreview2, _mailElementLayoutParam._eventButtonPositonYInPreview);
                    }else
                    {
                        rectTrans.anchoredPosition = new Vector2(_mailElementLayoutParam._eventButtonPositonXInPreview1, _mailElementLayoutParam._eventButtonPositonYInPreview);
                    }
                }
                else
                {
                    _eventBtn.gameObject.SetActive(false);
                }

                _time.gameObject.SetActive(_isHaveTime);
            }
        }

        /// <summary>
        /// Formats the remaining time as hours, minutes and seconds, and deletes the mail once no
        /// whole second remains. For example, 3,725,000 ms gives h 1, min 62 reduced to 2, and s
        /// 3725 reduced to 5, shown as "1h 2m 5s left".
        /// </summary>
        void OnTimerPerSceond(float deltaTime)
        {
            int h = (int)(_leftTime / 3600000L);
            int min = (int)(_leftTime / 60000L);
            int s = (int)(_leftTime / 1000);

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            if (h > 0)
            {
                strBuilder.Append(h.ToString() + "h");
            }
            if (min > 0)
            {
                if (h > 0)
                {
                    min %= 60;
                }
                strBuilder.Append(" " + min.ToString() + "m");
            }
            // The zero check uses the total seconds before the modulo, so the mail expires only
            // when under 1000 ms remain, not at every whole minute.
            if (s > 0)
            {
                s %= 60;
                strBuilder.Append(" " + s.ToString() + "s");
            }
            else
            {
                // Teardown comes first. Unity destroys the object only after the current frame's
                // updates, so MailId and the owner reference are still readable by the following
                // SendEventMessage.
                HandleMailCell(Config.EMailOperatorType.MOT_Del);
                SendEventMessage(Config.EMailOperatorType.MOT_Del, true);
                return;
            }

            strBuilder.Append(" left");

            _time.text = strBuilder.ToString();

            _leftTime -= 1000;
        }

        /// <summary>
        /// Shows days, hours and minutes from the same millisecond total. For example, 90,061,000
        /// ms gives d 1, h 25 mod 24 = 1, and min 1501 mod 60 = 1, shown as "1d 1h 1m left".
        /// </summary>
        void OnTimerPerMinute(float deltaTime)
        {
            int d = (int)(_leftTime / 3600000L / 24);
            int h = (int)(_leftTime / 3600000L);
            h %= 24;
            int min = (int)(_leftTime / 60000L % 60);

            _time.text = d.ToString() + "d " + h.ToString() + "h " + min.ToString() + "m left";

            // On the tick showing exactly 1d 0h 0m, this callback is cancelled and per-second
            // ticks start after a one-second delay. Only 1000 ms are subtracted here, to match the
            // shorter interval that follows.
            if (1 == d && 0 == h && 0 == min)
            {
                _leftTime -= 1000;

                vp_Timer.Cancel(OnTimerPerMinute);
                vp_Timer.In(1, OnTimerPerSceond, -1, 1.0f);
            }
            else
            {
                _leftTime -= 60000;
            }
        }

        /// <summary>
        /// Every call sends an operator request for this single mail id. A direct delete first
        /// removes the row from the owning UIMail and also sends the delete-directly message, with
        /// the same request object, ahead of the operator request.
        /// </summary>
        void SendEventMessage(Config.EMailOperatorType type, bool isDeleteDirectly)
        {
            Config.PBMailOperatorRequest req = new Config.PBMailOperatorRequest
            {
                type = type,
                mail_ID = new List<string>(1) { MailId }
            };

            if (isDeleteDirectly)
            {
                if (null != _mailOwner)
                {
                    _mailOwner.RemoveMailCell(MailId);
                }

                Common.MonoBehaviourSingleton<GameMessageManager>.instance.SendMessage(Config.EMessageId.MSG_MailDeleteDirectly_Request, req);
            }

            Common.MonoBehaviourSingleton<GameMessageManager>.instance.SendMessage(Config.EMessageId.MSG_MailOperator_Request, req);
        }

        /// <summary>
        /// Both callbacks are cancelled because either one may be running, depending on how much
        /// time remained or whether the switch already happened.
        /// </summary>
        void CancelAllTimer()
        {
            vp_Timer.Cancel(OnTimerPerSceond);
            vp_Timer.Cancel(OnTimerPerMinute);
        }

        /// <summary>
        /// Looks up the shared mail_config and linearly scans its icon list for the first entry
        /// whose string id matches. It returns null when the config, the list or a match is
        /// missing, and callers skip the icon in that case.
        /// </summary>
        Config.PBMailIcon GetMailIconDataById(string id)
        {
            Config.PBMailConfig config = Common.MonoBehaviourSingleton<GameConfigManager>.GetInstance().GetXmlByName<Config.PBMailConfig>("mail_config");
            if (null != config && config.mailIcons != null && config.mailIcons.Count > 0)
            {
                foreach (var icon in config.mailIcons)
                {
                    if (null != icon && icon.id == id)
                    {
                        return icon;
                    }
                }
            }

            return null;
        }

        void Destroy()
        {
            CancelAllTimer();
        }

        /// <summary>
        /// Unity calls this when the row is destroyed by any route, so pending timer callbacks
        /// never reach a destroyed component.
        /// </summary>
        void OnDestroy()
        {
            CancelAllTimer();
        }
    }
}
