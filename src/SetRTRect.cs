/*
 * Resizes this UI element to androd_resolution at Awake and shifts its anchored position right by
 * m_offset and down by half a unit.
 */
using UnityEngine;

public class SetRTRect : MonoBehaviour {

	public Vector2 androd_resolution = new Vector2 (1200,1200);
	public Vector2 pc_resolution = new Vector2 (1008,1200);
	public float m_offset = 50;
	// Use this for initialization
	void Awake () {
		RectTransform rect = GetComponent<RectTransform>();

		if(rect != null){
			Vector3 origin_pos = Vector3.zero;
			// Only androd_resolution is applied here, whatever the platform.
			rect.sizeDelta = androd_resolution;
			origin_pos = rect.anchoredPosition3D;
			// Z is kept. For example, an origin of (0, 0, 0) with the default offset becomes (50,
			// -0.5, 0).
			rect.anchoredPosition3D = new Vector3(origin_pos.x + m_offset, origin_pos.y -0.5f, origin_pos.z);
		}
	}
}
