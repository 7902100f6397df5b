using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Blink form: faster movement, with a blink on the first ability drawn as three pooled lightning
/// bolts.
/// </summary>
public class SpeedCharacter : VirtualAbilities
{
    // immediately added speed that character got
    private float pasive_speed_boost = 2.0f;

    // max blink distance
    private float max_blink_distance = 3.5f;

    // cooldown base for blink
    private float blink_cooldown_base = 3.0f;
    // cooldown for blink
    private float blink_cooldown = 0.0f;

    private PlayerScript playerScript;

    // prefab pro bolt
    GameObject boltPrefab;
    // random number of bolts we want to be able to do at once
    int maxBolts = 3;
    /// <summary>
    /// One blink asks for three bolts, the same as the pool size. If earlier bolts are still
    /// running at the next blink, CreatePooledBolt drops the extra requests.
    /// </summary>
    List<GameObject> activeBoltsObj;
    List<GameObject> inactiveBoltsObj;

    GameObject poolHolder;

    GameObject blinkReadyEffect;

    public override void startFunction()
    {
        // The boost is added here and subtracted in endFunction, so other changes to moveSpeed
        // made in between survive the switch.
        playerScript = gameObject.GetComponent<PlayerScript>();
        // we get extra speed at the beginning
        playerScript.moveSpeed += pasive_speed_boost;

        // load prefab for boltObject
        boltPrefab = Resources.Load("Prefabs/Bolt") as GameObject;
        // activebolts
        activeBoltsObj = new List<GameObject>();
        // inactivebolts
        inactiveBoltsObj = new List<GameObject>();

        // create parent for bolt pool
        poolHolder = new GameObject("LightingPoolHolder");
        // The bolts live under this holder on the player, so destroying it in endFunction also
        // destroys every pooled bolt.
        poolHolder.transform.parent = playerScript.transform;
        poolHolder.transform.SetAsLastSibling();
        
        // instantiate and store in inactive
        for (int i = 0; i < maxBolts; i++)
        {
            GameObject newBoltObj = GameObject.Instantiate(boltPrefab);
            newBoltObj.transform.parent = poolHolder.transform;
            // initialize with 10 segments
            newBoltObj.GetComponent<LightningBolt>().Initialize(10);
            newBoltObj.SetActive(false);
            inactiveBoltsObj.Add(newBoltObj);
        }

        GameObject effect = Resources.Load("Prefabs/BlinkReadyParticleSystem") as GameObject;
        blinkReadyEffect = Instantiate(effect, gameObject.transform.position, Quaternion.identity, this.transform);
        blinkReadyEffect.transform.localPosition = effect.transform.localPosition;
        blinkReadyEffect.SetActive(true);
    }

    // called every frame, updates the active bolts
    public override void Update()
    {
        // This overrides the base Update, which Unity calls every frame on this component.
        GameObject tempBolt;
        // check all active bolts to see if they are complete, if so
        // deactivate them and put them back into the reserve (inactive) pool
        int count = activeBoltsObj.Count;
        // Walks backward so RemoveAt does not skip the element that moves into the freed index.
        for (int i = count - 1; i >= 0; i--)
        {
            tempBolt = activeBoltsObj[i];
            LightningBolt tempLB = tempBolt.GetComponent<LightningBolt>();
            // if the bolt has completed, return segments to pool and
            // return bolt to inactive pool
            if (tempLB.IsComplete)
            {
                // return segments to pool
                tempLB.DeactivateSegments();
                // deactivate bolt
                tempBolt.SetActive(false);
                // remove from active pool
                activeBoltsObj.RemoveAt(i);
                // put back into inactive pool
                inactiveBoltsObj.Add(tempBolt);
            }
        }
        // update all active bolts (this function will deactivate itself)
        for (int i = 0; i < activeBoltsObj.Count; i++)
        {
            activeBoltsObj[i].GetComponent<LightningBolt>().UpdateBolt();
            activeBoltsObj[i].GetComponent<LightningBolt>().Draw();
        }
    }

    //method called when script is removed
    public override void endFunction()
    {
        playerScript.moveSpeed -= pasive_speed_boost;
        activeBoltsObj.Clear();
        inactiveBoltsObj.Clear();
        Destroy(poolHolder);
        Destroy(blinkReadyEffect);
    }

    public override float firstAbilityCoolDown()
    {
        // AbilityLinker reads this right after firstAbility, so it reflects the last blink. It is
        // 3 s after a success and 0 after a failed blink, so the blink is ready again next frame.
        return blink_cooldown;
    }

    /// <summary>
    /// Makes the Character blink to the position of the mouse, if the mouse has range longer then is set is will blink till its max range. If there are any collisions at its destination, the blink fails
    /// </summary>
    public override void firstAbility()
    {
        Vector3 final_pos;
        // saves old position of the character, used if blinking fails
        Vector3 orig_pos = transform.position;
        // mouse world position
        Vector3 mouse_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // if the distance between mouse position and character position is lower than max blink distance
        float mouse_distance = Vector2.Distance(new Vector2(mouse_pos.x, mouse_pos.y), new Vector2(transform.position.x, transform.position.y));
        
        // Distance is measured in the XY plane only; the player's z is kept.
        if (mouse_distance < max_blink_distance)
        {
            // set destination to mouse position
            transform.position = new Vector3(mouse_pos.x, mouse_pos.y, transform.position.z);
            final_pos = new Vector3(mouse_pos.x, mouse_pos.y, transform.position.z);
        }
        else
        {
            // move character to max blink distance
            transform.position = Vector3.MoveTowards(transform.position, 
                new Vector3(mouse_pos.x, mouse_pos.y, transform.position.z), max_blink_distance);
            final_pos = Vector3.MoveTowards(transform.position,
                new Vector3(mouse_pos.x, mouse_pos.y, transform.position.z), max_blink_distance);
        }
        // checks all colliders on the blink destination
        Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), 0.5f);
        // if it is crowded
        if (colliders.Length > 2)
        {
            // set postion of player to old one
            transform.position = orig_pos;
            // set no cool down
            blink_cooldown = 0f;
        }
        else
        {
            // lightning texel distance
            float height = GetComponent<SpriteRenderer>().bounds.size.y / 5f;

            // Three parallel bolts, a fifth of the sprite height apart: for a sprite 1 unit tall
            // they sit at +0.2, 0 and -0.2. Out of range, they end max_blink_distance from the
            // start, toward the mouse.
            if (mouse_distance < max_blink_distance)
            {
                CreatePooledBolt(orig_pos + (height * Vector3.up), final_pos + (height * Vector3.up), Color.white, 1.0f);
                CreatePooledBolt(orig_pos, final_pos, Color.white, 1.0f);
                CreatePooledBolt(orig_pos - (height * Vector3.up), final_pos - (height * Vector3.up), Color.white, 1.0f);
            }
            else
            {
                CreatePooledBolt(orig_pos + (height * Vector3.up),
                    Vector3.MoveTowards(orig_pos, new Vector3(mouse_pos.x, mouse_pos.y, transform.position.z), max_blink_distance) + (height * Vector3.up),
                    Color.white, 1.0f);
                CreatePooledBolt(orig_pos,
                    Vector3.MoveTowards(orig_pos, new Vector3(mouse_pos.x, mouse_pos.y, transform.position.z), max_blink_distance),
                    Color.white, 1.0f);
                CreatePooledBolt(orig_pos - (height * Vector3.up),
                    Vector3.MoveTowards(orig_pos, new Vector3(mouse_pos.x, mouse_pos.y, transform.position.z), max_blink_distance) - (height * Vector3.up),
                    Color.white, 1.0f);
            }
            // sets blink cooldown to its base value
            blink_cooldown = blink_cooldown_base;
        }
        // Hidden even when the blink fails; firstAbilityRedy shows it again once AbilityLinker
        // ends the cooldown.
        blinkReadyEffect.SetActive(false);
    }

    public override float secondAbilityCoolDown()
    {
        return 0.8f;
    }

    public override void secondAbility()
    {

    }

    public override void firstAbilityRedy()
    {
        blinkReadyEffect.SetActive(true);
    }

    public override void secondAbilityRedy()
    {
        
    }

    // will get a not active lightningBOlt and activate it
    void CreatePooledBolt(Vector2 source, Vector2 dest, Color color, float thickness)
    {
        // if there are any inactive bolts available
        if (inactiveBoltsObj.Count > 0)
        {
            // get last one
            GameObject tempBolt = inactiveBoltsObj[inactiveBoltsObj.Count - 1];
            // activate
            tempBolt.SetActive(true);
            // add to active
            activeBoltsObj.Add(tempBolt);
            // remove from inactive
            inactiveBoltsObj.RemoveAt(inactiveBoltsObj.Count - 1);
            // activate bolt
            LightningBolt tempLB = tempBolt.GetComponent<LightningBolt>();
            // The Vector3 points passed in lose their z when converted to Vector2.
            tempLB.ActivateBolt(source, dest, color, thickness);
        }
    }
}
