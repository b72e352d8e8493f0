/*
 * Editor-side character behaviour data held in a graph node: timing gaps plus weighted lists of
 * greetings, actions, navigation points, animations and behaviour-tree ids. Every entry except
 * AvailableAction derives from ActionItem, so each carries a rate and a list of typed conditions
 * with two integer parameters. The node itself adds no logic; it only stores these lists, which
 * start empty and are hidden from the default inspector. Nothing here reads the rates or
 * conditions.
 */
using XNode;
using UnityEngine;
using System;
using SelbeRix.Config;
using System.Collections.Generic;

namespace TaskLogic
{
    [NodeTint ("#00FF17FF")]
    [NodeWidth(500)]
    [CreateNodeMenu("Character/Create Char Action Data")]
    public class CharActionNode : CharNodeBase
    {
        public string m_charName;
        [HideInInspector]
        public float m_randomGap;
        [HideInInspector]
        public float m_tapGap;
   
        [HideInInspector]
        public List<AvailableDialogue> m_loginGreets = new List<AvailableDialogue>();
        [HideInInspector]
        public List<AvailableDialogue> m_backGreets = new List<AvailableDialogue>();
        [HideInInspector]
        public List<AvailableAction> m_randomActions = new List<AvailableAction>();
        [HideInInspector]
        public List<AvailablePoint> m_navigationPoints = new List<AvailablePoint>();
        [HideInInspector]
        public List<AvailableAnim> m_animations = new List<AvailableAnim>();
        [HideInInspector]
        public List<AvailableDialogue> m_normalGreets = new List<AvailableDialogue>();
        [HideInInspector]
        public List<AvailableAction> m_tapActions = new List<AvailableAction>();
        [HideInInspector]
        public List<AvailableDialogue> m_tapGreets = new List<AvailableDialogue>();

        [HideInInspector]
        public List<AvailableBT> m_tapBT = new List<AvailableBT>();

        public CharActionNode()
        {

        }

        /// <summary>
        /// Adds nothing to the base hook, which in CharNodeBase is empty.
        /// </summary>
        protected override void OnCreateDataNode()
        {
            base.OnCreateDataNode();
        }
    }

    /// <summary>
    /// Not an ActionItem, so an action entry has a rate but no conditions.
    /// </summary>
    [Serializable]
    public class AvailableAction
    {
        public ActionType m_Action;
        public int m_Rate;
    }

    /// <summary>
    /// Shared base for weighted entries: m_Rate and m_Conditions are inherited by dialogue,
    /// animation, point and behaviour-tree entries.
    /// </summary>
    public class ActionItem
    {
        public int m_Rate;
        public List<Condition> m_Conditions = new List<Condition>();
    }
    [Serializable]
    public class AvailableDialogue: ActionItem
    {
        public string m_Sentence;
        public string m_Anim;
    }

    [Serializable]
    public class AvailableAnim : ActionItem
    {
        public string m_AnimName;
    }

    [Serializable]
    public class AvailablePoint : ActionItem
    {
        public int m_PiontId;
    }

    [Serializable]
    public class AvailableBT : ActionItem
    {
        public int m_BTId;
    }

    /// <summary>
    /// A condition is a type tag plus two integer parameters; how the parameters are read depends
    /// on the type and is not defined here.
    /// </summary>
    [Serializable]
    public class Condition
    {
        public ConditionType m_Type;
        public int m_Param1;
        public int m_Param2;
    }
}
