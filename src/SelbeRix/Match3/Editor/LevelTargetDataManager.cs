/*
 * Keeps the level editor's collection goals (chip id, target number and weight) in step with
 * placed elements and with user edits. The goal lists live in EditorLevelDataMgr. This class
 * tracks one selected goal in _current_collection and raises events so listeners can mirror each
 * add, remove, number change or full reload. Init connects it to two client events and to the data
 * manager's reflection event. For chips that IsAutoTarget reports, numbers follow EventCount:
 * edits cannot go below the counted placements, and such goals cannot be removed while any are
 * counted. Adds are refused for duplicates, when no level is loaded, or past the size limit.
 */
using Puzzle.Match3.Element;
using SelbeRix.Config;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Common;
using NetManagertoLua;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// 目标数据管理器
    /// </summary>
    public class LevelTargetDataManager : SingletonBase<LevelTargetDataManager>
    {
        public delegate void OnCollectionAddDelegate(PBCollection collection);
        public delegate void OnCollectionRemoveDelegate(PBCollection collection);
        public delegate void OnCollectionChangedDelegate(PBCollection old, PBCollection collection);
        public delegate void ChangeCollectNumber(PBCollection chip);
        public delegate void OnCollectionReflect(List<PBCollection> collections);

        /// <summary>
        /// The goal that ModifCollection and RemoveCollection act on. It is set by SelectCollection
        /// and cleared on removal or by ClearCurrentSelectCollection.
        /// </summary>
        public PBCollection _current_collection;

        /// <summary>
        /// Upper bound checked in AddCollection against CollectionsCount.
        /// </summary>
        private int _maxCollectionNum = 10;

        public event OnCollectionAddDelegate OnCollectionADD;
        public event OnCollectionRemoveDelegate OnCollectionRemove;
        public event OnCollectionChangedDelegate OnCollectionChnged;
        public event ChangeCollectNumber OnCollectNmChange;
        public event OnCollectionReflect OnCollectReflection;

        public void Init()
        {
            // Each registration here is added again if Init is called twice, doubling the
            // handlers.
            EditorLevelDataMgr.GetInstance().OnReflectionTarget += ReflectCollectDate;
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent((int)GameEventID.E_Elimi_Changetype, AutoTargetSet);
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent((int)GameEventID.E_Transfer_end, AutoTargetSet_Temp);
        }

        private void AutoTargetSet_Temp(ClientEvent eve)
        {
            // Parameter 0 chooses between raising an add and reporting a change; this handler only
            // raises events and leaves the goal list alone.
            bool leve = eve.GetParameter<bool>(0);
            PBCollection colleve =eve.GetParameter<PBCollection>(1);
            if (leve)
            {
                OnCollectionADD(colleve);
            }
            else
            {
                // A number of 0 is reported as a removal rather than as a number change.
                if (colleve.number <= 0)
                {
                    OnCollectionRemove(colleve);
                }
                else
                {
                    OnCollectNmChange(colleve);
                }
            }

        }

        /// <summary>
        /// 收集目标 自动收集 
        /// </summary>
        /// <param name="eve"></param>
        private void AutoTargetSet(ClientEvent eve)
        {
            PBCollection collect = null;
            uint ChipID = eve.GetParameter<uint>(0);
            int count = eve.GetParameter<int>(1);

            //从收集列表中查找
            foreach (PBCollection lPBCollection in EditorLevelDataMgr.GetInstance().ListCollections)
            {
                if (lPBCollection.chip_id == ChipID)
                {
                    collect = lPBCollection;
                    break;
                }
            }

            // Whether EventCount holds a record decides if count is a minimum or the exact number.
            bool is_contain = EventCount.GetInstance().ContainsCollect(ChipID);
            //从关卡放置列表获取数量数据，进入数量对比逻辑
            if (collect != null)
            {
                if (is_contain)
                {
                    // Only raises the goal: number 5 with count 3 stays 5, while count 8 sets it
                    // to 8.
                    if (collect.number < count)
                    {
                        collect.number = (uint)count;
                        ModifCollectNumber(collect.chip_id, (uint)count);
                    }
                }
                else
                {
                    // Without a record, a count of 0 or less deletes the goal; otherwise the
                    // number follows count exactly, for example 5 becomes 3.
                    if (count <= 0)
                    {
                        EditorLevelDataMgr.GetInstance().ListCollections.Remove(collect);
                        OnCollectionRemove(collect);
                        return;
                    }
                    collect.number = (uint)count;
                    ModifCollectNumber(collect.chip_id, (uint)count);
                }

            }
            //没了，就新建一个
            else
            {
                if (count > 0)
                {
                    collect = new PBCollection();
                    collect.chip_id = ChipID;
                    collect.number = (uint)count;
                    // Goes through AddCollection, so the rules on a missing level, the size limit
                    // and duplicates still apply.
                    AddCollection(collect);
                }

            }
        }

        private void ModifCollectNumber(uint chip_id, uint number)
        {
            // Updates every goal with this chip id and raises one event for each.
            foreach (PBCollection lPBCollection in EditorLevelDataMgr.GetInstance().ListCollections)
            {
                if (lPBCollection.chip_id == chip_id)
                {
                    lPBCollection.number = number;
                    OnCollectNmChange(lPBCollection);
                }
            }
        }

        /// <summary>
        /// 改变收集目标
        /// </summary>
        public bool ModifCollection(uint chip_id, uint number, uint weight)
        {
            // Returns false with no change when a goal other than the selected one already uses
            // chip_id. _current_collection must be set.
            foreach (PBCollection lPBCollection in EditorLevelDataMgr.GetInstance().CurrentLevel.level_goal.collections)
            {
                if (lPBCollection.chip_id == chip_id
                    && lPBCollection != _current_collection)
                {
                    return false;
                }
            }

            //做出限制，如果收集的是自动收集的就不能更改数量，有事件放置记录的就不能低于记录数量
            if (EditorChipResourceMgr.GetInstance().IsAutoTarget(chip_id))
            {
                // Example with count 4: with a record, a request of 2 becomes 4 and 6 stays 6;
                // without a record, a request of 9 becomes 4.
                int count = EventCount.GetInstance().GetCountByChipID(chip_id);
                bool is_contain = EventCount.GetInstance().ContainsCollect(chip_id);
                if (is_contain)
                {
                    if (number < count)
                    {
                        number = (uint)count;
                    }
                }
                else
                {
                    number = (uint)count;
                }
                _current_collection.weight = weight;
            }

            // A copy is taken before overwriting, so listeners receive the previous values as a
            // separate object that is in no list.
            PBCollection old = new PBCollection();
            old.chip_id = _current_collection.chip_id;
            old.number = _current_collection.number;
            old.weight = _current_collection.weight;

            _current_collection.chip_id = chip_id;
            _current_collection.number = number;
            _current_collection.weight = weight;
            OnCollectionChnged(old, _current_collection);
            return true;
        }

        /// <summary>
        /// 添加收集物
        /// </summary>
        public void AddCollection(PBCollection collection)
        {
            if (EditorLevelDataMgr.GetInstance().CurrentLevel == null)
            {
                return;
            }

            // The add is refused once CollectionsCount is above 10.
            if (EditorLevelDataMgr.GetInstance().CollectionsCount > _maxCollectionNum)
            {
                return;
            }

            // A duplicate chip id returns silently, with no event.
            foreach (PBCollection lPBCollection in EditorLevelDataMgr.GetInstance().ListCollections)
            {
                if (lPBCollection.chip_id == collection.chip_id)
                {
                    //exist can not add
                    return;
                }
            }

            EditorLevelDataMgr.GetInstance().CurrentLevel.level_goal.collections.Add(collection);
            OnCollectionADD(collection);
        }

        /// <summary>
        /// 移除收集物
        /// </summary>
        public void RemoveCollection()
        {
            if (EditorLevelDataMgr.GetInstance().CurrentLevel == null || _current_collection == null)
            {
                return;
            }

            if (EditorLevelDataMgr.GetInstance().ListCollections.Contains(_current_collection))
            {
                int count = EventCount.GetInstance().GetCountByChipID(_current_collection.chip_id);
                // An auto goal with counted placements stays and no event is raised.
                if (count > 0 && EditorChipResourceMgr.GetInstance().IsAutoTarget(_current_collection.chip_id))
                {
                    return; ;
                }

                EditorLevelDataMgr.GetInstance().ListCollections.Remove(_current_collection);
                OnCollectionRemove(_current_collection);

                // The selection is cleared only when a removal actually happened.
                _current_collection = null;
            }
        }

        /// <summary>
        /// 选择收集物
        /// </summary>
        /// <param name="collection"></param>
        public bool SelectCollection(PBCollection collection)
        {
            foreach (PBCollection lPBCollection in EditorLevelDataMgr.GetInstance().ListCollections)
            {
                // Matches by chip id and selects the stored instance, which may be a different
                // object from the argument.
                if (lPBCollection.chip_id == collection.chip_id)
                {
                    _current_collection = lPBCollection;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 选择收集物 by chipID
        /// </summary>
        public PBCollection SelectCollection(uint chipid)
        {
            // Reads CurrentLevel directly, so a level must be loaded. With no match it returns
            // null and the selection is kept.
            foreach (PBCollection lPBCollection in EditorLevelDataMgr.GetInstance().CurrentLevel.level_goal.collections)
            {
                if (lPBCollection.chip_id == chipid)
                {
                    _current_collection = lPBCollection;
                    return _current_collection;
                }
            }
            return null;
        }

        /// <summary>
        /// 清楚收集物选择
        /// </summary>
        public void ClearCurrentSelectCollection()
        {
            if (_current_collection != null)
            {
                _current_collection = null;
            }
        }

        //刷新收集物数据
        private void ReflectCollectDate()
        {
            // Runs when the data manager raises OnReflectionTarget and passes the whole goal list
            // so listeners can rebuild.
            if (OnCollectReflection != null)
            {
                OnCollectReflection(EditorLevelDataMgr.GetInstance().CurrentLevel.level_goal.collections);
            }
        }
    }
}
