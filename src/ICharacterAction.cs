/*
 * Declares a character action contract. StartAction receives a CharacterBase and optional params,
 * DoAction returns an IEnumerator and accepts an optional callback, and EndAction ends the action.
 * CheckBuildingCallback carries two ints, time and duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public delegate void CheckBuildingCallback(int time,int duration);

public interface ICharacterAction 
{
    CharacterBase Character { set; get; }

    bool IsRunning { set; get; }

    IEnumerator ActionCoroutine { set; get; }

    void StartAction(CharacterBase character, params object[] param);

    IEnumerator DoAction(Action callback = null);

    void EndAction();
}
