/*
 * Pairs a StatusEffectData reference with an integer power, both serialized, and formats them as a
 * label of the form "+power name", on one line or on two.
 */
using UnityEngine;

[System.Serializable]
public class StatusEffect
{
    [SerializeField]
    private StatusEffectData data;
    [SerializeField]
    private int power = 1;

    public StatusEffectData Data => data;
    public int Power { get => power; set => power = value; }
    public bool AffectsEnemies => data.AffectsEnemies;

    public StatusEffect()
    {
    }

    public StatusEffect(StatusEffectData data, int power)
    {
        this.data = data;
        this.power = power;
    }

    /// <summary>
    /// Example: "+1\nfire" on two lines, or "+1 fire" on one.
    /// </summary>
    public string ToEffectString(bool twoLines)
    {
        return $"+{power}{(twoLines ? "\n" : " ")}{data.DisplayName}";
    }
}
