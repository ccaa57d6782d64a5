/*
 * Blends the tool between a start pose and an end pose: position by straight-line interpolation
 * and orientation by quaternion slerp, with blend fraction T. Each physics step, while the
 * pendant's LI flag is set, PATH places PF between P1 and P2. SLERP then builds both end rotations
 * from their angles and turns them into quaternions. It blends them by T, rebuilds a rotation
 * matrix, and asks INVERSE_K.IK for the six joint values at PF. The pose inputs are static, so all
 * instances share them.
 */
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using UnityEngine;

public class PATH_INTERPOLATION : MonoBehaviour
{
    /// <summary>
    /// The stored start and end rotation matrices begin as 0×0 and are read by
    /// INTERPOLATION_FOR_TRAJECTORY.
    /// </summary>
    public static Matrix<double> RM_Initial = DenseMatrix.OfArray(new double[0,0]);
    public static Matrix<double> RM_Final = DenseMatrix.OfArray(new double[0,0]);

    /// <summary>
    /// The start pose's angles and position; A2, B2, C2 and P2 hold the end pose.
    /// </summary>
    public static float A,B,C;
    public static Vector3 P1;
    public static float A2,B2,C2;
    public static Vector3 P2;
    public Vector3 PF;

    private float ALPHA;
    [Range(0, 1)]
    public static float T;
    public Quaternion Q;
    public Quaternion Q1;
    public Quaternion Q2;
    public INVERSE_K INV_K;
    public float J1;
    public float J2;
    public float J3;
    public float J4;
    public float J5;
    public float J6;

    void FixedUpdate()
    {
        // PATH must run before SLERP, because SLERP solves the inverse kinematics at the PF that
        // PATH writes.
        if (GameObject.Find("Teach Pendant").GetComponent<TRAJECTORY_POINTS>().LI == true)
        {
            PATH();
            SLERP();
        }
    }

    void SLERP()
    {
        // The matrix GENERATE returns from the three angles is treated as a 3×3 rotation by
        // CREATE_QUATERNION.
        Matrix<double> R1 = INV_K.GENERATE(A, B, C);
        CREATE_QUATERNION(R1, ref Q1);

        Matrix<double> R2 = INV_K.GENERATE(A2, B2, C2);
        CREATE_QUATERNION(R2, ref Q2);
        
        // Slerp turns at a constant angular rate along the shorter arc; T = 0.5 gives the
        // orientation halfway between Q1 and Q2.
        Q = Quaternion.Slerp(Q1, Q2, T);
        float w = Q.w;
        float x = Q.x;
        float y = Q.y;
        float z = Q.z;

        // Unit quaternion to rotation matrix. For Q = (w 1, x 0, y 0, z 0), the diagonal entries
        // are 1 and all others 0, which is the identity.
        Matrix<double> RF = DenseMatrix.OfArray(new double[,]{{1-2*Mathf.Pow(y,2)-2*Mathf.Pow(z,2), 2*x*y-2*z*w, 2*x*z+2*y*w},
                                                          {2*x*y+2*z*w, 1-2*Mathf.Pow(x,2)-2*Mathf.Pow(z,2), 2*y*z-2*x*w},
                                                          {2*x*z-2*y*w, 2*y*z+2*x*w, 1-2*Mathf.Pow(x,2)-2*Mathf.Pow(y,2)}
                                                        });
        // Row 0 of the IK result holds the six joint values, in joint order.
        Matrix<double> I = INV_K.IK(PF.x,PF.y,PF.z,RF);
        J1 = (float)I[0,0];
        J2 = (float)I[0,1];
        J3 = (float)I[0,2];
        J4 = (float)I[0,3];
        J5 = (float)I[0,4];
        J6 = (float)I[0,5];  
    }

    void INTERPOLATION_FOR_TRAJECTORY()
    {
        // Same steps as SLERP, but the ends come from the stored matrices instead of angles.
        Matrix<double> R1 = RM_Initial;
        CREATE_QUATERNION(R1, ref Q1);

        Matrix<double> R2 = RM_Final;
        CREATE_QUATERNION(R2, ref Q2);
        
        Q = Quaternion.Slerp(Q1, Q2, T);
        float w = Q.w;
        float x = Q.x;
        float y = Q.y;
        float z = Q.z;

        Matrix<double> RF = DenseMatrix.OfArray(new double[,]{{1-2*Mathf.Pow(y,2)-2*Mathf.Pow(z,2), 2*x*y-2*z*w, 2*x*z+2*y*w},
                                                          {2*x*y+2*z*w, 1-2*Mathf.Pow(x,2)-2*Mathf.Pow(z,2), 2*y*z-2*x*w},
                                                          {2*x*z-2*y*w, 2*y*z+2*x*w, 1-2*Mathf.Pow(x,2)-2*Mathf.Pow(y,2)}
                                                        });
        Matrix<double> I = INV_K.IK(PF.x,PF.y,PF.z,RF);
        J1 = (float)I[0,0];
        J2 = (float)I[0,1];
        J3 = (float)I[0,2];
        J4 = (float)I[0,3];
        J5 = (float)I[0,4];
        J6 = (float)I[0,5];  
    }

    void PATH()
    {
        // Mathf.Lerp clamps T to [0, 1]. For example, P1.x = 0, P2.x = 100 and T = 0.25 give PF.x
        // = 25.
        PF.x = Mathf.Lerp(P1.x,P2.x,T);
        PF.y = Mathf.Lerp(P1.y,P2.y,T);
        PF.z = Mathf.Lerp(P1.z,P2.z,T);
    }

    /// <summary>
    /// Takes at least six angles in radians, since Mathf.Cos and Mathf.Sin take radians, and
    /// composes Rz·Ry·Ry·Rx·Ry·Rx in that order. A shorter array throws an out-of-range error.
    /// </summary>
    public Matrix<double> ROTATION_MATRIX(float[] J)
    {
        float J1 = J[0];
        float J2 = J[1];
        float J3 = J[2];
        float J4 = J[3];
        float J5 = J[4];
        float J6 = J[5];

        Matrix<double> A1 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(J1),-Mathf.Sin(J1),0},
                                                           {Mathf.Sin(J1),Mathf.Cos(J1),0},
                                                           {0,0,1}
                                                          });
        Matrix<double> A2 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(J2),0,Mathf.Sin(J2)},
                                                          {0,1,0},
                                                          {-Mathf.Sin(J2),0,Mathf.Cos(J2)}
                                                         });
        Matrix<double> A3 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(J3),0,Mathf.Sin(J3)}, 
                                                          {0,1,0},
                                                          {-Mathf.Sin(J3),0,Mathf.Cos(J3)}
                                                         });

        Matrix<double> A4 = DenseMatrix.OfArray(new double[,]{{1,0,0}, 
                                                          {0,Mathf.Cos(J4),-Mathf.Sin(J4)},
                                                          {0,Mathf.Sin(J4),Mathf.Cos(J4)}
                                                         });

        Matrix<double> A5 = DenseMatrix.OfArray(new double[,]{{Mathf.Cos(J5),0,Mathf.Sin(J5)},
                                                          {0,1,0},
                                                          {-Mathf.Sin(J5),0,Mathf.Cos(J5)}
                                                         });

        Matrix<double> A6 = DenseMatrix.OfArray(new double[,]{{1,0,0}, 
                                                          {0,Mathf.Cos(J6),-Mathf.Sin(J6)},
                                                          {0,Mathf.Sin(J6),Mathf.Cos(J6)}
                                                         });
        Matrix<double> A = A1*A2*A3*A4*A5*A6;
        return A;
    }

    /// <summary>
    /// Quaternion is a struct, so ref is needed for the result to reach the caller's field.
    /// </summary>
    void CREATE_QUATERNION(Matrix<double> R, ref Quaternion Q)
    {
        // From the largest of w, x, y and z, so that a turn of about 180 deg divides by no zero
        float TR = (float)R[0,0]+(float)R[1,1]+(float)R[2,2];
        // For the identity matrix, TR = 3 gives w = 0.5·√4 = 1 and x = y = z = 0.
        if (TR > 0)
        {
            Q.w = 0.5f*Mathf.Sqrt(1+TR);
            Q.x = ((float)R[2,1]-(float)R[1,2])/(4*Q.w);
            Q.y = ((float)R[0,2]-(float)R[2,0])/(4*Q.w);
            Q.z = ((float)R[1,0]-(float)R[0,1])/(4*Q.w);
        }
        else if (R[0,0] >= R[1,1] && R[0,0] >= R[2,2])
        {
            Q.x = 0.5f*Mathf.Sqrt(1+(float)R[0,0]-(float)R[1,1]-(float)R[2,2]);
            Q.w = ((float)R[2,1]-(float)R[1,2])/(4*Q.x);
            Q.y = ((float)R[0,1]+(float)R[1,0])/(4*Q.x);
            Q.z = ((float)R[0,2]+(float)R[2,0])/(4*Q.x);
        }
        else if (R[1,1] >= R[2,2])
        {
            Q.y = 0.5f*Mathf.Sqrt(1-(float)R[0,0]+(float)R[1,1]-(float)R[2,2]);
            Q.w = ((float)R[0,2]-(float)R[2,0])/(4*Q.y);
            Q.x = ((float)R[0,1]+(float)R[1,0])/(4*Q.y);
            Q.z = ((float)R[1,2]+(float)R[2,1])/(4*Q.y);
        }
        else
        {
            Q.z = 0.5f*Mathf.Sqrt(1-(float)R[0,0]-(float)R[1,1]+(float)R[2,2]);
            Q.w = ((float)R[1,0]-(float)R[0,1])/(4*Q.z);
            Q.x = ((float)R[0,2]+(float)R[2,0])/(4*Q.z);
            Q.y = ((float)R[1,2]+(float)R[2,1])/(4*Q.z);
        }
    }

}
