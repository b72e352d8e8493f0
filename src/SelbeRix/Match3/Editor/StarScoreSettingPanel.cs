/*
 * Editor panel with three inputs for the current level's star score thresholds, stored in
 * level_goal.star_scores of EditorLevelDataMgr's CurrentLevel. Start fills the fields. Each field
 * writes its score back when editing ends, with inputs 1, 2 and 3 mapped to list positions 0, 1
 * and 2.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Common;
using SelbeRix.Config;
namespace SelbeRix.Match3.Editor
{
    public class StarScoreSettingPanel : UIBase
    {
        private InputField m_input_1;
        private InputField m_input_2;
        private InputField m_input_3;

        private Button close_btn;

        void Start()
        {
            m_input_1 = transform.Find("bg/input_1").GetComponent<InputField>();
            m_input_2 = transform.Find("bg/input_2").GetComponent<InputField>();
            m_input_3 = transform.Find("bg/input_3").GetComponent<InputField>();
            close_btn = transform.Find("bg/close_btn").GetComponent<Button>();

            // The lambdas ignore the submitted string; OnScoreChange reads input.text instead.
            m_input_1.onEndEdit.AddListener((string a) => { OnScoreChange(m_input_1);});
            m_input_2.onEndEdit.AddListener((string a) => { OnScoreChange(m_input_2); });
            m_input_3.onEndEdit.AddListener((string a) => { OnScoreChange(m_input_3); });

            close_btn.onClick.AddListener(OnClose);

            SetDisplayData();
        }

        private void OnScoreChange(InputField input)
        {
            // temp stays -1 for any other field, and SetScoreData rejects that with a tip.
            int temp = -1;
            int score = -1;
            if (input == m_input_1)
            {
                temp = 0;
            }
            else if (input == m_input_2)
            {
                temp = 1;
            }
            else if (input == m_input_3)
            {
                temp = 2;
            }
            // Text that is not a number, including an empty field, is saved as 0.
            int.TryParse(input.text, out score);

            SetScoreData(temp, score);
        }
        /// <summary>
        /// Pads star_scores with zeros until index exists, then stores the score. For example, with
        /// an empty list and index 2, three zeros are added and the third one becomes the score.
        /// </summary>
        private void SetScoreData(int index, int score)
        {
            if (index < 0)
            {
                EditorUIMgr.GetInstance().ShowTip("Out of range at level_goal.star_scores", true);
                return;
            }
            if (index > EditorLevelDataMgr.GetInstance().CurrentLevel.level_goal.star_scores.Count-1)
            {
                for (int i = EditorLevelDataMgr.GetInstance().CurrentLevel.level_goal.star_scores.Count; i < index+1; i++)
                {
                    EditorLevelDataMgr.GetInstance().CurrentLevel.level_goal.star_scores.Add(0);
                }
            }
            // In C#'s default unchecked context, a negative number typed in wraps when cast to
            // uint, so -1 is stored as 4294967295.
            EditorLevelDataMgr.GetInstance().CurrentLevel.level_goal.star_scores[index] = (uint)score; 
        }
        private void SetDisplayData()
        {
            // Missing star scores are shown as zero.
            var star_scores = EditorLevelDataMgr.GetInstance().CurrentLevel.level_goal.star_scores;
            m_input_1.text = star_scores.Count > 0 ? star_scores[0].ToString() : "0";
            m_input_2.text = star_scores.Count > 1 ? star_scores[1].ToString() : "0";
            m_input_3.text = star_scores.Count > 2 ? star_scores[2].ToString() : "0";
        }

        private void OnClose()
        {
            EditorUIMgr.GetInstance().HideUI("UIScorePanel", false, false);
        }
    }
}
