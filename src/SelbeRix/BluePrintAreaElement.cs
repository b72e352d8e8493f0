/*
 * Builds one blueprint area the first time it is needed. It loads the area config and its prefab
 * from Resources, instantiates the prefab under a mask, and wires up every BluePrintItem and
 * BluePrintFiller inside it. Item visibility is refreshed when the area is built and again
 * whenever the blueprint UI's open callback fires. Fillers for items already recorded by map logic
 * are shown. Callers can fade in a single filler, or zoom the whole prefab toward an item and
 * back. InitBluePrintArea must run first, because the other methods use the fields it sets.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Config;
using SelbeRix.Common;

namespace SelbeRix
{
    public class BluePrintAreaElement : MonoBehaviour
    {
        const string PREFAB_PATH = "BluePrint/Area/";

        public Transform _mask;
        public Text _title;
        public GameObject _waitForDesign;
        public Text _number;
        /// <summary>
        /// Maps each filler's _itemId to its component. Entries are added once per built prefab,
        /// and Dictionary.Add throws if a prefab holds two fillers with the same id.
        /// </summary>
        Dictionary<string,BluePrintFiller> _fillItemDic = new Dictionary<string, BluePrintFiller>();
        private PBBluePrintAreaConfig _config;
        BluePrintItem[] _items;
        private GameObject _bluePrint;
        List<string> _fillItems;
        int _areaId;
        PBBluePrintData _data;

        // Use this for initialization
        void Start()
        {
        }
        /// <summary>
        /// Blueprint data and the filled-item list are reloaded on every call. The prefab, lookup
        /// table and callback subscription are set up only on the first call, so later calls update
        /// _data and _fillItems without redrawing the fillers.
        /// </summary>
        public void InitBluePrintArea(int id)
        {
            _data = LogicSingleton<PlayerLogic>.GetInstance().MapLogic.GetBluePrintData(id);
            _fillItems = LogicSingleton<PlayerLogic>.GetInstance().MapLogic.GetBluePrintFillItems(id);
            _areaId = id;
            if (null == _bluePrint)
            {
                _config = MonoBehaviourSingleton<GameConfigManager>.instance.GetISheetById<PBBluePrintAreaConfig>(id);
                if (_config != null)
                {
                    // The prefab path is the folder plus the config id; for example, area config
                    // id 3 loads BluePrint/Area/3.
                    var prefab = Resources.Load<GameObject>(PREFAB_PATH + _config.id);

                    if (prefab != null)
                    {
                        _bluePrint = Instantiate(prefab, _mask);
                        // Passing true includes inactive children, so items that JudgeState has
                        // hidden are still found.
                        _items = _bluePrint.GetComponentsInChildren<BluePrintItem>(true);
                        foreach (var item in _items)
                        {
                            item.SetArea(this);
                            item.JudgeState();
                        }
                        BluePrintFiller[] fillItems = _bluePrint.GetComponentsInChildren<BluePrintFiller>(true);
                        foreach (var fillItem in fillItems)
                        {
                            _fillItemDic.Add(fillItem._itemId, fillItem);
                        }
                        _title.text = _config.areaName;
                        // Subscribed once per built prefab and removed again in OnDestroy.
                        UIBluePrint._openCallback += UpdateItem;
                        UpdateFiller();
                    }
                }
            }
        }

        public void UpdateItem()
        {
            foreach (var item in _items)
            {
                item.JudgeState();
            }
            // The waiting-for-design marker stays visible while the area's blueprint data is not
            // marked done.
            _waitForDesign.SetActive(!_data.done);
            
        }
        /// <summary>
        /// For each recorded fill item present in this prefab, shows its filler instantly. The one
        /// whose id equals ignore is hidden instead. Ids with no matching filler are only logged.
        /// </summary>
        public void UpdateFiller(string ignore = null)
        {
            if (_fillItems != null && _fillItems.Count > 0)
            {
                foreach (var item in _fillItems)
                {
                    if (_fillItemDic.ContainsKey(item))
                    {
                        if (!string.IsNullOrEmpty(ignore) && ignore == item)
                        {
                            _fillItemDic[item].Hide();
                        }
                        else
                        {
                            _fillItemDic[item].Show(true);
                        }
                    }
                    else
                    {
                       LuaFramework.Util.Log("不存在BluePrintItem ID : " + item);
                    }
                }
            }
        }
        public void ShowFillItem(string id)
        {
            if (_fillItemDic.ContainsKey(id))
            {
                _fillItemDic[id].Show();
            }
            else
            {
                LuaFramework.Util.LogError(string.Format("the blueprint area {0} doesn't contain the fillItem in id {1}", _areaId, id));
            }
        }
        public void MoveArea(BluePrintItem item)
        {
            // Moves the prefab by minus twice the item's local offset while scaling to 2, which
            // keeps the item centred. An item at (50, 20) sends the prefab to (-100, -40).
            var target = item.transform.localPosition * -2f;
            _bluePrint.transform.DOLocalMove(target, 0.5f);
            _bluePrint.transform.DOScale(2f, 0.3f);
        }
        /// <summary>
        /// Reverses MoveArea by tweening position back to zero and scale back to 1.
        /// </summary>
        public void RestArea()
        {
            _bluePrint.transform.DOLocalMove(Vector3.zero, 0.5f);
            _bluePrint.transform.DOScale(1f, 0.5f);
        }
        void OnDestroy()
        {
            UIBluePrint._openCallback -= UpdateItem;
        }
        // Update is called once per frame
        void Update()
        {

        }
    }
}
