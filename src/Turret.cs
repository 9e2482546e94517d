/*
 * A stationary enemy that builds a fan of gun barrels in Start, centred on straight down, then
 * fires on a timer in one of three patterns. The barrels hang off m_RotatePoint, which can sweep
 * back and forth. Each volley uses Enemy.SpawnBullet on the cached fire points, which are each
 * barrel's first child.
 */
using System.Collections.Generic;
using UnityEngine;

public class Turret : Enemy
{
    [SerializeField] List<GameObject> m_GunBarrels;
    [SerializeField] bool m_RandomGunCount;
    [SerializeField] int m_MaxNumberOfGuns;
    int m_NumberOfGuns;
    [SerializeField] float m_MaxGunSpread;
    [SerializeField] Transform m_RotatePoint;
    [SerializeField] float m_RotationSpeed;
    float m_CurrentRotation;
    List<Transform> m_FirePoints;
    [SerializeField] int m_ShotsPerPoint;
    [SerializeField] float m_FireTime;
    float m_FireTimer;

    [SerializeField] FIRETYPE m_FireType;

    bool m_Odd;
    int m_RadiateFireIndex;

    protected override void Start()
    {
        base.Start();
        if (m_RandomGunCount)
        {
            // The integer Random.Range excludes its upper bound, so a maximum of 4 gives 1 to 3
            // guns.
            m_NumberOfGuns = Random.Range(1, m_MaxNumberOfGuns);
        }
        else
        {
            m_NumberOfGuns = m_MaxNumberOfGuns;
        }

        // The starting barrel for RADIATION mode. The first volley adds one before firing.
        m_RadiateFireIndex = Random.Range(1, m_MaxNumberOfGuns);

        // Spreads the guns across twice m_MaxGunSpread. For example, a spread of 30 with 4 guns
        // gives 60 / 3 = 20 degrees. A single gun divides by 1 instead of 0.
        float EquiAngle = (m_MaxGunSpread * 2) / Mathf.Max(m_NumberOfGuns - 1, 1);
        bool Left = false;

        float BaseAngle = -90; // Facing down

        float GunHalfSpacing = EquiAngle / 2;

        // An odd count puts a barrel at -90; an even count starts half a step off so the fan stays
        // centred. For example, 4 guns at 20 degrees start at -80.
        float Rot = BaseAngle + GunHalfSpacing * ((m_NumberOfGuns % 2 != 0) ? 0 : 1);

        // The barrel's local x offset is reused as its distance from the pivot along its own up
        // axis.
        float distFromCenter = m_GunBarrels[0].transform.localPosition.x;
        m_GunBarrels[0].transform.position = m_RotatePoint.position;
        m_GunBarrels[0].transform.rotation = Quaternion.Euler(0, 0, Rot);
        m_GunBarrels[0].transform.localPosition += m_GunBarrels[0].transform.up * distFromCenter;

        m_FirePoints = new List<Transform>();

        m_FirePoints.Add(m_GunBarrels[0].transform.GetChild(0));

        for (int i = 1; i < m_NumberOfGuns; i++)
        {
            // Steps grow by i and alternate sides. For example, 4 guns at 20 degrees go -80, -100,
            // -60, -120, and 3 guns at 30 degrees go -90, -120, -60.
            Rot += EquiAngle * i * (Left ? 1 : -1);
            m_GunBarrels.Add(Instantiate(m_GunBarrels[0], m_RotatePoint.position, Quaternion.Euler(0, 0, Rot), m_RotatePoint));
            m_GunBarrels[i].transform.localPosition += m_GunBarrels[i].transform.up * distFromCenter;
            m_FirePoints.Add(m_GunBarrels[i].transform.GetChild(0));

            Left = !Left;
        }
    }

    void Update()
    {
        if (m_RotationSpeed > 0)
        {
            m_CurrentRotation += m_RotationSpeed * Time.deltaTime;
            // PingPong runs between 0 and 90, so the guns sweep from -45 to 45 degrees and back.
            m_RotatePoint.rotation = Quaternion.Euler(0, 0, Mathf.PingPong(m_CurrentRotation, 90) - 45);
        }

        m_FireTimer += Time.deltaTime;
        if(m_FireTimer > m_FireTime)
        {
            switch(m_FireType)
            {
                case FIRETYPE.STANDARD:
                    for (int i = 0; i < m_NumberOfGuns; ++i)
                    {
                        SpawnBullet(m_FirePoints[i]);
                    }
                    break;
                case FIRETYPE.ALT:
                    m_Odd = !m_Odd;
                    for(int i = 0; i < m_NumberOfGuns; ++i)
                    {
                        // Alternates between volleys that use indices with i % 4 of 1 or 2 and
                        // volleys that use 0 or 3. For example, 4 guns fire barrels 1 and 2, then
                        // 0 and 3.
                        if (m_Odd && ((i % 4 == 1) || (i % 4 == 2)))
                            SpawnBullet(m_FirePoints[i]);
                        else if (!m_Odd && ((i % 4 == 0) || (i % 4 == 3)))
                            SpawnBullet(m_FirePoints[i]);
                    }
                    break;
                case FIRETYPE.RADIATION:
                    // Fires one barrel per volley, moving to the next index and wrapping to 0
                    // after the last.
                    m_RadiateFireIndex += 1;
                    if (m_RadiateFireIndex >= m_NumberOfGuns)
                    {
                        m_RadiateFireIndex = 0;
                    }
                    SpawnBullet(m_FirePoints[m_RadiateFireIndex]);
                    break;
            }
            
            // Resetting to zero drops any time past m_FireTime, so volleys come slightly later
            // than one per m_FireTime.
            m_FireTimer = 0;
        }
    }
}
