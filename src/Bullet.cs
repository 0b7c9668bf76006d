/*
 * A projectile that reports the damage and status effects a hit should apply. It uses the loaded
 * food's values when Initiate was given food, and the prefab defaults otherwise. It also reports
 * the firing unit and its own speed.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public bool Deleted { get; private set; }
    [SerializeField]
    private int defaultDamage;
    [SerializeField]
    private StatusEffect[] defaultStatusEffects;
    private Food food;
    [SerializeField]
    private float speed;
    private Unit unit;
    [SerializeField]
    private PreparedFoodSprites prepEffects;

    public void Initiate(Unit unit, Food food = null)
    {
        this.unit = unit;
        this.food = food;
        if (food != null)
            prepEffects.SetEffects(food.AmmoSprite, food.GetState());
    }

    public void DestroyBullet()
    {
        // Set before Destroy because Destroy is deferred to the end of the frame; Unit.Collide
        // checks this flag so the same bullet is not consumed twice.
        Deleted = true;
        Destroy(gameObject);
    }

    public int GetDamage()
    {
        if (food == null)
            return defaultDamage;
        return food.Damage;
    }

    /// <summary>
    /// With food loaded, the food's effects replace the defaults entirely rather than adding to
    /// them.
    /// </summary>
    public StatusEffect[] GetStatusEffects => food == null ? defaultStatusEffects : food.StatusEffects;

    public Unit GetFiringUnit()
    {
        return unit;
    }

    public float GetSpeed()
    {
        return speed;
    }
}
