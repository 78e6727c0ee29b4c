/*
 * Runs an enemy's abilities through the same ready, casting, active and cooldown cycle as the
 * player's, but a cast starts whenever the player is within the ability's range, with no key or
 * mana involved. While a freeze ability is casting, the NavMeshAgent is stopped; the speed saved
 * in Start comes back when the active phase ends. Hitboxes stay on for the whole active phase
 * instead of pulsing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyAbilityManager : MonoBehaviour
{
    /// <summary>
    /// Serialized abilities keep their slot positions; Start pads the list to ten with nulls, and
    /// entries past the tenth are never read.
    /// </summary>
    [SerializeField] private List<ActiveAbility> abilities;
    private List<float> cooldownTimes = new();
    private List<float> activeTimes = new();
    private List<float> castTimes = new();
    enum AbilityState {
        ready,
        casting,
        active,
        cooldown,
    }
    private List<AbilityState> states = new();

    private NavMeshAgent navMeshAgent;

    [SerializeField] private Animator animator;
    
    private List<GameObject> hitboxes = new();
    private float speed;

    public Transform playerTransform;
    
    void Start()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        // Update reads this every frame, so an object tagged Player must exist by then.
        playerTransform = GameObject.FindWithTag("Player")?.transform;
        // Saved only once, so any later change to the agent's speed is overwritten when an ability
        // ends.
        speed = navMeshAgent.speed;
        for (int i = 0; i < 10; i++)
        {
            if (i >= abilities.Count)
            {
                abilities.Add(null);
            }
            cooldownTimes.Add(0);
            activeTimes.Add(0);
            castTimes.Add(0);
            states.Add(AbilityState.ready);
            hitboxes.Add(null);
        }

        for (int i = 0; i < 10; i++)
        {
            if (abilities[i] != null)
            {
                if (abilities[i].hitboxPrefab != null)
                {
                    GameObject hitbox = Instantiate(abilities[i].hitboxPrefab, transform);
                    hitbox.SetActive(false);
                    // false marks the hitbox as enemy-owned, so it damages only the Player.
                    hitbox.GetComponent<Hitbox>().Initialize(abilities[i].damage, false);
                    hitboxes[i] = hitbox;
                }
        
                cooldownTimes[i] = abilities[i].CooldownTime;
                activeTimes[i] = abilities[i].ActiveTime;
                castTimes[i] = abilities[i].CastTime;
                states[i] = AbilityState.ready;
            }
        }
    }
    
    void Update()
    {
        // Measured once per frame and shared by all slots, so several abilities in range can start
        // casting on the same frame.
        Vector3 distance = playerTransform.position - transform.position;

        for (int i = 0; i < 10; i++)
        {

            if (abilities[i] != null)
            {
                switch (states[i])
                {
                    case AbilityState.ready:
                        if(distance.magnitude < abilities[i].range)
                        {
                            animator.SetBool("skill", true);
                            // Fits the skill clip to cast plus active time; for example, a 0.5 s
                            // cast with 0.5 s active gives a speed of 2.
                            animator.SetFloat("animSpeed", 2/(abilities[i].ActiveTime + abilities[i].CastTime));
                            states[i] = AbilityState.casting;
                            castTimes[i] = abilities[i].CastTime;
                        }
                        break;
                    case AbilityState.casting:
                        // Applied again on each casting frame, then kept through the active phase
                        // until the reset below.
                        if (abilities[i].freeze == true)
                        {
                            navMeshAgent.speed = 0;
                        }

                        if (castTimes[i] > 0)
                        {
                            castTimes[i] -= Time.deltaTime;
                        }
                        else
                        {
                            states[i] = AbilityState.active;
                            activeTimes[i] = abilities[i].ActiveTime;
                            if (abilities[i].hitboxPrefab != null)
                            {
                                // Stays on for the whole active time and is hidden when that time
                                // ends.
                                hitboxes[i].SetActive(true);
                            }
                        }
                        break;
                    case AbilityState.active:
                        if (activeTimes[i] > 0)
                        {
                            activeTimes[i] -= Time.deltaTime;
                        }
                        else
                        {
                            states[i] = AbilityState.cooldown;
                            navMeshAgent.speed = speed;
                            animator.SetBool("skill", false);
                            cooldownTimes[i] = abilities[i].CooldownTime;
                            if (abilities[i].hitboxPrefab != null)
                            {
                                hitboxes[i].SetActive(false);
                            }
                        }
                        break;
                    case AbilityState.cooldown:
                        if (cooldownTimes[i] > 0)
                        {
                            cooldownTimes[i] -= Time.deltaTime;
                        }
                        else
                        {
                            states[i] = AbilityState.ready;
                        }
                        break;
                }
            }
        }
    }
}
