/*
 * Base class for objects that take damage. It fills health in Start, subtracts damage scaled by
 * damageResist, flashes the damage material for 0.1 s, and disables the object at zero health.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Entity : MonoBehaviour
{
    public float currentHealth;
    public Material defaultMaterial;
    public Material damageMaterial;
    private Renderer mr;

    public int maxHealth;
    public float damageResist;

    public virtual void Start()
    {
        currentHealth = maxHealth;
        mr = GetComponent<Renderer>();
    }

    public virtual void Update()
    {

    }

    public virtual void TakeDamage(int damage)
    {
        // damageResist is the fraction of damage blocked; for example, 10 damage with 0.25 resist
        // removes 7.5 health.
        currentHealth -= damage - (damage * damageResist);
        if (currentHealth <= 0)
        {
            Die();
        }
        
        // Die disables the object, and a coroutine can't start on an inactive one, so a killing
        // hit skips the flash.
        if(gameObject.activeSelf)
            StartCoroutine(ChangeMaterial());
    }
    private IEnumerator ChangeMaterial()
    {
        mr.material = damageMaterial;
        yield return new WaitForSeconds(0.1f);
        mr.material = defaultMaterial;
    }

    public virtual void Die()
    {
        this.gameObject.SetActive(false);
    }
}
