/*
 * Keeps a death box following below the camera, and on Die plays a sound, hides the player and
 * shows a particle effect carrying copies of the player's lights. After respawnDelay it moves the
 * player to the checkpoint respawn position and restores it. The respawning flag stays true from
 * the start of a death until that respawn finishes.
 */
using UnityEngine;

public class DeathManager : MonoBehaviour
{
    public static DeathManager deathManager;

    [Tooltip("Částicový systém, co se objeví při smrti")]
    public GameObject deathEffect;
    
    //ZVUKY
    [Tooltip("Zvuk, co se přehraje při smrti")]
    [Header("Sounds")]
    public AudioClip deathSound;
    [Tooltip("Zvuk, co se přehraje při smrti pádem do vody")]
    public AudioClip waterDeathSound;
    [Tooltip("Dramatické situace")]
    public AudioClip dramaticHit;

    //SMRT A RESPAWN
    public bool respawning;
    [Tooltip("Doba po smrti hráče, než se zase objeví")]
    [Space(10)]
    public float respawnDelay = 2f;

    private void Awake()
    {
        // When more than one instance is found, this one destroys its game object instead of
        // taking the static reference.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            deathManager = this;
        }
    }
    private void Start() //Na začátku se přehraje zvuk rázu a upraví velikost colliderů
    {
        AudioSource.PlayClipAtPoint(dramaticHit, Camera.main.transform.position);
        UpdateSize();
    }
    void Update() //Update souadnic deathBoxu v závhislosti na poloze kamery
    {
        // The box sits three orthographic sizes below the camera centre, so with size 4 it is 12
        // units down, two sizes under the bottom screen edge.
        gameObject.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - 3 * Camera.main.orthographicSize, Camera.main.transform.position.z);
    }
    public void UpdateSize() //Update velikosti colliderů
    {
        // Width is eight times orthographicSize, e.g. 32 for size 4, so it must be called again
        // after every zoom.
        gameObject.GetComponent<BoxCollider2D>().size = new Vector2(Camera.main.orthographicSize * 8, 1);
    }

    public void Die(string deathType = "") //Public metoda k zabití Playera
    {
        if (Checkpoint.active != null)
        {
            // A death within 4 units of the active checkpoint is ignored entirely, with no sound
            // and respawning left unchanged.
            if (Vector3.Distance(Checkpoint.active.transform.position, GameObject.FindGameObjectWithTag("Player").transform.position) <= 4)
            {
                return;
            }
        }
        respawning = true;
        if (deathType == "Water")
        {
            AudioSource.PlayClipAtPoint(waterDeathSound, Camera.main.transform.position);
        }
        else
        {
            AudioSource.PlayClipAtPoint(deathSound, Camera.main.transform.position);
        }
        StartCoroutine(DieCoroutine());
    }
    public System.Collections.IEnumerator DieCoroutine()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        player.SetActive(false);
        GameObject particles = Instantiate(deathEffect, player.transform.position, Quaternion.identity);

        GameObject playerLightORI = player.transform.Find("PlayerLight").gameObject;
        GameObject groundLightORI = player.transform.Find("GroundLight").gameObject;
        // The light copies take the particles' x and y but keep each original light's z, and are
        // parented to the particles so Destroy(particles) removes them too.
        GameObject playerLightNEW = Instantiate(playerLightORI, new Vector3(particles.transform.position.x, particles.transform.position.y, playerLightORI.transform.position.z), Quaternion.identity);
        playerLightNEW.transform.SetParent(particles.transform);
        GameObject groundLightNEW = Instantiate(groundLightORI, new Vector3(particles.transform.position.x, particles.transform.position.y, groundLightORI.transform.position.z), Quaternion.identity);
        groundLightNEW.transform.SetParent(particles.transform);

        yield return new WaitForSeconds(respawnDelay);
        Destroy(particles);
        player.transform.position = Checkpoint.GetRespawnPosition();
        player.SetActive(true);
        player.GetComponent<PlayerScript>().RefillHealth();
        player.GetComponent<PlayerScript>().AddRemoveLight(-1);
        respawning = false;
    }
}
