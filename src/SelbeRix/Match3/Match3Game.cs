/*
 * Starts a match-3 scene. On Start, a coroutine hands the scene roots to the spawner, sets up
 * display and level logic, and starts the frame schedule. It then waits for the level's display to
 * load, and afterwards starts the level and builds the game UI, background and state-machine
 * controllers. The static Instance points at this object from Awake until OnDestroy. The static
 * LoadEnd callback fires once all of this has finished.
 */
using SelbeRix.Match3.Display;
using SelbeRix.Match3.UI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3
{
    public class Match3Game : MonoBehaviour
    {
        public Camera camera;
        public Transform Root;
        public Transform HeroPowerRoot;
        [SerializeField] private GamePanel GamePanel;
        [SerializeField] private GameObject LoadingObj;
        [SerializeField] private BackgroundPanel BackgroundPanel;
        public SpriteMask chessboardMask;
        private Canvas m_UiRoot;

        public static System.Action LoadEnd = null;

        public GameCtrl GameCtrl { get; private set; }
        public BackgroundCtrl BackgroundCtrl { get; private set; }

        public static Match3Game Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
            LoadingObj.SetActive(false);
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        private void Start()
        {
            StartCoroutine(LoadLevel());
        }

        public IEnumerator LoadLevel()
        {
            // Defers all loading by one frame.
            yield return null;

            Shader.SetGlobalVector("_WorldPos", new Vector4(-10000, 10000, -10000, 10000));

            Spawner.Inst.Root = Root;
            Spawner.Inst.HeroPowerRoot = HeroPowerRoot;
            LevelDisplayController.Inst.Setup();

            LevelController.Inst.Setup();

            FrameSchedule.Inst.Start();

            // LevelController setup must come before this wait so that Level exists. The level
            // itself starts only after its display has loaded.
            yield return LevelDisplayController.Inst.LoadLevel(LevelController.Inst.Level);

            LevelController.Inst.Start();
            GameCtrl = new GameCtrl();
            GameCtrl.Init(GamePanel,LevelController.Inst.Level.LevelGoal);
            BackgroundCtrl = new BackgroundCtrl();

            BackgroundCtrl.Init(BackgroundPanel, null,camera);
            FSMManager.Inst.Setup(LevelController.Inst.Level.ChessBoard);
            // The editor's test-play has its cheats: E shows or hides their panel.
            if (Match3PlayData.GetInstance().GameState == Match3PlayData.PlayState.E_Editor)
            {
                new Cheats();
            }
            // This is raised last, so listeners find GameCtrl, BackgroundCtrl and the state
            // machine already set up.
            LoadEnd?.Invoke();
        }
    }
}
