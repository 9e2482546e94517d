/// <summary>
/// Receives hits; Player lowers its health by the amount and reloads the level at zero.
/// </summary>
public interface IDamageable 
{
    void ApplyDamage(float Damage);
}
