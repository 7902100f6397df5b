/*
 * Runs a creature that reacts to the player by distance, using separate x and y distances. From
 * Idle it starts a front attack when the player is close, or an alert when the player is farther
 * but within range and the alert cooldown has expired; the alert range is 1.5 times larger while
 * BaseCharacterAbilities.lightOn is set. Update plays the animation for the current state, while
 * the parameterless private methods such as IdleState, AlertSound and JumpBack move it between
 * states. Projectiles passed to ProjectileSmash or AttackUp are collected and destroyed when they
 * touch the body. Touching the player during either attack state kills the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shagra : MonoBehaviour
{
    enum States
    {
        Idle,
        Alert,
        AttackUp,
        AttackFront,
        Run,
        Drown
    }

    /// <summary>
    /// The cooldown, in seconds, that IdleState starts when an alert ends, during which Idle cannot
    /// alert again.
    /// </summary>
    private const float alertTimer = 10;
    [SerializeField]
    private States state;

    private GameObject player, glowingOrb;
    private float distanceX;
    private float distanceY;
    private Vector3 glowingOrbPosition;

    public AudioClip alertSound;
    public AudioClip attackSound;
    public AudioClip drowningSound;
    /// <summary>
    /// Starts at zero and falls every frame, so the first alert is allowed at once.
    /// </summary>
    private float alertTimeLeft;

    public float distanceToAlert = 7;
    public float distanceToAttack = 3.5f;

    private Animator animator;
    private Rigidbody2D rbody;
    private HarmPlayer harmful;

    /// <summary>
    /// Filled by ProjectileSmash and AttackUp, checked every frame in Update, and emptied only in
    /// IdleState.
    /// </summary>
    private List<Collider2D> projectilesToCheck = new List<Collider2D>();

    // Use this for initialization
    void Start()
    {
        state = States.Idle;
        player = GameObject.FindGameObjectWithTag("Player");
        glowingOrb = Resources.Load("Prefabs/Glowing orb") as GameObject;
        animator = gameObject.GetComponent<Animator>();
        rbody = gameObject.GetComponent<Rigidbody2D>();
        harmful = gameObject.GetComponent<HarmPlayer>();
        harmful.enabled = false;
        // The child's position is copied once here, so the orb's target does not follow later
        // movement.
        glowingOrbPosition = transform.FindChild("Glowing orb position").position;
    }

    // Update is called once per frame
    void Update()
    {
        distanceX = Mathf.Abs((gameObject.transform.position - player.transform.position).x);
        distanceY = Mathf.Abs((gameObject.transform.position - player.transform.position).y);
        // With the light on, the default alert range of 7 becomes 10.5, while the attack range
        // stays 3.5.
        float lightOnModifier = BaseCharacterAbilities.lightOn ? 1.5f : 1.0f;

        alertTimeLeft -= Time.deltaTime;

        if (state == States.Idle)
        {
            // Attacking takes priority over alerting. Both require the vertical gap to be under 3,
            // so a player directly above or below is ignored.
            if (distanceX <= distanceToAttack && distanceY < 3)
            {
                state = States.AttackFront;
            }
            else if (distanceX <= distanceToAlert*lightOnModifier && distanceY < 3 && alertTimeLeft < 0)
            {
                state = States.Alert;
            }
        }

        switch (state)
        {
            case States.Idle:
                Idle();
                break;
            case States.Alert:
                Alert();
                break;
            case States.AttackFront:
                AttackFront();
                break;
            case States.AttackUp:
                AttackUp();
                break;
            case States.Run:
                Run();
                break;
            case States.Drown:
                Drown();
                break;
        }

        // A touching projectile is destroyed, but it stays in the list until IdleState clears it,
        // so each frame's check covers every projectile collected since then.
        if (projectilesToCheck.Count > 0)
        {
            foreach (var projectileCollider in projectilesToCheck)
            {
                if (rbody.IsTouching(projectileCollider))
                {
                    AudioSource.PlayClipAtPoint(attackSound, Camera.main.transform.position);
                    Destroy(projectileCollider.gameObject);
                }
            }
        }
    }

    private void Idle()
    {
        animator.Play("Shagra_idle");
    }

    private void Alert()
    {
        animator.Play("Shagra_alert");
    }

    private void AttackFront()
    {
        animator.Play("Shagra_attackFront");
    }

    /// <summary>
    /// Unlike the other state methods, this one sets the state itself. When called from Update's
    /// switch, it only replays the animation.
    /// </summary>
    private void AttackUp(Collider2D projectileCollider = null)
    {
        state = States.AttackUp;
        animator.Play("Shagra_attackUp");
        if (projectileCollider != null && projectileCollider.tag == "Projectile")
            projectilesToCheck.Add(projectileCollider);
    }

    private void Run()
    {
        state = States.Run;
        animator.Play("Shagra_run");        
    }

    private void Drown()
    {
        // The guard returns whenever the state is already Drown, which includes every call from
        // Update's switch, so the sound, orb and destruction happen once.
        if (state == States.Drown)
            return;
        state = States.Drown;
        AudioSource.PlayClipAtPoint(drowningSound, Camera.main.transform.position);
        animator.Play("Shagra_run");
        GameObject glowing_orb = Instantiate(glowingOrb, transform.position, Quaternion.identity);
        glowing_orb.GetComponent<GlowingOrb>().SetShapeIndex(1);
        glowing_orb.SendMessage("SetTarget", glowingOrbPosition);
        // The delay is the length of the state reported for animator layer 0 at this moment.
        Destroy(gameObject, animator.GetCurrentAnimatorStateInfo(0).length);
    }

    /// <summary>
    /// These toggle the HarmPlayer component, which Start disables, so it is active only between
    /// the two calls.
    /// </summary>
    private void EnableHarmful()
    {
        harmful.enabled = true;
    }

    private void DisableHarmful()
    {
        harmful.enabled = false;
    }



    /// <summary>
    /// Called on last frame of animation.
    /// </summary>
    private void IdleState()
    {
        // The cooldown is started only when leaving Alert, so front attacks do not delay the next
        // alert.
        if (state == States.Alert)
            alertTimeLeft = alertTimer;
        // After a front attack, the creature stays alert if the player has backed off beyond 1.5 ×
        // 3.5 = 5.25 units; otherwise it returns to Idle.
        if (state == States.AttackFront && distanceX > distanceToAttack*1.5f)
            state = States.Alert;
        else
            state = States.Idle;
        if (projectilesToCheck.Count > 0)
            projectilesToCheck.Clear();
    }

    /// <summary>
    /// Called in last frame of Alert animation. Plays alert sound.
    /// </summary>
    private void AlertSound()
    {
        if (state == States.Alert)
            AudioSource.PlayClipAtPoint(alertSound, Camera.main.transform.position);
    }

    /// <summary>
    /// Called in last frame of AttackFront. Shagra jumps back to the left.
    /// </summary>
    private void JumpBack()
    {
        // Sets the velocity directly to 5 units per second leftward, replacing any existing
        // motion.
        rbody.velocity = Vector2.left*5;
    }

    /// <summary>
    /// Marks projectile to be crushed and plays smash sound.
    /// </summary>
    /// <param name="projectileCollider"></param>
    private void ProjectileSmash(Collider2D projectileCollider)
    {
        // Forcing AttackFront means the end of the attack, via IdleState, also decides whether to
        // alert.
        state = States.AttackFront;
        AudioSource.PlayClipAtPoint(attackSound, Camera.main.transform.position);
        projectilesToCheck.Add(projectileCollider);        
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            // Contact is deadly only in the two attack states; touching the creature in any other
            // state has no effect.
            if (state == States.AttackFront || state == States.AttackUp)
            {
                DeathManager.deathManager.Die(string.Empty);
            }
        }
    }
}
