/*
 * Destroys any grabbable added to its station and takes it off that station's list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrashCan : MonoBehaviour
{
    [SerializeField]
    private FoodStation station;

    private void OnGrabbableAdded(MouseGrabbable grabbable)
    {
        Destroy(grabbable.gameObject);
        station.MouseGrabbables.Remove(grabbable);
    }
}
