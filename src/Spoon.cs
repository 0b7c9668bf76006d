/*
 * Stirs a cooking station while the spoon is held. Pressing the mouse over a station that can be
 * stirred selects it. Then the spoon's angular speed around that station is mapped to the
 * station's CookSpeedMult. Releasing the mouse or dropping the spoon resets the multiplier to 1
 * and clears the selection.
 */
using UnityEngine;

public class Spoon : MonoBehaviour
{
    public CookingStation CurrentStation { get; private set; }
    [SerializeField]
    private float maxSpeed;
    [SerializeField]
    private float maxSpeedCookMult;
    [SerializeField]
    private LayerMask stationMask;

    private bool enable;
    private float lastAngle;

    void Update()
    {
        if (enable)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = MainCameraSingleton.instance.ScreenPointToRay(Input.mousePosition);
                // Only colliders on stationMask layers are hit.
                RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity, stationMask);
                if (hit)
                {
                    CookingStation newStation = hit.collider.GetComponent<CookingStation>();
                    if (newStation != null && newStation.CanBeStirred())
                    {
                        CurrentStation = newStation;
                    }
                }
            }

            if (Input.GetMouseButtonUp(0) && CurrentStation != null)
            {
                ReleaseStation();
            }

            if (CurrentStation != null)
            {
                float angle = GetAngle();
                // Angular speed is capped at maxSpeed, so the multiplier never exceeds
                // maxSpeedCookMult.
                float speed = Mathf.Min(Mathf.Abs(MathHelper.getAngleDifference(angle, lastAngle)) / Time.deltaTime, maxSpeed);
                // The multiplier is linear between 1 and maxSpeedCookMult. For example, with
                // maxSpeed 720 and maxSpeedCookMult 3, stirring at 360 gives Lerp(1, 3, 0.5) = 2.
                float cookSpeedMult = Mathf.Lerp(1, maxSpeedCookMult, speed / maxSpeed);
                CurrentStation.CookSpeedMult = cookSpeedMult;
                lastAngle = angle;
            }
        }
    }

    private void ReleaseStation()
    {
        // The multiplier is restored before the reference is cleared, so the station doesn't keep
        // cooking at stir speed.
        CurrentStation.CookSpeedMult = 1;
        CurrentStation = null;
    }

    private void OnGrab()
    {
        enable = true;
    }

    private void OnRelease(MouseGrabbable.StationWrapper stationInfo)
    {
        enable = false;
        if (CurrentStation != null)
        {
            ReleaseStation();
        }
    }

    private float GetAngle()
    {
        // This is the angle of the vector from the spoon to the station's center.
        return MathHelper.getAngle(CurrentStation.transform.position - transform.position);
    }
}
