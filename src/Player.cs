/*
 * Extends Entity with mana, a damage sound, a game-over screen that pauses the game on death, and
 * a static Instance that abilities use to reach the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : Entity
{
    public static Player Instance { get; private set; }
    public float currentMana;
    public int maxMana;
    public float manaRegen;
    public GameObject gameOverText;
    public GameObject restartButton;
    private SoundManager soundManager;

    void Awake()
    {
        Instance = this;
    }

    public override void Start()
    {
        soundManager = SoundManager.Instance;
        base.Start();
        currentMana = maxMana;
    }

    public override void Update()
    {
        base.Update();
    }

    private void FixedUpdate()
    {
        // Regeneration is per physics step and can push mana past maxMana by up to one manaRegen;
        // FixedUpdate stops while the time scale is zero.
        if(currentMana < maxMana)
        {
            currentMana += manaRegen;
        }
    }

    public override void TakeDamage(int damage)
    {
        soundManager.DamageSound();
        base.TakeDamage(damage);
    }

    public override void Die()
    {
        base.Die();
        gameOverText.SetActive(true);
        restartButton.SetActive(true);
        Time.timeScale = 0;
    }
}
