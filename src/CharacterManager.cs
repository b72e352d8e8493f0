/*
 * Keeps a registry of live character objects keyed by integer id, alongside lookup tables of
 * CharacterNode and CharacterGroupNode entries read once from the "Character Graph" resource when
 * the singleton is created. Characters are spawned from a node's prefab through GetOrNewCharacter,
 * registered (which hands them their node config), then shown, hidden or destroyed. Client events
 * drive the image bubble and dialog-step animations, with currentBubbleCharacter tracking the
 * character whose bubble was last opened. Building actions are created by reflection, run as
 * coroutines and kept in CurrentAction so InterruptBuildingAction can stop them before a new
 * action or a visibility change. Two weighted random pickers choose a login background config and
 * a login character.
 */
using UnityEngine;
using SelbeRix.Data;
using SelbeRix;
using SelbeRix.Common;
using System.Collections.Generic;
using TaskLogic;
using System;
using UnityEngine.UI;
using System.Linq;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;


public class CharacterManager : MonoBehaviourSingleton<CharacterManager> {
    public bool CharacterMove { get; set; }

    /// <summary>
    /// Group nodes from the graph keyed by m_TmpCharId; filled only in OnSingletonCreate, where
    /// Dictionary.Add throws if two group nodes share an id.
    /// </summary>
    Dictionary<int, CharacterGroupNode> _characterGroupDic;
    /// <summary>
    /// Character nodes from the graph keyed by m_TmpCharId; a character can be spawned only when
    /// its id has an entry here with a prefab.
    /// </summary>
    Dictionary<int, CharacterNode> _characterNodeDic;
    /// <summary>
    /// Live characters keyed by id; RegisterCharacter overwrites an entry, and RemoveCharacter
    /// destroys the GameObject and drops the entry.
    /// </summary>
    Dictionary<int, CharacterBase> _characterDic;

    public CharacterBase CurrentBubbleCharacter {
        get {
            return currentBubbleCharacter;
        }
        set {
            currentBubbleCharacter = value;
        }
    }

    CharacterBase currentBubbleCharacter;

    public CharacterBase CurrentBTCharacter { get; set; }

    /// <summary>
    /// The running building action: DoActionWithBuilding sets it, its completion callback resets it
    /// to null, and InterruptBuildingAction stops and ends it.
    /// </summary>
    public ICharacterAction CurrentAction { get; set; }

    public enum EInitType {
        Login = 0,
        Back = 1,
    }

    #region 初始化
    protected override void OnSingletonCreate() {
        _characterDic = new Dictionary<int, CharacterBase>();
        ClientEventManager.instance.RegisterEvent(ClientEventType.ShowImageBubble, ShowImageBubble);
        ClientEventManager.instance.RegisterEvent(ClientEventType.CloseImageBubble, CloseImageBubble);
        ClientEventManager.instance.RegisterEvent(ClientEventType.CharacterConversationAnim, CharacterConversationAnim);
        _characterNodeDic = new Dictionary<int, CharacterNode>();
        _characterGroupDic = new Dictionary<int, CharacterGroupNode>();
        var mGraph = Resources.Load<CharacterGraph>("Character Graph");
        // Only nodes deriving from CharDataNodeBase are read; a CharacterNode goes to the node
        // table and a CharacterGroupNode to the group table.
        foreach (CharDataNodeBase node in mGraph.nodes.OfType<CharDataNodeBase>()) {
            if (node is CharacterNode) {
                _characterNodeDic.Add(node.m_TmpCharId, node as CharacterNode);
            }
            if (node is CharacterGroupNode) {
                _characterGroupDic.Add(node.m_TmpCharId, node as CharacterGroupNode);
            }
        }
    }
    /// <summary>
    /// A new object under an existing id replaces the old one without destroying it. The AI config
    /// is attached only when the graph has a CharacterNode for the id, so other characters are
    /// tracked without config.
    /// </summary>
    public void RegisterCharacter(int id, CharacterBase character) {
        if (_characterDic.ContainsKey(id)) {
            _characterDic[id] = character;
        }
        else {
            _characterDic.Add(id, character);
        }
        if (_characterNodeDic.ContainsKey(id)) {
            character.RegisterAIConfig(_characterNodeDic[id]);
        }
    }
    /// <summary>
    /// Returns Vector3.positiveInfinity for an unknown id, so callers can tell a missing character
    /// from a real position.
    /// </summary>
    public Vector3 GetCharacterPos(int id) {
        if (_characterDic.ContainsKey(id)) {
            return _characterDic[id].transform.position;
        }
        return Vector3.positiveInfinity;
    }
    public CharacterBase GetCharacter(int id) {
        if (_characterDic.ContainsKey(id)) {
            return _characterDic[id];
        }
        return null; 
    }
    /// <summary>
    /// Reads the config sheet rather than the registry, so it also works for characters never
    /// spawned.
    /// </summary>
    public PBCharacter GetCharacterData(int id) {
        var data = GameConfigManager.instance.GetISheetById<PBCharacter>(id);
        return data;
    }
    public CharacterGroupNode GetCharacterGroupNode(int id) {
        if (_characterGroupDic.ContainsKey(id)) {
            return _characterGroupDic[id];
        }
        return null;
    }
    public CharacterNode GetCharacterNode(int id) {
        if (_characterNodeDic.ContainsKey(id)) {
            return _characterNodeDic[id];
        }
        return null;
    }
    /// <summary>
    /// Instantiates only when no character is registered for the id and its graph node has a
    /// non-null prefab; otherwise it returns the registered object or null. The prefab's Character
    /// component is reused if present, else one is added, and the id is set before registering.
    /// </summary>
    public CharacterBase GetOrNewCharacter(int id) {
        var character = CharacterManager.instance.GetCharacter(id);
        if (character == null && _characterNodeDic.ContainsKey(id)) {
            var preb = _characterNodeDic[id].m_CharPrefeb;
            if (preb != null) {
                GameObject obj = GameObject.Instantiate(preb);
                var characterScript = obj.GetComponent<Character>();
                character = characterScript;
                if (!characterScript) {
                    character = obj.AddComponent<Character>();
                }
                character.Id = id;
                RegisterCharacter(id, character);
            }
        }
        return character;
    }
    public void RemoveCharacter(int id) {
        if (_characterDic.TryGetValue(id, out var character)) {
            //如果暂存角色正在说话中退出 会导致气泡无法关闭
            if (character.IsBubble) {
                character.CloseBubble();
            }
            Destroy(character.gameObject);
            _characterDic.Remove(id);
        }
    }
    #endregion
    #region 气泡
    /// <summary>
    /// Parameter 0 is the character id. Unregistered or non-rendering characters are ignored;
    /// otherwise the previous bubble closes first so this path keeps one image bubble open.
    /// </summary>
    public void ShowImageBubble(ClientEvent evt) {
        var id = evt.GetParameter<int>(0);
        var character = GetCharacter(id);
        if (character == null || !character.IsRendering) {
            return;
        }
        if (currentBubbleCharacter != null) {
            currentBubbleCharacter.CloseBubble();
        }
        currentBubbleCharacter = character;
        currentBubbleCharacter.ShowBubble(1, string.Empty, string.Empty, true);
    }
    /// <summary>
    /// Closes the bubble but keeps the reference, so the next ShowImageBubble calls CloseBubble on
    /// it again before switching.
    /// </summary>
    public void CloseImageBubble(ClientEvent evt) {
        if(currentBubbleCharacter != null) {
            currentBubbleCharacter.CloseBubble();
        }
    }
    /// <summary>
    /// Parameter 0 is a PBDialogStep. An empty animation name and a zero waypoint or turn point
    /// each mean that part is skipped; the parts that apply run in order animation, move, turn.
    /// </summary>
    public void CharacterConversationAnim(ClientEvent evt) {
        var dialogStep = evt.GetParameter<PBDialogStep>(0);
        if (dialogStep.m_AnimChar != null) {
            // GetCharacter returns null for an id that is not registered, and such a step is
            // skipped.
            var character = GetCharacter(dialogStep.m_AnimChar.m_TmpCharId);
            if (character == null) {
                return;
            }
            if (!string.IsNullOrEmpty(dialogStep.m_AnimName)) {
                character.PlayAnim(dialogStep.m_AnimName, null);
            }
            if (dialogStep.m_MoveWayPoint != 0) {
                character.Move(dialogStep.m_MoveWayPoint, "Walk");
            }
            if (dialogStep.m_TurnAroundPoint != 0) {
                character.Turn(dialogStep.m_TurnAroundPoint, false);
            }
        }
    }
    #endregion
    #region 创建角色
    //是否显示角色
    public void ShowAllCharacters(bool state, bool setPos = true) {
        // Interrupts bubble, BT and building actions before any character is destroyed or
        // deactivated.
        InterruptBuildingAction();
        // The copy is needed because RemoveCharacter removes entries from _characterDic, which
        // would break enumeration over its Values.
        var list = _characterDic.Values.ToList();

        // Characters without data in CharacterLogic are destroyed; the rest are only deactivated
        // so showing can bring them back.
        if (!state) {//隐藏全部角色
            for (int i = 0; i < list.Count; i++) {
                var character = list[i];
                if (!PlayerLogic.instance.CharacterLogic.HasCharacterData(character.Id)) {
                    RemoveCharacter(character.Id);
                }
                else {
                    character.gameObject.SetActive(false);
                }
            }
        }
        else//显示暂存角色
        {
            foreach (var character in list) {
                // Only inactive characters are reactivated and, with setPos, moved; active ones
                // keep their place.
                if (!character.gameObject.activeSelf) {
                    character.gameObject.SetActive(true);
                    if (setPos) {
                        character.SetRandomPos();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Ids already registered are skipped, so a repeat call spawns only newly unlocked characters;
    /// InitCharacter leaves them inactive and this activates them.
    /// </summary>
    public void LoadCharacters() {
        
        //init unlock characters
        var characters = PlayerLogic.instance.CharacterLogic.GetUnlockCharacter();


        foreach (var id in characters) {
            if (_characterDic.ContainsKey(id)) {
                continue;
            }

            var newCharacter = InitCharacter(id);
            if (newCharacter != null) {
                newCharacter.gameObject.SetActive(true);

                // Integer Random.Range excludes the maximum, so each axis is -1, 0 or 1, for
                // example (1, -1, 0), and (0, 0, 0) is possible.
                var rand = new Vector3(UnityEngine.Random.Range(-1, 2), UnityEngine.Random.Range(-1, 2));
                newCharacter.Turn(rand, false);
            }

        }
    }
    public void EnterGame() {
        CameraController.instance.AutoScale(3, 1);
    }
    /// <summary>
    /// Whether the character existed or was just created, it is deactivated and moved to a random
    /// position; null when no object exists and no prefab is available.
    /// </summary>
    public CharacterBase InitCharacter(int id) {
        var character = GetOrNewCharacter(id);
        if (character != null) {

            character.gameObject.SetActive(false);
            character.SetRandomPos();
        }
        return character;
    }
    #endregion
    //登陆角色是否可出现
    bool JudgeLoginCharacterAvailable(PBInitCharacter character) {
        var characters = PlayerLogic.instance.PlayerData.character_datas;
        bool state = true;
        for (int i = 0; i < character.characterId.Count; i++) {
            var groupId = character.characterId[i];
            bool tmpState = false;

            tmpState = PlayerLogic.instance.CharacterLogic.HasCharacterData(groupId);
            state &= tmpState;
        }
        return state;
    }
    #region 背景登陆配置
    /// <summary>
    /// Configs with unlock_quest 0, or whose quest record is completed, are eligible and add their
    /// rate to totalRate; a config object listed twice makes dic.Add throw.
    /// </summary>
    public PBBackInitConfig GetBackInitConfig(List<PBBackInitConfig> configs) {
        var dic = new Dictionary<PBBackInitConfig, bool>();
        var totalRate = 0;
        for (int i = 0; i < configs.Count; i++) {
            var config = configs[i];
            if (config.unlock_quest != 0) {
                var record = PlayerLogic.instance.TaskLogic.GetTaskRecord(config.unlock_quest);
                if (record != null && record.task_state == ETaskXState.TS_Completed) {
                    totalRate += config.rate;
                    dic.Add(config, true);
                }
                else {
                    dic.Add(config, false);
                }
            }
            else {
                totalRate += config.rate;
                dic.Add(config, true);
            }
        }
        // Example: eligible rates 30 and 70 give totalRate 100; a roll of 45 is not below 30,
        // becomes 15, and 15 < 70 picks the second. With nothing eligible, Range(0, 0) returns 0,
        // every config is skipped and null is returned.
        var randomValue = UnityEngine.Random.Range(0, totalRate);
        foreach (var config in configs) {
            if (!dic[config]) {//不满足出现条件
                continue;
            }
            if (randomValue < config.rate) {
                return config;
            }
            randomValue -= config.rate;
        }
        return null;
    }
    #endregion
    #region 出场角色配置
    /// <summary>
    /// Same weighted scheme using display_rate, with eligibility from JudgeLoginCharacterAvailable.
    /// </summary>
    public PBInitCharacter GetLoginCharacter(List<PBInitCharacter> characters) {
        var dic = new Dictionary<PBInitCharacter, bool>();
        var totalRate = 0;
        for (int i = 0; i < characters.Count; i++) {
            var character = characters[i];
            if (JudgeLoginCharacterAvailable(character)) {
                dic.Add(character, true);
                totalRate += character.display_rate;
            }
            else {
                dic.Add(character, false);
            }
        }
        // Example: eligible rates 10, 0 and 20 give total 30; a roll of 10 becomes 0 after the
        // first, 0 < 0 fails for the second, and 0 < 20 picks the third, so a zero-rate entry is
        // never chosen.
        var randomValue = UnityEngine.Random.Range(0, totalRate);
        foreach (var character in characters) {
            if (!dic[character]) {//不满足出现条件
                continue;
            }
            if (randomValue < character.display_rate) {
                return character;
            }
            randomValue -= character.display_rate;
        }
        return null;
    }
    #endregion
    /// <summary>
    /// Removing through RemoveCharacter closes open bubbles and destroys each GameObject; the array
    /// copy keeps the loop valid while entries are removed.
    /// </summary>
    public void Clear() {
        if (_characterDic != null) {
            var array = _characterDic.Values.ToArray();
            for (int i = 0; i < array.Length; i++) {
                RemoveCharacter(array[i].Id);
            }
            _characterDic.Clear();
        }
        currentBubbleCharacter = null;
        CurrentBTCharacter = null;
        CurrentAction = null;

    }

    /// <summary>
    /// Earlier actions are interrupted even when the character is not registered. The string of
    /// action._type is resolved with Type.GetType, so it must name a type that loads by that name,
    /// implements ICharacterAction and has a parameterless constructor.
    /// </summary>
    public void DoActionWithBuilding(CharacterNode characterNode, BuildingActionNode.BuildingActionData action, Vector3 navPos, int navPoint, int lookPoint) {
        var character = GetCharacter(characterNode.m_TmpCharId);
        InterruptBuildingAction();
        if (character != null) {
            var t = Type.GetType(action._type.ToString());
            CurrentAction = (ICharacterAction)Activator.CreateInstance(t);
            CurrentAction.StartAction(character, navPos, navPoint, lookPoint, action._values);
            // The coroutine is stored before it starts so InterruptBuildingAction can stop it; on
            // completion the callback clears CurrentAction, whichever action it then holds.
            CurrentAction.ActionCoroutine = CurrentAction.DoAction(() => {
                CurrentAction = null;
            });
            StartCoroutine(CurrentAction.ActionCoroutine);
        }
    }
    /// <summary>
    /// Interrupts the bubble character and the BT character with null, then stops the stored
    /// coroutine before EndAction and clears the field.
    /// </summary>
    void InterruptBuildingAction() {
        if (currentBubbleCharacter != null && currentBubbleCharacter.gameObject != null) {
            currentBubbleCharacter.InterruptAction(null);
        }
        if (CurrentBTCharacter != null && CurrentBTCharacter.gameObject != null) {
            CurrentBTCharacter.InterruptAction(null);
        }
        if (CurrentAction != null) {
            StopCoroutine(CurrentAction.ActionCoroutine);
            CurrentAction.EndAction();
            CurrentAction = null;
        }
    }
}
