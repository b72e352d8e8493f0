/// <summary>
/// Walks a character to a navigation point id or a raw position while showing an image bubble, then
/// turns it and plays an animation. StartAction must run first to fill the fields DoAction reads;
/// param[3] is a string list holding the animation name, then the image.
/// </summary>
public class NavNAnim : ICharacterAction
{
	private string _image;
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
		this.Character = character;
		this._navPos = (UnityEngine.Vector3)param[0];
		this._navPoint = (int)param[1];
		this._lookPoint = (int)param[2];
		this._anim = ((System.Collections.Generic.List<string>)param[3])[0];
		this._image = ((System.Collections.Generic.List<string>)param[3])[1];
	}
	public System.Collections.IEnumerator DoAction(System.Action callback = null)
	{
		this.Character.ShowBubble(1, string.Empty, this._image, false);
		// A point id of 0 means walking to _navPos instead.
		if (this._navPoint != 0)
		{
			this.Character.Move(this._navPoint, "Walk");
		}
		else
		{
			this.Character.Move(this._navPos, "Walk");
			this.Character.RemoveLastNavPath();
		}
		// Polls once per frame until navigation ends.
		while (this.Character.IsNavgation)
		{
			yield return null;
		}
		this.Character.CloseBubble();
		if (this._lookPoint != 0)
		{
			this.Character.Turn(this._lookPoint, false);
		}
		else
		{
			this.Character.Turn(this._navPos, false);
		}
		// callback goes to PlayAnim, so this coroutine does not invoke it itself.
		this.Character.PlayAnim(this._anim, callback);
		yield break;
	}
	public void EndAction()
	{
		if (this.Character != null && this.Character.gameObject != null)
		{
			this.Character.InterruptAction(null);
		}
		else
		{
			DebugWrapper.GetInstance().LogError("buidingaction character is null", null);
		}
	}
}
