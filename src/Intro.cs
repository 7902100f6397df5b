/*
 * Runs the intro level as a chain of phases, each started by assigning the LevelPhase property,
 * which launches that phase's coroutine. Phase 1 fades a series of texts in and out, then advances
 * itself. Phase 2 reveals two light orbs and waits for Update to report that both are gone. It
 * then advances to phase 3, which frees the camera and player and schedules the return to the menu
 * once phase 2's remaining texts are done. AlphaCO does every fade and signals completion through
 * the shared finished flag, which the text loops poll.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using Enumerable = System.Linq.Enumerable;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using System.Linq;

/// <summary>
/// Scripts phase changes, enemy spawns, and text appearances in the intro level. 
/// </summary>
public class Intro : LevelSetup
{
    /// <summary>
    /// Backing field for LevelPhase; starts at INIT, the first enum value, so the increment in
    /// Start moves it to ReflectionAndText.
    /// </summary>
    Phase _levelPhase;

    float delayBetweenTexts = 5f;
    float textAppearDuration  = 2.5f;

    /// <summary>
    /// Text loops run up to and including these IDs, so phase 1 shows 7 texts (0 to 6) and phase 2
    /// shows 7 more (7 to 13).
    /// </summary>
    readonly int phase1EndTextID = 6;   // Texts shown at the beginning of the level.
    readonly int phase2EndTextID = 13; // Texts shown after the player picks up the light.

    Coroutine currentCoroutine;

    /// <summary>
    /// Set false when AlphaCO starts and true when it ends; the text loops wait on it between
    /// fades.
    /// </summary>
    bool finished;
    float textAlpha;

    GameObject reflection;
    Transform orbLeft, orbRight;
    /// <summary>
    /// Set by Update once both orbs are gone; IntroPhase2CO waits on it before moving to the next
    /// phase.
    /// </summary>
    bool txtReady;

    GameObject cloudPlatform;

    /// <summary>
    /// Set when phase 2's last text has faded; IntroPhase3CO waits on it before loading the menu.
    /// </summary>
    bool txtDone;


    [SerializeField] Phase LevelPhase
    {
        get
        {
            return _levelPhase;
        }
        set
        {
            // The phase coroutine starts before _levelPhase is stored, so it sees the old phase
            // until its first yield. Cave, PlayerLight and INIT only log an error.
            if (value == Phase.ReflectionAndText)
            {
                currentCoroutine = StartCoroutine(IntroPhase1CO(delayBetweenTexts, textAppearDuration));
            }
            else if (value == Phase.GetOrb)
            {
                currentCoroutine = StartCoroutine(IntroPhase2CO(delayBetweenTexts, textAppearDuration));
            }
            else if (value == Phase.GlowBridges)
            {
                currentCoroutine = StartCoroutine(IntroPhase3CO(delayBetweenTexts, textAppearDuration));
            }
            else
            {
                Debug.LogError("A phase " + value + " was set, but has no behaviour defined.");
            }
            
            _levelPhase = value;
        }
    }

    public override void Start()
    {
        // Movement abilities are switched off and the camera is zoomed in and tied to the player
        // until phase 3 reverses this.
        player.SwitchAbilities(false, true);
        player.radialBar.gameObject.SetActive(false);
        player.lightCount = 0;

        reflection = GameObject.Find("Reflection");

        orbLeft  = GameObject.Find("Light orb (left)").transform;
        orbRight = GameObject.Find("Light orb (right)").transform;

        orbLeft.gameObject.SetActive(false);
        orbRight.gameObject.SetActive(false);

        Camera.main.GetComponent<FluentCameraController>().ZoomIn();
        Camera.main.GetComponent<FluentCameraController>().enabled = false;
        // Shifts the camera 1 unit left of its scene position before parenting it, so it keeps
        // that offset while following the player.
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x - 1f, Camera.main.transform.position.y, Camera.main.transform.position.z);
        Camera.main.transform.parent = player.transform;

        cloudPlatform = GameObject.Find("Cloud");
        cloudPlatform.SetActive(false);

        // INIT becomes ReflectionAndText, which starts IntroPhase1CO through the property setter.
        LevelPhase++;
    }

    public override void Update()
    {
        if (LevelPhase == Phase.GetOrb && orbLeft != null && orbRight != null)
        {
            // Coming within 10 units of one orb destroys the other, so the player can only reach
            // one of them; the right orb is checked first.
            if (Vector3.Distance(player.transform.position, orbRight.position) <= 10f)
            {
                Destroy(orbLeft.gameObject);
            }
            else if (Vector3.Distance(player.transform.position, orbLeft.position) <= 10f)
            {
                Destroy(orbRight.gameObject);
            }
        }
        else if (LevelPhase == Phase.GetOrb && orbLeft == null && orbRight == null)
        {
            // Unity's overloaded null check is true for destroyed objects, so this runs once both
            // orbs have been destroyed.
            txtReady = true;
        }
    }

    //INTRO BEHAVIOUR STARTS HERE
    enum Phase
    {
        INIT,
        ReflectionAndText,
        GetOrb,
        GlowBridges,
        Cave,
        PlayerLight,
    };

    IEnumerator IntroPhase1CO(float delayBetweenTexts, float textAppearDuration) //Repeat questioning texts.
    {
        yield return new WaitForSeconds(delayBetweenTexts);

        if (TextManager.textManager == null)
        {
            Debug.LogWarning("Intro level will behave correctly only with TextManager. Start the level from the Menu.");
            yield break;
        }

        for (int i = 0; i <= phase1EndTextID; i++)
        {
            // AlphaCO sets finished to false before its first yield, so the WaitUntil below cannot
            // pass on the previous fade's true value.
            StartCoroutine(AlphaCO(true, textAppearDuration));
            yield return new WaitUntil(() => { return finished == true; });
            // With the defaults of 5 and 2.5 the hold is 5/2 - 2.5 = 0 seconds; the clamp keeps a
            // negative result at zero.
            yield return new WaitForSeconds(Mathf.Clamp(delayBetweenTexts / 2 - textAppearDuration, 0, delayBetweenTexts));     //We subtract the textAppear duration 
            StartCoroutine(AlphaCO(false, textAppearDuration));
            yield return new WaitUntil(() => { return finished == true; });

            yield return new WaitForSeconds(Mathf.Clamp(delayBetweenTexts / 2 - textAppearDuration, 0, delayBetweenTexts));

            TextManager.textManager.LoadNextText(text);
        }

        // Advances only if the phase was not changed elsewhere while the texts ran; otherwise it
        // only logs a warning.
        if (LevelPhase == Phase.ReflectionAndText)
        {
            LevelPhase++;
        }
        else
        {
            Debug.LogWarning("Don't forget to remove \"Run next phase\" button. CO: " + currentCoroutine.GetHashCode());
        }
    }

    IEnumerator IntroPhase2CO(float delayBetweenTexts, float textAppearDuration) //Get rid of the instruction holder, text indicates that if the player crosses the orb holder, the orbs will dissapear.
    {
        yield return new WaitForSeconds(delayBetweenTexts);

        // Removes the block object under the reflection and shows both orbs, making them reachable
        // for Update's distance checks.
        Destroy(reflection.transform.FindChild("Phase1 Block").gameObject);

        orbLeft.gameObject.SetActive(true);
        orbRight.gameObject.SetActive(true);

        // Lengthens the gaps for this phase's texts: 5 * 1.75 = 8.75, giving a hold of 8.75/2 -
        // 2.5 = 1.875 seconds before and after each fade-out.
        delayBetweenTexts *= 1.75f;

        yield return new WaitUntil(() => { return txtReady == true; });
        // Moves to GlowBridges, starting IntroPhase3CO, while this coroutine carries on showing
        // texts 7 to 13.
        LevelPhase++;

        for (int i = phase1EndTextID + 1; i <= phase2EndTextID; i++)
        {
            StartCoroutine(AlphaCO(true, textAppearDuration));
            yield return new WaitUntil(() => { return finished == true; });
            yield return new WaitForSeconds(Mathf.Clamp(delayBetweenTexts / 2 - textAppearDuration, 0, delayBetweenTexts));
            StartCoroutine(AlphaCO(false, textAppearDuration));
            yield return new WaitUntil(() => { return finished == true; });

            yield return new WaitForSeconds(Mathf.Clamp(delayBetweenTexts / 2 - textAppearDuration, 0, delayBetweenTexts));

            TextManager.textManager.LoadNextText(text);
        }

        txtDone = true;
    }

    IEnumerator IntroPhase3CO(float delayBetweenTexts, float textAppearDuration) //The orb is picked up by the player and lights in both directions.
    {
        player.SwitchAbilities(true, true);
        player.jumpPower = 10f;

        Camera.main.transform.parent = null;
        Camera.main.gameObject.GetComponent<FluentCameraController>().enabled = true;
        Camera.main.gameObject.GetComponent<FluentCameraController>().ZoomOut();

        // Places the cloud platform at the player's current x, keeping its own height and depth,
        // before showing it.
        cloudPlatform.transform.position = new Vector3(player.transform.position.x, cloudPlatform.transform.position.y, cloudPlatform.transform.position.z);
        cloudPlatform.SetActive(true);
        reflection.SetActive(false);

        // The menu loads 10 seconds after phase 2's last text has faded out.
        yield return new WaitUntil(() => { return txtDone == true; });

        yield return new WaitForSeconds(10);
        LevelManager.levelManager.LoadLevel("Menu");
    }

    /// <summary>
    /// Fades the text alpha linearly over duration seconds using Time.deltaTime, then snaps to the
    /// target. Appearing always starts from 0, while disappearing starts from the current alpha.
    /// </summary>
    IEnumerator AlphaCO(bool appear, float duration)
    {
        finished = false;

        float pointInTime = 0.0f;

        textAlpha = text.color.a;

        float from;
        float to;
        if (appear)
        {
            from = 0f;
            to = 1f;
        }
        else
        {
            from = textAlpha;
            to = 0f;
        }

        textAlpha = from;

        // The text is enabled before fading in and disabled only once its alpha ends at zero.
        text.enabled = true;

        while (pointInTime <= duration)
        {
            textAlpha = Mathf.Lerp(from, to, (pointInTime / duration));

            pointInTime += Time.deltaTime;
            
            text.color = new Color(text.color.r, text.color.g, text.color.b, textAlpha);

            yield return 0;
        }
        textAlpha = to;
        text.color = new Color(text.color.r, text.color.g, text.color.b, textAlpha);

        if (Mathf.Approximately(0f, textAlpha))
        {
            text.enabled = false;
        }

        finished = true;
    }
}
