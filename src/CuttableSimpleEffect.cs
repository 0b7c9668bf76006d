/*
 * Plays a cut animation and, after spriteChangeTime, swaps every listed renderer to the sprite
 * indexed by the cut's timesCut. cutSprites therefore needs an entry for every cut count that can
 * occur.
 */
using UnityEngine;

public class CuttableSimpleEffect : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer[] spritesToChange;
    [SerializeField]
    private Animator foodAnimator;
    [SerializeField]
    private float spriteChangeTime;
    [SerializeField]
    private Sprite[] cutSprites;

    private Cuttable.CutData currentCutData;

    private void OnCut(Cuttable.CutData cutData)
    {
        currentCutData = cutData;
        foodAnimator.SetTrigger("Cut");
        Invoke("ChangeSprites", spriteChangeTime);
    }

    private void ChangeSprites()
    {
        foreach (SpriteRenderer spriteRenderer in spritesToChange)
        {
            spriteRenderer.sprite = cutSprites[currentCutData.timesCut];
        }
    }
}
