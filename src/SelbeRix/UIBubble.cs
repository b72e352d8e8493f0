/*
 * Drives a speech bubble that is either a dialogue box or a plain image, popping each in and out
 * with 0.1 s scale tweens. The dialogue box has text and a background sprite loaded on demand.
 * Show and close run as coroutines, and each first yields the other's stored enumerator before it
 * touches the images. SetBubblePos maps a screen point into canvas units and clamps the bubble
 * inside the canvas. It then places and flips the arrow relative to the dialogue image. Clicking
 * the dialogue pushes a next-bubble task event.
 */
using System.Collections;

using SelbeRix.Config;
using SelbeRix.Network;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;

using DG.Tweening;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;

using clientlua.Foundation.Utility;
using UnityEngine.EventSystems;
using NetManagertoLua;
using App.GameMode;

namespace SelbeRix
{
	public class UIBubble : UIBase
	{
		public enum BubbleType
		{
			Dialogue,
			Image,
		};

		public Camera guiCam;
		public Transform Panel;
		public Text text_Dialogue;
		public Image image_Dialogue;
		public Transform arrow;
		public Image image_Default;
		public Button btn_Dialogue;
		private Vector3 defaultPos;
		private Vector3 defaultEuler;
		private BubbleType currentType;
		private float screen_Width;
		private float screen_Height;
		private float limitRange = 10f;
		private float limit_x = 40;
		private float limit_y = 40;

		private IEnumerator closeBubbleCoroutine;
		private IEnumerator showBubbleCoroutine;

		public void ShowBubble(BubbleType type, string content, string bg = "1")
		{
			showBubbleCoroutine = BubbleShowCoroutine(type, content, bg);
			StartCoroutine(showBubbleCoroutine);
		}

		IEnumerator BubbleShowCoroutine(BubbleType type, string content, string bg = "1")
		{
			// When no close has been requested, closeBubbleCoroutine is null, and yielding it only
			// waits one frame.
			yield return new WaitForSeconds(0.1f);
			yield return closeBubbleCoroutine;
			switch (type)
			{
				case BubbleType.Dialogue:

					LuaFramework.Util.PlayEffSound("story_talking_bubble");
					currentType = BubbleType.Dialogue;
					image_Dialogue.gameObject.SetActive(true);
					image_Default.gameObject.SetActive(false);
					image_Dialogue.transform.DOKill();
					image_Dialogue.transform.DOScale(1, 0.1f).ChangeStartValue(Vector3.zero);
					// bg is the sprite file name under arts/ui/dialog_small. The sprite is
					// assigned whenever the async load calls back, which can be after the pop-in
					// tween has started.
					string bgpath = string.Format("arts/ui/dialog_small/{0}.png", bg);
					ResourceManagerEx.instance.LoadAsync<Sprite>(bgpath, (sprite, code) =>
					{
						image_Dialogue.sprite = sprite;
					});
					text_Dialogue.text = content.Replace("[name]",SelbeRix.LogicSingleton<PlayerLogic>.GetInstance().PlayerData.player_name);
					break;
				case BubbleType.Image:
					currentType = BubbleType.Image;
					image_Default.gameObject.SetActive(true);
					image_Dialogue.gameObject.SetActive(false);
					image_Default.transform.DOKill();
					image_Default.transform.DOScale(0.5f, 0.1f).ChangeStartValue(Vector3.zero);
					break;
			}
		}

		public void SetBubblePos(Vector2 pos)
		{
			// Positions whichever variant was shown last. Before any ShowBubble call, currentType
			// holds the enum default, Dialogue.
			switch (currentType)
			{
				case BubbleType.Dialogue:
					LimitPos(image_Dialogue.rectTransform, pos);
					break;
				case BubbleType.Image:
					LimitPos(image_Default.rectTransform, pos);
					break;
			}
		}

		public void CloseBubble(System.Action callback = null)
		{
			closeBubbleCoroutine = BubbleCloseCoroutine(callback);
			StartCoroutine(closeBubbleCoroutine);
		}


		IEnumerator BubbleCloseCoroutine(System.Action callback = null)
		{
			yield return showBubbleCoroutine;
			image_Default.transform.DOKill();
			image_Dialogue.transform.DOKill();
			image_Dialogue.transform.DOScale(0, 0.1f);
			image_Default.transform.DOScale(0, 0.1f);
			// Waits a little longer than the 0.1 s shrink tweens, so the callback runs after they
			// finish and before both images are deactivated.
			yield return new WaitForSeconds(0.12f);
			if (callback != null)
				callback();
			image_Default.gameObject.SetActive(false);
			image_Dialogue.gameObject.SetActive(false);
		}

		public void LimitPos(RectTransform trans, Vector2 pos)
		{
			// Screen pixels become canvas units by ratio. On a 1080-pixel-wide screen with a
			// 720-unit canvas, pos.x 540 gives 0.5, so newPos.x is 360.
			float x_offset = pos.x / (float)Screen.width;
			float y_offset = pos.y / (float)Screen.height;
			Vector2 newPos = new Vector2(CanvasScale.Canvas_Width * x_offset, CanvasScale.Canvas_Height * y_offset);

			// Horizontally, half the width plus the 10-unit margin is kept on each side: a
			// 300-wide bubble gets sizeScale 160, so x stays between 160 and Canvas_Width - 160.
			// Vertically, the bottom keeps only the margin, while the top keeps the full height
			// plus the margin.
			float sizeScale = trans.sizeDelta.x / 2 + limitRange;

			Vector2 screenPoint = Vector2.zero;

			if(newPos.x < sizeScale)
			{
				newPos.x = sizeScale;
			}
			else if(newPos.x > CanvasScale.Canvas_Width - sizeScale)
			{
				newPos.x = CanvasScale.Canvas_Width - sizeScale;
			}

			if(newPos.y < limitRange)
			{
				newPos.y = limitRange;
			}
			else if(newPos.y > CanvasScale.Canvas_Height - trans.sizeDelta.y - limitRange)
			{
				newPos.y = CanvasScale.Canvas_Height - trans.sizeDelta.y - limitRange ;
			}
			trans.localPosition = newPos;
			// The arrow offset is always measured in the dialogue image's local space, even when
			// the image variant is the one being positioned.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(image_Dialogue.rectTransform, pos, guiCam, out screenPoint);
			SetArrowPos(screenPoint);
		}

		private void SetArrowPos(Vector2 offset)
		{
			Vector3 euler;
			Vector3 newArrowPos = new Vector3(offset.x + defaultPos.x, offset.y);
			if (offset.x < defaultPos.x)
			{
				euler = new Vector3(0, 180, 0);
				if (newArrowPos.x < -image_Dialogue.rectTransform.sizeDelta.x / 2 + limit_x)
				{
					newArrowPos.x = -image_Dialogue.rectTransform.sizeDelta.x / 2 + limit_x;
				}
			}
			else
			{
				euler = Vector3.zero;
				if (newArrowPos.x > image_Dialogue.rectTransform.sizeDelta.x / 2 - limit_x)
				{
					newArrowPos.x = image_Dialogue.rectTransform.sizeDelta.x / 2 - limit_x;
				}
			}

			if (offset.y > image_Dialogue.rectTransform.sizeDelta.y)
			{
				euler = new Vector3(180, euler.y, 0);
				if (newArrowPos.y > image_Dialogue.rectTransform.sizeDelta.y - defaultPos.y)
				{
					newArrowPos.y = image_Dialogue.rectTransform.sizeDelta.y - defaultPos.y;
				}
			}
			else if (offset.y < 0)
			{
				euler = new Vector3(0, euler.y, 0);
				if (newArrowPos.y < 0)
				{
					newArrowPos.y = defaultPos.y;
				}
			}
			else
			{
				newArrowPos.y = defaultPos.y;
			}
			arrow.localPosition = newArrowPos;
			arrow.localEulerAngles = euler;
		}

		public override void OnClose()
		{
		}

		public override void OnInit()
		{
			btn_Dialogue = image_Dialogue.GetComponent<Button>();
			screen_Height = Screen.height;
			screen_Width = Screen.width;
			defaultPos = arrow.localPosition;
			defaultEuler = arrow.localEulerAngles;
			guiCam = GameObject.Find("GuiCamera").GetComponent<Camera>();
			btn_Dialogue.onClick.AddListener(ClickBubble);
		}

		public void ClickBubble()
		{
			MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(GameEventID.E_Task_NextBubble);
		}

		public override void OnShow(params object[] param)
		{
		}


		public override void OnShowAnimFinished()
		{
		}
	}
}
