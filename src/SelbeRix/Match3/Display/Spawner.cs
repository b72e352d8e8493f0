/*
 * Creates and recycles the visual objects for board chips and other board art. SpawnChip picks a
 * resource name from the chip's grade list and asks GameInstanceManager for an instance. It then
 * attaches a DisplayChip subclass matching the chip type when none is present and initialises it.
 * The post-load steps run at once if the instance is already loaded, otherwise later in
 * OnChipLoadSpineCompleted. SpawnToChessBoard and SpawnToCanvas make generic instances bound to a
 * plain DisplayChip. The destroy methods strip the display component and hand the instance back to
 * the manager's cache, or destroy the GameObject outright when no GameInstance owns it.
 */
using UnityEngine;
using DG.Tweening;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3.Display
{
    //芯片精灵工厂类
    public class Spawner : SingletonDestroyOnLoad<Spawner>
    {
        /// <summary>
        /// Default parent for spawned instances.
        /// </summary>
        public Transform Root;
        public Transform HeroPowerRoot;
        public Camera m_camera;

        public DisplayChip SpawnChip(ICellChip chip, EBirthType spawnType, string res = "")
        {
            if (chip == null) return null;

            // An explicit res skips the grade lookup, including the conveyor belt override below.
            if(string.IsNullOrEmpty(res)) {
                PBChip data = chip.Data;
                if (data != null && data.grade_resource != null && data.grade_resource.Count > 0) {
                    // Grades past the end clamp to the last entry: with 3 resources, Grade 5 uses
                    // index 2. A negative grade leaves res empty. Chip data with no resource list
                    // returns null.
                    if (chip.Grade >= 0) {
                        if(chip.Grade < data.grade_resource.Count) {
                            res = data.grade_resource[chip.Grade];
                        }
                        else {
                            res = data.grade_resource[Mathf.Max(0, data.grade_resource.Count - 1)];
                        }
                    }
                }
                else {
                    return null;
                }
                // Conveyor belts always use entry 1 whatever their grade, so their list needs at
                // least two entries.
                if(chip.ChipType == EChipType.CT_ConveyorBelt) {
                    res = data.grade_resource[1];
                }
            }
            

            GameInstance gameInstance = null;
            // The four branches differ only in the GameInstance.EType passed; any chip type other
            // than Bonus, Block or Color uses Other.
            if (chip.ChipType == EChipType.CT_Bonus)
            {
                gameInstance = MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(res, GameInstance.EType.Bonus, LayerMask.NameToLayer("ChessBoard"), OnChipLoadSpineCompleted, true);
            }
            else if (chip.ChipType == EChipType.CT_Block)
            {
                gameInstance = MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(res, GameInstance.EType.Block, LayerMask.NameToLayer("ChessBoard"), OnChipLoadSpineCompleted, true);
            }
            else if (chip.ChipType == EChipType.CT_Color)
            {
                gameInstance = MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(res, GameInstance.EType.Color, LayerMask.NameToLayer("ChessBoard"), OnChipLoadSpineCompleted, true);
            }
            else
            {
                gameInstance = MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(res, GameInstance.EType.Other, LayerMask.NameToLayer("ChessBoard"), OnChipLoadSpineCompleted, true);
            }
            DisplayChip displayChip = gameInstance.RootTransform.GetComponent<DisplayChip>();
            // A DisplayChip already on the root is reused as is. Only when none is found is a
            // type-specific component added and the instance parented under Root.
            if (displayChip == null)
            {

                switch (chip.ChipType)
                {
                    case EChipType.CT_Bonus:
                        // Rainbow bonuses get their own component; every other bonus type shares
                        // DisplayChipBonus.
                        switch (chip.Data.bonus_type)
                        {
                            case EBonusType.Bonus_Rainbow:
                                displayChip = gameInstance.gameObject.AddComponent<DisplayBonusRainbow>();
                                break;
                            default:
                                displayChip = gameInstance.gameObject.AddComponent<DisplayChipBonus>();
                                break;
                        }
                        break;
                    case EChipType.CT_Block:
                        displayChip = gameInstance.gameObject.AddComponent<DisplayBlock>();
                        break;
                    case EChipType.CT_ConveyorBelt:
                        displayChip = gameInstance.gameObject.AddComponent<DisplayConveyorBelt>();
                        break;
                    case EChipType.CT_Henhouse:
                        displayChip = gameInstance.gameObject.AddComponent<DisplayHenhouse>();
                        break;
                    case EChipType.CT_RedCarpet:
                        
                        displayChip = gameInstance.gameObject.AddComponent<DisplayRedCarpet>();
                        break;
                    case EChipType.CT_RedCarpetPath:
                    case EChipType.CT_RedCarpetEnd:
                        displayChip = gameInstance.gameObject.AddComponent<DisplayRedCarpetPath>();
                        break;
                    case EChipType.CT_Mailbox:
                        displayChip = gameInstance.gameObject.AddComponent<DisplayMailbox>();
                        break;
                    case EChipType.CT_Recycle:
                        displayChip = gameInstance.gameObject.AddComponent<DisplayLadybug>();
                        break;
                    case EChipType.CT_Case2x2:
                        displayChip = gameInstance.gameObject.AddComponent<DisplayAppleStove>();
                        break;
                    case EChipType.CT_Collection:
                        displayChip = gameInstance.gameObject.AddComponent<DisplayDonuts>();
                        break;
                    case EChipType.CT_Wall:
                        // Walls pick their component by chip id; other ids are pipes, as in ChipFactory.
                        switch(chip.ChipId) {
                            case 65:
                                displayChip = gameInstance.gameObject.AddComponent<DisplayVine>();
                                break;
                            case 28:
                            default:
                                displayChip = gameInstance.gameObject.AddComponent<DisplayPipes>();
                                break;
                        }
                        break;
                    case EChipType.CT_Case1x2:
                    case EChipType.CT_Case2x1:
                        displayChip = gameInstance.gameObject.AddComponent<DisplayFlowerbed>();
                        break;
                    case EChipType.CT_Gnomes:
                        displayChip = gameInstance.gameObject.AddComponent<DisplayGnomes>();
                        break;
                    case EChipType.CT_Soil:
                        displayChip = gameInstance.gameObject.AddComponent<DisplaySoil>();
                        break;


                    // Every type not listed above, CT_Color included, gets DisplayChipColor.
                    default:
                        displayChip = gameInstance.gameObject.AddComponent<DisplayChipColor>();
                        break;
                }
                gameInstance.SetParent(Root);
            }
            // Scale and rotation are reset on every spawn, including for a reused DisplayChip.
            gameInstance.SetScale(Vector3.one);
            gameInstance.SetRotation(Quaternion.identity);
            gameInstance.MyDisplayChip = displayChip;
            // Init must come before the post-load steps so the component knows its chip.
            displayChip.Init(chip, gameInstance, "ChessBoard", spawnType);
            // Same three steps as OnChipLoadSpineCompleted; when the instance is not loaded yet
            // they run in that callback instead.
            if (gameInstance.IsLoaded) {
                displayChip.PreProcessInstance(gameInstance.FirstObject);
                displayChip.OnLoadGameInstanceCompleted();
                displayChip.CheckCachedAnimation();
            }
            
            return displayChip;
        }

        void OnChipLoadSpineCompleted(GameInstance gameInstance) {
            // The steps run only if a DisplayChip is present on the instance.
            var chip = gameInstance.GetComponent<DisplayChip>();
            if(chip != null) {
                chip.PreProcessInstance(gameInstance.FirstObject);
                chip.OnLoadGameInstanceCompleted();
                chip.CheckCachedAnimation();
            }
        }

        /// <summary>
        /// Binding the display component and setting the sort layer wait for the load callback,
        /// because they need the loaded content; the parent defaults to Root.
        /// </summary>
        public GameInstance SpawnToChessBoard(string resName, Vector3 position, int sortLayer, Transform parent = null)
        {
            var gameInstance = MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(
                resName, 
                GameInstance.EType.Other, 
                LayerMask.NameToLayer("ChessBoard"), 
                (GameInstance gameIns) => {
                    if(gameIns.MyDisplayChip == null) {
                        BindDisplayChip(gameIns);
                    }
                    gameIns.MyDisplayChip.SetSortLayer(sortLayer, "ChessBoard");
                },
                true);
            gameInstance.SetParent(parent == null ? Root : parent);
            gameInstance.SetPostion(position);
            gameInstance.SetScale(Vector3.one);
            return gameInstance;
        }

        /// <summary>
        /// Like SpawnToChessBoard but on the CameraCanvas layer with the Sprites/Default shader.
        /// Tweens on the transform are killed so that a reused instance does not keep animating.
        /// </summary>
        public GameInstance SpawnToCanvas(string resName, Vector3 position, int sortLayer) {
            var gameInstance = MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(
                resName,
                GameInstance.EType.Other,
                LayerMask.NameToLayer("CameraCanvas"),
                (gameIns) => {
                    if (gameIns.MyDisplayChip == null) {
                        BindDisplayChip(gameIns);
                    }
                    gameIns.MyDisplayChip.SetShader("Sprites/Default");
                    gameIns.MyDisplayChip.SetSortLayer(sortLayer, "CameraCanvas");
                },
                true);
            gameInstance.SetParent(Root);
            gameInstance.SetScale(Vector3.one);
            gameInstance.SetRotation(Quaternion.identity);
            gameInstance.SetPostion(position);
            gameInstance.transform.DOKill();
            return gameInstance;
        }

        public DisplayChip BindDisplayChip(GameInstance gameInstance) {
            // Prefers the loaded content object, falls back to the instance's own GameObject, and
            // reuses any DisplayChip already there.
            var go = gameInstance.FirstObject ?? gameInstance.gameObject;
            var displayChip = go.GetComponent<DisplayChip>() ?? go.AddComponent<DisplayChip>();
            displayChip.BindToTheGameInstance(gameInstance);
            gameInstance.MyDisplayChip = displayChip;
            return displayChip;
        }

        public void DestroyChip(DisplayChip chipScript, float delay)
        {
            // With an owner, the component is destroyed and the instance cached only after the
            // delay through GlobalCoroutine. Without one, the whole GameObject is destroyed with
            // Unity's delay.
            if (chipScript.GameInstanceOwner != null)
            {
                var gameIns = chipScript.GameInstanceOwner;
                MonoBehaviourSingleton<GlobalCoroutine>.instance.Run(()=> {
                    GameObject.DestroyImmediate(chipScript);
                    MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(gameIns, true);
                },
                delay);
            }
            else GameObject.Destroy(chipScript.gameObject, delay);
        }

        
        public void Destroy(GameInstance gameIns, float delay = 0)
        {
            if (gameIns != null) {
                // A DisplayObject component wins; MyDisplayChip is removed only when none is
                // found.
                var ds = gameIns.GetComponent<DisplayObject>();
                if (ds != null) {
                    GameObject.DestroyImmediate(ds);
                }
                else {
                    ds = gameIns.MyDisplayChip;
                    if(ds != null) {
                        GameObject.DestroyImmediate(ds);
                    }
                }
                // Exact zero caches the instance at once; any other delay defers it and passes the
                // instance as the coroutine argument.
                if (delay == 0)
                {
                    MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(gameIns, true);
                }
                else
                {
                    MonoBehaviourSingleton<GlobalCoroutine>.instance.Run((obj)=>{
                        MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(obj as GameInstance, true);
                    },
                    delay, gameIns);
                }
            }
        }

        public void DestroyChipImmediately(DisplayChip chipScript)
        {
            if (chipScript == null)
                return;

            if (chipScript.GameInstanceOwner != null) {
                var gameIns = chipScript.GameInstanceOwner;
                // Tweens on both the component's transform and FirstTransform are killed before
                // caching, so none keeps moving the cached object.
                chipScript.transform.DOKill();
                if (chipScript.FirstTransform != null) {
                    chipScript.FirstTransform.DOKill();
                }
                GameObject.DestroyImmediate(chipScript);
                MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(gameIns, true);
            }
            else {
                GameObject.Destroy(chipScript.gameObject);
            }
        }
    }
}
