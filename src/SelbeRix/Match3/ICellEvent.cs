using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// Despite its name, this is a class; the event types inherit from it.
    /// </summary>
    public class ICellEvent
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
