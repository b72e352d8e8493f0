/*
 * Declares a delegate type with no return value that takes one int, passed as _currentIndex.
 */
using UnityEngine;
public delegate void CallbackOnScrollRectMove(int _currentIndex);
