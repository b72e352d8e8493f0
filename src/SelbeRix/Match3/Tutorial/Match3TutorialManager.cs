namespace SelbeRix.Match3.Tutorial
{
    using SelbeRix.Common;
    using SelbeRix.Common.ClientEvents;
    using SelbeRix.Config;
    using UnityEngine;

    /// <summary>
    /// Runs the match-3 tutorial's coroutines and knows the camera the cells are drawn with. A level whose id names a
    /// PBTutorial starts it when the level starts, unless the level is replayed or already passed (and not repeat).
    /// </summary>
    public class Match3TutorialManager : MonoBehaviourSingleton<Match3TutorialManager>
    {
        [SerializeField] private Camera _cellCamera;

        private void Awake()
        {
            ClientEventManager.GetInstance().RegisterEvent(ClientEventEnum.LogicLvChanged, OnLevelStart);
        }

        private void OnDestroy()
        {
            ClientEventManager.GetInstance().UnRegisterEvent(ClientEventEnum.LogicLvChanged, OnLevelStart, true);
        }

        private void OnLevelStart(ClientEvent evt)
        {
            Match3PlayData data = SingletonBase<Match3PlayData>.GetInstance();
            PBTutorial tutorial = MonoBehaviourSingleton<GameConfigManager>.GetInstance().GetSSheetById<PBTutorial>(evt.GetParameter<string>(0));
            if (tutorial == null || data.ReplayData != null || data.GameState == Match3PlayData.PlayState.E_Editor
                || (!tutorial.repeat && LogicSingleton<PlayerLogic>.GetInstance().PlayerData.current_level_no != data.CurLevelIndex))
                return;
            MonoBehaviourSingleton<SelbeRix.Tutorial.TutorialManager>.GetInstance().StartTutorial(tutorial, null, new Match3TutorialProcessor());
        }

        /// <summary>Unless set in the scene, the level's camera (Match3Game.camera).</summary>
        public Camera CellCamera
        {
            get
            {
                if (_cellCamera == null)
                {
                    Match3Game game = FindObjectOfType<Match3Game>();
                    if (game != null)
                        _cellCamera = game.camera;
                }
                return _cellCamera;
            }
        }
    }
}
