/*
 * Adds an EnemyAbilities menu entry; all behaviour is inherited unchanged from ActiveAbility.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BossAttack", menuName = "EnemyAbilities/BossAttack")]
public class BossAttack : ActiveAbility
{
    
}
