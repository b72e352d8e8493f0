using UnityEngine;

namespace SelbeRix.Match3
{
    public class CellEventInfect : ICellEvent
    {
        /// <summary>
        /// This always returns null.
        /// </summary>
        public static CellEventInfect New()
        {
            return null;
        }

        // Use this for initialization
        void Start ()
        {
        
        }
    
        // Update is called once per frame
        void Update () {
        
        }
    }
}
