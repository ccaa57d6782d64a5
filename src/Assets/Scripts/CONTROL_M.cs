/*
 * Reads the world pose of the object named "RV-2F_HAND_FLANGE:1" on every physics step. In the
 * "Keyboard_Control" scene it also copies the mode flags and the speed from OnOffComponents and
 * SpeedControl. Gripper_OnOff maps a bool to a GripperOn value.
 */
using MathNet.Numerics.LinearAlgebra;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CONTROL_M : MonoBehaviour
{
    public GripperOn Gripper;
    public bool J_MOV;
    public bool C_MOV;
    public bool SPLINE;
    public bool FREE_MOVEMENT;
    [Range(0, 100)]
    public float SPEED;
    public float X;
    public float Y; 
    public float Z;
    public float A;
    public float B;
    public float C;
    
    private void FixedUpdate()
    {
        // The position is scaled by 1000, so 0.25 becomes 250. If no object has this name, Find
        // returns null and GetComponent throws.
        X = GameObject.Find("RV-2F_HAND_FLANGE:1").GetComponent<Transform>().position.x * 1000;
        Y = GameObject.Find("RV-2F_HAND_FLANGE:1").GetComponent<Transform>().position.y * 1000;
        Z = GameObject.Find("RV-2F_HAND_FLANGE:1").GetComponent<Transform>().position.z * 1000;
        // eulerAngles runs from 0 to 360 degrees, so a small negative tilt reads close to 360.
        A = GameObject.Find("RV-2F_HAND_FLANGE:1").GetComponent<Transform>().rotation.eulerAngles.x;
        B = GameObject.Find("RV-2F_HAND_FLANGE:1").GetComponent<Transform>().rotation.eulerAngles.y;
        C = GameObject.Find("RV-2F_HAND_FLANGE:1").GetComponent<Transform>().rotation.eulerAngles.z;

        CheckScene();
    }

    void CheckScene()
    {
        Scene scene = SceneManager.GetActiveScene();
        string CurScene = scene.name;
        
        // Any other scene name, listed or not, leaves the fields unchanged.
        if (CurScene == "Developer_Control")
        {
            return;
        }
        else if (CurScene == "InGame_Contro")
        {
            return;
        }
        else if (CurScene == "Keyboard_Control")
        {
            J_MOV = OnOffComponents.JMov;
            C_MOV = OnOffComponents.CMov;

            // The Range attribute only limits the inspector slider, so the copied value is not
            // clamped.
            SPEED = SpeedControl.SpeedSlider;
            return;
        }
        else if (CurScene == "VR_Control")
        {
            return;
        }
    }

    public void Gripper_OnOff(bool Toggle)
    {
        if (Toggle)
        {
            Gripper = GripperOn.WithGripper;
        }
        else
        {
            Gripper = GripperOn.WithoutGripper;
        }
    }
}
