/*
 * Runs a tutorial as a sequence of steps. Steps are grouped into queues by their move value, and a
 * processor supplies the index of the next queue. The step dequeued for that index is shown on the
 * next Update, once the lazily loaded view is inactive. NextTutorial, or client event 1103, hides
 * the current step and advances. An index with no queue, or with an empty queue, ends the tutorial
 * through Stop, which notifies the processor, hides the view and runs the finish callback.
 */
using DG.Tweening;
using SelbeRix.BI;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using System;
using System.Collections.Generic;
using UnityEngine;
using NetManagertoLua;

namespace SelbeRix.Tutorial
{
    public class TutorialManager : MonoBehaviourSingleton<TutorialManager>
    {
        private TutorialView _tutorialView;

        private PBTutorial _data;
        public PBTutorial Data { get { return _data; } }
        public PBTutorialSteps CurrentStepData { get { return _tutorialView == null ? null : _tutorialView.StepData; } }

        /// <summary>
        /// StepToNext returns the index and then increments it, so successive calls yield 0, 1, 2
        /// and so on, starting again from 0 after each OnStart.
        /// </summary>
        class TutorialProcessorDefault : ITutorialProcessor
        {
            public void OnStart(TutorialView view)
            {
                CameraController.GetInstance().LockCamera(true);
                _stepIdx = 0;
            }
            public void OnFinish()
            {
                // In the TeachTask state this only resets the state to None and leaves the camera
                // lock as it is; in any other state it unlocks the camera.
                if (GameManager.TutorialState == eTutorialState.TeachTask)
                    GameManager.TutorialState = eTutorialState.None;
                else
                    CameraController.GetInstance().LockCamera(false);

                // 教学步骤完成
                MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(GameEventID.E_Tutorial_Finish, true);
            }

            public void OnLoadStep(PBTutorialSteps stepData) { }
            public void OnClearStep() { }

            public int StepToNext() { return _stepIdx++; }
            public bool TimeToNextStep() { return true; }

            public int _stepIdx;
        }

        /// <summary>
        /// One static instance is shared by every run that passes no processor, and its index is
        /// reset by OnStart.
        /// </summary>
        private static TutorialProcessorDefault s_defaultStepProcessor = new TutorialProcessorDefault();

        private ITutorialProcessor _stepProcessor;
        private Action _handleFinished;
        private bool _nextEventRegistered;

        public void StartTutorial(PBTutorial data, Action handleFinished = null, ITutorialProcessor stepProcessor = null)
        {
            // The advance handler is registered once per manager, even on calls where data is
            // null.
            if (!_nextEventRegistered)
            {
                _nextEventRegistered = true;
                MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent(1103, (ClientEvent) => { NextTutorial(); });
            }
            if (data == null) { return; }

            // On first use the view prefab loads asynchronously, so the start is deferred to the
            // load callback.
            if (_tutorialView == null) { CheckInitTutorial(() => { InnerStart(data, handleFinished, stepProcessor); }); }
            else { InnerStart(data, handleFinished, stepProcessor); }
        }

        void InnerStart(PBTutorial data, Action handleFinished, ITutorialProcessor stepProcessor)
        {
            BILog(0, 0);
            // BILog runs before this check, so a start is logged even when the view failed to
            // load.
            if (_tutorialView == null) { return; }
            _handleFinished = handleFinished;
            _stepProcessor = stepProcessor != null ? stepProcessor : s_defaultStepProcessor;
            _stepProcessor.OnStart(_tutorialView);

            _data = data;
            _steps.Clear();
            _nextStep = null;
            // For example, steps with moves 0, 1 and 1 give key 0 a queue of one and key 1 a queue
            // of two; index 1 yields the second of these only if the processor returns 1 again.
            for (int i = 0; i < _data.steps.Count; i++)
            {
                Queue<PBTutorialSteps> queue;
                if (!_steps.TryGetValue((int)_data.steps[i].move, out queue))
                {
                    queue = new Queue<PBTutorialSteps>();
                    _steps.Add((int)_data.steps[i].move, queue);
                }
                queue.Enqueue(_data.steps[i]);
            }
            _running = true;
            NextTutorial();
        }
        public void Stop()
        {
            BILog(-1, 1);
            // The processor is kept in a local because the field is cleared before the hide
            // callback calls OnClearStep.
            ITutorialProcessor processor = _stepProcessor;
            if (_stepProcessor != null)
            {
                _stepProcessor.OnFinish();
                _stepProcessor = null;
            }
            _running = false;
            _data = null;
            _steps.Clear();
            if (_nextStep != null) { _nextStep = null; }
            if (_tutorialView != null && _tutorialView.gameObject.activeSelf)
            {
                _tutorialView.HideAsync(() => {
                    if (processor != null) { processor.OnClearStep(); }
                    _tutorialView.gameObject.SetActive(false);
                });
            }
            // The callback is cleared before it is invoked, so a Stop reached from inside it finds
            // nothing and does not run it again.
            Action finished = _handleFinished;
            _handleFinished = null;
            if (finished != null) { finished(); }
        }

        /// <summary>
        /// Logging happens only in the PublicEdit and TeachTask states; Stop passes step -1.
        /// </summary>
        void BILog(int step, int action)
        {
            switch (GameManager.TutorialState)
            {
                case eTutorialState.PublicEdit:
                    BIManager.GetInstance().LogPublicTutorial(step, action);
                    break;
                case eTutorialState.TeachTask:
                    BIManager.GetInstance().LogTaskTutorial(step, action);
                    break;
            }
        }

        private bool _running;
        private void Update()
        {
            if (!_running) { return; }
            // If TimeToNextStep returns false, the step is kept, but the view is now active, so it
            // is not loaded again until something hides the view.
            if (_nextStep != null && _tutorialView != null && !_tutorialView.gameObject.activeSelf)
            {
                _tutorialView.OnLoadStep(_nextStep);
                _tutorialView.gameObject.SetActive(true);
                _stepProcessor.OnLoadStep(_nextStep);
                if (_stepProcessor.TimeToNextStep())
                {
                    _nextStep = null;
                }
            }
        }

        Dictionary<int, Queue<PBTutorialSteps>> _steps = new Dictionary<int, Queue<PBTutorialSteps>>();
        PBTutorialSteps _nextStep;
        public void NextTutorial()
        {
            if (_tutorialView != null && _tutorialView.gameObject.activeSelf)
            {
                _tutorialView.HideAsync(ProcessNextTutorial);
            }
            else
            {
                ProcessNextTutorial();
            }
        }

        void ProcessNextTutorial()
        {
            // After Stop the processor is null, so late hide callbacks and event 1103 do nothing.
            if (_stepProcessor == null) { return; }

            if (_tutorialView != null)
            {
                _stepProcessor.OnClearStep();
                _tutorialView.gameObject.SetActive(false);
            }

            int stepIdx = _stepProcessor.StepToNext();
            // Logs completion (action 1) of the step before this index, except on the first call.
            if (stepIdx != 0) { BILog(stepIdx - 1, 1); }

            Queue<PBTutorialSteps> queue;
            if (_steps.TryGetValue(stepIdx, out queue))
            {
                if (queue.Count > 0)
                {
                    _nextStep = queue.Dequeue();
                    BILog(stepIdx, 0);
                }
                else
                {
                    Stop();
                }
            }
            else
            {
                Stop();
            }
        }

        void CheckInitTutorial(Action handleInited)
        {
            if (_tutorialView != null) { return; }
            string path = "arts/ui/panel/tutorialstep.prefab";
            ResourceManagerEx.instance.LoadAsync<GameObject>(path, (prefab, code) => {
                // handleInited runs even when the load fails, and InnerStart then returns at its
                // null-view check.
                if (prefab != null)
                {
                    var tmp = GameObject.Instantiate(prefab);
                    _tutorialView = tmp.GetComponent<TutorialView>();
                    // The view survives scene loads and starts inactive, so Update can show the
                    // first step.
                    GameObject.DontDestroyOnLoad(tmp);
                    tmp.SetActive(false);
                }
                handleInited();
            });
        }
    }
}
