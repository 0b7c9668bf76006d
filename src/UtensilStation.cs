/*
 * A station holding a fixed set of utensils, each snapping to its own goal. It becomes usable only
 * while the board station holds something. Each frame it sets its collider, the utensils'
 * grabbables and the guiding arrow from that, and turns off the board's collider while a utensil
 * is held. Adding a utensil re-enables the board collider and a successful removal disables it.
 * The knife cannot be taken while the board holds food of a category outside knifeCompatibleFoods.
 */
using UnityEngine;
using System.Linq;

public class UtensilStation : FoodStation
{
	[System.Serializable]
	public class Utensil
	{
		[SerializeField] private MouseGrabbable grabbable;
		[SerializeField] private Transform snapGoal;

		public MouseGrabbable Grabbable => grabbable;
		public Transform SnapGoal => snapGoal;
	}

	//UI Concepts
	// Arrow fades In and Out from one of the utensils to show that the holder is interactable
	[SerializeField] private Utensil[] utensils;
	[SerializeField] private Collider2D collider;
	[SerializeField] private Collider2D boardCollider;
	[SerializeField] private FoodStation boardStation;
	[SerializeField] private Animator arrowAnimator;
	[SerializeField] private MouseGrabbable knife;
	[SerializeField] private FoodData.FoodCategory knifeCompatibleFoods;
	private bool enable;

	protected override void Awake()
	{
		base.Awake();
		// The utensils count as the station's starting grabbables.
		initialGrabbables = utensils.Select(a => a.Grabbable).ToList();
	}
	protected override void Update()
	{
		base.Update();
		enable = boardStation.MouseGrabbables.Any();

		// The board collider is off while any utensil is in hand.
		boardCollider.enabled = !utensils.Any(a => a.Grabbable == MouseController.instance.CurrentGrabbable);
		collider.enabled = enable;

		bool showArrow = enable;
		// With an empty hand the arrow follows enable. Holding something that cannot go in a knife
		// holder hides it.
		if (MouseController.instance.CurrentGrabbable != null && !MouseController.instance.CurrentGrabbable.CompatibleStations.HasFlag(StationType.KnifeHolder)) {
			showArrow = false;
		}
		arrowAnimator.SetBool("Show", showArrow);

		foreach (var utensil in utensils) {
			utensil.Grabbable.enabled = enable;
		}
	}

	public override MouseGrabbable GetGrabbableFromStationClick()
	{
		// Clicks yield nothing while the board is empty.
		if (!enable) return null;
		return base.GetGrabbableFromStationClick();
	}

	public override bool CanAcceptGrabbable(MouseGrabbable grabbable)
	{
		return true;
	}

	public override MouseGrabbable GetGrabbableForSwap(MouseGrabbable newGrabbable)
	{
		return null;
	}

	public override Transform GetSnapGoalTransform(MouseGrabbable grabbable) {
		// Each utensil snaps to the goal paired with its own grabbable.
		return utensils.FirstOrDefault(a => a.Grabbable == grabbable).SnapGoal;
	}

	public override void AddGrabbable(MouseGrabbable grabbable)
	{
		base.AddGrabbable(grabbable);
		boardCollider.enabled = true;
	}

	public override bool CanRemoveGrabbable(MouseGrabbable grabbable)
	{
		// Only the board's first grabbable is checked. If its category is not in
		// knifeCompatibleFoods, the knife stays put.
		if (grabbable == knife && boardStation.MouseGrabbables.Any() && !knifeCompatibleFoods.HasFlag(boardStation.MouseGrabbables.FirstOrDefault().foodController.food.GetCategory()))
		{
			return false;
		}

		return base.CanRemoveGrabbable(grabbable);
	}

	public override bool RemoveGrabbable(MouseGrabbable grabbable)
	{
		var removed = base.RemoveGrabbable(grabbable);
		if (removed)
		{
			// Only a successful removal turns the board collider off. The next Update recomputes
			// it from whether a utensil is held.
			boardCollider.enabled = false;
		}
		return removed;
	}
}
