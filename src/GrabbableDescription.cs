/*
 * Each frame it decides whether this grabbable's bubble should be shown and calls Show or Hide
 * only when that decision changes. The bubble shows on hover with an empty hand, and optionally
 * while this item is held. It is suppressed once the held item has moved showWhileGrabDistance
 * from where the mouse was while it was not held, while it sits in a station unless allowed, or
 * while other bubbles play unless allowed.
 */
using UnityEngine;

public class GrabbableDescription : MonoBehaviour
{
	[SerializeField] private MouseGrabbable grabbable;
	[SerializeField] private TextBubblePlayer player;
	[SerializeField] private bool showWhileOtherBubblesPlay = true;
	[Multiline]
	[SerializeField] private string text;
	[SerializeField] private string statText;
	[SerializeField] private bool showWhileGrabbed;
	[SerializeField] private float showWhileGrabDistance;
	[SerializeField] private bool showWhileInStation;
	private Vector3 lastNonHeldPosition;
	private bool hasTravelledTooFar;

	private void Start()
	{
		lastNonHeldPosition = MouseController.instance.transform.position;
	}

	private void Update()
	{
		// Determine distance
		if (MouseController.instance.CurrentGrabbable != grabbable) {
			// While the item is not held, the reference point follows the mouse and the flag
			// clears, so distance is measured from the pick-up spot.
			RefreshDistanceCooldown();
		}
		else {
			// Check for distance
			if ((MouseController.instance.transform.position - lastNonHeldPosition).magnitude >= showWhileGrabDistance) {
				// The flag stays set until the item is no longer held or RefreshDistanceCooldown
				// is called.
				hasTravelledTooFar = true;
			}
		}

		var shouldShow = MouseController.instance.CurrentGrabbable == null && MouseController.instance.HoveringGrabbable == grabbable;
		if (!shouldShow && showWhileGrabbed && MouseController.instance.CurrentGrabbable == grabbable) shouldShow = true;

		// Travelling too far overrides both hover and showWhileGrabbed.
		if (hasTravelledTooFar) shouldShow = false;
		if (grabbable.CurrentStation != null && !showWhileInStation) shouldShow = false;
		
		if (!showWhileOtherBubblesPlay && TextBubblePlayer.IsAnyOtherTextBubbleShowing(player)) {
			shouldShow = false;
		}

		if (shouldShow != player.Shown) {
			if (shouldShow) {
				player.Show(text, statText);
			}
			else {
				player.Hide();
			}
		}
	}

	public void RefreshDistanceCooldown()
	{
		hasTravelledTooFar = false;
		lastNonHeldPosition = MouseController.instance.transform.position;
	}

	public void SetText(string text, string statText = "")
	{
		this.text = text;
		this.statText = statText;
		// A visible bubble gets the new text at once. A hidden one gets it the next time Update
		// shows it.
		if (player.Shown) {
			player.Show(text, statText);
		}
	}

	public string GetText() => text;
	public string GetStatText() => statText;
}
