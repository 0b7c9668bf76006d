/*
 * Each frame it copies the food's name/description and stats strings into the grabbable
 * description. SetText runs only when either string changes, so a visible bubble is re-shown only
 * on real changes.
 */
using UnityEngine;

public class FoodDescriptionShowBubble : MonoBehaviour
{
	[SerializeField] private GrabbableDescription grabbableDescription;
	[SerializeField] private FoodController foodController;

	private void Update()
	{
		var text = foodController.food.GetNameDescriptionString();
		var statText = foodController.food.GetStatsString();
		if (!text.Equals(grabbableDescription.GetText()) ||
			!statText.Equals(grabbableDescription.GetStatText())) {
			grabbableDescription.SetText(text, statText);
		}
	}
}
