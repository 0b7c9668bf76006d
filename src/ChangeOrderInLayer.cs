/*
 * Keeps a renderer's sorting order and sorting layer matched to the serialized values while the
 * scene is edited. Start takes the renderer from the same object if none is assigned and sets the
 * order, then Update re-applies both each frame. In play mode, Awake can disable the component so
 * Update stops.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChangeOrderInLayer : MonoBehaviour
{
    [SerializeField]
    private Renderer _renderer;

    [SerializeField]
    private string sortingLayer = "Default";

    [SerializeField]
    private int orderInLayer;

    [SerializeField]
    private bool disableOnPlay = true;

    private void Awake()
    {
        // Disable in play mode - to not have perf hit at runtime
        if (disableOnPlay && Application.isPlaying)
        {
            enabled = false;
        }
    }

    private void Start()
    {
        // Fetch renderer component
        if (_renderer == null)
        {
            _renderer = GetComponent<Renderer>();
        }

        // Initial setting of ordering
        _renderer.sortingOrder = orderInLayer;
    }

    private void Update()
    {
        if (orderInLayer != _renderer.sortingOrder)
        {
            _renderer.sortingOrder = orderInLayer;
        }

        // A null or empty name leaves the renderer's current layer untouched, while the order
        // above is written only when it differs.
        if (!string.IsNullOrEmpty(sortingLayer))
        {
            _renderer.sortingLayerName = sortingLayer;
        }
    }
}
