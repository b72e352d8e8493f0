using UnityEngine;

namespace SelbeRix
{
    /// <summary>
    /// Every method is empty, so this component changes nothing.
    /// </summary>
    public class SafeAreaTransform : MonoBehaviour
    {
        void Awake()
        {

        }

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
