/*
 * Each frame it shows the indicator only while the station can be stirred and the mouse holds an
 * object tagged Spoon that is not already in a station. The indicator is toggled only on change.
 */
using UnityEngine;

public class SpoonIndicator : MonoBehaviour
{
	[SerializeField] private CookingStation station;
	[SerializeField] private GameObject indicatorObject;

	private void Update()
	{
		var active = station.CanBeStirred() && MouseController.instance.CurrentGrabbable != null && MouseController.instance.CurrentGrabbable.tag.Equals("Spoon");
		if (active && MouseController.instance.CurrentGrabbable.GetComponent<Spoon>().CurrentStation != null) active = false;

		if (indicatorObject.activeInHierarchy != active) {
			indicatorObject.SetActive(active);
		}
	}
}
