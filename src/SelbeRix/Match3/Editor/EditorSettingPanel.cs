/*
 * Dialog that creates a new level folder from a typed name. The name is trimmed and resolved to a
 * full path by the level manager. An existing folder shows an error and keeps the dialog open;
 * otherwise the folder is created and the dialog hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using SelbeRix.Common;

namespace SelbeRix.Match3.Editor
{
	/// <summary>
	/// 设置
	/// </summary>
	public class EditorSettingPanel : UIBase
	{
		private Text _text;
		private InputField _levelFolderInputField;
		private Text _errorText;

		void Awake()
		{
			_text = transform.Find("bg/text").GetComponent<Text>();
			_errorText = transform.Find("bg/error_text").GetComponent<Text>();
			Button okBtn = transform.Find("bg/ok_btn").GetComponent<Button>();
			okBtn.onClick.AddListener(OnClickBrowser);
			_levelFolderInputField = transform.Find("bg/inputfield").GetComponent<InputField>();
			Button closeBtn = transform.Find("bg/close_btn").GetComponent<Button>();
			closeBtn.onClick.AddListener(OnClickClose);
		}

		/// <summary>
		/// The fields reset each time the dialog is shown, so an old error or name does not carry
		/// over.
		/// </summary>
		void OnEnable()
		{
			_errorText.text = string.Empty;
			_levelFolderInputField.text = string.Empty;
		}

		private void OnClickBrowser()
		{
			string input = _levelFolderInputField.text.Trim();
			// Blank or whitespace-only input does nothing.
			if (string.IsNullOrEmpty(input))
				return;

			//检测文件夹是否重复
			string path = SingletonBase<EditorLevelManager>.GetInstance().GetFullPath(input);
			if (Directory.Exists(path))
			{
				_errorText.text = "Folder already existed!";
				return;
			}
			else
			{
				Directory.CreateDirectory(path);
				MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UISettingPanel", true);
			}
		}

		private void OnClickClose()
		{
			MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UISettingPanel", true);
		}
	}
}
