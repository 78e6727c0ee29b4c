/*
 * When any collider enters this object's trigger, shows the game-over text and restart button and
 * pauses the game by setting the time scale to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOver : MonoBehaviour
{
    public GameObject gameOverText;
    public GameObject restartButton;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        gameOverText.SetActive(true);
        restartButton.SetActive(true);
        Time.timeScale = 0;
    }
}
