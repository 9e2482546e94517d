/*
 * Damages anything damageable that touches it with 99, and otherwise sends bullets back to the
 * pool.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        IDamageable damageable = collision.gameObject.GetComponent<IDamageable>();
        if(damageable != null)
        {
            damageable.ApplyDamage(99);
            // Returns early so an object that is both damageable and a bullet takes only damage.
            return;
        }

        IBulletSetable bulletSetable = collision.gameObject.GetComponent<IBulletSetable>();
        if(bulletSetable != null)
        {
            bulletSetable.Recycle();
        }
    }
}
