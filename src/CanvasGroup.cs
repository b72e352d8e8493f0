/*
 * Declares one delegate type, CallbackOnChangeSelectInputField, which has no parameters and no
 * return value.
 */
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib;
using UnityEngine;
using UnityEngine.UI;

public delegate void CallbackOnChangeSelectInputField();
