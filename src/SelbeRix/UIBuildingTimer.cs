/*
 * Manages a fixed pool of construction timer panels, each serving one building at a time. OnInit
 * wraps every panel in _timerPanels in a TimerItem. OpenTimerPanel takes the first free item,
 * records the building id to item index in _buildingDic, and starts a one-second coroutine that
 * advances the slider. When the time is up, the coroutine swaps the timer for a Complete button.
 * Skip and Complete forward the item's building id to BuildingManager. CloseTimerPanel stops the
 * coroutine, frees the item and moves the panel aside, so _active and _buildingDic must change
 * together for a panel to be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using LuaFramework;
using SelbeRix.Common;

namespace SelbeRix
{
    public class UIBuildingTimer : UIBase
    {
        public class TimerItem
        {
            public GameObject _timerPanel;
            public GameObject _timer;
            public Button _complete;
            public Button _skip;
            public Text _timerText;
            public Slider _timerSlider;
            public bool _active;
            public IEnumerator _timerCoroutine;
            public int _buildingId;
        }


        public List<GameObject> _timerPanels = new List<GameObject>();
        private List<TimerItem> _timerItems = new List<TimerItem>();

        /// <summary>
        /// Maps building id to an index in _timerItems. SetTimerPos and CloseTimerPanel find panels
        /// only through this map.
        /// </summary>
        private Dictionary<int, int> _buildingDic = new Dictionary<int, int>();

        public override void OnClose()
        {
		}

        public override void OnInit()
        {
            foreach (var timePanel in _timerPanels)
            {
                TimerItem item = new TimerItem();
                item._active = false;
                item._timerPanel = timePanel;
                item._timer = timePanel.transform.Find("Timer").gameObject;
                item._complete = timePanel.transform.Find("Complete").GetComponent<Button>();
                item._skip = item._timer.transform.Find("Btn_Skip").GetComponent<Button>();
                item._timerSlider = item._timer.transform.Find("Slider_Timer").GetComponent<Slider>();
                item._timerText = item._timer.transform.Find("Text_Timer").GetComponent<Text>();
                _timerItems.Add(item);
            }
        }

        public void OpenTimerPanel(int buildingId, int maxTime, int currentTime)
        {
            for (int i = 0; i < _timerItems.Count; i++)
            {
                TimerItem item = _timerItems[i];
                // When every panel is active, the request is dropped and nothing is shown. A
                // building id that is already in _buildingDic makes Add throw.
                if (!item._active)
                {
                    item._active = true;
                    item._buildingId = buildingId;
                    _buildingDic.Add(buildingId, i);
                    item._timerCoroutine = CalculateTime(i, maxTime, currentTime);
                    StartCoroutine(item._timerCoroutine);
                    break;
                }
            }
        }

        public void CloseTimerPanel(int buildingId)
        {
            // Throws KeyNotFoundException for an id that has no open panel.
            int index = _buildingDic[buildingId];
            TimerItem item = _timerItems[index];
            item._active = false;
            item._buildingId = 0;
            StopCoroutine(item._timerCoroutine);
            item._timerCoroutine = null;
            item._timerPanel.SetActive(false);
            // Besides being deactivated, the panel is parked at (-2000, -2000) until SetTimerPos
            // places it again.
            item._timerPanel.transform.localPosition = new Vector3(-2000, -2000, 0);
            _buildingDic.Remove(buildingId);
        }

        private void InitTimerState(int index, bool state)
        {
            _timerItems[index]._timerPanel.SetActive(true);
            // A state of false shows the running timer with its Skip button. A state of true shows
            // only the Complete button.
            _timerItems[index]._timer.gameObject.SetActive(!state);
            _timerItems[index]._complete.gameObject.SetActive(state);

            if (state)
            {
                // Earlier listeners are cleared each time a panel is opened, so a reused panel
                // fires only its current handler.
                _timerItems[index]._complete.onClick.RemoveAllListeners();
                _timerItems[index]._complete.onClick.AddListener(
                    () => { CompleteBuilding(index); }
                    );
            }
            else
            {
                _timerItems[index]._skip.onClick.RemoveAllListeners();
                _timerItems[index]._skip.onClick.AddListener(() => { SkipWait(index); });
            }
        }

        private void InitTimerSlider(int index, int maxTime)
        {
            // The slider's upper bound is maxTime. UpdateTimer sets its value to the elapsed
            // currentTime.
            _timerItems[index]._timerSlider.maxValue = maxTime;
        }

        public IEnumerator CalculateTime(int index, int maxTime, int currentTime)
        {
            InitTimerSlider(index, maxTime);
            InitTimerState(index, false);
            // currentTime counts up once a second toward maxTime. With maxTime 5 and currentTime
            // 3, the timer shows 3 and then 4, and after two seconds Complete appears. If
            // currentTime already reaches maxTime, Complete shows at once.
            while (maxTime - currentTime > 0)
            {
                UpdateTimer(index, currentTime, Util.FormatTime(currentTime));
                yield return new WaitForSeconds(1f);
                currentTime += 1;
            }
            InitTimerState(index, true);
        }

        private void UpdateTimer(int index, int value, string text)
        {
            _timerItems[index]._timerSlider.value = value;
            _timerItems[index]._timerText.text = text;
        }

        private void SkipWait(int index)
        {
            MonoBehaviourSingleton<BuildingManager>.instance.SkipBuildingConstruct(_timerItems[index]._buildingId);
        }

        private void CompleteBuilding(int index)
        {
            MonoBehaviourSingleton<BuildingManager>.instance.DoneConstruct(_timerItems[index]._buildingId);
        }

        public void SetTimerPos(int index, Vector2 pos)
        {
            _timerItems[_buildingDic[index]]._timerPanel.transform.localPosition = pos; // index: the building id NormalBuilding passes
        }

        public override void OnShow(params object[] param)
        {
		}

        public override void OnShowAnimFinished()
        {
		}
	}
}
