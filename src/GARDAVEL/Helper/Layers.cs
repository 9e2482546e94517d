/*
 * Unity layer names resolved with LayerMask.NameToLayer; Player switches between PlayerNormal and
 * PlayerDash while dashing.
 */
namespace GARDAVEL.Helper {
    public static class Layers {
        public const string Bullet = "Bullet";
        public const string BulletIgnore = "BulletIgnore";
        public const string PlayerNormal = "PlayerNormal";
        public const string PlayerDash = "PlayerDash";
        public const string PlayerBullet = "PlayerBullet";
    }
}
