/*
 * Groups characters in the xNode graph by pairing each CharacterNode with an integer _unlockQuest
 * value; the node only stores this serializable list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XNode;
using SelbeRix.Config;
using UnityEngine.Serialization;

namespace TaskLogic
{
    [CreateNodeMenu("Character/Create Group")]
    [NodeWidth(300)]
    [NodeTint("#FFA400")]
    public class CharacterGroupNode : CharDataNodeBase
    {
        [Serializable]
        public class CharacterUnlockData
        {
            public CharacterNode _character;
            public int _unlockQuest;
        }

        public List<CharacterUnlockData> m_Characters;
    }
}
