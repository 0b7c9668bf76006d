using UnityEngine;

/// <summary>
/// Turns the collider off while held so it does not block raycasts or triggers under the cursor.
/// </summary>
public class DisableColliderOnGrab : MonoBehaviour
{
    private Collider2D col2D;
    // Start is called before the first frame update
    void Start()
    {
        this.col2D = GetComponent<Collider2D>();
    }

    void OnGrab(){
        this.col2D.enabled = false;
    }

    /// <summary>
    /// OnGrab and OnRelease are reached by message, so they keep these names.
    /// </summary>
    void OnRelease(MouseGrabbable.StationWrapper stationInfo){
        this.col2D.enabled = true;
    }
}
