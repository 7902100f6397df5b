/*
 * Handles global keys: F11 toggles fullscreen and M mutes or unmutes all audio through
 * AudioListener.volume.
 */
using UnityEngine;

public class OptionsManager : MonoBehaviour
{
    const string fullscreenKey = "Fullscreen";
    const string muteKey = "Mute";

    bool isMute;
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F11))
        {
            switchFullscreen();
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            mute();
        }
    }

    public void switchFullscreen()
    {        
        Screen.fullScreen = !Screen.fullScreen;
    }

    public void mute()
    {
        isMute = !isMute;
        // Unmuting always restores volume 1.
        AudioListener.volume = (isMute) ? 0 : 1;
    }

    public bool IsMute()
    {
        return isMute;
    }
}
