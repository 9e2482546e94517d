/*
 * A semi-automatic gun that fires one bullet per StartFiring call while equipped and has nothing
 * to do on hold or release.
 */
using GARDAVEL.Helper;
using UnityEngine;

public class GunPistol : GunBase
{
    [SerializeField] Transform m_FirePoint;
    public override void HoldFiring()
    {
        
    }

    public override void StartFiring()
    {
        if (m_Equipped)
        {
            if (m_Ammo > 0)
            {
                // An empty gun only clicks. A round is spent only if the pool gives a bullet.
                GameObject bullet = SpawnBullet(m_FirePoint);
                if (bullet != null)
                {
                    m_Ammo -= 1;
                    GameUI.Instance.AmmoCount(m_Ammo, m_AmmoMax);
                    SoundManager.Instance.PlayOneShotAtLocation(m_FirePoint.position, m_Gunshot, AudioGroups.SFX);
                }
                else
                {
                    Debug.LogWarning("No bullet spawned when there was enough ammo in the gun. Check this!");
                }
            }
            else
            {
                SoundManager.Instance.PlayOneShotAtLocation(m_FirePoint.position, m_Click, AudioGroups.SFX);
            }
        }
    }

    public override void StopFiring()
    {

    }
}
