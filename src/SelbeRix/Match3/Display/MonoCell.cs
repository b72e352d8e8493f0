/*
 * Tints the attached Image every frame by the owning cell's state: red while the cell has the
 * UnReachableByGravity flag, green otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3.Display {
    public class MonoCell : MonoBehaviour
    {
        /// <summary>
        /// Not serialized, so code must assign it before the first Update; Update reads it without
        /// a null check.
        /// </summary>
        [System.NonSerialized] public ICell CellOwner;
        Image _image = null;
        // Use this for initialization
        void Start()
        {
            _image = GetComponent<Image>();
        }
        
        // Update is called once per frame
        void Update()
        {
            if(CellOwner.HasFlag(eCellFlag.UnReachableByGravity)) {
                _image.color = Color.red;
            }
            else {
                _image.color = Color.green;
            }
        }
    }
}
