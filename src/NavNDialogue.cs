/// <summary>
/// Walks a character to a navigation point id or a raw position with a dialogue bubble shown, then
/// turns it, plays an animation, waits two seconds, closes the bubble and invokes callback.
/// StartAction sets IsRunning and fills the fields from param; param[3] is a string list holding
/// the dialogue text, then the animation name.
/// </summary>
public class NavNDialogue : ICharacterAction
{
	private string _dialogue;
	private string _anim;
	private int _navPoint;
	private int _lookPoint;
	private UnityEngine.Vector3 _navPos;
	public CharacterBase Character
	{
		get;
		set;
	}
	public bool IsRunning
	{
		get;
		set;
	}
	public System.Collections.IEnumerator ActionCoroutine
	{
		get;
		set;
	}
	public void StartAction(CharacterBase character, params object[] param)
	{
		this.IsRunning = true;
		this.Character = character;
		this._navPos = (UnityEngine.Vector3)param[0];
		this._navPoint = (int)param[1];
		this._lookPoint = (int)param[2];
		this._dialogue = ((System.Collections.Generic.List<string>)param[3])[0].ToString();
		this._anim = ((System.Collections.Generic.List<string>)param[3])[1].ToString();
	}
	public System.Collections.IEnumerator DoAction(System.Action callback = null)
	{
		this.Character.ShowBubble(0, this._dialogue, string.Empty, false);
		if (this._navPoint != 0)
		{
			this.Character.Move(this._navPoint, "Walk");
		}
		else
		{
			this.Character.Move(this._navPos, "Walk");
			this.Character.RemoveLastNavPath();
		}
		while (this.Character.IsNavgation)
		{
			yield return null;
		}
		// A look point of 0 turns the character toward _navPos instead.
		if (this._lookPoint != 0)
		{
			this.Character.Turn(this._lookPoint, false);
		}
		else
		{
			this.Character.Turn(this._navPos, false);
		}
		// PlayAnim gets no callback; completion is signalled only after the two-second wait below.
		this.Character.PlayAnim(this._anim, null);
		yield return new UnityEngine.WaitForSeconds(2f);
		this.Character.CloseBubble();
		if (callback != null)
		{
			callback();
		}
		yield break;
	}
	public void EndAction()
	{
		// Cleared first, so IsRunning is false even when the character is missing.
		this.IsRunning = false;
		if (this.Character != null && this.Character.gameObject != null)
		{
			this.Character.InterruptAction(null);
		}
		else
		{
			DebugWrapper.GetInstance().LogError("buildingaction character is null", null);
		}
	}
}
