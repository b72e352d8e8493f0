/*
 * Lists the two pool inflation modes, INCREMENT and DOUBLE, as values 0 and 1.
 */
using UnityEngine;

namespace SG
{
    public enum PoolInflationType
    {
        INCREMENT,
        DOUBLE
    }
}
