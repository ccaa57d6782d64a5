using UnityEngine;

// The hand: HOpen moves its two fingers apart, HClose together
public class GRIPPER : MonoBehaviour
{
    public static bool HO, HC; // Hand open and hand close, set by the program

    public Transform FINGER1, FINGER2;
    public float STROKE = 0.01f; // Travel of each finger (m)

    bool OPEN;

    void FixedUpdate()
    {
        if (HO && !OPEN)
        {
            MOVE(STROKE);
            OPEN = true;
        }
        else if (HC && OPEN)
        {
            MOVE(-STROKE);
            OPEN = false;
        }
    }

    void MOVE(float D)
    {
        FINGER1.Translate(Vector3.forward * D);
        FINGER2.Translate(-Vector3.forward * D);
    }
}
