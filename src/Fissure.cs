/*
 * Pulses the hitbox along a straight line in front of the player, one unit further on each pulse.
 * The player's position and facing are read once, when the active phase begins.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName = "Fissure", menuName = "Abilities/Fissure")]
public class Fissure : ActiveAbility
{
    public override IEnumerator HitboxFunction(int count, float activeTime, GameObject hitbox)
    {
        Transform playerTransform = GameObject.FindWithTag("Player")?.transform;
        float interval = activeTime / count;
        float distance = 1f;
        Vector3 forward = playerTransform.forward;
        Vector3 startingPosition = playerTransform.position + forward * 1f;

        for (int i = 0; i < count; i++)
        {
            hitbox.transform.position = startingPosition + forward * distance * i;
            hitbox.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            hitbox.SetActive(false);
            // Each pulse lasts one interval in total; for example, count 3 and activeTime 1.5 show
            // the hitbox at 1, 2 and 3 units ahead, each on for 0.1 s and then off for 0.4 s.
            yield return new WaitForSeconds(interval - 0.1f);
        }
    }
}
