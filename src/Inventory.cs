/*
 * Registers itself as the static instance and collects the FoodStation components on its direct
 * children, in child order. Grandchildren are not searched.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public static Inventory instance; 
    public FoodStation[] Stations { get; private set; }

    private void Awake()
    {
        instance = this;

        List<FoodStation> stations = new List<FoodStation>();
        for (int i = 0; i < transform.childCount; i++)
        {
            FoodStation station = transform.GetChild(i).GetComponent<FoodStation>();
            if (station != null)
            {
                stations.Add(station);
            }
        }
        Stations = stations.ToArray();
    }
}
