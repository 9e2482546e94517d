/*
 * Gives enemies health, a yellow flash when hit and bullet firing from the pool. ApplyDamage
 * lowers health, starts the flash, and sets the animator's Die trigger once health reaches zero.
 * Die spawns an optional explosion and destroys the object. Subclasses must call base.Start,
 * because it caches the animator and sprite renderers that the other methods use.
 */
using GARDAVEL.Helper;
using System.Collections;
using UnityEngine;


public class Enemy : MonoBehaviour, IDamageable
{
    /// <summary>
    /// The length of each half of the flash, white to yellow and back.
    /// </summary>
    private const float m_DamageFlashTime = 0.05f;

    protected Animator m_AnimationController;
    [SerializeField] float m_MaxHealth;
    float m_CurrentHealth;
    [SerializeField] AudioClip m_FireSound;

    [SerializeField] GameObject m_ExplosionParticle;
    SpriteRenderer[] m_SpriteRenderer;

    protected virtual void Start()
    {
        m_AnimationController = GetComponent<Animator>();
        m_CurrentHealth = m_MaxHealth;
        m_SpriteRenderer = GetComponentsInChildren<SpriteRenderer>();
    }

    /// <summary>
    /// Health can go below zero, and each further hit at or below zero sets the Die trigger again.
    /// </summary>
    public void ApplyDamage(float Damage)
    {
        m_CurrentHealth -= Damage;
        StartCoroutine(C_TakeDamage());
        if(m_CurrentHealth <= 0)
        {
            m_AnimationController.SetTrigger("Die");
        }
    }

    /// <summary>
    /// Overlapping hits start overlapping flashes on the same renderers. At 60 fps, 0.05 s lasts
    /// about three frames each way.
    /// </summary>
    IEnumerator C_TakeDamage()
    {
        float timer = 0;

        while(timer < m_DamageFlashTime)
        {
            timer += Time.deltaTime;
            foreach (SpriteRenderer spriteRenderer in m_SpriteRenderer)
            {
                // timer / m_DamageFlashTime can pass 1 on the last frame, and Color.Lerp clamps it
                // to pure yellow.
                spriteRenderer.color = Color.Lerp(Color.white, Color.yellow, timer / m_DamageFlashTime);
            }
            yield return new WaitForEndOfFrame();
        }
        timer = 0;

        yield return new WaitForEndOfFrame();

        while (timer < m_DamageFlashTime)
        {
            timer += Time.deltaTime;
            foreach (SpriteRenderer spriteRenderer in m_SpriteRenderer)
            {
                spriteRenderer.color = Color.Lerp(Color.yellow, Color.white, timer / m_DamageFlashTime);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    protected virtual void Die()
    {
        if(m_ExplosionParticle)
        {
            Instantiate(m_ExplosionParticle, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Enemy bullets always deal 1 damage, are marked ENEMY and go on the Bullet layer. The
    /// rotation is set before activation so the bullet's OnEnable fires along the fire point.
    /// Returns null and plays no sound when the pool gives nothing.
    /// </summary>
    protected GameObject SpawnBullet(Transform firePoint)
    {
        GameObject bullet = ObjectPooler.Instance.GetPooledObject(OPObjects.EnemyBullet);

        if (bullet != null)
        {
            bullet.transform.SetParent(Dustbin.Instance.transform);
            bullet.transform.position = firePoint.position;
            bullet.transform.rotation = firePoint.rotation;
            bullet.layer = LayerMask.NameToLayer(Layers.Bullet);
            bullet.SetActive(true);
            IBulletSetable bulletSetable = bullet.GetComponent<IBulletSetable>();
            bulletSetable.SetDamage(1);
            bulletSetable.SetBulletType(GunType.ENEMY);
            SoundManager.Instance.PlayOneShotAtLocation(firePoint.position, m_FireSound, AudioGroups.SFX);
        }
        return bullet;
    }

}
