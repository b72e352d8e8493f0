/// <summary>
/// Forwards an audio name to LuaFramework.Util.PlayEffSound.
/// </summary>
public class CharacterAudio : UnityEngine.MonoBehaviour
{
	public void PlaySound(string audioName)
	{
		LuaFramework.Util.PlayEffSound(audioName);
	}
}
