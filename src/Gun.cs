/*
 * Contracts for guns and bullets: Player matches an inactive bullet's GunType to a gun's GunType,
 * recycles the bullet and reloads that gun by one.
 */
using UnityEngine;
using GARDAVEL.Helper;

public enum GunType {
    PISTOL,
    MG,
    SHOTGUN,
    LAUNCHER,
    ENEMY,
}

public interface IBulletSetable 
{
    void SetDamage(float value);
    bool IsActive();
    void Recycle(Transform target);
    void Recycle();
    GunType GetBulletType();
    void SetBulletType(GunType value);
}

public interface IFireable 
{
    GunType GetGunType();
    void Reload(int amount);
    void StartFiring();
    void StopFiring();
    void HoldFiring();
}
