// Stands in for DOTween's UI module shortcuts (Graphic, Image, Slider, CanvasGroup) and the DOTweenAnimation component.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, NoOptions> DOColor(this Graphic target, Color endValue, float duration)
            => ShortcutExtensions.C(target, () => target.color, c => target.color = c, endValue, duration);

        public static TweenerCore<Color, Color, NoOptions> DOFade(this Graphic target, float endValue, float duration)
            => ShortcutExtensions.Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static TweenerCore<float, float, NoOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => ShortcutExtensions.F(target, () => target.alpha, v => target.alpha = v, endValue, duration);

        public static TweenerCore<float, float, NoOptions> DOFillAmount(this Image target, float endValue, float duration)
            => ShortcutExtensions.F(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);

        public static TweenerCore<float, float, NoOptions> DOValue(this Slider target, float endValue, float duration)
            => ShortcutExtensions.F(target, () => target.value, v => target.value = v, endValue, duration);
    }

    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade }

    // Builds its tween when it wakes, with this GameObject as target and id as id, so DOTween.Play/Restart find it.
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public Component target;
        public float duration = 1, delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public string id = "";
        public bool isFrom, autoPlay = true, autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = Color.white;
        public Tween tween;

        void Awake() => CreateTween();

        void CreateTween()
        {
            var tr = target != null ? target.transform : transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: tween = tr.DOMove(endValueV3, duration); break;
                case DOTweenAnimationType.LocalMove: tween = tr.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.Rotate: tween = tr.DORotate(endValueV3, duration); break;
                case DOTweenAnimationType.LocalRotate: tween = tr.DOLocalRotate(endValueV3, duration); break;
                case DOTweenAnimationType.Scale: tween = tr.DOScale(endValueV3, duration); break;
                // Only a Graphic or SpriteRenderer gets a color tween here, and Fade adds only a
                // CanvasGroup. DOTween Pro's DOTweenAnimation also animates other targets, such as
                // a Light or a Renderer's material. Here those leave tween null, so nothing plays.
                case DOTweenAnimationType.Color:
                    if (target is Graphic g) tween = g.DOColor(endValueColor, duration);
                    else if (target is SpriteRenderer s) tween = s.DOColor(endValueColor, duration);
                    break;
                case DOTweenAnimationType.Fade:
                    if (target is Graphic fg) tween = fg.DOFade(endValueFloat, duration);
                    else if (target is SpriteRenderer fs) tween = fs.DOFade(endValueFloat, duration);
                    else if (target is CanvasGroup cg) tween = cg.DOFade(endValueFloat, duration);
                    break;
            }
            if (tween == null) return;
            tween.target = gameObject;
            tween.id = id;
            tween.SetEase(easeType).SetDelay(delay).SetLoops(loops, loopType);
            tween.autoKill = autoKill;
            tween.isPlaying = autoPlay;
            if (isFrom && tween is Tweener t) t.From();
        }

        Tween Live()
        {
            if (tween == null || !tween.active) CreateTween();
            return tween;
        }

        public void DORestart() => Live()?.Restart();

        public void DORestartById(string id) => DOTween.Restart(id);

        public void DOPlayForward() => Live()?.PlayForward();

        public void DOPlayBackwards() => Live()?.PlayBackwards();
    }
}
