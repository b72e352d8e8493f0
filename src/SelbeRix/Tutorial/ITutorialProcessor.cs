/*
 * Contract for a tutorial step handler. It is started with a view, loaded with each step's data
 * and cleared, then asked whether it is time to advance and for an int from StepToNext.
 */
using SelbeRix.Config;
using UnityEngine;
using BrivaTiaTool;

namespace SelbeRix.Tutorial
{
    public interface ITutorialProcessor
    {
        void OnStart(TutorialView view);
        void OnFinish();
        void OnLoadStep(PBTutorialSteps stepData);
        void OnClearStep();
        int StepToNext();
        bool TimeToNextStep();
    }
}
