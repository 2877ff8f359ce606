using UnityEngine;

public class CamSmoothFollow : MonoBehaviour
{
    // wraps an angle into (-180, 180]
    public static float fixAngle(float inAngle)
    {
        inAngle %= 360f;
        if (inAngle > 180f)
            return inAngle - 360f;
        if (inAngle <= -180f)
            return inAngle + 360f;
        return inAngle;
    }
}
