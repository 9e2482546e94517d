using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches the jobs rest on, grouped by the part that holds them.
/// </summary>
public class GunRuleTests
{
    [Fact]
    public void EmptyGunClicksAndSpendsNothing()
    {
        Play.Level();
        for (int i = 0; i < 12; i++)
            Play.Do("Fire 1", "Fire 0");
        Play.Do("wait 20");
        int fired = Play.Active("Bullet(Clone)").Length;
        Play.Do("Fire 1", "Fire 0");
        Assert.Equal(fired, Play.Active("Bullet(Clone)").Length);
        Assert.Contains(Play.Active("AudioOneShot(Clone)"), a => a.GetComponent<AudioSource>().clip.name == "Click");
        Assert.Equal(0, ((RectTransform)GameObject.Find("AmmoBar").transform).offsetMin.x);
    }

    [Fact]
    public void EmptyPoolMakesTheGunWarnInsteadOfSpendingAmmo()
    {
        Play.Level();
        // Takes pooled bullets until the pool returns null, so the next shot finds none to spawn.
        while (ObjectPooler.Instance.GetPooledObject("Bullet") != null)
        {
        }
        var output = new StringWriter();
        TextWriter console = System.Console.Out;
        // Output is captured for this one press only, so the warning can only come from it.
        System.Console.SetOut(output);
        Play.Do("Fire 1", "Fire 0");
        System.Console.SetOut(console);
        Assert.Contains("Warning: No bullet spawned", output.ToString());
        // The bar offset is unchanged, so the missing bullet cost no ammo.
        Assert.Equal(300, ((RectTransform)GameObject.Find("AmmoBar").transform).offsetMin.x);
    }

    [Fact]
    public void SpentBulletRefundsOnlyTheGunOfItsType()
    {
        GameObject player = Play.Level();
        // One pistol round is fired, then the auto gun is equipped while that bullet expires; only
        // the pistol takes it back.
        Play.Do("Fire 1", "Fire 0", "EquipGun2", "wait 60", "Move 1 0", "wait 120");
        Assert.Empty(Play.Active("Bullet(Clone)"));
        Assert.Equal(12, Play.Field<int>(Play.Gun("Pistol").GetComponent<GunPistol>(), "m_Ammo"));
        Assert.Equal(30, Play.Field<int>(Play.Gun("Auto").GetComponent<GunAuto>(), "m_Ammo"));
    }
}

public class PlayerRuleTests
{
    [Fact]
    public void LockedGunIsRefused()
    {
        Play.Level();
        Play.Gun("Shotgun").GetComponent<GunShotty>().Set("m_IsUnlocked", false);
        Play.Do("EquipGun3");
        Assert.False(Play.Gun("Shotgun").activeSelf);
        Assert.True(Play.Gun("Pistol").activeSelf);
        Assert.Equal(1.5f, GameObject.Find("Slot1").transform.localScale.x);
    }

    [Fact]
    public void DashIsRefusedDuringCooldownAndABlockedPressIsDropped()
    {
        GameObject player = Play.Level();
        Play.Do("Dash 1", "wait 12", "Dash 0", "Dash 1", "wait 2");
        Assert.Equal(Color.white, player.GetComponent<SpriteRenderer>().color);
        // Still white well after the cooldown: the press refused mid-cooldown was not kept for
        // later.
        Play.Do("wait 40");
        Assert.Equal(Color.white, player.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void DashingPlayerNeitherFiresNorIsHitByEnemyBullets()
    {
        GameObject player = Play.Level();
        Play.Do("Dash 1", "wait 2", "Fire 1", "Fire 0");
        Assert.Empty(Play.Active("Bullet(Clone)"));
        GameObject enemyBullet = ObjectPooler.Instance.GetPooledObject("EnemyBullet");
        enemyBullet.transform.position = player.transform.position;
        enemyBullet.layer = LayerMask.NameToLayer("Bullet");
        enemyBullet.SetActive(true);
        // Layer and type are set before the frame runs, so the bullet is handled as an enemy's.
        enemyBullet.GetComponent<IBulletSetable>().SetBulletType(GunType.ENEMY);
        Play.Do("wait 1");
        // Still active, so the dashing player did not take the hit.
        Assert.True(enemyBullet.activeSelf);
        Assert.Equal(3, Play.Field<float>(player.GetComponent<Player>(), "m_PlayerHealth"));
    }

    [Fact]
    public void WallGrabRefillsTheDash()
    {
        GameObject player = Play.Level();
        Play.Teleport(-3, 5);
        Play.Do("wait 1", "Dash 1", "wait 12", "Dash 0", "wait 30");
        Assert.Equal("Wall", player.GetComponent<Animator>().lastTrigger);
        Play.Do("Jump 1", "wait 2", "Dash 1", "wait 2");
        // Clear colour means a dash began; the first dash was spent, so only the wall grab could
        // have refilled it.
        Assert.Equal(Color.clear, player.GetComponent<SpriteRenderer>().color);
    }
}

public class EnemyRuleTests
{
    [Fact]
    public void HealthOfExactlyZeroDies()
    {
        Play.Level();
        GameObject chaser = GameObject.Find("ChaseMan");
        chaser.GetComponent<IDamageable>().ApplyDamage(1);
        Play.Do("wait 5");
        // Unity's overloaded equality makes a destroyed object compare equal to null.
        Assert.True(chaser != null);
        // The second point brings health to exactly zero, which must be enough to die.
        chaser.GetComponent<IDamageable>().ApplyDamage(1);
        Play.Do("wait 5");
        Assert.True(chaser == null);
    }

    [Fact]
    public void TurretAltFiresAlternatingPairs()
    {
        Transform[] firePoints = Play.Field<List<Transform>>(StartTurret(FIRETYPE.ALT), "m_FirePoints").ToArray();
        Assert.Equal(new[] { 1, 2 }, Play.NextVolley(firePoints));
        Assert.Equal(new[] { 0 }, Play.NextVolley(firePoints));
    }

    /// <summary>
    /// Level0's turret with another fire type, set once the level is built and before it starts.
    /// </summary>
    static Turret StartTurret(FIRETYPE fireType)
    {
        Play.Menu();
        Play.Do("Play", "wait 2");
        Turret turret = GameObject.Find("Turret").GetComponent<Turret>().Set("m_FireType", fireType);
        Play.Do("wait 1");
        return turret;
    }
}

public class TriggerRuleTests
{
    [Fact]
    public void DoorAndExitAnswerOnlyThePlayer()
    {
        Play.Level();
        Play.Teleport(5, 1);
        Play.Do("Fire 1", "Fire 0", "wait 30");
        Assert.Equal(Vector3.zero, GameObject.Find("Panel").transform.localPosition);
        Play.Teleport(35.5f, 1);
        Play.Do("Fire 1", "Fire 0", "wait 30");
        // Level0 is still loaded, so the bullet did not trigger the exit.
        Assert.Contains("Level0", Play.Scenes);
    }
}
