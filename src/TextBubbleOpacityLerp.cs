/*
 * Fades the image's alpha toward offOpacity while any registered script holds transparency, and
 * toward onOpacity otherwise. Holds are keyed per script, so each caller sets or releases its own
 * without affecting the others.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TextBubbleOpacityLerp : MonoBehaviour
{
	[SerializeField] private Image image;
	[SerializeField] private float onOpacity = 1;
	[SerializeField] private float offOpacity = 0.2f;
	[SerializeField] private float lerpSpeed = 4;

	private Dictionary<MonoBehaviour, bool> transparencyHolds;

	public void SetTransparencyHold(MonoBehaviour holdScript, bool hold)
	{
		transparencyHolds[holdScript] = hold;
	}

	public bool HasTransparencyHold(MonoBehaviour holdScript)
	{
		return transparencyHolds.ContainsKey(holdScript) && transparencyHolds[holdScript];
	}

	private void Awake()
	{
		transparencyHolds = new Dictionary<MonoBehaviour, bool>();
	}

	private void Update()
	{
		// A released hold keeps a false entry, which Any ignores.
		var goal = transparencyHolds.Any(a => a.Value) ? offOpacity : onOpacity;
		if (!MathHelper.Approximately(image.color.a, goal, 0.01f)) {
			var color = image.color;
			// The alpha moves lerpSpeed per second; with 4, a full fade from 1 to 0.2 takes about
			// 0.2 seconds.
			color.a = Mathf.MoveTowards(color.a, goal, lerpSpeed * Time.deltaTime);
			image.color = color;
		}
	}
}
