/*
 * Drives six servo axes over a serial port by sending one-letter step commands worked out from the
 * FORWARD_K joint values. Start opens the port and sets Connection, FixedUpdate sends commands
 * only while Connection is true, and OnDestroy closes the port. On each physics step every joint
 * value is rounded and offset, then compared with the last value sent for that axis. A letter is
 * written only when the value moved and stays inside that axis's bounds.
 */
using UnityEngine;
using System.IO.Ports;

public class ArduinoComm : MonoBehaviour
{
    /// <summary>
    /// The port name and baud rate are fixed here, and 9600 must match the rate the board listens
    /// at.
    /// </summary>
    SerialPort sp = new SerialPort("COM3", 9600);               //Serial Port

    private float[] Joints = new float[6];

    /// <summary>
    /// These start values equal the offsets added in ArduinoServoControl, so joint values of zero
    /// count as no movement at startup.
    /// </summary>
    private float[] LastPosition = new float[] { 240f, 120f, 90f, 200f, 210f, 360f };

    private bool Connection;

    // Start is called before the first frame update
    void Start()
    {
        StartArduinoConnection();
    }

    // The port is let go when the scene unloads or the app quits
    void OnDestroy()
    {
        EndArduinoConnection();
    }

    private void FixedUpdate()
    {        
        if (Connection) { ArduinoServoControl(); } // No writes once the port is closed
    }

    void ArduinoServoControl()
    {
        // For example, FORWARD_K.S of 12.4 rounds to 12 and gives 252; that is above the last 240
        // and below 330, so "a" is sent and 252 is stored.
        Joints[0] = Mathf.Round(FORWARD_K.S) + 240;
        Joints[1] = Mathf.Round(FORWARD_K.A1) + 120;
        Joints[2] = Mathf.Round(FORWARD_K.E) + 90;
        Joints[3] = Mathf.Round(FORWARD_K.A2) + 200;
        Joints[4] = Mathf.Round(FORWARD_K.W) + 210;
        Joints[5] = Mathf.Round(FORWARD_K.HF) + 360;


        // S Axis
        if (LastPosition[0] < Joints[0] && Joints[0] < 330)
        {
            // One letter is sent however far the value moved, and a target at or past a bound
            // sends nothing and leaves LastPosition unchanged.
            sp.Write("a");
            Debug.Log("a");
            LastPosition[0] = Joints[0];
        }
        // The first test has just set LastPosition equal to the joint value, so this test then
        // fails, and at most one letter per axis goes out each step.
        if (LastPosition[0] > Joints[0] && Joints[0] > 150)
        {
            sp.Write("A");
            Debug.Log("A");
            LastPosition[0] = Joints[0];
        }

        // A1 Axis
        if (LastPosition[1] < Joints[1] && Joints[1] < 210)
        {
            sp.Write("b");
            Debug.Log("b");
            LastPosition[1] = Joints[1];
        }
        if (LastPosition[1] > Joints[1] && Joints[1] > 30)
        {
            sp.Write("B");
            Debug.Log("B");
            LastPosition[1] = Joints[1];
        }

        // E Axis
        if (LastPosition[2] < Joints[2] && Joints[2] < 160)
        {
            // Unlike the other axes, the uppercase letter is sent here for an increase and the
            // lowercase one for a decrease.
            sp.Write("C");
            Debug.Log("C");
            LastPosition[2] = Joints[2];
        }
        if (LastPosition[2] > Joints[2] && Joints[2] > 0)
        {
            sp.Write("c");
            Debug.Log("c");
            LastPosition[2] = Joints[2];
        }

        // A2 Axis
        if (LastPosition[3] < Joints[3] && Joints[3] < 290)
        {
            sp.Write("d");
            Debug.Log("d");
            LastPosition[3] = Joints[3];
        }
        if (LastPosition[3] > Joints[3] && Joints[3] > 110)
        {
            sp.Write("D");
            Debug.Log("D");
            LastPosition[3] = Joints[3];
        }

        // W Axis
        if (LastPosition[4] < Joints[4] && Joints[4] < 300)
        {
            sp.Write("e");
            Debug.Log("e");
            LastPosition[4] = Joints[4];
        }
        if (LastPosition[4] > Joints[4] && Joints[4] > 120)
        {
            sp.Write("E");
            Debug.Log("E");
            LastPosition[4] = Joints[4];
        }

        // HF_ AXIS
        if (LastPosition[5] < Joints[5] && Joints[5] < 450)
        {
            sp.Write("f");
            Debug.Log("f");
            LastPosition[5] = Joints[5];
        }
        if (LastPosition[5] > Joints[5] && Joints[5] > 270)
        {
            sp.Write("F");
            Debug.Log("F");
            LastPosition[5] = Joints[5];
        }
    }

    // COM3 포트 연결
    public void StartArduinoConnection()
    {
        // SerialPort.Open throws on a port that is already open, so it is only called when the
        // port is closed.
        if (!sp.IsOpen)
        {
            sp.Open();
        }
        Connection = true;
    }

    // COM3 포트 연결 해제
    public void EndArduinoConnection()
    {
        sp.Close();
        // Clearing the flag stops FixedUpdate from writing to the closed port.
        Connection = false;
    }
}
