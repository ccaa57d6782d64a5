/*
 * Empty component: attaching it adds no per-frame behaviour.
 */
using UnityEngine;

public class TRANSITION : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
    }
}
