/*
 * Creates, caches and hides editor UI panels loaded as prefabs from Resources under
 * "EditorUI/Panel/", keyed by panel name in totla_ui. Showing a panel clears the _showGrid flag,
 * and hiding one sets it again unless is_second is passed. A hidden panel either stays cached and
 * inactive or is destroyed and dropped from the cache; in both cases its pending UIWaitInstructor
 * is released. The tip and message helpers show a named panel, then cast its cached UIBase to the
 * concrete panel type to fill in content.
 */
using SelbeRix.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
    public class EditorUIMgr : MonoBehaviourSingleton<EditorUIMgr>
    {
        public GameObject ui_root;

        private string UI_path = "EditorUI/Panel/";
        //总UI表
        private Dictionary<string, UIBase> totla_ui = new Dictionary<string, UIBase>();

        public bool _showGrid = true;

        void Start()
        {

        }

        /// <summary>
        /// 初始化UI管理器
        /// </summary>
        public void InitUIManager()
        {
            // GameObject.Find only returns active objects; when the root is missing, the error is
            // logged and ui_root stays null.
            ui_root = GameObject.Find("Canvas_Editor");


            if (ui_root == null)
            {
                DebugWrapper.GetInstance().LogError("ui root not find");
            }

        }

        void Update()
        {

        }

        /// <summary>
        /// 展示UI
        /// </summary>
        public void ShowUI(string ui_name)
        {
            // The grid flag is cleared even if the panel fails to load below.
            ShowGridPanel(false);
            if (totla_ui.ContainsKey(ui_name))
            {
                // A destroyed Unity object compares equal to null, so its stale entry is dropped
                // and the prefab is loaded again.
                if (totla_ui[ui_name] == null)
                {
                    totla_ui.Remove(ui_name);
                }
                else
                {
                    totla_ui[ui_name].gameObject.SetActive(true);
                    return;
                }
            }
            GameObject temp_ui = Resources.Load(UI_path + ui_name) as GameObject;
            if (temp_ui == null)
            {
                DebugWrapper.GetInstance().LogError(string.Format("the{0} editor ui not find,check your config plase!", ui_name));
                // A missing prefab is logged and nothing is cached.
                return;
            }
            GameObject ui = Instantiate(temp_ui);
            ui.name = ui_name;
            ui.SetActive(true);
            // The prefab must carry a UIBase. Init runs once per instance, not when a cached panel
            // is reactivated.
            UIBase baseui = ui.GetComponent<UIBase>();
            baseui.Init();
            totla_ui.Add(ui_name, baseui);
        }

        /// <summary>
        /// 展示UI协程
        /// </summary>
        public UIWaitInstructor CoroutineShowUI(string ui_name)
        {
            UIWaitInstructor wait = null;
            // Expects any cached entry to be live and the prefab to exist.
            if (totla_ui.ContainsKey(ui_name))
            {
                totla_ui[ui_name].gameObject.SetActive(true);
                wait = totla_ui[ui_name].WaitInstructor;
            }
            else
            {
                GameObject temp_ui = Resources.Load(UI_path + ui_name) as GameObject;

                GameObject ui = Instantiate(temp_ui);
                ui.name = ui_name;
                ui.SetActive(true);
                UIBase baseui = ui.GetComponent<UIBase>();
                baseui.Init();
                totla_ui.Add(ui_name, baseui);
                wait = baseui.WaitInstructor;
            }
            ShowGridPanel(false);
            return wait;
        }


        /// <summary>
        /// 隐藏UI
        /// </summary>
        public void HideUI(string ui_name, bool is_hide = false, bool is_second = false)
        {
            // With is_second true, the grid flag is left unchanged.
            if (!is_second)
            {
                ShowGridPanel(true);
            }
            if (totla_ui.ContainsKey(ui_name))
            {
                // is_hide keeps the instance cached for the next ShowUI; otherwise it is destroyed
                // and removed, so the next show instantiates it fresh.
                if (is_hide)
                {
                    GameObject ui = totla_ui[ui_name].gameObject;
                    ui.SetActive(false);
                    UIBase ui_base = ui.GetComponent<UIBase>();
                    if (ui_base != null && ui_base._waitInstructor != null)
                    {
                        // Marks the pending wait instructor as no longer waiting and detaches it
                        // from the panel.
                        ui_base._waitInstructor._keepWaiting = false;
                        ui_base._waitInstructor = null;
                    }
                }
                else
                {
                    GameObject ui = totla_ui[ui_name].gameObject;
                    UIBase ui_base = ui.GetComponent<UIBase>();
                    if (ui_base != null && ui_base._waitInstructor != null)
                    {
                        ui_base._waitInstructor._keepWaiting = false;
                        ui_base._waitInstructor = null;
                    }
                    DestroyImmediate(ui);
                    totla_ui.Remove(ui_name);
                }
            }
        }

        /// <summary>
        /// 展示网格面板
        /// </summary>
        public void ShowGridPanel(bool is_show)
        {
            // Only stores the flag; nothing in this class draws the grid.
            _showGrid = is_show;
        }

        /// <summary>
        /// 展示tip提示
        /// </summary>
        public void ShowTip(string content, bool is_second = true)
        {
            ShowUI("UITipPanel");
            // The cast requires the UITipPanel prefab's UIBase to be an EditorTipPanel. If ShowUI
            // failed to load it, this key lookup throws.
            EditorTipPanel tippanel = (EditorTipPanel)totla_ui["UITipPanel"];
            tippanel.SetTipContent(content, is_second);

        }

        public void ShowTip(string content, int evet_id, ESaveType P_SaveType, bool is_second = true)
        {
            ShowUI("UITipPanel");
            EditorTipPanel tippanel = (EditorTipPanel)totla_ui["UITipPanel"];
            tippanel.SetTipContent(content, evet_id, P_SaveType, is_second);

        }

        public UIWaitInstructor ShowMsg(string content)
        {
            ShowUI("UIMsgPanel");
            EditorMsgPanel msgPanel = (EditorMsgPanel)totla_ui["UIMsgPanel"];
            // The panel's wait instructor is read before its content is set and is returned so the
            // caller can wait on the panel.
            UIWaitInstructor lWaitInstructor = msgPanel.WaitInstructor;
            msgPanel.SetTipContent(content, false);
            return lWaitInstructor;
        }
    }
}
