/*
 * Builds every object the game's scripts expect, in code, through the stub engine: Register makes
 * the audio clips, turns builder functions into prefabs (some reachable through Resources paths,
 * others kept in fields) and records four scene builders under build indices 0 to 3. EngineHost
 * runs a builder only when its scene loads, while wakes are deferred, so every field assigned
 * after AddComponent is in place before the scripts' Awake. Small helpers create positioned
 * objects, sprites from blank textures, colliders and lights; Set writes inspector fields by
 * reflection, private ones included. The shared parts, such as PlayerRig, are placed by the scene
 * builders at the coordinates they pass.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity's editor would play: the build scenes and the prefabs, holding only
/// the objects, components and inspector values that the game's scripts look up or need.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Must match LayerMask.NameToLayer("Ground") in the stub engine; PlayerRig shifts it into the
    /// mask 1 &lt;&lt; 8 = 256.
    /// </summary>
    const int groundLayer = 8;
    const int waterLayer = 4;

    /// <summary>
    /// Prefabs that the scene builders hand to scripts directly; Register must have filled them
    /// before any scene is loaded.
    /// </summary>
    static GameObject dialButton, deathEffect, packMember, brick;
    static AudioClip menuClip, introClip, mainClip, effectClip;

    /// <summary>Registers the prefabs and the four build scenes.</summary>
    public static void Register()
    {
        // Length comes out as samples over frequency: 44100 * 90 / 44100 = 90 s for the themes and
        // 1 s for the effect, which is also how long a PlayClipAtPoint object playing it lives.
        menuClip = AudioClip.Create("Menu theme", 44100 * 90, 1, 44100, false);
        introClip = AudioClip.Create("Intro theme", 44100 * 90, 1, 44100, false);
        mainClip = AudioClip.Create("Main theme", 44100 * 90, 1, 44100, false);
        effectClip = AudioClip.Create("Effect", 44100, 1, 44100, false);

        // MakePrefab builds these with prefab building switched on, so they never enter the scene
        // list, are never found by searches or woken, and serve only as originals for Instantiate,
        // passed directly or fetched with Resources.Load of the path.
        EngineHost.MakePrefab(Projectile, "Prefabs/Projectile");
        EngineHost.MakePrefab(() => Obj("Bolt").Add<LightningBolt>().gameObject, "Prefabs/Bolt");
        EngineHost.MakePrefab(Shield, "Prefabs/Shield");
        EngineHost.MakePrefab(() => Particles("Blink ready"), "Prefabs/BlinkReadyParticleSystem");
        EngineHost.MakePrefab(() => Particles("Smoke"), "Prefabs/SmokeAfterStomp");
        EngineHost.MakePrefab(() => Particles("Boss destruction"), "Prefabs/BigBossDestruction");
        EngineHost.MakePrefab(GlowingOrb, "Prefabs/Glowing orb");
        dialButton = EngineHost.MakePrefab(DialButton);
        deathEffect = EngineHost.MakePrefab(() => Particles("Death effect"));
        packMember = EngineHost.MakePrefab(PackMember);
        brick = EngineHost.MakePrefab(Brick);

        // The builders run later, on load; the key is the build index that LoadScene and
        // Scene.buildIndex use.
        EngineHost.AddScene(0, "Menu", Menu);
        EngineHost.AddScene(1, "Intro", Intro);
        EngineHost.AddScene(2, "Level 1", Level1);
        EngineHost.AddScene(3, "Level 2", Level2);
    }

    // ------------------------------------------------------------ helpers

    static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null, float z = 0)
    {
        GameObject go = new GameObject(name);
        // The parent is set before the position on purpose: setting a parent keeps the world
        // position, so doing it afterwards would turn x and y into world coordinates instead of
        // offsets from the parent.
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(this GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    /// <summary>Sets a field the inspector would set, private [SerializeField] ones too.</summary>
    static T Set<T>(this T component, string field, object value) where T : Component
    {
        // GetField on the runtime type does not see private fields declared on a base class, and
        // an unknown name leaves it null, which throws here. The boxed value must be of the
        // field's exact type, which is why callers write 2f for float fields and 1 for int ones.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }

    static UnityEngine.Sprite Art(string name, int width = 100, int height = 100)
    {
        // The texture name becomes the sprite name that show prints; at 100 pixels a unit the
        // default sprite is 1 x 1 unit and the 1920 x 1080 sky is 19.2 x 10.8.
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        texture.name = name;
        return Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
    }

    static SpriteRenderer Picture(this GameObject go, string name)
    {
        SpriteRenderer renderer = go.Add<SpriteRenderer>();
        renderer.sprite = Art(name);
        return renderer;
    }

    static BoxCollider2D Box(this GameObject go, float width, float height, bool trigger = false)
    {
        BoxCollider2D box = go.Add<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static CircleCollider2D Circle(this GameObject go, float radius, bool trigger = false)
    {
        CircleCollider2D circle = go.Add<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
        return circle;
    }

    static Light Light(string name, Transform parent, float intensity, float range)
    {
        Light light = Obj(name, 0, 0, parent).Add<Light>();
        light.intensity = intensity;
        light.range = range;
        return light;
    }

    static GameObject Ground(string name, float left, float right, float top, float bottom)
    {
        // The box is centred between the edges: Ground(-20, 36, 0, -1) sits at (8, -0.5) with a 56
        // x 1 box, so its top surface is at y = 0.
        GameObject ground = Obj(name, (left + right) / 2, (top + bottom) / 2);
        ground.layer = groundLayer;
        ground.Box(right - left, top - bottom);
        return ground;
    }

    static GameObject Particles(string name)
    {
        GameObject go = Obj(name);
        go.Add<ParticleSystem>();
        return go;
    }

    static AnimationCurve Glow()
    {
        // A straight rise from 0 at time 0 to 1 at time 1 in the stub; Evaluate(0.5) gives 0.5.
        return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    }

    // ------------------------------------------------------------ prefabs

    static GameObject Projectile()
    {
        GameObject go = Obj("Projectile");
        go.tag = "Projectile";
        go.Add<MeshRenderer>();
        // Gravity scale 0 keeps the projectile on its velocity; being a trigger, the circle
        // reports hits without being pushed out of walls.
        go.Add<Rigidbody2D>().gravityScale = 0;
        go.Circle(0.2f, true);
        go.Add<ProjectileScript>().crashSound = effectClip;
        Obj("Sparks", 0, 0, go.transform).Add<ParticleSystem>();
        Light("Point light", go.transform, 2, 3);
        return go;
    }

    static GameObject Shield()
    {
        GameObject go = Obj("Shield");
        go.tag = "Shield";
        go.Circle(1f, true);
        go.Picture("Shield");
        return go;
    }

    static GameObject GlowingOrb()
    {
        GameObject go = Obj("Glowing orb");
        go.Circle(0.5f, true);
        go.Add<AudioSource>();
        GlowingOrb orb = go.Add<GlowingOrb>();
        orb.glowGrowth = Glow();
        orb.pickUpSound = effectClip;
        Light("Glow", go.transform, 3, 3);
        return go;
    }

    static GameObject DialButton()
    {
        GameObject go = Obj("Dial button");
        go.Picture("Dial button");
        go.Add<DialButton>();
        Obj("Icon", 0, 0, go.transform).Add<SpriteRenderer>();
        return go;
    }

    static GameObject PackMember()
    {
        GameObject go = Obj("Pack member");
        go.Picture("Pack member");
        go.Add<Rigidbody2D>();
        go.Box(0.8f, 0.8f);
        go.Add<PersonInGroupAI>();
        return go;
    }

    static GameObject Brick()
    {
        GameObject go = Obj("Brick");
        go.Picture("Brick");
        go.Add<Rigidbody2D>();
        go.Box(1, 1);
        return go;
    }

    // ------------------------------------------------------------ shared parts of the scenes

    static GameObject MainCamera(float x, float y)
    {
        // z = -10 keeps the camera off the sprites' plane; orthographic size 6 is the half height,
        // so at the stub's 1920 x 1080 the view is 12 units high and about 21.3 wide.
        GameObject cam = Obj("Main Camera", x, y, null, -10);
        cam.tag = "MainCamera";
        cam.Add<Camera>().orthographicSize = 6;
        return cam;
    }

    /// <summary>The player, the camera with its DeathManager as child 0, and the UI with RadialBar.</summary>
    static PlayerScript PlayerRig(float x, float y)
    {
        GameObject cam = MainCamera(x + 1, y);
        // Created first under the camera so it is child 0; its local y of -18 keeps this trigger
        // 18 units below the camera, at y = -17.5 for a player placed at y = 0.5.
        GameObject death = Obj("DeathManager", 0, -18, cam.transform);
        death.tag = "Death";
        death.Box(1, 1, true);
        DeathManager deathManager = death.Add<DeathManager>();
        deathManager.deathEffect = deathEffect;
        deathManager.deathSound = deathManager.waterDeathSound = deathManager.dramaticHit = effectClip;

        GameObject player = Obj("Player", x, y);
        player.tag = "Player";
        Dial dial = Obj("Dial", 0, 0, player.transform).Add<Dial>();
        dial.dialButtonPrefab = dialButton;
        dial.emptySprite = Art("Dial empty");
        dial.hoverSprite = Art("Dial hover");
        dial.selectedSprite = Art("Dial selected");
        Light("PlayerLight", player.transform, 2, 5);
        Light("GroundLight", player.transform, 1, 10);
        // Half a unit below the centre is the bottom edge of the player's 1 x 1 box.
        GameObject groundCheck = Obj("Ground check", 0, -0.5f, player.transform);

        player.Picture("Player");
        player.Add<Animator>();
        player.Add<Rigidbody2D>();
        player.Box(1, 1);
        // Fields set after AddComponent are still in place before Awake, because scene loading
        // defers wakes until the builder returns.
        PlayerScript script = player.Add<PlayerScript>();
        script.groundCheck = groundCheck.transform;
        script.groundCheckRadius = 0.1f;
        // Only layer 8 is in this mask, the layer that Ground gives to floors.
        script.groundLayer = 1 << groundLayer;
        player.Add<AbilityLinker>();

        GameObject ui = Obj("UI");
        RadialBar bar = ui.Add<RadialBar>();
        bar.loadingBar = Obj("Loading bar", 0, 0, ui.transform).transform;
        bar.loadingBar.gameObject.Add<Image>();
        bar.lightMeter = Obj("Light meter", 0, 0, ui.transform).transform;
        bar.lightMeter.gameObject.Add<Image>();
        return script;
    }

    static GameObject LightOrb(string name, float x, float y)
    {
        GameObject go = Obj(name, x, y);
        go.Circle(0.5f, true);
        LightOrb orb = go.Add<LightOrb>();
        orb.glowGrowth = Glow();
        orb.pickUpSound = effectClip;
        Light("Glow", go.transform, 2, 3);
        return go;
    }

    static void Checkpoint(string name, float x)
    {
        GameObject go = Obj(name, x, 1, null, -1);
        go.Box(1, 2, true);
        Checkpoint checkpoint = go.Add<Checkpoint>();
        checkpoint.inactiveSprite = Art("Lamp off");
        checkpoint.activeSprite = Art("Lamp on");
        // The renderer starts on the inactive sprite, and the lamp light below starts switched
        // off.
        go.Add<SpriteRenderer>().sprite = checkpoint.inactiveSprite;
        Obj("Lamp light", 0, 0, go.transform).Add<Light>().gameObject.SetActive(false);
    }

    static GameObject Rock(string name, float x, float y)
    {
        GameObject rock = Obj(name, x, y);
        rock.tag = "Rock";
        rock.Picture("Rock");
        rock.Add<Rigidbody2D>();
        rock.Box(1, 1);
        rock.Add<RockScript>().Set("demageSpeed", 2f).Set("doDemage", 1);
        return rock;
    }

    static GameObject Enemy(string name, float x, float y, string sprite)
    {
        GameObject go = Obj(name, x, y);
        go.Picture(sprite);
        go.Add<Animator>();
        go.Add<Rigidbody2D>();
        go.Box(1, 1);
        return go;
    }

    // ------------------------------------------------------------ the build scenes

    static void MenuButton(Transform canvas, string name, string command, int textId)
    {
        GameObject go = Obj(name, 0, 0, canvas);
        go.Add<Button>();
        go.Add<GetLevelManager>().sceneToLoad = command;
        // The text child is named after the number passed in, so New game's child is "0: Text" and
        // Quit's is "3: Text".
        Obj(textId + ": Text", 0, 0, go.transform).Add<Text>();
    }

    static GameObject MenuToggle(Transform canvas, string name, int textId)
    {
        GameObject go = Obj(name, 0, 0, canvas);
        go.Add<Toggle>();
        Obj(textId + ": Text", 0, 0, go.transform).Add<Text>();
        return go;
    }

    static void Menu()
    {
        GameObject managers = Obj("Managers");
        managers.Add<LevelManager>();
        managers.Add<TextManager>();
        managers.Add<OptionsManager>();

        GameObject music = Obj("Music");
        music.Add<AudioSource>();
        MusicPlayer player = music.Add<MusicPlayer>();
        player.menuClip = menuClip;
        player.introClip = introClip;
        player.mainClip = mainClip;

        MainCamera(0, 0).Add<FadeScreen>();
        Obj("CursorManager").Add<CursorManager>();
        Obj("Clickspawn").Add<Clickspawn>().Brick = brick;

        Transform canvas = Obj("Canvas").transform;
        MenuButton(canvas, "New game", "–New", 0);
        MenuButton(canvas, "Continue", "–Continue", 1);
        MenuButton(canvas, "Intro", "Intro", 2);
        MenuButton(canvas, "Quit", "–Quit", 3);
        // A host click on a toggle flips isOn, which calls onValueChanged.
        MenuToggle(canvas, "Fullscreen", 4).Add<GetOptionsManager>().switchFullscreen = true;
        MenuToggle(canvas, "Mute", 5).Add<GetOptionsManager>().switchMute = true;
        MenuToggle(canvas, "Czech", 6).Add<GetTextManager>();
    }

    static void Intro()
    {
        // A player centre at y = 0.5 puts the bottom of its 1 x 1 box on the ground's top at y =
        // 0.
        PlayerRig(0, 0.5f);
        Ground("Ground", -30, 30, 0, -1);

        Transform canvas = Obj("Canvas").transform;
        Text text = Obj("0: Text", 0, 0, canvas).Add<Text>();
        Obj("LevelSpecifics").Add<LevelSpecifics>().levelText = text;

        GameObject reflection = Obj("Reflection", 3, 1);
        reflection.Picture("Reflection");
        // Ground builds the block as a root centred at (3, 3); moving it under Reflection at (3,
        // 1) keeps that world place, so its local position becomes (0, 2).
        Ground("Phase1 Block", 2.5f, 3.5f, 6, 0).transform.parent = reflection.transform;
        LightOrb("Light orb (left)", -12, 1);
        LightOrb("Light orb (right)", 12, 1);
        // The cloud is also ground: a 6 x 0.5 box centred at (0, 2.75) on layer 8.
        Ground("Cloud", -3, 3, 3, 2.5f).Picture("Cloud");
    }

    static void Level1()
    {
        PlayerRig(0, 0.5f);
        Ground("Ground", -20, 36, 0, -1);
        // The pool is the gap between x = 36 and 42, its floor two units below the ground; the
        // bridge spans 35 to 43 with its top at y = 2.5.
        Ground("Pool floor", 36, 42, -2, -3);
        Ground("Bridge", 35, 43, 2.5f, 2);
        Ground("Ground (2)", 42, 130, 0, -1);

        GameObject background = Obj("Background", 0, 0, null, 10);
        background.Add<SpriteRenderer>().sprite = Art("Sky", 1920, 1080);
        background.Add<ScaleToScreen>();
        GameObject sparkles = Particles("Sparkles");
        sparkles.transform.position = new Vector3(6, 3, 0);
        Obj("Sparkle", 0, 0, sparkles.transform).Add<ParticleSystem>();
        sparkles.Add<ScaleParticles>().scalePercentage = 150;
        Obj("Text smoke", 2, 3).Add<TextSmoke>();
        Obj("Dust", 1, 0.2f).Add<DestroyOverTime>().lifetime = 3;

        Rock("Falling rock", -3, 20).GetComponent<Rigidbody2D>().gravityScale = 0.1f;
        Checkpoint("Checkpoint", 4);
        LightOrb("Light orb", 8, 1);
        GameObject spikes = Obj("Spikes", 12, 0.25f);
        spikes.Picture("Spikes");
        spikes.Box(2, 0.5f, true);
        spikes.Add<HarmPlayer>();
        Rock("Rock", 16, 0.5f);
        GameObject target = Obj("Target", 20, 2);
        target.Picture("Target");
        target.Box(1, 1, true);
        target.Add<EnemyHealth>().Set("health", 2);
        Checkpoint("Checkpoint (2)", 24);

        GroupEnemyAI pack = Obj("Pack", 30, 0.5f).Add<GroupEnemyAI>();
        pack.startNumberOfEnemies = 3;
        pack.enemyPrefab = packMember;
        pack.maxDistance = 2;
        pack.canSeePlayerDistance = 7;
        pack.canNotSeePlayerDistance = 9;
        pack.attackingDistance = 1.5f;
        pack.Set("spotAttackDelay", 1f);

        // The 6 x 0.6 trigger covers x = 36 to 42 and y = -0.8 to -0.2, inside the pool above its
        // floor; it is tagged Death like the DeathManager.
        GameObject water = Obj("Water", 39, -0.5f);
        water.tag = "Death";
        water.layer = waterLayer;
        water.Box(6, 0.6f, true);
        water.Add<Water>();

        GameObject catcher = Enemy("LightCatcher", 46, 0.5f, "LightCatcher");
        catcher.Add<HarmPlayer>();
        LightCatcher lightCatcher = catcher.Add<LightCatcher>();
        lightCatcher.interestTime = 20;
        lightCatcher.alertSound = lightCatcher.attackSound = lightCatcher.drowningSound = effectClip;
        // A line 4 units up, over the dry ground in front of the LightCatcher and part of the pool.
        GameObject interest = Obj("ProjectileIntrest", -4, 0, catcher.transform);
        interest.Add<EdgeCollider2D>().isTrigger = true;
        ProjectileIntrest intrest = interest.Add<ProjectileIntrest>();
        intrest.from = new Vector2(-3, 4);
        intrest.to = new Vector2(3, 4);
        // Local (-12, 0.5) under the LightCatcher at (46, 0.5) is world (34, 1).
        Obj("Glowing orb position", -12, 0.5f, catcher.transform);

        GameObject shagra = Enemy("Shagra", 52, 0.5f, "Shagra");
        shagra.Add<HarmPlayer>();
        Shagra script = shagra.Add<Shagra>();
        script.alertSound = script.attackSound = script.drowningSound = effectClip;
        GameObject attackUp = Obj("AttackUp", 0, 0, shagra.transform);
        attackUp.Circle(2, true);
        attackUp.Add<AttackUp>();
        // Local x = -5 puts this edge object at world x = 47, five units before Shagra.
        GameObject run = Obj("ProjectileRun", -5, 0, shagra.transform);
        run.Add<EdgeCollider2D>().isTrigger = true;
        ProjectileRun projectileRun = run.Add<ProjectileRun>();
        projectileRun.from = new Vector2(0, 1.5f);
        projectileRun.to = new Vector2(0, 3.5f);
        GameObject smash = Obj("ProjectileSmash", 0, 0, shagra.transform);
        smash.Circle(1, true);
        smash.Add<ProjectileSmash>();
        // Shagra at (52, 0.5) with this offset gives the same world point (34, 1) as the
        // LightCatcher's orb position.
        Obj("Glowing orb position", -18, 0.5f, shagra.transform);

        // Set returns the component, so the calls chain; the picture goes on the same object.
        Obj("Shooter", 64, 1).Add<ShooterEnemy>().Set("attackingRange", 8f).Set("atackingDelay", 1.5f).Set("projectileSpeed", 4f)
            .gameObject.Picture("Turret");

        GameObject patrol = Obj("Patrol enemy", 72, 0.5f);
        // Body is made as a root at the patrol's own position and then moved under it, so its
        // local position becomes (0, 0); the two patrol points stay roots at x = 69 and 75.
        GameObject body = Enemy("Body", 72, 0.5f, "Patrol");
        body.transform.parent = patrol.transform;
        PatrolEnemy patrolEnemy = body.Add<PatrolEnemy>();
        patrolEnemy.moveSpeed = 2;
        patrolEnemy.left = Obj("Patrol left", 69, 0.5f).transform;
        patrolEnemy.right = Obj("Patrol right", 75, 0.5f).transform;

        Enemy("Faller", 82, 0.5f, "Faller").Add<FollowAndFallEnemy>().moveSpeed = 1.5f;

        GameObject boss = Obj("BigBoss", 95, 1);
        boss.Picture("BigBoss");
        boss.Add<Animator>();
        boss.Box(2, 2);
        boss.Add<BigBoss>().Set("distanceShoting", 9f).Set("distanceStomping", 3f).Set("shotingSpeed", 1.5f)
            .Set("stompingSpeed", 1f).Set("buletsToExplode", 3).Set("projectileSpeed", 4f);
        Obj("Glowing orb position", -5, -0.5f, boss.transform);

        GameObject next = Obj("NextLevel", 110, 1);
        // A 1 x 4 trigger at x = 110, before the end of Ground (2) at 130.
        next.Box(1, 4, true);
        next.Add<NextLevel>();
    }

    static void Level2()
    {
        PlayerRig(0, 0.5f);
        Ground("Ground", -20, 100, 0, -1);
        Checkpoint("Checkpoint", 20);
        // Camera.main finds the camera that PlayerRig just made: it is enabled and tagged
        // MainCamera, and searches see scene objects before they are woken.
        GameObject cam = Camera.main.gameObject;
        cam.Add<CameraController>();
        // Disabled before the wake, so it gets Awake but no OnEnable until it is enabled.
        cam.Add<FluentCameraController>().enabled = false;
    }
}
