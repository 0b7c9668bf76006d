using UnityEngine;

/// <summary>
/// A piece of food that the cut region can cut; each cut adds ammo to the food it belongs to.
/// </summary>
public class Cuttable : MonoBehaviour
{
    public bool CanBeCut { get; set; } = true;

    private int timesCut;

    public bool RegisterCut(FoodCutRegion.CutGestureData gestureData)
    {
        if (!CanBeCut)
        {
            return false;
        }

        timesCut++;
        // Copies made by CuttableDuplicate sit under the food, so the food is found in the parents.
        GetComponentInParent<FoodController>().AddAmmo(1);
        SendMessage("OnCut", new CutData() { timesCut = timesCut, gestureData = gestureData }, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    public struct CutData
    {
        public int timesCut;
        public FoodCutRegion.CutGestureData gestureData;
    }
}
