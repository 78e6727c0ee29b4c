/*
 * Heals the player by 10, capped at maxHealth, and adds 0.2 damage resist while active; OnEnd
 * removes the resist but not the healing.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "RallyingCry", menuName = "Abilities/RallyingCry")]
public class RallyingCry : ActiveAbility
{
    public override void OnActivate()
    {
        base.OnActivate();
        Player.Instance.currentHealth = Math.Min(Player.Instance.currentHealth + 10f, Player.Instance.maxHealth);
        Player.Instance.damageResist += 0.2f;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        Player.Instance.damageResist -= 0.2f;
    }
}
