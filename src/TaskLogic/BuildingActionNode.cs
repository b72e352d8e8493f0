/*
 * A data-only xNode character node describing an action at a building: its id, summary, navigation
 * point, look point and wait time, plus the characters that can take part. Each ActionCharacter
 * pairs a CharacterNode with its own _rate and a list of BuildingActionData entries. Each entry
 * holds an ActionType, a _rate and string values.
 */
using System;
using System.Collections.Generic;
using TableUtil;
using UnityEngine;
using XNode;
using SelbeRix.Config;
using UnityEngine.Serialization;

namespace TaskLogic
{
    [CreateNodeMenu("Character/Create Building Action Data")]
    [NodeWidth(500)]
    [NodeTint("#00FF17FF")]
    public class BuildingActionNode : CharNodeBase
    {
        public enum ActionType
        {
            NavNDialogue,
            NavNAnim,
        }


        [Serializable]
        public class BuildingActionData
        {
            public ActionType _type;
            public int _rate;
            public List<string> _values = new List<string>();
        }
        
        /// <summary>
        /// Still serialized as a public field, but hidden from the default inspector.
        /// </summary>
        [HideInInspector]
        public List<ActionCharacter> _characters = new List<ActionCharacter>();
        public int _actionId;
        public string _summary;
        public int _navPoint;
        public int _lookPoint;
        public int _waitTime;
        
        [Serializable]
        public class ActionCharacter
        {
            public CharacterNode _character;
            public int _rate;
            public List<BuildingActionData> _actionData = new List<BuildingActionData>();

        }

    }
}
