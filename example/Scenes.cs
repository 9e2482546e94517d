// Stands in for the engine's scene files and project settings: builds in code what the editor
// would hold, with blank placeholder sprites and silent placeholder clips.
using System.Collections.Generic;
using GARDAVEL.Helper;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The one mixer made in Register; the menu, the SoundManager and the state printout all use
    /// this same instance.
    /// </summary>
    public static AudioMixer Mixer { get; private set; }

    /// <summary>
    /// Templates made once per Register call and handed to the scene builders: the bullets and the
    /// one-shot audio for the pooler, the bullet also for every gun, and the explosion for each
    /// enemy.
    /// </summary>
    static GameObject s_Bullet, s_EnemyBullet, s_AudioOneShot, s_Explosion;

    /// <summary>
    /// Sets the project's layers and collision matrix, makes the assets and registers every scene.
    /// </summary>
    public static void Register()
    {
        // Layers must be named before Ignore, Box and Player look them up by name, so this comes
        // first.
        LayerMask.SetNames("Default", "Level", Layers.Bullet, Layers.BulletIgnore, Layers.PlayerNormal, Layers.PlayerDash, Layers.PlayerBullet);
        // Each Ignore call turns off collisions between its first layer and each of the rest.
        // Player bullets pass through both player layers, each other and both bullet layers.
        Ignore(Layers.PlayerBullet, Layers.PlayerNormal, Layers.PlayerDash, Layers.PlayerBullet, Layers.Bullet, Layers.BulletIgnore);
        // Bullet-layer objects pass through a dashing player, Default objects and both bullet
        // layers, but not PlayerNormal.
        Ignore(Layers.Bullet, Layers.PlayerDash, "Default", Layers.Bullet, Layers.BulletIgnore);
        // The BulletIgnore layer, used by the player's Pickup box, is kept from both player layers
        // and Default, but not from Level.
        Ignore(Layers.BulletIgnore, Layers.PlayerNormal, Layers.PlayerDash, "Default");

        // Two groups, Music and SFX, with exposed values of the same names, which the state
        // printout reads back.
        Mixer = new AudioMixer(new[] { AudioGroups.Music, AudioGroups.SFX }, "Music", "SFX");
        // Player bullets fly at 20 and enemy bullets at 8.
        s_Bullet = Bullet("Bullet", 20);
        s_EnemyBullet = Bullet("EnemyBullet", 8);
        s_AudioOneShot = new GameObject("AudioOneShot");
        // The one-shot's AudioSource sits on the same object as its AudioOneShot script.
        s_AudioOneShot.AddComponent<AudioOneShot>().Set("m_Source", s_AudioOneShot.AddComponent<AudioSource>());
        // A sprite-only object; each enemy gets it as its explosion particle.
        s_Explosion = Object("Explosion", null, 0, 0, "Explosion");

        // Each name is paired with a function that builds that scene's root objects. Level1 is the
        // Level0 layout with the alternate fire type, a random gun count and a second turret at x
        // 34.
        SceneManager.Register("MainMenu", MainMenu);
        SceneManager.Register("Managers", Managers);
        SceneManager.Register("Level0", () => Level(0, FIRETYPE.STANDARD, false));
        SceneManager.Register("Level1", () =>
        {
            GameObject[] level = Level(1, FIRETYPE.ALT, true);
            Turret(level[0], 34, FIRETYPE.RADIATION, false);
            return level;
        });
        SceneManager.Register("GameUI", GameUI);
        // The Camera scene holds one object with a Camera at the origin.
        SceneManager.Register("Camera", () => new[] { Object("Camera", null, 0, 0).AddComponent<Camera>().gameObject });
        SceneManager.Register("Player", Player);
    }

    static void Ignore(string layer, params string[] others)
    {
        foreach (string other in others)
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(layer), LayerMask.NameToLayer(other));
    }

    /// <summary>
    /// Positions are local, so x and y are offsets from the parent, or world coordinates when
    /// parent is null. A sprite is added only when a sprite name is given.
    /// </summary>
    static GameObject Object(string name, GameObject parent, float x, float y, string sprite = null)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent?.transform);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        if (sprite != null)
            gameObject.AddComponent<SpriteRenderer>().sprite = Sprite(sprite);
        return gameObject;
    }

    /// <summary>
    /// Solid boxes show a sprite named after the object. Trigger boxes, such as the door zone, the
    /// chaser's detection area and the player's pickup box, get none.
    /// </summary>
    static GameObject Box(string name, GameObject parent, float x, float y, float width, float height, string layer, bool trigger = false)
    {
        GameObject gameObject = Object(name, parent, x, y, trigger ? null : name);
        gameObject.layer = LayerMask.NameToLayer(layer);
        BoxCollider2D collider = gameObject.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = trigger;
        return gameObject;
    }

    static Sprite Sprite(string name) => new Sprite { name = name };

    /// <summary>
    /// Every clip lasts 0.2 s, so a source playing one reports isPlaying for 10 frames of 0.02 s.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name, length = 0.2f };

    static GameObject Bullet(string name, float speed)
    {
        // A 0.2 by 0.2 box on Default, tagged Bullet and given a Rigidbody2D.
        GameObject bullet = Box(name, null, 0, 0, 0.2f, 0.2f, "Default");
        bullet.tag = "Bullet";
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<Bullet>().Set("m_BulletSprite", Sprite(name)).Set("m_SpentSprite", Sprite("SpentBullet"))
            .Set("m_Speed", speed).Set("m_AnimShrinkSpeed", 5).Set("m_AnimMoveSpeed", 10).Set("m_LifeTime", 10);
        return bullet;
    }

    static GameObject[] MainMenu()
    {
        // The menu root holds three panels. HowToPlay and Settings start inactive, so only Buttons
        // show, and the BGM slider sits one unit below SFX inside Settings.
        GameObject root = Object("MainMenu", null, 0, 0);
        GameObject settings = Object("Settings", root, 0, 0);
        MainMenu menu = root.AddComponent<MainMenu>();
        menu.m_Buttons = Object("Buttons", root, 0, 0);
        menu.m_HowToPlay = Object("HowToPlay", root, 0, 0);
        menu.m_Settings = settings;
        menu.m_Mixer = Mixer;
        menu.m_SFX = Object("SFX", settings, 0, 0).AddComponent<Slider>();
        menu.m_BGM = Object("BGM", settings, 0, -1).AddComponent<Slider>();
        menu.m_HowToPlay.SetActive(false);
        settings.SetActive(false);
        return new[] { root };
    }

    static GameObject[] Managers()
    {
        GameObject levelManager = Object("LevelManager", null, 0, 0);
        GameObject loadScreen = Object("LoadScreen", levelManager, 0, 0);
        loadScreen.SetActive(false);
        // The load screen starts hidden, and a level count of 2 matches the two level scenes,
        // Level0 and Level1, registered above.
        levelManager.AddComponent<LevelManager>().Set("m_LoadScreen", loadScreen.AddComponent<Image>()).Set("m_LevelIndex", 0).Set("m_LevelCount", 2);

        GameObject soundManager = Object("SoundManager", null, 0, 0);
        soundManager.AddComponent<SoundManager>().Set("m_Mixer", Mixer);

        GameObject pooler = Object("ObjectPooler", null, 0, 0);
        // Thirty of each bullet and 16 one-shot sources are made when the pooler wakes.
        // GetPooledObject returns null once a pool's stack is empty, so a 31st bullet in flight
        // gets nothing.
        pooler.AddComponent<ObjectPooler>().Set("m_Pools", new List<ObjectPooler.Pool>
        {
            new ObjectPooler.Pool { m_Key = OPObjects.Bullet, m_Prefab = s_Bullet, m_Count = 30 },
            new ObjectPooler.Pool { m_Key = OPObjects.EnemyBullet, m_Prefab = s_EnemyBullet, m_Count = 30 },
            new ObjectPooler.Pool { m_Key = OPObjects.AudioOneShot, m_Prefab = s_AudioOneShot, m_Count = 16 },
        });
        return new[] { levelManager, soundManager, pooler };
    }

    /// <summary>
    /// Floor from x -10 to 40 with its top at y 0, a wall to hang on at x -6, a door at 10, a turret
    /// at 15, a chaser at 22, a trap at 30 and the exit at 38.
    /// </summary>
    static GameObject[] Level(int index, FIRETYPE fireType, bool randomGunCount)
    {
        GameObject root = Object("Level" + index, null, 0, 0);
        BoxCollider2D exit = root.AddComponent<BoxCollider2D>();
        exit.isTrigger = true;
        // The exit is a trigger on the level root itself: offset (38, 1.5) and size 1 by 3 cover x
        // 37.5 to 38.5 and y 0 to 3, standing on the floor.
        exit.offset = new Vector2(38, 1.5f);
        exit.size = new Vector2(1, 3);
        // The start point is 1.5 above the floor top.
        root.AddComponent<Level>().m_StartPoint = Object("StartPoint", root, 0, 1.5f).transform;
        // Centre 15 and width 50 give x -10 to 40; centre -0.5 and height 1 put the top at y 0.
        Box("Floor", root, 15, -0.5f, 50, 1, "Level");
        // Spans y 0 to 6 and x -6.5 to -5.5.
        Box("Wall", root, -6, 3, 1, 6, "Level");
        Object("Dustbin", root, 0, 0).AddComponent<Dustbin>();

        // The door is a 4 by 4 trigger zone spanning x 8 to 12 and y 0 to 4. The solid Panel child
        // on the Level layer is what blocks, and the light starts with the closed sprite.
        GameObject door = Box("Door", root, 10, 2, 4, 4, "Default", true);
        GameObject panel = Box("Panel", door, 0, 0, 0.5f, 4, "Level");
        door.AddComponent<Door>().Set("m_OpenPos", new Vector3(0, 3.5f, 0)).Set("m_OpenTime", 0.5f).Set("m_Door", panel.transform)
            .Set("m_DoorLight", Object("Light", door, 0, 2.5f, "DoorClosed").GetComponent<SpriteRenderer>())
            .Set("m_OpenSprite", Sprite("DoorOpen")).Set("m_ClosedSprite", Sprite("DoorClosed"));

        Turret(root, 15, fireType, randomGunCount);

        // Centre y 1 and height 2 rest the chaser on the floor top.
        GameObject chaser = Enemy(Box("ChaseMan", root, 22, 1, 1, 2, "Default"));
        chaser.AddComponent<Rigidbody2D>();
        ChaseMan chaseMan = chaser.AddComponent<ChaseMan>().Set("m_Speed", 3).Set("m_MaxHealth", 2).Set("m_ExplosionParticle", s_Explosion);
        // The 12 by 4 detection trigger is centred on the chaser, so it covers x 16 to 28,
        // reaching 6 units to each side.
        Box("Detection", chaser, 0, 0, 12, 4, "Default", true).AddComponent<ChaseManCollider>().Set("m_ChaseMan", chaseMan);

        // Centre 0.25 and height 0.5 put the trap on the floor, from y 0 to 0.5.
        Box("Trap", root, 30, 0.25f, 1, 0.5f, "Default").AddComponent<Trap>();
        return new[] { root };
    }

    /// <summary>
    /// A turret of three barrels at x, high above the floor; Level1 has a second one at 34.
    /// </summary>
    static void Turret(GameObject root, float x, FIRETYPE fireType, bool randomGunCount)
    {
        // The 1 by 1 turret body sits at y 7. Its RotatePoint is at the body's bottom edge, the
        // barrel hangs from it, and FirePoint is 0.5 along the barrel's x.
        GameObject turret = Enemy(Box("Turret", root, x, 7, 1, 1, "Default"));
        GameObject rotatePoint = Object("RotatePoint", turret, 0, -0.5f);
        GameObject barrel = Object("Barrel", rotatePoint, 0, 0, "Barrel");
        Object("FirePoint", barrel, 0.5f, 0);
        turret.AddComponent<Turret>().Set("m_GunBarrels", new List<GameObject> { barrel }).Set("m_RandomGunCount", randomGunCount)
            .Set("m_MaxNumberOfGuns", 3).Set("m_MaxGunSpread", 30).Set("m_RotatePoint", rotatePoint.transform).Set("m_RotationSpeed", 20)
            .Set("m_ShotsPerPoint", 1).Set("m_FireTime", 1).Set("m_FireType", fireType).Set("m_MaxHealth", 3)
            .Set("m_FireSound", Clip("TurretShot")).Set("m_ExplosionParticle", s_Explosion);
    }

    static GameObject Enemy(GameObject enemy)
    {
        enemy.AddComponent<Animator>().AddEvent("Die", "Die");
        return enemy;
    }

    static GameObject[] GameUI()
    {
        // The four slots sit 100 apart, at x 0, 100, 200 and 300, each with a Gun image.
        var root = new GameObject("GameUI", typeof(RectTransform));
        var slots = new GameObject[4];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = new GameObject("Slot" + (i + 1), typeof(RectTransform));
            slots[i].transform.SetParent(root.transform);
            slots[i].transform.localPosition = new Vector3(i * 100, 0, 0);
            Object("Gun", slots[i], 0, 0).AddComponent<Image>();
        }
        var ammoBar = new GameObject("AmmoBar", typeof(RectTransform));
        ammoBar.transform.SetParent(root.transform);
        ammoBar.AddComponent<Image>();
        ((RectTransform)ammoBar.transform).offsetMin = new Vector2(300, 0);
        root.AddComponent<GameUI>().Set("m_Weapons", slots).Set("m_AmmoBar", ammoBar.transform);
        return new[] { root };
    }

    static GameObject[] Player()
    {
        GameObject player = Object("Player", null, 0, 0, "Player");
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer(Layers.PlayerNormal);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<CapsuleCollider2D>().size = new Vector2(1, 2);
        player.AddComponent<Animator>();

        GameObject holder = Object("GunHolder", player, 0, 0);
        GameObject pistol = Object("Pistol", holder, 0, 0, "Pistol");
        GameObject auto = Object("Auto", holder, 0, 0, "Auto");
        GameObject shotgun = Object("Shotgun", holder, 0, 0, "Shotgun");
        var firePoints = new Transform[3];
        for (int i = 0; i < firePoints.Length; i++)
        {
            firePoints[i] = Object("FirePoint" + i, shotgun, 1, 0).transform;
            // (i - 1) * 10 turns the three shotgun fire points to -10, 0 and 10 degrees.
            firePoints[i].rotation = Quaternion.Euler(0, 0, (i - 1) * 10);
        }
        // The weapon order here is pistol, auto, shotgun, with 12, 30 and 8 rounds.
        var weapons = new GunBase[]
        {
            Gun<GunPistol>(pistol, GunType.PISTOL, 12).Set("m_FirePoint", Object("FirePoint", pistol, 1, 0).transform),
            Gun<GunAuto>(auto, GunType.MG, 30).Set("m_FireRate", 10).Set("m_FirePoint", Object("FirePoint", auto, 1, 0).transform),
            Gun<GunShotty>(shotgun, GunType.SHOTGUN, 8).Set("m_FirePoints", firePoints),
        };

        // A 1.2 by 2 trigger on BulletIgnore, a little wider than the 1 by 2 capsule.
        Box("Pickup", player, 0, 0, 1.2f, 2, Layers.BulletIgnore, true);

        player.AddComponent<Player>().Set("m_PlayerHealth", 3).Set("m_MovemementSpeed", 2).Set("m_AirMovemementSpeed", 0.5f)
            .Set("m_MaxXVelocity", 6).Set("m_StoppingForce", 1).Set("m_MaxYVelocity", 15).Set("m_JumpImpulse", 7).Set("m_JumpForce", 5)
            .Set("m_JumpTime", 0.2f).Set("m_GroundedOffset", 0.1f).Set("m_CayoteTime", 0.1f).Set("m_FallingMultiplier", 2)
            .Set("m_DashImpulse", 15).Set("m_AmountOfDashes", 1).Set("m_DashTime", 0.15f).Set("m_DashCoolDownTime", 0.5f)
            .Set("m_DashSFX", Clip("Dash")).Set("m_WallJumpForce", 6).Set("m_ManualWallFallSpeed", 4).Set("m_AutoWallFallSpeed", 2)
            .Set("m_HangTime", 0.5f).Set("m_AutoWallFallTime", 1).Set("m_FallingCurve", AnimationCurve.Linear(0, 0, 1, 1))
            .Set("m_InputReleaseTime", 0.2f).Set("m_Weapons", weapons);
        return new[] { player };
    }

    /// <summary>
    /// Every gun shoots the shared player bullet for 1 damage, starts unlocked and uses a shot clip
    /// named after its object, such as PistolShot. The gun sprite is read from the object's
    /// SpriteRenderer, so the object must have been made with a sprite name.
    /// </summary>
    static T Gun<T>(GameObject gun, GunType type, int ammo) where T : GunBase, new() =>
        gun.AddComponent<T>().Set("m_BulletPrefab", s_Bullet).Set("m_AmmoMax", ammo).Set("m_Click", Clip("Click"))
            .Set("m_Gunshot", Clip(gun.name + "Shot")).Set("m_IsUnlocked", true).Set("m_BulletDamage", 1).Set("m_Type", type)
            .Set("m_GunSprite", gun.GetComponent<SpriteRenderer>().sprite);
}
