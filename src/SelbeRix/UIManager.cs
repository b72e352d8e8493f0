/*
 * Queues load, open and close work for each UI by name and runs it from Update, one command per
 * name at a time. OpenUI, PreloadUI and CloseUI append commands to a per-name linked list. Each
 * frame, Update starts the head of every list and, on later frames, polls it until it reports done
 * and is dropped. Loading instantiates the prefab, moves it to one of four canvases chosen by the
 * UI, and keeps it hidden in _uis until an open command shows it. Coroutines can wait on the
 * returned OpenYield, CloseYield or DialogYield, which the commands release.
 */
using UnityEngine;
using SelbeRix.Common;
using System.Collections.Generic;
using System;
using XLua;
namespace SelbeRix
{
    public class UIManager : MonoBehaviourSingleton<UIManager>
    {
        /// <summary>
        /// A command is started once and then polled each frame. When Update returns true, the
        /// command is removed from its queue.
        /// </summary>
        private interface IUICommand
        {
            bool IsStarted { get; set; }
            void StartExcute(UIManager manager);
            bool Update(UIManager manager);
        }

        private class UILoadCommand : IUICommand
        {
            public string UIName;

            public OpenYield OpenYield;

            public bool IsStarted { get; set; }

            private bool _loadEnd = false;
            /// <summary>
            /// Every early exit sets _loadEnd so the queue can move on. OpenYield is null for
            /// commands queued by PreloadUI.
            /// </summary>
            public void StartExcute(UIManager manager)
            {
                _loadEnd = false;
                // The root canvas is looked up once and cached on the manager. If no object named
                // "Canvas" exists, nothing loads.
                if (manager._rootCanvas == null)
                {
                    manager._rootCanvas = GameObject.Find("Canvas");
                    if (manager._rootCanvas == null)
                    {
                        if (this.OpenYield != null)
                            this.OpenYield.notLoad = false;
                        _loadEnd = true;
                        return;
                    }
                }

                UIBase ui;
                if (manager._uis.TryGetValue(UIName, out ui))
                {
                    if (this.OpenYield != null)
                        this.OpenYield.notLoad = false;
                    _loadEnd = true;
                    return;
                }
                // A name that is already being loaded is treated as done rather than loaded twice.
                if (manager._loadingUI.Contains(UIName))
                {
                    if (this.OpenYield != null)
                        this.OpenYield.notLoad = false;
                    _loadEnd = true;
                    return;
                }
                // The name is marked before the asynchronous load starts, so OpenUI and PreloadUI
                // don't queue another load for it.
                manager._loadingUI.Add(UIName);
                string path = string.Format("arts/ui/panel/{0}.prefab", UIName);
                // Update keeps returning false until this callback reaches EndLoad and sets
                // _loadEnd.
                MonoBehaviourSingleton<ResourceManagerEx>.GetInstance().LoadAsync<GameObject>(path, (prefab, code) =>
                {
                    EndLoad(prefab, manager);
                });
            }

            public bool Update(UIManager manager)
            {
                return _loadEnd;
            }

            /// <summary>
            /// Clears the loading mark so a later request can retry, and releases the load part of
            /// the waiting yield.
            /// </summary>
            private void FailLoad(UIManager manager)
            {
                manager._loadingUI.Remove(UIName);
                if (this.OpenYield != null)
                    this.OpenYield.notLoad = false;
                _loadEnd = true;
            }

            private void EndLoad(GameObject prefab, UIManager manager)
            {
                if (prefab == null)
                {
                    FailLoad(manager);
                    return;
                }
                var obj = GameObject.Instantiate(prefab, manager._rootCanvas.transform);
                if (obj == null)
                    return;
                obj.name = UIName;
                // The UIBase may sit on a child of the prefab root rather than on the root itself.
                UIBase ui = obj.GetComponentInChildren<UIBase>();
                if (ui == null)
                {
                    GameObject.Destroy(obj);
                    FailLoad(manager);
                    return;
                }
                // The UI's Canvas value indexes the four canvases found at startup; the root
                // canvas was only a temporary parent.
                obj.transform.SetParent(manager._rootCanvases[ui.Canvas]);
                manager._uis.Add(UIName, ui);
                ui.UIName = UIName;
                ui.Init();
                // A loaded UI stays hidden until an open command activates it.
                obj.SetActive(false);
                manager._loadingUI.Remove(UIName);
                if (this.OpenYield != null)
                    this.OpenYield.notLoad = false;
                _loadEnd = true;
            }
        }

        private class UIOpenCommand : IUICommand
        {
            public string UIName;

            public OpenYield OpenYield;

            public object[] Params;

            public bool IsStarted { get; set; }

            private UIBase.PlayAnimYield _yield;
            private UIBase _ui;

            /// <summary>
            /// If the load failed, the UI is absent. Only the open part of the yield is released,
            /// and Update ends the command on its first poll.
            /// </summary>
            public void StartExcute(UIManager manager)
            {
                if (!manager._uis.TryGetValue(UIName, out _ui))
                {
                    this.OpenYield.notOpen = false;
                    return;
                }
                // Opening is set and the name recorded before OnShow, so IsShow and IsUIOpened
                // already report true while OnShow runs.
                _ui.State = eUIState.Opening;
                if (!manager._openedUI.Contains(UIName))
                {
                    manager._openedUI.Add(UIName);
                }
                _ui.gameObject.SetActive(true);
                _ui.SetupLayer();
                _ui.OnShow(Params);
                _yield = _ui.OpenAnim();
                // With no open animation, the UI counts as opened at once.
                if (_yield == null)
                {
                    _ui.State = eUIState.Opened;
                    _ui.OnShowAnimFinished();
                    this.OpenYield.notOpen = false;
                    return;
                }
            }

            public bool Update(UIManager manager)
            {
                if (!this.OpenYield.notOpen)
                    return true;
                // Polls until the open animation's yield stops waiting, then runs the same
                // finishing steps as the no-animation case.
                if (_yield == null || !_yield._keepWating)
                {
                    _ui.State = eUIState.Opened;
                    _ui.OnShowAnimFinished();
                    this.OpenYield.notOpen = false;
                    return true;
                }

                return false;
            }
        }

        private class UICloseCommand : IUICommand
        {
            public string UIName;

            public CloseYield CloseYield;

            public Action OnClosed;

            public bool IsStarted { get; set; }

            private UIBase.PlayAnimYield _yield;
            private UIBase _ui;
            /// <summary>
            /// For a UI that isn't loaded, this only releases the caller's yield or callback; state
            /// and _openedUI are left untouched.
            /// </summary>
            public void StartExcute(UIManager manager)
            {
                if (!manager._uis.TryGetValue(UIName,out _ui))
                {
                    EndClose(manager);
                    return;
                }
                _ui.State = eUIState.Closing;
                _yield = _ui.CloseAnim();
                if (_yield == null)
                {
                    EndCloseLoaded(manager);
                    return;
                }
            }

            /// <summary>
            /// Shared ending for a close on a loaded UI. It runs at once when there is no
            /// animation, or from Update after the animation ends.
            /// </summary>
            private void EndCloseLoaded(UIManager manager)
            {
                _ui.OnClose();
                _ui.gameObject.SetActive(false);
                _ui.State = eUIState.Closed;
                if (manager._openedUI.Contains(UIName))
                {
                    manager._openedUI.Remove(UIName);
                }
                // Ends any DialogYield for this name, so a dialog wait finishes only through a
                // real close.
                manager.TryEndDialogUIIfExist(UIName);
                EndClose(manager);
            }

            public bool Update(UIManager manager)
            {
                // True when StartExcute already ended the close, since EndClose cleared this flag
                // there.
                if (CloseYield != null && !CloseYield._keepWating)
                {
                    EndClose(manager);
                    return true;
                }
                // A null _yield means StartExcute already finished the close, either with no
                // animation or with no loaded UI.
                if (_yield == null)
                    return true;
                if (!_yield._keepWating)
                {
                    EndCloseLoaded(manager);
                    return true;
                }

                return false;
            }

            void EndClose(UIManager manager)
            {
                if (CloseYield != null)
                {
                    CloseYield._keepWating = false;
                }

                if (OnClosed != null)
                {
                    OnClosed();
                }
            }
        }

        /// <summary>
        /// Keeps waiting until both the load part and the open part are released. OpenUI clears
        /// notLoad up front when no load is needed.
        /// </summary>
        public class OpenYield : CustomYieldInstruction
        {
            public bool notLoad = true;

            public bool notOpen = true;

            public override bool keepWaiting
            {
                get
                {
                    return this.notLoad || this.notOpen;
                }
            }
        }

        public class CloseYield : CustomYieldInstruction
        {
            public bool _keepWating = true;
            public override bool keepWaiting
            {
                get
                {
                    return _keepWating;
                }
            }
        }

        public class DialogYield : CustomYieldInstruction
        {
            public bool _keepWaiting = true;

            public override bool keepWaiting
            {
                get
                {
                    return _keepWaiting;
                }
            }
        }
        /// <summary>
        /// Parent used only while instantiating loaded prefabs.
        /// </summary>
        GameObject _rootCanvas = null;
        /// <summary>
        /// Holds the four canvases named Canvas0 to Canvas3, filled at singleton creation; any that
        /// aren't found stay null.
        /// </summary>
        Transform[] _rootCanvases = null;

        public Transform GetRootCanvas(int idx)
        {
            // An out-of-range index gives null. An in-range index can also give null if that
            // canvas was missing.
            if (idx < 0 || idx >= _rootCanvases.Length)
                return null;
            return _rootCanvases[idx];
        }

        /// <summary>
        /// 是否关闭玩家的输入
        /// </summary>
        public bool DisableInput = false;

        /// <summary>
        /// 每个界面自己独占的命令
        /// </summary>
        Dictionary<string, LinkedList<IUICommand>> _cmds = new Dictionary<string, LinkedList<IUICommand>>();

        /// <summary>
        /// Holds the same queues as _cmds, kept in a list so Update can iterate them by index.
        /// Queues are never removed, so a name keeps its queue once created.
        /// </summary>
        List<LinkedList<IUICommand>> _cmdArrays = new List<LinkedList<IUICommand>>();

        /// <summary>
        /// 已加载的UI
        /// </summary>
        Dictionary<string, UIBase> _uis = new Dictionary<string, UIBase>();

        /// <summary>
        /// 已经打开的UIName
        /// </summary>
        HashSet<string> _openedUI = new HashSet<string>();

        /// <summary>
        /// 防止重入加载
        /// </summary>
        HashSet<string> _loadingUI = new HashSet<string>();

        /// <summary>
        /// Maps each UI name to the single DialogYield handed out by OpenDialogUI.
        /// </summary>
        Dictionary<string, DialogYield> _dialogUIYields = new Dictionary<string, DialogYield>();

        protected override void OnSingletonCreate()
        {
            base.OnSingletonCreate();
            _rootCanvases = new Transform[4];
            GameObject canvas = GameObject.Find("Canvas0");
            if (canvas != null)
                _rootCanvases[0] = canvas.transform; 
            GameObject canvas1 = GameObject.Find("Canvas1");
            if (canvas1 != null)
                _rootCanvases[1] = canvas1.transform;
            GameObject canvas2 = GameObject.Find("Canvas2");
            if (canvas2 != null)
                _rootCanvases[2] = canvas2.transform;
            GameObject canvas3 = GameObject.Find("Canvas3");
            if (canvas3 != null)
                _rootCanvases[3] = canvas3.transform;
        }

        /// <summary>
        /// One yield per UI name, shared by repeated calls. It ends only when a close for that name
        /// completes on the loaded UI.
        /// </summary>
        public DialogYield OpenDialogUI(string uiName, params object[] param)
        {
            DialogYield yield;
            if (!_dialogUIYields.TryGetValue(uiName, out yield))
            {
                yield = new DialogYield();
                _dialogUIYields.Add(uiName, yield);
            }
            OpenUI(uiName, param);
            return yield;
        }

        /// <summary>
        /// Removing the entry means the next OpenDialogUI for this name gets a fresh yield.
        /// </summary>
        void TryEndDialogUIIfExist(string uiName)
        {
            DialogYield yield;
            if (_dialogUIYields.TryGetValue(uiName, out yield))
            {
                yield._keepWaiting = false;
                _dialogUIYields.Remove(uiName);
            }
        }

        public void PreloadUI(string uiName)
        {
            if (_uis.ContainsKey(uiName))
                return;

            if (_loadingUI.Contains(uiName))
                return;

            // Calling this again before the queued load starts adds a second load command. That
            // command ends at once if the first load has by then put the UI in _uis.
            LinkedList<IUICommand> cmds;
            if (!_cmds.TryGetValue(uiName, out cmds))
            {
                cmds = new LinkedList<IUICommand>();
                _cmds.Add(uiName, cmds);
                _cmdArrays.Add(cmds);
            }
            UILoadCommand cmdLoad = new UILoadCommand() { UIName = uiName };
            cmds.AddLast(cmdLoad);
        }
        public OpenYield OpenUI(string uiName, params object[] param)
        {
            OpenYield yield = new OpenYield();
            LinkedList<IUICommand> cmds;
            if (!_cmds.TryGetValue(uiName, out cmds))
            {
                cmds = new LinkedList<IUICommand>();
                _cmds.Add(uiName, cmds);
                _cmdArrays.Add(cmds);
            }
            // If the UI is already loaded or its load is running, the yield's load part is
            // released now and the open command simply follows in the queue.
            if (!_uis.ContainsKey(uiName) && !_loadingUI.Contains(uiName))
            {
                yield.notLoad = true;
                UILoadCommand cmdLoad = new UILoadCommand() { UIName = uiName, OpenYield = yield };
                cmds.AddLast(cmdLoad);
            }
            else
            {
                yield.notLoad = false;
            }

            UIOpenCommand cmdOpen = new UIOpenCommand() { UIName = uiName, OpenYield = yield, Params = param };
           
            cmds.AddLast(cmdOpen);

            return yield;
        }

        public CloseYield CloseUI(string uiName)
        {
            CloseYield yield = new CloseYield();
            LinkedList<IUICommand> cmds;
            // No queue for the name means it was never opened or preloaded, so the yield is
            // returned already released.
            if (!_cmds.TryGetValue(uiName, out cmds))
            {
                yield._keepWating = false;
                return yield;
            }

            UICloseCommand cmdClose = new UICloseCommand() { UIName = uiName, CloseYield = yield };
            cmds.AddLast(cmdClose);
            return yield;
        }

        public void CloseUI(string uiName, Action onClosed)
        {
            LinkedList<IUICommand> cmds;
            // With no queue for the name, onClosed is never called.
            if (!_cmds.TryGetValue(uiName, out cmds))
            {
                return;
            }
            UICloseCommand cmdClose = new UICloseCommand() { UIName = uiName, OnClosed = onClosed };
            cmds.AddLast(cmdClose);
        }

        public bool IsShow(string uiName)
        {
            var obj = GetUI<UIBase>(uiName);
            if (obj == null)
                return false;
            // Counts a UI as shown while its open animation runs, not only after the animation
            // finishes.
            return obj.State == eUIState.Opened || obj.State == eUIState.Opening;
        }

        public T GetUI<T>(string uiName) where T:UIBase
        {
            UIBase ui;
            if (_uis.TryGetValue(uiName, out ui))
            {
                if (ui is T)
                    return ui as T;
            }
            return null;
        }

        public bool IsUIOpened(string uiName)
        {
            // The name is added when an open command starts and removed only after a close of the
            // loaded UI.
            return _openedUI.Contains(uiName);
        }

        /// <summary>
        /// 每个界面执行自己的命令队列
        /// </summary>
        private void Update()
        {
            // The count is taken before the loop, so queues created while commands start first run
            // on the next frame.
            int count = _cmdArrays.Count;
            for (int i = 0; i < count; i++){
                LinkedList<IUICommand> cmds = _cmdArrays[i];
                if (cmds.First != null)
                {
                    // A command's start and its first poll fall on different frames. Each command
                    // therefore lasts at least two frames, and the next one starts the frame after
                    // removal.
                    if (!cmds.First.Value.IsStarted)
                    {
                        cmds.First.Value.IsStarted = true;
                        cmds.First.Value.StartExcute(this);
                    }
                    else
                    {
                        if (cmds.First.Value.Update(this))
                        {
                            cmds.RemoveFirst();
                        }
                    }
                }
            }
            
        }
    }
}
