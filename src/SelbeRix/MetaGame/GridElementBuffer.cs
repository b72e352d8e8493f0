/*
 * Singleton pool of GridElements and the three flat per-layer arrays they slice into.
 * GridContainer.CreateGrid calls PrepareBuffer, which resizes the pool or reuses it.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using SelbeRix.Config;
using SelbeRix.Common;
using UnityEngine;

namespace SelbeRix.MetaGame
{
    public class GridElementBuffer : SingletonBase<GridElementBuffer>
    {
        private List<GridElement> _gridElements;
        private GameObject[] _proxyes;
        private EMapGridLayerBindType[] _bindTypes;
        private bool[] _loadedStates;
        private bool _inited;

        public List<GridElement> GridElementsBuffer
        {
            get { return _gridElements; }
        }

        public GameObject[] ProxyBuffer
        {
            get { return _proxyes; }
        }

        public EMapGridLayerBindType[] BindTypesBuffer
        {
            get { return _bindTypes; }
        }

        public bool[] LoadedStatesBuffer
        {
            get { return _loadedStates; }
        }

        public void PrepareBuffer(int col, int row)
        {
            // Everything is reused when col*row equals the current element count, so a 10x20 grid
            // reuses a 20x10 buffer. Each element's layer fields and all three arrays are cleared,
            // but pivots and IDs stay until SetupData overwrites them.
            if (_inited && col * row == this._gridElements.Count)
            {
                for (int i = 0; i < this._gridElements.Count; i++)
                {
                    _gridElements[i].Clear();
                }

                Array.Clear(_proxyes, 0, _proxyes.Length);
                Array.Clear(_bindTypes, 0, _bindTypes.Length);
                Array.Clear(_loadedStates, 0, _loadedStates.Length);
            }
            else
            {
                _inited = true;
                var num = col * row;
                // Seven slots per tile: with col and row 10 there are 100 elements and 700 slots,
                // and element 5 owns slots 35 to 41.
                var total = num * 7;
                _proxyes = new GameObject[total];
                _bindTypes = new EMapGridLayerBindType[total];
                _loadedStates = new bool[total];
                // A new list replaces the old one, so containers still holding the previous list
                // keep the previous elements.
                _gridElements = new List<GridElement>(num);
                for (int i = 0; i < num; i++)
                {
                    var element = new GridElement(this._proxyes, this._bindTypes,this._loadedStates , i * 7);
                    this._gridElements.Add(element);
                }
            }
        }
    }
}
