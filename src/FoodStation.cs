/*
 * Abstract base for places that hold grabbable items, such as boards, pans or units. A grabbable
 * fits when its CompatibleStations mask has this station's type and, for food, when its category
 * and state pass the station's masks; subclasses add CanAcceptGrabbable and choose which item to
 * swap. While the mouse holds an item, Update sets the indicator animator's "Show" flag from that
 * check, the arrow restrictions and OverrideIndicator. AddGrabbable and RemoveGrabbable keep the
 * held list, toggle the plate sprite when hidePlate is set, and broadcast OnGrabbableAdded or
 * OnGrabbableRemoved to this object and its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class FoodStation : MonoBehaviour
{
    /// <summary>
    /// Each value is one bit, so a mask can name several station types joined with |.
    /// </summary>
    [Flags]
    public enum StationType
    {
        /// <summary>
        /// HasFlag with None is always true, so a station of type None passes the
        /// CompatibleStations check for every grabbable.
        /// </summary>
        None = 0,
        CuttingBoard = 1 << 0,
        Pan = 1 << 1,
        KnifeHolder = 1 << 2,
        Inventory = 1 << 3,
        TrashCan = 1 << 4,
        Microwave = 1 << 5,
        Pot = 1 << 6,
        Spawn = 1 << 7,
        Unit = 1 << 8
    }

    [SerializeField]
    private StationType type;
    public StationType Type { get => this.type; }

    [SerializeField]
    private bool useSnapGoalTransform = true;
    [SerializeField]
    private float snapScaleMultGoal = 1f;

    [SerializeField]
    private Animator indicatorAnimator;

    /// <summary>
    /// None means no restriction; otherwise the indicator is hidden for food outside these
    /// categories or states even when the station can accept it.
    /// </summary>
    [SerializeField]
    private FoodData.FoodCategory restrictArrowCategory;
    [SerializeField]
    private FoodData.State restrictArrowState;

    [SerializeField]
    private TextBubblePlayer bubblePlayer;

    [SerializeField]
    private Transform overrideSnapGoalTransform;

    [SerializeField]
    private Transform grabbableParent;
    public Transform GrabbableParent { get => this.grabbableParent; }

    [SerializeField]
    private bool foodOnly = false;
    [SerializeField]
    private bool hidePlate = false;

    /// <summary>
    /// As with the arrow masks, None accepts every category or state; a state mask of two states
    /// accepts food in either one.
    /// </summary>
    [SerializeField]
    private FoodData.FoodCategory compatibleFoodCategories;
    [SerializeField]
    private FoodData.State compatibleFoodStates;

    protected List<MouseGrabbable> mouseGrabbables;
    [SerializeField]
    protected List<MouseGrabbable> initialGrabbables;

    [SerializeField]
    private bool forceRightClick = false;

    [SerializeField]
    private bool canClickOnStationToRetrieve = true;
    [SerializeField]
    private bool canRightClick = true;

    public bool CanRightClick { get => this.canRightClick; }

    public bool ForceRightClick { get => forceRightClick; }

    public List<MouseGrabbable> MouseGrabbables { get => mouseGrabbables; }

    /// <summary>
    /// When set, it replaces the computed indicator value; null leaves the computed value in place.
    /// </summary>
    public bool? OverrideIndicator { get; set; }

    public virtual Transform GetSnapGoalTransform(MouseGrabbable grabbable)
    {
        // Null means no snap target.
        if (!this.useSnapGoalTransform)
        {
            return null;
        }

        if(this.overrideSnapGoalTransform != null)
        {
            return this.overrideSnapGoalTransform;
        }
        return this.transform;
    }

    public virtual float GetScaleMultGoal()
    {
        return snapScaleMultGoal;
    }

    protected virtual void Awake()
    {
        // Created only if not already set; Start, which runs after Awake, then releases the
        // initial grabbables into this station.
        if (mouseGrabbables == null)
        {
            mouseGrabbables = new List<MouseGrabbable>();
        }
    }

    protected virtual void Start()
    {
        foreach (MouseGrabbable grabbable in this.initialGrabbables)
        {
            grabbable.Release(this, true);
        }
    }

    protected virtual void Update()
    {
        if (this.indicatorAnimator != null)
        {
            // The indicator stays hidden while a text bubble is shown, even for a compatible item.
            bool showIndicator = MouseController.instance.CurrentGrabbable != null && this.IsCompatibleAndCanAccept(MouseController.instance.CurrentGrabbable) && (bubblePlayer == null || !bubblePlayer.Shown);
            if (showIndicator)
            {
                FoodController foodController = MouseController.instance.CurrentGrabbable.foodController;
                if (foodController != null)
                {
                    if (this.restrictArrowCategory != FoodData.FoodCategory.None && !this.restrictArrowCategory.HasFlag(foodController.food.GetCategory()))
                    {
                        showIndicator = false;
                    }
                    else if (this.restrictArrowState != FoodData.State.None && !this.restrictArrowState.HasFlag(foodController.food.GetState()))
                    {
                        showIndicator = false;
                    }
                }
            }

            if (this.OverrideIndicator != null)
            {
                showIndicator = (bool)this.OverrideIndicator;
            }
            this.indicatorAnimator.SetBool("Show", showIndicator);
        }
    }

    public bool IsCompatibleAndCanAccept(MouseGrabbable grabbable)
    {
        return this.IsCompatibleWith(grabbable) && CanAcceptGrabbable(grabbable);
    }

    public bool IsCompatibleWith(MouseGrabbable grabbable)
    {
        if (!grabbable.CompatibleStations.HasFlag(this.type))
        {
            return false;
        }

        FoodController grabbableFoodController = grabbable.foodController;

        if (grabbableFoodController != null)
        {
            if (this.compatibleFoodCategories != FoodData.FoodCategory.None && !this.compatibleFoodCategories.HasFlag(grabbableFoodController.food.GetCategory()))
            {
                return false;
            }

            if (this.compatibleFoodStates != FoodData.State.None && !this.compatibleFoodStates.HasFlag(grabbableFoodController.food.GetState()))
            {
                return false;
            }
        }
        else if (foodOnly)
        {
            // Non-food grabbables pass unless foodOnly is set.
            return false;
        }

        return true;
    }

    public virtual MouseGrabbable GetGrabbableFromStationClick() {
        if (!this.canClickOnStationToRetrieve)
        {
            return null;
        }
        if (this.mouseGrabbables.Any())
        {
            // Returns the earliest added item still held, or null when the list is empty or
            // station clicks are disabled.
            return this.mouseGrabbables.FirstOrDefault();
        }
        return null;
    }

    public abstract bool CanAcceptGrabbable(MouseGrabbable grabbable);

    public abstract MouseGrabbable GetGrabbableForSwap(MouseGrabbable newGrabbable);

    public virtual void AddGrabbable(MouseGrabbable grabbable)
    {
        if (this.hidePlate && grabbable.foodController != null)
        {
            grabbable.foodController.PlateSprite.enabled = false;
        }
        mouseGrabbables.Add(grabbable);
        // Sent as a message, so children without an OnGrabbableAdded method are ignored.
        this.BroadcastMessage("OnGrabbableAdded", grabbable, SendMessageOptions.DontRequireReceiver);
    }
    public virtual bool RemoveGrabbable(MouseGrabbable grabbable)
    {
        if (this.hidePlate && grabbable.foodController != null)
        {
            grabbable.foodController.PlateSprite.enabled = true;
        }
        bool removed = mouseGrabbables.Remove(grabbable);
        // Broadcast even when the item was not in the list; the return value tells the caller
        // whether it was.
        this.BroadcastMessage("OnGrabbableRemoved", grabbable, SendMessageOptions.DontRequireReceiver);
        return removed;
    }

    public virtual bool CanRemoveGrabbable(MouseGrabbable grabbable)
    {
        return true;
    }
}
