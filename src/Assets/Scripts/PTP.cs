/*
 * Blends six joint values from shared start values toward shared targets each physics step while
 * the Teach Pendant's PP flag is true.
 */
using UnityEngine;

public class PTP : MonoBehaviour
{
    [Range(0,1)]
    public static float T;
    public float J1;
    public float J2;
    public float J3;
    public float J4;
    public float J5;
    public float J6;

    public static float J1I,J2I,J3I,J4I,J5I,J6I;
    public static float J1T,J2T,J3T,J4T,J5T,J6T;
    
   void FixedUpdate()
    {
        if (GameObject.Find("Teach Pendant").GetComponent<TRAJECTORY_POINTS>().PP == true)
        {
            PATH();
        }
    }

    void PATH()
    {
        // Mathf.Lerp clamps T to 0..1; e.g. J1I=0, J1T=90, T=0.5 gives 45.
        J1 = Mathf.Lerp(J1I, J1T, T);
        J2 = Mathf.Lerp(J2I, J2T, T);
        J3 = Mathf.Lerp(J3I, J3T, T);
        J4 = Mathf.Lerp(J4I, J4T, T);
        J5 = Mathf.Lerp(J5I, J5T, T);
        J6 = Mathf.Lerp(J6I, J6T, T);
    }
}
