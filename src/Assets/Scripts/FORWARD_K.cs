using MathNet.Numerics.LinearAlgebra;
using UnityEngine;

// Joint state of the robot: the joint jog and the forward kinematics of the tool pose
public class FORWARD_K : MonoBehaviour
{
    public static float S, A1, E, A2, W, HF; // Joints J1 to J6 (deg)

    public static float SPEED1, SPEED2, SPEED3, SPEED4, SPEED5, SPEED6; // Jog step of each joint in this frame (deg)
    public static float FS1, FS2, FS3, FS4, FS5, FS6; // Jog direction of each joint (1, -1 or 0)

    public static float[] PreJoints; // Last joints given by the inverse kinematics
    public static bool Release; // The jog may go on during a self collision

    public float X, Y, Z, A, B, C; // Tool pose (mm and deg)
    public float J11; // J1 as the jog left it

    void FixedUpdate()
    {
        CONTROL_M CONTROL = GetComponent<CONTROL_M>();
        INVERSE_K INVERSE = GetComponent<INVERSE_K>();

        if (!SELF_COLLISION.SelfCollision) { Release = false; }
        bool Blocked = IgnoreInput.Typing(INVERSE.Code) || SoundManager.BlockEB || (SELF_COLLISION.SelfCollision && !Release);

        float SPEED = CONTROL.SPEED * Time.fixedDeltaTime;
        if (!OnOffComponents.Automatic) { SPEED /= 10f; }
        bool Jog = CONTROL.J_MOV && !Blocked;

        // Same limits and joint transforms as INVERSE_K.MOVEMENT
        JOG(Jog, KeyCode.Z, KeyCode.X, ref S, -240f, 240f, SPEED * 2.25f, ref SPEED1, ref FS1, INVERSE.SHOULDER, Vector3.up);
        JOG(Jog, KeyCode.A, KeyCode.S, ref A1, -120f, 120f, SPEED * 1.5f, ref SPEED2, ref FS2, INVERSE.ARM1, Vector3.right);
        JOG(Jog, KeyCode.Q, KeyCode.W, ref E, -90f, 70f, SPEED * 2.75f, ref SPEED3, ref FS3, INVERSE.ELBOW, -Vector3.right);
        JOG(Jog, KeyCode.N, KeyCode.M, ref A2, -200f, 200f, SPEED * 4.12f, ref SPEED4, ref FS4, INVERSE.ARM2, -Vector3.up);
        JOG(Jog, KeyCode.J, KeyCode.K, ref W, -120f, 120f, SPEED * 4.5f, ref SPEED5, ref FS5, INVERSE.WRIST, Vector3.forward);
        JOG(Jog, KeyCode.U, KeyCode.I, ref HF, -360f, 360f, SPEED * 7.2f, ref SPEED6, ref FS6, INVERSE.HAND_FLANGE, -Vector3.right);

        J11 = S;
        POSE(CONTROL.Gripper == GripperOn.WithGripper);
    }

    // The first key turns the joint down, the second up, a step a frame
    void JOG(bool Jog, KeyCode Down, KeyCode Up, ref float Joint, float Min, float Max, float Step, ref float SPEEDn, ref float FSn, Transform Link, Vector3 Axis)
    {
        SPEEDn = Step;
        FSn = 0f;
        if (Jog && Input.GetKey(Down) && Joint > Min)
        {
            CORRECTION(Joint, Min, ref SPEEDn, "Dec");
            Link.Rotate(-Axis * SPEEDn);
            Joint = Joint - SPEEDn;
            FSn = -1f;
        }
        else if (Jog && Input.GetKey(Up) && Joint < Max)
        {
            CORRECTION(Joint, Max, ref SPEEDn, "Inc");
            Link.Rotate(Axis * SPEEDn);
            Joint = Joint + SPEEDn;
            FSn = 1f;
        }
    }

    // Shortens the step so that the joint stops at its limit
    public void CORRECTION(float Joint, float Limit, ref float Step, string Direction)
    {
        if (Direction == "Inc" && Joint + Step > Limit) { Step = Limit - Joint; }
        else if (Direction == "Dec" && Joint - Step < Limit) { Step = Joint - Limit; }
    }

    // The pose that INVERSE_K.IK inverts
    void POSE(bool WithGripper)
    {
        float L1 = 295f, L2 = 230f, D4 = 50f;
        float D3 = 270f, D6 = 70f, GL = 120f;
        if (WithGripper) { D6 += GL; }

        float S1 = S * Mathf.Deg2Rad, S2 = A1 * Mathf.Deg2Rad, S23 = (A1 + E) * Mathf.Deg2Rad;
        Matrix<double> R = GetComponent<PATH_INTERPOLATION>().ROTATION_MATRIX(new float[] {
            S1, S2, E * Mathf.Deg2Rad, A2 * Mathf.Deg2Rad, W * Mathf.Deg2Rad, HF * Mathf.Deg2Rad });

        float Radial = L2 * Mathf.Sin(S2) + D3 * Mathf.Cos(S23) + D4 * Mathf.Sin(S23); // Wrist distance from the J1 axis
        X = Radial * Mathf.Cos(S1) + D6 * (float)R[0, 0];
        Y = Radial * Mathf.Sin(S1) + D6 * (float)R[1, 0];
        Z = L1 + L2 * Mathf.Cos(S2) - D3 * Mathf.Sin(S23) + D4 * Mathf.Cos(S23) + D6 * (float)R[2, 0];

        // Z-Y-X angles, as INVERSE_K.GENERATE builds them
        A = Mathf.Atan2((float)R[2, 1], (float)R[2, 2]) / Mathf.Deg2Rad;
        B = Mathf.Atan2(-(float)R[2, 0], Mathf.Sqrt(Mathf.Pow((float)R[0, 0], 2) + Mathf.Pow((float)R[1, 0], 2))) / Mathf.Deg2Rad;
        C = Mathf.Atan2((float)R[1, 0], (float)R[0, 0]) / Mathf.Deg2Rad;
    }
}
