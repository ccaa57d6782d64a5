/*
 * Each physics step, the script picks six joint targets for the arm from whichever mode flags are
 * on and turns the joint transforms one step toward them. In Cartesian mode, keys change X, Y, Z,
 * A, B, C. GENERATE turns A, B, C into a rotation matrix, and IK solves it into six angles in
 * degrees. PID_CONTROL then sets per-joint step sizes, and MOVEMENT rotates the transforms and
 * advances the FORWARD_K static joint values. CIRCLE and SPLINE send positions through the same
 * IK, while SLERP and PTP supply joint angles directly. Other components share state with it
 * through static fields such as S1–S6, LastMov, CorrectionFlag, InfoInDisplay and
 * SpeedLimitReached.
 */
using System.Collections.Generic;
using UnityEngine;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;
using System;
using UnityEngine.UI;

public class INVERSE_K : MonoBehaviour
{
    // Variables
    bool C_MOV; // This is only true when Cartesian Movement is active
    bool J_MOV; // This is only true when Joint Movement is active

    bool SLERP; // This is only true when the corresponding skybox (JOINT INTERPOLATION) is active
    bool PTP; // This is only true when the corresponding skybox (SOCKET LOCATIONS) is active
    bool CIRCLE; // This is only true when the corresponding skybox (CIRCLE) is active
    bool SPLINE; // This is only true when the corresponding skybox (CUBIC SPLINES) is active

    /// <summary>
    /// Per-step jog increment, recomputed every FixedUpdate; e.g. CONTROL_M.SPEED 1 with
    /// fixedDeltaTime 0.02 gives 1 × 44 × 0.02 = 0.88, or 0.088 when not Automatic.
    /// </summary>
    float SPEED;

    /// <summary>
    /// These initializers are replaced in Start; A, B, C are in degrees, as GENERATE converts them
    /// with Deg2Rad.
    /// </summary>
    public float X = 340f, Y, Z = 575f, A, B, C; // Coordinates

    public Transform SHOULDER, ARM1, ELBOW, ARM2, WRIST, HAND_FLANGE; // Joints that will be moved

    /// <summary>
    /// PID_CONTROL sets S1–S6 to absolute joint gaps, and MOVEMENT hands them to
    /// FORWARD_K.CORRECTION by ref before using them as rotation steps; XYZ_ABC sets each F value
    /// to 1 when its axis key is held this step, otherwise 0.
    /// </summary>
    public static float S1, S2, S3, S4, S5, S6, FX, FY, FZ, FA, FB, FC; // Errors

    /// <summary>
    /// PID_CONTROL writes indices 0–5 directly, so the six entries added in Start must exist first.
    /// </summary>
    private List<float> ERRORS = new List<float>();

    /// <summary>
    /// Snapshot of X, Y, Z, A, B, C taken just before keyboard changes, so Coord_Correction can
    /// restore the axis named by LastMov.
    /// </summary>
    private float[] SavedCoords = new float[6];

    public float J1, J2, J3, J4, J5, J6; // Final Joints

    /// <summary>
    /// LastMov is set only by XYZ_ABC; CorrectionFlag is cleared only by Coord_Correction;
    /// InfoInDisplay, once true, stops further messages being appended while the info panel stays
    /// open.
    /// </summary>
    public static string LastMov = "";
    public static bool CorrectionFlag = false;
    public static bool InfoInDisplay = false;
    public static bool ElbowSingularityFromJoint = false;

    /// <summary>
    /// Block stops MOVEMENT and XYZ_ABC; Restart, while true, overrides Block and is cleared by
    /// MOVEMENT once targets are in range and SpeedLimitReached is false.
    /// </summary>
    public bool Block, Restart;
    public static bool SpeedLimitReached;

    /// <summary>
    /// XYZ_ABC ignores keys while IgnoreInput.Typing reports this field.
    /// </summary>
    public InputField Code;

    // START AND FIXED UPDATE

    void Start()
    {
        for(int i = 0; i <= 5; i++)
        {
            ERRORS.Add(0f);
        }

        // Start pose; with these values IK gives theta2 and theta3 close to 0, as traced in IK.
        X = 270f;
        Y = 0f;
        Z = 505f;
        A = 0f;
        B = 90f;
        C = 0f;
    }

    void FixedUpdate()
    {
        // Mode flags are looked up by object name every step, so they follow the other components'
        // state without caching.
        C_MOV = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().C_MOV;
        J_MOV = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().J_MOV;

        SLERP = GameObject.Find("Teach Pendant").GetComponent<TRAJECTORY_POINTS>().LI;
        CIRCLE = GameObject.Find("Teach Pendant").GetComponent<TRAJECTORY_POINTS>().CI;
        PTP = GameObject.Find("Teach Pendant").GetComponent<TRAJECTORY_POINTS>().PP;
        SPLINE = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().SPLINE;

        SPEED = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().SPEED * 44f * Time.fixedDeltaTime;

        if(!OnOffComponents.Automatic) { SPEED /= 10f; }

        // Targets start each step from the FORWARD_K statics that MOVEMENT advances. When this is
        // the INVERSE_K found by name, IK's CORRECTION and SpeedLimitCheck read these values as
        // the previous joints.
        J1 = FORWARD_K.S;
        J2 = FORWARD_K.A1;
        J3 = FORWARD_K.E;
        J4 = FORWARD_K.A2;
        J5 = FORWARD_K.W;
        J6 = FORWARD_K.HF;

        // While the start button is hidden, the pose tracks FORWARD_K every step, overwriting any
        // keyboard jog from the last step.
        if(!GameObject.Find("Controller").GetComponent<MenusControl>().StartButton.activeSelf)
        {
            X = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().X;
            Y = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().Y;
            Z = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().Z;
            A = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().A;
            B = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().B;
            C = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().C;
        }

        // In joint mode the Cartesian pose is synced from FORWARD_K, so a switch to Cartesian
        // starts from where the arm is; J11 beyond ±180 is recorded for the J1 wrap below.
        if(J_MOV)
        {
            ElbowSingularityFromJoint = false;

            X = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().X;
            Y = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().Y;
            Z = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().Z;
            A = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().A;
            B = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().B;
            C = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().C;

            mFlag = false;
            if (GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().J11 < -180f) { mFlag = true; }

            MFlag = false;
            if (GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().J11 > 180f) { MFlag = true; }
        }

        // A failed trajectory forces the Cartesian branch for this step, and that branch clears
        // TrajectoryFail again.
        if(MenusControl.TrajectoryFail) { C_MOV = true; }
        // J3 here is still the FORWARD_K.E copy, so Cartesian solving is skipped once the elbow is
        // at or below −72.
        if (C_MOV && J3 > -72)
        {
            MenusControl.TrajectoryFail = false;
            // Runs before GENERATE, so an axis restored by Coord_Correction is the one solved.
            Coord_Correction();
            Matrix<double> R = GENERATE(A, B, C); // Rotation Matrix
            
            Matrix<double> CORDS = IK(X, Y, Z, R); // Coordinates
            J1 = (float)CORDS[0, 0]; // Final Angle J1
            J2 = (float)CORDS[0, 1]; // Final Angle J2
            J3 = (float)CORDS[0, 2]; // Final Angle J3
            J4 = (float)CORDS[0, 3]; // Final Angle J4
            J5 = (float)CORDS[0, 4]; // Final Angle J5
            J6 = (float)CORDS[0, 5]; // Final Angle J6

            // PreJoints gets the IK result before the ±360 wrap below.
            FORWARD_K.PreJoints = new float[] { J1, J2, J3, J4, J5, J6 };
            // Example: mFlag set and IK gives J1 = 170, so J1 becomes −190, staying on the side
            // past −180 recorded in joint mode; each flag is used once.
            if (mFlag && J1 < 180f && J1 > 0f)
            {
                J1 -= 360f;
                mFlag = false;
            }
            if (MFlag && J1 > -180f && J1 < 0f)
            {
                J1 += 360f;
                MFlag = false;
            }
            // Step sizes must come from the final targets, so PID_CONTROL runs after the wrap and
            // before MOVEMENT.
            PID_CONTROL();
            MOVEMENT(J1, J2, J3, J4, J5, J6); // Final Movement 
            // J3 now holds the IK output, so keyboard jogging stops once the solution reaches the
            // elbow threshold.
            if (J3 > -72)
            {
                XYZ_ABC(); // Movement
            }
        }
        else if(C_MOV && J3 <= -72)
        {
            ElbowSingularityFromJoint = true;
        }

        // Orientation is held at FORWARD_K's current A, B, C, while the position comes from
        // CIRCLE.PF. If several mode flags are true, each branch runs its own MOVEMENT in the same
        // step.
        if (CIRCLE)
        {
            A = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().A;
            B = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().B;
            C = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().C;

            Matrix<double> R = GENERATE(A, B, C); // Rotation Matrix

            Vector3 P = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CIRCLE>().PF;
            Matrix<double> CORDS = IK(P.x, P.y, P.z, R); // Coordinates
            J1 = (float)CORDS[0, 0]; // Final Angle J1
            J2 = (float)CORDS[0, 1]; // Final Angle J2
            J3 = (float)CORDS[0, 2]; // Final Angle J3
            J4 = (float)CORDS[0, 3]; // Final Angle J4
            J5 = (float)CORDS[0, 4]; // Final Angle J5
            J6 = (float)CORDS[0, 5]; // Final Angle J6

            PID_CONTROL();
            MOVEMENT(J1, J2, J3, J4, J5, J6); // Final Movement
            XYZ_ABC(); // Movement
        }

        // Uses this component's A, B, C as they stand, with position from SPLINES.P.
        if(SPLINE)
        {
            Matrix<double> R = GENERATE(A, B, C); // Rotation Matrix

            Vector3 P = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<SPLINES>().P;
            Matrix<double> CORDS = IK(P.x, P.y, P.z, R); // Coordinates
            J1 = (float)CORDS[0, 0]; // Final Angle J1
            J2 = (float)CORDS[0, 1]; // Final Angle J2
            J3 = (float)CORDS[0, 2]; // Final Angle J3
            J4 = (float)CORDS[0, 3]; // Final Angle J4
            J5 = (float)CORDS[0, 4]; // Final Angle J5
            J6 = (float)CORDS[0, 5]; // Final Angle J6

            PID_CONTROL();
            MOVEMENT(J1, J2, J3, J4, J5, J6); // Final Movement
            XYZ_ABC(); // Movement
        }

        // Joint angles come straight from PATH_INTERPOLATION, with no IK and no keyboard jog.
        if (SLERP)
        {
            J1 = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<PATH_INTERPOLATION>().J1;
            J2 = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<PATH_INTERPOLATION>().J2;
            J3 = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<PATH_INTERPOLATION>().J3;
            J4 = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<PATH_INTERPOLATION>().J4;
            J5 = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<PATH_INTERPOLATION>().J5;
            J6 = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<PATH_INTERPOLATION>().J6;

            PID_CONTROL();
            MOVEMENT(J1, J2, J3, J4, J5, J6); // Final Movement 
        }

        // As with SLERP, targets come directly from the PTP component, without IK.
        if (PTP)
        {
            J1 = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<PTP>().J1;
            J2 = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<PTP>().J2;
            J3 = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<PTP>().J3;
            J4 = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<PTP>().J4;
            J5 = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<PTP>().J5;
            J6 = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<PTP>().J6;

            PID_CONTROL();
            MOVEMENT(J1, J2, J3, J4, J5, J6); // Final Movement 
        }
    }

    /// <summary>
    /// Converts degrees to radians and builds Rz(C)·Ry(B)·Rx(A); e.g. A = 0, B = 90, C = 0 gives a
    /// first column of about (0, 0, −1), the direction IK uses for the tool offset.
    /// </summary>
    public Matrix<double> GENERATE(float A, float B, float C) 
    {
        A = A * Mathf.Deg2Rad;
        B = B * Mathf.Deg2Rad;
        C = C * Mathf.Deg2Rad;

        return DenseMatrix.OfArray(new double[,] {
            {Mathf.Cos(C) * Mathf.Cos(B),
              Mathf.Cos(C) * Mathf.Sin(B) * Mathf.Sin(A) - Mathf.Sin(C) * Mathf.Cos(A),
              Mathf.Sin(C) * Mathf.Sin(A) + Mathf.Cos(C) * Mathf.Sin(B) * Mathf.Cos(A) },
            {Mathf.Sin(C) * Mathf.Cos(B),
              Mathf.Cos(C) * Mathf.Cos(A) + Mathf.Sin(C) * Mathf.Sin(B) * Mathf.Sin(A),
              Mathf.Sin(C) * Mathf.Sin(B) * Mathf.Cos(A) - Mathf.Cos(C) * Mathf.Sin(A) },
            {   -Mathf.Sin(B),
              Mathf.Cos(B) * Mathf.Sin(A),
              Mathf.Cos(B) * Mathf.Cos(A) }
            }); 
    }

    /// <summary>
    /// Solves position and orientation separately. The wrist centre comes from pulling the target
    /// back along R's first column. Base, shoulder and elbow follow from triangle geometry, and the
    /// wrist angles come from the remaining rotation R63. The result is a 1×6 row in degrees.
    /// </summary>
    public Matrix<double> IK(float X, float Y, float Z, Matrix<double> R)
    {
        // Characteristics of the robot
        float L1 = 295f, L2 = 230f, D4 = 50f;
        // Lengths in the same units as X, Y, Z; GL is added to D6 only when the gripper is fitted.
        float D3 = 270f, D6 = 70f, GL = 120f;

        // Variables
        float theta1, theta2, theta3, theta4, theta5, theta6;

        // Initial Calculation for screw rotation
        float xf = X - D6 * (float)R[0, 0];
        // Wrist centre; for the Start pose (270, 0, 505) with a first column near (0, 0, −1), this
        // gives xf ≈ 270, yf ≈ 0, zf ≈ 575, or zf ≈ 695 with the gripper.
        float yf = Y - D6 * (float)R[1, 0];
        float zf = Z - D6 * (float)R[2, 0];
        if (GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().Gripper == GripperOn.WithGripper)
        {
            xf = X - (D6 + GL) * (float)R[0, 0];
            yf = Y - (D6 + GL) * (float)R[1, 0];
            zf = Z - (D6 + GL) * (float)R[2, 0];
        }

        // Auxiliary calculations
        float beta1 = Mathf.Sqrt(Mathf.Pow(xf, 2) + Mathf.Pow(yf, 2)); // Projection of the end effector polar vector in the XY plane
        // Height of the wrist centre above the L1 level.
        float beta2 = zf - L1;
        float beta3 = Mathf.Sqrt(Mathf.Pow(beta1, 2) + Mathf.Pow(beta2, 2)); // Planar component of the polar vector from joint two to WRIST
        // d = √(50² + 270²) = √75400 ≈ 274.6.
        float d = Mathf.Sqrt(Mathf.Pow(D4, 2) + Mathf.Pow(D3, 2)); // Euclidean distance between joint two and WRIST
        float gamma1 = Mathf.Atan2(beta2, beta1); // Angle 1 which is common
        // Law of cosines; beyond a reach of L2 + d ≈ 504.6, or closer than d − L2, the argument
        // leaves [−1, 1] and Acos returns NaN.
        float gamma2 = Mathf.Acos((Mathf.Pow(beta3, 2) + Mathf.Pow(L2, 2) - Mathf.Pow(d, 2)) / (2f * beta3 * L2)); // Angle 2 which is common
        float gamma3 = Mathf.Acos((Mathf.Pow(L2, 2) + Mathf.Pow(d, 2) - Mathf.Pow(beta3, 2)) / (2 * d * L2)); // Angle 3 which is common
        float delta = Mathf.Atan2(D3, D4); // Angle inside the lower triangle

        // Start-pose trace: beta1 = 270, beta2 = 280, beta3 ≈ 389.0, gamma1 ≈ 46.0°, gamma2 ≈
        // 44.0°, so theta2 ≈ 0; gamma3 ≈ 100.5° and delta ≈ 79.5°, so theta3 ≈ 0.
        theta2 = (Mathf.PI / 2) - gamma1 - gamma2;
        theta3 = Mathf.PI - gamma3 - delta;

        // This does not necessarily mean that the initial real robot should be in (0,0,0)
        if (xf != 0 || yf != 0)
        {
            // When the wrist centre sits exactly on the vertical axis, Atan2 gives no base
            // direction, so the base keeps FORWARD_K.S.
            theta1 = Mathf.Atan2(yf, xf);
        }
        else
        {
            theta1 = FORWARD_K.S * Mathf.Deg2Rad;
        }

        // R10 turns about z and R21, R32 about y. Transposing their product and applying it to R
        // leaves the orientation the wrist joints must still supply.
        Matrix<double> R10 = DenseMatrix.OfArray(new double[,] {
            { Mathf.Cos(theta1), -Mathf.Sin(theta1), 0 },
            { Mathf.Sin(theta1), Mathf.Cos(theta1), 0 },
            { 0, 0, 1 } });

        Matrix<double> R21 = DenseMatrix.OfArray(new double[,] {
            { Mathf.Cos(theta2), 0, Mathf.Sin(theta2) },
            { 0, 1, 0 },
            { -Mathf.Sin(theta2), 0, Mathf.Cos(theta2) } });

        Matrix<double> R32 = DenseMatrix.OfArray(new double[,] {
            { Mathf.Cos(theta3), 0, Mathf.Sin(theta3) },
            { 0, 1, 0 },
            { -Mathf.Sin(theta3), 0, Mathf.Cos(theta3) } });

        Matrix<double> R63 = (R10 * R21 * R32).Transpose() * R;

        // The square root is never negative, so theta5 lies in [0, π]; this picks one of the two
        // wrist solutions.
        theta5 = Mathf.Atan2(Mathf.Sqrt(1 - Mathf.Pow((float)R63[0, 0], 2)), (float)R63[0, 0]);

        // Only an exact 0 selects this branch. There theta4 and theta6 are coupled, so theta4 is
        // held at FORWARD_K.A2 and theta6 takes the rest of the combined angle.
        if (theta5 != 0)
        {
            theta4 = Mathf.Atan2((float)R63[1, 0], -(float)R63[2, 0]);
            theta6 = Mathf.Atan2((float)R63[0, 1], (float)R63[0, 2]);
        }
        else
        {
            theta4 = FORWARD_K.A2 * Mathf.Deg2Rad;
            theta6 = Mathf.Atan2((float)R63[2, 1], (float)R63[2, 2]) - theta4;
        }

        // FROM RADIAN TO ANGLE
        theta1 = theta1 * 180f / Mathf.PI;
        theta2 = theta2 * 180f / Mathf.PI;
        theta3 = theta3 * 180f / Mathf.PI;
        theta4 = theta4 * 180f / Mathf.PI;
        theta5 = theta5 * 180f / Mathf.PI;
        theta6 = theta6 * 180f / Mathf.PI;

        // Only the base and flange angles are unwrapped toward their previous values.
        CORRECTION(1, ref theta1);
        CORRECTION(6, ref theta6);

        // Previous joints are read through the component found by name, not through this
        // instance's fields.
        INVERSE_K INVERSE = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>();
        float[] PreJoints = new float[] { INVERSE.J1, INVERSE.J2, INVERSE.J3, INVERSE.J4, INVERSE.J5, INVERSE.J6 };
        float[] Joints = { theta1, theta2, theta3, theta4, theta5, theta6 };
        SpeedLimitCheck(Joints, PreJoints);

        // −72 is the same elbow threshold that FixedUpdate and MOVEMENT test; the message is
        // appended once while the panel stays open.
        if(theta3 <= -72)
        {
            MenusControl m = GameObject.Find("Controller").GetComponent<MenusControl>();
            if (!m.InfoDisplay.activeSelf)
            {
                m.ActiveInfoDisplay();
                m.InfoText.text += "Too close to Elbow Singularity\n";
                InfoInDisplay = true;
                ElbowSingularityFromJoint = true;
            }
            else if (!InfoInDisplay)
            {
                m.InfoText.text += "Too close to Elbow Singularity\n";
                InfoInDisplay = true;
                ElbowSingularityFromJoint = true;
            }
        }

        // A single row, so FixedUpdate reads columns 0–5 of row 0.
        return DenseMatrix.OfArray(new double[,] { { theta1, theta2, theta3, theta4, theta5, theta6 } });
    }

    /// <summary>
    /// Set in joint mode from FORWARD_K.J11 and consumed by the J1 wrap in the Cartesian branch.
    /// </summary>
    bool mFlag = false; // middle Flags, in case its needed
    bool MFlag = false; // middle Flags, in case its needed

    /// <summary>
    /// Checks the targets against joint ranges. If not blocked, each joint moves one step toward
    /// its target: FORWARD_K.CORRECTION adjusts the step by ref with the limit and direction, then
    /// the transform turns and the FORWARD_K static changes by the same step.
    /// </summary>
    public void MOVEMENT(float J1, float J2, float J3, float J4, float J5, float J6)
    {
        // Because J3 <= −72 is included, J3 targets are accepted only in (−72, 70].
        bool Block1 = (J1 > 240 || J1 < -240) || (J2 > 120 || J2 < -120) || (J3 > 70 || J3 < -90 || J3 <= -72);
        bool Block2 = (J4 > 200 || J4 < -200) || (J5 > 120 || J5 < -120) || (J6 > 360 || J6 < -360);
        // SpeedLimitReached is only set in this script, never cleared, so clearing Restart here
        // also needs it false from elsewhere.
        if(!(Block1 || Block2) && !SpeedLimitReached) { Restart = false; }
        Block = (Block1 || Block2 || SpeedLimitReached || SoundManager.BlockEB) && !Restart;
        // Free movement overrides every block condition.
        if (GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().FREE_MOVEMENT) { Block = false; }
        if (!Block)
        {
            FORWARD_K FORWARD = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>();
            // Else-if means a joint moves at most one way per call, and a joint already at its
            // target does not move.
            if (FORWARD_K.S < J1 && FORWARD_K.S < 240f)
            {
                FORWARD.CORRECTION(FORWARD_K.S, 240f, ref S1, "Inc");
                SHOULDER.transform.Rotate(Vector3.up * S1);
                FORWARD_K.S = FORWARD_K.S + S1;
            }
            else if (FORWARD_K.S > J1 && FORWARD_K.S > -240f)
            {
                FORWARD.CORRECTION(FORWARD_K.S, -240f, ref S1, "Dec");
                SHOULDER.transform.Rotate(-Vector3.up * S1);
                FORWARD_K.S = FORWARD_K.S - S1;
            }
            if (FORWARD_K.A1 < J2 && FORWARD_K.A1 < 120f)
            {
                FORWARD.CORRECTION(FORWARD_K.A1, 120f, ref S2, "Inc");
                ARM1.transform.Rotate(Vector3.right * S2);
                FORWARD_K.A1 = FORWARD_K.A1 + S2;
            }
            else if (FORWARD_K.A1 > J2 && FORWARD_K.A1 > -120f)
            {
                FORWARD.CORRECTION(FORWARD_K.A1, -120f, ref S2, "Dec");
                ARM1.transform.Rotate(-Vector3.right * S2);
                FORWARD_K.A1 = FORWARD_K.A1 - S2;
            }
            // ELBOW turns about −right to increase, the opposite sign to ARM1; the rotation axis
            // sign differs per joint.
            if (FORWARD_K.E < J3 && FORWARD_K.E < 70f)
            {
                FORWARD.CORRECTION(FORWARD_K.E, 70f, ref S3, "Inc");
                ELBOW.transform.Rotate(-Vector3.right * S3);
                FORWARD_K.E = FORWARD_K.E + S3;
            }
            else if (FORWARD_K.E > J3 && FORWARD_K.E > -90f) 
            {
                FORWARD.CORRECTION(FORWARD_K.E, -90f, ref S3, "Dec");
                ELBOW.transform.Rotate(Vector3.right * S3);
                FORWARD_K.E = FORWARD_K.E - S3;
            }
            if (FORWARD_K.A2 < J4 && FORWARD_K.A2 < 200f)
            {
                FORWARD.CORRECTION(FORWARD_K.A2, 200f, ref S4, "Inc");
                ARM2.transform.Rotate(-Vector3.up * S4);
                FORWARD_K.A2 = FORWARD_K.A2 + S4;
            }
            else if (FORWARD_K.A2 > J4 && FORWARD_K.A2 > -200f)
            {
                FORWARD.CORRECTION(FORWARD_K.A2, -200f, ref S4, "Dec");
                ARM2.transform.Rotate(Vector3.up * S4);
                FORWARD_K.A2 = FORWARD_K.A2 - S4;
            }
            if (FORWARD_K.W < J5 && FORWARD_K.W < 120f)
            {
                FORWARD.CORRECTION(FORWARD_K.W, 120f, ref S5, "Inc");
                WRIST.transform.Rotate(Vector3.forward * S5);
                FORWARD_K.W = FORWARD_K.W + S5;
            }
            else if (FORWARD_K.W > J5 && FORWARD_K.W > -120f)
            {
                FORWARD.CORRECTION(FORWARD_K.W, -120f, ref S5, "Dec");
                WRIST.transform.Rotate(-Vector3.forward * S5);
                FORWARD_K.W = FORWARD_K.W - S5;
            }
            // The flange range is ±360, wider than the other joints.
            if (FORWARD_K.HF < J6 && FORWARD_K.HF < 360f)
            {
                FORWARD.CORRECTION(FORWARD_K.HF, 360f, ref S6, "Inc");
                HAND_FLANGE.transform.Rotate(-Vector3.right * S6);
                FORWARD_K.HF = FORWARD_K.HF + S6;
            }
            else if (FORWARD_K.HF > J6 && FORWARD_K.HF > -360f)
            {
                FORWARD.CORRECTION(FORWARD_K.HF, -360f, ref S6, "Dec");
                HAND_FLANGE.transform.Rotate(Vector3.right * S6);
                FORWARD_K.HF = FORWARD_K.HF - S6;
            }
        }
    }

    /// <summary>
    /// Keyboard jog: Q/W, A/S, Z/X, U/I, J/K, N/M lower or raise X, Y, Z, A, B, C by SPEED. The
    /// change is solved by IK on the next FixedUpdate.
    /// </summary>
    public void XYZ_ABC()
    {
        if (GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().FREE_MOVEMENT) { Block = false; }
        if (!Block && !IgnoreInput.Typing(Code))
        {
            // The snapshot is taken every step before any key changes a value, so SavedCoords
            // always holds the pose from just before the last jog.
            SavedCoords[0] = X;
            SavedCoords[1] = Y;
            SavedCoords[2] = Z;
            SavedCoords[3] = A;
            SavedCoords[4] = B;
            SavedCoords[5] = C;

            FX = 0f;
            // Within an axis the decreasing key wins if both are held.
            if (Input.GetKey(KeyCode.Q)) { X = X - SPEED; FX = 1f; LastMov = "X"; }
            else if (Input.GetKey(KeyCode.W)) { X = X + SPEED; FX = 1f; LastMov = "X"; }
            FY = 0f;
            if (Input.GetKey(KeyCode.A)) { Y = Y - SPEED; FY = 1f; LastMov = "Y"; }
            else if (Input.GetKey(KeyCode.S)) { Y = Y + SPEED; FY = 1f; LastMov = "Y"; }
            FZ = 0f;
            if (Input.GetKey(KeyCode.Z)) { Z = Z - SPEED; FZ = 1f; LastMov = "Z"; }
            else if (Input.GetKey(KeyCode.X)) { Z = Z + SPEED; FZ = 1f; LastMov = "Z"; }
            FA = 0f;
            if (Input.GetKey(KeyCode.U)) { A = A - SPEED; FA = 1f; LastMov = "A"; }
            else if (Input.GetKey(KeyCode.I)) { A = A + SPEED; FA = 1f; LastMov = "A"; }
            FB = 0f;
            if (Input.GetKey(KeyCode.J)) { B = B - SPEED; FB = 1f; LastMov = "B"; }
            else if (Input.GetKey(KeyCode.K)) { B = B + SPEED; FB = 1f; LastMov = "B"; }
            FC = 0f;
            if (Input.GetKey(KeyCode.N)) { C = C - SPEED; FC = 1f; LastMov = "C"; }
            else if (Input.GetKey(KeyCode.M)) { C = C + SPEED; FC = 1f; LastMov = "C"; }
        }
    }

    /// <summary>
    /// No gains or accumulated terms are applied; each step size is the full absolute gap between
    /// target and the FORWARD_K value.
    /// </summary>
    public void PID_CONTROL()
    {
        ERRORS[0] = Mathf.Abs(J1 - FORWARD_K.S);
        ERRORS[1] = Mathf.Abs(J2 - FORWARD_K.A1);
        ERRORS[2] = Mathf.Abs(J3 - FORWARD_K.E);
        ERRORS[3] = Mathf.Abs(J4 - FORWARD_K.A2);
        ERRORS[4] = Mathf.Abs(J5 - FORWARD_K.W);
        ERRORS[5] = Mathf.Abs(J6 - FORWARD_K.HF);

        S1 = ERRORS[0]; // Error For Joint 1
        S2 = ERRORS[1]; // Error For Joint 2
        S3 = ERRORS[2]; // Error For Joint 3
        S4 = ERRORS[3]; // Error For Joint 4
        S5 = ERRORS[4]; // Error For Joint 5
        S6 = ERRORS[5]; // Error For Joint 6
    }

    /// <summary>
    /// Unwraps a fresh angle toward the previous one; e.g. Prev 170 and calculated −175 differ by
    /// 345, giving 185, while Prev −170 and calculated 175 give −185. Positive gaps above 2000 are
    /// left unchanged, and an NJ outside 1–6 compares against 0.
    /// </summary>
    public void CORRECTION(int NJ, ref float Calculated_J)
    {
        float Prev_J = 0;
        switch (NJ)
        {
            case 1:
                Prev_J = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().J1;
                break;
            case 2:
                Prev_J = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().J2;
                break;
            case 3:
                Prev_J = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().J3;
                break;
            case 4:
                Prev_J = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().J4;
                break;
            case 5:
                Prev_J = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().J5;
                break;
            case 6:
                Prev_J = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().J6;
                break;
            default:
                Prev_J = 0;
                break;
        }

        if(Prev_J - Calculated_J >= 180f && Prev_J - Calculated_J <= 2000f)
        {
            Calculated_J += 360f;
        }
        else if (Prev_J - Calculated_J <= -180f)
        {
            Calculated_J -= 360f;
        }
    }

    /// <summary>
    /// Restores only the axis named by LastMov; with LastMov empty or unknown nothing is restored,
    /// but the flag is still cleared.
    /// </summary>
    private void Coord_Correction()
    {
        if(CorrectionFlag)
        {
            switch (LastMov)
            {
                case "X":
                    X = SavedCoords[0];
                    break;
                case "Y":
                    Y = SavedCoords[1];
                    break;
                case "Z":
                    Z = SavedCoords[2];
                    break;
                case "A":
                    A = SavedCoords[3];
                    break;
                case "B":
                    B = SavedCoords[4];
                    break;
                case "C":
                    C = SavedCoords[5];
                    break;
            }
            CorrectionFlag = false;
        }
    }

    /// <summary>
    /// Multiplying by 1/fixedDeltaTime gives degrees per second; e.g. with fixedDeltaTime 0.02, a
    /// 5° change in J1 is 250, at least 225, so the limit is hit.
    /// </summary>
    private void SpeedLimitCheck(float[] Joints, float[] PreJoints)
    {
        float k = 1 / Time.fixedDeltaTime;

        float J1 = Mathf.Abs((PreJoints[0] - Joints[0]) * k); // Speed in Joint 1
        float J2 = Mathf.Abs((PreJoints[1] - Joints[1]) * k); // Speed in Joint 2
        float J3 = Mathf.Abs((PreJoints[2] - Joints[2]) * k); // Speed in Joint 3
        float J4 = Mathf.Abs((PreJoints[3] - Joints[3]) * k); // Speed in Joint 4
        float J5 = Mathf.Abs((PreJoints[4] - Joints[4]) * k); // Speed in Joint 5
        float J6 = Mathf.Abs((PreJoints[5] - Joints[5]) * k); // Speed in Joint 6

        // Else-if reports only the first joint over its limit; the flag is set here and never
        // cleared.
        if(J1 >= 225f) { ErrorSpeedMessage("J1"); SpeedLimitReached = true; }
        else if (J2 >= 150f) { ErrorSpeedMessage("J2"); SpeedLimitReached = true; }
        else if (J3 >= 275f) { ErrorSpeedMessage("J3"); SpeedLimitReached = true; }
        else if (J4 >= 412f) { ErrorSpeedMessage("J4"); SpeedLimitReached = true; }
        else if (J5 >= 450f) { ErrorSpeedMessage("J5"); SpeedLimitReached = true; }
        else if (J6 >= 720f) { ErrorSpeedMessage("J6"); SpeedLimitReached = true; }
    }

    /// <summary>
    /// Opens the info panel if it is hidden; otherwise appends only while InfoInDisplay is false,
    /// so repeated warnings do not pile up.
    /// </summary>
    private void ErrorSpeedMessage(string J)
    {
        MenusControl m = GameObject.Find("Controller").GetComponent<MenusControl>();
        if (!m.InfoDisplay.activeSelf)
        {
            m.ActiveInfoDisplay();
            m.InfoText.text += "Joint " + J + " close to maximum speed.\nReduce speed to continue. Also be careful, you may be close to a singularity.\n";
            InfoInDisplay = true;
        }
        else if (!InfoInDisplay)
        {
            m.InfoText.text += "Joint " + J + " close to maximum speed.\nReduce speed to continue. Also be careful, you may be close to a singularity.\n";
            InfoInDisplay = true;
        }
    }
}
