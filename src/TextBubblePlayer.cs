/*
 * Drives one text bubble. Show writes the main text, spreads stat lines across several text
 * components, forces layout rebuilds and sets the animator's Show bool; Hide clears that bool. A
 * static list of every started bubble answers whether any bubble, or any other bubble, is shown.
 * Each late frame it can hold its world scale. It then resets the sprite to its starting local
 * position and pushes it inside the top and side limits, asking the opacity fader to fade while it
 * is pushed down.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextBubblePlayer : MonoBehaviour
{
	public bool Shown { get; private set; }

	[SerializeField] private Animator rigAnimator;
	[SerializeField] private TextMeshProUGUI tmpComponent;

	[SerializeField] private TextBubbleOpacityLerp opacityLerp;

	[SerializeField] private float maxTopY = 5;
	[SerializeField] private float maxEdgeX = 8.888889f;

	[SerializeField] private HorizontalLayoutGroup[] horizontalLayoutGroups;
	[SerializeField] private VerticalLayoutGroup[] verticalLayoutGroups;

	[SerializeField] private bool keepWorldScale;
	[SerializeField] private Image sprite;

	[SerializeField] private TextMeshProUGUI[] statTmpComponents;
	[SerializeField] private bool flipPositionCalculations;

	string goalText;

	private Vector3 initialLocalScale;
	private Vector3 initialLossyScale;
	private Vector3 initialSpriteLocalPos;
	
	private static List<TextBubblePlayer> masterList;

	private void Awake()
	{
		goalText = "Lorem Ipsum Bitch (please don't see this debug text I could lose my job)";
		// Created once, so bubbles that woke earlier stay listed.
		if (masterList == null) masterList = new List<TextBubblePlayer>();
		// These starting scales feed the keepWorldScale correction in LateUpdate.
		initialLocalScale = transform.localScale;
		initialLossyScale = transform.lossyScale;

		initialSpriteLocalPos = sprite.transform.localPosition;
	}

	private void Start()
	{
		// Added in Start, once Awake has created the list.
		masterList.Add(this);
	}

	public static bool IsAnyTextBubbleShowing()
	{
		foreach (var bubble in masterList)
		{
			// The null check skips destroyed bubbles still in the list. Inactive or disabled
			// bubbles count as not showing.
			if (bubble != null && bubble.isActiveAndEnabled && bubble.Shown) return true;
		}

		return false;
	}
	
	public static bool IsAnyOtherTextBubbleShowing(TextBubblePlayer player)
	{
		foreach (var bubble in masterList)
		{
			if (bubble != null && bubble != player && bubble.isActiveAndEnabled && bubble.Shown) return true;
		}

		return false;
	}

	public void Show(string text, string statText)
	{
		tmpComponent.SetText(text);
		// When statText is empty, the stat components keep their previous text.
		if (!string.IsNullOrEmpty(statText)) {
			var statLinesFull = statText.Trim().Split('\n');
			// The -0.2 lets a fraction just over a whole number round down. For example, 5 lines
			// over 2 components gives 2.5 - 0.2 = 2.3, which rounds up to 3 rows.
			var statLinesPerTmpComponentRoundUp = Mathf.CeilToInt(statLinesFull.Length / (float)statTmpComponents.Length - 0.2f);
			for (int i = 0; i < statTmpComponents.Length; i++) {
				var componentText = "";
				for (int j = 0; j < statLinesPerTmpComponentRoundUp; j++) {
					var index = j * statTmpComponents.Length + i;
					if (index < statLinesFull.Length && !string.IsNullOrEmpty(statLinesFull[index])) {
						componentText += "\n" + statLinesFull[index];
					}
				}
				// Trim drops the leading newline added before the first line.
				componentText = componentText.Trim();
				statTmpComponents[i].SetText(componentText);
			}
		}

		// Each group is toggled after a canvas update so it recomputes layout for the new text
		// sizes within this frame.
		foreach (var group in verticalLayoutGroups) {
			Canvas.ForceUpdateCanvases();
			group.enabled = false;
			group.enabled = true;
		}
		foreach (var group in horizontalLayoutGroups) {
			Canvas.ForceUpdateCanvases();
			group.enabled = false;
			group.enabled = true;
		}

		rigAnimator.SetBool("Show", true);
		Shown = true;
	}

	public void Hide()
	{
		rigAnimator.SetBool("Show", false);
		Shown = false;
	}

	private void LateUpdate()
	{
		if (keepWorldScale)
		{
			var diff = initialLossyScale.x / transform.lossyScale.x;
			var goal = transform.localScale * diff;
			if (!MathHelper.Approximately(transform.localScale.x, goal.x, 0.0002f)) {
				// An infinite step makes MoveTowards land straight on the goal.
				transform.localScale = Vector3.MoveTowards(transform.localScale, goal, Mathf.Infinity);
			}
		}

		var currLossy = sprite.transform.lossyScale;
		// Resetting the position first keeps clamp shifts from piling up across frames.
		sprite.transform.localPosition = initialSpriteLocalPos;

		var totalHeight = sprite.rectTransform.rect.height * currLossy.y;
		// Y constraints
		if (sprite.transform.position.y + totalHeight > maxTopY) {
			// For example, a sprite at world y 4 with height 1.5 and maxTopY 5 moves down 0.5.
			var diff = sprite.transform.position.y + totalHeight - maxTopY;
			sprite.transform.Translate(Vector3.down * diff);
			// Hold transparency while the bubble is pushed down, and release it otherwise.
			opacityLerp.SetTransparencyHold(this, true);
		}
		else {
			opacityLerp.SetTransparencyHold(this, false);
		}

		// X constraint
		var totalWidth = sprite.rectTransform.rect.width * currLossy.x;
		// The side check treats the position as the sprite's centre, so it uses half the width,
		// while the top check uses the full height.
		if (sprite.transform.position.x + totalWidth / 2 > maxEdgeX) {
			var diff = sprite.transform.position.x + totalWidth / 2 - maxEdgeX;
			if (!flipPositionCalculations) {
				// Translate works in the sprite's own axes by default, and
				// flipPositionCalculations reverses the direction.
				sprite.transform.Translate(Vector3.left * diff);
			}
			else {
				sprite.transform.Translate(Vector3.right * diff);
			}
		}
		else if (sprite.transform.position.x - totalWidth / 2 < -maxEdgeX) {
			// Here diff is negative, so a move left by diff shifts right. For example, centre
			// -8.5, width 2 and maxEdgeX 8.888889 give diff ≈ -0.61.
			var diff = sprite.transform.position.x - totalWidth / 2 + maxEdgeX;
			if (!flipPositionCalculations) {
				sprite.transform.Translate(Vector3.left * diff);

			}
			else {
				sprite.transform.Translate(Vector3.right * diff);
			}
		}

	}
}
