/*
 * Represents one clickable part of a blueprint, shown only once its linked quest is completed. In
 * Awake it reads its item config using the inspector-set _configId and loads a matching item
 * prefab. The owning area then attaches itself through SetArea and calls JudgeState. Clicks are
 * forwarded to the blueprint UI's click callback together with this item.
 */
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Config;
using SelbeRix.Common;

namespace SelbeRix
{
    public class BluePrintItem : MonoBehaviour
    {
        const string ITEM_PATH = "BluePrint/Item/";

        public int _configId;
        public GameObject ItemPrefab
        {
            get
            {
                return _itemPrefab;
            }
        }
        public PBBluePrintItemConfig Config
        {
            get
            {
                return _config;
            }
        }
        public BluePrintAreaElement AreaElement
        {
            get
            {
                return _areaElement;
            }
        }
        Button _btn;
        private PBBluePrintItemConfig _config;
        GameObject _itemPrefab;

        BluePrintAreaElement _areaElement;
        // Use this for initialization
        void Start()
        {
            _btn = GetComponent<Button>();
            _btn.onClick.AddListener(()=> 
            {
                UIBluePrint._clickCallback(this);
            });
        }

        void Awake()
        {
            InitBluePrintItem();
        }

        /// <summary>
        /// Uses the config found for _configId. If no config is found, _config stays null and
        /// JudgeState later leaves the object as it is.
        /// </summary>
        private void InitBluePrintItem()
        {
            _config = MonoBehaviourSingleton<GameConfigManager>.instance.GetISheetById<PBBluePrintItemConfig>(_configId);
            if (_config != null)
            {
                // The item prefab path is BluePrint/Item/ plus the config id; the result is null
                // if no such resource exists.
                _itemPrefab = Resources.Load<GameObject>(ITEM_PATH + _config.id);
            }
        }
        public void SetArea(BluePrintAreaElement area)
        {
            _areaElement = area;
        }
        /// <summary>
        /// With no config, does nothing. Otherwise the object is active only when a task record
        /// exists for the config's questId and that record is in the TS_Completed state.
        /// </summary>
        public void JudgeState()
        {
            if (_config != null)
            {
                var task = LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.GetTaskRecord(_config.questId);
                if (task == null || task.task_state != ETaskXState.TS_Completed)
                {
                    this.gameObject.SetActive(false);
                  
                }
                else
                {
                    this.gameObject.SetActive(true);
                }
            }
        }
        // Update is called once per frame
        void Update()
        {

        }
    }
}
