using UnityEngine;

/// <summary>
/// Angle and vector helpers in degrees, measured from the x axis.
/// </summary>
public static class MathHelper
{
    public static float getAngle(Vector2 vector)
    {
        return Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;
    }

    public static Vector2 getVector2FromAngle(float angle, float length)
    {
        float radians = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(radians), Mathf.Sin(radians)) * length;
    }

    /// <summary>
    /// Signed difference a - b, wrapped into (-180, 180].
    /// </summary>
    public static float getAngleDifference(float a, float b)
    {
        float difference = (a - b) % 360f;
        if (difference <= -180f)
        {
            difference += 360f;
        }
        else if (difference > 180f)
        {
            difference -= 360f;
        }
        return difference;
    }

    public static Vector2 resize(Vector2 vector, float length)
    {
        return vector.normalized * length;
    }

    public static bool Approximately(float a, float b, float tolerance)
    {
        return Mathf.Abs(a - b) <= tolerance;
    }

    /// <summary>
    /// Moves the transform towards the target by speed times deltaTime, keeping its z; true once it
    /// is there.
    /// </summary>
    public static bool moveTowards2D(Transform transform, Vector2 target, float speed)
    {
        Vector2 position = Vector2.MoveTowards(transform.position, target, speed * Time.deltaTime);
        transform.position = new Vector3(position.x, position.y, transform.position.z);
        return position == target;
    }
}
