/*
 * An offer panel for a job or a residence, stepped through as envelope, content, stamp and thanks.
 * OnShow takes character data and an offer type, and SetContent fills the sprites and texts from
 * them. The open-envelope button fades the content in. The stamp button fades in the stamp, plays
 * a sound and enables the close-envelope button, which fades the content out and plays the thanks
 * animation. The client event OFFERPANEL_FINISH plays the envelope animation and
 * SHOW_WAITTING_WIDGET supplies the background texture. OnClose hands the character data to
 * CharacterLogic and pushes task events.
 */
using System;
using DG.Tweening;
using LuaFramework;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix
{
    public class UIOffer : UIBase
    {
        public enum EOfferType
        {
            ForJob,
            ForResidence,
        }

        #region Public Fields
        // Background
        public RawImage _bg;
        public Button _closePanel;
        public Button _skip;

        // Envelope
        public Button _openEnvelope;
        public Button _closeEnvelope;
        public Image _envelopeImage;
        public GameObject _envelope;

        // Content
        public Image _contentImage;
        public CanvasGroup _content;
        public GameObject _thanks;
        public Text _name;
        public Text _tips;
        public Text _title;
        public Text _intro;
        public Text _sign;
        public Image _jobHead;
        public Image _residentHead;

        public Text _nameBoxName;
        public Text _thanksDialogue;

        // Stamp
        public CanvasGroup _stamp;
        public Text _date;
        public Button _startStamp;
        public Image _profile;
        public Text _tap;

        public Sprite _jobEnvelope;
        public Sprite _residenceEnvelope;
        public Sprite _jobContent;
        public Sprite _residenceContent;

        #endregion

        #region Private Fields

        private TaskLogic.CharDataNodeBase _currentCharData;

        private EOfferType _currentType;

        private Animation _animation;

        #endregion


        #region UIBase function

        public override void OnInit()
        {
            _openEnvelope.onClick.AddListener(OpenEnvelope);
            _closeEnvelope.onClick.AddListener(CloseEnvelope);
            _startStamp.onClick.AddListener(StartStamp);
            _closePanel.onClick.AddListener(ClosePanel);
            _skip.onClick.AddListener(ClosePanel);

            _animation   = GetComponent<Animation>();

            // Overload resolution binds the OpenEnvelope(ClientEvent) overload here, which is
            // separate from the parameterless one on the button.
            ClientEventManager.GetInstance().RegisterEvent(EUIEvent.OFFERPANEL_FINISH, OpenEnvelope);
            ClientEventManager.GetInstance().RegisterEvent(EUIEvent.SHOW_WAITTING_WIDGET, SetTexture);
        }

        public override void OnClose()
        {
            // The character data is added once and then cleared, so a later close without new data
            // adds nothing and skips event 6002. E_Task_FinishOffer is pushed on every close.
            if (_currentCharData != null)
            {
                LogicSingleton<PlayerLogic>.GetInstance().CharacterLogic.AddCharacterData(_currentCharData);
                _currentCharData = null;
                ClientEventManager.GetInstance().PushEvent(6002);
            }
            ClientEventManager.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Task_FinishOffer);
        }

        public override System.Collections.IEnumerator PlayOpenAnim()
        {
            yield return YieldPlayAnimation(_animation, "Offer_Open");
        }

        public override System.Collections.IEnumerator PlayCloseAnim()
        {
            yield return YieldPlayAnimation(_animation, "Offer_Close");
        }

        public override void OnShow(params object[] param)
        {

            // Any parameters must include both: a lone element throws IndexOutOfRangeException at
            // param[1], and a non-EOfferType second element throws on the cast.
            if (param.Length > 0)
            {
                _currentCharData = param[0] as TaskLogic.CharDataNodeBase;
                _currentType = (EOfferType)param[1];
            }

            // When data of the wrong type becomes null through as, or the panel is shown with no
            // parameters after a close cleared it, content is left unchanged.
            if (_currentCharData != null)
            {
                SetContent();
            }
        }

        public override void OnShowAnimFinished()
        {

        }

        #endregion


        #region Private

        private void SetContent()
        {
            switch (_currentType)
            {
                case EOfferType.ForJob:

                    _tips.text                = "Job";
                    _envelopeImage.sprite     = _jobEnvelope;
                    _contentImage.sprite      = _jobContent;
                    // The job offer puts m_ResidentHead into the job head image and hides the
                    // resident head. The residence case shows that head instead.
                    _jobHead.sprite           = _currentCharData.m_ResidentHead;
                    _residentHead.gameObject.SetActive(false);

                    break;
                case EOfferType.ForResidence:

                    _tips.text                = "Residence";
                    _envelopeImage.sprite     = _residenceEnvelope;
                    _contentImage.sprite      = _residenceContent;
                    _residentHead.sprite      = _currentCharData.m_ResidentHead;
                    _residentHead.gameObject.SetActive(true);

                    break;
                default:
                    break;
            }

            _name.text                   = _currentCharData.m_CharName;
            _title.text                  = _currentCharData.m_Title;
            _intro.text                  = _currentCharData.m_Introduce;
            _sign.text                   = _currentCharData.m_PermitName;
            // The date uses local time. In a .NET custom format, "/" is replaced by the current
            // culture's date separator.
            _date.text                   = DateTime.Now.ToString("yyyy/MM/dd");
            _profile.sprite              = _currentCharData.m_CharacterProfile;
            // The profile image is resized to the new sprite's pixel size.
            _profile.SetNativeSize();
            _nameBoxName.text            = _currentCharData.m_CharName;
            _thanksDialogue.text         = _currentCharData.m_GratefulDialogue;
        }

        private void OpenEnvelope()
        {
            // The button is disabled so the envelope opens once. The content is activated before
            // its 0.2 second fade to full alpha so the fade is visible.
            _openEnvelope.interactable = false;
            _content.gameObject.SetActive(true);
            _content.DOFade(1, 0.2f);
        }

        private void StartStamp()
        {
            _startStamp.interactable = false;
            // The close-envelope button becomes usable here, after stamping.
            _closeEnvelope.interactable = true;
            // The stamp sound plays when the stamp's fade-in finishes.
            _stamp.DOFade(1, 0.2f).OnComplete(()=>
            {
                Util.PlayEffSound("construction_permit_stamp");
            });
            _startStamp.image.DOFade(0, 0.2f);
            _tap.DOFade(1, 0.2f);
        }

        private void CloseEnvelope()
        {
            _content.DOFade(0, 0.2f);
            // The content fade-out and the thanks animation run together.
            PlayAnimation(_animation, "Offer_OpenThanks");
        }

        private void ClosePanel()
        {
            UIManager.instance.CloseUI("p_offerPanel");
        }

        private void Skip()
        {
            ClosePanel();
        }

        private void SetTexture(ClientEvent evt)
        {
            Texture texture = evt.GetParameter<Texture>(0);
            if (texture != null)
            {
                // The tint is set to white so the texture shows untinted. A null texture leaves
                // the background as it was.
                _bg.color = Color.white;
                _bg.texture = texture;
            }
        }

        private void OpenEnvelope(ClientEvent evt)
        {
            PlayAnimation(_animation, "Offer_OpenEnvelope");
        }

        #endregion
    }
}
