/*
 * Reloads the active scene by name and sets Time.timeScale back to 1, so the game resumes at
 * normal speed.
 */
using UnityEngine;

public class Restart : MonoBehaviour
{
    public void RestartGame()
    {
        Debug.Log("Restart");
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Time.timeScale = 1;
    }
}
