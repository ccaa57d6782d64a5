using UnityEngine;

// Circular moves through three points: Mvc (whole circle), Mvr (arc through P1 to P2), Mvr2 (arc to P1 that does not pass P2)
public class CIRCLE : MonoBehaviour
{
    public static Vector3 P, P1, P2; // The program's three points, in order
    public static string CASE; // "C" for Mvc, "CR1" for Mvr, "CR2" for Mvr2
    [Range(0, 1)]
    public static float T2; // Progress of the move
    public static float R; // Radius (mm)

    public float ALPHA; // Angle the move sweeps (deg)
    public Vector3 PF; // Point of the path at T2

    void FixedUpdate()
    {
        if (GameObject.Find("Teach Pendant").GetComponent<TRAJECTORY_POINTS>().CI == true)
        {
            PATH();
        }
    }

    public void PATH()
    {
        // Centre of the circle through the three points
        Vector3 U = P1 - P;
        Vector3 V = P2 - P;
        Vector3 N = Vector3.Cross(U, V);
        Vector3 CENTER = P + (Vector3.Dot(V, V) * Vector3.Cross(N, U) + Vector3.Dot(U, U) * Vector3.Cross(V, N)) / (2f * Vector3.Dot(N, N));
        R = Vector3.Distance(P, CENTER);

        // Plane of the circle, turning from P towards P1 and then P2
        Vector3 AX = Vector3.Normalize(P - CENTER);
        Vector3 AY = Vector3.Cross(Vector3.Normalize(N), AX);

        if (CASE == "CR1") { ALPHA = ANGLE(P2, CENTER, AX, AY); }
        else if (CASE == "CR2") { ALPHA = ANGLE(P1, CENTER, AX, AY); }
        else { ALPHA = 360f; }

        float PHI = T2 * ALPHA * Mathf.Deg2Rad;
        PF = CENTER + R * (Mathf.Cos(PHI) * AX + Mathf.Sin(PHI) * AY);
    }

    // Angle of a point on the circle from P, in the direction of the move (0 to 360 deg)
    float ANGLE(Vector3 Q, Vector3 CENTER, Vector3 AX, Vector3 AY)
    {
        float ANG = Mathf.Atan2(Vector3.Dot(Q - CENTER, AY), Vector3.Dot(Q - CENTER, AX)) / Mathf.Deg2Rad;
        return ANG < 0 ? ANG + 360f : ANG;
    }
}
