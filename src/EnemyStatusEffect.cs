/*
 * Base class for timed enemy status effects. A matching effect of equal or higher power sets the
 * power and restarts the timer from levelDurations. Each frame the timer counts down and clears
 * the power at zero, and the power is mirrored into an optional animator integer. Power is
 * 1-based, so arrays are read through CurrentPowerIndex.
 */
using UnityEngine;

public abstract class EnemyStatusEffect : MonoBehaviour
{
    [SerializeField]
    protected Unit unit;
    [SerializeField]
    protected StatusEffectData effectData;
    [SerializeField]
    protected float[] levelDurations;
    [SerializeField]
    private Animator rigAnimator;
    [SerializeField]
    private string animatorInt;

    public StatusEffectData EffectData => effectData;
    public int CurrentPower { get; protected set; }
    public int CurrentPowerIndex => CurrentPower - 1;

    protected float effectTimer;

    public bool IsEffectActive => effectTimer > 0f;

    protected virtual void ReceiveStatusEffect(StatusEffect effect)
    {
        // Weaker effects are ignored while a stronger one runs; an effect of equal power refreshes
        // the duration.
        if (effect.Data == effectData && effect.Power >= CurrentPower)
        {
            ApplyStatusEffect(effect);
        }
    }

    protected virtual void ApplyStatusEffect(StatusEffect effect)
    {
        CurrentPower = effect.Power;
        effectTimer = levelDurations[CurrentPowerIndex];
    }

    protected virtual void Update()
    {
        effectTimer -= Time.deltaTime;
        if(effectTimer <= 0)
        {
            effectTimer = 0;
            CurrentPower = 0;
        }

        if (rigAnimator != null)
        {
            rigAnimator.SetInteger(animatorInt, CurrentPower);
        }
    }

    protected virtual bool HasEffect => effectTimer > 0f;

    /// <summary>
    /// Runs on Unit's OnDamage message. On death it clears the effect and calls Update once to push
    /// 0 to the animator before disabling itself.
    /// </summary>
    protected virtual void OnDamage()
    {
        if (unit.IsDead)
        {
            effectTimer = 0;
            CurrentPower = 0;
            Update();
            enabled = false;
        }
    }
}
