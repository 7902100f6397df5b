/*
 * Drives the player. Update reads horizontal and jump input, checks the ground and applies jumps,
 * while FixedUpdate turns the stored horizontal input into velocity. Q shows the Dial child, and
 * keys 1 to 4 select dial buttons directly through the static Dial.dialButtons list. Health at
 * zero hands over to DeathManager. Light changes switch the child lights, are saved to PlayerPrefs
 * and appear on the RadialBar meter, and collisions handle Death objects and moving platforms.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Script providing basic movement and jumping features.
/// </summary>

public class PlayerScript : MonoBehaviour {

    [Header("Movement"), Range(0f, 10f), Tooltip("Zrychlení")]
    public float moveSpeed = 5f;
    [Range(0f, 18f), Tooltip("Síla skoku")]
    public float jumpPower = 10f;

    [Header("Ground detection")]
    [Tooltip("Hráč stojí na zemi")]
    public bool grounded;
    [Tooltip("Bod, který detekuje kolizi se zemí")]
    public Transform groundCheck;
    [Tooltip("Poloměr detekce země")]
    public float groundCheckRadius;
    [Tooltip("Vrstva s objekty, na kterých se dá stát")]
    public LayerMask groundLayer;

    private Rigidbody2D rbody;
    private SpriteRenderer srenderer;
    private Animator animator;
    private GameObject dial;

    // Controller state variables
    private float horizontalInput;
    private bool jumpInput;
    /// <summary>
    /// Cleared by SwitchAbilities so that Q no longer opens the dial.
    /// </summary>
    private bool dialEnabled = true;

    [Header("Health")]
    public RadialBar radialBar;
    /// <summary>
    /// When false, Update feeds zero input, so the player stops horizontally and cannot jump, while
    /// Q and the number keys still work.
    /// </summary>
    public bool reactOnKeyPresses;
    public int maxLight = 6;
    [Range(0, 6)]
    public int lightCount = 1;
    public int maxHealth = 1;
    public int healthCount = 1;





    void Start () {
        reactOnKeyPresses = true;
        // Get all components needed for this script
        rbody = gameObject.GetComponent<Rigidbody2D>();
        srenderer = gameObject.GetComponent<SpriteRenderer>();
        animator = gameObject.GetComponent<Animator>();

        // Variables given to other class instances
        if (radialBar == null)
        {
            radialBar = FindObjectOfType<RadialBar>();
        }

        // Set references
        dial = GameObject.Find("Dial");
        // Dial.Update follows its parent, so the dial tracks the player only as a child.
        if (!dial.transform.IsChildOf(gameObject.transform))
        {
            Debug.LogWarning("Dial game object must be a child of the Player to move with him.");
        }

        // Add optional scripts
        if (Camera.main.GetComponent<FluentCameraController>() == null)
        {
            Camera.main.gameObject.AddComponent<FluentCameraController>();
        }
        if (Camera.main.GetComponent<FadeScreen>() == null)
        {
            Camera.main.gameObject.AddComponent<FadeScreen>();
        }

        if (DeathManager.deathManager == null)
        {
            Debug.Log("DeathManager is not present – the player cannot die.");
        }
    }






    private void FixedUpdate()
    {
        MovementListener();
    }






    void Update () {
        if (reactOnKeyPresses)
        {
            horizontalInput = Input.GetAxis("Horizontal");
            // The jump is read and applied here because GetButtonDown is true for one frame only,
            // which FixedUpdate could miss; horizontal input is only stored for MovementListener.
            jumpInput = Input.GetButtonDown("Jump");

            // Jump if players input is received and character is standing on the ground
            grounded = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, groundLayer);
            animator.SetBool("Grounded", grounded);
            if (jumpInput && grounded)
            {
                // Vertical speed is replaced by jumpPower and horizontal speed is kept, so every
                // jump starts with the same upward speed.
                rbody.velocity = new Vector3(rbody.velocity.x, jumpPower, 0);
            }
        }
        else
        {
            horizontalInput = 0;
            jumpInput = false;
        }

        // Open Dial when Q is pressed
        if (dialEnabled && Input.GetKeyDown(KeyCode.Q))
        {
            // This only opens the dial; Dial.Update closes it.
            DisplayDial();
        }

        // DEBUG
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            // These call SelectNew directly without checking whether the shape is enabled, and
            // Dial.dialButtons must already hold four buttons.
            dial.GetComponent<Dial>().SelectNew(Dial.dialButtons[0]);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            dial.GetComponent<Dial>().SelectNew(Dial.dialButtons[1]);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            dial.GetComponent<Dial>().SelectNew(Dial.dialButtons[2]);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            dial.GetComponent<Dial>().SelectNew(Dial.dialButtons[3]);
        }

        // Regular checks

        if (healthCount <= 0 && DeathManager.deathManager != null && !DeathManager.deathManager.respawning)
        {
            // Checked every frame, so Die is called on each frame that health is at or below zero
            // while respawning is false.
            DeathManager.deathManager.Die();
        }
    }




    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(126 / 255f, 201 / 255f, 122 / 255f);
        Gizmos.DrawWireSphere(groundCheck.position, groundCheckRadius);
    }







    /// <summary>
    /// Any input beyond ±0.2 moves at full moveSpeed regardless of tilt, inside that dead zone
    /// horizontal speed is zeroed, and vertical speed is always kept. The animator gets the raw
    /// magnitude, so an input of 0.1 reports Speed 0.1 while the player stands still.
    /// </summary>
    void MovementListener()
    {
        animator.SetFloat("Speed", Mathf.Abs(horizontalInput));
        if (horizontalInput > 0.2f)
        {
            srenderer.flipX = false;
            rbody.velocity = new Vector3(moveSpeed, rbody.velocity.y, 0);
        }
        else if (horizontalInput < -0.2f)
        {
            srenderer.flipX = true;
            rbody.velocity = new Vector3(-moveSpeed, rbody.velocity.y, 0);
        }
        else
        {
            rbody.velocity = new Vector3(0, rbody.velocity.y, 0);
        }
    }






    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.tag == "Death")
        {
            if (other.transform.gameObject.layer == LayerMask.NameToLayer("Water"))
                DeathManager.deathManager.Die("Water");
            else
                DeathManager.deathManager.Die();
        }
    }







    //
    // Handling physical interactions of the player
    //
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "MovingPlatform")
        {
            // Parenting carries the player along with the platform; on exit the parent is set to
            // none rather than restored.
            transform.parent = other.transform;
        }

        if (other.gameObject.tag == "Death")
        {
            DeathManager.deathManager.Die();
        }

    }

    void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag == "MovingPlatform")
        {
            transform.parent = null;
        }
    }







    //
    // Public methods
    //
    public void SwitchAbilities(bool enable, bool radialBarAsWell = true)
    {
        // Also turns the player's AbilityLinker component on or off, and may hide the RadialBar,
        // whose OnDisable empties its fill.
        dialEnabled = enable;

        gameObject.GetComponent<AbilityLinker>().enabled = enable;
        if (radialBarAsWell)
        {
            radialBar.gameObject.SetActive(enable);
        }
    }







    /// <summary>
    /// Covers every Light among the player's children; with playerAsWell false the one named
    /// PlayerLight is left alone. Gradual switching starts one fade coroutine per light.
    /// </summary>
    public void SwitchLights(bool enable, bool gradually = false, float duration = 1, bool playerAsWell = true)
    {
        Light[] lights = gameObject.GetComponentsInChildren<Light>();
        if (!gradually)
        {
            foreach (Light light in lights)
            {
                if (!playerAsWell && light.name == "PlayerLight")
                    continue;
                light.enabled = enable;
            }
        }
        else
        {
            foreach (Light light in lights)
            {
                if (!playerAsWell && light.name == "PlayerLight")
                    continue;
                StartCoroutine(SwitchLightsCO(light, enable, duration));
            }
        }
    }






    /// <summary>
    /// Fading in rises from 0 to the light's current intensity. Fading out falls to 0, then
    /// disables the light and restores the old intensity so a later fade-in reaches it again.
    /// Example: intensity 2 over duration 1 is 1 after half a second.
    /// </summary>
    IEnumerator SwitchLightsCO(Light light, bool enable, float duration = 1)
    {
        float pointInTime = 0f;

        float from;
        float to;
        if (enable)
        {
            from = 0;
            to = light.intensity;
            light.enabled = true;
        }
        else
        {
            from = light.intensity;
            to = 0;
        }

        while (pointInTime <= duration)
        {
            light.intensity = Mathf.Lerp(from, to, pointInTime / duration);
            pointInTime += Time.deltaTime;

            yield return 0;
        }
        light.intensity = to;

        if (!enable)
        {
            light.enabled = false;
            light.intensity = from;
        }
    }








    public void RefillHealth()
    {
        healthCount = maxHealth;
    }








    /// <summary>
    /// Zajistuje ubytek životnosti o zadaný počet.
    /// </summary>
    public void HarmPlayer(int damage)
    {
        // Not clamped; Update hands over to DeathManager once healthCount is zero or below.
        healthCount -= damage;
    }







    /// <summary>
    /// Pokud se kolizi s něčím získá nebo ztratiš světlo, tak to ukládá v levelu.
    /// </summary>
    public void AddRemoveLight(int light)
    {
        // Reaching zero or below switches the lights off at once, sparing PlayerLight, and rising
        // from exactly zero fades all lights back in over one second. Example: lightCount 1 with
        // light −3 switches off and clamps to 0, then +2 fades in and gives 2.
        if (lightCount + light <= 0)
        {
            SwitchLights(false, false, 1, false);
        }
        else if (lightCount == 0 && lightCount + light > 0)
        {
            SwitchLights(true, true, 1, true);
        }

        lightCount = Mathf.Clamp(lightCount + light, 0, maxLight);
        // The clamped count is saved under LevelManager.lightCountKey, and the meter then shows
        // the sprite at that index.
        PlayerPrefs.SetInt(LevelManager.lightCountKey, lightCount);

        radialBar.UpdateLightMeter();
    }






    private void DisplayDial()
    {
        // Places the dial on the player before showing it; afterwards Dial.Update keeps it on its
        // parent.
        dial.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -5);
        dial.SetActive(true);
    }
}
