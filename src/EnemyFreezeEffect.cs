/*
 * When the matching freeze status arrives, spawns an ice attack at effectSpawn, set up from the
 * effect's power. A unit with this component takes each ice attack's damage once, on first trigger
 * contact. previousHits records which attacks have already hit it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyFreezeEffect : MonoBehaviour
{
    [SerializeField]
    Unit unit;
    [SerializeField]
    private StatusEffectData effectData;
    [SerializeField]
    private IceAttack attackPrefab;
    [SerializeField]
    private Transform effectSpawn;

    private List<IceAttack> previousHits;

    private void Awake()
    {
        previousHits = new List<IceAttack>();
    }

    private void ReceiveStatusEffect(StatusEffect effect)
    {
        if (effect.Data == effectData)
        {
            Instantiate(attackPrefab, effectSpawn.position, Quaternion.identity).Initiate(effect);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("Ice Attack"))
        {
            var iceAttack = collision.GetComponentInParent<IceAttack>();
            // The list keeps every attack that hit for the component's lifetime, so a lingering or
            // re-entered attack cannot damage twice.
            if(iceAttack!=null && !previousHits.Contains(iceAttack))
            {
                unit.DealDamage(iceAttack.Damage);
                previousHits.Add(iceAttack);
            }
        }
    }
}
