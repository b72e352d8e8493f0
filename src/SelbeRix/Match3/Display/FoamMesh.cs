using UnityEngine;

namespace SelbeRix.Match3.Display
{
	/// <summary>
	/// Empty component; it adds no behaviour.
	/// </summary>
	public class FoamMesh : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
			
		}

		// Update is called once per frame
		void Update ()
		{
			
		}
	}
}
