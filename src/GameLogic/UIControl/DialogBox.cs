/*
 * Drives one dialog box on screen: a speaker name with a name-box sprite and outline colour, the
 * spoken words inside a tiled box sprite, and a set of related objects that can be shown or hidden
 * together. StartTalk fires a restart event when the speaker changed and a continue event
 * otherwise, and EndTalk fires the end event. FillNameBox caches the character's nickname, and
 * FillTalkWords later restores that cached name unless the step has extra actors. Call FillNameBox
 * before FillTalkWords, or the cached name is still unset.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SelbeRix.Config;

namespace GameLogic.UIControl
{
    public class DialogBox : MonoBehaviour
    {
        public Text m_CharName;
        public Image m_NameBox;
        public Image m_WordsBox;
        public Text m_Words;
        public GameObject[] m_RelateObjects;

        public UnityEvent m_OnRestartTalk;
        public UnityEvent m_OnContinueTalk;
        public UnityEvent m_OnEndTalk;

        string _cacheName;

        /// <summary>
        /// Sets every object in m_RelateObjects to the same active state; with no argument it shows
        /// them all.
        /// </summary>
        public void SetRelateObjectEnabled(bool enable = true)
        {
            foreach (var relateGO in m_RelateObjects)
            {
                relateGO.SetActive(enable);
            }
        }

        /// <summary>
        /// A changed speaker invokes m_OnRestartTalk and an unchanged one invokes m_OnContinueTalk;
        /// an unassigned event is skipped.
        /// </summary>
        public void StartTalk(bool charChanged)
        {
            if (charChanged)
            {
                if (null != m_OnRestartTalk)
                {
                    DebugWrapper.GetInstance().Log(">>>>>>>>>>>>>>>------------ m_OnRestartTalk");
                    m_OnRestartTalk.Invoke();
                }
            }
            else
            {
                if (null != m_OnContinueTalk)
                {
                    DebugWrapper.GetInstance().Log(">>>>>>>>>>>>>>>------------ m_OnContinueTalk");
                    m_OnContinueTalk.Invoke();
                }
            }
        }
        public void EndTalk()
        {
            if (null != m_OnEndTalk)
            {
                m_OnEndTalk.Invoke();
            }
        }

        /// <summary>
        /// box2 picks the character's second name-box sprite. The nickname is cached so
        /// FillTalkWords can show it again after a step that used a custom name. The outline is
        /// tinted only when the name label has an Outline component.
        /// </summary>
        public void FillNameBox(TaskLogic.CharacterNode charData, bool box2=false)
        {
            _cacheName = charData.m_NickName;
            m_CharName.text = charData.m_NickName;
            m_NameBox.sprite = box2 ? charData.m_NameBox2 : charData.m_NameBox;
            var outline = m_CharName.gameObject.GetComponent<UnityEngine.UI.Outline>();
            if (null!=outline)
            {
                outline.effectColor = charData.m_BorderColor;
            }
        }

        /// <summary>
        /// Does not touch _cacheName, so the next FillTalkWords on a step without extra actors
        /// shows the cached nickname again.
        /// </summary>
        public void FillCharName(string customName)
        {
            m_CharName.text = customName;
        }

        public void FillTalkWords(PBDialogStep dialogStep)
        {
            // A step with extra actors shows its m_CustomShowName; any other step shows the
            // nickname cached by FillNameBox.
            if (dialogStep.m_ExtendActors.Count>0)
            {
                m_CharName.text = dialogStep.m_CustomShowName;
            }
            else
            {
                m_CharName.text = _cacheName;
            }

            // Every "[name]" in the step text becomes the player's name from PlayerLogic.
            m_Words.text = dialogStep.words.Replace("[name]", SelbeRix.LogicSingleton<SelbeRix.PlayerLogic>.GetInstance().PlayerData.player_name);
            // The words are filled but left disabled with the typewriter inactive, so this method
            // does not start the display.
            m_Words.enabled = false;
            m_Words.GetComponent<TypewriterEffect>().isActive = false;
            m_WordsBox.sprite = dialogStep.m_DialogBox;
            // Tiled mode repeats the box sprite to fill the box instead of stretching it.
            m_WordsBox.type = Image.Type.Tiled;
        }

        /// <summary>
        /// Asks the TypewriterEffect on the words object, so that component must be present.
        /// </summary>
        public bool IsWritting()
        {
            return m_Words.GetComponent<TypewriterEffect>().IsWritting();
        }
    }
}
