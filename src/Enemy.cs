using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Enemy that awards xpValue experience to the scene's LevelManager on death.
/// </summary>
public class Enemy : Entity
{
    public string EnemyName;
    private LevelManager levelManager;
    private SpawnManager spawnManager;
    public int xpValue;

    public override void Start()
    {
        base.Start();
        levelManager = FindFirstObjectByType<LevelManager>();
        spawnManager = FindFirstObjectByType<SpawnManager>();
    }

    public override void Die()
    {
        base.Die();
        // Runs after the object is disabled; the XP still counts, and the spawner stops counting it.
        spawnManager.RemoveEnemy(gameObject, xpValue);
    }
}
