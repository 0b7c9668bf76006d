/*
 * Health and death for any combat unit. Bullets are checked on trigger enter and on every stay
 * frame. A bullet that is not yet deleted and was fired by a type in damagedBy is consumed, its
 * damage applied and OnHit broadcast to child components. On death the unit leaves every fire
 * range watching it, reports the kill, broadcasts OnDeath, disables its hitbox and is destroyed
 * three seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

public class Unit : MonoBehaviour
{
    [SerializeField]
    private int maxHealth;
    [SerializeField]
    private Type unitType;
    [SerializeField]
    private Type damagedBy;
    [SerializeField]
    private ProgressBar healthBar;
    [SerializeField]
    private Transform aimTransform;
    [SerializeField]
    private Animator rigAnimator;
    [SerializeField]
    private Collider2D hitbox;

    /// <summary>
    /// Flags, so damagedBy can combine values, e.g. Friendly | Enemy accepts bullets fired by
    /// either type.
    /// </summary>
    [System.Serializable, System.Flags]
    public enum Type
    {
        None = 0,
        Friendly = 1,
        Enemy = 2
    }

    private int health;
    public bool IsDead { get; private set; }

    public Type UnitType => unitType;

    public Transform GetAimTransform()
    {
        if (aimTransform == null)
            return transform;
        else
            return aimTransform;
    }

    [SerializeField]
    private bool isEnemy;
    [SerializeField]
    private EnemyStatusEffectManager statusEffectManager;
    public EnemyStatusEffectManager StatusEffectManager => statusEffectManager;
    public List<UnitFireRange> InSightOf { get; set; }

    private void Awake()
    {
        health = maxHealth;
        InSightOf = new List<UnitFireRange>();
    }

    private void Update()
    {
        if(healthBar!=null)
            UpdateHealthBar();
    }

    private void UpdateHealthBar()
    {
        // The bar is hidden at full health and shown once the unit is damaged.
        bool shouldBeActive = health < maxHealth;
        if (healthBar.gameObject.activeInHierarchy != shouldBeActive)
            healthBar.gameObject.SetActive(shouldBeActive);

        if (shouldBeActive)
        {
            healthBar.Progress = (float)health / maxHealth;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Collide(collision, true);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Stay is checked too, so an overlapping bullet is still handled on later frames; the
        // Deleted flag keeps it from hitting twice.
        Collide(collision, true);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Passes false, which Collide ignores, so exits have no effect.
        Collide(collision, false);
    }

    private void Collide(Collider2D collision, bool isColliding)
    {
        if (isColliding && !IsDead && collision.tag.Equals("Bullet"))
        {
            var bullet = collision.GetComponent<Bullet>();
            // Deleted skips a bullet another unit already consumed this frame, since Destroy is
            // deferred.
            if (!bullet.Deleted && damagedBy.HasFlag(bullet.GetFiringUnit().UnitType))
            {
                bullet.DestroyBullet();
                DealDamage(bullet.GetDamage());
                BroadcastMessage("OnHit", bullet, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void DealDamage(int amount, bool wasHarmedBySelf = false)
    {
        // Dead units ignore damage, so Die and the Die trigger run only once.
        if (IsDead)
            return;
        health -= amount;
        if (health <= 0)
        {
            Die(wasHarmedBySelf);
        }
        if(IsDead)
        {
            rigAnimator.SetTrigger("Die");
        }
        else if (!wasHarmedBySelf)
        {
            rigAnimator.SetTrigger("Hurt");
        }
        SendMessage("OnDamage", SendMessageOptions.DontRequireReceiver);
    }

    private void Die(bool wasKilledBySelf = false)
    {
        // Removing itself from every watching range keeps shooters from targeting a dead unit.
        foreach(var range in InSightOf)
        {
            range.UnitsInSight.Remove(this);
        }
        IsDead = true;
        this.enabled = false;
        FoodSpawnController.instance.RegisterKill(this, wasKilledBySelf);
        // Update is disabled just above, so the bar is refreshed here to show the final health.
        UpdateHealthBar();
        BroadcastMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
        hitbox.enabled = false;
        // With its hitbox off, the body stays for 3 seconds before the GameObject is destroyed.
        Invoke(nameof(DestroyEnemy), 3f);
    }

    private void DestroyEnemy()
    {
        Destroy(gameObject);
    }
}
