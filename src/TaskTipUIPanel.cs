/*
 * Shows task tips as pooled clones of m_Template. PushTaskTip takes an element from the pool or
 * clones a new one, starts its entry, shifts every other live tip left, and records the new tip as
 * currently appearing. _TipList keeps live tips in the order they were taken, and each element
 * returned to the pool is expected to be the oldest one; a mismatch is logged. Client event 4022
 * hides the appearing tips, at once for those that finished entering and deferred for the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using UnityEngine;

public class TaskTipUIPanel : SelbeRix.UIPanelBase
{
    private const int TaskFinishForUITipEvent = 4022;

    public GameObject m_Template;

    /// <summary>
    /// Holds inactive elements kept for reuse.
    /// </summary>
    private Stack<TaskTipElement> m_TipPool = new Stack<TaskTipElement>();
    /// <summary>
    /// Live tips, oldest first.
    /// </summary>
    private Queue<TaskTipElement> _TipList = new Queue<TaskTipElement>();
    /// <summary>
    /// Tips shown but not yet reached by a hide event.
    /// </summary>
    public List<TaskTipElement> m_CurAppearingTips = new List<TaskTipElement>();

    protected override void Awake()
    {
        base.Awake();
        SelbeRix.LogicSingleton<SelbeRix.ConversationManager>.GetInstance().SetTaskTipPanel(this);
        MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(TaskFinishForUITipEvent, HideCurTip);
    }

    public void PushTaskTip(List<TaskLogic.TaskNode> nodeList)
    {
        for (int i = 0; i < nodeList.Count; ++i)
        {
            TaskTipElement tip = PopEmptyTipElement();
            tip.SetContent(nodeList[i]);
            tip.BeginShowTip();
            
            // The new tip is already queued, so it is skipped; each older tip moves 346 units
            // left.
            foreach(TaskTipElement element in _TipList)
            {
                if(element != tip)
                {
                    element.ElementTargetChange();
                }
            }
            m_CurAppearingTips.Add(tip);
        }
    }

    private TaskTipElement PopEmptyTipElement()
    {
        if ( m_TipPool.Count () == 0 )
        {            
            GameObject newTip = GameObject.Instantiate( m_Template , m_Template.transform.parent );
            TaskTipElement element = newTip.GetComponent<TaskTipElement>();
            _TipList.Enqueue(element);
            return element;
        }
        else
        {
            var element = m_TipPool.Pop();
            _TipList.Enqueue(element);
            return element;
        }
    }

    /// <summary>
    /// Called from each element's OnDisable. Dequeuing assumes that tips end in the order they
    /// began.
    /// </summary>
    public void PushEmptyTipElement( TaskTipElement element )
    {
        
        m_TipPool.Push(element);

        TaskTipElement smallestElement = _TipList.Dequeue();

        if (smallestElement != element)
        {
            DebugWrapper.GetInstance().LogError("TipElementQueue is Error");
        }
    }

    void HideCurTip(ClientEvent evt)
    {
        if(m_CurAppearingTips.Count != 0)
        {
            for(int i = 0; i < m_CurAppearingTips.Count; i++)
            {
                if(m_CurAppearingTips[i].m_ShowOver)
                {
                    m_CurAppearingTips[i].HideTip();
                }
                else
                {
                    m_CurAppearingTips[i].m_AutoHide = true;
                }
            }
            // Cleared so that a later event affects only tips pushed after this one.
            m_CurAppearingTips.Clear();
        }
    }

    void OnDestroy()
    {
        // Undoes the registrations made in Awake.
        MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent(TaskFinishForUITipEvent, HideCurTip, true);

        SelbeRix.LogicSingleton<SelbeRix.ConversationManager>.GetInstance().SetTaskTipPanel(null);
    }

}
