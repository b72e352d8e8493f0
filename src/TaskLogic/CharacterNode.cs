/*
 * An xNode node defining a character's visual assets: a prefab, Spine skeleton data, name-box
 * sprites and a border color, plus links to its action node and expression node.
 */
using UnityEngine;
using XNode;
using SelbeRix.Config;
using UnityEngine.Serialization;
using Spine.Unity;

namespace TaskLogic
{
    [CreateNodeMenu("Character/Create New")]
    [NodeWidth(300)]
    [NodeTint("#CCFF99")]
    public class CharacterNode : CharDataNodeBase
    {
        [HideInInspector]
        public Texture m_AnimPreview;
        // 角色动画切换状态
        public GameObject m_CharPrefeb;
        // 角色动画模板 不同模板可能会对应不同的动画切换方式，交互方式
        public SkeletonDataAsset m_AnimAvatar;
        // 名字框图标
        public Sprite m_NameBox;
        public Sprite m_NameBox2;
        /// <summary>
        /// FormerlySerializedAs lets assets saved with the m_NameBorderColor field load into this
        /// field.
        /// </summary>
        [FormerlySerializedAs("m_NameBorderColor"), Tooltip("Border color of name box")]
        public Color m_BorderColor;
        
        // 对话口播段落
        public CharActionNode m_actionNode;
        // 角色表情系统
        public CharExpressionNode m_ExpressionNode;

        /// <summary>
        /// Overrides the base hook with an empty body, so creating this node sets up no extra data.
        /// </summary>
        protected override void OnCreateDataNode()
        {
        }

        public Texture GetCharIcon()
        {
            // Unity's overloaded == treats a missing or destroyed texture as null, so
            // m_AnimPreview is returned in that case too.
            if (null == m_CharHeadIcon)
                return m_AnimPreview;
            return m_CharHeadIcon;
        }
    }
}
