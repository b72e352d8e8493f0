/*
 * Shows a stack of intro background pages that the player advances by tapping. Each completed tap
 * slides and rotates the current page away with a DOTween sequence, and a tap on the last page
 * closes the screen through a cloud transition. OnInit caches the page transforms once, and OnShow
 * resets them and starts a looping fade on the tip text. OnUpdate reads raw touches every frame,
 * while _isTurnThePage and _curBgIndex block input during a turn and after the last page. Closing
 * runs as a coroutine that opens and closes the "LoadingCloud" UI before closing this one.
 */
using SelbeRix.Common;
using SelbeRix.HGUI;
using SelbeRix.BI;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LuaFramework;
using DG.Tweening;

namespace SelbeRix.UI
{
	/// <summary>
	/// 加载界面地图解锁
	/// </summary>
	public class UILoadingIntro : UIBase
	{
		/// <summary>
		/// Number of pages looked up as Panel/Bg{i}_RawImage; a negative value is clamped to 0 in
		/// OnInit.
		/// </summary>
		[SerializeField]
		private int _bgCount = 4;
		[SerializeField]
		private int _minDistance = 2;
		/// <summary>
		/// Seconds for both the move and the rotation of one page turn, which run side by side.
		/// </summary>
		[SerializeField]
		private float _duration = 1f;
		/// <summary>
		/// Local position a turned page moves to.
		/// </summary>
		[SerializeField]
		private Vector3 _moveTo;
		/// <summary>
		/// Euler angles a turned page rotates to.
		/// </summary>
		[SerializeField]
		private Vector3 _rotateTo;
		private Transform _bgTrans;
		private Transform[] _bgTransArray;
		private Transform _tipsTrans;
		private Text _tipsText;
		
		/// <summary>
		/// False while a page-turn sequence runs or once closing has started; OnUpdate ignores all
		/// touches then.
		/// </summary>
		private bool _isTurnThePage = true;
		/// <summary>
		/// Index of the page on top, which also equals the number of pages already turned away.
		/// </summary>
		private int _curBgIndex = 0;
		private bool _isPressed = false;// 判断是否已经点击过
		private Vector3 _startPos;
		private Vector3 _curPos;
		private Vector3 _diffPos;
		/// <summary>
		/// Finger that began the current press, or -1 when none is tracked; only that finger's
		/// release counts as a tap.
		/// </summary>
		private int _fingerId = -1;
		//	Touch
		private int _touchCount = 0;
		private Touch _touch;

		public override void OnInit()
		{
			_bgTrans = transform.Find ("Bg_RawImage");
			// Keeps the array size below valid, since a negative length would throw.
			_bgCount = _bgCount < 0 ? 0 : _bgCount;
			_bgTransArray = new Transform[_bgCount];
			Transform bgTransTemp = null;
			// A missing child leaves its slot null.
			for (int i = 0; i < _bgCount; i++) {
				bgTransTemp = transform.Find ("Panel/Bg" + i + "_RawImage");
				if (bgTransTemp != null) {
					_bgTransArray [i] = bgTransTemp;
				}
			}
			_tipsTrans = transform.Find ("Tips_Text");
		}

		public override void OnShow (params object[] param)
		{
			// Resets all input state so the screen starts from the first page each time it is
			// shown.
			_isTurnThePage = true;
			_curBgIndex = 0;
			_isPressed = false;
			RectTransform bgRT = null;
			// Puts every page back at its rest pose, undoing earlier turns.
			for (int i = 0; i < _bgCount; i++) {
				bgRT = _bgTransArray [i] as RectTransform;
				bgRT.anchoredPosition = Vector3.zero;
				bgRT.rotation = Quaternion.identity;
			}
			if (_tipsTrans != null) {
				_tipsText = _tipsTrans.GetComponent<Text> ();
				if (_tipsText != null) {
					// Fades the tip text to alpha 0.39 and back every 1.2 s without end, until
					// SetVisible calls DOKill on it.
					_tipsText.DOColor (new Color (1f, 1f, 1f, 0.39f), 1.2f).SetLoops (-1, LoopType.Yoyo).Play ().SetEase (Ease.OutSine);
				}
			}
		}

		public override IEnumerator PlayOpenAnim ()
		{
			yield return null;
		}

		public override IEnumerator	PlayCloseAnim ()
		{
			yield return null ;
		}

		public override void OnShowAnimFinished ()
		{
		}

		public override void OnUpdate (float deltaTime)
		{
			if (!_isTurnThePage) {
				return;
			}
			if (_curBgIndex >= _bgCount) {
				return;
			}
			_touchCount = Input.touchCount;
			// Only one press is tracked. When nothing is pressed, the first touch found is taken
			// and the loop stops. While pressed, only an Ended or Canceled phase of that same
			// finger counts as a tap.
			for (int i = 0; i < _touchCount; i++) {
				_touch = Input.GetTouch (i);

				if (_isPressed) {
					if (_touch.fingerId == _fingerId) {
						if (_touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled) {
							_fingerId = -1;
							_isPressed = false;
			                // Logs the 1-based number of the tapped page, so index 0 is logged as
			                // 1.
			                MonoBehaviourSingleton<BIManager>.instance.LogIntroStory (_curBgIndex+1);
							// With 4 pages, a tap on index 3 closes the screen instead of turning
							// a page.
							if (_curBgIndex == (_bgCount - 1)) {
								CloseUI ();
								return;
							}
							PlayThePageTurningAnimation ();
						}
					}
				} else {
					_fingerId = _touch.fingerId;
					_startPos = _touch.position;
					_isPressed = true;
					break;
				}
			}
			// With no touches on screen, any unfinished press is dropped so a lost release cannot
			// block the next tap.
			if (_touchCount <= 0) {
				_fingerId = -1;
				if (_isPressed) {
					_isPressed = false;		
				}
			}
		}
		/// <summary>
		/// 播放翻页动画
		/// </summary>
		private void PlayThePageTurningAnimation ()
		{
			// Only pages before the last are turned; the last one stays for the closing tap.
			if ((_curBgIndex > -1) && (_curBgIndex < _bgCount - 1)) {
				Transform bgTrans = _bgTransArray [_curBgIndex];
				if (bgTrans != null) {
					// Blocks taps until onComplete sets this back to true.
					_isTurnThePage = false;
					Sequence seq = DOTween.Sequence ();
					Tweener tweener = null;
					tweener = bgTrans.DOLocalMove (_moveTo, _duration);
					seq.Append (tweener);
					tweener = bgTrans.DORotate (_rotateTo, _duration, RotateMode.Fast);	
					// Inserting at time 0 makes the rotation run together with the move instead of
					// after it.
					seq.Insert (0f, tweener);
					seq.onComplete = delegate() {
						_isTurnThePage = true;	
					};
				}
				// Advances even for a null slot, in which case no tween runs and input stays
				// enabled.
				_curBgIndex++;
			}
		}

		private void CloseUI ()
		{
			// Stops taps from reaching CloseUI again while the close coroutine runs.
			_isTurnThePage = false;
			StartCoroutine ("DoCloseUI");
		}

		private IEnumerator DoCloseUI() {
			// Waits for the cloud UI to finish opening, so the pages are hidden behind it.
			yield return MonoBehaviourSingleton<UIManager>.instance.OpenUI ("LoadingCloud");
			SetVisible (false);
			yield return MonoBehaviourSingleton<UIManager>.instance.CloseUI("LoadingCloud");
			MonoBehaviourSingleton<UIManager>.instance.CloseUI ("UILoadingIntro");
			BehaviorDesigner.Runtime.Tasks.ShowIntroUI.StopAction ();
			StopCoroutine("DoCloseUI");
		}

		private void SetVisible (bool isVisible)
		{
			if (_bgTrans != null) {
				_bgTrans.gameObject.SetActive (false);
			}
			for (int i = 0; i < _bgCount; i++) {
				_bgTransArray [i].gameObject.SetActive (false);
			}
			if (_tipsTrans != null) {
				_tipsTrans.gameObject.SetActive (false);
			}
			if (_tipsText != null) {
				_tipsText.DOKill ();
			}
		}

		/// <summary>
		/// Stops any page tween still running when the screen closes.
		/// </summary>
		public override void OnClose ()
		{
			for (int i = 0; i < _bgCount; i++) {
				_bgTransArray [i].DOKill ();
			}
		}
	}


}
