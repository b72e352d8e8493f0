/*
 * Forwards Unity's renderer visibility messages to two callbacks set by RegisterCallback. Unity
 * sends these messages only to scripts on the renderer's own GameObject, which is why
 * CharacterBase adds this component there.
 */
using UnityEngine;

public class CharacterRendererCtrl : MonoBehaviour
{
    private System.Action CallbackOnVisible;
    private System.Action CallbackOnInvisible;

    void OnBecameVisible()
    {
        if( CallbackOnVisible != null )
        {
            CallbackOnVisible();
        }
    }

    void OnBecameInvisible()
    {
        if( CallbackOnInvisible != null )
        {
            CallbackOnInvisible();
        }
    }

    /// <summary>
    /// Each call replaces both earlier callbacks. Passing null silences that event.
    /// </summary>
    public void RegisterCallback(System.Action visible, System.Action invisible)
    {
        CallbackOnVisible = visible;
        CallbackOnInvisible = invisible;
    }
}
