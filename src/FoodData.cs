/*
 * Defines one kind of food as an asset set in the inspector and exposed read-only. A Food built
 * from it takes base damage and starting effects once, then keeps reading name, sprites, starting
 * ammo and ammo per cut from it while in play.
 */
using System;
using UnityEngine;

public class FoodData : ScriptableObject
{
    /// <summary>
    /// Each value is its own bit, so masks combine, e.g. Raw | Cooked is 3.
    /// </summary>
    [Flags]
    public enum State
    {
        None = 0,
        Raw = 1 << 0,
        Cooked = 1 << 1,
        Burnt = 1 << 2
    }

    [Flags]
    public enum FoodCategory
    {
        None = 0,
        Vegetable = 1 << 0,
        Meat = 1 << 1
    }

    [SerializeField]
    private string foodName;
    [Multiline]
    [SerializeField]
    private string description;
    [SerializeField]
    private FoodCategory category;

    [Header("Sprites")]
    [SerializeField]
    private Sprite rawSprite;
    [SerializeField]
    private Sprite rawSlicedSprite;
    [SerializeField]
    private Sprite cookedSprite;
    [SerializeField]
    private Sprite ammoSprite;

    [Header("Stats")]
    [SerializeField]
    private int baseDamage;
    [SerializeField]
    private int startingAmmo;
    [SerializeField]
    private int ammoPerCut = 1;
    /// <summary>
    /// Food merges entries of the same data by adding their power, and adds copies, so these are
    /// never changed.
    /// </summary>
    [SerializeField]
    private StatusEffect[] startingStatusEffects;

    public string FoodName => foodName;
    public string Description => description;
    public FoodCategory Category => category;
    public Sprite RawSprite => rawSprite;
    public Sprite RawSlicedSprite => rawSlicedSprite;
    public Sprite CookedSprite => cookedSprite;
    public Sprite AmmoSprite => ammoSprite;
    public int BaseDamage => baseDamage;
    public int StartingAmmo => startingAmmo;
    public int AmmoPerCut => ammoPerCut;
    public StatusEffect[] StartingStatusEffects => startingStatusEffects;
}
