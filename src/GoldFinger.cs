/*
 * Holds Unity inspector references to a canvas, dropdown, input fields and buttons, and adds no
 * behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldFinger: MonoBehaviour {
	//修改金币,等级，行为
	public bool enable;
	public GameObject canvas;
	public Button back;
	public Dropdown drop;

	public InputField itemNum;
	public Button addItem;

	public InputField actionId;
	public Button action;

	public InputField levelId;
	public Button change;
}
