/*
 * Adds an Abilities menu entry; all behaviour is inherited unchanged from ActiveAbility.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Whirlwind", menuName = "Abilities/Whirlwind")]
public class Whirlwind : ActiveAbility
{

}
