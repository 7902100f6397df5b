/*
 * Drives whole-scene behaviour over simulated time: camera follow and zoom, the kill zone, the
 * glowing orb pickup, the intro sequence, water waves, and fades and other effects. Tests start
 * from the menu or a new game, then advance time and input with Run and inspect objects with Find
 * and Show. Draw calls recorded in EngineHost.DrawnThisFrame stand in for what reached the screen.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
    static Transform CameraAt { get { return Camera.main.transform; } }

    [Fact]
    public void CameraFollowsPastThreeUnitsZoomsWithTheKeypadAndTheKillZoneFollowsBelow()
    {
        NewGame();
        Run("wait 1.5");
        // The two-digit precision argument makes Assert.Equal compare values rounded to two
        // decimals.
        Assert.Equal(6f, Camera.main.orthographicSize, 2);
        Run("axis Horizontal 1", "wait 0.4");
        // After 0.4 seconds of walking right the camera has only moved to x 1. Following begins
        // once the player is about three units ahead.
        Assert.Equal(1f, CameraAt.position.x, 2);
        Run("wait 1", "axis Horizontal 0", "wait 2");
        // Later camera positions are only bounded, since easing leaves the exact resting x
        // uncertain.
        Assert.InRange(CameraAt.position.x, 6.9f, 8.5f);
        // The kill zone tracks the camera vertically, staying 18 units below it.
        Assert.Equal(CameraAt.position.y - 18, DeathManager.deathManager.transform.position.y, 2);

        Run("tap KeypadPlus", "wait 2");
        Assert.Equal(4f, Camera.main.orthographicSize, 2);
        // Zooming in to size 4 also resizes the kill zone's collider to 32 units wide.
        Assert.Equal(32f, DeathManager.deathManager.GetComponent<BoxCollider2D>().size.x, 2);
        Run("tap KeypadMinus", "wait 2");
        Assert.Equal(6f, Camera.main.orthographicSize, 2);
    }

    [Fact]
    public void CameraControllerFollowsInLevel2()
    {
        NewGame();
        Place("Player", 110, 0.5f);
        Run("wait 1.2");
        // FluentCameraController is expected disabled here, yet the camera still keeps the player
        // 2.9–3 units ahead after walking.
        Assert.False(Camera.main.GetComponent<FluentCameraController>().enabled);
        Run("axis Horizontal 1", "wait 3", "axis Horizontal 0", "wait 3");
        Assert.InRange(Player.transform.position.x, 14f, 16f);
        Assert.InRange(Player.transform.position.x - CameraAt.position.x, 2.9f, 3f);
    }

    [Fact]
    public void GlowingOrbFliesToItsPlaceGlowsNearerUnlocksSavesAndRipples()
    {
        NewGame();
        GameObject orb = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Glowing orb"), new Vector3(6, 1, 0), Quaternion.identity);
        // Shape index 2 ties this orb to dial button 2, which the pickup below unlocks.
        orb.GetComponent<GlowingOrb>().SetShapeIndex(2);
        orb.SendMessage("SetTarget", new Vector3(5, 1, 0));
        Run("wait 1");
        // Halfway through its flight from x 6 to x 5 after one second, and at rest on the target
        // after 2.5 seconds.
        Assert.Equal(5.5f, orb.transform.position.x, 1);
        Run("wait 1.5");
        Assert.Equal(5f, orb.transform.position.x, 2);
        float far = orb.GetComponentInChildren<Light>().range;
        Place("Player", 2, 0.5f);
        Run("wait 0.1");
        // Moving the player closer must enlarge the orb light's range.
        Assert.True(orb.GetComponentInChildren<Light>().range > far);

        Run("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
        // Touching the orb unlocks button 2, persists it under EnabledDialButton2 and draws
        // exactly one ripple.
        Assert.True(Dial.dialButtons[2].GetComponent<DialButton>().isShapeEnabled());
        Assert.Equal(1, PlayerPrefs.GetInt("EnabledDialButton2"));
        Assert.Single(EngineHost.DrawnThisFrame, d => d.StartsWith("texture Ripple"));
        Run("wait 1.6");
        Assert.DoesNotContain(EngineHost.DrawnThisFrame, d => d.StartsWith("texture Ripple"));
        // Unity's overloaded == reports a destroyed object as null, so this checks the orb removed
        // itself.
        Assert.True(orb == null);
    }

    [Fact]
    public void IntroFadesItsTextsShowsTheOrbsTakesOneBuildsTheCloudAndReturnsToTheMenu()
    {
        Run("click Intro", "wait 6.5");
        Assert.Contains("0: Text (0, 0, 0) | text \"Where am I?\" alpha 0.", Show("Canvas"));
        Run("wait 5");
        Assert.Contains("1: Text (0, 0, 0) | text \"It is so dark here.\"", Show("Canvas"));
        Assert.Null(Find("Light orb (right)"));
        Run("wait 40");
        Assert.Null(Find("Phase1 Block"));
        Assert.NotNull(Find("Light orb (right)"));
        Assert.NotNull(Find("Light orb (left)"));

        // Walking into the light orbs removes both and builds the cloud at its asserted position.
        Run("axis Horizontal 1", "wait 2.6", "axis Horizontal 0", "wait 0.6");
        Assert.Null(Find("Light orb (left)"));
        Assert.Null(Find("Light orb (right)"));
        Assert.Contains("Cloud (13, 2.75, 0)", Show("Cloud"));
        Assert.Null(Find("Reflection"));
        Run("wait 75");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        // LevelSpecifics in a scene that no set-up class is named after only warns.
        NewGame();
        // Kept inactive until the text is assigned, so the component's start-up code sees a
        // configured levelText when activation runs it.
        GameObject specifics = new GameObject("LevelSpecifics");
        specifics.SetActive(false);
        specifics.AddComponent<LevelSpecifics>().levelText = new GameObject("Level text").AddComponent<Text>();
        TextWriter console = System.Console.Out;
        StringWriter log = new StringWriter();
        // Console output is captured to read the warning and restored before asserting, so a
        // failure leaves the console redirected no longer than needed.
        System.Console.SetOut(log);
        specifics.SetActive(true);
        Run("wait 0.1");
        System.Console.SetOut(console);
        Assert.Contains("Scene <color=green>Level 1</color> uses LevelSpecifics script", log.ToString());
    }

    [Fact]
    public void ABodyFallingInWavesTheWaterThatThenSettles()
    {
        NewGame();
        // The water's child transforms are its surface nodes, all resting at y -0.5.
        Transform[] nodes = Find("Water").transform.Cast<Transform>().ToArray();
        Assert.All(nodes, n => Assert.Equal(-0.5f, n.position.y));
        Place("Rock", 39, 1.4f);
        Run("wait 1");
        // A second after the rock falls, some node has moved more than 0.05 and some has risen
        // above rest. After thirty seconds all are back within two decimals.
        Assert.Contains(nodes, n => Mathf.Abs(n.position.y + 0.5f) > 0.05f);
        Assert.Contains(nodes, n => n.position.y > -0.5f);
        Run("wait 30");
        Assert.All(nodes, n => Assert.Equal(-0.5f, n.position.y, 2));
    }

    [Fact]
    public void FadesBackgroundParticlesCursorsSmokeTimedRemovalAndBricks()
    {
        Assert.Contains("cursor Default", Show());
        // Clicking at screen point 960, 540 in the menu spawns a brick at x 0, which is gone a
        // second later.
        Run("mouse 960 540", "tap Mouse0", "wait 0.5");
        Assert.Equal(0f, Find("Brick(Clone)").transform.position.x, 2);
        Run("wait 1");
        Assert.Null(Find("Brick(Clone)"));

        NewGame();
        Assert.Equal(new Vector3(1.11f, 1.11f, 1), Find("Background").transform.localScale, new Vector3Comparer());
        Assert.Equal(1.5f, Find("Sparkles").GetComponent<ParticleSystem>().startSize);
        Assert.Equal(1.5f, Find("Sparkle").GetComponent<ParticleSystem>().shape.radius);
        Assert.NotNull(Find("Text smoke").GetComponent<SpriteRenderer>());
        Run("wait 2.2");
        Assert.Null(Find("Dust"));

        FadeScreen.fadeScreen.StartFade(FadeScreen.FadeMode.FadeOutAndIn, 100, 0.5f);
        Run("wait 0.5");
        // Exactly one overlay is drawn per frame while fading: alpha 0.50 at 0.5 seconds and 0.75
        // at 1.5 seconds. Nothing is drawn once the fade has ended.
        Assert.Contains("alpha 0.50", EngineHost.DrawnThisFrame.Single());
        Run("wait 1");
        Assert.Contains("alpha 0.75", EngineHost.DrawnThisFrame.Single());
        Run("wait 1.6");
        Assert.Empty(EngineHost.DrawnThisFrame);
    }

    class Vector3Comparer : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.01f; }
        /// <summary>
        /// Equality here is a distance tolerance, so every vector gets the same hash. Any two
        /// values Equals accepts then also hash alike.
        /// </summary>
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
