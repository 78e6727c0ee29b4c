/*
 * Opens a door once every listed enemy is inactive, by hiding its mesh and making its collider a
 * trigger. When any collider leaves this object's trigger, the door closes again and the listed
 * enemy movement scripts are enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorTrigger : MonoBehaviour
{
    public GameObject door;
    public List<GameObject> enemies = new();
    public List<EnemyMovement3D> enemyMovements = new();

    private bool triggered;
    void Start()
    {
        triggered = false;
    }
    void Update()
    {
        if(!triggered)
        {
            // An empty enemies list counts as clear, so the door opens on the first frame.
            bool clear = true;
            for(int i = 0; i < enemies.Count; i++)
            {
                if(enemies[i].activeSelf == true)
                {
                    clear = false;
                }
            }

            if(clear == true)
            {
                door.GetComponent<MeshRenderer>().enabled = false;
                door.GetComponent<BoxCollider>().isTrigger = true;
                triggered = true;
            }
        }
    }
    /// <summary>
    /// The collider that left is not checked, and triggered stays true, so Update never reopens the
    /// door afterward.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        door.GetComponent<MeshRenderer>().enabled = true;
        door.GetComponent<BoxCollider>().isTrigger = false;
        for (int i = 0; i < enemyMovements.Count; i++)
        {
            enemyMovements[i].enabled = true;
        }
    }
}
