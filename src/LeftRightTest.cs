/*
 * Returns 1, -1 or 0 depending on which side of fwd targetDir lies, measured about up.
 */
using UnityEngine;

public class LeftRightTest : MonoBehaviour {

    public Transform target;
    public float dirNum;

    public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        // Example: fwd (0,0,1), targetDir (1,0,0), up (0,1,0) give cross (0,1,0), so the result is
        // 1.
        float dir = Vector3.Dot(perp, up);

        if (dir > 0.0f) {
            return 1.0f;
        }
        else if (dir < 0.0f) {
            return -1.0f;
        }
        else {
            return 0.0f;
        }
    }
}
