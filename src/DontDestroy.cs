/*
 * Keeps this GameObject alive across scene loads, starting from its Awake.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {
	
	public  DontDestroy() { }
	void Awake(){
		DontDestroyOnLoad( gameObject ); 
	}
}
