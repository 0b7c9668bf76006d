using System.Linq;
using UnityEngine;

/// <summary>
/// Follows the cursor and moves grabbables between stations: left click grabs, drops and swaps,
/// right click lets go or sends a station's item to the inventory.
/// </summary>
public class MouseController : MonoBehaviour
{
    public static MouseController instance;

    public MouseGrabbable CurrentGrabbable { get; private set; }
    public MouseGrabbable HoveringGrabbable { get; private set; }
    public FoodStation HoveringStation { get; private set; }

    /// <summary>
    /// The station the held item was taken from, where a right click puts it back.
    /// </summary>
    private FoodStation grabbedFrom;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        transform.position = CameraHelper.getCursorPosition();
        UpdateHovering();

        if (Input.GetMouseButtonDown(0))
        {
            if (HoveringStation != null && HoveringStation.ForceRightClick)
            {
                AttemptRightClick();
            }
            else
            {
                LeftClick();
            }
        }
        else if (Input.GetMouseButtonDown(1))
        {
            AttemptRightClick();
        }
    }

    private void UpdateHovering()
    {
        HoveringGrabbable = null;
        HoveringStation = null;
        // A zero direction queries the point under the cursor; disabled colliders are not hit.
        foreach (RaycastHit2D hit in Physics2D.RaycastAll(transform.position, Vector2.zero))
        {
            MouseGrabbable grabbable = hit.collider.GetComponent<MouseGrabbable>();
            if (HoveringGrabbable == null && grabbable != null && grabbable != CurrentGrabbable)
            {
                HoveringGrabbable = grabbable;
            }
            FoodStation station = hit.collider.GetComponent<FoodStation>();
            if (HoveringStation == null && station != null)
            {
                HoveringStation = station;
            }
        }
    }

    private void LeftClick()
    {
        if (CurrentGrabbable == null)
        {
            if (CanGrab(HoveringGrabbable))
            {
                Grab(HoveringGrabbable);
            }
            else if (HoveringGrabbable == null && HoveringStation != null)
            {
                MouseGrabbable fromStation = HoveringStation.GetGrabbableFromStationClick();
                if (CanGrab(fromStation))
                {
                    Grab(fromStation);
                }
            }
        }
        else if (HoveringStation != null)
        {
            if (HoveringStation.IsCompatibleAndCanAccept(CurrentGrabbable))
            {
                Release(HoveringStation);
            }
            else if (HoveringStation.IsCompatibleWith(CurrentGrabbable))
            {
                MouseGrabbable swap = HoveringStation.GetGrabbableForSwap(CurrentGrabbable);
                if (CanGrab(swap))
                {
                    FoodStation station = HoveringStation;
                    MouseGrabbable held = CurrentGrabbable;
                    // The station's item leaves first, so the station can take the held one.
                    Grab(swap);
                    held.Release(station, false);
                }
            }
        }
    }

    /// <summary>
    /// Holding: lets go, back into the station it came from or where it is. Empty hands on a
    /// station: sends its item to the first inventory station that takes it.
    /// </summary>
    public void AttemptRightClick()
    {
        if (CurrentGrabbable != null)
        {
            bool canGoBack = grabbedFrom != null && grabbedFrom.IsCompatibleAndCanAccept(CurrentGrabbable);
            Release(canGoBack ? grabbedFrom : null);
        }
        else if (HoveringStation != null && HoveringStation.CanRightClick)
        {
            MouseGrabbable grabbable = HoveringStation.MouseGrabbables.FirstOrDefault();
            if (CanGrab(grabbable))
            {
                FoodStation inventoryStation = Inventory.instance.Stations.FirstOrDefault(a => a.IsCompatibleAndCanAccept(grabbable));
                if (inventoryStation != null)
                {
                    grabbable.Grab();
                    grabbable.Release(inventoryStation, false);
                }
            }
        }
    }

    private bool CanGrab(MouseGrabbable grabbable)
    {
        return grabbable != null && grabbable.enabled && grabbable.EnableGrab &&
            (grabbable.CurrentStation == null || grabbable.CurrentStation.CanRemoveGrabbable(grabbable));
    }

    private void Grab(MouseGrabbable grabbable)
    {
        grabbedFrom = grabbable.CurrentStation;
        grabbable.Grab();
        CurrentGrabbable = grabbable;
    }

    private void Release(FoodStation station)
    {
        MouseGrabbable grabbable = CurrentGrabbable;
        CurrentGrabbable = null;
        grabbable.Release(station, false);
    }
}
