/*
 * Tracks the chips falling through one cell. It extends IMoveProgress with speed, acceleration and
 * distance values, and links to other falls through PreFalling and NextFalling.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3
{
    public interface ICellFallingProcess : IMoveProgress
    {
        bool HasChips {get; }
        ICellChip[] Chips { get; }
        ICellFallingParam Param { get; set; }
        int Speed { get; set; }
        int LastSpeed { get; set; }
        int LastAcceleration { get; set; }
        ICellFallingProcess PreFalling { get; set; }
        ICellFallingProcess NextFalling { get; set; }
        int FallingDist { get; set; }
        int FallingOverDist { get; set; }
        
        /// <summary>
        /// Add returns a LinkedListNode for the chip, the same type ICellChip keeps in Node and
        /// NodeEx.
        /// </summary>
        LinkedListNode<ICellChip> Add(ICellChip chip);
        void Remove(ICellChip chip);
        void FallingFrom(ICellFallingProcess falling, bool diagonal);
        void ResetFallingState();
    }
}
