/*
 * Cooks the single item it holds and grades it when taken out. While an item sits on the station,
 * progress grows each frame at cookSpeed scaled by CookSpeedMult, and the progress bar and the
 * rig's "Cooking" flag follow whether anything is held. When an item is removed, the accumulated
 * progress picks between burnt and cooked and sets the food's damage through Prepare. Progress
 * then starts over at zero for the next item.
 */
using System.Linq;
using UnityEngine;

public class CookingStation : FoodStation
{
    /// <summary>
    /// Spoon raises this while stirring and puts it back to 1 on release; any value above 1 also
    /// switches on the fast-cook particle emission.
    /// </summary>
    public float CookSpeedMult { get; set; } = 1;
    [SerializeField]
    private float cookSpeed;
    [SerializeField]
    private ProgressBar progressBar;
    [SerializeField]
    private Animator rigAnimator;
    [SerializeField]
    private FoodData.State cookedState;
    [SerializeField]
    private int cookedDamage = 15;
    [SerializeField]
    private int burntDamage;
    [SerializeField]
    private StatusEffect[] burntEffects;
    [SerializeField]
    private bool canOverCook = true;
    [SerializeField]
    private bool disableStir;
    [SerializeField]
    private float overshootDropoff = 1.5f;
    [SerializeField]
    private float undershootMult = 0.5f;
    [SerializeField]
    private float undershootDropoff = 4f;
    [SerializeField]
    private float minOverShootMult = 0.3f;
    [SerializeField]
    private ParticleSystem fastCookParticles;

    /// <summary>
    /// 1 means fully cooked and 2 or more means burnt; it only grows while an item is held and goes
    /// back to 0 on every successful removal.
    /// </summary>
    private float progress;

    protected override void Update()
    {
        base.Update();
        bool cooking = IsCooking;
        progressBar.gameObject.SetActive(cooking);
        rigAnimator.SetBool("Cooking", cooking);
        if (cooking)
        {
            // For example, with cookSpeed 0.5 and a multiplier of 1, an item reaches full cook
            // after 2 seconds and burns after 4.
            progress += cookSpeed * Time.deltaTime * CookSpeedMult;
            if (!canOverCook)
            {
                // Capping at 1 means removal always lands in the full-damage branch and never
                // burns.
                progress = Mathf.Min(progress, 1);
            }
            progressBar.Progress = progress;
        }
        if (fastCookParticles != null)
        {
            ParticleSystem.EmissionModule emissionModule = fastCookParticles.emission;
            emissionModule.enabled = CookSpeedMult > 1f;
        }
    }

    public override bool RemoveGrabbable(MouseGrabbable grabbable)
    {
        bool result = base.RemoveGrabbable(grabbable);
        if (result)
        {
            FoodController foodController = grabbable.GetComponent<FoodController>();
            if (foodController != null)
            {
                if (progress >= 2)
                {
                    foodController.Prepare(FoodData.State.Burnt, burntDamage, burntEffects);
                }
                else if (progress < 1)
                {
                    // With the defaults (undershootDropoff 4, cookedDamage 15), progress 0.9 gives
                    // 1 - 4 * 0.1 = 0.6, so 15 * 0.6 = 9 damage.
                    float dropOff = 1 - undershootDropoff * (1 - progress);
                    // At progress 0.75 or below with the default drop-off the factor reaches 0 or
                    // less, so Prepare is not called and the food stays unprepared.
                    if (dropOff > 0)
                    {
                        foodController.Prepare(cookedState, (int)Mathf.Ceil(cookedDamage * dropOff));
                    }
                }
                else
                {
                    float dropOff = 1 - overshootDropoff * (progress - 1);
                    // With the defaults, progress 1.2 gives 1 - 1.5 * 0.2 = 0.7, so ceil(10.5) =
                    // 11 damage; progress 1.8 would give -0.2, which is raised to the 0.3 floor,
                    // so ceil(4.5) = 5.
                    dropOff = Mathf.Clamp(dropOff, minOverShootMult, 1);
                    foodController.Prepare(cookedState, (int)Mathf.Ceil(cookedDamage * dropOff));
                }
            }
            progress = 0;
        }
        return result;
    }

    public virtual bool CanBeStirred()
    {
        if (disableStir)
        {
            return false;
        }
        return mouseGrabbables.Any();
    }

    public override bool CanAcceptGrabbable(MouseGrabbable grabbable)
    {
        // The station holds at most one item at a time.
        return !mouseGrabbables.Any();
    }

    public override MouseGrabbable GetGrabbableForSwap(MouseGrabbable newGrabbable)
    {
        return mouseGrabbables.FirstOrDefault();
    }

    private bool IsCooking => mouseGrabbables.Any();
}
