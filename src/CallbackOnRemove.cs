/*
 * Declares a delegate type with no return value that receives the WeedBase instance it concerns.
 */
using UnityEngine;

public delegate void CallbackOnRemove(WeedBase weed);
