/*
 * Declares two delegate types, with no parameters and no return value, named for camera movement.
 */
using UnityEngine;
public delegate void CallbackOnCameraMove();
public delegate void CallbackOnCameraMoveToPos();
