/*
 * Copies the player's health and mana onto two sliders every frame. The slider maximums are read
 * only in Start, so later changes to maxHealth or maxMana don't show.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthMana : MonoBehaviour
{
    public Slider healthBar;
    public Slider manaBar;
    public Player player;

    void Start()
    {
        healthBar.maxValue = player.maxHealth;
        manaBar.maxValue = player.maxMana;
        healthBar.value = player.currentHealth;
        manaBar.value = player.currentMana;
    }

    void Update()
    {
        healthBar.value = player.currentHealth;
        manaBar.value = player.currentMana;
    }
}
