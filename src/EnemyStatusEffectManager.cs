/*
 * Reports the power of a status effect on this GameObject by its data, using the EnemyStatusEffect
 * components cached in Awake; a missing or expired effect reads as 0.
 */
using UnityEngine;
using System.Linq;

public class EnemyStatusEffectManager : MonoBehaviour
{
    private EnemyStatusEffect[] statusEffects;

    private void Awake()
    {
        statusEffects = GetComponents<EnemyStatusEffect>();
    }

    public int GetEffectLevel(StatusEffectData effectData)
    {
        // If two components share the same data, only the first one found is reported.
        var status = statusEffects.FirstOrDefault(a => a.EffectData == effectData);
        return status == null ? 0 : status.CurrentPower;
    }

    public bool HasEffect(StatusEffectData effectData) => GetEffectLevel(effectData) > 0;
}
