/*
 * Each physics step, this sets which of the coordinate, joint and key panels and the Motion and
 * Home controls are visible, based on two dropdowns, and sets the static flags CMov, JMov, Manual
 * and Automatic to match. It also copies execution times and path lengths from TRAJECTORY_POINTS
 * into text fields while a trajectory is valid and the Start button is hidden. The public reset
 * methods write placeholders into those fields and, under the opposite condition, zero the stored
 * values. MenusControl on the object named Controller supplies the Start and Stop button states.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnOffComponents : MonoBehaviour
{
    public GameObject Coord;
    public GameObject Joints;
    public GameObject Keys;
    public Dropdown Motion;
    /// <summary>
    /// Set by ControlMotion from the Motion dropdown and forced false by ControlMode in automatic
    /// mode.
    /// </summary>
    public static bool CMov = false;
    public static bool JMov = false;
    public static bool GripperCheck = false;

    public Dropdown Mode;
    public GameObject Start;
    public GameObject Home;
    public static bool Manual = false;
    public static bool Automatic = false;
    /// <summary>
    /// Makes manual mode re-show the Motion dropdown only once after each return from automatic.
    /// Automatic sets it true and hides Motion, and the first manual step shows Motion again and
    /// clears it. After that, manual mode leaves Motion's visibility alone.
    /// </summary>
    bool Flag = true;

    [Space(10)]
    public Text ExecutionTime;
    public Text FirstExecutionTime;
    public Text FinalExecutionTime;

    [Space(10)]
    public Text ExecutionPathLength;
    public Text FirstExecutionPathLength;
    public Text FinalExecutionPathLength;

    // Update is called once per frame
    void FixedUpdate()
    {
        // ControlMode runs after ControlMotion, so in automatic mode its hiding of panels and
        // clearing of CMov and JMov override whatever ControlMotion set earlier in the same step.
        ControlMotion();
        ControlMode();
        TimeExecutionValues();
        ExecutionPathValues();
    }

    void ControlMotion()
    {
        switch (Motion.value) // Elección del tipo de movimiento a trabajar
        {
            // Any other dropdown index leaves panels and flags as they were.
            default:
                break;
            case 0: //NINGUNO
                { 
                    Coord.gameObject.SetActive(false);
                    Joints.gameObject.SetActive(false);
                    Keys.gameObject.SetActive(false);

                    CMov = false;
                    JMov = false;
                }
                break;
            case 1: //ARTICULACIÓN
                {
                    Coord.gameObject.SetActive(false);
                    Joints.gameObject.SetActive(true);
                    // The key panel is shown for both joint and coordinate motion; only the value
                    // panel differs between the two.
                    Keys.gameObject.SetActive(true);

                    CMov = false;
                    JMov = true;
                }
                break;
            case 2: //COORDENADAS
                {
                    Coord.gameObject.SetActive(true);
                    Joints.gameObject.SetActive(false);
                    Keys.gameObject.SetActive(true);

                    CMov = true;
                    JMov = false;
                }
                break;
        }
    }

    void ControlMode()
    {
        switch (Mode.value) // Elección del modo a trabajar
        {
            case 0: //MANUAL
                { 
                    if ((Motion.gameObject.activeSelf == false) && (Flag == true))
                    {
                        Motion.gameObject.SetActive(true);
                        Flag = false;
                    }
                    
                    Home.gameObject.SetActive(false);

                    Manual = true;
                    Automatic = false;
                }
                break;

            case 1: //AUTOMÁTICO
                { 
                    // Home is offered only while the Stop button is hidden, so it cannot be used
                    // during a running stop-enabled execution.
                    bool StopOn = GameObject.Find("Controller").GetComponent<MenusControl>().StopButton.activeSelf;

                    Coord.gameObject.SetActive(false);
                    Joints.gameObject.SetActive(false);
                    Keys.gameObject.SetActive(false);
                    Home.gameObject.SetActive(!StopOn);

                    Motion.gameObject.SetActive(false);

                    CMov = false;
                    JMov = false;

                    Manual = false;
                    Automatic = true;
                    Flag = true;
                }
                break;
        }
    }

    void TimeExecutionValues()
    {
        // Results are written only when a trajectory is valid and Start is hidden; otherwise the
        // fields keep what they last showed, such as the reset placeholders.
        bool ConditionForTrajectory = TRAJECTORY_POINTS.ConditionForTrajectory;
        bool StartOn = GameObject.Find("Controller").GetComponent<MenusControl>().StartButton.activeSelf;

        if (ConditionForTrajectory == true && StartOn == false) //If all positions are reachable (using trajectories)...
        {
            ExecutionTime.text = "   " + TRAJECTORY_POINTS.ExecutionTime.ToString() + " s";
            FirstExecutionTime.text = "   " + TRAJECTORY_POINTS.FirstExecutionTime.ToString() + " s";
            FinalExecutionTime.text = "   " + TRAJECTORY_POINTS.FinalExecutionTime.ToString() + " s";
        }
    }

    /// <summary>
    /// This always puts placeholders in the three time fields, but zeroes the stored times only
    /// when no trajectory is valid and Start is visible. In any other case the kept values can be
    /// written back by TimeExecutionValues on the next step.
    /// </summary>
    public void ResetExecutionValues()
    {
        bool ConditionForTrajectory = TRAJECTORY_POINTS.ConditionForTrajectory;
        bool StartOn = GameObject.Find("Controller").GetComponent<MenusControl>().StartButton.activeSelf;

        ExecutionTime.text = "        00:00:00";
        FirstExecutionTime.text = "        00:00:00";
        FinalExecutionTime.text = "        00:00:00";

        if (ConditionForTrajectory == false && StartOn == true)
        {
            TRAJECTORY_POINTS.ExecutionTime = 0;
            TRAJECTORY_POINTS.FirstExecutionTime = 0;
            TRAJECTORY_POINTS.FinalExecutionTime = 0;
        }
    }

    void ExecutionPathValues()
    {
        bool ConditionForTrajectory = TRAJECTORY_POINTS.ConditionForTrajectory;
        bool StartOn = GameObject.Find("Controller").GetComponent<MenusControl>().StartButton.activeSelf;

        if (ConditionForTrajectory == true && StartOn == false) //If all positions are reachable (using trajectories)...
        {
            ExecutionPathLength.text = "   " + TRAJECTORY_POINTS.ExecutionPathLength.ToString() + " mm";
            FirstExecutionPathLength.text = "   " + TRAJECTORY_POINTS.FirstExecutionPathLength.ToString() + " mm";
            FinalExecutionPathLength.text = "   " + TRAJECTORY_POINTS.FinalExecutionPathLength.ToString() + " mm";
        }
    }

    /// <summary>
    /// Follows the same pattern as ResetExecutionValues for the path-length fields and stored
    /// lengths.
    /// </summary>
    public void ResetPathValues()
    {
        bool ConditionForTrajectory = TRAJECTORY_POINTS.ConditionForTrajectory;
        bool StartOn = GameObject.Find("Controller").GetComponent<MenusControl>().StartButton.activeSelf;

        ExecutionPathLength.text = "        00.0000";
        FirstExecutionPathLength.text = "        00.0000";
        FinalExecutionPathLength.text = "        00.0000";

        if (ConditionForTrajectory == false && StartOn == true)
        {
            TRAJECTORY_POINTS.ExecutionPathLength = 0;
            TRAJECTORY_POINTS.FirstExecutionPathLength = 0;
            TRAJECTORY_POINTS.FinalExecutionPathLength = 0;
        }
    }
}
