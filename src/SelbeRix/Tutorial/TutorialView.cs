using System;
using System.Collections.Generic;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Tutorial
{
    /// <summary>
    /// The tutorial overlay (arts/ui/panel/tutorialstep.prefab): a dim layer whose holes are sprite
    /// masks seen by MaskCamera, with arrows placed under CanvasTransform.
    /// </summary>
    public class TutorialView : MonoBehaviour
    {
        /// <summary>Client event that moves the tutorial to its next step.</summary>
        private const int NextStepEvent = 1103;

        public Transform CanvasTransform;
        public Camera MaskCamera;
        public Transform MaskRoot;
        public UnityEngine.UI.Text DialogText;

        private List<GameObject> _masks = new List<GameObject>();

        public PBTutorialSteps StepData { get; private set; }

        public void OnLoadStep(PBTutorialSteps stepData)
        {
            StepData = stepData;
            if (DialogText != null)
                DialogText.text = stepData.dialog != null ? stepData.dialog.text : string.Empty;
        }

        /// <summary>Cuts a hole the shape of the renderer's sprite; parent null puts it under MaskRoot.</summary>
        public GameObject CreateSpriteMask(SpriteRenderer source, Transform parent)
        {
            GameObject go = new GameObject("spritemask");
            go.transform.SetParent(parent != null ? parent : (MaskRoot != null ? MaskRoot : transform), false);
            go.transform.position = source.transform.position;
            go.transform.localScale = source.transform.lossyScale;
            go.AddComponent<SpriteMask>().sprite = source.sprite;
            _masks.Add(go);
            return go;
        }

        /// <summary>Removes the step's masks, then calls onHidden.</summary>
        public void HideAsync(Action onHidden)
        {
            foreach (GameObject mask in _masks)
                Destroy(mask);
            _masks.Clear();
            if (onHidden != null)
                onHidden();
        }

        /// <summary>A tap on the overlay ends a step that finishes by click.</summary>
        public void OnClickArrow()
        {
            if (StepData != null && StepData.finish_type == ETutorialStepFinishType.TS_Click)
                MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NextStepEvent, false);
        }
    }
}
