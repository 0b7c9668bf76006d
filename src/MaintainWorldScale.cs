/*
 * Each late frame it multiplies localScale by initial over current world x scale. For example, if
 * a parent doubles, the factor is 0.5, so the starting world size is kept.
 */
using UnityEngine;

public class MaintainWorldScale : MonoBehaviour
{
	Vector3 initialLossy;

	void Awake()
	{
		initialLossy = transform.lossyScale;
	}

	private void LateUpdate()
	{
		if (!MathHelper.Approximately(transform.lossyScale.x, initialLossy.x, 0.001f))
		{
			var diff = initialLossy.x / transform.lossyScale.x;
			transform.localScale *= diff;
		}
	}
}
