/*
 * Adds an Abilities menu entry; all behaviour is inherited unchanged from ActiveAbility.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Slash", menuName = "Abilities/Slash")]
public class Slash : ActiveAbility
{

}
