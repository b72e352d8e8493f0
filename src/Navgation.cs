/*
 * Map resource carrying a navigation id; load and unload do nothing.
 */
using UnityEngine;

public class Navgation : MapResBase
{

    public int NavId = 0;

    public override void OnLoad()
    {
        
    }

    public override void OnUnLoad()
    {
        
    }
}
