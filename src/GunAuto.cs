/*
 * An automatic gun that fires while the trigger is held. Each call to HoldFiring fires at most
 * once per 1 / m_FireRate seconds while equipped, and spends a round only when the pool gives a
 * bullet. StartFiring and StopFiring do nothing.
 */
using GARDAVEL.Helper;
using UnityEngine;

public class GunAuto : GunBase
{
    [SerializeField] Transform m_FirePoint;
    [Tooltip("Bullets per second")][SerializeField] float m_FireRate;
    float m_FireDelay;
    float m_NextFireTime;

    protected override void Awake()
    {
        base.Awake();
        m_NextFireTime = 0;
        // For example, 5 bullets per second gives a 0.2 s delay.
        m_FireDelay = 1 / m_FireRate;
    }

    public override void HoldFiring()
    {
        if(m_Equipped)
        {
            if (Time.time >= m_NextFireTime)
            {
                if (m_Ammo > 0)
                {
                    GameObject bullet = SpawnBullet(m_FirePoint);
                    // With no bullet from the pool, no round is spent and the cooldown doesn't
                    // start, so the next call tries again.
                    if (bullet != null)
                    {
                        m_Ammo--;
                        GameUI.Instance.AmmoCount(m_Ammo, m_AmmoMax); 

                        m_NextFireTime = Time.time + m_FireDelay;
                        SoundManager.Instance.PlayOneShotAtLocation(m_FirePoint.position, m_Gunshot, AudioGroups.SFX);
                    }
                    else
                    {
                        Debug.LogWarning("No bullet spawned when there was enough ammo in the gun. Check this!");
                    }
                }
                else
                {
                    // An empty gun clicks at the fire rate, so the cooldown restarts on a click too.
                    m_NextFireTime = Time.time + m_FireDelay;
                    SoundManager.Instance.PlayOneShotAtLocation(m_FirePoint.position, m_Click, AudioGroups.SFX);
                }
            }
        }
    }

    public override void StartFiring()
    {

    }

    public override void StopFiring()
    {

    }
}
