using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Enemy that awards xpValue experience to the scene's LevelManager on death.
/// </summary>
public class Enemy : Entity
{
    public string EnemyName;
    private LevelManager levelManager;
    public int xpValue;

    public override void Start()
    {
        base.Start();
        levelManager = FindFirstObjectByType<LevelManager>();
    }

    public override void Die()
    {
        base.Die();
        // Runs after the object is disabled; the XP still counts.
        levelManager.GainXp(xpValue);
    }
}
