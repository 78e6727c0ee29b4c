/*
 * Adds an Abilities menu entry; all behaviour is inherited unchanged from ActiveAbility.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DoubleStrike", menuName = "Abilities/DoubleStrike")]
public class DoubleStrike : ActiveAbility
{

}
