/*
 * Burn status for an enemy. While active it deals levelAttackValues damage every
 * levelFrequencyValues seconds at the current power, and scales the controller's SpeedMult by
 * levelSpeedValues. Touching another burning unit deals spread damage chosen by that unit's power.
 */
using UnityEngine;

public class EnemyFireEffect : EnemyStatusEffect
{
    [SerializeField]
    private int[] levelAttackValues;
    [SerializeField]
    private int[] levelSpreadAttackValues;
    [SerializeField]
    private float[] levelFrequencyValues;
    [SerializeField]
    private float[] levelSpeedValues;
    [SerializeField]
    private EnemyController enemyController;

    /// <summary>
    /// Starts true, but the first Update finds the base timer at zero and turns it off.
    /// </summary>
    private bool active = true;
    private float burnTimer;

    protected override void Update()
    {
        base.Update();

        if (active && effectTimer <= 0)
        {
            active = false;
        }

        if (active)
        {
            burnTimer -= Time.deltaTime;
            if (burnTimer <= 0)
            {
                burnTimer += levelFrequencyValues[CurrentPowerIndex];
                unit.DealDamage(levelAttackValues[CurrentPowerIndex]);
            }
        }
    }

    private void LateUpdate()
    {
        // Inactive effects have power 0 and index -1, so the array is read only while the effect
        // is active.
        enemyController.SpeedMult *= IsEffectActive ? levelSpeedValues[CurrentPowerIndex] : 1f;
    }

    protected override void ApplyStatusEffect(StatusEffect effect)
    {
        base.ApplyStatusEffect(effect);

        // Only a fresh burn resets the tick timer; reapplying while burning keeps the current tick
        // phase.
        if (!active)
        {
            burnTimer = levelFrequencyValues[CurrentPowerIndex];
            active = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("Unit"))
        {
            var enemyFireEffect = collision.GetComponentInParent<EnemyFireEffect>();
            if (enemyFireEffect != null && enemyFireEffect != this && enemyFireEffect.CurrentPower > 0)
            {
                int i = enemyFireEffect.CurrentPowerIndex;
                // Indexed by the other unit's power, e.g. power 2 reads
                // levelSpreadAttackValues[1].
                unit.DealDamage(levelSpreadAttackValues[i]);
            }
        }
    }
}
