/*
 * A character type that adds nothing of its own to CharacterBase.
 */
using UnityEngine;
using Telvovio.Collections.Constraint;

public class Character : CharacterBase
{
    
}
