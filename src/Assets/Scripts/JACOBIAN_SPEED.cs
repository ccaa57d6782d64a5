/*
 * Computes the tool point's Cartesian speed from joint speeds, or the joint speeds from a
 * Cartesian speed, for a six-joint arm. Each frame it reads the joint angles from FORWARD_K and
 * builds the six link transforms. From them it gets the tool pose (X, Y, Z, A, B, C) and a 6×6
 * Jacobian. The CONTROL_M flags then pick a direction. In the forward case, J times the joint
 * rates gives the linear and angular tool speed. In the inverse case, the pseudo-inverse of J
 * times a Cartesian speed gives the joint rates.
 */
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using UnityEngine;

public class JACOBIAN_SPEED : MonoBehaviour
{
    public bool J_INV;
    public bool J_FOR;
    public float V_TCP;
    public float SJ1,SJ2,SJ3,SJ4,SJ5,SJ6;
    public float SX,SY,SZ,SWx,SWy,SWz;
    public float X,Y,Z,A,B,C;
    /// <summary>
    /// Link lengths used as offsets in the transforms; with every joint at zero they place the tool
    /// point at (340, 0, 575), as traced at the X assignment.
    /// </summary>
    private float L1 = 295f;
    private float L2 = 230f;
    private float L3 = 50f;
    private float L4 = 270f;
    private float L5 = 70f;
    private float S,A1,E,A2,W,HF;


    void Start()
    {
        
    }

    void Update()
    {
        // Both flags are read anew each frame; J_FOR is tested first below, so the forward branch
        // wins when both are set.
        J_FOR = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().J_MOV;
        J_INV = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().C_MOV;
        //FORWARD KINEMATICS PARAMETERS
        S = FORWARD_K.S;
        A1 = FORWARD_K.A1;
        E = FORWARD_K.E;
        A2 = FORWARD_K.A2;
        W = FORWARD_K.W;
        HF = FORWARD_K.HF;
        //----------JOINT ANGLES TO RADIANS
        float sn,a1n,en,a2n,wn,ffn;
        sn = S*Mathf.PI/180;
        a1n = A1*Mathf.PI/180;
        en = E*Mathf.PI/180;
        a2n = A2*Mathf.PI/180;
        wn = W*Mathf.PI/180;
        ffn = HF*Mathf.PI/180;
        //--------------------- TRANSFORMATION AND ROTATION MATRICES
        Matrix<double> A0_TO_1 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(sn),0,-Mathf.Sin(sn),0},
                                                              {Mathf.Sin(sn),0,Mathf.Cos(sn),0},
                                                              {0,-1,0,L1},
                                                              {0,0,0,1}});
        // The −π/2 shifts joint 2's zero, so A1 = 0 enters as −90°: cos = 0 and sin = −1, giving a
        // translation of (0, −230, 0) in frame 1.
        Matrix<double> A1_TO_2 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(a1n-Mathf.PI/2),-Mathf.Sin(a1n-Mathf.PI/2),0,L2*Mathf.Cos(a1n-Mathf.PI/2)},
                                                              {Mathf.Sin(a1n-Mathf.PI/2),Mathf.Cos(a1n-Mathf.PI/2),0,L2*Mathf.Sin(a1n-Mathf.PI/2)},
                                                              {0,0,1,0},
                                                              {0,0,0,1}});
        // The +π shifts joint 3's zero; at E = 0 the offset column becomes (+50, 0, 0) because
        // cos(π) = −1.
        Matrix<double> A2_TO_3 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(en+Mathf.PI),0,Mathf.Sin(en+Mathf.PI),-L3*Mathf.Cos(en+Mathf.PI)},
                                                               {Mathf.Sin(en+Mathf.PI),0,-Mathf.Cos(en+Mathf.PI),-L3*Mathf.Sin(en+Mathf.PI)},
                                                               {0,1,0,0},
                                                               {0,0,0,1}});
        Matrix<double> A3_TO_4 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(a2n),0,-Mathf.Sin(a2n),0},
                                                               {Mathf.Sin(a2n),0,Mathf.Cos(a2n),0},
                                                               {0,-1,0,L4},
                                                               {0,0,0,1}});
        Matrix<double> A4_TO_5 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(wn),0,Mathf.Sin(wn),0},
                                                              {Mathf.Sin(wn),0,-Mathf.Cos(wn),0},
                                                              {0,1,0,0},
                                                              {0,0,0,1}});
        Matrix<double> A5_TO_6 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(ffn),-Mathf.Sin(ffn),0,0},
                                                              {Mathf.Sin(ffn),Mathf.Cos(ffn),0,0},
                                                              {0,0,1,L5},
                                                              {0,0,0,1}});
        // The R matrices repeat the upper-left 3×3 of the matching A matrices, so rotation chains
        // and joint axes can be formed without the translation part.
        Matrix<double> R0_1 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(sn),0,-Mathf.Sin(sn)},
                                                            {Mathf.Sin(sn),0,Mathf.Cos(sn)},
                                                            {0,-1,0}});
        Matrix<double> R1_2 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(a1n-Mathf.PI/2),-Mathf.Sin(a1n-Mathf.PI/2),0},
                                                             {Mathf.Sin(a1n-Mathf.PI/2),Mathf.Cos(a1n-Mathf.PI/2),0},
                                                             {0,0,1}});
        Matrix<double> R2_3 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(en+Mathf.PI),0,Mathf.Sin(en+Mathf.PI)},
                                                             {Mathf.Sin(en+Mathf.PI),0,-Mathf.Cos(en+Mathf.PI)},
                                                             {0,1,0}});
        Matrix<double> R3_4 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(a2n),0,-Mathf.Sin(a2n)},
                                                             {Mathf.Sin(a2n),0,Mathf.Cos(a2n)},
                                                             {0,-1,0}});
        Matrix<double> R4_5 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(wn),0,Mathf.Sin(wn)},
                                                             {Mathf.Sin(wn),0,-Mathf.Cos(wn)},
                                                             {0,1,0}});
        
        Matrix<double> R5_6 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(ffn),-Mathf.Sin(ffn),0},
                                                             {Mathf.Sin(ffn),Mathf.Cos(ffn),0},
                                                             {0,0,1}});
          

        // The multiplication order runs from the base to the flange; reversing it would give a
        // different pose.
        Matrix<double> A0_TO_6 = A0_TO_1*A1_TO_2*A2_TO_3*A3_TO_4*A4_TO_5*A5_TO_6; 
        Matrix<double> R0_TO_6 = R0_1*R1_2*R2_3*R3_4*R4_5*R5_6;

        // With all joints at zero, the chain places O2 at (0, 0, 525), which is L1 + L2 straight
        // up. It then adds 50 up to O3, 270 along x to O4 = O5, and 70 along x to the tool point.
        // The result is X = 340, Y = 0, Z = 575.
        X = (float)A0_TO_6[0,3];
        Y = (float)A0_TO_6[1,3];
        Z = (float)A0_TO_6[2,3];
        // Roll, pitch and yaw in degrees, read from the rotation as a Z·Y·X product: A about x, B
        // about y, C about z.
        A = Mathf.Atan2((float)R0_TO_6[2,1],(float)R0_TO_6[2,2])*180/Mathf.PI;
        // The second Atan2 argument is never negative, so B stays within [−90°, 90°]. At the zero
        // pose R[2,0] = −1 gives B = 90°, and A and C both come from Atan2(0, 0) = 0.
        B = Mathf.Atan2(-(float)R0_TO_6[2,0],Mathf.Sqrt(1-Mathf.Pow((float)R0_TO_6[2,0],2)))*180/Mathf.PI;
        C = Mathf.Atan2((float)R0_TO_6[1,0],(float)R0_TO_6[0,0])*180/Mathf.PI;



        // CONTRIBUTIONS (6X6) SPEED MATRIX -------------------------------------------------
        //z axis unit vector
        Matrix<double> Pn = DenseMatrix.OfArray(new double[,]{{0},
                                                                {0},
                                                                {1}
                                                               });
        // K1i is the z axis of frame i−1 in base coordinates, which is the rotation axis of joint
        // i; K11 is the base z axis itself.
        Matrix<double> K16 = R0_1*R1_2*R2_3*R3_4*R4_5*Pn;
        Matrix<double> K15 = R0_1*R1_2*R2_3*R3_4*Pn;
        Matrix<double> K14 = R0_1*R1_2*R2_3*Pn;
        Matrix<double> K13 = R0_1*R1_2*Pn;
        Matrix<double> K12 = R0_1*Pn;
        Matrix<double> K11 = Pn;

        // O_i is the full transform to frame i; only its translation column is used, as the
        // frame's origin N_i.
        Matrix<double> O6 = A0_TO_1*A1_TO_2*A2_TO_3*A3_TO_4*A4_TO_5*A5_TO_6;
        Matrix<double> O5 = A0_TO_1*A1_TO_2*A2_TO_3*A3_TO_4*A4_TO_5;
        Matrix<double> O4 = A0_TO_1*A1_TO_2*A2_TO_3*A3_TO_4;
        Matrix<double> O3 = A0_TO_1*A1_TO_2*A2_TO_3;
        Matrix<double> O2 = A0_TO_1*A1_TO_2;
        Matrix<double> O1 = A0_TO_1;
        
        Vector3 N1 = new Vector3((float)O1[0,3],(float)O1[1,3],(float)O1[2,3]);
        Vector3 N2 = new Vector3((float)O2[0,3],(float)O2[1,3],(float)O2[2,3]);
        Vector3 N3 = new Vector3((float)O3[0,3],(float)O3[1,3],(float)O3[2,3]);
        Vector3 N4 = new Vector3((float)O4[0,3],(float)O4[1,3],(float)O4[2,3]);
        Vector3 N5 = new Vector3((float)O5[0,3],(float)O5[1,3],(float)O5[2,3]);
        Vector3 N6 = new Vector3((float)O6[0,3],(float)O6[1,3],(float)O6[2,3]);
        
        // Each linear column is z_{i−1} × (tool point − origin of frame i−1), which gives the
        // speed one revolute joint adds at the tool. At the zero pose, PX1 = (0,0,1) × (340,0,575)
        // = (0, 340, 0).
        Vector3 PX6 = Vector3.Cross(new Vector3((float)K16[0,0],(float)K16[1,0],(float)K16[2,0]),N6-N5);
        Vector3 PX5 = Vector3.Cross(new Vector3((float)K15[0,0],(float)K15[1,0],(float)K15[2,0]),N6-N4);
        Vector3 PX4 = Vector3.Cross(new Vector3((float)K14[0,0],(float)K14[1,0],(float)K14[2,0]),N6-N3);
        Vector3 PX3 = Vector3.Cross(new Vector3((float)K13[0,0],(float)K13[1,0],(float)K13[2,0]),N6-N2);
        Vector3 PX2 = Vector3.Cross(new Vector3((float)K12[0,0],(float)K12[1,0],(float)K12[2,0]),N6-N1);
        Vector3 PX1 = Vector3.Cross(new Vector3((float)K11[0,0],(float)K11[1,0],(float)K11[2,0]),N6);
        
        // For revolute joints the angular column is the joint axis itself.
        Vector3 PW6 = new Vector3((float)K16[0,0],(float)K16[1,0],(float)K16[2,0]);
        Vector3 PW5 = new Vector3((float)K15[0,0],(float)K15[1,0],(float)K15[2,0]);
        Vector3 PW4 = new Vector3((float)K14[0,0],(float)K14[1,0],(float)K14[2,0]);
        Vector3 PW3 = new Vector3((float)K13[0,0],(float)K13[1,0],(float)K13[2,0]);
        Vector3 PW2 = new Vector3((float)K12[0,0],(float)K12[1,0],(float)K12[2,0]);
        Vector3 PW1 = new Vector3((float)K11[0,0],(float)K11[1,0],(float)K11[2,0]);

        // Rows 0–2 hold the linear part and rows 3–5 the angular part, with one column per joint
        // from 1 to 6; both branches below rely on this layout.
        Matrix<double> J = DenseMatrix.OfArray(new double[,]{{PX1[0],PX2[0],PX3[0],PX4[0],PX5[0],PX6[0]},
                                                             {PX1[1],PX2[1],PX3[1],PX4[1],PX5[1],PX6[1]},
                                                             {PX1[2],PX2[2],PX3[2],PX4[2],PX5[2],PX6[2]},
                                                             {PW1[0],PW2[0],PW3[0],PW4[0],PW5[0],PW6[0]},
                                                             {PW1[1],PW2[1],PW3[1],PW4[1],PW5[1],PW6[1]},
                                                             {PW1[2],PW2[2],PW3[2],PW4[2],PW5[2],PW6[2]}
                                                            });

        if (J_FOR)
        {
            // Each per-frame joint step, scaled by the FORWARD_K factors and divided by the frame
            // time, becomes a rate per second.
            SJ1 = FORWARD_K.SPEED1*FORWARD_K.FS1/Time.deltaTime;
            SJ2 = FORWARD_K.SPEED2*FORWARD_K.FS2/Time.deltaTime;
            SJ3 = FORWARD_K.SPEED3*FORWARD_K.FS3/Time.deltaTime;
            SJ4 = FORWARD_K.SPEED4*FORWARD_K.FS4/Time.deltaTime;
            SJ5 = FORWARD_K.SPEED5*FORWARD_K.FS5/Time.deltaTime;
            SJ6 = FORWARD_K.SPEED6*FORWARD_K.FS6/Time.deltaTime;
            
            Matrix<double> JV = DenseMatrix.OfArray(new double[,]{{SJ1},
                                                                  {SJ2},
                                                                  {SJ3},
                                                                  {SJ4},
                                                                  {SJ5},
                                                                  {SJ6}});
            
            // Twist = J × joint rates, with rows ordered as in J.
            Matrix<double> V = J*JV;
            // The joint rates are in degrees per second, while J's linear rows expect radians, so
            // only the linear components are scaled by Deg2Rad. The angular components stay in
            // degrees per second.
            SX = (float)V[0,0]*Mathf.Deg2Rad;
            SY = (float)V[1,0]*Mathf.Deg2Rad;
            SZ = (float)V[2,0]*Mathf.Deg2Rad;
            SWx = (float)V[3,0];
            SWy = (float)V[4,0];
            SWz = (float)V[5,0];
            // V_TCP is the size of the linear speed only; the angular terms are left out.
            V_TCP = Mathf.Sqrt(Mathf.Pow(SX,2)+Mathf.Pow(SY,2)+Mathf.Pow(SZ,2));
        }
        else if (J_INV)
        {
            // The Cartesian speed request is the CONTROL_M SPEED setting times a per-axis factor
            // from INVERSE_K times a constant 4.4.
            SX = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().SPEED*INVERSE_K.FX*4.4f;
            SY = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().SPEED*INVERSE_K.FY*4.4f;
            SZ = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().SPEED*INVERSE_K.FZ*4.4f;
            SWx = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().SPEED*INVERSE_K.FA*4.4f;
            SWy = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().SPEED*INVERSE_K.FB*4.4f;
            SWz = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().SPEED*INVERSE_K.FC*4.4f;
            V_TCP = Mathf.Sqrt(Mathf.Pow(SX,2)+Mathf.Pow(SY,2)+Mathf.Pow(SZ,2));
            float tct = 180/Mathf.PI; // From rad/s to deg/s
            // Only the angular entries go from degrees to radians, so the vector's units match J's
            // columns before the solve.
            Matrix<double> S = DenseMatrix.OfArray(new double[,]{{SX},{SY}
                                                                ,{SZ},{SWx*Mathf.PI/180},{SWy*Mathf.PI/180},{SWz*Mathf.PI/180}});
            // The pseudo-inverse still returns a least-squares answer where J is singular or near
            // it, as in the zero pose traced above, where a plain inverse would fail.
            Matrix<double> SPEED = J.PseudoInverse()*S;
            // Each joint rate is converted back to degrees per second using tct.
            SJ1 = (float)SPEED[0,0]*tct;
            SJ2 = (float)SPEED[1,0]*tct;
            SJ3 = (float)SPEED[2,0]*tct;
            SJ4 = (float)SPEED[3,0]*tct;
            SJ5 = (float)SPEED[4,0]*tct;
            SJ6 = (float)SPEED[5,0]*tct;
        }
    }
}
