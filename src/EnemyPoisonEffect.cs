/*
 * Poison status that only slows: while active, each LateUpdate multiplies the enemy controller's
 * SpeedMult by the current level's speed value.
 */
using UnityEngine;

public class EnemyPoisonEffect : EnemyStatusEffect
{
    [SerializeField]
    private float[] levelSpeedValues;
    [SerializeField]
    private EnemyController enemyController;

    private void LateUpdate()
    {
        enemyController.SpeedMult *= IsEffectActive ? levelSpeedValues[CurrentPowerIndex] : 1f;
    }
}
