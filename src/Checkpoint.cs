using UnityEngine;
using UnityEngine.SceneManagement;

public class Checkpoint : MonoBehaviour
{
    public Sprite inactiveSprite;
    public Sprite activeSprite;
    public static Checkpoint active;
    private static Vector3 respawnPosition;
    SpriteRenderer srenderer;

    void Start()
    {
        srenderer = gameObject.GetComponent<SpriteRenderer>();
        // Every checkpoint's Start resets the shared respawn point to the player's position, so
        // this needs an object named Player.
        respawnPosition = GameObject.Find("Player").transform.position;
    }
    private void OnTriggerEnter2D(Collider2D other) //Enter collider - zmena barvy lampy checkpointu při aktivaci
    {
        if (other.tag == "Player")
        {
            if (active != this)
            {
                ActivateThisCheckpoint();
            }
        }
    }
    public static Checkpoint GetCheckpointAtPosition(Vector3 checkPointPosition) //Vrací Checkpoint na pozici argumentu
    {
        foreach (var item in FindObjectsOfType<Checkpoint>())
        {
            // Unity's Vector3 equality allows only a tiny tolerance, so the argument must match a
            // checkpoint's own position.
            if (item.transform.position == checkPointPosition)
            {
                return item;
            }
        }
        return null;
    }
    public void ActivateThisCheckpoint() //Aktivuje checkpoint, maže znu aktivitu a aktivuje světlo
    {
        if (active != null) //active mohl být vypnut mezi smrtí a obnovením levelu
        {
            // The previous checkpoint takes this checkpoint's inactiveSprite, so all checkpoints
            // are expected to share sprites.
            active.GetComponent<SpriteRenderer>().sprite = inactiveSprite;
            active.transform.GetChild(0).gameObject.SetActive(false);
        }
        srenderer.sprite = activeSprite;
        active = this;
        // Child 0 is the light that shows which checkpoint is active.
        transform.GetChild(0).gameObject.SetActive(true);
        respawnPosition = active.transform.position;
        // Progress is saved only when a LevelManager instance exists.
        if (LevelManager.levelManager != null)
        {
            LevelManager.levelManager.SaveGame(default(Scene), LoadSceneMode.Single);
        }
    }
    public static Vector3 GetRespawnPosition() //Getter pro poslední něčí respawn
    {
        return respawnPosition;
    }
}
