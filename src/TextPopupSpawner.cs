using TMPro;
using UnityEngine;

/// <summary>
/// Spawns short text popups at its position; the popup prefab removes itself after a time.
/// </summary>
public class TextPopupSpawner : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro popupPrefab;

    private TextMeshPro lastPopup;

    public void SpawnText(string text, bool replace)
    {
        // With replace the previous popup goes first, so stat popups don't stack.
        if (replace && lastPopup != null)
        {
            Destroy(lastPopup.gameObject);
        }
        lastPopup = Instantiate(popupPrefab, transform.position, Quaternion.identity);
        lastPopup.SetText(text);
    }
}
