/*
 * Plays the Enable trigger each time the object is enabled and the Blink trigger blinkDelay
 * seconds later. Disabling cancels a pending blink and clears both triggers so neither carries
 * over to the next enable.
 */
using UnityEngine;

public class BlinkingUIItem : MonoBehaviour
{
	[SerializeField] private Animator rigAnimator;

	[SerializeField] private float blinkDelay = 0.5f;
	
	private void OnEnable()
	{
		CancelInvoke();
		rigAnimator.ResetTrigger("Blink");
		rigAnimator.SetTrigger("Enable");
		Invoke("Blink", blinkDelay);
	}

	private void Blink()
	{
		rigAnimator.SetTrigger("Blink");
	}

	private void OnDisable()
	{
		CancelInvoke();
		rigAnimator.ResetTrigger("Blink");
		rigAnimator.ResetTrigger("Enable");

	}
}
