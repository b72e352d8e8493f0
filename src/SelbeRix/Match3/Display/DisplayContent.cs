/*
 * Keeps lookup tables from game logic to display objects: chips to DisplayChip, cells to collector
 * and portal-in/out DisplayChips, and string keys to GameInstances, plus the public cellSelect
 * instance. Other display code registers and removes entries as objects appear and vanish. Clear
 * calls Clear on every registered DisplayChip and returns the string-keyed instances to the
 * GameInstanceManager cache.
 */
using DG.Tweening;
using SelbeRix.Common;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public class DisplayContent : SingletonDestroyOnLoad<DisplayContent>
    {
        public GameInstance cellSelect;
        Dictionary<ICellChip, DisplayChip> _chipObjs = new Dictionary<ICellChip, DisplayChip>();
        Dictionary<string, GameInstance> _objs = new Dictionary<string, GameInstance>();

        Dictionary<ICell, DisplayChip> _collectors = new Dictionary<ICell, DisplayChip>();

        Dictionary<ICell, DisplayChip> _portalIns = new Dictionary<ICell, DisplayChip>();
        Dictionary<ICell, DisplayChip> _portalOuts = new Dictionary<ICell, DisplayChip>();

        public DisplayChip GetChipObj(ICellChip chip)
        {
            // Dictionary lookups throw on a null key, so a null chip returns null before the
            // lookup.
            if(chip == null)
            {
                return null;
            }

            if (_chipObjs.TryGetValue(chip, out var displayChip))
            {
                return displayChip;
            }

            return null;
        }

        public void AddChipObj(ICellChip chip, DisplayChip chipObj)
        {
            // Indexer assignment replaces an existing entry for the same chip instead of throwing.
            _chipObjs[chip] = chipObj;
        }

        public void RemoveChipObj(ICellChip chip)
        {
            _chipObjs.Remove(chip);
        }

        public void AddCollector(ICell cell, DisplayChip value)
        {
            // Dictionary.Add throws ArgumentException if the cell already has a collector; the
            // portal and string-keyed Add methods behave the same.
            _collectors.Add(cell, value);
        }

        public void RemoveCollector(ICell cell)
        {
            _collectors.Remove(cell);
        }

        public DisplayChip GetCollector(ICell cell)
        {
            // A missing key returns null rather than throwing.
            if (_collectors.ContainsKey(cell))
            {
                return _collectors[cell];
            }
            return null;
        }

        public void AddPortalIn(ICell cell, DisplayChip value)
        {
            _portalIns.Add(cell, value);
        }

        public void RemovePortalIn(ICell cell)
        {
            _portalIns.Remove(cell);
        }

        public DisplayChip GetPortalIn(ICell cell)
        {
            if (_portalIns.ContainsKey(cell))
            {
                return _portalIns[cell];
            }
            return null;
        }

        public void AddPortalOut(ICell cell, DisplayChip value)
        {
            _portalOuts.Add(cell, value);
        }

        public void RemovePortalOut(ICell cell)
        {
            _portalOuts.Remove(cell);
        }

        public DisplayChip GetPortalOut(ICell cell)
        {
            if (_portalOuts.ContainsKey(cell))
            {
                return _portalOuts[cell];
            }
            return null;
        }
        
        public void Add(string key, GameInstance value)
        {
            _objs.Add(key, value);
        }

        public void Remove(string key)
        {
            _objs.Remove(key);
        }

        public GameInstance Get(string key)
        {
            if (_objs.ContainsKey(key))
            {
                return _objs[key];
            }
            return null;
        }

        public void Clear()
        {
            foreach (var kv in _chipObjs)
            {
                kv.Value.Clear();
            }

            foreach (var kv in _collectors)
            {
                kv.Value.Clear();
            }

            foreach(var kv in _portalIns)
            {
                kv.Value.Clear();
            }

            foreach(var kv in _portalOuts)
            {
                kv.Value.Clear();
            }

            foreach (var kv in _objs)
            {
                GameInstanceManager.GetInstance().AddCache(kv.Value);
            }
        }
    }
}
