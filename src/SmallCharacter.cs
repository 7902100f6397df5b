using System.Collections;
using UnityEngine;

/// <summary>
/// Implementation of the Small Character abilities
/// </summary>
public class SmallCharacter : VirtualAbilities {
	// vector of scale, used for scaling in start function
	private Vector3 saved_scale;
	// shield of the character, must be created firth start function
	private GameObject shield;
	// coroutine for activation and deactivation of the shield
	IEnumerator coroutine;
	// is the shield currently up
	private bool shield_up;

	/// <summary>
	/// The shield lasts 3 s against a 4 s base cooldown counted from the press. At full light this
	/// leaves a 1 s unshielded gap before it can be raised again.
	/// </summary>
	private float shield_duration = 3.0f;

    // coeficient of the scale, how small it will be
    private static float shrinking_coeficient = 0.5f;

	/// <summary>
	/// start function - called when game loads the character
	/// </summary>
	public override void startFunction() {
		// saves scale
		saved_scale = gameObject.transform.localScale;
        // vector of the scale changes on X and Y, Z stays the same as inicial
        Vector3 newScale = new Vector3(saved_scale.x * shrinking_coeficient, saved_scale.y * shrinking_coeficient, saved_scale.z);
        // Shrinks toward the ground side. With localScale.y halved from 1 to 0.5, the body shifts
        // down 0.25.
        ScaleOnlyThis(newScale, Vector3.down);
		// loads shield prefab
		GameObject shieldResources = Resources.Load ("Prefabs/Shield") as GameObject;
		// creates shield object
		shield = Instantiate (shieldResources, gameObject.transform.position, Quaternion.identity, gameObject.transform);
		// sets shield to not active
		shield.SetActive (false);
	}

	/// <summary>
	/// destroys all compnents, cleans after the change of the charaters
	/// </summary>
	public override void endFunction() {
		// returns vector (scale) to its original state
        ScaleOnlyThis(saved_scale, Vector3.up);

		// destroys shield object
		Destroy(shield);
	}
		
	/// <summary>
	/// Gets the cooldown of the Shield ability
	/// </summary>
	/// <returns> cooldown of the Shield ability</returns>
	public override float firstAbilityCoolDown() {
		return 4.0f;
	}

	/// <summary>
	/// gets shield for given amount of time
	/// </summary>
	public override void firstAbility() {
		// if the shield isnt already up
		if (!shield_up)
		{
			// set shield to active
			shield.SetActive(true);
            print("shielding" + Time.time);
			// start coroutine for deactivation shield
			coroutine = ExecuteAfterTime(shield_duration);
			// The shield_up check keeps a second press from starting another timer. If the form is
			// switched first, destroying this component stops the coroutine and endFunction
			// removes the shield.
			StartCoroutine(coroutine);
			// sets inner variable to be shielding
			shield_up = true;
		}
	
	}
	
	/// <summary>
	/// Gets the cooldown of the second ability
	/// </summary>
	/// <returns> cooldown of the second ability</returns>
	public override float secondAbilityCoolDown()
	{
		return 1.0f;
	}

	/// <summary>
	/// Second ability, has no effect
	/// </summary>
	public override void secondAbility()
	{
		
	}

	/// <summary>
	/// Coroutine that waits given amount of time till the shield drops
	/// </summary>
	/// <param name="time"> Duration of ability function in seconds </param>
	IEnumerator ExecuteAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        print("shield down" + Time.time);
        // Code to execute after the delay
        shield.SetActive(false);
		// Cleared only after the delay, so the shield cannot be raised again early.
		shield_up = false;	
    }

}
