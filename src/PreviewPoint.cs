/*
 * Shows a preview tip for its config id and pivot on the shared tips panel while enabled, and
 * closes that tip when disabled.
 */
using UnityEngine;
using SelbeRix.Common;
using SelbeRix;
public class PreviewPoint : MonoBehaviour {



    public int _configId;
    public UIPreviewTips.EPivotType _pivotType;



    private void OnEnable()
    {
        UIPreviewTips tips = MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIPreviewTips>("p_previewTipsPanel");
        tips.ShowTips(_configId, _pivotType, this.transform);
    }

    private void OnDisable()
    {
        UIPreviewTips tips = MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIPreviewTips>("p_previewTipsPanel");
        tips.CloseTips(_configId);
    }


}
