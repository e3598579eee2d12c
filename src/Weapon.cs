/*
 * Launches pooled weapon objects from WeaponFactory in several styles. A ballistic shot aims with
 * a speed from GetV0. Three force shots differ only in the layer pair they hand to
 * Bullet.SetLayerMask, and that pair picks the bullet's hit mode. A straight shot uses a fixed
 * speed with gravity turned off.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Weapon", menuName = "Weapon")]
public class Weapon : ScriptableObject
{
    public WeaponType type;

    /// <summary>
    /// Layer names passed to Bullet.SetLayerMask; the first of each pair sets the hit mode read in
    /// PlayerBullet.
    /// </summary>
    const string expMask = "Explosion";
    const string apexMask = "Apex";
    const string xuyenMask = "Xuyen";
    const string weaponMask = "Weapon";
    public void TargetShoot(Vector2 startPoint, Vector2 endPoint, float angle, float gravity)
    {
        // The rigidbody's gravity scale is set to 1 below, so the gravity argument must match the
        // scene's gravity for the arc to reach endPoint. No layer mask is set here.
        float v0 = GetV0(startPoint, endPoint, angle, gravity);
        GameObject weapon = WeaponFactory.instance.GetObject(type);
        weapon.transform.position = startPoint;
        weapon.transform.rotation = Quaternion.Euler(0, 0, angle);
        weapon.SetActive(true);
        weapon.GetComponent<Rigidbody2D>().gravityScale = 1;
        // Velocity points along the launch angle, so at 45 degrees with a v0 of 9.9 it is about
        // (7, 7).
        weapon.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * v0;

    }

    public void NormalShoot(Transform shootPoint, Vector2 direction, float force )
    {
        GameObject weapon = WeaponFactory.instance.GetObject(type);
        weapon.transform.position = shootPoint.position;
        // The weapon faces opposite to the given direction and is pushed along its new right axis,
        // so the force acts along -direction.
        weapon.transform.right = -direction.normalized;
        weapon.SetActive(true);
        Rigidbody2D r = weapon.GetComponent<Rigidbody2D>();
        // AddForce in the default Force mode means the resulting speed depends on both force and
        // mass, not on force alone.
        r.AddForce(r.transform.right * force);    
        weapon.GetComponent<Bullet>().SetLayerMask(apexMask, weaponMask);

    }

    public void StraightShoot(Vector2 startPoint, Vector2 endPoint)
    {
        Vector2 direction = (endPoint - startPoint).normalized ;
        GameObject weapon = WeaponFactory.instance.GetObject(type);
        weapon.transform.position = startPoint;
        weapon.SetActive(true);
        // Fixed speed of 20 units per second, with no gravity, since a pooled knife whose body was
        // destroyed comes back with a new one. No layer mask is set, so the pooled object keeps
        // whatever layers it had.
        weapon.GetComponent<Rigidbody2D>().gravityScale = 0;
        weapon.GetComponent<Rigidbody2D>().velocity = direction * 20f;
    }

    public void ExplosionShoot(Transform shootPoint, Vector2 direction, float force)
    {
        GameObject weapon = WeaponFactory.instance.GetObject(type);
        weapon.transform.position = shootPoint.position;
        weapon.transform.right = -direction.normalized;
        weapon.SetActive(true);
        Rigidbody2D r = weapon.GetComponent<Rigidbody2D>();
        r.AddForce(r.transform.right * force);
        // Same launch as NormalShoot, but the Explosion layer makes the bullet blast on its first
        // contact.
        weapon.GetComponent<Bullet>().SetLayerMask(expMask, weaponMask);

    }

    public void XuyenShoot(Transform shootPoint, Vector2 direction, float force)
    {
        GameObject weapon = WeaponFactory.instance.GetObject(type);
        weapon.transform.position = shootPoint.position;
        weapon.transform.right = -direction.normalized;
        weapon.SetActive(true);
        Rigidbody2D r = weapon.GetComponent<Rigidbody2D>();
        r.AddForce(r.transform.right * force);
        // Both parts get the Xuyen layer, which makes the bullet pierce entities and stop only at
        // walls.
        weapon.GetComponent<Bullet>().SetLayerMask(xuyenMask, xuyenMask);
    }

   public float GetV0(Vector2 startPoint, Vector2 endPoint, float angle, float gravity)
    {
        // Solves the projectile path for launch speed, treating gravity as a negative value such
        // as Physics2D.gravity.y. For example, from (0,0) to (10,0) at 45 degrees with -9.81, g is
        // -981 and temp is -10, so v0 is sqrt(98.1), about 9.9. A target at or above the aim line
        // gives a negative ratio and NaN.
        Vector2 offset = endPoint - startPoint;
        float radian = angle * Mathf.Deg2Rad;
        float cosSquare = Mathf.Cos(radian) * Mathf.Cos(radian);
        float tan = Mathf.Tan(radian);

        float g = gravity * offset.x * offset.x;
        float temp = 2 * cosSquare * (offset.y - offset.x * tan);

        float v0 = Mathf.Sqrt(g / temp);
        return v0;
    }
}
