/*
 * Steps an attack object through wind-up, active and wind-down on its own timer. Its listed
 * colliders are switched on only while active, and the whole object is disabled when wind-down
 * ends; enabling it again restarts the timer from zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class Attack : MonoBehaviour
{
    public List<Collider> hitboxes;
    public float windUp;
    public float activeTime;
    public float windDown;
    public float time;
    public enum Phase
    {
        Windup,
        Active,
        Winddown,
    }

    public Phase attackPhase;

    private void OnEnable()
    {
        time = 0;
        foreach (Collider c in hitboxes)
        {
            c.gameObject.SetActive(false);
        }
        
        attackPhase = Phase.Windup;
    }

    private void Update()
    {
        time += Time.deltaTime;
        // The phase checks stop a stage from firing twice. For example, windUp 0.2, activeTime 0.3
        // and windDown 0.5 keep the colliders on from 0.2 s to 0.5 s and disable the object at 1.0
        // s.
        if (time >= windUp && attackPhase == Phase.Windup)
        {
            ActiveAttack();
        }
        else if(time >= windUp + activeTime && attackPhase == Phase.Active)
        {
            WindDownAttack();
        }
        else if(time >= windUp + activeTime + windDown && attackPhase == Phase.Winddown)
        {
            this.gameObject.SetActive(false);
        }
    }

    private void ActiveAttack()
    {
        attackPhase = Phase.Active;
        foreach (Collider c in hitboxes)
        {
            c.gameObject.SetActive(true);
        }
    }
    
    private void WindDownAttack()
    {
        attackPhase = Phase.Winddown;
        foreach (Collider c in hitboxes)
        {
            c.gameObject.SetActive(false);
        }
    }   
}
