/*
 * Raises the render queue of this object's material by AddQueue, or that of a Projector's material
 * when there is no Renderer, and puts the Renderer's queue back on disable.
 */
using UnityEngine;

public class ExplosionsShaderQueue : MonoBehaviour
{
    private Renderer rend;
    public int AddQueue = 1;
	
    void Start()
    {
        rend = GetComponent<Renderer>();
	    if (rend != null)
	    {
	        // Renderer.material works on this renderer's own material instance, so other objects
	        // sharing the asset keep their queue.
	        rend.material.renderQueue += AddQueue ;
	    }
	    else Invoke("SetProjectorQueue", 0.1f);
    }
    
    void SetProjectorQueue()
    {
	    GetComponent<Projector>().material.renderQueue += AddQueue ;
    }
    
    void OnDisable()
    {
	    if (rend != null)
	    {
	        // A queue of -1 makes the material use the queue defined by its shader again.
	        rend.material.renderQueue = -1;
	    }
    }
}
