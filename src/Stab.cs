/*
 * Adds an Abilities menu entry; all behaviour is inherited unchanged from ActiveAbility.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Stab", menuName = "Abilities/Stab")]
public class Stab : ActiveAbility
{
    
}
