/*
 * A station that accepts only one item when empty, and offers that item, or null when empty, for
 * swapping.
 */
using System.Linq;
using UnityEngine;

public class SingleItemStation : FoodStation
{
    public override bool CanAcceptGrabbable( MouseGrabbable grabbable)
    {
        return !mouseGrabbables.Any();
    }

    public override MouseGrabbable GetGrabbableForSwap(MouseGrabbable newGrabbable)
    {
        if (!mouseGrabbables.Any())
        {
            return null;
        }
        return mouseGrabbables.FirstOrDefault();
    }
}
