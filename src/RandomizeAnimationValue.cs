/*
 * On Start, sets each named animator float to a random value between min and max, then sets the
 * named bool parameter to true.
 */
using UnityEngine;

public class RandomizeAnimationValue : MonoBehaviour
{
    /// <summary>
    /// Only max has an initializer; min starts at 0 unless it is serialized.
    /// </summary>
    [SerializeField]
    private float min, max = 1;
    [SerializeField]
    private string[] randomValues;
    [SerializeField]
    private string boolValue = "Randomize";
    void Start()
    {
        Animator animator = GetComponent<Animator>();
        foreach (var v in randomValues)
        {
            animator.SetFloat(v, Random.Range(min, max));
        }
        animator.SetBool(boolValue, true);
    }
}
