/*
 * Destroys its own GameObject a set number of seconds after Start, using a coroutine that waits
 * for the serialized lifetime.
 */
using System.Collections;
using UnityEngine;

public class SelfDestruct : MonoBehaviour
{
    [SerializeField] private float lifetime = 1f;

    void Start()
    {
        StartCoroutine(DestroySelf());
    }
    
    

    IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(lifetime);
        Destroy(gameObject);
    }
}
