/*
 * Loads one numbered frame of a named sprite asset as a game instance under the Spawner root, and
 * fades its SpriteRenderer in once the loader hands the instance over. New fills the fields and
 * calls Load; BlendTo and Disappear do nothing until that callback has stored the renderer.
 */
using SelbeRix.Common;
using UnityEngine;
using DG.Tweening;

namespace SelbeRix.Match3.Display
{
    public class JigsawSprite
    {
        string _name;
        float _fadeInDuration;
        float _fadeOutDuration;

        SpriteRenderer _spriteRender = null;
        GameInstance.EType _instType;
        GameInstance _gameInst;
        Material _mat = null;
        Material Mat
        {
            get
            {
                // Built from the Custom/WorldClip/Blend shader the first time Mat is read, and
                // reused after that.
                if (_mat == null)
                {
                    _mat = new Material(Shader.Find("Custom/WorldClip/Blend"));
                }
                return _mat;
            }
        }

        public static JigsawSprite New(string name, int idx, Vector3 pos, GameInstance.EType instType,int fadeInDuration, int fadeOutDuration)
        {
            JigsawSprite jigsaw = new JigsawSprite();
            jigsaw._name = name;
            jigsaw._instType = instType;
            jigsaw._fadeInDuration = fadeInDuration;
            jigsaw._fadeOutDuration = fadeOutDuration;
            jigsaw.Load(idx, pos);
            return jigsaw;
        }


        

        void Load(int idx, Vector3 pos)
        {
            // Asset names join name and index with an underscore: name "piece" and idx 3 give
            // "piece_3".
            string assetName = string.Format("{0}_{1}", _name, idx);
            var loadedIns = MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(assetName, _instType, DisplayLayerHelper.DisplayLayer, (gameIns) =>
            {
                _spriteRender = gameIns.GetComponent<SpriteRenderer>();
                if (_spriteRender != null)
                {
                    // The fade-in length comes from the int passed to New and is used as seconds.
                    // The renderer is only known inside this callback, so _spriteRender stays null
                    // until it runs.
                    _spriteRender.DOFade(1, _fadeInDuration);
                }
            },true);
            _gameInst = loadedIns;
            // Position, parent and scale are applied to the returned instance right away, without
            // waiting for the callback.
            _gameInst.SetPostion(pos);
            _gameInst.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
            _gameInst.SetScale(Vector3.one);
        }

        public void BlendTo(int idx)
        {
            if (_spriteRender == null)
                return;
            string otherAssetName = string.Format("{0}_{1}", _name, idx);
            GameInstance otherLoadedIns = MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(otherAssetName, _instType, DisplayLayerHelper.DisplayLayer,
                (otherGameIns) =>
                {
                    SpriteRenderer otherSpriteRender = otherGameIns.GetComponent<SpriteRenderer>();
                    if (otherSpriteRender != null)
                    {
                    }
                },true);
        }

        public void Disappear()
        {
            if (_spriteRender != null)
            {
            }
        }
    }
}
