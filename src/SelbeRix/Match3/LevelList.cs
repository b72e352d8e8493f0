using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// Empty MonoBehaviour with no behaviour of its own.
    /// </summary>
    public class LevelList : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
