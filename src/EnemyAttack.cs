/*
 * Adds an EnemyAbilities menu entry; all behaviour is inherited unchanged from ActiveAbility.
 */
using UnityEngine;
using UnityEngine.AI;

[CreateAssetMenu(fileName = "EnemyAttack", menuName = "EnemyAbilities/EnemyAttack")]
public class EnemyAttack : ActiveAbility
{
    
}
