/*
 * Sends the enemy's NavMeshAgent toward the player on each physics step, and passes a smoothed
 * distance moved per step to the animator.
 */
using UnityEngine;

public class EnemyMovement3D : MonoBehaviour
{
    [SerializeField] Animator animator;
    [SerializeField] Transform playerTransform;

    UnityEngine.AI.NavMeshAgent agent;
    
    Vector3 lastPosition;
    float speed;
    void Start()
    {
        playerTransform = GameObject.FindWithTag("Player")?.transform;
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
    }

    void FixedUpdate()
    {
        agent.SetDestination(playerTransform.position);
        // Moves 70% of the way toward this step's displacement; for example, from 0 with a 0.1
        // move, speed becomes 0.07.
        speed = Mathf.Lerp(speed, (transform.position - lastPosition).magnitude, 0.7f);
        lastPosition = this.transform.position;
        animator.SetFloat("mvmtMagnitude", speed);
    }
}
