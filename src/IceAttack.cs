/*
 * A spinning ice hazard whose scale, animator speed and damage come from per-level arrays chosen
 * by the freeze effect's power. Its random spin rate is fixed when Initiate runs.
 */
using UnityEngine;

public class IceAttack : MonoBehaviour
{
    [SerializeField]
    private float zSpeedRange;
    [SerializeField]
    private Animator rigAnimator;
    [SerializeField]
    private float[] levelScales;
    [SerializeField]
    private float[] levelAnimatorSpeeds;
    [SerializeField]
    private int[] levelDamage;

    private float zSpeed;
    private int levelIndex;

    public int Damage => levelDamage[levelIndex];

    public void Initiate(StatusEffect freezeEffect)
    {
        // Spin in degrees per second anywhere between -zSpeedRange and zSpeedRange, so the
        // direction is random as well.
        zSpeed = Random.Range(-zSpeedRange, zSpeedRange);
        // Power is 1-based, so power 1 reads element 0 of each level array.
        levelIndex = freezeEffect.Power - 1;

        transform.localScale = Vector3.one * levelScales[levelIndex];

        rigAnimator.speed = levelAnimatorSpeeds[levelIndex];
    }

    private void Update()
    {
        transform.localEulerAngles += Vector3.forward * zSpeed * Time.deltaTime;
    }
}
