/*
 * Relays the OnGrab and OnRelease messages to inspector-assigned UnityEvents, ignoring the station
 * information passed on release.
 */
using UnityEngine;
using UnityEngine.Events;

public class GrabReleaseEvents : MonoBehaviour
{
    [SerializeField]
    private UnityEvent onGrabEvent;

    [SerializeField]
    private UnityEvent onReleaseEvent;

    void OnGrab(){
        this.onGrabEvent.Invoke();
    }

    void OnRelease(MouseGrabbable.StationWrapper stationInfo){
        this.onReleaseEvent.Invoke();
    }
}
