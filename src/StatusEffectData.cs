using UnityEngine;

/// <summary>
/// One kind of status effect; effects of the same kind share this asset.
/// </summary>
public class StatusEffectData : ScriptableObject
{
    [SerializeField]
    private string displayName;
    [SerializeField]
    private bool affectsEnemies;

    public string DisplayName => displayName;
    public bool AffectsEnemies => affectsEnemies;
}
