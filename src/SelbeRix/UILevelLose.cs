/*
 * Shows the level-failed panel, which lists each collection goal still unmet with its remaining
 * count and chip icon, and offers continue and close buttons. OnInit resolves the child objects
 * and builds a pool of goal entries cloned from a template. OnShow fills entries under the target
 * root from the current level's goal data, and OnClose returns them to the pool. Continue leaves
 * the level: in editor play it clears play data and loads the editor scene, otherwise it hands the
 * exit to GameManager.
 */
using LuaFramework;
using SelbeRix.Common;
using SelbeRix.Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SelbeRix
{
    public class UILevelLose : UIBase
    {
        /// <summary>
        /// Parent of the goal entries; it holds children only between OnShow and OnClose.
        /// </summary>
        Transform _targetRoot;
        // 收集的目标物品模版
        GameObject _targetPrefab;
        GameObjectPool _targetPool;

        Button _continueBtn;
        Button _closeBtn;

        public override void OnInit()
        {
            _targetRoot = this.transform.Find("bg/target_info");
            _targetPrefab = this.transform.Find("bg/target_template").gameObject;
            // OnClose returns entries under the same "targets" pool name, so the two must match.
            _targetPool = this.GetPool("targets", _targetPrefab, 1, 10);

            _continueBtn = this.transform.Find("bg/continue_btn").GetComponent<Button>();
            _continueBtn.onClick.AddListener(OnClickContinueBtn);
            _closeBtn = this.transform.Find("bg/close_btn").GetComponent<Button>();
            _closeBtn.onClick.AddListener(OnClickCloseBtn);
        }

        public override void OnShow(params object[] param)
        {
            var goals = LevelController.Inst.Level.LevelGoal.Data;
            if (goals != null)
            {
                LoadTarget(goals);
            }
        }

        public override System.Collections.IEnumerator PlayOpenAnim()
        {
            LuaFramework.Util.PlayEffSound("panel_open");
            yield return YieldPlayAnimation(GetComponent<Animation>(), "LevelLose_open");
        }

        public override System.Collections.IEnumerator PlayCloseAnim()
        {
            LuaFramework.Util.PlayEffSound("panel_close");
            yield return YieldPlayAnimation(GetComponent<Animation>(), "LevelLose_close");
        }

        #region 关卡数据
        void LoadTarget(SelbeRix.Config.PBLevelGoal goals)
        {
            for (int i = 0; i < goals.collections.Count; ++i)
            {
                var collect = goals.collections[i];
                var chip = LevelManager.instance.GetChipData(collect.chip_id);
                // The first grade resource is used as the icon name, so chips without one get no
                // entry.
                if (chip == null || chip.grade_resource.Count < 1)
                    continue;
                var leftcount = LevelController.Inst.Level.LevelGoal.LeftCollectCount(collect.chip_id);
                // Goals already met are left out, so the panel shows only what is still missing.
                if (leftcount == 0)
                    continue;
                var chip_icon = chip.grade_resource[0];

                GameObject obj = _targetPool.NextAvailableObject();
                // Position and scale are reset after reparenting so a reused pooled entry carries
                // no earlier transform.
                obj.transform.SetParent(_targetRoot);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.transform.Find("number_text").GetComponent<Text>().text = leftcount.ToString();
                var icon = obj.transform.Find("target_icon").GetComponent<Image>();
                // For example, an icon name "red" gives "arts/ui/chipicons/red.png". The sprite is
                // assigned only when the load callback runs, and the callback's code argument is
                // not checked.
                string path = string.Format("arts/ui/chipicons/{0}.png", chip_icon);
                ResourceManagerEx.instance.LoadAsync<Sprite>(path, (sprite, code) =>
                {
                    icon.sprite = sprite;
                });
            }
        }
        #endregion

        public override void OnClose()
        {
            // The children are collected before detaching, and DetachChildren then empties the
            // root so the next OnShow starts with no entries.
            var goalItems = _targetRoot.GetChildren();
            for (int i = 0; i < goalItems.Length; ++i)
            {
                _targetPool.ReturnObjectToPool("targets", goalItems[i].gameObject);
            }
            _targetRoot.DetachChildren();
        }

        public override void OnShowAnimFinished()
        {

        }

        #region 按钮事件
        private void OnClickContinueBtn()
        {
            // Editor play has no level flow to return to, so the panel closes itself and play data
            // is cleared before the editor scene loads.
            if (Match3PlayData.GetInstance().GameState == Match3PlayData.PlayState.E_Editor)
            {
                UIManager.instance.CloseUI("LevelLose");
                Match3PlayData.GetInstance().ClearData();
                SceneManager.LoadScene("Landscape_Editor");
            }
            else
            {
                GameManager.instance.ExitLevel("LevelLose", false);
            }
        }

        private void OnClickCloseBtn()
        {
            UIManager.instance.CloseUI("LevelLose");
        }
        #endregion
    }
}
