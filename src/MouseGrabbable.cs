using UnityEngine;

/// <summary>
/// Something the player can pick up with the mouse and put into compatible stations.
/// </summary>
public class MouseGrabbable : MonoBehaviour
{
    /// <summary>
    /// Sent with OnRelease; Station is null when let go outside a station.
    /// </summary>
    public class StationWrapper
    {
        public FoodStation Station { get; private set; }

        public StationWrapper(FoodStation station)
        {
            Station = station;
        }
    }

    [SerializeField]
    private FoodStation.StationType compatibleStations;
    public FoodStation.StationType CompatibleStations { get => compatibleStations; }

    /// <summary>
    /// Fraction of the way to the snap goal covered each frame at 60 frames a second.
    /// </summary>
    [SerializeField]
    private float snapSpeed = 0.3f;

    public FoodController foodController { get; private set; }
    public FoodStation CurrentStation { get; private set; }
    public bool EnableGrab { get; set; } = true;

    private bool isHeld;
    private Vector3 initialScale;
    private Transform snapGoal;
    private Vector3 scaleGoal;

    private void Awake()
    {
        foodController = GetComponent<FoodController>();
        initialScale = transform.localScale;
        scaleGoal = initialScale;
    }

    private void Update()
    {
        float snapAmount = Mathf.Min(1, snapSpeed * Time.deltaTime * 60);
        if (isHeld)
        {
            Vector3 mousePosition = MouseController.instance.transform.position;
            transform.position = new Vector3(mousePosition.x, mousePosition.y, transform.position.z);
        }
        else if (snapGoal != null)
        {
            MoveTowardsGoal(snapAmount);
        }
        transform.localScale = Vector3.Lerp(transform.localScale, scaleGoal, snapAmount);
    }

    private void MoveTowardsGoal(float amount)
    {
        Vector3 goal = new Vector3(snapGoal.position.x, snapGoal.position.y, transform.position.z);
        transform.position = Vector3.Lerp(transform.position, goal, amount);
    }

    /// <summary>
    /// Takes it out of its station, through the station's RemoveGrabbable, and holds it.
    /// </summary>
    public void Grab()
    {
        if (CurrentStation != null)
        {
            CurrentStation.RemoveGrabbable(this);
            CurrentStation = null;
        }
        transform.SetParent(null, true);
        isHeld = true;
        snapGoal = null;
        scaleGoal = initialScale;
        SendMessage("OnGrab", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Lets go into the station, or where it is when the station is null.
    /// </summary>
    public void Release(FoodStation station, bool instant)
    {
        isHeld = false;
        CurrentStation = station;
        snapGoal = null;
        scaleGoal = initialScale;
        if (station != null)
        {
            if (station.GrabbableParent != null)
            {
                transform.SetParent(station.GrabbableParent, true);
            }
            snapGoal = station.GetSnapGoalTransform(this);
            scaleGoal = initialScale * station.GetScaleMultGoal();
            if (instant)
            {
                transform.localScale = scaleGoal;
                if (snapGoal != null)
                {
                    MoveTowardsGoal(1);
                }
            }
            station.AddGrabbable(this);
        }
        SendMessage("OnRelease", new StationWrapper(station), SendMessageOptions.DontRequireReceiver);
    }
}
