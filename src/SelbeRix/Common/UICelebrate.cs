/*
 * Shows a celebration panel for a blueprint area whose id comes in as the first show parameter: it
 * loads that area's photo and thanks text, types the text out after the open animation, then fades
 * in a continue button. OnInit wires the typewriter's finish event to OpenContinue and the button
 * to OnClickContinue, so the button is made interactable only once typing and the colour fade have
 * both finished. Clicking continue closes the panel and, only after the close completes, pushes
 * the celebrate-continue client event.
 */
using System.Collections;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Common
{
    public class UICelebrate : UIBase

    {
        public Image _photo;
        public Text _thanksWord;
        public TypewriterEffect _typeEffect;
        public Button _continue;
        public Text _continueText;
        Animation _animation;


        public override void OnClose()
        {
            
        }

        public override void OnInit()
        {

           
            _animation = GetComponent<Animation>();
            // Typing starts in PlayOpenAnim; when it finishes, this listener starts the fade that
            // enables the continue button.
            _typeEffect.myEvent.AddListener(OpenContinue);
            _continue.onClick.AddListener(OnClickContinue);

        }

     

        public override IEnumerator PlayOpenAnim()
        {
            // Typing waits until the open animation has fully played.
            yield return YieldPlayAnimation(_animation, "Celebrate_Open");
          
            _typeEffect.StartType();

        }

        public override IEnumerator PlayCloseAnim()
        {
            yield return YieldPlayAnimation(_animation, "Celebrate_Close");
        }

        public override void OnShow(params object[] param)
        {
            if (param.Length > 0)
            {
                // param[0] must be a boxed int, or the unboxing cast throws; an unknown id leaves
                // the photo and text as they were.
                PBBluePrintAreaConfig artId = MonoBehaviourSingleton<GameConfigManager>.GetInstance().GetISheetById<PBBluePrintAreaConfig>((int)param[0]);

                if (artId != null)
                {
                    // The photo is picked by the config's celebratePhotoPath, e.g. "x" becomes
                    // "arts/ui/resident/photo/x.png".
                    string avatarPath = string.Format("arts/ui/resident/photo/{0}.png", artId.celebratePhotoPath);
                    MonoBehaviourSingleton<ResourceManagerEx>.GetInstance().LoadAsync<Sprite>(avatarPath, (sprite, handle) =>
                    {
                        _photo.sprite = sprite;
                    });
                    _thanksWord.text = artId.celebrateWord;
                }
               


            }
           

        }

   
        public void OpenContinue()
        {
            // The button is made interactable in the tween's completion callback, not at the start
            // of the 0.5 second fade.
            _continueText.DOColor(Color.white, 0.5f).OnComplete(() =>
            {
                _continue.interactable = true;
            });
        }

        public void OnClickContinue()
        {
            // Disabling the button first stops a second click from closing the panel twice and
            // pushing the event twice.
            _continue.interactable = false;

            MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("p_celebratePanel",()=>{
                 // Runs in the close callback, so listeners see the event only after the panel has
                 // gone.
                 MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Celebrate_Continue, true, 0f);
            });
                
           
          
            
        }
        public override void OnShowAnimFinished()
        {
        }



    }
}
