/*
 * Each frame, places P on a cubic Bézier curve from P0 to P3 at fraction T, with both inner
 * control points derived from the end points.
 */
using UnityEngine;

public class SPLINES : MonoBehaviour
{
    [Range(0,1)]
    public float T;
    public Vector3 P0,P3,P;
    public Vector3 P1;
    public Vector3 P2;

    void Start()
    {
        
    }

    void Update()
    {
        PATH();
    }

    void PATH()
    {
        P1 = new Vector3(P0.x+25,P0.y+25,P0.z+25);
        P2 = new Vector3(P3.x-25,P3.y-25,P3.z-25);
        // Bernstein form of the curve; T=0 gives P0, T=1 gives P3.
        P = P0*Mathf.Pow(1-T,3)+3*T*P1*Mathf.Pow(1-T,2)+Mathf.Pow(T,2)*3*P2*(1-T)+P3*Mathf.Pow(T,3);
    }

    void DCA()
    {
        Vector3 P00 = Vector3.Lerp(P0,P1,T);
        Vector3 P11 = Vector3.Lerp(P1,P2,T);
        Vector3 P22 = Vector3.Lerp(P2,P3,T);
        Vector3 P000 = Vector3.Lerp(P00,P11,T);
        Vector3 P111 = Vector3.Lerp(P11,P22,T);
        P = Vector3.Lerp(P000,P111,T);
    }
}
