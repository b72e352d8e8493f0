/*
 * Replaces a map tile's sprite with an effect prefab and a Spine prefab, both loaded from
 * Resources by a name derived from the MapElement's GameObject name. Changing plays "appear" and
 * reverting plays "disappear". Each loader hides the tile's own sprite only if its prefab is
 * found, and it parents the new instance under this object, so repeated calls add more children.
 * Callbacks run right after spawning, not when the animations end.
 */
using System;
using UnityEngine;
using SelbeRix;

public class FXElement : SpecialElement
{
    public override void ChangeTile(Action callback = null)
    {
        LoadFXObj();
        LoadSpineObj("appear");
        if (callback != null)
        {
            callback();
        }
    }

    void LoadFXObj()
    {
        string fxName = GetFXName();
        if (!string.IsNullOrEmpty(fxName))
        {
            GameObject prefab = Resources.Load<GameObject>("Effect/" + fxName);
            if (prefab != null)
            {
                element.renderer.enabled = false;
                GameObject fxObj = GameObject.Instantiate(prefab, transform);
                var fxMaskFade = fxObj.GetComponentInChildren<FXSpriteMaskFade>();
                if (fxMaskFade != null)
                {
                    fxMaskFade.BeginAnimation();
                }
            }
        }
    }

    void LoadSpineObj(string animName)
    {
        string elementName = GetElementName();
        if (!string.IsNullOrEmpty(elementName))
        {
            // The resulting path has the form Appearance/<name>/0, and the effect path has the
            // form Effect/effect_<name>.
            string spinePath = "Appearance/" + elementName + "/" + "0";
            GameObject spinePrefab = Resources.Load<GameObject>(spinePath);
            if (spinePrefab != null)
            {
                element.renderer.enabled = false;
                GameObject spineObj = GameObject.Instantiate(spinePrefab, transform);
                Spine.Unity.SkeletonAnimation spineAnim = spineObj.GetComponent<Spine.Unity.SkeletonAnimation>();
                if (spineAnim != null)
                {
                    spineAnim.state.SetAnimation(0, animName, false);
                }
            }
        }
    }

    string GetElementName()
    {
        if(element == null)
        {
            element = this.GetComponent<MapElement>();
        }
        if(element != null)
        {
            // This strips "(Clone)" and then the text before the first underscore. For example,
            // "Tile_Tree_01(Clone)" becomes "Tile_Tree_01", the prefix "Tile_" is removed, and the
            // result is "Tree_01". A name with no underscore, such as "Rock(Clone)", just loses
            // "(Clone)".
            return element.name.Replace("(Clone)", string.Empty).Replace(element.name.Split('_')[0] + "_", string.Empty);
        }
        return string.Empty;
    }

    string GetFXName()
    {
        string elementName = GetElementName();
        if (!string.IsNullOrEmpty(elementName))
        {
            return "effect_" + elementName;
        }
        return string.Empty;
    }

    public override void InitTile()
    {

    }

    public override void OnChanged()
    {

    }

    public override void OnLoad()
    {

    }

    public override void OnUnLoad()
    {

    }

    public override void RevertTile(Action callback = null)
    {
        LoadFXObj();
        LoadSpineObj("disappear");
        if (callback != null)
        {
            callback();
        }
    }
}
