/*
 * Holds one ability's tuning data as a ScriptableObject asset. AbilityManager calls OnActivate
 * when casting ends and OnEnd when the active phase ends, and runs HitboxFunction as a coroutine.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName = "ActiveAbility", menuName = "ActiveAbility", order = 0)]
public abstract class ActiveAbility : ScriptableObject
{
    
    public string AbilityName;
    public float CooldownTime;
    public float ActiveTime;
    public int Cost;
    public float CastTime;
    public string Tooltip;

    public int damage;
    public float range;
    public GameObject hitboxPrefab;
    public int hitboxCount;

    public KeyCode Key;

    public Sprite abilityIcon;

    public bool activeFreeze;
    public bool freeze;

    public virtual void OnActivate()
    {
        
    }

    public virtual void OnEnd()
    {
        
    }

    public virtual IEnumerator HitboxFunction(int count, float activeTime, GameObject hitbox)
    {
        // For example, activeTime 1 and count 2 give an interval of 0.5: two 0.1 s pulses, each
        // followed by 0.5 s off.
        float interval = activeTime / count;
        for (int i = 0; i < count; i++)
        {
            hitbox.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            hitbox.SetActive(false);
            yield return new WaitForSeconds(interval);
        }
    }
}
