/*
 * Declares a MapElement subtype that adds no members of its own.
 */
using UnityEngine;

public class NavPointElement : MapElement
{
    public NavPointElement() : base()
    {
    }
}
