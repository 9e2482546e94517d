using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job the game does, played through the example's scenes and commands.
/// </summary>
public class JobTests
{
    [Fact]
    public void MenuPanelsOpenAndCloseAndQuitEnds()
    {
        Play.Menu();
        MainMenu menu = GameObject.Find("MainMenu").GetComponent<MainMenu>();
        Play.Do("HowToPlay");
        Assert.True(menu.m_HowToPlay.activeSelf);
        Assert.False(menu.m_Buttons.activeSelf);
        Play.Do("ReturnToMenu", "Settings");
        Assert.True(menu.m_Settings.activeSelf);
        Assert.False(menu.m_HowToPlay.activeSelf);
        Play.Do("ReturnToMenu");
        Assert.True(menu.m_Buttons.activeSelf);
        Assert.False(menu.m_Settings.activeSelf);
        Play.Do("Quit");
        Assert.True(Game.Quit);
    }

    [Fact]
    public void VolumeSlidersStartAtTheMixerAndSetIt()
    {
        Play.Menu();
        // The mixer is set before Settings opens, so the slider must read the mixer when the panel
        // opens. BGM is left at its default of 0.
        Scenes.Mixer.SetFloat("SFX", -20);
        Play.Do("wait 1", "Settings");
        MainMenu menu = GameObject.Find("MainMenu").GetComponent<MainMenu>();
        Assert.Equal(-20, menu.m_SFX.value);
        Assert.Equal(0, menu.m_BGM.value);
        Play.Do("bgm -5");
        Scenes.Mixer.GetFloat("Music", out float music);
        Assert.Equal(-5, music);
    }

    [Fact]
    public void NewGameLoadsTheFirstLevelBehindTheLoadScreen()
    {
        Play.Menu();
        Play.Do("Play", "wait 1");
        Assert.Equal(new[] { "Managers" }, Play.Scenes);
        Image loadScreen = GameObject.Find("LoadScreen").GetComponent<Image>();
        Assert.Equal(Color.black, loadScreen.color);
        // Loading is spread over frames, so the test waits until the player exists.
        while (Play.Player == null)
            Play.Do("wait 1");
        Assert.Equal(new Vector3(0, 1.5f, 0), Play.Player.transform.position);
        Assert.Equal(new[] { "Managers", "Level0", "GameUI", "Camera", "Player" }, Play.Scenes);
        Play.Do("wait 10");
        Assert.False(loadScreen.gameObject.activeSelf);
        Assert.True(Play.Gun("Pistol").activeSelf);
        Assert.False(Play.Gun("Auto").activeSelf);
        Assert.Equal(1.5f, GameObject.Find("Slot1").transform.localScale.x);
    }

    [Fact]
    public void ExitSwapsInTheNextLevelAndTheLastReturnsToTheMenu()
    {
        GameObject first = Play.Level();
        Play.Do("Fire 1", "Fire 0", "wait 2");
        // This is the one pistol bullet still out. The asserts after the exit expect the pool to
        // take it back when the level is swapped.
        GameObject bullet = Play.Active("Bullet(Clone)").Single();
        Play.Teleport(38, 1);
        Play.Do("wait 60");
        // On this swap the new level comes after the shared scenes, unlike the first load at 677,
        // where Level0 comes right after Managers.
        Assert.Equal(new[] { "Managers", "GameUI", "Camera", "Level1", "Player" }, Play.Scenes);
        Assert.False(bullet.activeSelf);
        Assert.Equal("ObjectPooler", bullet.transform.parent.gameObject.name);
        // A destroyed object compares equal to null only through the engine's == overload.
        // Assert.Null would still see the live reference.
        Assert.True(first == null);
        Assert.Equal(0, Play.Player.transform.position.x);
        Play.Teleport(38, 1);
        Play.Do("wait 60");
        Assert.Equal(new[] { "MainMenu" }, Play.Scenes);
    }

    [Fact]
    public void DeathReloadsTheSameLevel()
    {
        GameObject first = Play.Level();
        // A second hit in the same frame, after health is gone, does not reload it again.
        first.GetComponent<IDamageable>().ApplyDamage(3);
        first.GetComponent<IDamageable>().ApplyDamage(1);
        Play.Do("wait 60");
        Assert.True(first == null);
        Assert.Equal(new[] { "Managers", "GameUI", "Camera", "Level0", "Player" }, Play.Scenes);
        Assert.NotNull(Play.Player);
    }

    [Fact]
    public void RunIsCappedBrakesOnTheGroundAndFlips()
    {
        GameObject player = Play.Level();
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Play.Do("Move 1 0", "wait 10");
        Assert.Equal(6, body.velocity.x);
        Assert.Equal("Move", player.GetComponent<Animator>().lastTrigger);
        Play.Do("Move 0 0", "wait 2");
        Assert.Equal(4, body.velocity.x, 3);
        Play.Do("wait 5");
        Assert.Equal(0, body.velocity.x);
        Assert.Equal("Idle", player.GetComponent<Animator>().lastTrigger);
        Play.Do("Move -1 0", "wait 1");
        Assert.True(player.GetComponent<SpriteRenderer>().flipX);
        Assert.True(body.velocity.x < 0);
    }

    [Fact]
    public void JumpIsHigherWhileHeldAndLands()
    {
        GameObject player = Play.Level();
        Play.Do("Jump 1", "wait 1", "Jump 0", "wait 30");
        float tapped = player.transform.position.y;
        Play.Do("wait 60", "Jump 1", "wait 30");
        Assert.True(player.transform.position.y > tapped + 0.1f);
        Assert.Equal(2, player.GetComponent<Rigidbody2D>().gravityScale);
        Play.Do("Jump 0", "wait 60");
        Assert.Equal(1, player.transform.position.y, 2);
        Assert.Equal("Idle", player.GetComponent<Animator>().lastTrigger);
    }

    [Fact]
    public void CoyoteJumpJustAfterLeavingAnEdge()
    {
        GameObject player = Play.Level();
        Play.Teleport(-6, 7.5f);
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Play.Do("wait 30", "Move 1 0");
        for (int i = 0; i < 30 && body.velocity.y >= 0; i++)
            Play.Do("wait 1");
        Assert.True(body.velocity.y < 0);
        Play.Do("Jump 1", "wait 1");
        Assert.True(body.velocity.y > 0);
    }

    [Fact]
    public void DashHidesThePlayerOnTheDashLayerAndPutsTheGunsAway()
    {
        GameObject player = Play.Level();
        Play.Do("Move 1 0", "wait 1", "Move 0 0", "Dash 1", "wait 2");
        Assert.Equal(Color.clear, player.GetComponent<SpriteRenderer>().color);
        Assert.Equal(LayerMask.NameToLayer("PlayerDash"), player.layer);
        Assert.Equal(15, player.GetComponent<Rigidbody2D>().velocity.x);
        Assert.False(Play.Gun("Pistol").activeSelf);
        Assert.Contains(Play.Active("AudioOneShot(Clone)"), a => a.GetComponent<AudioSource>().clip.name == "Dash");
        Play.Do("Dash 0", "wait 10");
        Assert.Equal(Color.white, player.GetComponent<SpriteRenderer>().color);
        Assert.Equal(LayerMask.NameToLayer("PlayerNormal"), player.layer);
        Assert.True(Play.Gun("Pistol").activeSelf);
        Play.Do("wait 30", "Dash 1", "wait 2");
        Assert.Equal(Color.clear, player.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void WallGrabHangsSlidesJumpsAwayAndLetsGo()
    {
        GameObject player = Play.Level();
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Play.Teleport(-4.9f, 4);
        Play.Do("Move -1 0", "wait 3");
        Assert.Equal("Wall", player.GetComponent<Animator>().lastTrigger);
        float grabbed = player.transform.position.y;
        Play.Do("wait 15");
        Assert.Equal(grabbed, player.transform.position.y, 2);
        Play.Do("Move 0 -1", "wait 10");
        Assert.True(player.transform.position.y < grabbed - 0.5f);
        Play.Do("Jump 1", "wait 1");
        Assert.True(body.velocity.x > 0 && body.velocity.y > 0);

        Play.Teleport(-4.9f, 4);
        Play.Do("Jump 0", "Move -1 0", "wait 3", "Move 1 0", "wait 25");
        Assert.Equal("Jump", player.GetComponent<Animator>().lastTrigger);
        Assert.True(player.transform.position.x > -4.8f);

        // The open door's panel ends high above the floor: sliding past its end is a fall.
        Play.Teleport(8, 1);
        Play.Do("Move 0 0", "wait 40");
        Play.Teleport(9.2f, 4.8f);
        Play.Do("Move 1 0", "wait 3");
        Assert.Equal("Wall", player.GetComponent<Animator>().lastTrigger);
        Play.Do("Move 0 -1", "wait 20");
        Assert.Equal("Jump", player.GetComponent<Animator>().lastTrigger);
    }

    [Fact]
    public void UnlockedGunsShowInTheHudAndEquipSwitchesToThem()
    {
        Play.Level();
        Assert.Equal("Pistol", GameObject.Find("Slot1").transform.Find("Gun").GetComponent<Image>().sprite.name);
        Assert.Equal("Auto", GameObject.Find("Slot2").transform.Find("Gun").GetComponent<Image>().sprite.name);
        Assert.Equal("Shotgun", GameObject.Find("Slot3").transform.Find("Gun").GetComponent<Image>().sprite.name);
        Play.Do("Fire 1", "Fire 0", "EquipGun2");
        Assert.True(Play.Gun("Auto").activeSelf);
        Assert.False(Play.Gun("Pistol").activeSelf);
        Assert.Equal(1.5f, GameObject.Find("Slot2").transform.localScale.x);
        Assert.Equal(1, GameObject.Find("Slot1").transform.localScale.x);
        // The bar shows the equipped gun's own rounds. The auto is full at 300 although the pistol
        // has just fired.
        Assert.Equal(300, ((RectTransform)GameObject.Find("AmmoBar").transform).offsetMin.x);
    }

    [Fact]
    public void EachGunFiresItsWayAndSpendsAmmo()
    {
        Play.Level();
        RectTransform ammoBar = (RectTransform)GameObject.Find("AmmoBar").transform;
        Play.Do("Fire 1", "wait 10");
        Assert.Single(Play.Active("Bullet(Clone)"));
        // One pistol shot takes 25 of 300, so the pistol holds 12 rounds: 300 * 11 / 12 = 275.
        Assert.Equal(275, ammoBar.offsetMin.x);
        Play.Do("Fire 0", "EquipGun2", "Fire 1", "wait 49", "Fire 0");
        // A shot each 0.1 s falls every 5 or 6 frames, as the float clock rounds where it stands.
        int autoShots = Play.Active("Bullet(Clone)").Length - 1;
        Assert.InRange(autoShots, 9, 10);
        // The auto holds 30, so 9 shots leave 300 * 21 / 30 = 210.
        Assert.Equal(300 * (30 - autoShots) / 30f, ammoBar.offsetMin.x, 3);
        Play.Do("EquipGun3", "Fire 1", "Fire 0");
        // The count is the earlier pistol bullet, plus the auto's shots, plus three from one
        // shotgun pull. Three of eight shells leave 300 * 5 / 8 = 187.5.
        Assert.Equal(autoShots + 4, Play.Active("Bullet(Clone)").Length);
        Assert.Equal(300 * 5 / 8f, ammoBar.offsetMin.x, 3);

        // Behind the wall, once the casings have gone back to the pool, the auto is held till
        // empty: the click keeps to the fire rate.
        Play.Teleport(-8, 1);
        Play.Do("wait 500", "EquipGun2", "Fire 1", "wait 150");
        Assert.Equal(0, ammoBar.offsetMin.x);
        Assert.InRange(Play.Active("AudioOneShot(Clone)").Count(a => a.GetComponent<AudioSource>().clip.name == "Click"), 1, 3);
    }

    [Fact]
    public void AimTurnsTheGunHolderAndFlipsTheGun()
    {
        GameObject player = Play.Level();
        Play.Do("AimController -1 0");
        Assert.Equal(180, player.transform.GetChild(0).rotation.eulerAngles.z, 3);
        Assert.True(Play.Gun("Pistol").GetComponent<SpriteRenderer>().flipY);
        // A stick input this small leaves the aim where it was.
        Play.Do("AimController 0.1 0.1");
        Assert.Equal(180, player.transform.GetChild(0).rotation.eulerAngles.z, 3);
        // The test expects (960, 540) to be the player's place on screen. 500 pixels above it
        // gives 90, and 100 to its right gives 0.
        Play.Do("AimMouse 960 1040");
        Assert.Equal(90, player.transform.GetChild(0).rotation.eulerAngles.z, 3);
        Play.Do("AimMouse 1060 540");
        Assert.Equal(0, player.transform.GetChild(0).rotation.eulerAngles.z, 3);
        Assert.False(Play.Gun("Pistol").GetComponent<SpriteRenderer>().flipY);
    }

    [Fact]
    public void SpentBulletIsPickedUpForOneRoundAndGoesBackToThePool()
    {
        GameObject player = Play.Level();
        RectTransform ammoBar = (RectTransform)GameObject.Find("AmmoBar").transform;
        Play.Do("Fire 1", "Fire 0", "wait 60");
        GameObject bullet = Play.Active("Bullet(Clone)").Single();
        Assert.Equal("SpentBullet", bullet.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(LayerMask.NameToLayer("BulletIgnore"), bullet.layer);
        // The spent bullet is expected to lie on the floor at y 0.1.
        Assert.Equal(0.1f, bullet.transform.position.y, 2);
        Play.Do("Move 1 0", "wait 120");
        Assert.False(bullet.activeSelf);
        Assert.Equal("ObjectPooler", bullet.transform.parent.gameObject.name);
        // Picking the spent bullet up gives back the round, and the bar returns to 300.
        Assert.Equal(300, ammoBar.offsetMin.x);

        // Fired again, past the lifetime of its first shot, then once its own has run out.
        Play.Teleport(-8, 1);
        Play.Do("Move 0 0", "Fire 1", "Fire 0", "wait 370");
        Assert.True(bullet.activeSelf);
        Play.Do("wait 150");
        Assert.False(bullet.activeSelf);
        Assert.Equal("ObjectPooler", bullet.transform.parent.gameObject.name);
    }

    [Fact]
    public void PoolHandsOutTakesBackAndRunsOut()
    {
        Play.Level();
        GameObject bullet = ObjectPooler.Instance.GetPooledObject("Bullet");
        Assert.False(bullet.activeSelf);
        Assert.True(bullet.GetComponent<PooledObject>().Active);
        ObjectPooler.Instance.RecycleObject(bullet);
        Assert.Same(bullet, ObjectPooler.Instance.GetPooledObject("Bullet"));
        // The first take plus 29 more empties the pool, so the test expects it to hold 30 bullets
        // and the 31st take to give null.
        for (int i = 1; i < 30; i++)
            Assert.NotNull(ObjectPooler.Instance.GetPooledObject("Bullet"));
        Assert.Null(ObjectPooler.Instance.GetPooledObject("Bullet"));
    }

    [Fact]
    public void HitEnemyFlashesYellowAndDiesBelowZeroWithAnExplosion()
    {
        Play.Level();
        GameObject turret = GameObject.Find("Turret");
        Play.Teleport(15, 1);
        Play.Do("AimController 0 1", "Fire 1", "Fire 0");
        bool flashed = false;
        for (int i = 0; i < 20; i++)
        {
            Play.Do("wait 1");
            // Yellow keeps red and green full, so a blue below 1 marks the flash.
            flashed |= turret.GetComponent<SpriteRenderer>().color.b < 1;
        }
        Assert.True(flashed);
        Assert.Equal(2, Play.Field<float>(turret.GetComponent<Turret>(), "m_CurrentHealth"));
        // Three more hits are needed, not two, because the turret dies only below zero: 2 - 3 =
        // -1.
        Play.Do("Fire 1", "Fire 0", "wait 2", "Fire 1", "Fire 0", "wait 2", "Fire 1", "Fire 0", "wait 20");
        Assert.True(turret == null);
        Assert.Single(Play.Active("Explosion(Clone)"));
    }

    [Fact]
    public void TurretFansItsBarrelsSweepsAndItsBulletsHurtThePlayer()
    {
        GameObject player = Play.Level();
        Transform rotatePoint = GameObject.Find("RotatePoint").transform;
        // The barrels fan 30 degrees either side of 270, relative to the rotate point. Rounding
        // drops the float error of the quaternion sums.
        Assert.Equal(new[] { 270f, 240f, 300f }, Enumerable.Range(0, 3).Select(i => (float)System.Math.Round((Quaternion.Inverse(rotatePoint.rotation) * rotatePoint.GetChild(i).rotation).eulerAngles.z)));
        float angle = rotatePoint.rotation.eulerAngles.z;
        Play.Do("wait 10");
        Assert.NotEqual(angle, rotatePoint.rotation.eulerAngles.z);
        GameObject[] volley = Play.Active("EnemyBullet(Clone)");
        Assert.Equal(3, volley.Length);
        // Moving the player onto the first enemy bullet must use that bullet up and take one from
        // health: 3 to 2.
        Play.Teleport(volley[0].transform.position.x, volley[0].transform.position.y);
        Play.Do("wait 1");
        Assert.False(volley[0].activeSelf);
        Assert.Equal(2, Play.Field<float>(player.GetComponent<Player>(), "m_PlayerHealth"));
    }

    [Fact]
    public void SecondLevelsRadiationTurretFiresOneBarrelInTurn()
    {
        Play.Level();
        Play.Teleport(38, 1);
        Play.Do("wait 60");
        GameObject[] turrets = Play.Active("Turret");
        Assert.Equal(2, turrets.Length);
        Transform[] firePoints = Play.Field<List<Transform>>(turrets[1].GetComponent<Turret>(), "m_FirePoints").ToArray();
        int first = Play.NextVolley(firePoints).Single();
        // The barrels fire in turn, wrapping after the third. For example, if the first barrel to
        // fire is 2, barrel 0 fires next and then barrel 1.
        Assert.Equal(new[] { (first + 1) % 3 }, Play.NextVolley(firePoints));
        Assert.Equal(new[] { (first + 2) % 3 }, Play.NextVolley(firePoints));
    }

    [Fact]
    public void ChaserChargesTheSeenPlayerHurtsOnContactAndStopsAtTheLastSeenPoint()
    {
        GameObject player = Play.Level();
        GameObject chaser = GameObject.Find("ChaseMan");
        Play.Teleport(17, 1);
        Play.Do("wait 1");
        Assert.Equal("StartChase", chaser.GetComponent<Animator>().lastTrigger);
        // The player is to the chaser's left, so the charge is along -x at speed 3.
        Assert.Equal(new Vector2(-3, 0), chaser.GetComponent<Rigidbody2D>().velocity);
        for (int i = 0; i < 100 && Play.Field<float>(player.GetComponent<Player>(), "m_PlayerHealth") == 3; i++)
            Play.Do("wait 1");
        Assert.Equal(2, Play.Field<float>(player.GetComponent<Player>(), "m_PlayerHealth"));
        // The hit lands with the chaser about one unit to the player's right.
        Assert.Equal(1, chaser.transform.position.x - player.transform.position.x, 1);
        float lastSeen = player.transform.position.x;
        Play.Teleport(3, 1);
        Play.Do("wait 60");
        Assert.Equal("EndChase", chaser.GetComponent<Animator>().lastTrigger);
        Assert.Equal(Vector2.zero, chaser.GetComponent<Rigidbody2D>().velocity);
        // With the player out of sight, the chaser stops within a unit of where it last saw the
        // player, not where the player now is.
        Assert.True(System.Math.Abs(chaser.transform.position.x - lastSeen) < 1);
    }

    [Fact]
    public void TrapKillsThePlayerAndRemovesBullets()
    {
        GameObject player = Play.Level();
        Play.Teleport(28.6f, 1);
        Play.Do("AimController 1 -0.3", "Fire 1", "Fire 0", "wait 10");
        // The shot is aimed down into the trap, and the trap must remove the bullet within ten
        // waits.
        Assert.Empty(Play.Active("Bullet(Clone)"));
        Play.Teleport(30, 1.5f);
        Play.Do("wait 60");
        Assert.True(player == null);
        Assert.NotNull(Play.Player);
    }

    [Fact]
    public void DoorSlidesOpenForThePlayerAndShutBehind()
    {
        Play.Level();
        Transform panel = GameObject.Find("Panel").transform;
        SpriteRenderer light = GameObject.Find("Light").GetComponent<SpriteRenderer>();
        Play.Teleport(8, 1);
        Play.Do("wait 40");
        // The open panel sits 3.5 above its closed place.
        Assert.Equal(new Vector3(0, 3.5f, 0), panel.localPosition);
        Assert.Equal("DoorOpen", light.sprite.name);
        Play.Teleport(3, 1);
        Play.Do("wait 40");
        Assert.Equal(Vector3.zero, panel.localPosition);
        Assert.Equal("DoorClosed", light.sprite.name);
    }

    [Fact]
    public void CameraFollowsThePlayerAndFindsTheNewOneAfterAReload()
    {
        GameObject player = Play.Level();
        Transform camera = GameObject.Find("Camera").transform;
        Play.Do("Move 1 0", "wait 10");
        Assert.True(Vector2.Distance(player.transform.position, camera.position) < 0.2f);
        // The camera follows in x and y only and keeps its z at -10.
        Assert.Equal(-10, camera.position.z);
        player.GetComponent<IDamageable>().ApplyDamage(3);
        Play.Do("wait 60");
        // After the reload the camera must find the new player instead of holding the destroyed
        // one.
        Assert.True(Vector2.Distance(Play.Player.transform.position, camera.position) < 0.2f);
    }

    [Fact]
    public void OneShotPlaysAtItsPlaceThroughItsGroupAndGoesBackToThePool()
    {
        Play.Level();
        Play.Do("Fire 1");
        GameObject oneShot = Play.Active("AudioOneShot(Clone)").Single(a => a.GetComponent<AudioSource>().clip.name == "PistolShot");
        AudioSource source = oneShot.GetComponent<AudioSource>();
        Assert.True(Vector2.Distance(new Vector2(1, 1), oneShot.transform.position) < 0.01f);
        // The one-shot plays through the SFX group, so the settings slider for SFX governs it.
        Assert.Equal("SFX", source.outputAudioMixerGroup.name);
        Assert.True(source.isPlaying);
        Play.Do("wait 12");
        Assert.False(oneShot.activeSelf);
        Assert.Equal("ObjectPooler", oneShot.transform.parent.gameObject.name);
    }
}
