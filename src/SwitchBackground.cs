/*
 * Registers for client event 3001 while it exists and, when the event arrives, reads the list of
 * background ids passed with it and draws a random index into that list. OnTextureLoadComplete
 * places a loaded texture on this object's RawImage.
 */
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Match3;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SwitchBackground : MonoBehaviour
{
    void Start()
    {
       // Registering in Start and unregistering in OnDestroy with the same method group keeps the
       // handler attached for exactly this object's lifetime.
       MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent(3001, ChangeBackground);
    }

    private void OnDestroy()
    {
        MonoBehaviourSingleton<ClientEventManager>.GetInstance().UnRegisterEvent(3001, ChangeBackground, true);
    }

    private void ChangeBackground(ClientEvent eve )
    {
        // The first event parameter is expected to be a List<string> of background ids.
        List<string> ids = eve.GetParameter<List<string>>(0);

        if (ids.Count == 0)
        {
            DebugWrapper.GetInstance().Log("Did not set the background for this level");
            return;
        }

        // The draw uses the level's random generator with the id count as its argument, so results
        // follow that generator's state.
        uint randomID = LevelController.Inst.Random.NextInt ((uint)ids.Count);

    }

    private void OnTextureLoadComplete(Texture tex)
    {
        // A null texture leaves the current image in place.
        if (tex != null) GetComponent<RawImage>().texture = tex;
    }
}
