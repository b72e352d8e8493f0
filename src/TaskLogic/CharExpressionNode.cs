/*
 * Node that holds a character's expression animation names as GUIContent entries and maps between
 * a name and its list index. OnCreateDataNode creates the list only when it is null, so a node
 * that already has one keeps its entries. Both lookups need the list to exist.
 */
using XNode;
using UnityEngine;
using System;
using SelbeRix.Config;
using System.Collections.Generic;

namespace TaskLogic
{
    [NodeTint ("#B1F6EAFF")]
    [NodeWidth(256)]
    [CreateNodeMenu("Character/Create Expression Data")]
    public class CharExpressionNode : CharNodeBase
    {
        public CharacterNode m_Character;
        public List<GUIContent> m_AnimList;

        public CharExpressionNode()
        {

        }

        protected override void OnCreateDataNode()
        {
            if (null == m_AnimList)
            {
                m_AnimList = new List<GUIContent>();     
            }

            base.OnCreateDataNode();
        }

        /// <summary>
        /// Linear search by GUIContent text. A name not in the list also returns 0, so a miss
        /// cannot be told apart from a match on the first entry.
        /// </summary>
        public int GetIndexByName(string name)
        {
            for (int i = 0; i < m_AnimList.Count; i++)
            {
                if (m_AnimList[i].text == name)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Out-of-range indices, negative ones included, yield an empty string instead of throwing.
        /// </summary>
        public string GetNameByIndex(int index)
        {
            if (index < 0 || index >= m_AnimList.Count)
            {
                return string.Empty;
            }
            return m_AnimList[index].text;
        }

        /// <summary>
        /// Returns a new array of the same GUIContent objects; changing the array does not change
        /// the list.
        /// </summary>
        public GUIContent[] GetGUIContents()
        {
            return m_AnimList.ToArray();
        }
    }
}
