/*
 * Shows the hero icon named by the hero power data under Spawner's HeroPowerRoot, at local origin
 * with unit scale on the ChessBoard layer. When the singleton is destroyed, it returns that
 * instance to the GameInstanceManager cache.
 */
using UnityEngine;
using SelbeRix.Common;

namespace SelbeRix.Match3.Display
{
    public class DisplayHeroPower : SingletonDestroyOnLoad<DisplayHeroPower>
    {
        GameInstance _gameInstance;
        public void Initialize(HeroPower heroPower)
        {
            // Nothing loads when there is no hero power or its icon name is empty, and OnDestroy
            // then has nothing to return.
            if(heroPower != null && !string.IsNullOrEmpty(heroPower.Data.hero_icon))
            {
                var gameIns = GameInstanceManager.GetInstance().GetGameInstance(heroPower.Data.hero_icon, GameInstance.EType.Cell, LayerMask.NameToLayer("ChessBoard"), null);
                if(gameIns != null)
                {
                    gameIns.SetParent(Spawner.Inst.HeroPowerRoot);
                    gameIns.SetLocalPostion(Vector3.zero);
                    gameIns.SetScale(Vector3.one);
                    _gameInstance = gameIns;
                }
            }
        }

        public override void OnDestroy()
        {
            if ( _gameInstance != null)
            {
                GameInstanceManager.GetInstance().AddCache(_gameInstance);
                _gameInstance = null;
            }
        }
    }
}
