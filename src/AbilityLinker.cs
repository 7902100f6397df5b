using UnityEngine;
using System;
using UnityEngine.UI;

public class AbilityLinker : MonoBehaviour
{ 
    /// <summary>
    /// Only one ability component is live at a time, and it receives every input and ready
    /// callback.
    /// </summary>
    public VirtualAbilities abilitiesScript;

    // cooldown for first ability
    private float firstAbilityTimer = 0.0f;

    // cooldown for second ability
    private float secondAbilityTimer = 0.0f;

    // is first ability ready
    private bool firstAbilityReady = true;
    // is second ability ready
    private bool secondAbilityReady = true;

    // length of the first ability timer, set and used for calculations of UI radial timer
    private float firstAbilityCoolDown = 0f;

    // length of the second ability timer, set and used for calculations of UI radial timer
    private float secondAbilityCoolDown = 0f;

    public RadialBar radialBar;


    private PlayerScript player;

	// Use this for initialization
	void Start ()
    {
        // Needs an object tagged Player that carries a PlayerScript; LightCoeficient reads it
        // every frame while a cooldown runs.
        player = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();
        radialBar = FindObjectOfType<RadialBar>();
        // base command set
        setBaseCharacterAbilities();
        
    }

    void Update()
    {
        // While the game is paused the timers do not advance and no input is read, so a cooldown
        // resumes where it stopped.
        if (!LevelManager.gamePaused)
        {
            // time from last abilitz usege for ability one
            if (!firstAbilityReady)
            {
                firstAbilityTimer += Time.deltaTime;
                // The light factor is read again every frame, so a change in light during a
                // cooldown moves its end. Example: a 0.8 s base cooldown at half light waits 0.8 *
                // 1.75 = 1.4 s.
                if (firstAbilityTimer > firstAbilityCoolDown * LightCoeficient())
                {
                    firstAbilityReady = true;
                    firstAbilityTimer = 0.0f;
                    abilitiesScript.firstAbilityRedy();
                }
            }
            // time from last abilitz usege for ability two
            if (!secondAbilityReady)
            {
                secondAbilityTimer += Time.deltaTime;
                if (secondAbilityTimer > secondAbilityCoolDown * LightCoeficient())
                {
                    secondAbilityReady = true;
                    secondAbilityTimer = 0.0f;
                    abilitiesScript.secondAbilityRedy();
                }
            }




            // fire ability
            if (Input.GetButton("Fire1") && firstAbilityReady)
            {
                // use first ability
                abilitiesScript.firstAbility();
                // first ability is not ready
                firstAbilityReady = false;
                // get first ability cooldown
                firstAbilityCoolDown = abilitiesScript.firstAbilityCoolDown();

                // radial bar cooldown counters
                if (radialBar != null)
                {
                    // Only the first ability restarts the radial bar.
                    radialBar.Reset();
                }
            }

            // secondfire ability
            if (Input.GetButton("Fire2") && secondAbilityReady)
            {
                // use second ability
                abilitiesScript.secondAbility();
                // second ability is not ready
                secondAbilityReady = false;
                // get second ability cooldown
                secondAbilityCoolDown = abilitiesScript.secondAbilityCoolDown();

            }
        }
    }

    // set ability script to type of the passed parameter
    private void setAbility(Type typeAbilityToSet)
    {
        // Asking for the form that is already active does nothing, so its state is not reset or
        // restarted.
        if (abilitiesScript != null)
        {
            // if it is not the same ability
            if (typeAbilityToSet != abilitiesScript.GetType())
            {
                // The old form undoes its scale, speed and health changes before the new form
                // saves its own baseline in startFunction. In the reverse order the new form would
                // save the old form's values as the originals.
                abilitiesScript.endFunction();
                Destroy(abilitiesScript);
                abilitiesScript = (VirtualAbilities)gameObject.AddComponent(typeAbilityToSet);
                abilitiesScript.startFunction();
            }
        }
        else
        {
            abilitiesScript = (VirtualAbilities)gameObject.AddComponent(typeAbilityToSet);
            abilitiesScript.startFunction();
        }
    }

    // set looking at mouse abilities, Shooting and Lighting, used on startup
    public void setBaseCharacterAbilities()
    {
        setAbility(typeof(BaseCharacterAbilities));
    }

    // set Blink and Shield abilities
    public void setSpeedCharacterAbilities()
    {
        setAbility(typeof(SpeedCharacter));
    }

    // set small characters abilites, makes character smaller, gives him shield and makes him faster
    public void setSmallCharacterAbilities()
    {
        setAbility(typeof(SmallCharacter));
    }

    // set big characters abilities, makes character bigger, gives him throwing rocks
    // and bigger AOE ( Area Of Effect ) of the light
    public void setBigCharacterAbilities()
    {
        setAbility(typeof(BigCharacter));
    }

    // disable radial bar in UI
    void OnDisable()
    {
        if (radialBar != null)
        {
            radialBar.loadingBar.gameObject.SetActive(false);
        }
    }

    // enable radial bar in UI
    void OnEnable()
    {
        if (radialBar != null)
        {
            radialBar.loadingBar.gameObject.SetActive(true);
        }
    }

    public float LightCoeficient()
    {
        float coef = 1.0f;
        // The bands are checked from the darkest upward. With maxLight 100: up to 50 gives 1.75,
        // up to about 66.7 gives 1.5, up to 80 gives 1.25, and anything above 80 stays 1.0.
        if (player.lightCount <= (player.maxLight / 2f))
        {
            coef = 1.75f;
        }
        else if (player.lightCount <= (player.maxLight / 1.5f))
        {
            coef = 1.5f;
        }
        else if (player.lightCount <= (player.maxLight / 1.25f))
        {
            coef = 1.25f;
        }
        else if (player.lightCount == (player.maxLight))
        {
            coef = 1.0f;
        }
        return coef;
    }
    
}
