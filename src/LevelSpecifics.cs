/*
 * Attaches a per-scene behaviour at runtime by looking up a class whose name matches the active
 * scene. It does this after the player's Dial has started. The added LevelSetup subclass then
 * receives the shared level text. Only the first instance in a scene is kept.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSpecifics : MonoBehaviour
{
    public static LevelSpecifics levelSpecifics;

    public LevelSetup currentLevelSetup;

    string sceneName;

    PlayerScript player;
    Dial dial;

    public Text levelText;

    void Awake()
    {
        sceneName = SceneManager.GetActiveScene().name;

        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Debug.LogWarningFormat("Scene <color=blue>{0}</color> uses multiple LevelSpecifics scripts!", sceneName);

            Destroy(gameObject);
        }
        else
        {
            levelSpecifics = this;
        }

        // Hidden at start; the level script enables it when it fades text in.
        levelText.enabled = false;
    }

    void Start()
    {
        player = FindObjectOfType<PlayerScript>();
        dial = player.transform.GetComponentInChildren<Dial>();

        StartCoroutine(AfterLevelLoads(dial != null));
    }

    IEnumerator AfterLevelLoads(bool levelHasPlayer = true)
    {
        // Waits for the Dial's Start to run, or goes on at once when Start found no Dial.
        yield return new WaitUntil(() => levelHasPlayer == false || dial.hasStarted);

        // For a scene named Intro, this finds the class Intro and adds it as a component. Scenes
        // without a matching class get a warning and no setup.
        System.Type setupType = System.Type.GetType(sceneName);
        currentLevelSetup = setupType == null ? null : (LevelSetup)gameObject.AddComponent(setupType); //magic...

        if (currentLevelSetup == null)
        {
            Debug.LogWarningFormat("Scene <color=green>{0}</color> uses LevelSpecifics script, but hasn't actually set anything in it.\n Create a script called <color=blue>{0}.cs</color>.", sceneName);
            yield break;
        }

        currentLevelSetup.SetText(levelText);
    }
}
