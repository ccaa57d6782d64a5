/*
 * Each frame lifts the object to height V = Vo + (3t²−2t³)(Vf−Vo), a smooth curve from Vo to Vf;
 * it is never lowered.
 */
using UnityEngine;

public class BEZIER : MonoBehaviour
{
    [Range(0,1)]
    public float t;
    public float Vo;
    public float Vf;
    public float V;
    
    void Start()
    {
        
    }

    void Update()
    {
        V = Vo + (3*Mathf.Pow(t,2)-2*Mathf.Pow(t,3))*(Vf-Vo);
        if (this.transform.position.y < V)
        {
            this.transform.Translate(new Vector3(0,V-this.transform.position.y,0));
        }
    }
}
