/*
 * Drives a friendly shooter. It reads the food on its station, fires that food at the first enemy
 * in range when the shot timer runs out, spends one ammo per shot and shows the ammo on a bar. A
 * fire-rate status on the food speeds up the timer. The position handle is grabbable and shown
 * only outside combat, and colors switch depending on whether food is loaded.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Linq;

public class FriendlyUnit : MonoBehaviour
{
    [SerializeField]
    private FoodStation station;
    [SerializeField]
    private MouseGrabbable grabbable;
    [SerializeField]
    private UnitFire unitFire;
    [SerializeField]
    private UnitFireRange fireRange;
    [SerializeField]
    private float shotTime;

    [SerializeField]
    private ProgressBar ammoBar;

    [SerializeField]
    private MouseGrabbable positionGrabbable;
    [SerializeField]
    private SpriteRenderer positionRenderer;
    [SerializeField]
    private Collider2D positionCollider;

    [SerializeField]
    private StatusEffectData fireRateData;
    [SerializeField]
    private float fireRateMultPerBuff = 0.05f;

    [SerializeField]
    private UnitColorController unitColorController;
    [SerializeField]
    private Color unitColorOn;
    [SerializeField]
    private Color unitColorOff;

    [SerializeField]
    private SpriteRenderer fireRangeRenderer;
    [SerializeField]
    private Color fireRangeColorOn;
    [SerializeField]
    private Color fireRangeColorOff;

    private float shotTimer;

    /// <summary>
    /// The first grabbable on the station supplies the food; an empty station means no food.
    /// </summary>
    public Food CurrentFood
    {
        get
        {
            if (!station.MouseGrabbables.Any())
                return null;
            return station.MouseGrabbables.FirstOrDefault().foodController.food;
        }
    }

    public FoodController CurrentFoodController
    {
        get
        {
            if (!station.MouseGrabbables.Any())
                return null;
            return station.MouseGrabbables.FirstOrDefault().foodController;
        }
    }

    void Start()
    {
        shotTimer = 0;
    }

    void Update()
    {
        // The rate multiplier speeds up the countdown, e.g. power 4 at 0.05 gives 1.2, so a 1
        // second shotTime passes in about 0.83 seconds.
        shotTimer -= Time.deltaTime * GetShotRateMult();
        // Clamped at zero so time spent without a target does not bank extra shots.
        shotTimer = Mathf.Max(shotTimer, 0);

        Food currentFood = CurrentFood;

        if (currentFood != null && fireRange.UnitsInSight.Any())
        {
            if (shotTimer <= 0)
            {
                unitFire.FireBulletAt(fireRange.UnitsInSight.FirstOrDefault().GetAimTransform(), currentFood);
                CurrentFoodController.DecreaseAmmo(1);
                // Because the timer was clamped at zero, this sets it to exactly shotTime.
                shotTimer += shotTime;
            }
        }

        if (ammoBar != null)
        {
            UpdateAmmoBar(currentFood);
        }

        // While combat runs and the mouse holds this unit's position handle, a right click is
        // forced through the mouse controller.
        if(CombatController.instance.IsInCombat && MouseController.instance.CurrentGrabbable == positionGrabbable)
        {
            MouseController.instance.AttemptRightClick();
        }

        positionGrabbable.EnableGrab = !CombatController.instance.IsInCombat;
        positionRenderer.enabled = !CombatController.instance.IsInCombat;
        positionCollider.enabled = !CombatController.instance.IsInCombat;
    }

    private void LateUpdate()
    {
        unitColorController.Color = CurrentFoodController != null ? unitColorOn : unitColorOff;
        fireRangeRenderer.color = CurrentFoodController != null ? fireRangeColorOn : fireRangeColorOff;
    }

    private void UpdateAmmoBar(Food food)
    {
        bool shouldBeActive = food != null;
        // SetActive is called only when the state changes.
        if (ammoBar.gameObject.activeInHierarchy != shouldBeActive)
            ammoBar.gameObject.SetActive(shouldBeActive);

        if (shouldBeActive)
        {
            // Cast to float so that, e.g., 3 of 10 ammo gives 0.3 instead of the integer 0.
            ammoBar.Progress = (float)food.Ammo / food.TotalAmmo;
        }
    }

    private float GetShotRateMult()
    {
        // Without food, or without a fire-rate status on it, the multiplier stays at 1.
        if (CurrentFood != null)
        {
            var status = CurrentFood.StatusEffects.FirstOrDefault(a => a.Data == fireRateData);
            if (status != null)
                return 1f + status.Power * fireRateMultPerBuff;
            return 1f;
        }
        return 1f;
    }
}
