/*
 * A three-state machine shows the description while a held grabbable hovers this station and the
 * station can accept it. Moving away without dropping hides the bubble, and returning shows it
 * again. After a drop on the station, the AwaitingMouseOff state keeps the bubble hidden until the
 * mouse leaves, even if an item is picked up over it.
 */
using UnityEngine;

public class StationDescriptionBubble : MonoBehaviour
{
	private enum State
	{
		Away,
		OnStation,
		AwaitingMouseOff
	}

	[SerializeField] private TextBubblePlayer textBubblePlayer;
	[SerializeField] private FoodStation station;
	[Multiline]
	[SerializeField] private string displayText;

	private State state;

	private void Update()
	{
		bool shouldShow = false;

		if (MouseController.instance.CurrentGrabbable != null && MouseController.instance.HoveringStation == station && MouseController.instance.HoveringStation.IsCompatibleAndCanAccept(MouseController.instance.CurrentGrabbable)
			&& state != State.AwaitingMouseOff) {
			state = State.OnStation;
			shouldShow = true;
		}
		else if (state == State.OnStation && MouseController.instance.CurrentGrabbable == null) {
			// Releasing the item here blocks the first branch until the mouse leaves the station.
			state = State.AwaitingMouseOff;
		}
		else if (state == State.AwaitingMouseOff && MouseController.instance.HoveringStation != station) {
			state = State.Away;
		}
		
		if (shouldShow && !textBubblePlayer.Shown) {
			textBubblePlayer.Show(displayText, "");
		}
		else if (!shouldShow && textBubblePlayer.Shown) {
			textBubblePlayer.Hide();
		}
	}
}
