/*
 * When OnGrab runs, it restarts the shared cut-line blink timer from the current time.
 */
using UnityEngine;

public class ResetCutLineOnGrab : MonoBehaviour
{
	private void OnGrab()
	{
		CuttableDuplicate.BlinkStartTime = Time.time;
	}
}
