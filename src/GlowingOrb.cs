using UnityEngine;
using UnityEngine.SceneManagement;

public class GlowingOrb : MonoBehaviour
{
    [Tooltip("Umístění, kam orb po vytvoření dolétne")]
    public Vector3 target = new Vector3();
    [Tooltip("Od jaké vzdálenosti začne orb zářit více")]
    [Space(10)]
    public float distanceToGlow = 10;
    [Tooltip("Maximální dosah světla při přiblížení")]
    public float maxRange = 30;
    [Tooltip("Křivka vzrůstu záře při přiblížení hráče")]
    [Space(10)]
    public AnimationCurve glowGrowth;
    [Tooltip("Zvuk zahraný po sebrání hráčem")]
    public AudioClip pickUpSound;
    

    /// <summary>
    /// Stays -1 until SetShapeIndex is called; pickup passes it as is to EnableButton.
    /// </summary>
    private int newShapeIndex = -1;
    [Space(10)]
    private float distanceToPlayer;
    private bool move;

    private float originalRange;
    private Light glowLight;
    private GameObject player;
    private AudioSource audioSource;

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
        {
            // Without a player, progress clamps to 1, the far end of the glow curve.
            distanceToPlayer = Mathf.Infinity;
        }

        glowLight = gameObject.transform.GetComponentInChildren<Light>();
        if (glowLight == null)
        {
            Debug.LogError("Glowing orb doesn't have any light among it's children.");
            glowLight = gameObject.AddComponent<Light>();
            glowLight.transform.position = gameObject.transform.position;
        }

        // The scene's range is the floor; GlowMore never sets it lower.
        originalRange = glowLight.range; // first cached for increase likeliness of original range being max range,
                                            // to avoid unpredictible increase in light amount in room :|
        audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (player != null)
        {
            distanceToPlayer = Vector3.Distance(player.transform.position, gameObject.transform.position);
        }
        
        GlowMore();

        if (move)
        {
            MoveTo(target);
        }
    }

    /// <summary>
    /// Glow more the closer player is to this orb.
    /// </summary>
    void GlowMore()
    {
        // Progress is 0 at the orb and 1 at distanceToGlow or beyond: 4 units away out of 10 gives
        // 0.4, and a curve value of 0.4 gives 0.6 * 30 = 18.
        float progress = Mathf.Clamp01(distanceToPlayer / distanceToGlow);
        float range = (1 - glowGrowth.Evaluate(progress)) * maxRange;
        // Needs an AudioSource on the same object; the volume follows the same curve as the light.
        audioSource.volume = 1 - glowGrowth.Evaluate(progress);
        range = Mathf.Clamp(range, originalRange, maxRange);

        glowLight.range = range;

    }

    /// <summary>
    /// Move orb to position foun in MoveOrb script.
    /// </summary>
    /// <param name="target">position in game.</param>
    private void MoveTo(Vector3 target = new Vector3())
    {
        // A zero vector means no target, so the orb cannot fly to the world origin.
        if (target == new Vector3() || transform.position == target)
        {
            move = false;
            return;
        }

        // 0.5 units per second in scaled time, so the flight stops while paused.
        transform.position = Vector3.MoveTowards(transform.position, target, 0.5f * Time.deltaTime);
    }



    public void SetShapeIndex(int index)
    {
        newShapeIndex = index;
    }

    public void SetTarget(Vector3 target)
    {
        this.target = target;
        move = true;
    }

    /// <summary>
    /// Check whether orb collided with the player. If yes, triger ripple effect from the center of
    /// screen and destroy the orb.
    /// </summary>
    /// <param name="other">Collider in this trigger.</param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // The player needs a child named "Dial" with a Dial component.
        if (other.tag == "Player")
        {
            // PlayClipAtPoint plays on its own temporary object, so the sound outlives this orb.
            AudioSource.PlayClipAtPoint(pickUpSound, 
                Camera.main.transform.position);

            // Unlock shape which should be unlocked by this orb.
            other.transform.FindChild("Dial").GetComponent<Dial>().EnableButton(newShapeIndex, false, true);

            // Save when new shape is unlocked.
            if (LevelManager.levelManager != null)
            {
                LevelManager.levelManager.SaveGame(new Scene(), LoadSceneMode.Single);
            }

            // Increase range of light by temporary unrealistic amount to create illusion light gliting from this orb.
            maxRange *= 20f;
            // The half-second delay lets GlowMore show the enlarged range before the orb is gone.
            Destroy(gameObject, 0.5f);
            // Viewport runs from (0,0) bottom left to (1,1) top right; z is dropped by the
            // conversion to Vector2.
            Vector2 relativePos = Camera.main.WorldToViewportPoint(transform.position);
            Camera.main.gameObject.AddComponent<RippleEffect>().screenViewportPosition = relativePos;
        }
    }
}
