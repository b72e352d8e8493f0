using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A car on the map; the RemoveSmallCar story step takes the small cars away.
/// </summary>
public class CarAnimation : MonoBehaviour
{
    private static readonly List<CarAnimation> s_smallCars = new List<CarAnimation>();

    public bool isSmall;

    void OnEnable()
    {
        if (isSmall)
        {
            s_smallCars.Add(this);
        }
    }

    void OnDisable()
    {
        s_smallCars.Remove(this);
    }

    public static void RemoveSmallCar()
    {
        foreach (CarAnimation car in s_smallCars.ToArray())
        {
            Destroy(car.gameObject);
        }
    }
}
