/*
 * Drives enemy behaviour through scripted input and timed waits, then checks animator states,
 * positions, spawned objects and unlocked dial shapes. xUnit builds a fresh instance for every
 * test, so the constructor's NewGame gives each test the same starting level. Each test moves the
 * player with Place and advances simulated time with Run's wait commands, so every assertion
 * depends on the total time elapsed before it. State reads the current animator state of a named
 * object, All collects root objects by exact name, and ShootAt turns a world point into a mouse
 * position before tapping Fire1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    public EnemyTests()
    {
        NewGame();
    }

    static string State(string name) { return EngineHost.AnimatorState(Find(name).GetComponent<Animator>()); }

    /// <summary>
    /// Names are compared exactly, so clones must be matched with their "(Clone)" suffix; an empty
    /// array means none exist.
    /// </summary>
    static GameObject[] All(string name) { return EngineHost.RootObjects().Where(o => o.name == name).ToArray(); }

    /// <summary>Aims at a world point and fires once.</summary>
    static void ShootAt(float x, float y)
    {
        // The world point is taken at z 0, and the screen point depends on where the main camera
        // is at the moment of the call.
        Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        // Both commands go through one Run so the mouse is in place before Fire1 is tapped.
        Run("mouse " + screen.x + " " + screen.y, "tap Fire1");
    }

    [Fact]
    public void ShagraAlertsFartherWithLightAttacksCloseAndDrownsLeavingShapeOne()
    {
        // At x 44 Shagra stays idle until Fire2 switches the player's light, which alerts it; at x
        // 49 it attacks without that.
        Place("Player", 44, 0.5f);
        Run("wait 0.5");
        Assert.Equal("Shagra_idle", State("Shagra"));
        Run("tap Fire2", "wait 0.1");
        Assert.Equal("Shagra_alert", State("Shagra"));
        // Sending IdleState clears the alert so the next check sees only the reaction to the
        // closer position.
        Run("send Shagra IdleState");
        Place("Player", 49, 0.5f);
        Run("wait 0.1");
        Assert.Equal("Shagra_attackFront", State("Shagra"));

        // The player is moved far away to x 20 before JumpBack, so Shagra runs off and is gone a
        // second later.
        Place("Player", 20, 0.5f);
        Run("send Shagra JumpBack", "wait 1.9");
        Assert.Equal("Shagra_run", State("Shagra"));
        // The orb is found while Shagra still exists, so its final resting point of (34, 1, 0) can
        // be checked 20 s later.
        GameObject orb = Find("Glowing orb(Clone)");
        Run("wait 1");
        Assert.Null(Find("Shagra"));
        Run("wait 20");
        Assert.Equal(new Vector3(34, 1, 0), orb.transform.position);
        // Standing on the orb unlocks dial button 1.
        Place("Player", 34, 0.5f);
        Run("wait 0.2");
        Assert.True(Dial.dialButtons[1].GetComponent<DialButton>().isShapeEnabled());
    }

    [Fact]
    public void ShagraSmashesALevelShotAndRunsFromAHighOne()
    {
        Place("Player", 43, 0.5f);
        Run("wait 0.1");
        // From x 43 a shot aimed level at x 52 is smashed: Shagra plays attackUp and no projectile
        // survives.
        ShootAt(52, 0.5f);
        Run("wait 1.5");
        Assert.Equal("Shagra_attackUp", State("Shagra"));
        Assert.Empty(All("Projectile(Clone)"));

        Run("send Shagra IdleState", "wait 1");
        // A shot aimed high at y 6 passes over, and Shagra runs instead.
        ShootAt(51, 6);
        Run("wait 1.5");
        Assert.Equal("Shagra_run", State("Shagra"));
    }

    [Fact]
    public void LightCatcherAlertsFollowsAShotsLightReturnsDrownsAndLeavesShapeThree()
    {
        Place("Player", 40, 3);
        Run("wait 0.3");
        Assert.Equal("LightCatcher_alert", State("LightCatcher"));
        // This shot crosses the interest line over the dry ground, at x 44.
        ShootAt(46, 5);
        Run("wait 1.2");
        Assert.Equal("LightCatcher_goForward", State("LightCatcher"));
        // The first range brackets the crossing point at x 44, and the second brackets the aimed x
        // of 46, so the catcher goes to the crossing first and then on toward the shot's target.
        Run("wait 8");
        Assert.InRange(Find("LightCatcher").transform.position.x, 43.5f, 44.5f);
        Run("wait 17");
        Assert.InRange(Find("LightCatcher").transform.position.x, 45.7f, 46.3f);

        // This one crosses it over the pool.
        ShootAt(40, 8);
        Run("wait 15");
        Assert.Null(Find("LightCatcher"));
        // The orb's position isn't fixed, so the player is placed wherever it has settled.
        Vector3 orb = Find("Glowing orb(Clone)").transform.position;
        Place("Player", orb.x, orb.y);
        Run("wait 0.1");
        Assert.True(Dial.dialButtons[3].GetComponent<DialButton>().isShapeEnabled());
    }

    [Fact]
    public void TouchingTheLightCatcherKills()
    {
        // Contact alone kills: at x 45.2 the player is gone within 0.1 s, with no attack step.
        Place("Player", 45.2f, 0.5f);
        Run("wait 0.1");
        Assert.Null(Find("Player"));
    }

    [Fact]
    public void BigBossStompsCloseAndShootsFarther()
    {
        // The player is cached so health stays readable after Find no longer returns it.
        PlayerScript player = Player;
        Place("Player", 92.5f, 0.5f);
        Run("wait 1.5");
        // At or below -1, not exactly -1, so a stomp of any strength passes.
        Assert.True(player.healthCount <= -1);
        // The 2.5 s wait lets the respawn finish; at x 87 the boss shoots, and enemyProjectile
        // tells its shots from the player's.
        Run("wait 2.5");
        Place("Player", 87, 0.5f);
        Run("wait 3.5");
        Assert.Contains(All("Projectile(Clone)"), p => p.GetComponent<ProjectileScript>().enemyProjectile);
    }

    [Fact]
    public void BigBossGrowsWithEachAbsorbedShotAndExplodesAtThree()
    {
        Place("Player", 80, 0.5f);
        Run("wait 0.1");
        // With six lights the second and third shots, 0.85 s apart, both fire; at one light the
        // 1.4 s cooldown (0.8 × 1.75) would block the third.
        Player.AddRemoveLight(5);
        ShootAt(95, 1);
        Run("wait 3.1");
        // After one absorbed shot the scale reads 1.05, checked to three decimals.
        Assert.Equal(1.05f, Find("BigBoss").transform.localScale.x, 3);
        ShootAt(95, 1);
        Run("wait 0.85");
        ShootAt(95, 1);
        Run("wait 3.1");
        Assert.Null(Find("BigBoss"));
        Assert.NotNull(Find("Glowing orb(Clone)"));
        Assert.NotNull(Find("Boss destruction(Clone)"));
    }

    [Fact]
    public void PackSpawnsAroundTheGroupHuntsTogetherAndAttacks()
    {
        // Three members spawn, and all share the central point (30, 0.5, 0).
        Run("wait 0.5");
        GameObject[] members = All("Pack member(Clone)");
        Assert.Equal(3, members.Length);
        Assert.All(members, m => Assert.Equal(new Vector3(30, 0.5f, 0), m.GetComponent<PersonInGroupAI>().centralPoint));

        // Spotted from checkpoint (2), then out of every member's sight before the 1 s delay ends:
        // the pack stays idle.
        Place("Player", 24, 0.5f);
        Run("wait 0.5");
        Place("Player", 19, 0.5f);
        Run("wait 1");
        Assert.All(members, m => Assert.Equal(PersonInGroupAI.AI_State.Idle, m.GetComponent<PersonInGroupAI>().actualState));

        // Back at checkpoint (2) after a death, the player stands at z -1, level with the checkpoints.
        Player.HarmPlayer(1);
        Run("wait 2.1");
        Assert.Equal(-1f, Player.transform.position.z);
        // The player stays in sight at checkpoint (2), at x 24, past the 1 s delay, so every
        // member closes in.
        Run("wait 2");
        Assert.All(members, m => Assert.Equal(PersonInGroupAI.AI_State.ClosingToTorget, m.GetComponent<PersonInGroupAI>().actualState));
        Run("wait 3");
        Assert.True(Player.healthCount < 1);
    }

    [Fact]
    public void PackMembersDieToAShotAndInTheWater()
    {
        Place("Player", 34, 0.5f);
        Run("wait 1.5");
        // On the bridge over the pool: the hunting members walk into the water.
        Place("Player", 38, 3);
        Run("wait 5");
        // At least one member has walked into the water.
        Assert.True(All("Pack member(Clone)").Length < 3);
        GameObject member = All("Pack member(Clone)").First();
        // A survivor is approached from 3 units to its left and shot low, at y 0.4.
        Place("Player", member.transform.position.x - 3, 0.5f);
        Run("wait 0.1");
        ShootAt(member.transform.position.x, 0.4f);
        Run("wait 1");
        // Unity's overloaded == is true for a destroyed object even though the reference is still
        // held.
        Assert.True(member == null);
    }

    [Fact]
    public void TurretFiresInRangePatrolTurnsAtMarkersFallerChasesOnScreenTargetDiesAfterTwoShots()
    {
        Assert.Equal(82f, Find("Faller").transform.position.x, 1);
        Place("Player", 58, 0.5f);
        Run("wait 2");
        Assert.Contains(All("Projectile(Clone)"), p => p.GetComponent<ProjectileScript>().enemyProjectile);
        // At (74, 3) the Faller, which started at x 82, has moved left of 80 within 3 s.
        Place("Player", 74, 3);
        Run("wait 3");
        Assert.True(Find("Faller").transform.position.x < 80);
        Transform patrol = Find("Patrol enemy").transform.Find("Body");
        float min = 100, max = 0;
        // Sampling the patrol body every 0.1 s for 6 s records both ends of its route; turning at
        // the markers keeps it between about 69 and 75.
        for (int i = 0; i < 60; i++)
        {
            Run("wait 0.1");
            min = Mathf.Min(min, patrol.position.x);
            max = Mathf.Max(max, patrol.position.x);
        }
        Assert.InRange(min, 68.5f, 69.5f);
        Assert.InRange(max, 74.5f, 75.5f);

        Place("Player", 17, 0.5f);
        Run("wait 0.1");
        ShootAt(20, 2);
        // The 1.6 s wait outlasts the 1.4 s cooldown at one light, so the second ShootAt really
        // fires.
        Run("wait 1.6");
        Assert.NotNull(Find("Target"));
        ShootAt(20, 2);
        Run("wait 1");
        Assert.Null(Find("Target"));
    }
}
