/*
 * Declares two delegates over SpecialElement: one receives a list of elements, and the other
 * receives a single element.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public delegate void DevideCallback(List<SpecialElement> elements);

public delegate void CallbackOnChanged(SpecialElement tile);
