using UnityEngine;

public static class CameraHelper
{
    /// <summary>
    /// The cursor's world point through the main camera, at z 0.
    /// </summary>
    public static Vector3 getCursorPosition()
    {
        Vector3 position = MainCameraSingleton.instance.ScreenToWorldPoint(Input.mousePosition);
        position.z = 0;
        return position;
    }
}
