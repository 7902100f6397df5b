/*
 * Checks single game rules on a freshly started game through the shared GameTest helpers. Each
 * test calls a component directly or feeds scripted input with Run, then asserts the state it
 * leaves. The rules covered are light coefficients, dial unlocking, text ids, save guards, shape
 * changes and checkpoint lookup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RulesTests : GameTest
{
    [Fact]
    public void LightCoefficientBandsForSixLights()
    {
        NewGame();
        AbilityLinker linker = Player.GetComponent<AbilityLinker>();
        // Indexed by light count: 0–3 lights give 1.75, 4 gives 1.5, and 5 or 6 give 1.
        float[] expected = { 1.75f, 1.75f, 1.75f, 1.75f, 1.5f, 1f, 1f };
        for (int light = 0; light <= 6; light++)
        {
            Player.lightCount = light;
            Assert.Equal(expected[light], linker.LightCoeficient());
        }
    }

    [Fact]
    public void EnableButtonWithoutAnIndexUnlocksTheFirstLockedInOrder()
    {
        NewGame();
        Dial dial = Find("Player").transform.Find("Dial").GetComponent<Dial>();
        // Unlocks button 2 by index. The argument-less call that follows takes the first
        // still-locked button in order.
        dial.EnableButton(2);
        dial.EnableButton();
        // After this call all four buttons are expected enabled. Button 3 is expected selected
        // with SmallCharacter as the linked ability, so the true flag also selects what was
        // unlocked.
        dial.EnableButton(-1, true);
        Assert.Equal(new[] { true, true, true, true }, dial.GetEnabledButtons());
        Assert.Same(Dial.dialButtons[3], Dial.selected);
        Assert.IsType<SmallCharacter>(Player.GetComponent<AbilityLinker>().abilitiesScript);
        // A false third argument turns button 3 back off, leaving the other three enabled.
        dial.EnableButton(3, false, false);
        Assert.Equal(new[] { true, true, true, false }, dial.GetEnabledButtons());
    }

    [Fact]
    public void TextIdsAreTheFirstDigitsAndTheLastTextStays()
    {
        Text label = Find("Canvas").transform.Find("Quit").GetComponentInChildren<Text>();
        // Only the first digits, 3, serve as the text id, so the trailing 12 must not change which
        // Czech text the label gets.
        label.name = "Label3 12";
        Run("click Czech");
        Assert.Equal("Konec", label.text);

        Run("click Intro", "wait 1");
        Text text = Find("0: Text").GetComponent<Text>();
        text.name = "12: Text";
        // From "12: Text" the id advances to 13 and the text for id 13 is loaded. The second call
        // keeps 13 because no later text exists.
        TextManager.textManager.LoadNextText(text);
        Assert.Equal("13: Text", text.name);
        Assert.Equal("Teď cesta začíná.", text.text);
        TextManager.textManager.LoadNextText(text);
        Assert.Equal("13: Text", text.name);
    }

    [Fact]
    public void NoSaveInTheMenuOrWithoutAPlayer()
    {
        LevelManager.levelManager.SaveGame(SceneManager.GetActiveScene(), LoadSceneMode.Single);
        LevelManager.levelManager.SaveGame();
        // Gives any deferred save time to run before asserting that the level key was never
        // written.
        Run("wait 0.5");
        Assert.False(PlayerPrefs.HasKey(LevelManager.levelKey));
    }

    [Fact]
    public void ShapeChangesUndoEachOthersScaleSpeedAndHealth()
    {
        NewGame();
        // Each tap is followed by a short wait so the shape switch applies before its effects are
        // read.
        Run("tap Alpha3", "wait 0.1");
        Assert.Equal(2, Player.healthCount);
        Run("tap Alpha4", "wait 0.1");
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), Player.transform.localScale);
        Assert.Equal(5f, Player.moveSpeed);
        Assert.Equal(1, Player.maxHealth);
        Assert.Equal(1, Player.healthCount);
        // Switching back through shapes 2, 3 and 1 restores full scale while speed and max health
        // stay as asserted. Each shape's change has undone the previous one's.
        Run("tap Alpha2", "wait 0.1", "tap Alpha3", "wait 0.1", "tap Alpha1", "wait 0.1");
        Assert.Equal(Vector3.one, Player.transform.localScale);
        Assert.Equal(5f, Player.moveSpeed);
        Assert.Equal(1, Player.maxHealth);
    }

    [Fact]
    public void CheckpointLookupNeedsTheExactPositionWithZMinusOne()
    {
        NewGame();
        Assert.Equal(Find("Checkpoint (2)"), Checkpoint.GetCheckpointAtPosition(new Vector3(24, 1, -1)).gameObject);
        // Lookup matches only the exact position: z 0 or an x off by 0.1 finds nothing.
        Assert.Null(Checkpoint.GetCheckpointAtPosition(new Vector3(24, 1, 0)));
        Assert.Null(Checkpoint.GetCheckpointAtPosition(new Vector3(24.1f, 1, -1)));
    }
}
