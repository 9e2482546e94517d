/*
 * The base for player guns. It holds ammo, unlock state, damage, type and sprite, and spawns
 * player bullets from the pool. Subclasses choose when to fire through StartFiring, HoldFiring and
 * StopFiring. Equip and Unequip switch the gun's object on and off and set m_Equipped, which the
 * subclasses check before firing. The ammo bar is updated only while the gun is equipped.
 */
using GARDAVEL.Helper;
using UnityEngine;

public abstract class GunBase : MonoBehaviour, IFireable
{
    [SerializeField] GameObject m_BulletPrefab;
    [SerializeField] protected int m_AmmoMax;
    [SerializeField] protected AudioClip m_Click;
    [SerializeField] protected AudioClip m_Gunshot;
    protected int m_Ammo;
    [SerializeField] bool m_IsUnlocked;
    [SerializeField] float m_BulletDamage;
    [SerializeField] GunType m_Type;
    [SerializeField] Sprite m_GunSprite;
    SpriteRenderer m_Renderer;

    protected bool m_Equipped;

    public abstract void StartFiring();

    public abstract void StopFiring();

    public abstract void HoldFiring();

    /// <summary>
    /// Each gun starts full and unequipped.
    /// </summary>
    protected virtual void Awake()
    {
        m_Renderer = GetComponent<SpriteRenderer>();
        m_Ammo = m_AmmoMax;
        m_Equipped = false;
    }

    /// <summary>
    /// The rotation is set before activation so the bullet's OnEnable launches it along the fire
    /// point. Damage and type are set after activation, before the bullet's next collision. Returns
    /// null when the pool gives nothing.
    /// </summary>
    protected GameObject SpawnBullet(Transform firePoint)
    {
        GameObject bullet = ObjectPooler.Instance.GetPooledObject(OPObjects.Bullet);

        if(bullet != null)
        {
            bullet.transform.SetParent(Dustbin.Instance.transform);
            bullet.transform.position = firePoint.position;
            bullet.transform.rotation = firePoint.rotation;
            // Player bullets go on their own layer, apart from the Bullet layer used for enemy
            // bullets.
            bullet.layer = LayerMask.NameToLayer(Layers.PlayerBullet);
            bullet.SetActive(true);
            IBulletSetable bulletSetable = bullet.GetComponent<IBulletSetable>();
            bulletSetable.SetDamage(m_BulletDamage);
            bulletSetable.SetBulletType(m_Type);
        }
        return bullet;
    }

    public bool Unlocked()
    {
        return m_IsUnlocked;
    }

    public void SetSpriteFlip(bool flipped)
    {
        m_Renderer.flipY = flipped;
    }

    public Sprite GetSprite()
    {
        return m_GunSprite;
    }

    public GunType GetGunType()
    {
        return m_Type;
    }

    public void Reload(int amount)
    {
        // Capped at the maximum, so 8 of 10 rounds plus 5 gives 10.
        m_Ammo = Mathf.Min(m_Ammo + amount, m_AmmoMax);
        if(m_Equipped)
        {
            // Only the equipped gun's ammo is shown, so reloading a holstered gun leaves the bar
            // alone.
            GameUI.Instance.AmmoCount(m_Ammo, m_AmmoMax);
        }
    }

    public void Equip()
    {
        m_Equipped = true;
        gameObject.SetActive(true);
        // Refreshes the bar so it shows this gun's ammo and not the previous gun's.
        GameUI.Instance.AmmoCount(m_Ammo, m_AmmoMax);
    }

    public void Unequip()
    {
        m_Equipped = false;
        gameObject.SetActive(false);
    }
}
