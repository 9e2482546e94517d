/*
 * Charges horizontally at a player seen by its trigger and keeps its own height. When the player
 * leaves, it runs on to the last point it saw and stops there. ChaseManCollider sets and clears
 * m_Player. The animator, cached by Enemy.Start, gets StartChase on sighting and EndChase once
 * after each loss.
 */
using UnityEngine;

public class ChaseMan : Enemy
{
    [SerializeField] float m_Speed;
    Rigidbody2D m_Rigidbody;
    public Transform m_Player;
    Vector2 m_ChargePoint;

    bool m_DestReached;

    void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody2D>();
        // Starting at its own position, it stays still until it first sees a player.
        m_ChargePoint = m_Rigidbody.position;
    }

    void Update()
    {
        if (m_Player)
        {
            m_ChargePoint = m_Player.transform.position;
            // Copying its own y makes the charge horizontal only, so the distance check below is
            // measured along x.
            m_ChargePoint.y = m_Rigidbody.position.y;
            int ChargeDirection = m_ChargePoint.x - m_Rigidbody.position.x < 0 ? -1 : 1;
            m_Rigidbody.velocity = new Vector2(ChargeDirection * m_Speed, 0);
            m_DestReached = false;
        } else
        {
            int ChargeDirection = m_ChargePoint.x - m_Rigidbody.position.x < 0 ? -1 : 1;
            m_Rigidbody.velocity = new Vector2(ChargeDirection * m_Speed, 0);
            float dist = Vector2.Distance(m_Rigidbody.position, m_ChargePoint);
            // m_DestReached is reset every frame that the player is seen, so EndChase fires once
            // each time sight is lost.
            if(m_DestReached == false)
            {
                m_DestReached = true;
                m_AnimationController.SetTrigger("EndChase");
            }
            // For example, a charge point 0.5 along x counts as reached, and velocity is zeroed
            // after being set above.
            if (dist < 1) // Arbitrary small distance
            {
                m_Rigidbody.velocity = Vector2.zero;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        IDamageable damageable = collision.gameObject.GetComponent<IDamageable>();
        if (damageable != null)
        {
            damageable.ApplyDamage(1);
        }
    }

    public void PlayerFound()
    {
        m_AnimationController.SetTrigger("StartChase");
    }
}
