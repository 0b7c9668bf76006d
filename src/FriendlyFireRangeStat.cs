/*
 * Scales the fire-range object with the unit's loaded food. Each power level of the range status
 * adds scaleMultPerBuff to the factor, e.g. power 2 at 0.075 gives 1.15 times the scale captured
 * in Awake.
 */
using UnityEngine;
using System.Linq;

public class FriendlyFireRangeStat : MonoBehaviour
{
    [SerializeField]
    private FriendlyUnit unit;
    [SerializeField]
    private StatusEffectData rangeEffectData;
    [SerializeField]
    private float scaleMultPerBuff = 0.075f;

    private Food currentFood;
    private Vector3 initialScale;

    private void Awake()
    {
        initialScale = transform.localScale;
    }

    private void Update()
    {
        // Rescales only when the food changes, and always from the original scale, so buffs never
        // compound.
        if (currentFood != unit.CurrentFood)
        {
            transform.localScale = initialScale * (unit.CurrentFood == null ? 1f : GetFoodRadiusMult(unit.CurrentFood));
            currentFood = unit.CurrentFood;
        }
    }

    private float GetFoodRadiusMult(Food food)
    {
        var status = food.StatusEffects.FirstOrDefault(a => a.Data == rangeEffectData);
        if (status != null)
            return 1f + status.Power * scaleMultPerBuff;
        return 1f;
    }
}
