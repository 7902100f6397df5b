using System.Collections;
using UnityEngine;

/// <summary>
/// Implementation of the Big Character abilities
/// </summary>
public class BigCharacter : VirtualAbilities
{
    // vector of scale, used for scaling in start function
    private Vector3 saved_scale;
    // backup of the playerspeed, used for return to inicial state in end function
    private float saved_speed;

    private PlayerScript playerScript;

    // coeficient of the scale, how big it will be
    private static float growing_coeficient = 1.5f;

    // coeficient of the speed decrease
    private static float speed_decrease = 0.8f;

    // backup of the player max health, used for return to inicial state in end function
    private int saved_health_max;

    // speed coeficient for health, makes player "heavier"
    private static int health_increase = 2;

    // animator component
    private Animator animator;

    // object of smoke prefab
    private GameObject smoke;

    /// <summary>
    /// start function - called when game loads the character
    /// </summary>
    public override void startFunction()
    {
        playerScript = gameObject.GetComponent<PlayerScript>();

        // saves scale
        saved_scale = gameObject.transform.localScale;

        // backups player speed
        saved_speed = playerScript.moveSpeed;

        // backup player max health
        saved_health_max = playerScript.maxHealth;

        // creates a newscale and scales the player
        Vector3 newScale = new Vector3(saved_scale.x * growing_coeficient, saved_scale.y * growing_coeficient, saved_scale.z);
        // Grows upward. With localScale.y going from 1 to 1.5, the body shifts up by (1.5 - 1) / 2 =
        // 0.25.
        ScaleOnlyThis(newScale, Vector3.up);

        // sets player speed
        playerScript.moveSpeed *= speed_decrease;

        // sets players healt
        playerScript.maxHealth *= health_increase;
        // Current and max health scale together, so their ratio is kept. endFunction divides
        // current health back and rounds up, e.g. 7 becomes 4.
        playerScript.healthCount *= health_increase;

        // firstAbility uses this, so the player needs an Animator with a player_stomp state.
        animator = gameObject.GetComponent<Animator>();

        // loads smoke prefab
        smoke = Resources.Load("Prefabs/SmokeAfterStomp") as GameObject;
    }

    /// <summary>
    /// destroys all compnents, cleans after the change of the charaters
    /// </summary>
    public override void endFunction()
    {
        // returns vector (scale) to its original state
        ScaleOnlyThis(saved_scale, Vector3.down);
        // sets player speed
        playerScript.moveSpeed = saved_speed;
        // sets player health
        playerScript.healthCount = Mathf.CeilToInt((float)playerScript.healthCount / health_increase);
        // Max health is restored after current health has been divided back. Control is also
        // handed back in this method, so leaving this form in the middle of a stomp does not leave
        // input switched off.
        playerScript.maxHealth = saved_health_max;
        // return the controlls
        playerScript.reactOnKeyPresses = true;

    }

    /// <summary>
    /// Gets the cooldown of the Stomp ability
    /// </summary>
    /// <returns> cooldown of the Stomp ability</returns>
    public override float firstAbilityCoolDown()
    {
        // This is the base value. AbilityLinker multiplies it by up to 1.75, so at low light the
        // stomp waits 8.75 s.
        return 5.0f;
    }

    /// <summary>
    /// Ability, stomps the ground and smashes nearby rocks
    /// </summary>
	public override void firstAbility()
	{
        animator.Play("player_stomp");
		// Position and rotation are captured now, so the shockwave stays where the stomp began
		// even if the player moves.
		StartCoroutine(stompRocks(transform.position, transform.rotation));
	}
	
    /// <summary>
    /// Gets the cooldown of the second ability
    /// </summary>
    /// <returns> cooldown of the second ability</returns>
	public override float secondAbilityCoolDown() {
		return 0.2f;
	}
	
    /// <summary>
    /// Second ability, has no effect
    /// </summary>
	public override void secondAbility() {
	}

    /// <summary>
    /// smashes nearby rocks
    /// </summary>
    /// <param name="position"> position of the sender </param>
    /// <param name="rotation"> rotation of the sender </param>
	private IEnumerator stompRocks(Vector3 position, Quaternion rotation) 
	{
        // disable player controll
        playerScript.reactOnKeyPresses = false;
        // waiting for animation to set up
        yield return new WaitForSeconds(0.1f);
        // rocks timing
        for (int i = 1; i < 5; i++ )
        {
            // For i from 1 to 4, one 1x1 box is tested on each side, one unit below the player and
            // i units out, so the wave reaches four units.
            Collider2D[] collidersRight = Physics2D.OverlapBoxAll(new Vector2(position.x + i * 1.0f, position.y - 1.0f), new Vector2(1.0f, 1.0f), 0.0f);
            Collider2D[] collidersLeft = Physics2D.OverlapBoxAll(new Vector2(position.x - i * 1.0f, position.y - 1.0f), new Vector2(1.0f, 1.0f), 0.0f);
            // vytvoreni smoke efektu
            if (smoke != null)
            {
                GameObject instanceRight = Instantiate(smoke, new Vector3(position.x + i * 1.0f, position.y - 1.0f, position.z), rotation);
                instanceRight.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                Destroy(instanceRight.gameObject, 1.5f);
                GameObject instanceLeft = Instantiate(smoke, new Vector3(position.x - i * 1.0f, position.y - 1.0f, position.z), rotation);
                instanceLeft.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                Destroy(instanceLeft.gameObject, 1.5f);
            }
            // najde vsechny kameny v oblasti a ty znici
            for (int j = 0; j < collidersRight.Length; j++)
            {
                // Only objects tagged Rock are destroyed; anything else in the box is left alone.
                if (collidersRight[j].gameObject.tag == "Rock")
                {
                    Destroy(collidersRight[j].gameObject);
                }
            }
            for (int j = 0; j < collidersLeft.Length; j++)
            {
                if (collidersLeft[j].gameObject.tag == "Rock")
                {
                    Destroy(collidersLeft[j].gameObject);
                }
            }
            // waiting for animation to hit the earth
            yield return new WaitForSeconds(0.3f);
            // vraceni ovladani zpet
            playerScript.reactOnKeyPresses = true;
        }
		
	}
}
