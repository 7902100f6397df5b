/*
 * Keeps a single persistent looping music source and swaps its clip by build index each time a
 * scene loads. PauseMusic lets the pause logic stop and restart playback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicPlayer : MonoBehaviour {

    static MusicPlayer instance = null; 

    public AudioClip menuClip;
    public AudioClip introClip;
    public AudioClip mainClip;
    AudioSource music;

    public float globalVolume = 1f;

    void Awake()
    {
        // Copies created when a scene reloads destroy themselves, so the first instance keeps
        // playing.
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            GameObject.DontDestroyOnLoad(gameObject);
            AudioListener.volume = globalVolume;

            music = GetComponent<AudioSource>();
            music.clip = menuClip;
            music.loop = true;
            music.Play();

            SceneManager.sceneLoaded += OnSceneLoaded;
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Scenes 0 and 4 use the menu clip, 1 the intro clip, and 2 and 3 the main clip.
        int buildIndex = SceneManager.GetActiveScene().buildIndex;

        music.Stop();

        switch (buildIndex)
        {
            case 0:
                music.clip = menuClip;
                break;
            case 1:
                music.clip = introClip;
                break;
            case 2:
                music.clip = mainClip;
                break;
            case 3:
                music.clip = mainClip;
                break;
            case 4:
                music.clip = menuClip;
                break;

            // Unlisted scenes log an error and stay silent, since the method returns before
            // playing.
            default:
                Debug.LogErrorFormat("Scene <color=yellow>{0} ({1})</color> has no assigned background music.", SceneManager.GetActiveScene().name, buildIndex);
                music.clip = null;
                return;
        }

        music.loop = true;
        // The new clip starts 3 seconds after the scene loads.
        music.PlayDelayed(3f);
    }

    public void PauseMusic(bool pause = true)
    {
        if (pause)
        {
            music.Pause();
        }
        else
        {
            music.Play();
        }
    }
}
