/*
 * Sets the station's override indicator and turns the arrow to the alert color when food with no
 * ammo left is taken off. Adding any grabbable clears the indicator and restores the arrow's color
 * from Awake.
 */
using UnityEngine;

public class FriendlyUnitOverrideArrow : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer arrowSprite;
    [SerializeField]
    private Color alertColor;

    private FoodStation station;
    private Color normalColor;

    private void Awake()
    {
        station = GetComponent<FoodStation>();
        normalColor = arrowSprite.color;
    }

    private void OnGrabbableAdded(MouseGrabbable grabbable)
    {
        station.OverrideIndicator = null;
        arrowSprite.color = normalColor;
    }

    private void OnGrabbableRemoved(MouseGrabbable grabbable)
    {
        FoodController controller = grabbable.GetComponent<FoodController>();
        // Grabbables without a FoodController, or food with ammo left, leave the arrow unchanged.
        if (controller != null && controller.food.Ammo <= 0)
        {
            station.OverrideIndicator = true;
            arrowSprite.color = alertColor;
        }
    }
}
