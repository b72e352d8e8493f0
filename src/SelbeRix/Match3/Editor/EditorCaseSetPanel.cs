/*
 * A UIBase panel with fields for one button and two toggles; all four of its methods have empty
 * bodies.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
	public class EditorCaseSetPanel:UIBase
	{
		private Button enter_btn;
		private Toggle number8;
		private Toggle number9;


		private void Start()
		{
		}
		
		private void Update()
		{

		}

		private void OnEnterClick()
		{
			
		}

		private void OnNumberChanged(int num)
		{

		}
	}
}
