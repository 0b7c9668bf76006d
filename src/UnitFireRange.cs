/*
 * Tracks living units of the aimed-at types inside a trigger range and keeps them in firing order,
 * while each unit records in InSightOf which ranges see it. When the attached friendly unit
 * carries food, units that would gain the most of its effects come first, with ties going to the
 * unit nearest the Base, and this order is rebuilt every frame. Without food, the list is sorted
 * by distance from this range only when a unit enters or leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitFireRange : MonoBehaviour
{

    [SerializeField] private CircleCollider2D shootCollider;
    [SerializeField] private Unit.Type aimsAt;

    [SerializeField] private FriendlyUnit friendlyUnit;

    public List<Unit> UnitsInSight { get; set; }

    private void Awake()
    {
        UnitsInSight = new List<Unit>();
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        Collide(collision,true);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        Collide(collision, false);
    }


    private void Update()
    {
        if(friendlyUnit!=null && friendlyUnit.CurrentFood!=null){
            var foodEffects = friendlyUnit.CurrentFood.StatusEffects;
            // The key is minus the number of effects whose current level on the unit is below the
            // food's power, so a unit lacking two effects scores -2 and sorts before a unit
            // lacking one.
            UnitsInSight = UnitsInSight.OrderBy(a => foodEffects.Count(aa => a.StatusEffectManager.GetEffectLevel(aa.Data) < aa.Power) * -1).ThenBy(a => (a.transform.position - Base.instance.transform.position).magnitude).ToList();
        }
    }

    private void Collide(Collider2D collision, bool isColliding){
        Unit collidedUnit = collision.GetComponentInParent<Unit>();
        if (collidedUnit != null && !collidedUnit.IsDead && aimsAt.HasFlag(collidedUnit.UnitType))
        {
            if (isColliding)
            {
                // Keeps a unit with several colliders from being added twice.
                if (!UnitsInSight.Contains(collidedUnit))
                {
                    UnitsInSight.Add(collidedUnit);
                    collidedUnit.InSightOf.Add(this);
                }
            }
            else
            {
                UnitsInSight.Remove(collidedUnit);
                collidedUnit.InSightOf.Remove(this);
            }

            if (friendlyUnit != null && friendlyUnit.CurrentFood!=null){
                var foodEffects = friendlyUnit.CurrentFood.StatusEffects;
                UnitsInSight = UnitsInSight.OrderBy(a => foodEffects.Count(aa => a.StatusEffectManager.GetEffectLevel(aa.Data) < aa.Power) * -1).ThenBy(a => (a.transform.position - Base.instance.transform.position).magnitude).ToList();
            }
            else{
                UnitsInSight = UnitsInSight.OrderBy(a => (a.transform.position - transform.position).magnitude).ToList();
            }
        }
    }
}
