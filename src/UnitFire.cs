/*
 * Fires a bullet prefab from this transform and gives it its owner and optional food. It sets the
 * rigidbody velocity to the direction resized by MathHelper to the bullet's speed, then plays the
 * Fire trigger. FireBulletAt derives the direction from a target's position.
 */
using UnityEngine;

public class UnitFire : MonoBehaviour
{
    [SerializeField]
    Unit unit;
    [SerializeField]
    private Bullet bulletPrefab;
    [SerializeField]
    private Animator rigAnimator;

    public Bullet FireBulletAt(Transform target, Food food = null) => FireBullet(target.transform.position - transform.position, food);

    public Bullet FireBullet(Vector2 direction, Food food = null)
    {
        var bullet = Instantiate(bulletPrefab, transform.position, Quaternion.identity);
        bullet.Initiate(unit, food);
        bullet.GetComponent<Rigidbody2D>().velocity = MathHelper.resize(direction, bullet.GetSpeed());
        rigAnimator.SetTrigger("Fire");
        return bullet;
    }
}
