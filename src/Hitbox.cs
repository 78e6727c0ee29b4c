/*
 * Deals damage on trigger contact. A player-owned hitbox hurts only Enemy components and plays a
 * sword sound; an enemy-owned one hurts only the Player. Damage and owner are set by Initialize,
 * which the ability managers call right after creating the hitbox.
 */
using UnityEngine;

public class Hitbox : MonoBehaviour
{
    private int damage;
    private bool playerOwned;
    private SoundManager soundManager;

    [SerializeField] private GameObject vfx;

    void Start()
    {
        soundManager = SoundManager.Instance;
    }
    
    private void OnEnable()
    {
        // Runs on every activation, so each pulse spawns one unparented effect at this position.
        if(vfx != null)
        {
            Instantiate(vfx, this.transform.position, Quaternion.identity);
        }
    }
    
    public void Initialize(int damage, bool playerOwned)
    {
        this.damage = damage;
        this.playerOwned = playerOwned;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (playerOwned)
        {
            if (other.TryGetComponent(out Enemy enemy))
            {
                soundManager.SwordSound();
                enemy.TakeDamage(damage);
            }
        }
        else
        {
            if (other.TryGetComponent(out Player player))
            {
                player.TakeDamage(damage);
            }
        }
    }
}
