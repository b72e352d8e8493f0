/*
 * Fills a dropdown with the editor's configured level backgrounds and tracks the name of the
 * current background. The name comes either from the user's dropdown pick or, when a level
 * finishes loading, from that level's own background list. Choosing a background only stores the
 * name in m_cur_bg. OnTextureLoadComplete then puts a texture on the sibling "background" image
 * and moves the dropdown to the option matching that name, so the name has to be set before the
 * texture arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;

namespace SelbeRix.Match3.Editor
{
    using SelbeRix.Config;

    public class BackGroundSelect : MonoBehaviour
    {
        Dropdown backgrounds;
        RawImage image;
        List<PBLevelBackground> b_g;

        List<Dropdown.OptionData> data = new List<Dropdown.OptionData>();

        // Use this for initialization
        void Start()
        {
            backgrounds = transform.Find("Dropdown").GetComponent<Dropdown>();
            image = transform.parent.Find("background").GetComponent<RawImage>();
            backgrounds.ClearOptions();
            b_g = EditorChipResourceMgr.GetInstance().m_chip_editordefin.backgrounds;
            for (int i = 0; i < b_g.Count; ++i)
            {
                // Option text is "index:name", for example "2:forest". OnBackSelect depends on the
                // dropdown index being the same as the index into b_g.
                string name = string.Format("{0}:{1}", i, b_g[i].name);
                Dropdown.OptionData op = new Dropdown.OptionData(name);
                data.Add(op);
            }
            backgrounds.AddOptions(data);
            // The listener ignores the passed index and reads backgrounds.value instead, which
            // holds the same number.
            backgrounds.onValueChanged.AddListener((delegate (int num) { OnBackSelect(backgrounds); }));
            // Subscribes to the level-loaded event. OnDestroy removes this handler.
            MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent((uint)ClientEventEnums.Client_Event.LOADED, OnLevelLoaed);
        }

        private void OnBackSelect(Dropdown value)
        {
            string sp = b_g[value.value].name;
            SetBackGround(sp);
        }

        void OnLevelLoaed(ClientEvent eve)
        {
            List<string> backs = EditorLevelDataMgr.GetInstance().CurrentLevel.level_background;
            // If the level lists backgrounds, one of them is picked at random (Range with ints
            // excludes the upper bound). Otherwise the first configured background is used, which
            // throws when b_g is empty.
            string back_name = backs.Count > 0 ? backs[UnityEngine.Random.Range(0, backs.Count)] : b_g[0].name;
            SetBackGround(back_name);
        }

        private string m_cur_bg = string.Empty;

        void SetBackGround(string spName)
        { 
            m_cur_bg = spName;
        }

        void OnTextureLoadComplete(Texture tex)
        {
            if (tex == null)
            {
                DebugWrapper.GetInstance().LogError("the background picture was not be find", null);
                return;
            }
            image.texture = tex;
            for (int i = 0; i < backgrounds.options.Count; i++)
            {
                // This is a substring match and the loop does not break, so the last option that
                // matches wins. For example, with "1:sky" and "3:sky2", the name "sky" selects
                // index 3.
                if (backgrounds.options[i].text.Contains(m_cur_bg))
                {
                    backgrounds.value = i;
                }
            }
        }

        private void OnDestroy()
        {
            MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent((uint)ClientEventEnums.Client_Event.LOADED, OnLevelLoaed, true);
        }
    }

}
