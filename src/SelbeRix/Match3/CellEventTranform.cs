using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// This is an empty event type with no behaviour.
    /// </summary>
    public class CellEventTranform : ICellEvent
    {
        // Use this for initialization
        void Start ()
        {
        
        }
    
        // Update is called once per frame
        void Update () {
        
        }
    }
}
