namespace SelbeRix.Match3.Tutorial
{
    using SelbeRix.Common;
    using UnityEngine;

    /// <summary>
    /// Runs the match-3 tutorial's coroutines and knows the camera the cells are drawn with.
    /// </summary>
    public class Match3TutorialManager : MonoBehaviourSingleton<Match3TutorialManager>
    {
        [SerializeField] private Camera _cellCamera;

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
