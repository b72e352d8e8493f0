/*
 * Shows an incoming-call popup, either fixed on screen or attached to a character. OnShow reads an
 * ERingingType and, for Character, a character id. The screen variant plays an open clip. The
 * character variant scales in and follows the character's bubble point through SetRingingPos,
 * registered as a camera move callback. CloseRinging dispatches on the type stored at show time,
 * and both close paths end by closing p_ringingPanel.
 */
using DG.Tweening;
using UnityEngine;

namespace SelbeRix
{
    public class UIRinging : UIBase
    {
        public enum ERingingType
        {
            Screen,
            Character
        }

        public GameObject _screenRinging;
        public GameObject _characterRinging;

        /// <summary>
        /// Written by OnShow and read by CloseRinging; it keeps its last value when OnShow gets no
        /// parameters.
        /// </summary>
        private ERingingType _currentType;

        private CharacterBase _currentCharacter;

        private Animation _animation;
        
        public override void OnClose()
        {
        }

        public override void OnInit()
        {
            _animation = GetComponent<Animation>();
        }

        public override void OnShow(params object[] param)
        {
            // Empty params leave the panel unchanged. For Character, param[1] must be a boxed int
            // id, or the cast throws.
            if (param.Length > 0)
            {
                _currentType = (ERingingType) param[0];
                switch (_currentType)
                {
                    case ERingingType.Character:
                        int id = (int) param[1];
                        ShowCharacterRinging(id);
                        break;
                    case ERingingType.Screen:
                        ShowScreenRinging();
                        break;
                }
            }
        }

        /// <summary>
        /// 点击红色按钮关闭电话
        /// </summary>
        public void CloseRinging()
        {
            switch (_currentType)
            {
                case ERingingType.Character:
                    CloseCharacterRinging();
                    break;
                case ERingingType.Screen:
                    CloseScreenRinging();
                    break;
            }
            
        }

        void CloseScreenRinging()
        {
            _screenRinging.SetActive(false);
            UIManager.instance.CloseUI("p_ringingPanel");
        }

        void ShowScreenRinging()
        {
            _screenRinging.SetActive(true);
            PlayAnimation(_animation, "Ringing_OpenScreenPhone");
        }

        void CloseCharacterRinging()
        {
            _characterRinging.transform.DOScale(0, 0.2f).OnComplete(() =>
            {
                // The popup is moved to (-200,-200) and hidden only after the shrink finishes.
                _characterRinging.transform.localPosition = new Vector3(-200, -200, 0);
                _characterRinging.SetActive(false);

                // This is the only place the callback is removed, so the popup keeps following the
                // camera until a character ringing closes.
                CameraController.UnregisterMoveCallback(SetRingingPos);
                UIManager.instance.CloseUI("p_ringingPanel");
            });
        }

        void ShowCharacterRinging(int id)
        {
            _currentCharacter = CharacterManager.instance.GetCharacter(id);
            // If the character is not found, no callback is registered and no position is set, but
            // the popup still appears and scales in where it last was.
            if (_currentCharacter != null)
            {
                CameraController.RegisterMoveCallback(SetRingingPos);
                SetRingingPos();
            }
            _characterRinging.SetActive(true);

            // Scales up to 1 over 0.2 seconds; closing scales it back to 0 over the same time.
            _characterRinging.transform.DOScale(1, 0.2f);
        }

        void SetRingingPos()
        {
            // World point to screen pixels, then to canvas units by proportion. For example, a
            // screen point (270,960) on a 1080x1920 screen gives (0.25,0.5), which is (187.5,667)
            // on a 750x1334 canvas.
            Vector3 screenPos = CameraController.camera.WorldToScreenPoint(_currentCharacter.bubblePos.position);
            float posX = screenPos.x / Screen.width;
            float posY = screenPos.y / Screen.height;
            Vector2 pos = new Vector2(CanvasScale.Canvas_Width * posX, CanvasScale.Canvas_Height * posY);

            _characterRinging.transform.localPosition = pos;
        }

        public override void OnShowAnimFinished()
        {
        }
    }
}
