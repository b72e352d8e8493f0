/*
 * A town hall building that pins the tips on p_townHallPanel to its TipPos child and drives the
 * door overlay in TownHallMask. Start caches the mask and TipPos, subscribes to client events, and
 * opens the tips when a new town hall or new character is flagged. Opening registers SetTipsPos as
 * a camera move callback so the tips follow the building. Closing unregisters it, unless those
 * flags are still set.
 */
using DG.Tweening;
using LuaFramework;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TownHall : NormalBuilding
{
    Transform tipPos;
    TownHallMask _mask;

    protected override void Start()
    {
        base.Start();
        _mask = GetComponentInChildren<TownHallMask>();
        if (element == null)
        {
            element = GetComponentInChildren<MapElement>();
        }
        if (element != null)
        {
            tipPos = element.transform.Find("TipPos");
        }
        // Event 6002 opens the tips only when a new character exists, and event 4017 opens them
        // every time.
        ClientEventManager.instance.RegisterEvent(6002, HandleEvent);
        ClientEventManager.instance.RegisterEvent(4017, UnlockTownHall);
        if (PlayerDataProxy.IsNewTownHall() || PlayerDataProxy.HasNewCharacter())
        {
            OpenTips();
        }
    }

    /// <summary>
    /// The element is loaded after Start, and OnLoad comes once it is placed under this proxy, so its TipPos is taken here.
    /// </summary>
    public override void OnLoad()
    {
        base.OnLoad();
        tipPos = element.transform.Find("TipPos");
    }

    public void HandleEvent(ClientEvent evt)
    {
        if (PlayerDataProxy.HasNewCharacter())
        {
            OpenTips();
        }
    }

    public void UnlockTownHall(ClientEvent evt)
    {
        OpenTips();
    }

    protected override void CallbackOnClick(BaseEventData data)
    {
        base.CallbackOnClick(data);
        if (CameraController.IsLock || UIManager.GetInstance().IsShow("p_bluePrintPanel") || UIManager.GetInstance().IsShow("p_publicEditPanel"))
        {
            return;
        }
    }

    public void OpenTips()
    {
        UIManager.GetInstance().GetUI<UIResident>("p_townHallPanel").OpenTips();
        CameraController.RegisterMoveCallback(SetTipsPos);
    }

    public void CloseTips()
    {
        if(PlayerDataProxy.IsNewTownHall() || PlayerDataProxy.HasNewCharacter())
        {
            return;
        }
        UIManager.GetInstance().GetUI<UIResident>("p_townHallPanel").OpenTips(false);
        CameraController.UnregisterMoveCallback(SetTipsPos);
    }
    
    /// <summary>
    /// Converts TipPos's world position to screen pixels on each camera move. Before TipPos is
    /// found, this does nothing.
    /// </summary>
    void SetTipsPos()
    {
        if (tipPos == null)
        {
            return;
        }

        Vector3 pos = CameraController.camera.WorldToScreenPoint(tipPos.position);

        UIManager.GetInstance().GetUI<UIResident>("p_townHallPanel").SetTipsPos(pos);
    }

    /// <summary>
    /// The mask is cleared for the appear animation and shown again by a delegate chained after any
    /// caller callback. It reappears only once the base reports that the animation has completed.
    /// </summary>
    public override void PlayAppearAnim(Action callback = null)
    {
        _mask = GetComponentInChildren<TownHallMask>();
        _mask.Show(false);
        if (callback == null)
        {
            callback = delegate
            {
                _mask.Show();
            };
        }
        else
        {
            callback += delegate
            {
                _mask.Show();
            };
        }
        base.PlayAppearAnim(callback);
    }

    public override void PlayAnim(string anim, Action handleAnimFinished = null)
    {
        // Opening deactivates the doors before the base animation starts: open_l hides both doors
        // and open_m only the middle one. The close cases append reactivation after the caller's
        // callback, so the doors return only when the close animation reports it has finished.
        switch (anim)
        {
            case "open_m":
                _mask._middleDoor.SetActive(false);
                break;
            case "open_l":
                _mask._largeDoor.SetActive(false);
                _mask._middleDoor.SetActive(false);
                break;
            case "close_m":
                if (handleAnimFinished == null)
                {
                    handleAnimFinished = delegate
                    {
                        _mask._middleDoor.SetActive(true);
                    };
                }
                else
                {
                    handleAnimFinished += delegate
                    {
                        _mask._middleDoor.SetActive(true);
                    };
                }
                break;
            case "close_l":
                if (handleAnimFinished == null)
                {
                    handleAnimFinished = delegate
                    {
                        _mask._middleDoor.SetActive(true);
                        _mask._largeDoor.SetActive(true);
                    };
                }
                else
                {
                    handleAnimFinished += delegate
                    {
                        _mask._middleDoor.SetActive(true);
                        _mask._largeDoor.SetActive(true);
                    };
                }
                break;
        }
        base.PlayAnim(anim, handleAnimFinished);
    }

    public override void SetDefaultState()
    {
        if (_mask == null)
        {
            _mask = GetComponentInChildren<TownHallMask>();
        }
        // Shows the overlay and both doors before the base default state is applied.
        _mask.Show();
        base.SetDefaultState();
    }
}
