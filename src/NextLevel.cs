using UnityEngine;

/// <summary>
/// Simple functionality for going to the next level when the player hits this collider. 
/// </summary>
public class NextLevel : MonoBehaviour
{
    /// <summary>
    /// Intro ends at the menu; every other level advances one build index.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Intro") //HARDCODED
            {
                LevelManager.levelManager.LoadLevel("Menu");
            }
            else
                LevelManager.levelManager.LoadLevel("–Next");
        }
    }
}
