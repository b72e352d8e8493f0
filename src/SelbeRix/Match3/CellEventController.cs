/*
 * Singleton that exposes PushEvent, which takes a cell and a cell event.
 */
using UnityEngine;

namespace SelbeRix.Match3
{
    public class CellEventController : SingletonDestroyOnLoad<CellEventController>
    {
        public void PushEvent(ICell cell, ICellEvent evt)
        {

        }
    }
}
