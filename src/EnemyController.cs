/*
 * Moves the enemy toward the base each frame and destroys it when MathHelper.moveTowards2D returns
 * true. SpeedMult is reset to 1 after each move, so status effects must multiply it again every
 * frame.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    [SerializeField]
    private float speed;
    public float Speed => speed;

    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }

    /// <summary>
    /// The effects multiply this in LateUpdate, after this Update has reset it, so their slowdown
    /// applies to the next frame's move.
    /// </summary>
    public float SpeedMult { get; set; }

    void Update()
    {
        if (MathHelper.moveTowards2D(transform, Base.instance.transform.position, speed * SpeedMult))
        {
            Destroy(gameObject);
        }
        SpeedMult = 1f;
    }

    private void OnDeath()
    {
        enabled = false;
    }
}
