using System.Linq;
using UnityEngine;

/// <summary>
/// One piece of food in play: its state, damage, effects and ammo, starting from its FoodData.
/// </summary>
public class Food
{
    private FoodData data;
    private FoodData.State state = FoodData.State.Raw;

    public int Damage { get; private set; }
    public StatusEffect[] StatusEffects { get; private set; }

    /// <summary>
    /// Ammo gained from cuts; TotalAmmo is the starting ammo plus this.
    /// </summary>
    public int AddedAmmo { get; private set; }
    /// <summary>
    /// Ammo used by firing; Ammo is what is left of TotalAmmo.
    /// </summary>
    public int DepletedAmmo { get; private set; }
    public int TotalAmmo => data.StartingAmmo + AddedAmmo;
    public int Ammo => TotalAmmo - DepletedAmmo;
    public int AmmoPerCut => data.AmmoPerCut;

    public Sprite RawSprite => data.RawSprite;
    public Sprite RawSlicedSprite => data.RawSlicedSprite;
    public Sprite CookedSprite => data.CookedSprite;
    public Sprite AmmoSprite => data.AmmoSprite;

    public Food(FoodData data)
    {
        this.data = data;
        Damage = data.BaseDamage;
        StatusEffects = new StatusEffect[0];
        foreach (StatusEffect effect in data.StartingStatusEffects)
        {
            AddStatusEffect(effect);
        }
    }

    public FoodData.State GetState()
    {
        return state;
    }

    public FoodData.FoodCategory GetCategory()
    {
        return data.Category;
    }

    public void Prepare(FoodData.State state, int damageAddition)
    {
        this.state = state;
        Damage += damageAddition;
    }

    /// <summary>
    /// Adds the power into this food's own effect of the same data, else adds a copy, so the given
    /// effect is never changed.
    /// </summary>
    public void AddStatusEffect(StatusEffect effect)
    {
        StatusEffect existing = StatusEffects.FirstOrDefault(a => a.Data == effect.Data);
        if (existing != null)
        {
            existing.Power += effect.Power;
        }
        else
        {
            StatusEffects = StatusEffects.Append(new StatusEffect(effect.Data, effect.Power)).ToArray();
        }
    }

    /// <summary>
    /// A negative amount uses ammo.
    /// </summary>
    public void AddAmmo(int amount)
    {
        if (amount >= 0)
        {
            AddedAmmo += amount;
        }
        else
        {
            DepletedAmmo -= amount;
        }
    }

    public string GetNameDescriptionString()
    {
        return $"{data.FoodName}\n{data.Description}";
    }

    /// <summary>
    /// Damage, ammo and one line per effect.
    /// </summary>
    public string GetStatsString()
    {
        string stats = $"{Damage} damage\n{Ammo}/{TotalAmmo} ammo";
        foreach (StatusEffect effect in StatusEffects)
        {
            stats += "\n" + effect.ToEffectString(false);
        }
        return stats;
    }
}
