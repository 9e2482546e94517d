/*
 * Keys for ObjectPooler.GetPooledObject; SoundManager draws AudioOneShot objects by this key.
 */
namespace GARDAVEL.Helper {
    public static class OPObjects {
        public const string Bullet = "Bullet";
        public const string EnemyBullet = "EnemyBullet";
        public const string AudioOneShot = "AudioOneShot";
    }
}
