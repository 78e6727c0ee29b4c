/*
 * Spawns enemies on a timer at random points around this object, and a boss after every fifteen
 * enemy spawn attempts. Each spawn picks a point within spawnRadius with its height set to zero,
 * and retries until the point is far enough from the player and from any Enemy-tagged collider.
 * Spawned objects count against maxEnemies. RemoveEnemy frees a slot and adds the reward to
 * levelManager's XP.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    [Header("Spawning Settings")]
    public GameObject enemyPrefab;  
    public GameObject bossPrefab;
    public float spawnRadius = 9f;  
    public int maxEnemies = 10;    
    public float spawnInterval = 5f;
    public int enemiesSpawned = 0;

    [Header("Avoid Overlaps")]
    public float minDistanceFromPlayer = 5f; 
    public float minDistanceBetweenEnemies = 2f; 

    [Header("References")]
    public Transform playerTransform; 

    /// <summary>
    /// Seconds since the last spawn attempt; it is reset to zero, so any time past spawnInterval is
    /// dropped.
    /// </summary>
    private float timer = 0f;
    private const int maxSpawnTries = 100;

    private List<GameObject> spawnedEnemies = new List<GameObject>();

    public LevelManager levelManager;

    void Update()
    {
        timer += Time.deltaTime;

  
        if (timer >= spawnInterval)
        {
            timer = 0f;
            SpawnEnemy();
            enemiesSpawned++;
        }
        // This is only true right after the fifteenth attempt, and the counter resets even when
        // the boss spawn is skipped.
        if (enemiesSpawned >= 15)
        {
            enemiesSpawned = 0;
            SpawnBoss();
        }
    }

    void SpawnEnemy()
    {
        if (spawnedEnemies.Count >= maxEnemies) return;

        Vector3 spawnPosition;

        // Retries up to maxSpawnTries times; if no point satisfies both distances, this spawn is
        // skipped.
        int tries = 0;
        do
        {
           
            spawnPosition = transform.position + Random.insideUnitSphere * spawnRadius;
            // Sets the height to zero whatever this object's height is; the horizontal offset
            // still stays within spawnRadius.
            spawnPosition.y = 0; 
        }
        while ((Vector3.Distance(spawnPosition, playerTransform.position) < minDistanceFromPlayer ||
               IsPositionCollidingWithEnemies(spawnPosition)) && ++tries < maxSpawnTries);
        if (tries == maxSpawnTries)
        {
            return;
        }

        GameObject enemy = Instantiate(enemyPrefab, spawnPosition, Quaternion.identity);

        spawnedEnemies.Add(enemy);
    }
    
    void SpawnBoss()
    {
        // The boss shares the maxEnemies cap with regular enemies.
        if (spawnedEnemies.Count >= maxEnemies) return;

        Vector3 spawnPosition;

        int tries = 0;
        do
        {
           
            spawnPosition = transform.position + Random.insideUnitSphere * spawnRadius;
            spawnPosition.y = 0; 
        }
        while ((Vector3.Distance(spawnPosition, playerTransform.position) < minDistanceFromPlayer ||
               IsPositionCollidingWithEnemies(spawnPosition)) && ++tries < maxSpawnTries);
        if (tries == maxSpawnTries)
        {
            return;
        }

        GameObject enemy = Instantiate(bossPrefab, spawnPosition, Quaternion.identity);

        spawnedEnemies.Add(enemy);
    }

   
    bool IsPositionCollidingWithEnemies(Vector3 position)
    {
        // Any Enemy-tagged collider within minDistanceBetweenEnemies of the point counts as a
        // collision; colliders with other tags are ignored.
        Collider[] colliders = Physics.OverlapSphere(position, minDistanceBetweenEnemies);
        foreach (Collider col in colliders)
        {
            if (col.CompareTag("Enemy"))
            {
                return true;
            }
        }
        return false;
    }

    // Remove an enemy from the tracking list
    public void RemoveEnemy(GameObject enemy, int enemyXp)
    {
        // The XP is added whether or not this manager was tracking the enemy.
        levelManager.currentXP += enemyXp;

        if (spawnedEnemies.Contains(enemy))
        {
            spawnedEnemies.Remove(enemy);
        }
    }
}
