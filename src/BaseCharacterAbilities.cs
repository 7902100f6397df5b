using UnityEngine;


/// <summary>
/// Implementation of the Base Character abilities
/// </summary>
public class BaseCharacterAbilities : VirtualAbilities
{
    // immagine of the projectile, used for instantiating projectile
    private GameObject projectile;

    // light intensity of the player light, cached in order to return to the earlier state
    private float playerOriginalIntensity;

    // light intensity of the light around player, cached in order to return to the earlier state
    private float groundOriginalIntensity;

    // light range of the light around player, cached in order to return to the earlier state
    private float groundOriginalRange;

    /// <summary>
    /// 0-X
    /// light intensity of the player light
    /// </summary>
    [Header("Light")]
    [Range(0, 8.0f)]
    [Tooltip("Síla světla osvětlujícího sprite hráče")]
    public float playerIntensity = 8.0f;
    
    /// <summary>
    /// 0-8
    /// light intensity of the light around player
    /// </summary>
    [Range(0, 8.0f)]
    [Tooltip("Síla světla osvětlujícího okolí")]
    public float groundIntensity = 8.0f;

    /// <summary>
    /// distance of the light around player
    /// </summary>
    [Tooltip("Rozsah světla osvětlujícího okolí")]
    public float groundRange = 150.0f;

    /// <summary>
    /// speed of the projectile
    /// </summary>
    [Header("Projectile")]
    [Tooltip("Rozsah světla osvětlujícího okolí")]
    public float projectile_speed = 5.0f;

    /// <summary>
    /// for status if light is on or off
    /// </summary>
    public static bool lightOn;

    // player object
    private PlayerScript player;

    // lightObject around the player
    private Light playerLight;
    private Light groundLight;

    /// <summary>
    /// called when ability is created
    /// </summary>
    public override void startFunction()
    {
        player = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();
        // component of the light source
        Light[] lights = player.transform.GetComponentsInChildren<Light>();
        foreach (Light light in lights)
        {
            // Both a PlayerLight and a GroundLight child are expected; the reads below assume both
            // were found.
            if (light.name == "PlayerLight")
            {
                playerLight = light;
            }
            if (light.name == "GroundLight")
            {
                groundLight = light;
            }
        }
        // saves the current intesities
        playerOriginalIntensity = playerLight.intensity;
        // These startup values are what Reset restores if the light is never switched on.
        groundOriginalIntensity = groundLight.intensity;
        groundOriginalRange = groundLight.range;

        projectile = Resources.Load("Prefabs/Projectile") as GameObject;
    }

    /// <summary>
    /// method is called when ability is destroyed
    /// </summary>
    public override void endFunction()
    {
        Reset();
    }

    /// <summary>
    /// Used to return cooldown of the shooting ability
    /// </summary>
    /// <returns> cooldown of the shooting ability</returns>
    public override float firstAbilityCoolDown()
    {
        // Holding Fire1 fires repeatedly, one shot per cooldown, because AbilityLinker polls
        // GetButton rather than waiting for a fresh press.
        return 0.8f;
    }

    /// <summary>
    /// Method that creates Base character projectile throug instantiating, sets its speed and direction
    /// </summary>
    public override void firstAbility()
    {

        GameObject instance = Instantiate(projectile, gameObject.transform.position, Quaternion.identity);
        ProjectileScript script = instance.GetComponent<ProjectileScript>();
        if (script == null)
        {
            script = instance.AddComponent<ProjectileScript>();
        }
        script.speed = projectile_speed;
        script.enemyProjectile = false;
        script.setCoulour(false);
        Vector3 mouse_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Aims at the mouse at the projectile's own z, so the rotation stays in the 2D plane.
        instance.transform.LookAt(new Vector3(mouse_pos.x, mouse_pos.y, instance.transform.position.z));
    }

    /// <summary>
    /// Used to return cooldown of the lightning ability
    /// </summary>
    /// <returns> cooldown of the ligtning ability</returns>
	public override float secondAbilityCoolDown()
	{
		// Fire2 is also polled while held, so this cooldown is all that stops the light toggling
		// every frame. Held down, it flips about every 0.2 s at full light.
		return 0.2f;
	}
    
    /// <summary>
    /// Ligting, switches on and off lights around the character and on the character
    /// </summary>
    public override void secondAbility()
    {
        // lightOn is static and shared by every instance. endFunction's Reset clears it, so a new
        // form starts with it off.
        if (!lightOn)
        {
            playerLight.enabled = true;
            groundLight.enabled = true;
            // The values are captured again at each switch-on, so Reset returns the lights to
            // whatever they were just before.
            playerOriginalIntensity = playerLight.intensity;
            groundOriginalIntensity = groundLight.intensity;
            groundOriginalRange = groundLight.range;
            playerLight.intensity = playerIntensity;
            groundLight.intensity = groundIntensity;
            groundLight.range = groundRange;
            lightOn = true;
        }
        else if (lightOn)
        {
            Reset();
        }
    }

    /// <summary>
    /// sets the light values to its cached values
    /// </summary>
    public void Reset()
    {
        playerLight.intensity = playerOriginalIntensity;
        groundLight.intensity = groundOriginalIntensity;
        groundLight.range = groundOriginalRange;
        // With no light left, both player lights are also switched off.
        if (player.lightCount == 0)
        {
            player.SwitchLights(false, false);
        }
        lightOn = false;
    }
}
