/*
 * Shows a booster award popup. The product id passed to OnShow is looked up in the boosters config
 * and the title is set at once. A coroutine then waits for the icon request before it reveals the
 * icon, the bound count and the description. These widgets are hidden in OnInit until that load
 * finishes and hidden again in OnClose, so a reused popup does not keep the previous product's
 * icon visible. Both buttons only close the "AwardBoosters" UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using SelbeRix.Config;
using ConfigurationCollection;
using LuaFramework;
using Newtonsoft.Json;
using SelbeRix.HTTP;
using SelbeRix.Network;
using SelbeRix.Common;
using UnityEngine.EventSystems;
using SelbeRix.Platform;
using SelbeRix.Common.ClientEvents;
using NetManagertoLua;
using SelbeRix.Match3;
using System.Collections;

namespace SelbeRix
{
	public class UIAwardBooster : UIBase
	{
		Text _titleText;
		Text _boosterCount;
		Text _descText;
		Image _icon;
		GameObject _numBg;
		Button _buyBtn;
		Button _closeBtn;
		PBBoostersProduct _product;
		Transform _scaleRoot;

		public override void OnInit()
		{
			_scaleRoot = transform.Find("bg");
			_titleText = transform.Find("bg/title").GetComponent<Text>();
			_descText = transform.Find("bg/text").GetComponent<Text>();
			_numBg = transform.Find("bg/num_bg").gameObject;
			_boosterCount = transform.Find("bg/num_bg/count").GetComponent<Text>();
			_icon = transform.Find("bg/icon").GetComponent<Image>();

			_icon.gameObject.SetActive(false);
			_boosterCount.gameObject.SetActive(false);
			_numBg.gameObject.SetActive(false);

			_buyBtn = transform.Find("bg/btn").GetComponent<Button>();
			_buyBtn.onClick.AddListener(OnClickContinue);

			_closeBtn = transform.Find("bg/btn_close").GetComponent<Button>();
			_closeBtn.onClick.AddListener(OnClickClose);
		}

		public override void OnShow(params object[] param)
		{
			// With no argument, or an id that has no config entry, the popup keeps whatever text
			// it had and loads nothing.
			if(param.Length<1)
				return;
			// param[0] must be a boxed uint. Unboxing any other type, such as a boxed int, throws
			// InvalidCastException.
			PBBoostersProduct product = BoostersConfigManager.Instance.GetProduct((uint)param[0]);
			if (product == null)
				return;
			_titleText.text = product.name;
			_product = product;
			StartCoroutine(LoadBoosterProduct(product));
		}

		public override PlayAnimYield OpenAnim()
		{
			// Scale is reset to zero first, so every opening pops from nothing to full size over
			// 0.3 s.
			_scaleRoot.localScale = Vector3.zero;
			return YieldTween(_scaleRoot.DOScale(1, 0.3f).SetEase(Ease.OutBack));
		}

		public override PlayAnimYield CloseAnim()
		{
			return YieldTween(_scaleRoot.DOScale(0, 0.3f).SetEase(Ease.InBack));
		}
			
		IEnumerator LoadBoosterProduct(PBBoostersProduct product)
		{
			BoostersConfigManager.IconRequest request = BoostersConfigManager.Instance.GetBoostersIcon(product.id);

			// The request is yielded as a coroutine instruction, so the widgets below are filled
			// only after it completes and request.Tex is available.
			yield return request;

			_icon.gameObject.SetActive (true);
			_boosterCount.gameObject.SetActive (true);
			_numBg.SetActive (true);
			_icon.sprite = request.Tex;
			_boosterCount.text = product.bind_count.ToString();
			_descText.text = product.description;
		}

		public override void OnShowAnimFinished()
		{
		}

		public override void OnClose()
		{
			_product = null;
			_icon.gameObject.SetActive (false);
			_boosterCount.gameObject.SetActive (false);
			_numBg.SetActive (false);
		}

		void OnClickContinue()
		{
			UIManager.instance.CloseUI("AwardBoosters");

		}

		void OnClickClose()
		{
			UIManager.instance.CloseUI("AwardBoosters");
		}
	}
}
