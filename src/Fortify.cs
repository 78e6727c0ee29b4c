/*
 * Adds 0.5 to the player's damage resist while the ability is active; AbilityManager follows each
 * OnActivate with an OnEnd that removes it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Fortify", menuName = "Abilities/Fortify")]
public class Fortify : ActiveAbility
{
    public override void OnActivate()
    {
        base.OnActivate();
        Player.Instance.damageResist += 0.5f;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        Player.Instance.damageResist -= 0.5f;
    }
}
