/*
 * Makes an enemy stop and attack once its trigger touches an object tagged Base. After
 * initialAttackDelay, and then every attackDelay seconds, it damages the base. Each attack also
 * costs the enemy attackSelfDamage of its own health, passed as self-harm so no Hurt animation
 * plays.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
    [SerializeField]
    private float attackPower = 1f;
    [SerializeField]
    private int attackSelfDamage = 30;

    [SerializeField]
    private EnemyController controller;
    [SerializeField]
    private Unit unit;
    [SerializeField]
    private Animator rigAnimator;

    [SerializeField]
    private float initialAttackDelay;
    [SerializeField]
    private float attackDelay;

    private bool attacking;
    private float attackTimer;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!attacking && collision.tag.Equals("Base"))
        {
            StartAttacking();
        }
    }

    void Update()
    {
        // Disabling here stops attacks on death even if OnDeath has not cleared the flag yet.
        if (unit.IsDead)
        {
            enabled = false;
            return;
        }
        if (attacking)
        {
            attackTimer -= Time.deltaTime;
            if (attackTimer <= 0)
            {
                // Adding rather than resetting keeps the rhythm steady when a frame overshoots,
                // e.g. a timer of -0.1 with a delay of 2 becomes 1.9.
                attackTimer += attackDelay;
                Base.instance.DealDamage(attackPower);
                unit.DealDamage(attackSelfDamage, true);
            }
        }
    }

    private void StartAttacking()
    {
        attacking = true;
        attackTimer = initialAttackDelay;
        controller.SetSpeed(0);
        rigAnimator.SetTrigger("Fire");
    }

    private void StopAttacking()
    {
        attacking = false;
    }

    /// <summary>
    /// Reached through the OnDeath message that Unit.Die broadcasts.
    /// </summary>
    private void OnDeath()
    {
        StopAttacking();
    }
}
