/*
 * Applies a prepared food's sprite to all food renderers, then runs each prep effect whose flags
 * include the given state. A matching effect may copy the sprite and scale, activate its renderer
 * and copy sorting from the first food renderer.
 */
using System.Linq;
using UnityEngine;

public class PreparedFoodSprites : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer[] foodRenderers;
    [SerializeField]
    private PrepEffect[] prepEffects;
    [SerializeField]
    private bool carrySorting = true;
    [SerializeField]
    private float spriteResizeMult = 1;

    public void SetEffects(Sprite sprite, FoodData.State state)
    {
        SpriteRenderer firstFoodRenderer = foodRenderers.FirstOrDefault();
        foreach (SpriteRenderer foodRenderer in foodRenderers)
        {
            foodRenderer.sprite = sprite;
        }

        foreach (PrepEffect prepEffect in prepEffects)
        {
            // HasFlag checks that every bit of state is set in the effect's flags, so a zero state
            // matches every entry.
            if (prepEffect.State.HasFlag(state))
            {
                if (prepEffect.carrySprite)
                {
                    prepEffect.PrepRenderer.sprite = sprite;
                    // The scale is multiplied on every call, so calling this repeatedly compounds
                    // the resize.
                    prepEffect.PrepRenderer.transform.localScale *= spriteResizeMult;
                }
                if (prepEffect.activate)
                {
                    prepEffect.PrepRenderer.gameObject.SetActive(true);
                }
                if (carrySorting && prepEffect.carrySorting)
                {
                    // foodRenderers must not be empty here, since the sorting is read from its
                    // first element.
                    prepEffect.PrepRenderer.sortingLayerID = firstFoodRenderer.sortingLayerID;
                    prepEffect.PrepRenderer.sortingOrder = firstFoodRenderer.sortingOrder;
                }
            }
        }
    }

    [System.Serializable]
    private class PrepEffect
    {
        [SerializeField]
        private FoodData.State state;
        [SerializeField]
        private SpriteRenderer prepRenderer;
        public bool activate = true;
        public bool carrySprite = true;
        public bool carrySorting = true;

        public FoodData.State State => state;
        public SpriteRenderer PrepRenderer => prepRenderer;
    }
}
