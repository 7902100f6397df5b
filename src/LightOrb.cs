using UnityEngine;

public class LightOrb : MonoBehaviour
{
    [Tooltip("Od jaké vzdálenosti začne orb zářit více")]
    [Space(10)]
    public float distanceToGlow = 10;
    [Tooltip("Maximální dosah světla při přiblížení")]
    public float maxRange = 30;
    [Tooltip("Křivka vzrůstu záře při přiblížení hráče")]
    public AnimationCurve glowGrowth;
    [Tooltip("Zvuk zahraný po sebrání hráčem")]
    public AudioClip pickUpSound;

    private float distanceToPlayer;

    private float originalRange;
    private Light glowLight;
    private GameObject player;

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
            Debug.LogError("Light orb doesn't have any light among it's children.");
            glowLight = gameObject.AddComponent<Light>();
            glowLight.transform.position = gameObject.transform.position;
        }

        // The scene's range is the floor; GlowMore never sets it lower.
        originalRange = glowLight.range; // first cached for increase likeliness of original range being max range,
                                         // to avoid unpredictible increase in light amount in room :|
    }

    private void Update()
    {
        if (player != null)
        {
            distanceToPlayer = Vector3.Distance(player.transform.position, gameObject.transform.position);
        }

        GlowMore();
    }

    /// <summary>
    /// Glow more the closer player is to this orb.
    /// </summary>
    void GlowMore()
    {
        // Progress is 0 at the orb and 1 at distanceToGlow or beyond, e.g. 4 units away out of 10
        // gives 0.4.
        float progress = Mathf.Clamp01(distanceToPlayer / distanceToGlow);
        float range = (1 - glowGrowth.Evaluate(progress)) * maxRange;
        range = Mathf.Clamp(range, originalRange, maxRange);

        glowLight.range = range;

    }

    /// <summary>
    /// Check whether orb collided with the player. If yes, add light to the player and destroy
    /// gameobject.
    /// </summary>
    /// <param name="other">Collider in this trigger.</param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            // Add light
            PlayerScript ps = other.GetComponent<PlayerScript>();
            // Adds the gap to the maximum so light ends full: max 5 with 2 left adds 3, and at
            // full it adds 0.
            ps.AddRemoveLight(ps.maxLight - ps.lightCount);

            AudioSource.PlayClipAtPoint(pickUpSound,
                Camera.main.transform.position);
            // The sound is played on its own object, so the delayed destroy does not cut it.
            Destroy(gameObject, 0.5f);
        }
    }
}
