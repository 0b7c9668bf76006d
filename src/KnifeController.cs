/*
 * Mirrors the cut region's cooldown onto the rig animator. In LateUpdate it tints the knife with
 * disabledColor when it can't be used: either it isn't held and can't be taken from its utensil
 * station, or the cutting board is empty.
 */
using System.Linq;
using UnityEngine;

public class KnifeController : MonoBehaviour
{
    [SerializeField]
    private FoodCutRegion cutRegion;
    [SerializeField]
    private Animator rigAnimator;
    [SerializeField]
    private SpriteRenderer knifeRenderer;
    [SerializeField]
    private Color disabledColor;
    [SerializeField]
    private MouseGrabbable grabbable;
    [SerializeField]
    private FoodStation utensilStation;
    [SerializeField]
    private FoodStation boardStation;

    void Update()
    {
        rigAnimator.SetBool("Cooldown", cutRegion.IsInCooldown);
    }

    private void LateUpdate()
    {
        if ((MouseController.instance.CurrentGrabbable != grabbable && !utensilStation.CanRemoveGrabbable(grabbable)) ||
                !boardStation.MouseGrabbables.Any())
        {
            // This only applies the disabled tint; nothing here restores another color.
            knifeRenderer.color = disabledColor;
        }
    }
}
