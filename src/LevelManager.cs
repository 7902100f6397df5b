/*
 * Provides one persistent scene and save manager for the whole game. It routes scene requests,
 * including special command names, and toggles pause with timeScale, player components, music and
 * a screen fade. It saves progress through PlayerPrefs whenever a playable scene loads. Continuing
 * reloads the saved scene, then restores checkpoint, dial buttons and light count once the
 * player's Dial has started. Other scripts reach it through the static levelManager field, set in
 * Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    private MusicPlayer musicPlayer;

    /// <summary>
    /// Static so the paused state survives scene loads; LoadLevel clears it before loading an
    /// ordinary scene.
    /// </summary>
    public static bool gamePaused;

    public const string levelKey = "Level";
    public const string lightCountKey = "LightCount";

    /// <summary>
    /// Each dial button is stored under this key with its index appended, for example
    /// EnabledDialButton2, as 1 or 0.
    /// </summary>
    private const string dialButtonKey = "EnabledDialButton";

    private const string respawnKeyX = "RespawnPositionX";
    private const string respawnKeyY = "RespawnPositionY";


    public bool _debug_TESTPLAYERPREFS;

    /// <summary>
    /// Counts unscaled seconds since the last pause change; toggling is allowed only from 1 second
    /// on. It starts at 2 so the first press works.
    /// </summary>
    private float pauseTimer = 2f;

    public static LevelManager levelManager = null;

    void Awake()
    {
        // The object persists first, then any copy found beyond the first is destroyed, so
        // levelManager keeps pointing at the first instance.
        DontDestroyOnLoad(this);

        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            levelManager = this;
        }
    }

    void Start()
    {
        musicPlayer = FindObjectOfType<MusicPlayer>();

        // Every later scene load goes through SaveGame, which skips the menu and scenes without a
        // player.
        SceneManager.sceneLoaded += SaveGame;
    }

    void Update()
    {
        // While paused, pressing Escape goes to the menu and R reloads the current scene; both
        // also unpause through LoadLevel.
        if (gamePaused && Input.GetKeyDown(KeyCode.Escape))
        {
            LoadLevel("Menu");
        }

        if (gamePaused && Input.GetKeyDown(KeyCode.R))
        {
            LoadLevel(SceneManager.GetActiveScene().name);
        }

        if (Input.GetKeyUp(KeyCode.P) || Input.GetKeyUp(KeyCode.Escape))
        {
            if (pauseTimer >= 1f && FadeScreen.fadeScreen.IsDone())
            {
                PauseGame();
            }
        }

        if (gamePaused)
        {
            // Unscaled time is needed because timeScale is 0 while paused.
            pauseTimer += Time.unscaledDeltaTime;
        }
    }

    public void LoadLevel(string scene)
    {
        // Names starting with the dash character are commands rather than scene names; only the
        // plain scene loads and the Next command reset a pause first.
        if (scene == "–New")
        {
            NewGame();
        }
        else if (scene == "–Reload")
        {
            ReloadScene();
        }
        else if (scene == "–Continue")
        {
            LoadGame();
        }
        else if (scene == "–Quit")
        {
            QuitRequest();
        }
        else
        {
            if (gamePaused)
            {
                if (musicPlayer != null)
                {
                    musicPlayer.PauseMusic(false);
                }

                Time.timeScale = 1f;

                gamePaused = false;
            }

            if (scene == "–Next")
            {
                // Next loads the scene after the active one in build order, for example index 2 to
                // index 3.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
            }
            else
            {
                SceneManager.LoadScene(scene);
            }
        }
    }

    public void NewGame()
    {
        // The chosen language is read before DeleteAll and written back, so starting a new game
        // keeps it.
        Languages currentLanguage = TextManager.textManager.Language;

        PlayerPrefs.DeleteAll();

        PlayerPrefs.SetString(TextManager.languageKey, currentLanguage.ToString());

        // Loads the scene two build indices after the active one.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 2);
    }

    public void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void QuitRequest()
    {
        Application.Quit();
    }

    public void PauseGame()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        if (!gamePaused)
        {
             // A scene without an object tagged Player cannot be paused, so menus ignore the pause
             // key.
             if (player == null)
            {
                Debug.Log("Game cannot be paused in areas without the player.");
                return;
            }

            gamePaused = true;

            Time.timeScale = 0f;

            player.GetComponent<PlayerScript>().enabled = false;
            // The abilities go off with the player; their OnDisable hides the cooldown bar.
            player.GetComponent<AbilityLinker>().enabled = false;

            if (musicPlayer != null)
            {
                musicPlayer.PauseMusic(true);
            }

            // The pause timer is reset, so another toggle is blocked for the next second.
            FadeScreen.fadeScreen.StartFade(FadeScreen.FadeMode.FadeOut, 70, 0.1f);
            pauseTimer = 0;
        }
        else if(FadeScreen.fadeScreen.IsDone())
        {
            pauseTimer = 0;

            player.GetComponent<PlayerScript>().enabled = true;
            player.GetComponent<AbilityLinker>().enabled = true;

            if (musicPlayer != null)
            {
                musicPlayer.PauseMusic(false);
            }

            Time.timeScale = 1f;

            FadeScreen.fadeScreen.StartFade(FadeScreen.FadeMode.FadeIn, 70, 0.1f);

            // timeScale is already 1, so this Invoke runs after one real second. Until then
            // gamePaused stays true, and the Escape and R shortcuts in Update still respond.
            Invoke("SetGameUnpaused", 1f);
        }
    }

    private void SetGameUnpaused()
    {
        gamePaused = false;
        // Resetting to 2 lets the next pause toggle go through at once.
        pauseTimer = 2f;
    }

    void OnGUI()
    {
        // Debug panel for inspecting and editing saved values, shown only in build index 0 when
        // the debug flag is set.
        if(_debug_TESTPLAYERPREFS && SceneManager.GetActiveScene().buildIndex == 0)
        {
            if (GUI.Button(new Rect(30f, 30f, 140f, 30f), "Delete PlayerPrefs"))
            {
                PlayerPrefs.DeleteAll();

                FindObjectOfType<TextManager>().Language = Languages.English;
            }

            GUIStyle style = new GUIStyle();
            style.normal.textColor = Color.white;

            string text;
            text = "Level: " + PlayerPrefs.GetInt(levelKey).ToString();
            
            GUI.Label(new Rect(30f, 70f, 140f, 30f), text, style);

            if (GUI.Button(new Rect(90f, 67f, 20f, 20f), "+"))
            {
                // The saved level is clamped to a valid build index, from 0 to the scene count
                // minus 1.
                PlayerPrefs.SetInt(levelKey, Mathf.Clamp(PlayerPrefs.GetInt(levelKey) + 1, 0, SceneManager.sceneCountInBuildSettings - 1));
                text = PlayerPrefs.GetInt(levelKey).ToString();
            }

            if (GUI.Button(new Rect(115f, 67f, 20f, 20f), "-"))
            {
                PlayerPrefs.SetInt(levelKey, Mathf.Clamp(PlayerPrefs.GetInt(levelKey) - 1, 0, SceneManager.sceneCountInBuildSettings - 1));
                text = PlayerPrefs.GetInt(levelKey).ToString();
            }

            text = "LightCount: " + PlayerPrefs.GetInt(lightCountKey).ToString();

            GUI.Label(new Rect(30f, 90f, 140f, 30f), text, style);

            text = "Language: " + PlayerPrefs.GetString(TextManager.languageKey);

            GUI.Label(new Rect(30f, 110f, 140f, 30f), text, style);


            text = "Dial0: " + PlayerPrefs.GetInt(dialButtonKey + "0").ToString();

            GUI.Label(new Rect(30f, 130f, 140f, 30f), text, style);

            text = "Dial1: " + PlayerPrefs.GetInt(dialButtonKey + "1").ToString();

            GUI.Label(new Rect(30f, 150f, 140f, 30f), text, style);

            text = "Dial2: " + PlayerPrefs.GetInt(dialButtonKey + "2").ToString();

            GUI.Label(new Rect(30f, 170f, 140f, 30f), text, style);

            text = "Dial3: " + PlayerPrefs.GetInt(dialButtonKey + "3").ToString();

            GUI.Label(new Rect(30f, 190f, 140f, 30f), text, style);


            text = "RespawnX: " + PlayerPrefs.GetFloat(respawnKeyX).ToString("F1");

            GUI.Label(new Rect(30f, 210f, 140f, 30f), text, style);

            text = "RespawnY: " + PlayerPrefs.GetFloat(respawnKeyY).ToString("F1");

            GUI.Label(new Rect(30f, 230f, 140f, 30f), text, style);
        }
    }

    /// <summary>
    /// Default parameters let this be called directly as well as serve as the sceneLoaded handler.
    /// The default Scene has build index -1, so only the player check stops a direct call.
    /// </summary>
    public void SaveGame(Scene scene = default(Scene), LoadSceneMode loadSceneMode = LoadSceneMode.Single)
    {
        if (scene.buildIndex == 0 || scene.name == "Menu" || FindObjectOfType<PlayerScript>() == null)
        {
            return;
        }

        StartCoroutine(SaveGameCO());
    }

    public void LoadGame(Scene scene = default(Scene), LoadSceneMode loadSceneMode = LoadSceneMode.Single)
    {
        // Unhooked so the continued scene's load doesn't save over the progress about to be
        // restored; re-hooked in LoadGameCO once that scene has loaded.
        SceneManager.sceneLoaded -= SaveGame;
        // With no saved level GetInt returns 0, the first scene in build order.
        SceneManager.LoadScene(PlayerPrefs.GetInt(levelKey));

        // LoadScene completes on a later frame; this coroutine runs on the persistent object, so
        // it continues into the new scene.
        StartCoroutine(LoadGameCO());
    }

    IEnumerator LoadGameCO()
    {
        yield return new WaitUntil(() => isActiveAndEnabled);

        // Saving is hooked again only after the loaded scene is running, so the restore below is
        // not overwritten.
        SceneManager.sceneLoaded += SaveGame;

        GameObject player = GameObject.FindWithTag("Player");

        // Nothing saved loads the menu, which has no player.
        if (player == null)
        {
            yield break;
        }

        PlayerScript playerScript = player.GetComponent<PlayerScript>();
        // Lights and abilities stay off while the state is restored, then come back on at the end.
        playerScript.SwitchLights(false, false, 1f);
        playerScript.SwitchAbilities(false);

        Dial dial = player.transform.FindChild("Dial").GetComponent<Dial>();

        if (dial == null)
        {
            Debug.LogError("Dial is missing from the player.");
        }

        // Dial buttons can only be restored once the Dial's own Start has run.
        yield return new WaitUntil(() => dial.hasStarted == true);


        // The saved respawn point is used to find the checkpoint at that position; z is fixed at
        // -1.
        Vector3 lastRespawnPosition = new Vector3(PlayerPrefs.GetFloat(respawnKeyX), PlayerPrefs.GetFloat(respawnKeyY), -1f);

        Checkpoint lastActiveCheckpoint = Checkpoint.GetCheckpointAtPosition(lastRespawnPosition);

        for (int i = 0; i < Dial.dialButtons.Count; i++)
        {
            string keyName = dialButtonKey + i;

            if (PlayerPrefs.GetInt(keyName) != 0)
            {
                dial.EnableButton(i, false, true);

                // Restoring button 1 also removes the object named Shagra if the scene has one.
                if (i == 1)
                {
                    GameObject shagra = GameObject.Find("Shagra");
                    if (shagra != null) //level bez shagre
                    {
                        Destroy(shagra);
                    }
                }
            }
        }

        if (lastActiveCheckpoint != null)
        {
            lastActiveCheckpoint.ActivateThisCheckpoint();

            player.transform.position = lastRespawnPosition;

            Camera.main.GetComponent<FluentCameraController>().SwapTo(lastRespawnPosition, true);
        }
        else
        {
            Debug.LogWarningFormat("Checkpoint on position [{0}, {1}] not found. This is a correct behaviour in case the player didn't reach any checkpoint in a level yet.", lastRespawnPosition.x, lastRespawnPosition.y);
        }

        playerScript.SwitchAbilities(true);
        playerScript.SwitchLights(true, true, 2f);
        // Adds the difference between the saved and current light count, for example saved 3 and
        // current 1 gives AddRemoveLight(2).
        playerScript.AddRemoveLight(PlayerPrefs.GetInt(lightCountKey) - playerScript.lightCount);
    }

    IEnumerator SaveGameCO()
    {
        Dial dial = GameObject.FindWithTag("Player").transform.FindChild("Dial").GetComponent<Dial>();

        if (dial == null)
        {
            Debug.LogError("Dial is missing from the player.");
        }

        // Waits until the Dial has started so GetEnabledButtons reflects the new scene's state.
        yield return new WaitUntil(() => isActiveAndEnabled && dial.hasStarted == true);

        Vector3 respawnPosition = Checkpoint.GetRespawnPosition();

        // Stores the scene's build index, which LoadGame passes straight to LoadScene.
        PlayerPrefs.SetInt(levelKey, SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.SetInt(lightCountKey, GameObject.FindWithTag("Player").GetComponent<PlayerScript>().lightCount);

        PlayerPrefs.SetFloat(respawnKeyX, respawnPosition.x);
        PlayerPrefs.SetFloat(respawnKeyY, respawnPosition.y);

        bool[] enabledButtons = dial.GetEnabledButtons();

        // Every button is written as 1 or 0, so buttons no longer enabled are cleared from the
        // save.
        for (int i = 0; i < enabledButtons.Length; i++)
        {
            string keyName = dialButtonKey + i;

            if (enabledButtons[i])
            {
                PlayerPrefs.SetInt(keyName, 1);
            }
            else
            {
                PlayerPrefs.SetInt(keyName, 0);
            }
        }
    }
}
