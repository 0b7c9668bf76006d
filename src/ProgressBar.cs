using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
	[SerializeField] private bool showAtZero = true;
	[SerializeField] private bool showAtOne = true;
	[SerializeField] private GameObject baseObject;

	// Bar should be made of one or more Image components set to Fill, and if overshoot, one of them set to BadFill
	[SerializeField] private Image progressImage;
	[SerializeField] private Image overshootImage;

	public float Progress { get; set; }

	private void LateUpdate()
	{
		// At exactly 1 the bar hides unless showAtOne is set; at exactly 0 it hides unless
		// showAtZero is set.
		var shouldBeOn = showAtOne || Progress < 1;
		shouldBeOn = shouldBeOn && (showAtZero || Progress > 0);
		
		if (baseObject.activeInHierarchy != shouldBeOn) {
			baseObject.SetActive(shouldBeOn);
		}

		if (baseObject.activeInHierarchy) {
			if (progressImage != null) {
				progressImage.fillAmount = Mathf.Clamp(Progress, 0, 1);
			}

			if (overshootImage != null) {
				// Progress above 1 fills the overshoot image; 1.3 fills it to 0.3 while the main
				// fill stays full.
				overshootImage.fillAmount = Mathf.Clamp(Progress - 1, 0, 1);
			}
		}
	}
}
