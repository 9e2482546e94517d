using GARDAVEL.Helper;
using UnityEngine;

/// <summary>
/// Each press fires one bullet from every fire point while rounds last, and each pellet costs one
/// round.
/// </summary>
public class GunShotty : GunBase
{
    [SerializeField] Transform[] m_FirePoints;
    public override void HoldFiring()
    {
    }

    public override void StartFiring()
    {
        if (m_Equipped)
        {
            // Needs only one round to start; the last rounds fire from the first fire points, e.g. 2
            // rounds with 5 fire points fire 2 pellets and end at 0.
            if (m_Ammo > 0)
            {
                foreach (Transform firePoint in m_FirePoints)
                {
                    GameObject bullet = m_Ammo > 0 ? SpawnBullet(firePoint) : null;
                    if (bullet != null)
                    {
                        m_Ammo -= 1;
                        GameUI.Instance.AmmoCount(m_Ammo, m_AmmoMax);
                    }
                }
                // Plays one shot sound per volley from the first fire point, which requires at
                // least one fire point.
                SoundManager.Instance.PlayOneShotAtLocation(m_FirePoints[0].position, m_Gunshot, AudioGroups.SFX);
            }
            else
            {
                SoundManager.Instance.PlayOneShotAtLocation(m_FirePoints[0].position, m_Click, AudioGroups.SFX);
            }
        }
    }

    public override void StopFiring()
    {

    }
}
