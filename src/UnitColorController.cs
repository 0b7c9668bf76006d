using UnityEngine;

/// <summary>
/// Colours all of a unit's sprites at once.
/// </summary>
public class UnitColorController : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer[] renderers;

    private Color color;

    public Color Color
    {
        get => color;
        set
        {
            color = value;
            foreach (SpriteRenderer spriteRenderer in renderers)
            {
                spriteRenderer.color = value;
            }
        }
    }
}
