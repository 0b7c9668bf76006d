/*
 * Forwards each status effect with positive power that affects enemies, from a bullet that hit
 * this living unit, to every component on the GameObject with a ReceiveStatusEffect method.
 */
using System.Linq;
using UnityEngine;

public class EnemyStatusEffectListener : MonoBehaviour
{
    [SerializeField]
    private Unit unit;

    /// <summary>
    /// Reached through the OnHit message that Unit broadcasts after consuming a bullet.
    /// </summary>
    private void OnHit(Bullet bullet)
    {
        if (unit.IsDead)
            return;
        foreach (var effect in bullet.GetStatusEffects.Where(a => a.Power > 0 && a.AffectsEnemies))
            gameObject.SendMessage("ReceiveStatusEffect", effect, SendMessageOptions.DontRequireReceiver);
    }
}
