/*
 * Plain data node for one character's identity and presentation: names, title, introductions, a
 * gratitude line, sprites, a head icon and two integer ids. It has no behaviour of its own and
 * inherits the data-creation hook from CharNodeBase unchanged.
 */
using XNode;
using UnityEngine;
using SelbeRix.Config;


namespace TaskLogic
{
    public class CharDataNodeBase : CharNodeBase
    {
        [HideInInspector]
        public Texture m_CharHeadIcon;
        public string m_CharName;
        public string m_NickName;
        public string m_PermitName;
        public Sprite m_ResidentSelect;
        public Sprite m_ResidentHead;
        public Sprite m_ResidentSkill;
        public Sprite m_CharacterProfile;
        public string m_Title;
        public string m_Introduce;
        public string m_SkillIntroduce;
        public string m_GratefulDialogue;
        public int m_CharId;
        public int m_TmpCharId;
    };
}
