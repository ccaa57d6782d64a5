using UnityEngine;

/// <summary>
/// Seven-phase S-curve speed profile: jerk ramps (1, 3, 5, 7), constant acceleration (2, 6) and
/// cruise (4), with V sampled each frame.
/// </summary>
public class S_CURVE : MonoBehaviour
{
    //Speed in mm/s
    public float V;

    //Goal
    public float TG;

    //Actual time in seconds
    public float TF;

    //Time proporsion of each phase
    [Range (0f,1f)] public float t1;
    [Range(0f, 1f)] public float t2;
    [Range(0f, 1f)] public float t3;
    [Range(0f, 1f)] public float t4;
    [Range(0f, 1f)] public float t5;
    [Range(0f, 1f)] public float t6;
    [Range(0f, 1f)] public float t7;

    //Time float for each phase
    private float T1, T2, T3, T4, T5, T6, T7;

    //Initial constants
    public float Vmax; //[mm/s]
    public float Amax; //[mm/s^2]
    public float Jmax; //[mm/s^3]
    public float L; //[mm]

    //Delta times
    public float dt1,dt2,dt3,dt4,dt5,dt6,dt7;

    //Distances (actual times)
    public float d1,d2,d3,d4,d5,d6,d7;

    //Speeds (actual times)
    public float v1, v2, v3, v4, v5, v6, v7;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Uses dt1..dt7 from the previous frame, since they are assigned below; t1..t7 are the
        // elapsed fractions of each phase.
        T1 = t1 * dt1;
        T2 = t2 * dt2;
        T3 = t3 * dt3;
        T4 = t4 * dt4;
        T5 = t5 * dt5;
        T6 = t6 * dt6;
        T7 = t7 * dt7;

        // Example: Amax 500 and Jmax 2500 give 0.2 s. With Vmax 250, dt2 = 0.5 - 0.2 = 0.3 s. dt2
        // is positive only while Vmax/Amax > Amax/Jmax.
        dt1 = Amax / Jmax;
        dt2 = (Vmax / Amax) - (Amax / Jmax);
        dt3 = Amax / Jmax;

        dt5 = dt3;
        dt6 = dt2;
        dt7 = dt1;

        //Distances (virgin times)
        d1 = (1f/6f) * Jmax * Mathf.Pow(dt1, 3);
        d2 = (0.5f * Jmax * Mathf.Pow(dt1, 2) * dt2) + (0.5f * Amax * Mathf.Pow(dt2, 2)); // v1 at the end of phase one
        d3 = (Vmax * dt1) - ((1f / 6f) * Jmax * Mathf.Pow(dt1, 3));

        d5 = d3;
        d6 = d2;
        d7 = d1;

        //Distance of the constant speed phase
        d4 = L - (d1 + d2 + d3 + d5 + d6 + d7);

        // Cruise time comes from the distance left after the six ramp phases, and is negative when
        // L is shorter than they are.
        dt4 = d4 / Vmax;

        //Speeds(actual times)
        v1 = 0.5f * Jmax * Mathf.Pow(T1,2);
        v2 = v1 + Amax * T2;
        v3 = Vmax - 0.5f * Jmax * Mathf.Pow((Amax/Jmax) - T3, 2);

        v4 = Vmax;

        v5 = Vmax - 0.5f * Jmax * Mathf.Pow(T5, 2);
        v6 = v5 - Amax * T6;
        v7 = 0.5f * Jmax * Mathf.Pow((Amax / Jmax) - T7, 2);

        TIME();
    }

    void TIME() 
    {
        // These locals shadow the fields and hold cumulative phase end times, so each branch below
        // tests an absolute time window.
        float T1 = dt1;
        float T2 = T1 + dt2;
        float T3 = T2 + dt3;
        float T4 = T3 + dt4;
        float T5 = T4 + dt5;
        float T6 = T5 + dt6;
        float T7 = T6 + dt7;

        if (Input.GetKey(KeyCode.Y)) 
        {
            TF = 0;
            t1 = 0;
            t2 = 0;
            t3 = 0;
            t4 = 0;
            t5 = 0;
            t6 = 0;
            t7 = 0;
        }

        if (TF <= T7) { TF += Time.deltaTime; };

        if (TF <= T1) { t1 += Time.deltaTime/dt1; V = v1; }

        else if (TF <= T2 && TF > T1) { t2 += Time.deltaTime / dt2; V = v2; }

        else if (TF <= T3 && TF > T2) { t3 += Time.deltaTime / dt3; V = v3; }

        else if (TF <= T4 && TF > T3) { t4 += Time.deltaTime / dt4; V = v4; }

        else if (TF <= T5 && TF > T4) { t5 += Time.deltaTime / dt5; V = v5; }

        else if (TF <= T6 && TF > T5) { t6 += Time.deltaTime / dt6; V = v6; }

        else if (TF <= T7 && TF > T6) { t7 += Time.deltaTime / dt7; V = v7; }

        else { V = 0;}

        TG += V * Time.deltaTime; //Time goal
    }
}
