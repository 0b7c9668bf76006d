/*
 * Slides a piece away from its resting local position along a given angle. The distance follows
 * distanceOverTime, scaled by distanceOverTimeExtremeMult and the piece's x scale.
 */
using UnityEngine;


public class CuttableStartShift : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve distanceOverTime;
    [SerializeField]
    private float distanceOverTimeExtremeMult;

    private float angle;
    /// <summary>
    /// The negative start value keeps Update idle until Initiate is called.
    /// </summary>
    private float timeStarted = -100f;

    private Vector3 initialLocalPosition;

    private void Start()
    {
        initialLocalPosition = transform.localPosition;
    }

    public void Initiate(float angle)
    {
        this.angle = angle;
        this.timeStarted = Time.time;
    }

    private void Update()
    {
        if (timeStarted >= 0f)
        {
            // The offset is always measured from the position captured in Start, so the curve's
            // value sets the current distance rather than adding to it.
            transform.localPosition = initialLocalPosition + (Vector3)MathHelper.getVector2FromAngle(angle, distanceOverTime.Evaluate(Time.time - timeStarted) * distanceOverTimeExtremeMult * transform.localScale.x);
        }
    }
}
