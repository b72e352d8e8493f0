/*
 * Map building that decides which look model to show, plays its appear and stop animations, and
 * reacts to taps and long presses. OnLoad runs CheckAppearance to keep or discard models already
 * under element. It then runs InitAppearance to load one from Resources when none was kept, and
 * finally InitBuildingState. Looks are stored in _appearanceObjDic by look index, and
 * _currentAppearanceIndex chooses the active one. SelectAppearance and ConfirmAppearance switch
 * between looks in edit mode. PlayAnim prefers a Spine skeleton on the current look, then a
 * MutipleAnimation on the look or on the effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix;
using System.Linq;
using DG.Tweening;
using LuaFramework;
using TaskLogic;
using UnityEngine.EventSystems;
using Spine.Unity;

public class NormalBuilding : BuildingBase
{

    private PBBuildingConfig _config;
    private PBAppearanceConfig _appearConfig;


    /// <summary>
    /// Long-press coroutine from CallbackOnHold, kept so CallbackOnEndHold can stop it when the
    /// press ends early.
    /// </summary>
    private IEnumerator _holdIEnum;

    private Dictionary<int, SkeletonAnimation> _appearanceSpineDic = new Dictionary<int, SkeletonAnimation>();
    /// <summary>
    /// Look models keyed by their position in the appearance config's list. Entries other than the
    /// current one are kept hidden for switching.
    /// </summary>
    private Dictionary<int, GameObject> _appearanceObjDic = new Dictionary<int, GameObject>();

    private GameObject _currentAppearance;
    private GameObject _effect;

    /// <summary>
    /// Serialized, so a value set on the prefab or in the inspector decides which child look
    /// CheckAppearance keeps on the first load; 0 by default.
    /// </summary>
    [SerializeField]
    private int _currentAppearanceIndex = 0;

    private SkeletonAnimation _animation;
    private MutipleAnimation _mixAnimation;

    private BuildingActionManager _actionMgr;

    private string _animName;
    /// <summary>
    /// True between OnLoad and OnUnLoad. ConfirmAppearance and SelectAppearance only swap models
    /// while it is set.
    /// </summary>
    private bool _isloaded;

    public override void OnLoad()
    {
        base.OnLoad();


        _isloaded = true;

        // A matching child of element is kept here when present, and InitAppearance only runs when
        // none was kept, so a kept child is not duplicated.
        CheckAppearance();
        if (_currentAppearance == null)
        {
            InitAppearance();
        }
        InitBuildingState();
    }

    public override void OnUnLoad()
    {
        base.OnUnLoad();


        _isloaded = false;
        // Only references are dropped here; the next OnLoad rebuilds the dictionaries from
        // element's children through CheckAppearance.
        _appearanceObjDic.Clear();
        _appearanceSpineDic.Clear();
        _animation = null;
        _currentAppearance = null;
        if (_effect != null)
        {
            GameObject.Destroy(_effect);
        }
    }

    public void SetBuildingConfig(PBBuildingConfig conf)
    {
        _config = conf;
        // The appearance config is only swapped when one is already cached and its id differs. If
        // none is cached, it stays null and is fetched lazily by CheckAppearance, InitAppearance
        // or LoadAllAppearances.
        if (_appearConfig != null && _config.has_appearance)
        {
            if (_appearConfig.id != _config.appearance_config_id)
            {
                _appearConfig = MonoBehaviourSingleton<GameConfigManager>.GetInstance().GetISheetById<PBAppearanceConfig>(_config.appearance_config_id);
            }
        }

        // An id of 0 means no interaction, so no action manager is created.
        if (_config.interaction_config_id != 0)
        {
            RegisterActionMgr(_config.interaction_config_id);
        }
    }

    private void RegisterActionMgr(int id)
    {
        // When the manager has no node for the id, _actionMgr keeps its earlier value.
        BuildingActionNode node = MonoBehaviourSingleton<BuildingManager>.GetInstance().GetAcrtionNode(id);
        if (node != null)
        {
            _actionMgr = new BuildingActionManager(this, node);
        }
    }

    private void ClickInteraction()
    {
        if (MapManager.InPublicEdit)
        {
            return;
        }

        if (_actionMgr != null)
        {
            if (_actionMgr.JudgeCouldTap())
            {
                CharacterNode user = null;
                // Fills user by reference. Both the action data and a user are needed before a
                // character is sent to the building.
                BuildingActionNode.BuildingActionData actionData = _actionMgr.GetBuildingActionData(ref user);
                if (actionData != null && user != null)
                {
                    // Characters face the building's own position when interactionPoint is 0,
                    // otherwise the pivot of that grid cell.
                    Vector3 lookPos = (this.interactionPoint == 0) ? this.transform.position : MapManager.gridContainer[this.interactionPoint].pivot;
                    MonoBehaviourSingleton<CharacterManager>.GetInstance().DoActionWithBuilding(user, actionData, lookPos, _actionMgr._navPoint, _actionMgr._lookPoint);
                }
            }
        }
    }



    private void InitBuildingState()
    {
        //get buildstate
        EBuildingState state = LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.GetBuildingState(this.buildId);
        // Only a finished building starts its looping stop animation here; new and
        // under-construction states leave the look as it is.
        switch (state)
        {
            case EBuildingState.BS_New:
                break;
            case EBuildingState.BS_Done:
                SetDefaultState();
                break;
            case EBuildingState.BS_Building:
                break;
        }
    }

    protected override void CallbackOnPointerUp(BaseEventData data)
    {
        base.CallbackOnPointerUp(data);
        if (CameraController.IsLock)
        {
            return;
        }

        if (_config == null)
        {
            return;
        }

        if (enterEdit)
        {
            return;
        }

        // Scalable buildings tween back to full size over 0.1 s, undoing the 0.9 shrink from
        // CallbackOnPointerDown.
        switch (_config.build_clicktype)
        {
            case EBuildingClickType.BC_Default:
                break;
            case EBuildingClickType.BC_Scalable:
                transform.DOScale(1.0f, 0.1f);
                break;
        }
    }

    protected override void CallbackOnPointerDown(BaseEventData data)
    {
        base.CallbackOnPointerDown(data);
        if (CameraController.IsLock)
        {
            return;
        }

        if (_config == null)
        {
            return;
        }

        if (enterEdit)
        {
            return;
        }

        // Scalable buildings shrink to 90% over 0.1 s while pressed.
        switch (_config.build_clicktype)
        {
            case EBuildingClickType.BC_Default:
                break;
            case EBuildingClickType.BC_Scalable:
                transform.DOScale(0.9f, 0.1f);
                break;
        }
    }
    protected override void CallbackOnClick(BaseEventData data)
    {
        base.CallbackOnClick(data);
        if (CameraController.IsLock)
        {
            return;
        }
        if (_config == null)
        {
            return;
        }

        if (enterEdit)
        {
            return;
        }

        // The click sound only plays for scalable buildings, but the interaction below runs for
        // every click type.
        switch (_config.build_clicktype)
        {
            case EBuildingClickType.BC_Default:
                break;
            case EBuildingClickType.BC_Scalable:
                Util.PlayEffSound("click_scene_assets");
                break;
        }

        ClickInteraction();
        
    }

    protected override void CallbackOnEndHold(BaseEventData data)
    {
        base.CallbackOnEndHold(data);
        if (CameraController.IsLock)
        {
            return;
        }
        if (enterEdit)
        {
            return;
        }

        // Releasing before BeginToEditMode finishes its roughly one-second loop cancels it.
        // CloseSlider(true) also hides the progress mask.
        if (_holdIEnum != null)
        {
            CloseSlider(true);
            StopCoroutine(_holdIEnum);
        }
    }

    public void EnterEdit(bool firstEnter)
    {
        string tag = this.gameObject.tag;
        GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);

        // The current look index is passed on so the editor opens with the look that is showing.
        MonoBehaviourSingleton<BuildingManager>.instance.EnterEditorMode(buildId, firstEnter, _currentAppearanceIndex);
    }

    protected override void CallbackOnHold(BaseEventData data)
    {
        base.CallbackOnHold(data);
        if (CameraController.IsLock)
        {
            return;
        }
        // Holding is ignored in the building's own edit mode and in public edit.
        if (enterEdit || MapManager.InPublicEdit)
        {
            return;
        }
        _holdIEnum = BeginToEditMode();
        StartCoroutine(_holdIEnum);
    }

    /// <summary>
    /// Last mouse position relative to the screen center; Vector2.zero means no position has been
    /// recorded yet.
    /// </summary>
    private Vector2 lastPos = Vector2.zero;
    /// <summary>
    /// Camera-move callback during a long press. Positions are measured from the screen center, so
    /// on a 1920x1080 screen a mouse at (960, 540) gives (0, 0). The first call only records the
    /// position. While the position stays the same, the progress UI follows it, and any change
    /// closes the slider.
    /// </summary>
    public void SetSliderPos()
    {
        Vector2 currentPos = Input.mousePosition - new Vector3(Screen.width / 2, Screen.height / 2, 0);
        if (lastPos == Vector2.zero)
        {
            lastPos = currentPos;
        }
        if (lastPos == currentPos)
        {
            var ui = MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UISelectAppearance>("p_editModePanel");
            ui.SetProgressPos(currentPos);
            lastPos = currentPos;
        }
        else
        {
            CloseSlider();
        }

    }

    /// <summary>
    /// Resetting lastPos lets the next long press start fresh. The mask is only hidden when
    /// closeMask is true, as on an early release.
    /// </summary>
    public void CloseSlider(bool closeMask = false)
    {
        lastPos = Vector2.zero;
        CameraController.UnregisterMoveCallback(SetSliderPos);
        var ui = MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UISelectAppearance>("p_editModePanel");

        if (ui != null)
        {
            ui.CloseProgress();
            if (closeMask)
            {
                ui.CloseProgressMask();
            }
        }
    }

    /// <summary>
    /// Long-press timer. The loop adds 0.1 to realTime after each 0.1 s wait, so it runs ten times,
    /// about one second. For buildings with looks, progress is realTime / 0.2 truncated, rising by
    /// one about every 0.2 s. At the end the slider is closed without hiding its mask and edit mode
    /// is entered. Buildings without looks just wait out the loop and do nothing.
    /// </summary>
    private IEnumerator BeginToEditMode()
    {

        if (_config == null)
        {
            yield break;
        }



        float realTime = 0.0f;
        var select = MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UISelectAppearance>("p_editModePanel");
        while (realTime < 1f)
        {
            if (_config.has_appearance)
            {
                if (realTime == 0.1f)
                {
                    if (select != null)
                    {
                        select.OpenProgress();
                        select.OpenProgressMask();
                    }
                    CameraController.RegisterMoveCallback(SetSliderPos);
                }
                Util.Log("进入编辑模式进度:" + (int)(realTime / 0.2f));
                if (select != null)
                {
                    select.SetProgressValue((int)(realTime / 0.2f));
                }

            }


            realTime += 0.1f;
            yield return new WaitForSeconds(0.1f);
            Util.Log("按下" + realTime.ToString());
        }
        
        if (_config.has_appearance)
        {
            CloseSlider(false);
            EnterEdit(false);
        }
    }





    /// <summary>
    /// Applies the player's stored look. The look id is turned into an index in the appearance
    /// list. When loaded, every other index's model is destroyed and removed, and the chosen one is
    /// activated and made current. The loop returns at the first index with no model, leaving later
    /// indices untouched. When not loaded, only the index is stored, which CheckAppearance uses on
    /// the next load.
    /// </summary>
    public void ConfirmAppearance()
    {
        //get data

        int appearance = LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.GetBuildingAppearenceId(_config.id);
        int appearIndex = MonoBehaviourSingleton<BuildingManager>.instance.GetAppearanceIndexById(_config.appearance_config_id, appearance);
        if (_isloaded)
        {
            for (int i = 0; i < _appearConfig.appearances.Count; i++)
            {
                if (!_appearanceObjDic.ContainsKey(i))
                {
                    return;
                }
                if (appearIndex != i)
                {
                    Destroy(_appearanceObjDic[i]);
                    _appearanceObjDic.Remove(i);

                    continue;
                }
                _appearanceObjDic[i].SetActive(true);
                _currentAppearanceIndex = appearIndex;
                _currentAppearance = _appearanceObjDic[i];
            }
        }
        else
        {
            _currentAppearanceIndex = appearIndex;
        }

    }

    /// <summary>
    /// Removes the element name's first segment plus underscore wherever it appears in name; for
    /// example, element 'bld_house' and name 'bld_house' give 'house'.
    /// </summary>
    private string GetElementName(string name)
    {
        return name.Replace(element.name.Split('_')[0] + "_", string.Empty);
    }

    /// <summary>
    /// Look index from a child's name; for example, '2(Clone)' gives 2. int.TryParse sets the out
    /// value to 0 when parsing fails, so the int.MaxValue start is overwritten and a non-numeric
    /// name such as 'base' maps to index 0.
    /// </summary>
    private int GetSpineName(string name)
    {
        int result = int.MaxValue;
        int.TryParse(name.Replace("(Clone)", string.Empty), out result);

        return result;
    }

    /// <summary>
    /// Sorts the models already under element, leaving children that have neither a
    /// SkeletonAnimation nor a SpriteRenderer alone. With looks, the child for
    /// _currentAppearanceIndex is activated and made current. Other children are destroyed outside
    /// edit mode and kept hidden in edit mode, and a child whose index is already in the dictionary
    /// is destroyed. Without looks, only the current index is kept. In edit mode, missing looks are
    /// then loaded.
    /// </summary>
    private void CheckAppearance()
    {
        if (element == null || element.transform.childCount == 0)
        {
            return;
        }

        if (_config == null)
        {
            // The config is looked up by buildId when SetBuildingConfig has not supplied one.
            _config = MonoBehaviourSingleton<GameConfigManager>.instance.GetISheetById<PBBuildingConfig>(buildId);
        }

        if (_config == null)
        {
            return;
        }

        int count = element.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            var model = element.transform.GetChild(i).gameObject;

            var spine = model.GetComponent<SkeletonAnimation>();
            var image = model.GetComponent<SpriteRenderer>();
            if (spine == null && image == null)
            {
                continue;
            }

            int appearance = GetSpineName(model.name);

            if (_config.has_appearance)
            {
                if (appearance != _currentAppearanceIndex)
                {
                    if (!enterEdit)
                    {
                        Destroy(model);
                        continue;
                    }
                    else
                    {
                        if (_appearanceObjDic.ContainsKey(appearance))
                        {
                            Destroy(model);
                            continue;
                        }
                        else
                        {
                            model.SetActive(false);
                            _appearanceObjDic.Add(appearance, model);
                            continue;
                        }
                    }
                }

                if (spine != null || image != null)
                {
                    if (_appearanceObjDic.ContainsKey(appearance))
                    {
                        Destroy(model);
                        continue;
                    }


                    model.SetActive(true);

                    _appearanceObjDic.Add(appearance, model);
                    _currentAppearance = model;
                }
            }
            else
            {
                if (appearance == _currentAppearanceIndex)
                {
                    model.SetActive(true);
                    _currentAppearance = model;
                    continue;
                }

                Destroy(model);
            }

        }

        #region 检查全部模型
        if (_config.has_appearance)
        {
            if (_appearConfig == null)
            {
                _appearConfig = MonoBehaviourSingleton<GameConfigManager>.instance.GetISheetById<PBAppearanceConfig>(_config.appearance_config_id);
            }
            if (_appearConfig != null && _currentAppearance != null)
            {
                //外形数量不够的时候，一定需要加载所有外形用于切换
                if (_appearanceObjDic.Count != _appearConfig.appearances.Count)
                {
                    if (enterEdit)
                    {
                        LoadAllAppearances();
                    }
                }

            }
        }
        #endregion
    }

    /// <summary>
    /// Loads the look from Resources when CheckAppearance kept none, disabling element's own
    /// renderer so only the instance shows. With looks, the index comes from the player's stored
    /// look id, the model is recorded under that index, and edit mode also loads the rest. Without
    /// looks, prefab 0 is used and is not recorded in the dictionary. Public edit mode starts the
    /// stop animation at once.
    /// </summary>
    public virtual void InitAppearance()
    {
        if(_config == null || element == null)
        {
            return;
        }
        if (_config.has_appearance)
        {
            //外形
            int appearance = MonoBehaviourSingleton<BuildingManager>.instance.GetAppearanceIndexById(_config.appearance_config_id, LogicSingleton<PlayerLogic>.GetInstance().BuildingLogic.GetBuildingAppearenceId(_config.id));

            if (_appearConfig == null)
            {
                _appearConfig = MonoBehaviourSingleton<GameConfigManager>.instance.GetISheetById<PBAppearanceConfig>(_config.appearance_config_id);
            }
            if (_appearConfig != null)
            {
                // Path is "Appearance/<element name without prefix>/<look index>"; the index of the
                // player's look id also becomes the dictionary key.
                string path = "Appearance/" + (GetElementName(element.name.Replace("(Clone)", string.Empty))) + "/" + appearance;
                GameObject image = Resources.Load<GameObject>(path);
                if (image != null)
                {
                    element.renderer.enabled = false;

                    GameObject gameObject = InstaniatePrefab(image, element.transform);
                    // Dictionary.Add throws if this index is already present, so this relies on
                    // CheckAppearance having kept no model.
                    _appearanceObjDic.Add(appearance, gameObject);

                    _currentAppearanceIndex = appearance;
                    _currentAppearance = gameObject;
                    if (MapManager.InPublicEdit)
                    {
                        SetDefaultState();
                    }
                    if (this.enterEdit)
                    {
                        LoadAllAppearances();
                    }
                    
                }
            }
        }
        else
        {
            // Same path rule as GetElementName with look 0; for example, element
            // 'bld_house(Clone)' loads 'Appearance/house/0'.
            string path = "Appearance/" + (element.name.Replace("(Clone)", string.Empty)).Replace(element.name.Split('_')[0] + "_", string.Empty) + "/" + 0;
            GameObject image = Resources.Load<GameObject>(path);
            if (image != null)
            {
                element.renderer.enabled = false;
                _currentAppearance = InstaniatePrefab(image, element.transform);
                if (MapManager.InPublicEdit)
                {
                    SetDefaultState();
                }
            }
        }
    }



    /// <summary>
    /// Fills every missing index from 0 to the appearance count minus one with a hidden instance,
    /// so SelectAppearance can switch by index. Indices whose prefab is missing are skipped and
    /// stay absent, and the method returns if element is null.
    /// </summary>
    public void LoadAllAppearances()
    {
        if (_appearConfig == null)
        {
            _appearConfig = MonoBehaviourSingleton<GameConfigManager>.GetInstance().GetISheetById<PBAppearanceConfig>(_config.appearance_config_id);
        }
        if (_appearConfig != null && _appearConfig.appearances != null)
        {
            for (int i = 0; i < _appearConfig.appearances.Count; i++)
            {
                if (!_appearanceObjDic.ContainsKey(i))
                {
                    if (element == null)
                    {
                        return;
                    }

                    string path = "Appearance/" + (GetElementName(element.name.Replace("(Clone)", string.Empty))) + "/" + i.ToString();
                    GameObject image = Resources.Load<GameObject>(path);
                    if (image != null)
                    {
                        GameObject gameObject = Instantiate(image, element.transform);
                        gameObject.SetActive(false);
                        _appearanceObjDic.Add(i, gameObject);
                    }

                }
            }

        }
        else
        {
            Util.LogError(string.Format("{0} 's appearance config is null", this.ToString()));
        }
    }

    private GameObject InstaniatePrefab(GameObject prefab, Transform parent)
    {
        GameObject model = Instantiate(prefab, parent);

        return model;
    }

    /// <summary>
    /// Records the index first, so the choice is remembered for CheckAppearance even when the model
    /// is missing or the building is not loaded. Only when the model exists and the building is
    /// loaded are the looks swapped, the stop animation played and the edit flash restarted.
    /// Choosing the current index does nothing.
    /// </summary>
    public void SelectAppearance(int index)
    {
        if (index == _currentAppearanceIndex)
        {
            return;
        }

        _currentAppearanceIndex = index;
        if (!_appearanceObjDic.ContainsKey(index))
        {
            return;
        }

        if (!_isloaded)
        {
            return;
        }
        // Null when the current look's prefab is missing.
        if (_currentAppearance != null)
        {
            _currentAppearance.SetActive(false);
        }
        _currentAppearance = _appearanceObjDic[_currentAppearanceIndex];
        _currentAppearance.SetActive(true);

        SetDefaultState();

        SpineFlash();
    }

    /// <summary>
    /// spendTime is the current local timestamp minus startTime; for example, a start of 1000 and a
    /// current value of 1060 give 60. The camera-move callback keeps the timer panel over the
    /// building until FinishConstruct removes it.
    /// </summary>
    public void StartTimer(int startTime, int needTime)
    {
        int curTime = (int)TimeHelper.ConvertTimeToTimestampAsLocal(System.DateTime.Now);
        int spendTime = curTime - startTime;
        UIBuildingTimer timer = MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIBuildingTimer>("p_timerPanel");
        timer.OpenTimerPanel(this.buildId, needTime, spendTime);

        CameraController.RegisterMoveCallback(ControlTimerUI);
    }

    private void ControlTimerUI()
    {
        // Offset from the screen center, matching how SetSliderPos positions its UI.
        Vector3 screenPos = CameraController.camera.WorldToScreenPoint(this.transform.position);

        UIBuildingTimer timer = MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIBuildingTimer>("p_timerPanel");
        timer.SetTimerPos(this.buildId, (screenPos - new Vector3(Screen.width / 2, Screen.height / 2, 0)));
    }

    public void FinishConstruct()
    {
        CameraController.UnregisterMoveCallback(ControlTimerUI);
    }

    private SkeletonAnimation GetAnimation()
    {
        SkeletonAnimation curAnim = null;
        _appearanceSpineDic.TryGetValue(_currentAppearanceIndex, out curAnim);
        return curAnim;
    }



    /// <summary>
    /// Running flash coroutine, kept so SpineFlash can stop it before starting another.
    /// </summary>
    private IEnumerator SelectFlash;

    public void SpineFlash()
    {
        if (_currentAppearance == null)
        {
            return;
        }
        Material mat = null;
        _animation = _currentAppearance.GetComponent<SkeletonAnimation>();
        if (_animation != null)
        {
            mat = _animation.GetComponent<Renderer>().material;
        }
        if (mat != null)
        {
            if (SelectFlash != null)
            {
                StopCoroutine(SelectFlash);
            }
            SelectFlash = Flash(mat);
            StartCoroutine(SelectFlash);
        }
    }

    /// <summary>
    /// Ping-pongs the shader's _FillPhase between 0 and about 0.3 at a third per second, so each
    /// half takes about 0.9 s. It runs while enterEdit is true and resets the fill to 0 when it
    /// ends.
    /// </summary>
    private IEnumerator Flash(Material spine)
    {
        float value = 0;
        bool forward = true;
        while (enterEdit)
        {
            if (forward)
            {
                value += Time.deltaTime / 3;
                if (value >= 0.3f)
                {
                    forward = false;
                }
                spine.SetFloat("_FillPhase", value);

            }
            else
            {
                value -= Time.deltaTime / 3;
                if (value <= 0)
                {
                    forward = true;
                }
                spine.SetFloat("_FillPhase", value);

            }


            yield return null;
        }
        spine.SetFloat("_FillPhase", 0);
    }

    /// <summary>
    /// Certain build ids also play a construction sound. The effect prefab path is 'Effect/effect_'
    /// plus the element name from GetElementName. Because += appends, the caller's callback runs
    /// first, and SetDefaultState, which starts the looping stop animation, runs after it.
    /// </summary>
    public virtual void PlayAppearAnim(System.Action callback = null)
    {
        if (buildId == 501000063 || buildId == 501000064 || buildId == 501000065 || buildId == 501000066 || buildId == 501000004)
        {
            Util.PlayEffSound("construction_process");
        }
        //播特效
        if (element != null)
        {
            string path = "Effect/effect_" + GetElementName(element.name.Replace("(Clone)", string.Empty));
            GameObject image = Resources.Load<GameObject>(path);
            if (image != null)
            {
                _effect = GameObject.Instantiate(image, this.transform);
            }
        }

        if (callback == null)
        {
            callback = () => { SetDefaultState(); };
        }
        else
        {
            callback += () => { SetDefaultState(); };
        }

        PlayAnim("appear", callback);
    }

    /// <summary>
    /// Picks what plays the animation, in order: the current look's skeleton if it has an animation
    /// with that name, then a MutipleAnimation on the current look, then one on the effect. With
    /// none of these, the name is stored in _animName and the callback runs at once. The skeleton
    /// and mix references are only refreshed when there is a current look.
    /// </summary>
    public virtual void PlayAnim(string anim, System.Action handleAnimFinished = null)
    {
        if (_currentAppearance != null)
        {
            _animation = _currentAppearance.GetComponent<SkeletonAnimation>();
            _mixAnimation = _currentAppearance.GetComponent<MutipleAnimation>();
        }
        if (_animation != null && JudgeBuildingAnim(_animation, anim))
        {
            _animation.gameObject.SetActive(true);
            _animation.AnimationName = anim;
            // Only 'stop' loops on track 0; other names play once.
            bool loop = (anim == "stop");
            _animation.state.SetAnimation(0, anim, loop);
            if (handleAnimFinished != null)
            {
                // The handler calls handleAnimFinished through the captured parameter, so the
                // unsubscribe appended below also runs when Complete fires, and the handler
                // removes itself after its first completion.
                Spine.AnimationState.TrackEntryDelegate hander = (e) =>
                {
                    handleAnimFinished();
                };
                handleAnimFinished += () =>
                {
                    _animation.state.Complete -= hander;
                };
                _animation.state.Complete += hander;
            }
        }
        else if (_mixAnimation != null)
        {
            _mixAnimation.PlayAnim(anim, handleAnimFinished);
        }
        else if (_effect != null)
        {
            var meff = _effect.GetComponent<MutipleAnimation>();
            if (meff != null)
            {
                meff.PlayAnim(anim, handleAnimFinished);
            }
        }
        else
        {
            _animName = anim;
            if (handleAnimFinished != null)
            {
                handleAnimFinished();
            }
        }
    }

    /// <summary>
    /// Linear search of the skeleton data's animations by exact name.
    /// </summary>
    private bool JudgeBuildingAnim(SkeletonAnimation skeleton, string anim)
    {
        foreach (var item in skeleton.SkeletonDataAsset.GetAnimationStateData().skeletonData.animations)
        {
            if (item.name == anim)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The looping 'stop' animation serves as the idle state.
    /// </summary>
    public virtual void SetDefaultState()
    {
        PlayAnim("stop");
    }
}
