/*
 * Each frame it shows or hides a bar for the food's remaining ammo. The bar is hidden when the
 * food's state is one of the disabledStates flags, when no ammo has been used, or when the
 * grabbable sits in a station whose type is in disableOn.
 */
using UnityEngine;

public class FoodAmmoProgressBar : MonoBehaviour
{
	[SerializeField] private FoodController foodController;
	[SerializeField] private MouseGrabbable mouseGrabbable;
	[SerializeField] private ProgressBar progressBar;

	[SerializeField] private FoodData.State disabledStates;
	[SerializeField] private FoodStation.StationType disableOn;
	private void Update()
	{

		var active = !disabledStates.HasFlag(foodController.food.GetState()) && foodController.food.DepletedAmmo > 0;
		if (mouseGrabbable.CurrentStation != null && disableOn.HasFlag(mouseGrabbable.CurrentStation.Type)) active = false;

		// The bar object is toggled only when the wanted state differs, not every frame.
		if (active != progressBar.isActiveAndEnabled) {
			progressBar.gameObject.SetActive(active);
		}

		if (active) {
			// The bar shows the ratio of current to total ammo; for example, 3 of 4 gives 0.75.
			progressBar.Progress = (float)foodController.food.Ammo / foodController.food.TotalAmmo;
		}
	}

}
