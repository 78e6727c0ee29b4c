/*
 * Plays damage, sword and level sounds from three serialized AudioSources through a static
 * Instance. The first SoundManager to run Awake becomes Instance, and any later one destroys its
 * own GameObject.
 */
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    
    [SerializeField] private AudioSource damage;
    [SerializeField] private AudioSource sword;
    [SerializeField] private AudioSource level;

    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void DamageSound()
    {
        // The pitch is only re-randomised when the source is idle, but Play still restarts a sound
        // that is already playing.
        if (!damage.isPlaying)
        {
            damage.pitch = UnityEngine.Random.Range(.9f, 1.1f);
        }
        damage.Play();
    }

    public void SwordSound()
    {
        if (!sword.isPlaying)
        {
            sword.pitch = UnityEngine.Random.Range(.9f, 1.1f);
        }
        sword.Play();
    }

    public void LevelSound()
    {
        if (!level.isPlaying)
            level.Play();
    }
}
