/*
 * Declares the MonoBehaviour panels whose serialized fields hold the UI references that
 * controllers read. Panel relays Unity's Start and OnDestroy calls as the onStart and onDestroy
 * events, which GameCtrl uses to drop its booster-count subscription.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace SelbeRix.Match3.UI
{
	/// <summary>
	/// Handlers added after Unity has called Start will not see onStart; onDestroy fires when the
	/// GameObject is destroyed.
	/// </summary>
	public abstract class Panel : MonoBehaviour
	{
		public event Action onStart;

		public event Action onDestroy;

		private void Start()
		{
			if (this.onStart != null)
			{
				this.onStart();
			}
		}

		private void OnDestroy()
		{
			if (this.onDestroy != null)
			{
				this.onDestroy();
			}
		}
	}

    public class BackgroundPanel : Panel
    {
        public RawImage imageHouseStart;

        public RawImage imageHouseEnd;
        public RawImage imageOutHouse;
        public RawImage imageRole;
    }

    /// <summary>
    /// GameCtrl treats objects ending in 1 as the light hammer slot and those ending in 2 as the
    /// heavy hammer slot. imageStars needs at least three entries.
    /// </summary>
    public class GamePanel : Panel
    {
        [Tooltip("The setting button")]
        public Button btnSetting;
        [Tooltip("The light hammer button")]
        public Button btnLightHammer;
        [Tooltip("The heavy hammer button")]
        public Button btnHeavyHammer;

        public GameObject objIcon1;
        public GameObject objIcon2;
        
        public GameObject objNumberBg1;
        public GameObject objNumberBg2;
        
        public GameObject objLockBg1;
        public GameObject objLockBg2;
        
        public Text textLightHammerNumber;

        public Text textHeavyHammerNumber;

        public GameObject addLightHammerObj;

        public GameObject addHeavyHammerObj;

        [Tooltip("The text of left step")]
        public Text textStep;

        [Tooltip("The text of level number")]
        public Text textLevel;

        [Tooltip("It's the line to separate")]
        public Image imageLine;

        /// <summary>
        /// FormerlySerializedAs keeps values saved under the field name goTargetTemplate; GameCtrl
        /// clones this template once per goal.
        /// </summary>
        [Tooltip("The template of the target complete check"), FormerlySerializedAs("goTargetTemplate")]
        public LevelGoalItemPanel targetTemplate;
        
        [Tooltip("The mask for shadow bg when boosters is selected")]
        public Image imageBoostersMask;

        [Tooltip("The images of star for the score")]
        public Image[] imageStars;
        
        [Tooltip("The slider of score")]
        public Slider sliderScore;

        [Tooltip("The sprite that use to light star")] 
        public Sprite spriteStar;
        
        [Tooltip("The root transform that layout the target")]
        public Transform targetGroup;

        [Tooltip("The target for collecting coin")] 
        public LevelGoalItemPanel targetCoin;

        public Button btnFinishLevel;
    }
    
    /// <summary>
    /// Serves both as a goal entry and as the coin counter, and its text must hold a number that
    /// GameCtrl parses.
    /// </summary>
    public class LevelGoalItemPanel : Panel
    {

        [Tooltip("The target icon")]
        public Image icon;
        [Tooltip("The complete check icon")]
        public Image check;
        [Tooltip("The left target num")]
        public Text text;
    }
}
