/*
 * Checks saving, loading and pausing across scenes. PlayerPrefs values written before a Continue
 * click must come back in the level, and NewGame must write the level, light count and dial flags.
 * Tests drive menu clicks and key taps through Run, then read the active scene, Time.timeScale,
 * PlayerPrefs and the shown hierarchy text. There's no constructor, so tests that need a level
 * call NewGame themselves, and the rest begin on the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void ContinueRestoresLevelLightShapesAndCheckpoint()
    {
        // A stored level of 2 loads the scene "Level 1", the same value that NewGame saves.
        PlayerPrefs.SetInt(LevelManager.levelKey, 2);
        PlayerPrefs.SetInt(LevelManager.lightCountKey, 3);
        PlayerPrefs.SetFloat("RespawnPositionX", 24);
        PlayerPrefs.SetFloat("RespawnPositionY", 1);
        // Only dial button 1 is flagged, so shape 2 must stay locked.
        PlayerPrefs.SetInt("EnabledDialButton1", 1);
        Run("click Continue", "wait 2");
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        Assert.Equal(3, Player.lightCount);
        Assert.Equal(24f, Player.transform.position.x);
        Assert.Contains("Lamp on", Show("Checkpoint (2)"));
        Assert.True(Dial.dialButtons[1].GetComponent<DialButton>().isShapeEnabled());
        Assert.False(Dial.dialButtons[2].GetComponent<DialButton>().isShapeEnabled());
        // Shape 1 is Shagra's orb, so Shagra is gone.
        Assert.Null(Find("Shagra"));
    }

    [Fact]
    public void NewGameStartsLevel1AndKeepsTheLanguage()
    {
        // The toggle is set on the menu before NewGame; the check reads the saved languageKey
        // rather than any shown text.
        Run("click Czech");
        NewGame();
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        Assert.Equal("Česky", PlayerPrefs.GetString(TextManager.languageKey));
    }

    [Fact]
    public void NextLevelTriggerLoadsLevel2AndRWhilePausedReloadsIt()
    {
        NewGame();
        // At x 110 the player reaches the trigger that loads Level 2.
        Place("Player", 110, 0.5f);
        Run("wait 0.2");
        Assert.Equal("Level 2", SceneManager.GetActiveScene().name);
        Run("wait 1");
        Place("Player", 10, 0.5f);
        // R while paused reloads Level 2, putting the player back at x 0 and time back to 1.
        Run("tap P", "tap R", "wait 0.1");
        Assert.Equal(0f, Player.transform.position.x);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LevelLoadSaves()
    {
        // Continue with nothing saved goes back to the menu and leaves saving on.
        Run("click Continue", "wait 1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        NewGame();
        // Starting a level saves level 2, one light, and only dial button 0 enabled.
        Assert.Equal(2, PlayerPrefs.GetInt(LevelManager.levelKey));
        Assert.Equal(1, PlayerPrefs.GetInt(LevelManager.lightCountKey));
        Assert.Equal(1, PlayerPrefs.GetInt("EnabledDialButton0"));
        Assert.Equal(0, PlayerPrefs.GetInt("EnabledDialButton1"));
    }

    [Fact]
    public void PauseStopsTimeMusicPlayerAndAbilitiesUntilPAgain()
    {
        NewGame();
        // A second FadeScreen takes over from the camera's, which it destroys.
        new GameObject("Second fade").AddComponent<FadeScreen>();
        // While paused, the label shows, the music is paused, the overlay sits at alpha 0.70 and
        // the loading bar is hidden.
        Run("tap P", "wait 4");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Player.enabled);
        string screen = Show();
        Assert.Contains("audio Main theme paused", screen);
        Assert.Contains("GUI label \"GAME PAUSED\"", screen);
        Assert.Contains("alpha 0.70", screen);
        Assert.DoesNotContain("Loading bar", screen);

        Run("tap P", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Player.enabled);
        Assert.Contains("Loading bar", Show("UI"));
        Assert.Contains("audio Main theme playing", Show("Music"));
    }

    [Fact]
    public void EscapeWhilePausedGoesToTheMenuUnfrozen()
    {
        NewGame();
        // The second Escape, while paused, loads the menu; timeScale must be 1 and gamePaused
        // false there, or the menu would stay frozen.
        Run("tap Escape", "wait 1", "tap Escape", "wait 0.1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(LevelManager.gamePaused);
    }

    [Fact]
    public void TouchingACheckpointLightsItAndMakesItTheRespawnPoint()
    {
        NewGame();
        // Walking right for 0.8 s reaches the checkpoint at (4, 1, -1), which lights up and writes
        // its x and y to the respawn prefs.
        Run("axis Horizontal 1", "wait 0.8", "axis Horizontal 0", "wait 0.2");
        Assert.Contains("Checkpoint (4, 1, -1) | sprite Lamp on", Show("Checkpoint"));
        Assert.Contains("Lamp light", Show("Checkpoint"));
        Assert.Equal(new Vector3(4, 1, -1), Checkpoint.GetRespawnPosition());
        Assert.Equal(4f, PlayerPrefs.GetFloat("RespawnPositionX"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("RespawnPositionY"));

        // Level 2 has its own: a death there comes back at it.
        Place("Player", 110, 0.5f);
        Run("wait 1.2");
        // Touching Level 2's checkpoint at x 20 and then dying at x 30 respawns the player at x 20
        // in the same scene.
        Place("Player", 20, 0.5f);
        Run("wait 0.1");
        Place("Player", 30, 0.5f);
        Player.HarmPlayer(1);
        Run("wait 2.5");
        Assert.Equal("Level 2", SceneManager.GetActiveScene().name);
        Assert.Equal(20f, Player.transform.position.x);
    }
}
