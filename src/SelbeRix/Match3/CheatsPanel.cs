/*
 * Drives a debug panel for a running match-3 level, showing the level's group, name and id, the
 * live score with floating per-gain numbers, and the game speed. Level changes arrive through the
 * client event manager, while score gains come from the level's Score.OnAddScore event, which is
 * subscribed only while the panel is enabled. Buttons step Time.timeScale through a fixed table,
 * reload the scene, open the editor, force a reshuffle, or replace the selected cell's chip and
 * record it for replay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Match3.Display;
using SelbeRix.Match3.Editor;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class CheatsPanel : MonoBehaviour
    {
        public Text SpeedText = null;
        public Text LevelNameText = null;
        public Text ScoreText = null;
        public Text ScoreTextTemplete = null;

        private float[] _speedFactor = new float[] { 0.01f, 0.05f, 0.1f, 0.2f, 0.3f, 0.5f, 1, 2f, 3f, 10f, 30f, 100f };
        /// <summary>
        /// Index 6 is the 1x entry, so play starts at normal speed.
        /// </summary>
        private int _curSpeedFactorIdx = 6;

        bool isInit = false;

        private void Awake()
        {
            // Registered in Awake and removed in OnDestroy, so the level name updates even while
            // the panel is disabled.
            ClientEventManager.instance.RegisterEvent(ClientEventEnum.LogicLvChanged, RefushData);
        }
        private void OnDestroy()
        {
            ClientEventManager.instance.UnRegisterEvent(ClientEventEnum.LogicLvChanged, RefushData, true);
        }

        private void RefushData(ClientEvent p_event)
        {
            var level = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel;
            if (level == null)
                return;
            var groupName = level.Folder;
            // Keeps only the last folder segment: "Levels/Group3/" drops its trailing slash and
            // then becomes "Group3", while a path without a slash stays whole.
            if (!string.IsNullOrEmpty(groupName))
            {
                if (groupName.EndsWith("/"))
                {
                    groupName = groupName.Substring(0, groupName.Length - 1);
                }
                var groupIdx = groupName.LastIndexOf("/");
                if (groupIdx > -1 && groupIdx < groupName.Length - 1)
                {
                    groupName = groupName.Substring(groupIdx + 1);
                }
            }
            // A null or empty folder still leaves a leading slash, as in "/name-12".
            LevelNameText.text = $"{groupName}/{level.level_name}-{level.LevelId}";
        }

        private void OnEnable()
        {
            RefushData(null);
            SingletonDestroyOnLoad<LevelController>.Inst.Level.Score.OnAddScore += OnAddScore;
            // The total is set once here because OnAddScore only fires on later gains.
            ScoreText.text = SingletonDestroyOnLoad<LevelController>.Inst.Level.Score.totalScore.ToString();
        }

        private void OnDisable()
        {
            if (SingletonDestroyOnLoad<LevelController>.Inst.Level != null)
            {
                SingletonDestroyOnLoad<LevelController>.Inst.Level.Score.OnAddScore -= OnAddScore;
            }
        }

        void OnAddScore(Score score, int amount, Position? position)
        {
            if (ScoreText != null && score != null)
            {
                ScoreText.text = score.totalScore.ToString();
            }
            var txt = SpawnScoreText($"{amount}");
            // Without a board position, the floating number is placed at the world origin; its z
            // always comes from the template.
            var screePos = position.HasValue ? SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(position.Value) : Vector3.zero;
            screePos.z = ScoreTextTemplete.transform.position.z;
            txt.transform.position = screePos;
        }

        public void OnClickEditor()
        {
            gameObject.SetActive(false);
            // Time.timeScale is global and persists across scene loads, so it is reset to 1, and
            // the play data is cleared, before the editor scene loads.
            Time.timeScale = 1;
            SingletonBase<Match3PlayData>.GetInstance().ClearData();
            SceneManager.LoadScene("Landscape_Editor");
        }

        public void OnClickSpeedUp()
        {
            // Clamps at the last entry, 100x, rather than wrapping around.
            _curSpeedFactorIdx = Mathf.Min(_speedFactor.Length-1, ++_curSpeedFactorIdx);
            _curSpeedFactorIdx %= _speedFactor.Length;
            float cur = _speedFactor[_curSpeedFactorIdx];
            Time.timeScale = cur;
            this.SpeedText.text = $"{cur:0.00X}";
        }

        public void OnClickSpeedDown()
        {
            _curSpeedFactorIdx = Mathf.Max(0, --_curSpeedFactorIdx);
            _curSpeedFactorIdx %= _speedFactor.Length;
            float cur = _speedFactor[_curSpeedFactorIdx];
            Time.timeScale = cur;
            this.SpeedText.text = $"{cur:0.00}X";
        }

        public void OnClickAddLevel()
        {
        }

        public void OnClickMinusLevel()
        {
        }

        public void OnClickRestart()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void OnClickChip(int chipId)
        {
            // chipData
            var chipData = LevelManager.instance.GetChipData((uint)chipId);
            // An unknown chip id or a missing selected cell ends the click with no change.
            if (chipData == null)
            {
                return;
            }
            // Get chessboard & pos
            var chessBoard = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard;
            if (chessBoard.SelectedPos1 == null)
            {
                return;
            }

            // cell
            var cell = chessBoard.GetCell(chessBoard.SelectedPos1.Value, true);
            if (cell == null) return;

            // destory
            var oldChip = cell.GetChip(chipData.group_index);
            if (oldChip != null)
                oldChip.Destroy(new CellDestroyParam(eCellDestroyType.Matching), null, null);

            cell.SpawnChip(chipData, 0, eSpawnType.Default);

            chessBoard.ClearSelectedPos(false);

            // Logged as an MR_Replace record at the current frame with the cell coordinates and
            // chip id.
            SingletonDestroyOnLoad<ReplayWriter>.Inst.AddRecord(FrameSchedule.Inst.FrameCount, EMatch3RecordType.MR_Replace, (uint)cell.Pos.X, (uint)cell.Pos.Y, 0, 0, chipData.chip_id);
        }

        public void OnClickReshuffle()
        {
            if (SingletonDestroyOnLoad<FSMManager>.Inst.GameStateMachine.GetCurrentStateType() != GameStateMachine.eStateType.Reshuffle )
            {
                // ForceReshuffle is true only during the Enter call, so only code run inside that
                // call sees it.
                ReshuffleState.ForceReshuffle = true;

                SingletonDestroyOnLoad<FSMManager>.Inst.GameStateMachine.Enter(GameStateMachine.eStateType.Reshuffle);

                ReshuffleState.ForceReshuffle = false;
            }
        }

        System.Collections.Generic.List<GameObject> textPool = new System.Collections.Generic.List<GameObject>();

        Text SpawnScoreText(string msg, float during = 1)
        {
            GameObject go = null;
            foreach (var item in textPool)
            {
                if (!item.activeSelf)
                {
                    go = item;
                    break;
                }
            }

            // When every clone is active, a new one is made under the template's parent and kept
            // in the pool.
            if (go == null)
            {
                var go1 = ScoreTextTemplete.gameObject;
                go = Object.Instantiate(go1, go1.transform.parent);
                textPool.Add(go);
            }

            go.SetActive(true);

            var tex = go.GetComponent<Text>();
            tex.text = msg;

            // After during seconds (1 by default) the text is hidden, which frees it for reuse;
            // the object is passed in the complete-param array.
            LeanTween.delayedCall(during, o => {
                var arr = (object[])o;
                (arr[0] as GameObject).SetActive(false);
            }).setOnCompleteParam(new object[] { go });

            return tex;
        }
    }    
}
