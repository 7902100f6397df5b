/*
 * Exercises the player's movement, shooting, light and health rules and each dial shape through
 * scripted input, starting every test from a new game. Ability<T> fetches the shape component of
 * type T on the player, and Count tallies root objects by exact name. Positions, scales, light
 * values and the UI's shown text are compared against fixed numbers, so a retuned speed, size,
 * cooldown or light value shows up as a failed range or equality.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    public PlayerTests()
    {
        NewGame();
    }

    static T Ability<T>() where T : VirtualAbilities { return Player.GetComponent<T>(); }

    static int Count(string name) { return EngineHost.RootObjects().Count(o => o.name == name); }

    [Fact]
    public void WalksBothWaysFlippedAndJumpsOnlyFromTheGround()
    {
        Run("axis Horizontal 1", "wait 0.5");
        // Half a second of walking right from x 0 ends between 2.3 and 2.6, with the sprite
        // unflipped.
        Assert.InRange(Player.transform.position.x, 2.3f, 2.6f);
        Assert.DoesNotContain("flipped", Show("Player"));
        Run("axis Horizontal -1", "wait 0.2", "axis Horizontal 0");
        Assert.Contains("sprite Player flipped", Show("Player"));
        Run("tap Jump", "wait 0.3");
        Assert.True(Player.transform.position.y > 2f);
        // A second press in the air would restart the rise and carry it past 8.
        Run("wait 0.2", "tap Jump", "wait 0.6");
        Assert.InRange(Player.transform.position.y, 5f, 6f);
        Run("wait 2");
        // After landing, y is back at 0.5, the standing height.
        Assert.Equal(0.5f, Player.transform.position.y, 2);
    }

    [Fact]
    public void CooldownLengthensInLowLightAndTheBarRefillsOverIt()
    {
        // Holding Fire1 fires at once and again when the cooldown ends, and each shot empties the
        // loading bar.
        Run("mouse 1500 540", "press Fire1", "wait 0.1");
        Assert.Equal(1, Count("Projectile(Clone)"));
        Assert.Contains("Loading bar (0, 0, 0) | image none fill 0.0", Show("UI"));
        // One light of six: 0.8 s times 1.75.
        Run("wait 1.25");
        Assert.Equal(1, Count("Projectile(Clone)"));
        // So far 0.1 + 1.25 = 1.35 s of the 1.4 s cooldown has passed, so the bar is nearly full
        // and no second shot has fired; 0.1 s more fires it.
        Assert.Contains("fill 0.9", Show("UI"));
        Run("wait 0.1", "release Fire1");
        Assert.Equal(2, Count("Projectile(Clone)"));
    }

    [Fact]
    public void BaseShapeShootsTowardTheMouseAndSwitchesTheLight()
    {
        // The shot aimed at x 8 at mid-height travels level, so after 0.5 s it is near x 2.6 and
        // still at y 0.5.
        Run("mouse " + ScreenX(8) + " 540", "tap Fire1", "wait 0.5");
        GameObject shot = Find("Projectile(Clone)");
        Assert.InRange(shot.transform.position.x, 2.4f, 2.8f);
        Assert.Equal(0.5f, shot.transform.position.y, 2);

        // Fire2 raises the player light to 8, and a second Fire2 drops it back to 2; range stays
        // 5.
        Run("tap Fire2");
        Assert.Contains("PlayerLight (0, 0.5, 0) | light on 8 range 5", Show("Player"));
        Assert.Contains("GroundLight (0, 0.5, 0) | light on 8 range 150", Show("Player"));
        Run("wait 0.4", "tap Fire2");
        Assert.Contains("PlayerLight (0, 0.5, 0) | light on 2 range 5", Show("Player"));
    }

    [Fact]
    public void ProjectilesFlashOutOnGroundAndHurtOnlyWhenHostile()
    {
        // A shot aimed straight down hits the ground and flashes with a range-3 light, and it is
        // gone within 5 s.
        Run("mouse 960 0", "tap Fire1", "wait 0.3");
        Assert.Contains("| light on 8 range 3", Show("Projectile(Clone)"));
        Run("wait 5");
        Assert.Equal(0, Count("Projectile(Clone)"));

        PlayerScript player = Player;
        Assert.Equal(1, player.healthCount);
        // A hostile shot 3 units away at speed 5 arrives in 3 / 5 = 0.6 s, the length of the wait.
        ProjectileScript hostile = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/Projectile"), new Vector3(3, 0.5f, 0), Quaternion.identity)).GetComponent<ProjectileScript>();
        hostile.enemyProjectile = true;
        hostile.transform.LookAt(new Vector3(0, 0.5f, 0));
        hostile.speed = 5;
        Run("wait 0.6");
        Assert.True(player.healthCount < 1);
    }

    [Fact]
    public void AShieldTurnsAShotBackAndMakesItHarmless()
    {
        // The small shape's shield is raised before the hostile shot spawns, so the shot is turned
        // back.
        Run("tap Alpha4", "wait 0.1", "tap Fire1");
        ProjectileScript hostile = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/Projectile"), new Vector3(3, 0.3f, 0), Quaternion.identity)).GetComponent<ProjectileScript>();
        hostile.enemyProjectile = true;
        hostile.transform.LookAt(new Vector3(0, 0.3f, 0));
        hostile.speed = 5;
        Run("wait 1");
        Assert.False(hostile.enemyProjectile);
        Assert.True(hostile.transform.position.x > 3);
        Assert.Equal(1, Player.healthCount);
    }

    [Fact]
    public void DialPicksTheTopmostUnlockedShapeAndKeysPickDirectly()
    {
        Dial dial = Find("Player").transform.Find("Dial").GetComponent<Dial>();
        dial.EnableButton(1);
        // The mouse straight right of the dial turns shape 1, on the right, to the top.
        Run("press Q", "mouse " + ScreenX(3) + " 540", "wait 0.1");
        string shown = Show("Dial");
        // Replace rewrites a negative zero x so the shown position matches either way.
        Assert.Contains("Dial button(Clone) (0, 3.5, -5) | sprite Dial hover", shown.Replace("(-0,", "(0,"));
        Assert.Contains("material Sprites/GrayScale", shown);
        Run("release Q", "wait 0.1");
        Assert.NotNull(Ability<SpeedCharacter>());
        // Releasing Q picks the hovered shape and removes the dial.
        Assert.Null(Find("Dial"));

        // Locked shape 2, below, on top: the dial closes and nothing changes.
        Run("press Q", "mouse " + ScreenX(0) + " 0", "wait 0.1", "release Q", "wait 0.1");
        Assert.NotNull(Ability<SpeedCharacter>());

        // A number key picks shape 3 directly, although only shape 1 was unlocked here.
        Run("tap Alpha3", "wait 0.1");
        Assert.NotNull(Ability<BigCharacter>());
    }

    [Fact]
    public void SpeedShapeBlinksAtMost3Point5WithBoltsAndFailsWhereCrowded()
    {
        Run("tap Alpha2", "wait 0.1");
        Assert.Equal(7f, Player.moveSpeed);
        // The ground and the checkpoint at x 4 crowd the spot: the blink fails, with no cooldown.
        Vector3 crowded = Camera.main.WorldToScreenPoint(new Vector3(3.4f, 0, 0));
        Run("mouse " + crowded.x + " " + crowded.y, "tap Fire1");
        Assert.Equal(0f, Player.transform.position.x, 2);
        Assert.Empty(Player.GetComponentsInChildren<LightningBolt>());
        // Aiming at x -20 blinks only 3.5 units, the cap, to x -3.5.
        Run("mouse " + ScreenX(-20) + " 540", "tap Fire1");
        Assert.Equal(-3.5f, Player.transform.position.x, 2);
        Run("wait 0.1");
        LightningBolt[] bolts = Player.GetComponentsInChildren<LightningBolt>();
        // Three bolts appear, each sprite between alpha 0.5 and 0.8, and all are gone 0.5 s later.
        Assert.Equal(3, bolts.Length);
        Assert.All(bolts.SelectMany(b => b.GetComponentsInChildren<SpriteRenderer>()), s => Assert.InRange(s.color.a, 0.5f, 0.8f));
        Run("wait 0.5");
        Assert.Empty(Player.GetComponentsInChildren<LightningBolt>());
    }

    [Fact]
    public void BigShapeIsLargerSlowerTougherAndStompsRocksWithinFourUnits()
    {
        Place("Player", 14.5f, 2);
        Run("tap Alpha3", "wait 0.5");
        Assert.Equal(new Vector3(1.5f, 1.5f, 1), Player.transform.localScale);
        Assert.Equal(4f, Player.moveSpeed);
        // With maxHealth 2, one spike touch at x 12 costs a point without killing.
        Assert.Equal(2, Player.maxHealth);
        Place("Player", 12, 1);
        Run("wait 0.1");
        // One touch of the spikes costs one of the two.
        Assert.Equal(1, Player.healthCount);
        Place("Player", 14.5f, 2);
        // From (14.5, 2) the rock is within four units, so the stomp destroys it.
        Run("tap Fire1", "wait 0.5");
        Assert.Null(Find("Rock"));
        Assert.Equal("player_stomp", EngineHost.AnimatorState(Player.GetComponent<Animator>()));
    }

    [Fact]
    public void SmallShapeIsHalfSizeAndRaisesAShieldForThreeSeconds()
    {
        Run("tap Alpha4", "wait 0.5");
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), Player.transform.localScale);
        // The shield still stands at 2.5 s and is gone by 3.1 s, bracketing its three seconds.
        Run("tap Fire1", "wait 2.5");
        Assert.NotNull(Find("Shield(Clone)"));
        Run("wait 0.6");
        Assert.Null(Find("Shield(Clone)"));

        // Back to the base shape, the body grows up by half the change and stands on the ground.
        Run("tap Alpha1");
        Assert.InRange(Player.transform.position.y, 0.49f, 0.51f);
    }

    [Fact]
    public void LightOrbGlowsNearerFillsTheLightAndNoLightTurnsTheLightsOut()
    {
        // The orb's light range is read from far away, so the later check shows it growing as the
        // player comes nearer.
        float far = Find("Light orb").GetComponentInChildren<Light>().range;
        Run("axis Horizontal 1", "wait 1.2");
        Assert.True(Find("Light orb").GetComponentInChildren<Light>().range > far);
        Run("wait 0.3", "axis Horizontal 0", "wait 0.6");
        Assert.Null(Find("Light orb"));
        // Picking up the orb fills the light to 6, shown by the Health_6 meter image.
        Assert.Equal(6, Player.lightCount);
        Assert.Contains("Light meter (0, 0, 0) | image Health_6", Show("UI"));

        // With no light the meter empties and the ground light goes off, while the player light
        // stays on.
        Player.AddRemoveLight(-6);
        Assert.Contains("Light meter (0, 0, 0) | image Health_0", Show("UI"));
        string player = Show("Player");
        Assert.Contains("PlayerLight (7.5, 0.5, 0) | light on", player);
        Assert.Contains("GroundLight (7.5, 0.5, 0) | light off", player);
    }

    [Fact]
    public void SpikesKillAndThePlayerComesBackAtTheCheckpointHealedWithALightLess()
    {
        // This first walk lights the checkpoint at x 4 and passes the orb.
        Run("axis Horizontal 1", "wait 0.8", "axis Horizontal 0", "wait 0.1");
        // The player is cached so it can still be read after death, when Find returns null.
        PlayerScript player = Player;
        Run("axis Horizontal 1", "wait 1.5", "axis Horizontal 0", "wait 0.1");
        Assert.Null(Find("Player"));
        Assert.NotNull(Find("Death effect(Clone)"));
        Run("wait 2");
        // The respawn at checkpoint x 4 comes two seconds after death, healed to 1.
        Assert.InRange(player.transform.position.x, 4f, 4.2f);
        Assert.Equal(1, player.healthCount);
        // The orb on the way filled the light to six.
        Assert.Equal(5, player.lightCount);
        Assert.Null(Find("Death effect(Clone)"));
    }

    [Fact]
    public void AFallingRockWaterAndTheKillZoneKill()
    {
        // The rock over x -3 lands about six seconds after the level loads.
        PlayerScript player = Player;
        Place("Player", -3, 0.5f);
        Run("wait 4");
        // Alive at 4 s and dead by 6 s, bracketing the rock's landing.
        Assert.NotNull(Find("Player"));
        Run("wait 2");
        Assert.Null(Find("Player"));
        Run("wait 2.2");

        // Dropped into the water at (39, 1.5), the player dies and respawns at x 0, since no
        // checkpoint was touched in this test.
        Place("Player", 39, 1.5f);
        Run("wait 0.7");
        Assert.Null(Find("Player"));
        Run("wait 2");
        Assert.NotNull(Find("Player"));
        Assert.Equal(0f, player.transform.position.x, 1);

        // The kill zone's position is read from the DeathManager's own transform.
        Vector3 killZone = DeathManager.deathManager.transform.position;
        Place("Player", killZone.x, killZone.y);
        Run("wait 0.1");
        Assert.Null(Find("Player"));
    }

    [Fact]
    public void NoDeathWithinFourUnitsOfTheActiveCheckpoint()
    {
        // After the walk lights the checkpoint at x 4, the player is within four units of it, so
        // HarmPlayer neither kills nor starts a respawn.
        Run("axis Horizontal 1", "wait 0.8", "axis Horizontal 0", "wait 0.1");
        Player.HarmPlayer(1);
        Run("wait 0.1");
        Assert.NotNull(Find("Player"));
        Assert.False(DeathManager.deathManager.respawning);
    }
}
