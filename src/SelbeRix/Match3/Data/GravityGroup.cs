/*
 * Declares an empty class with no fields or members.
 */
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    public class GravityGroup
    {
    }
}
