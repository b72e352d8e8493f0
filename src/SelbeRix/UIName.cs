/*
 * Shows a naming dialog for either the player's name or a road's name, chosen by the first OnShow
 * parameter. OnInit wires the input's focus callbacks, per-keystroke validation and the confirm
 * button. For roads, OnShow reads the road config and scales the panel in at once; for the player,
 * the panel and background texture wait for client events. Each edit re-checks the text against an
 * illegal-word filter to enable confirm. Confirming stores the name, shrinks the panel and then
 * closes the UI, and OnClose unregisters the events and pushes a name-complete event.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SelbeRix.UI;
using UnityEngine.Events;
using SelbeRix.BI;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;

namespace SelbeRix
{
    public class UIName : UIBase
    {
        /// <summary>
        /// Selects the prompt text in OnShow and the branch ConfirmName takes.
        /// </summary>
        public enum ENameType
        {
            PlayerName,
            RoadName,
        }
        public RawImage _bg;
        public Text _confirmText;
        public Text _tips;
        public Text _illegalTips;
        public Transform _namePanel;
        public InputListener _input;
        public Button _confirm;
        public Outline _outline;
        public Color _greenLine;
        /// <summary>
        /// Road id passed to AddNewRoadData when a road name is accepted.
        /// </summary>
        public int currentId;
        /// <summary>
        /// Set from the first OnShow parameter and read by ConfirmName.
        /// </summary>
        ENameType _currentType;
        void Start()
        {
        }

        public void ConfirmRoadName()
        {
            string roadName = _input.text;
            MonoBehaviourSingleton<UIManager>.instance.CloseUI("p_namePanel");
        }

        /// <summary>
        /// Does the same road setup as OnShow's RoadName branch, without opening the panel.
        /// </summary>
        public void GetCurrentId(Config.PBRoadConfig config)
        {
            currentId = config.roadId;
            _input.text = config.defaultName;
        }

        public override void OnInit()
        {
            _input.RegisterSelectCallback(CallbackOnSelect, CallbackOnDeselect);
            _input.onValueChanged.AddListener(CallbackOnChange);
            _confirm.onClick.AddListener(ConfirmName);
        }

        void ConfirmName()
        {
            string playerName = _input.text;
            switch (_currentType)
            {
                case ENameType.PlayerName:
                    MonoBehaviourSingleton<BIManager>.instance.LogNamePlayer();
                    LogicSingleton<PlayerLogic>.GetInstance().PlayerData.player_name = playerName;
                    break;
                case ENameType.RoadName:
                    // A road name is saved and E_Road_Complete pushed only when it is non-empty
                    // and MapLogic accepts it; a rejected name is dropped silently.
                    if (!string.IsNullOrEmpty(playerName) && LogicSingleton<PlayerLogic>.GetInstance().MapLogic.JudgeAvailableName(playerName))
                    {
                        LogicSingleton<PlayerLogic>.GetInstance().MapLogic.AddNewRoadData(currentId, playerName);
                        MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Road_Complete, false, 0f, null);
                    }
                    break;
            }
            // Runs for both types, so the panel closes even when a road name was rejected.
            CloseNamePanel();
        }

        public override void OnShow(params object[] param)
        {
            // The first parameter must be an ENameType. For RoadName the second must be a
            // PBRoadConfig, otherwise the cast yields null and reading roadId throws.
            _currentType = (ENameType)param[0];
            switch (_currentType)
            {
                case ENameType.PlayerName:
                    _tips.text = "What's your name?";
                    // The player-name panel is not opened here; it scales in when
                    // E_Name_PlayerNameComplete arrives.
                    MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent((int)NetManagertoLua.GameEventID.E_Name_PlayerNameComplete, OpenNamePanel);
                    MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent((int)NetManagertoLua.GameEventID.E_Name_FacebookTextureComplete, SetTexture);
                    break;
                case ENameType.RoadName:
                    _tips.text = "Name the Road";
                    Config.PBRoadConfig roadConfig = param[1] as Config.PBRoadConfig;
                    currentId = roadConfig.roadId;
                    _input.text = roadConfig.defaultName;
                    OpenNamePanel();
                    break;
            }
        }

        void OpenNamePanel(ClientEvent evt = null)
        {
            _namePanel.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        }

        void CloseNamePanel()
        {
            // The UI is closed only after the 0.3 second shrink finishes, so the panel visibly
            // collapses first.
            _namePanel.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() => 
                MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("p_namePanel")
            );
        }

        void SetTexture(ClientEvent evt)
        {
            Texture texture = evt.GetParameter<Texture>(0);
            // A null texture leaves the background as it is, transparent after OnClose.
            if (texture != null)
            {
                _bg.color = Color.white;
                _bg.texture = texture;
            }
        }

        void CallbackOnChange(string content)
        {
            // Empty text always disables confirm and greys the outline.
            if (string.IsNullOrEmpty(content))
            {
                _confirm.interactable = false;
                _outline.effectColor = Color.gray;
            }
            else
            {
                bool isAvailable = JudgeIllegalCharacter(content);
                _confirm.interactable = isAvailable;
                _illegalTips.gameObject.SetActive(!isAvailable);
                _confirmText.color = Color.white;
                _outline.effectColor = isAvailable ? _greenLine : Color.gray;
            }
        }

        /// <summary>
        /// Returns false if any substring is an illegal word. For example, "abc" checks a, ab, abc,
        /// b, bc, c: six lookups, n(n+1)/2 in general.
        /// </summary>
        bool JudgeIllegalCharacter(string content)
        {
            char[] constants = content.ToCharArray();
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            for (int i = 0; i < constants.Length; i++)
            {
                for (int j = i; j < constants.Length; j++)
                {
                    stringBuilder.Append(constants[j]);
                    if (LogicSingleton<IllegalCharFilter>.GetInstance().IsIllegalWord(stringBuilder.ToString()))
                    {
                        return false;
                    }
                }
                // Starts a fresh builder so the next substrings begin at index i + 1.
                stringBuilder = new System.Text.StringBuilder();
            }
            return true;
        }

        void CallbackOnSelect()
        {
            // Slides the panel up 300 local units while the input is focused; deselecting moves it
            // back to 0.
            _namePanel.DOLocalMoveY(300, 0.3f);
        }

        void CallbackOnDeselect()
        {
            _namePanel.DOLocalMoveY(0, 0.3f);
        }

        public override void OnShowAnimFinished()
        {

        }

        public override void OnClose()
        {
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().UnRegisterEvent((int)NetManagertoLua.GameEventID.E_Name_PlayerNameComplete, OpenNamePanel, true);
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().UnRegisterEvent((int)NetManagertoLua.GameEventID.E_Name_FacebookTextureComplete, SetTexture, true);
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Name_Complete, true, 0f, new object[0]);
            // Resets the background so the next showing stays transparent until SetTexture sets it
            // white.
            _bg.color = Color.clear;
        }
    }
}
