/*
 * Moves a pooled bullet in a straight line and damages what it hits. Player bullets lose their
 * fire on the first hit and drop under gravity, while enemy bullets go back to the pool. A bullet
 * leaves the pool after a short shrink-and-move animation, when its lifetime ends, or when the
 * Dustbin raises its level-cleanup event. OnEnable resets all per-shot state, so a reused bullet
 * starts fresh.
 */
using GARDAVEL.Helper;
using System.Collections;
using UnityEngine;

public class Bullet : MonoBehaviour, IBulletSetable
{
    /// <summary>
    /// The distance from the target at which the shrink animation counts as finished.
    /// </summary>
    private const float COLLISION_OFFSET = 0.1f;

    int m_BulletIgnoreLayer;
    [SerializeField] Sprite m_SpentSprite;
    [SerializeField] Sprite m_BulletSprite;
    [SerializeField] float m_Speed;

    #region Animation
    [SerializeField] float m_AnimShrinkSpeed;
    [SerializeField] float m_AnimMoveSpeed;

    [SerializeField] float m_LifeTime;
    #endregion

    GunType m_BulletType;
    /// <summary>
    /// Only true until the first hit, so a player bullet damages at most one target.
    /// </summary>
    bool m_Active = true;

    float m_Damage;

    Rigidbody2D m_RB;
    Collider2D m_Collider;
    SpriteRenderer m_Renderer;

    PooledObject m_PoolRef;

    void Awake()
    {
        m_BulletIgnoreLayer = LayerMask.NameToLayer(Layers.BulletIgnore);
        m_RB = GetComponent<Rigidbody2D>();
        m_Renderer = GetComponent<SpriteRenderer>();
        m_Collider = GetComponent<Collider2D>();
    }

    void OnEnable()
    {
        m_RB.gravityScale = 0;
        // Spawners set the rotation before activating the bullet, so this launches it along the
        // fire point's right axis.
        m_RB.velocity = transform.right * m_Speed;

        m_Renderer.sprite = m_BulletSprite;
        m_RB.simulated = true;
        m_Collider.enabled = true;
        transform.localScale = Vector3.one;
        m_Active = true;

        // Scheduled on each enable, with the last life's timer dropped, so a bullet reused from
        // the pool expires its own lifetime after it is fired.
        CancelInvoke("Recycle");
        if(m_LifeTime > 0)
        {
            Invoke("Recycle", m_LifeTime);
        }

        m_PoolRef = GetComponent<PooledObject>();
        if(m_PoolRef != null)
        {
            // Unsubscribes first, as a bullet recycled without finishing its shrink is still
            // subscribed, so each bullet is recycled once per cleanup.
            Dustbin.Instance.onLevelCleanup -= m_PoolRef.RecycleSelf;
            Dustbin.Instance.onLevelCleanup += m_PoolRef.RecycleSelf;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Player bullets stay in the scene as spent shells, while enemy bullets are removed on
        // their first hit.
        if(m_BulletType != GunType.ENEMY)
        {
            if (m_Active)
            {
                IDamageable damageable = collision.transform.GetComponent<IDamageable>();
                if (damageable != null)
                {
                    damageable.ApplyDamage(m_Damage);
                }

                // The spent bullet gets its own sprite, moves to the ignore layer and falls under
                // gravity, and later collisions do nothing because m_Active is false.
                m_Renderer.sprite = m_SpentSprite;
                gameObject.layer = m_BulletIgnoreLayer;
                m_Active = false;
                m_RB.gravityScale = 1;
            }
        } else
        {
            // Recycle only turns off the collider and physics and starts a coroutine, so damage is
            // still applied on this same collision.
            Recycle();
            IDamageable damageable = collision.transform.GetComponent<IDamageable>();
            if (damageable != null)
            {
                damageable.ApplyDamage(m_Damage);
            }
        }
    }

    public void SetDamage(float value)
    {
        m_Damage = value;
    }

    public bool IsActive()
    {
        return m_Active;
    }

    /// <summary>
    /// Passing its own transform makes the distance in ShrinkToTarget zero, so the loop is skipped
    /// and the bullet goes back to the pool at once.
    /// </summary>
    public void Recycle()
    {
        // Collider and physics are turned off before the animation so the bullet stops hitting
        // things and stops moving under physics while it shrinks. The pool reference is cached in
        // OnEnable, so this needs an enabled bullet.
        if (m_PoolRef.Active)
        {
            m_Collider.enabled = false;
            m_RB.simulated = false;
            StartCoroutine(ShrinkToTarget(transform));
        }
    }

    public void Recycle(Transform target)
    {
        if (m_PoolRef.Active)
        {
            m_Collider.enabled = false;
            m_RB.simulated = false;
            // Parenting to the target makes the bullet follow it while it homes in.
            transform.SetParent(target);
            StartCoroutine(ShrinkToTarget(target));
        }
    }

    IEnumerator ShrinkToTarget(Transform target)
    {
        // Moves and shrinks each frame at fixed rates. For example, with a move speed of 6 at 60
        // fps it covers 0.1 per frame, and it stops within 0.1 of the target, whatever scale it
        // has reached by then.
        while ((target.position - transform.position).magnitude > COLLISION_OFFSET)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position, m_AnimMoveSpeed * Time.deltaTime);
            transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.zero, m_AnimShrinkSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        // Unsubscribes so the cleanup event can't recycle the bullet a second time after this.
        Dustbin.Instance.onLevelCleanup -= m_PoolRef.RecycleSelf;
        m_PoolRef.RecycleSelf();
    }

    public GunType GetBulletType()
    {
        return m_BulletType;
    }

    public void SetBulletType(GunType value)
    {
        m_BulletType = value;
    }
}
