using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// These are empty event stubs with no behaviour.
    /// </summary>
    public class CellEventDestroy : ICellEvent
    {
        // Use this for initialization
        void Start () {

        }
	
        // Update is called once per frame
        void Update () {
	
        }
    }
}
