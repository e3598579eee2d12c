/// <summary>
/// Shields, spheres and hats that a projectile can strike.
/// </summary>
public interface IArmor
{
    void TakeDamage(UnityEngine.Vector2 direction);
    Armor GetName();
}
