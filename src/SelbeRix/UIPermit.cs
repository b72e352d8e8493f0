/*
 * Runs a two-stage permit screen: a signing panel where the player draws a signature, then a
 * permit sheet that shows the area, the issue date and a stamp. Opening requests arrive through
 * OnShow parameters or through client event 7001, which OnInit routes to HandleOpen. Type 0 loads
 * the permit and plays the reel animation, and the openSign button then fills in the signing
 * panel. Any other type shows a stored permit at once. ConfirmSign stores the date and replays the
 * drawn path onto the permit sheet. The shared openType field then decides how ClosePanel tears
 * the screen down.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LuaFramework;
using SelbeRix.Common.ClientEvents;
using SelbeRix.BI;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix
{
    public class UIPermit : UIBase
    {
        /// <summary>
        /// FromSign means the permit sheet follows a signature drawn in this panel, and FromTask
        /// means a stored signature is shown instead; InitPermit and ClosePanel both branch on it.
        /// </summary>
        public enum PermitOpenType
        {
            FromSign,
            FromTask
        }

        public Button closeBtn;
        public Button openSign;

        public Image bg;

        public GameObject signPanel;
        public GameObject permitPanel;

        public SignatureTool sign;
        public SignatureTool permitSignature;

        public Image signPlanning;
        public Image signBuilding;
        public Text signTitle;

        public ScrollRect scroll;
        public Transform pencil;

        public Button confirmSign;
        public Button resetSign;

        public Image confirm;
        public Image reset;

        public Image permitPlanning;
        public Image permitBuilding;

        public Text permitTitle;
        public Text permitIntro;
        public Text permitDate;
        public Text permitTopDate;

        public Image stamp;
        public Text stampDate;
        public Image stampMask;

        public Color StampColor;

        /// <summary>
        /// Cached config row: the open methods reload it only when the id changes, and InitSign,
        /// InitPermit, ConfirmSign and ClosePanelFromSign all read it, so one of the open methods
        /// must run first.
        /// </summary>
        private PBPermit permit;
        /// <summary>
        /// Written only by InitPermit; until then it holds the enum default FromSign, which is what
        /// ClosePanel would branch on.
        /// </summary>
        private PermitOpenType openType;
        public Transform closePos;

        /// <summary>
        /// Captured once in OnInit and restored by InitSign, so every signing session starts from
        /// the scroll offset the content had at init.
        /// </summary>
        private Vector3 contentPos;

        private Animation _animation;

        /// <summary>
        /// Comes from the optional third OnShow parameter; a FromTask close calls ChangePaper(true)
        /// on it and clears it.
        /// </summary>
        private PermitSeatElement _currentSeat;

        protected void Awake()
        {

        }
		
		/// <summary>
		/// Event parameter 0 is the open type and 1 is the permit id, routed exactly like OnShow,
		/// but this path never sets _currentSeat.
		/// </summary>
		private void HandleOpen(ClientEvent evt)
		{
			int type = evt.GetParameter<int>(0);
		    int id = evt.GetParameter<int>(1);
		    if (type == 0)
		    {
		        OpenSignPanel(id);
		    }
		    else
		    {
		        OpenPermitPanel(id, PermitOpenType.FromTask);
		    }
		}

        private void InitSign()
        {
            Util.PlayEffSound("construction_permit_open");
            signPanel.transform.localPosition = Vector3.zero;
            scroll.content.localPosition = contentPos;
            CameraController.GetInstance().LockCamera(true);
            var urlFirst = string.Format("arts/ui/permit/bg/{0}.png", permit.firstTex);
            // Both loads are asynchronous and ignore the result code, so each image keeps its
            // previous sprite until the callback runs; for example, a firstTex value of "a" loads
            // "arts/ui/permit/bg/a.png".
            ResourceManagerEx.GetInstance().LoadAsync<Sprite>(urlFirst, (sprite, code) =>
            {
                signPlanning.sprite = sprite;
            });
            var urlSecond = string.Format("arts/ui/permit/bg/{0}.png", permit.secondTex);
            ResourceManagerEx.GetInstance().LoadAsync<Sprite>(urlSecond, (sprite, code) =>
            {
                signBuilding.sprite = sprite;
            });
            signTitle.text = permit.areaName;
            signPanel.SetActive(true);
            // The open animation starts first, and then ResetSign clears earlier strokes and
            // disables confirm and reset until the first callback from sign fires.
            ShowSign();
            ResetSign();
            bg.gameObject.SetActive(true);
        }

        private void ShowSign()
        {
            PlayAnimation(_animation, "Permit_OpenSign");
        }

        private void InitPermit(PermitOpenType type)
        {
            openType = type;
            var urlFirst = string.Format("arts/ui/permit/bg/{0}.png", permit.firstTex);
            ResourceManagerEx.GetInstance().LoadAsync<Sprite>(urlFirst, (sprite, code) =>
            {
                permitPlanning.sprite = sprite;
            });
            var urlSecond = string.Format("arts/ui/permit/bg/{0}.png", permit.secondTex);
            ResourceManagerEx.GetInstance().LoadAsync<Sprite>(urlSecond, (sprite, code) =>
            {
                permitBuilding.sprite = sprite;
            });
            permitTitle.text = permit.areaName;
            permitIntro.text = permit.intro;
            // Reads the date that ConfirmSign stored as yyyy/MM/dd; the top label swaps the
            // slashes for dots, giving yyyy.MM.dd.
            permitDate.text = LogicSingleton<PlayerLogic>
                .GetInstance().MapLogic.GetPermitData(permit.id).date;
            permitTopDate.text = LogicSingleton<PlayerLogic>
                .GetInstance().MapLogic.GetPermitData(permit.id).date.Replace('/', '.');
            bg.gameObject.SetActive(true);
            // FromTask loads the saved signature texture and stamps instantly; FromSign replays
            // the freshly drawn sign.UVPath and stamps only when the replay finishes.
            switch (openType)
            {
                case PermitOpenType.FromTask:
                    SetPermitSign();
                    break;
                case PermitOpenType.FromSign:
                    SetPermitSign(sign.UVPath);
                    break;
            }
        }

        /// <summary>
        /// Scale and position are restored because CloseAnim shrinks the panel to zero and moves it
        /// to closePos; without this, a reopened sheet would stay invisible.
        /// </summary>
        private void SetPermitSign( List<Vector2> path = null)
        {
            permitPanel.transform.localScale = Vector3.one;
            permitPanel.transform.localPosition = Vector3.zero;
            closeBtn.gameObject.SetActive(true);
            permitPanel.SetActive(true);
            permitSignature.ResetImmediately();
            // Only the alpha is zeroed, keeping each graphic's RGB, so Stamp can fade all three
            // back in to full opacity.
            stamp.color = new Color(stamp.color.r, stamp.color.g, stamp.color.b, 0f);
            stampDate.color = new Color(stampDate.color.r, stampDate.color.g, stampDate.color.b, 0f);
            stampMask.color = new Color(stampMask.color.r, stampMask.color.g, stampMask.color.b, 0f);
            if (path == null)
            {
                Stamp(true);
                permitSignature.LoadSelfTexture(permit.id);
            }
            else
            {
                permitSignature.SimulateSign(path, () =>
                {
                    Stamp(false);
                });
            }
        }

        /// <summary>
        /// The immediate branch uses zero-length DOFade tweens; the animated branch plays the stamp
        /// sound and fades over 0.2 seconds.
        /// </summary>
        private void Stamp(bool immediate)
        {
            if (immediate)
            {
                stamp.DOFade(1f, 0f);
                stampDate.DOFade(1f, 0f);
                stampMask.DOFade(1f, 0f);
            }
            else
            {
                Util.PlayEffSound("construction_permit_stamp");
                stamp.DOFade(1f, .2f);
                stampDate.DOFade(1f, .2f);
                stampMask.DOFade(1f, .2f);
            }
        }

        private void ShowPermitReel()
        {
            PlayAnimation(_animation, "Permit_Open");
        }

        /// <summary>
        /// Only loads the permit and plays the reel; the signing panel itself is filled later by
        /// InitSign when openSign is clicked.
        /// </summary>
        private void OpenSignPanel(int id)
        {
            if (permit == null || permit.id != id)
            {
                permit = GameConfigManager.instance.GetISheetById<PBPermit>(id);
            }
            Util.PlayEffSound("construction_permit_open");
            ShowPermitReel();
        }

		
        private void OpenPermitPanel(int id, PermitOpenType type)
        {
            if (permit == null || permit.id != id)
            {
                permit = GameConfigManager.instance.GetISheetById<PBPermit>(id);
            }
            InitPermit(type);
        } 

        /// <summary>
        /// The flag both toggles interactivity and picks which sprite names load, so true yields
        /// "task_oken_selected" and "task_return_selected".
        /// </summary>
        private void SetButtonImage(bool state)
        {
            confirmSign.interactable = state;
            resetSign.interactable = state;
            var urlConfirm = string.Format("arts/ui/permit/{0}.png", state ? "task_oken_selected" : "task_oken_normal");
            ResourceManagerEx.instance.LoadAsync<Sprite>(urlConfirm, (sprite, code) =>
            {
                confirm.sprite = sprite;
            });
            var urlReset = string.Format("arts/ui/permit/{0}.png", state ? "task_return_selected" : "task_return_normal");
            ResourceManagerEx.instance.LoadAsync<Sprite>(urlReset, (sprite, code) =>
            {
                reset.sprite = sprite;
            });
        }

        private void ResetSign()
        {
            sign.ResetSignature();
            SetButtonImage(false);
        }

        /// <summary>
        /// DropPencil tweens the pencil to -20 degrees on z over 0.5 seconds, while PickPencil
        /// snaps it upright with no tween.
        /// </summary>
        private void DropPencil()
        {
            pencil.DORotate(new Vector3(0f, 0f, -20), .5f, RotateMode.Fast);
        }

        private void PickPencil()
        {
            pencil.eulerAngles = new Vector3(0f, 0f, 0f);
        }

        /// <summary>
        /// The date must be stored before InitPermit, because InitPermit reads it back through
        /// GetPermitData for both date labels.
        /// </summary>
        private void ConfirmSign()
        {
            BIManager.instance.LogIssuePermit();
            LogicSingleton<PlayerLogic>
                .GetInstance().MapLogic.AddPermitData(permit.id, System.DateTime.Now.ToString("yyyy/MM/dd"));
            PlayAnimation(_animation, "Permit_CloseSign");
            InitPermit(PermitOpenType.FromSign);
        }

        /// <summary>
        /// A FromSign close saves the signature and animates away, while a FromTask close simply
        /// hides the background and sheet and hands the paper back to the seat.
        /// </summary>
        public void ClosePanel()
        {
            Util.PlayEffSound("UI_move_out");
            switch (openType)
            {
                case PermitOpenType.FromSign:
                    ClosePanelFromSign();
                    break;
                case PermitOpenType.FromTask:
                    bg.gameObject.SetActive(false);
                    permitPanel.SetActive(false);
                    if (_currentSeat != null)
                    {
                        _currentSeat.ChangePaper(true);
                        _currentSeat = null;
                    }
                    break;
            }
        }

        private void ClosePanelFromSign()
        {
            // Saves the drawn texture under the permit id, and a later FromTask open displays it
            // through LoadSelfTexture.
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Permit_Finish, false);
            sign.SaveTexture(permit.id);
            StartCoroutine(CloseAnim());
        }

        /// <summary>
        /// Timeline: the scale shrinks and the background fades over 0.5 seconds; after 0.3 seconds
        /// the sheet also moves to closePos over 0.7 seconds and deactivates, so it finishes about
        /// 1.0 second after the start; the stamp alpha is then zeroed instantly.
        /// </summary>
        private IEnumerator CloseAnim()
        {
            closeBtn.gameObject.SetActive(false);
            permitPanel.transform.DOScale(0f, .5f);
            bg.DOColor(Color.clear, .5f).OnComplete(() =>
            {
                bg.gameObject.SetActive(false);
            });
            yield return new WaitForSeconds(0.3f);
            permitPanel.transform.DOMove(closePos.position, 0.7f).OnComplete(() =>
            {
                permitPanel.SetActive(false);
            });
            stamp.DOFade(0f, 0f);
            stampDate.DOFade(0f, 0f);
            stampMask.DOFade(0f, 0f);
        }

        private void MovePencil(Vector2 pos)
        {
            pencil.position = pos;
        }

        public override void OnInit()
        {
            // The first callback freezes scrolling, enables the buttons and straightens the
            // pencil; the second restores scrolling and tilts the pencil; the third moves the
            // pencil to the reported position.
            sign.RegisterCallback(() =>
            {
                scroll.enabled = false;
                SetButtonImage(true);
                PickPencil();
            }, () =>
            {
                scroll.enabled = true;
                DropPencil();
            }, (Vector2 a) =>
            {
                MovePencil(a);
            });
            contentPos = scroll.content.localPosition;
            resetSign.onClick.AddListener(ResetSign);
            confirmSign.onClick.AddListener(ConfirmSign);
            closeBtn.onClick.AddListener(ClosePanel);
            openSign.onClick.AddListener(InitSign);
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent(7001, HandleOpen);
            _animation = GetComponent<Animation>();
        }

        /// <summary>
        /// Layout is [0] int type, [1] int id and an optional [2] PermitSeatElement; any non-empty
        /// call needs at least two entries, and both must be boxed ints, or the casts fail.
        /// </summary>
        public override void OnShow(params object[] param)
        {
            if (param.Length > 0)
            {
                int type = (int) param[0];
                int id = (int) param[1];
                if (type == 0)
                {
                    OpenSignPanel(id);
                }
                else
                {
                    OpenPermitPanel(id, PermitOpenType.FromTask);
                }
                if (param.Length > 2)
                {
                    // Because of the `as` cast, an object of another type stores null, and the
                    // FromTask close then skips the seat.
                    _currentSeat = param[2] as PermitSeatElement;
                }
            }
        }

        public override void OnShowAnimFinished()
        {

        }

        public override void OnClose()
        {

        }
    }
}
