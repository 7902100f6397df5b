/*
 * Checks the main menu at game start: the menu track after its delay, the English texts, the Czech
 * toggle kept across Restart, the fullscreen and mute toggles with their F11 and M keys, and the
 * quit button. One test goes into a level and back to the menu to show that mute outlives scene
 * changes.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MenuOpensWithMusicAndEnglishTexts()
    {
        // MusicPlayer starts each scene's track after a 3 s gap.
        Run("wait 3");
        string screen = Show();
        Assert.Contains("Scene Menu (0)", screen);
        Assert.Contains("Music (0, 0, 0) | audio Menu theme playing", screen);
        Assert.Contains("0: Text (0, 0, 0) | text \"New game\"", screen);

        // The texts of the scene the game opened on are at hand for the next text.
        TextManager.textManager.LoadNextText(Find("0: Text").GetComponent<UnityEngine.UI.Text>());
        Assert.Contains("1: Text (0, 0, 0) | text \"Continue\"", Show("New game"));
    }

    [Fact]
    public void CzechToggleSwitchesTextsAndIsKeptAcrossARestart()
    {
        Run("click Czech");
        Assert.Contains("text \"Nová hra\"", Show("New game"));
        // The Czech text comes back after Restart, so the choice was saved rather than just held
        // in memory.
        Restart();
        Assert.Contains("text \"Nová hra\"", Show("New game"));
        Assert.Contains("toggle on", Show("Czech"));
        Run("click Czech");
        Assert.Contains("text \"New game\"", Show("New game"));
    }

    [Fact]
    public void FullscreenAndMuteFollowTheTogglesAndKeys()
    {
        Run("click Fullscreen", "click Mute");
        Assert.True(Screen.fullScreen);
        Assert.Equal(0f, AudioListener.volume);
        NewGame();
        // After a level and the return to the menu, both the volume and the toggle's look still
        // show mute.
        Run("tap Escape", "wait 1", "tap Escape", "wait 0.1");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Contains("toggle on", Show("Mute"));
        Run("tap F11", "tap M");
        Assert.False(Screen.fullScreen);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void QuitEndsTheRun()
    {
        Run("click Quit");
        Assert.True(EngineHost.QuitRequested);
    }
}
