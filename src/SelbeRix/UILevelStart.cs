/*
 * Shows a level-start banner with the current level's goal icons and counts, plus a Spine hero
 * figure. OnInit caches the window, its canvas group, the hero and the goal template, and builds
 * an icon pool. OnShow looks up the goals for Match3PlayData's current level index and fills the
 * grid, and OnClose returns the icons to the pool. The open and close animations move and fade the
 * window and the hero together.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LuaFramework;
using SelbeRix.Match3;
using SelbeRix.Config;
using SelbeRix.Common;
using Spine.Unity;
using Spine;

namespace SelbeRix
{
    public class UILevelStart : UIBase
    {
        Transform _targetRoot = null;
        GameObject _targetPrefab = null;
        GameObjectPool _targetPool = null;

        RectTransform _wndRoot = null;
        RectTransform _heroRoot = null;

        CanvasGroup _wndCanvas = null;
        SkeletonGraphic _heroGraphic = null;

        public UILevelStart() 
        {
        }

        public override void OnInit()
        {
            _wndRoot = transform.Find("bg") as RectTransform;
            _wndCanvas = _wndRoot.GetComponent<CanvasGroup>();
            _heroRoot = transform.Find("hero") as RectTransform;
            _heroGraphic = _heroRoot.GetComponent<SkeletonGraphic>();

            _targetRoot = transform.Find("bg" + "/" + "goals");
            _targetPrefab = transform.Find("bg" + "/" + "goal_template").gameObject;

            _targetPool = GetPool("targets", _targetPrefab, 1, 10);
        }

        /// <summary>
        /// Starts with the window transparent and the hero off-screen at x -1500 with 30% alpha.
        /// Over 0.68 s the window slides to y 0 and fades in, while the hero moves to x -652 and
        /// becomes opaque. Only the window tween is returned for waiting, and the others share its
        /// duration.
        /// </summary>
        public override PlayAnimYield OpenAnim()
        {
            _wndCanvas.alpha = 0;
            _heroRoot.anchoredPosition = new Vector2(-1500f, -647f);
            _heroGraphic.color = new Color(1f, 1f, 1f, 0.3f);
            var t1 = _wndRoot.DOAnchorPosY(0, 0.68f)
                .SetEase(Ease.OutBack);

            _wndCanvas.DOFade(1f, 0.68f)
                .SetEase(Ease.InOutQuad);

            _heroRoot.DOAnchorPosX(-652, 0.68f)
                .SetEase(Ease.OutBack);
            _heroGraphic.DOFade(1f, 0.68f)
                .SetEase(Ease.InOutQuad);

            return YieldTween(t1);
        }

        /// <summary>
        /// Sets the open pose first so the exit always starts from it. Then, over 0.68 s, the
        /// window rises to y 198 and fades out, and the hero returns to x -1500 at 30% alpha.
        /// </summary>
        public override PlayAnimYield CloseAnim()
        {
            _wndCanvas.alpha = 1;
            _heroRoot.anchoredPosition = new Vector2(-652f, -647f);
            _heroGraphic.color = new Color(1f, 1f, 1f, 1f);
            var t1 = _wndRoot.DOAnchorPosY(198, 0.68f)
                .SetEase(Ease.OutBack);

            _wndCanvas.DOFade(0f, 0.68f)
                .SetEase(Ease.InOutQuad);

            _heroRoot.DOAnchorPosX(-1500, 0.68f)
                .SetEase(Ease.OutBack);
            _heroGraphic.DOFade(0.3f, 0.68f)
                .SetEase(Ease.InOutQuad);

            return YieldTween(t1);
        }

        /// <summary>
        /// Goals are reached through level setup, then level file, then level goal. A missing link
        /// leaves the grid empty.
        /// </summary>
        public override void OnShow(params object[] param)
        {
            int levelIndex = SingletonBase<Match3PlayData>.GetInstance().CurLevelIndex;
            PBLevelSetup levelSetup = LevelManager.GetInstance().GetLevelSetup(levelIndex);
            if (levelSetup != null)
            {
                var levelSetting = LevelManager.instance.GetLevelFile(levelSetup.level_file);
                if (levelSetting != null)
                {
                    PBLevelGoal goal = levelSetting.level_goal;
                    if (goal != null)
                    {
                        LoadTarget(goal);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one pooled icon per goal that has a nonzero number and chip data with at least
        /// one grade resource. The count goes in the "num" child, and the sprite is filled in when
        /// the async load returns.
        /// </summary>
        void LoadTarget(PBLevelGoal goals)
        {
            for (int i = 0; i < goals.collections.Count; ++i)
            {
                var item = goals.collections[i];
                var chipData = LevelManager.instance.GetChipData(item.chip_id);
                if (chipData == null || chipData.grade_resource.Count < 1)
                {
                    continue;
                }

                uint num = item.number;
                if (num == 0)
                {
                    continue;
                }

                string spriteName = chipData.grade_resource[0];
                var GoalItem = _targetPool.NextAvailableObject();
                GoalItem.transform.SetParent(_targetRoot);
                GoalItem.transform.localPosition = Vector3.zero;
                GoalItem.transform.localScale = Vector3.one;
                GoalItem.transform.Find("num").GetComponent<Text>().text = num.ToString();
                var sprite = GoalItem.GetComponent<Image>();
                var iconPath = string.Format("arts/ui/chipicons/{0}.png", spriteName);
                MonoBehaviourSingleton<ResourceManagerEx>.instance.LoadAsync<Sprite>(iconPath, (px, code) =>
                {
                    sprite.sprite = px;
                });
            }
        }

        public override void OnShowAnimFinished()
        {
        }

        /// <summary>
        /// Returns every goal icon to the "targets" pool and detaches them, so the next OnShow
        /// fills an empty grid.
        /// </summary>
        public override void OnClose()
        {
            Transform[] targets = EditorTransformExtend.GetChildren(_targetRoot);
            for (int i = 0; i < targets.Length; ++i)
            {
                _targetPool.ReturnObjectToPool("targets", targets[i].gameObject);
            }
            _targetRoot.DetachChildren();
        }
    }
}
