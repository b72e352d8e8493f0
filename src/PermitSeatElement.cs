/*
 * Shows one permit as a slot: Init stores the permit data, looks up its PBPermit config by id,
 * loads the icon sprite asynchronously, shows the area name and hooks the button to OpenPermit.
 * OpenPermit opens the "p_permitPanel" UI with the config id and this element, then hides the
 * permit paper.
 */
using SelbeRix.Config;
using UnityEngine;

public class PermitSeatElement : MonoBehaviour
{
    public GameObject content;
    public UnityEngine.UI.Button click;
    public UnityEngine.UI.Text coverName;
    public UnityEngine.UI.Image Icon;
    public SelbeRix.Config.PBPermitData permitData;
    public SelbeRix.Config.PBPermit permitConf;
    public GameObject permitPaper;

    public void Init(PBPermitData permit)
    {
        permitData = permit;
        permitConf = SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.GameConfigManager>.instance.GetISheetById<PBPermit>(permitData.id);
        // The icon path comes from the config's deedTex; for example deedTex "abc" gives
        // "arts/ui/permit/Icon/abc.png".
        var iconPath = string.Format("arts/ui/permit/Icon/{0}.png", permitConf.deedTex);
        // The sprite is assigned when loading finishes; the result code is ignored.
        SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.ResourceManagerEx>.instance.LoadAsync<Sprite>(iconPath, (sprite, code) =>
        {
            Icon.sprite = sprite;
        });
        coverName.text = permitConf.areaName;
        content.SetActive(true);
        // The previous listener is removed before adding, so each click calls
        // OpenPermit once.
        click.onClick.RemoveListener(OpenPermit);
        click.onClick.AddListener(OpenPermit);
    }

    public void OpenPermit()
    {
        // Passes the permit's config id and this element to the opened panel.
        SelbeRix.Common.MonoBehaviourSingleton<SelbeRix.UIManager>.GetInstance().OpenUI("p_permitPanel", 1, permitConf.id, this);
        // Hides the paper object once the panel is opened.
        ChangePaper(false);
    }

    public void ChangePaper(bool state)
    {
        permitPaper.SetActive(state);
    }
}
