using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// This script is for planning trajectories and using the speed profile

public class TRAJECTORY_POINTS : MonoBehaviour
{

    // Speed profile type. Choose one speed profile for the execution of the programs. 
    // Only speed profiles available: None = 0, S-Curve = 1, Trapezoidal = 2, Linear = 3, Cubic = 4, Quintic = 5
    public SpeedProfile Profile;
    public float TIEMPO_SCURVE;

    // Here the speeds, accelerations and jerkings are declared
    public float V; 
    public float Vmax; // Maximum speed
    public float Amax; // Maximum acceleration
    public float Jmax; // Maximum jerking

    public float L; // Trajectory length
    public int STAGE = 1;  // Current command (1 to ...n)

    public bool START; // True if the executable program is already executed

    // Declaration of the binary variables of the motion type whose value is true only if that motion type is being executed
    public bool LI;
    public bool CI;
    public bool PP;

    [Range(0, 1)]
    public float T; // Time parameter used to generate motion trajectories
    Vector2 LINEAR_INT; // x -> P1, y -> P2 // Position indeces of the start and end position for a linear motion trajectory
    Vector2 P_to_P; // x -> P1, y -> P2 // Joint indeces of the start and end position for a "joint motion" type trajectory
    Vector3 CIRCULAR_INT; // x -> P1, y -> P2 // Position indeces of the initial, auxiliar and end position for a circular motion trajectory

    // Declaration of user input command for generating control program
    public string ADD_COMMAND;

    // Declaration of user input numeric parameter for generating control program
    public int ADD_POINT;

    // Declaration of user input command list for generating control program
    public List<string> _COMMANDS = new List<string>();
    public List<int> _POINTS = new List<int>();
    public static List<List<List<float>>> Points = new List<List<List<float>>>(); // Position indeces of each stored position
    bool FLAG;   // Bool Flag variable

    int GAP; // Auxiliar variable for the positions indeces

    int CASE; // Type of motion indicator
    float R; // Motion steps denominator (Time)

    public static int i_Value; // It's no actually in use, but it belongs to an implemented feature

    /////////// SPEED PROFILE ///////////

    // Trajectory times for the speed profile

    float TG, TF; // Real time variable and trajectory cartesian space travel time variable

    [Range(0, 1)] private float t1, t2, t3, t4, t5, t6, t7; // Partial motion durations normalized (from 0 to 1)

    private float T1, T2, T3, T4, T5, T6, T7; // Partial motion durations (in seconds)

    private float dt1, dt2, dt3, dt4, dt5, dt6, dt7; // S-Curve speed profile duration parts factors

    // Trajectory distances for the speed profile
    private float d1, d2, d3, d4, d5, d6, d7; // S-Curve speed profile path parts factors

    // Speeds of the S-Curve speed profile parts
    private float v1, v2, v3, v4, v5, v6, v7; // S-Curve velocity profile velocity parts factors

    private float FactorSpeed = 1, FactorAcc = 1;

    private float T_CUBIC; // Time parameter for the trajectory according to the cubic profile
    private float T_QUINTIC; // Time parameter for the trajectory according to the quintic profile
    private float T_TRAPEZOIDAL; // Time parameter for the trajectory according to the trapezoidal profile

    /////////// FILE SAVING AND LOADING ///////////

    // Program Name
    public FileName ProgramFile;
    public List<FileName> Files = new List<FileName>();

    public InputField Code; // Input field where the control program is wrote down
    public InputField _NameFileSave, _NameFileLoad; // Name for saving and loading the control program

    public GameObject FileSaved; // prefab for all the control programs saved
    public GameObject Container; // Gameobject where all the control programs saved are show

    public Button FileSavedInButton; // Button for loading the program already saved

    /////////// SPEED AND INTERPOLATION SPEED VARIABLES ///////////
    float GSpeed, JSpeed, LSpeed;
    bool GS, JS, LS;

    bool ZeroNull;

    /////////// TIMERS ///////////

    int ExecutionNumber; // Number of times a program is executed
    float EXECUTION_TIME; // Partial execution time (instantaneous speed measurement timer and all program execution timer)
    float TOTAL_EXECUTION_TIME; // Execution time of a complete program
    float TOTAL_PATH_LENGTH; // Path way covered by a complete program execution

    public static bool ConditionForTrajectory = false; // Condition for a trajectory execution
    public static float ExecutionTime = 0;
    public static float FirstExecutionTime = 0;
    public static float FinalExecutionTime = 0;

    /////////// PATH LENGTH ///////////

    public static float ExecutionPathLength = 0;
    public static float FirstExecutionPathLength = 0;
    public static float FinalExecutionPathLength = 0;

    bool PathBoolFE, PathBool;

    /////////// END EFFECTOR ///////////

    Vector3 EndEffectorPosition = new Vector3().normalized;

    // Start is called before the first frame update
    void Start()
    {
        // Points is static, so each Start appends one more entry to the same list. Index 0 is the
        // entry FixedUpdate keeps overwriting with the live pose.
        Points.Add(P_CJ()); // Adding home / default position
    }

    private void FixedUpdate()
    {
        /////////// PATH LENGTH ///////////
        var FowardK = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>();
        EndEffectorPosition = new Vector3(FowardK.X, FowardK.Y, FowardK.Z);

        /////////// SPEED ///////////
        float SPEED = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().SPEED; // Speed is obtained here

        // These are assigned before T is advanced below, so the value sent is the one left by the
        // previous step.
        PATH_INTERPOLATION.T = T; // Time parameter for the linear motion type is sent to the correspondent script
        PTP.T = T;       // Time parameter for the joint motion type is sent to the correspondent script
        CIRCLE.T2 = T;   // Time parameter for the circular motion type is sent to the correspondent script

        // START is true while the start button is hidden.
        START = !GameObject.Find("Controller").GetComponent<MenusControl>().StartButton.activeSelf; // Checking control flag

        bool AUTOMATIC = OnOffComponents.Automatic; // Checking if the the control was already started

        /////////// BASIC CODE ///////////

        // This code portion is for controlling the semi-open loop control scheme
        // It means that first point of the control routine is the start position of the end-effector according to the changes made in the manual control

        // Update the index = 0 of the point for manual control position
        if (!LI && !PP && !CI) // Checking which motion type is executing
        {
            // Index 0 is kept equal to the live pose only while no motion runs, so a routine
            // starts from where manual control left the arm. Points is never empty here because
            // Start adds index 0.
            Points[0][0] = Coord_To_List();     // Cartesian space updating
            Points[0][1] = Joint_To_List();     // Joint space updating
            
            // Updating the initial point for motion types
            LINEAR_INT.x    = 0;    
            P_to_P.x        = 0;
        }

        CheckScene(); // This function is used to check the current scene and obtain the corresponded user input

        // Index 0 is the live pose, so at least one stored position is needed.
        ConditionForTrajectory = Points.Count > 1 && AUTOMATIC; // In order of a trajectory to begin, at least two points must be stored (start position + other position)

        /////////// MOTION TYPE BEHAVIOUR ///////////

        if (ConditionForTrajectory && START) // When the control system is on and at least two points (including the start position) are stored, the program must execute
        {
            ExecutionTime += Time.fixedDeltaTime;

            // A command is read only at the start of a stage (T == 0). ZeroNull blocks the re-read
            // while the S-curve returns 0 and scales its factors down. The Count guard avoids
            // indexing an empty command list.
            if (T == 0 && !ZeroNull && _COMMANDS.Count > 0) // Check if the trajectory has been stopped
            {
                T_CONTROL(ref LINEAR_INT, ref P_to_P, ref CIRCULAR_INT, _COMMANDS, _POINTS, STAGE, ref GAP, out R, out CASE); // Before the execution of a motion, the corresponded motion type must be checked
            }

            // Index 0 is the live pose, so more than two entries means at least two stored
            // positions. A circular motion needs three.
            if (Points.Count > 2) // If two or more points where stored (excluding start position) the trajectory must be generated
            {
                if (PP) // Checking if the point to point trajectory was selected
                {
                    POINT_TO_POINT((int)P_to_P.x, (int)P_to_P.y);
                }
                else if (LI) // Checking if the linear interpolation trajectory was selected
                {
                    LINEAR_INTERPOLATION((int)LINEAR_INT.x, (int)LINEAR_INT.y);
                }
                else if (CI && Points.Count > 3) // Checking if the circular interpolation trajectory was selected
                {
                    CIRCULAR_INTERPOLATION((int)CIRCULAR_INT.x, (int)CIRCULAR_INT.y, (int)CIRCULAR_INT.z);
                }
            }
            else
            {
                Debug.Log("NOT ENOUGH POINTS TO GENERATE A TRAJECTORY"); // The program this console print if the trajectory couldn't be generated because only start position is stored
            }

            // NEXT_POINT_CONTROL must run before STAGE_CONTROL, which resets T to 0. After that
            // reset, this test would fail and the finished end index would not become the next
            // start.
            if (T == 1)
            {
                NEXT_POINT_CONTROL(ref LINEAR_INT, ref P_to_P, ref CIRCULAR_INT, CASE);
            }

            // When T reaches 1, the stage advances, wrapping to 1 after the last command. FLAG is
            // set, so on this same step the speed profile is skipped and the timers below are
            // booked instead.
            STAGE_CONTROL(ref T, ref STAGE, _COMMANDS.Count);    // After a motion type has been executed, the stage variable is updated for trajectory focused in one position

            if (!FLAG)
            {
                SPEED_CONTROL(SPEED);
            }
            else
            {
                if (_COMMANDS.Count > 0)
                {
                    // ExecutionNumber counts finished commands from 0 and is incremented after
                    // these checks. With 3 commands, FirstExecutionTime is taken on the 4th
                    // finished command (ExecutionNumber 3) and FinalExecutionTime on the 7th
                    // (ExecutionNumber 6). After that, only the step timer is cleared.
                    if (ExecutionNumber <= _COMMANDS.Count) // First time program execution
                    {
                        TOTAL_EXECUTION_TIME += EXECUTION_TIME;
                        EXECUTION_TIME = 0;
                        PathBool = true;
                        if (ExecutionNumber == _COMMANDS.Count)
                        {
                            FirstExecutionTime = TOTAL_EXECUTION_TIME;
                            TOTAL_EXECUTION_TIME = 0;
                        }
                            
                    }
                    else if (ExecutionNumber > _COMMANDS.Count && ExecutionNumber <= 2 * _COMMANDS.Count) // Second to nth program execution
                    {
                        TOTAL_EXECUTION_TIME += EXECUTION_TIME;
                        EXECUTION_TIME = 0;
                        PathBool = true;
                        if (ExecutionNumber == 2 * _COMMANDS.Count) // The second execution refers to the def initial program execution type
                        {
                            FinalExecutionTime = TOTAL_EXECUTION_TIME;
                            TOTAL_EXECUTION_TIME = 0;
                        }
                    }
                    else if (ExecutionNumber > 2 * _COMMANDS.Count) // After the second program execution, time counting is not necessary but the trajectory has still to be controlled
                    {
                        EXECUTION_TIME = 0;
                        PathBool = false;
                    }

                    ExecutionNumber++;
                }

                FLAG = false; // Passing the execution to the next stage
            }
        }
        else
        {
            // Resetting the trajectory generation variables
            PathBoolFE = false;
            // Leaving automatic mode or stopping resets all run state, so the next run starts from
            // the first command with fresh timers.
            PathBool = false;
            ExecutionNumber = 0;
            CI = false;
            PP = false;
            LI = false;
            GS = false;
            LS = false;
            JS = false;
            CASE = 0;
            STAGE = 1;
            GAP = 0;
            T = 0;
            TOTAL_EXECUTION_TIME = 0;
            EXECUTION_TIME = 0;
            TOTAL_PATH_LENGTH = 0;
            ExecutionTime = 0;
            FirstExecutionTime = 0;
            FinalExecutionTime = 0;
            ExecutionPathLength = 0;
            FirstExecutionPathLength = 0;
            FinalExecutionPathLength = 0;
        }
    }

    /// <summary>
    /// EndEffectorPosition is captured in FixedUpdate, so each call adds the distance moved since
    /// that capture.
    /// </summary>
    public void CALCULATE_PATH_LENGTH() // This function is called in a Unity Framework event in a FIXED INTERVAL (0.02 seconds)
    {
        // Distance between two artesian positions to obtain the length of that motion
        
        if (ConditionForTrajectory && !GameObject.Find("Controller").GetComponent<MenusControl>().StartButton.activeSelf) // In order to start with the path length calculation, the condition for the trajectory has to be met
        {
            var FowardK = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>();
            Vector3 BeforePos = new Vector3(FowardK.X, FowardK.Y, FowardK.Z);
            float Distance = Vector3.Distance(BeforePos, EndEffectorPosition);
            ExecutionPathLength += Distance;
        }

        if (PathBool) // In order to bigin with the path length calculation process, the PathBool variable has to be on
        {
            var FowardK = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>();
            Vector3 AfterPos = new Vector3(FowardK.X, FowardK.Y, FowardK.Z);
            float Distance = Vector3.Distance(AfterPos, EndEffectorPosition);
            TOTAL_PATH_LENGTH += Distance;

            // ExecutionNumber has already been incremented for the last finished command, hence
            // the - 1.
            if (ExecutionNumber - 1 < _COMMANDS.Count)
            {
                PathBoolFE = true;
            }

            if (ExecutionNumber - 1 == _COMMANDS.Count && PathBoolFE) // The first execution is stored in a specific variable
            {
                FirstExecutionPathLength = TOTAL_PATH_LENGTH;
                TOTAL_PATH_LENGTH = 0;
                PathBoolFE = false;
            }
            else if (ExecutionNumber - 1 == 2 * _COMMANDS.Count) // The final execution is stored in a specific variable
            {
                FinalExecutionPathLength = TOTAL_PATH_LENGTH;
                PathBool = false;
            }
        }
        else
        {
            TOTAL_PATH_LENGTH = 0;
        }
    }

    /// <summary>
    /// The order X, Y, Z, A, B, C is relied on by the motion generators: entries 0 to 2 hold
    /// position and 3 to 5 orientation.
    /// </summary>
    public List<float> Coord_To_List() // This function is for returning a list with the cartesian scheme updated
    {
        List<float> P = new List<float>();
        P.Add(GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().X);
        P.Add(GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().Y);
        P.Add(GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().Z);
        P.Add(GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().A);
        P.Add(GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().B);
        P.Add(GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().C);

        return P;
    }

    /// <summary>
    /// Order matters: entry k here feeds joint k + 1 in POINT_TO_POINT.
    /// </summary>
    public List<float> Joint_To_List() // This function is for returning a list with the joint scheme updated
    {
        List<float> A = new List<float>();

        A.Add(FORWARD_K.S);
        A.Add(FORWARD_K.A1);
        A.Add(FORWARD_K.E);
        A.Add(FORWARD_K.A2);
        A.Add(FORWARD_K.W);
        A.Add(FORWARD_K.HF);

        return A;
    }

    /// <summary>
    /// Entry layout: [0] holds the cartesian values and [1] the joint values.
    /// </summary>
    public List<List<float>> P_CJ() // This function is for adding a new position (cartesian and joint space)
    {
        List<List<float>> P_CJ = new List<List<float>>();
        P_CJ.Add(Coord_To_List());
        P_CJ.Add(Joint_To_List());

        return P_CJ;
    }

    /////////// MOTION TYPES GENERATORS ///////////

    void LINEAR_INTERPOLATION(int A, int B) // This function is for updating the initial and end positions (cartesian space) for a linear motion trajectory
    {
        PATH_INTERPOLATION.P1 = new Vector3(Points[A][0][0], Points[A][0][1], Points[A][0][2]);
        PATH_INTERPOLATION.A = Points[A][0][3];
        PATH_INTERPOLATION.B = Points[A][0][4];
        PATH_INTERPOLATION.C = Points[A][0][5];

        PATH_INTERPOLATION.P2 = new Vector3(Points[B][0][0], Points[B][0][1], Points[B][0][2]);
        PATH_INTERPOLATION.A2 = Points[B][0][3];
        PATH_INTERPOLATION.B2 = Points[B][0][4];
        PATH_INTERPOLATION.C2 = Points[B][0][5];
    }

    void POINT_TO_POINT(int A, int B) // This function is for updating the initial and end positions (joint space) for a "joint motion" type trajectory
    {
        PTP.J1I = Points[A][1][0];  // Joint 1 of the initial position
        PTP.J2I = Points[A][1][1];
        PTP.J3I = Points[A][1][2];
        PTP.J4I = Points[A][1][3];
        PTP.J5I = Points[A][1][4];
        PTP.J6I = Points[A][1][5];  // Joint 6 of the initial position
        PTP.J1T = Points[B][1][0];  // Joint 1 of the end position
        PTP.J2T = Points[B][1][1];
        PTP.J3T = Points[B][1][2];
        PTP.J4T = Points[B][1][3];
        PTP.J5T = Points[B][1][4];
        PTP.J6T = Points[B][1][5];  // Joint 6 of the end position
    }

    // The "circular motion" type in this code was given three positions to generate a circular path

    void CIRCULAR_INTERPOLATION(int A, int B, int C) // This function is for updating the three circumference positions (cartesian space) for a circular motion trajectory
    {
        CIRCLE.P = new Vector3(Points[A][0][0], Points[A][0][1], Points[A][0][2]);

        CIRCLE.P1 = new Vector3(Points[B][0][0], Points[B][0][1], Points[B][0][2]);

        CIRCLE.P2 = new Vector3(Points[C][0][0], Points[C][0][1], Points[C][0][2]);
    }

    /////////// CONTROL T (TIME PARAMETER) ///////////

    void T_CONTROL(ref Vector2 LINEAR, ref Vector2 P_to_P, ref Vector3 _CIRCLE, List<string> COMMANDS, List<int> POINTS, int i, ref int GAP, out float T, out int CASE)
    {
        // STAGE is 1-based, so the command index is STAGE - 1. Point entries are read at i + GAP
        // because each circular command uses three entries of POINTS instead of one. Example:
        // commands L, C, L with POINTS 1, 2, 3, 4, 5. The first L reads entry 0, C reads entries 1
        // to 3 and raises GAP to 2, and the last L (i = 2) reads entry 4.
        i = i - 1;
        // This out parameter shadows the field T and is returned into R, the time scale of the
        // stage. Every branch that does not overwrite it leaves R at 1.
        T = 1;

        if (COMMANDS[i] == "L") // Case for a "linear motion" type
        {
            LI = true;
            PP = false;
            CI = false;

            // Only the end index is set here. The start LINEAR.x is the previous end, promoted by
            // NEXT_POINT_CONTROL or by the other motion branches. The other types' start indices
            // are pointed at this target, so a following motion of another type begins here.
            LINEAR.y = POINTS[i + GAP];
            CASE = 1;

            // Updating the initial and end positions indeces for a next trajectory begining:
            P_to_P.x = LINEAR.y;
            _CIRCLE.x = LINEAR.y;
        }

        else if (COMMANDS[i] == "P") // Case for a "joint motion" type
        {
            PP = true;
            LI = false;
            CI = false;

            P_to_P.y = POINTS[i + GAP];
            CASE = 2;

            // Updating the initial and end positions indeces for a next trajectory begining:
            LINEAR.x = P_to_P.y;
            _CIRCLE.x = P_to_P.y;
        }

        else if (COMMANDS[i] == "C") // Case for a "circular motion" type
        {
            CI = true;
            PP = false;
            LI = false;
            CIRCLE.CASE = "C";

            _CIRCLE.x = POINTS[i + GAP];
            _CIRCLE.y = POINTS[i + 1 + GAP];
            _CIRCLE.z = POINTS[i + 2 + GAP];
            // This skips the auxiliary and end entries used here.
            GAP = GAP + 2;
            CASE = 3;

            // Updating the initial and end positions indeces for a next trajectory begining:
            P_to_P.x = _CIRCLE.x;
            LINEAR.x = _CIRCLE.x;
        }

        else if (COMMANDS[i] == "CR1") // Case for a "circular motion" type CR1 (choosing clockwise or counterclockwise motion)
        {
            CI = true;
            PP = false;
            LI = false;
            CIRCLE.CASE = "CR1";

            _CIRCLE.x = POINTS[i + GAP];
            _CIRCLE.y = POINTS[i + 1 + GAP];
            _CIRCLE.z = POINTS[i + 2 + GAP];
            GAP = GAP + 2;
            CASE = 4;

            // Semi open loop control scheme: the start position of the end-effector must be in the first element of the descriptor array 

            // Updating the initial and end positions indeces for a next trajectory begining:
            Points[0][0] = Coord_To_List();
            Points[0][1] = Joint_To_List();
            P_to_P.x = 0;
            LINEAR.x = 0;

        }

        else if (COMMANDS[i] == "CR2") // Case for a "circular motion" type CR2 (choosing clockwise or counterclockwise motion)
        {
            CI = true;
            PP = false;
            LI = false;
            CIRCLE.CASE = "CR2";

            _CIRCLE.x = POINTS[i + GAP];
            _CIRCLE.y = POINTS[i + 1 + GAP];
            _CIRCLE.z = POINTS[i + 2 + GAP];
            GAP = GAP + 2;
            CASE = 5;

            // Semi open loop control scheme: the start position of the end-effector must be in the first element of the descriptor array 

            // Updating the initial and end positions indeces for a next trajectory begining:
            Points[0][0] = Coord_To_List();
            Points[0][1] = Joint_To_List();
            P_to_P.x = 0;
            LINEAR.x = 0;
        }

        else if (COMMANDS[i] == "W") // Case for a "wait" type
        {
            CI = false;
            LI = false;
            PP = false;
            CASE = 6;

            // In this case, the value of theT  parameter is overwritten in order of stopping for a few seconds the trajectory excution

            float ENTRY = (float)POINTS[i + GAP] / 1000;
            T = ENTRY;                      // T = 1 finishes the stopping process
        }

        else if (COMMANDS[i] == "HO")   // Case for a "Hand open" type (gripper control)
        {
            CI = false;
            LI = false;
            PP = false;
            CASE = 7;

            GRIPPER.HO = true;
            GRIPPER.HC = false;

            T = 1;  // But there is no running parameter for its execution
        }
        else if (COMMANDS[i] == "HC")   // Case for a "Hand closed" type (gripper control)
        {
            CI = false;
            LI = false;
            PP = false;
            CASE = 8;

            GRIPPER.HO = false;
            GRIPPER.HC = true;

            T = 1; // But there is no running parameter for its execution
        }

        else if (COMMANDS[i] == "E")    // Case for a "Program End" type
        {
            CI = false;
            LI = false;
            PP = false;
            CASE = 9;

            T = 0;  // T is setted for stopping all the trajectories process
        }
        else if (COMMANDS[i] == "GSpeed")   // Case for a "General speed" type
        {
            CI = false;
            LI = false;
            PP = false;
            CASE = 10;

            GSpeed = POINTS[i + GAP];
            // GSpeed turns off the per-type overrides, while JSpeed and LSpeed only turn on their
            // own flag.
            GS = true;
            LS = false;
            JS = false;
        }
        else if (COMMANDS[i] == "JSpeed")   // Case for a "Joint interpolating speed" type
        {
            CI = false;
            LI = false;
            PP = false;
            CASE = 11;

            JSpeed = POINTS[i + GAP];
            JS = true;

        }
        else if (COMMANDS[i] == "LSpeed")  // Case for a "Linear interpolating speed" type
        {
            CI = false;
            LI = false;
            PP = false;
            CASE = 12;

            LSpeed = POINTS[i + GAP];
            LS = true;
        }
        else // By security, the all bool variables and the time parameter must be off in any case
        {
            CI = false;
            LI = false;
            PP = false;
            GS = false;
            LS = false;
            JS = false;
            T = 0;
            CASE = 0;
        }
    }

    // Attached function to the T_CONTROL
    void STAGE_CONTROL(ref float T, ref int STAGE, int PATH_LENGHT)
    {
        if (T == 1)
        {
            // PATH_LENGHT is the command count, so STAGE stays within 1 to count.
            if (STAGE < PATH_LENGHT) // When the maximum path lenght is not reached
            {
                STAGE += 1;
            }
            else if (STAGE == PATH_LENGHT) // Otherwise the program excution start again from the start (first) command
            {
                STAGE = 1;
                // GAP must return to 0 with STAGE, or the next pass would read point entries
                // shifted by the circular commands of the last pass.
                GAP = 0;
            }

            FLAG = true; // The trajectory termination is detected and a new one begins then
            T = 0;
        }

    }

    /// <summary>
    /// Case 3 leaves the indices as they are. Cases 4 and 5 refresh index 0 from the live pose and
    /// start the next circle there.
    /// </summary>
    void NEXT_POINT_CONTROL(ref Vector2 LINEAR_I, ref Vector2 PTP_I, ref Vector3 CIR_I, int CASE)
    {
        switch (CASE)
        {
            case 1:
                LINEAR_I.x = LINEAR_I.y; // when the motion is finished, the linear motion indeces are updated for the next motion
                break;
            case 2:
                PTP_I.x = PTP_I.y; // when the motion is finished, the joint motion indeces are updated for the next motion
                break;
            case 3:
                break;
            case 4:     // when the motion is finished, the cartesian motion indeces are updated for the next motion
            case 5:

                Points[0][0] = Coord_To_List();
                Points[0][1] = Joint_To_List();
                CIR_I.x = 0;    // Semi closed loop control scheme
                break;
        }
    }

    /////////// ESTIMATED TIME ///////////

    public void ESTIMATED_TIME()
    {
        float SPEED = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().SPEED;
        float distance = 0, timed = 0;
        int GAP = 0;
        int LAST = 0; // Point where the previous move ended (the start pose first)
        float LIS = SPEED, PPS = SPEED, CIS = SPEED;

        if (_COMMANDS.Count > 0)
        {
            // The last command is left out of the estimate. Every move is assumed to run at
            // constant speed, with the same divisors as SPEED_CONTROL.
            for (int i = 0; i < _COMMANDS.Count - 1; i++)
            {
                Vector3 AUXILIAR, NEXT;

                // This is the same index shift as in T_CONTROL, since circular commands use three
                // point entries.
                int index = i + GAP;

                if (_COMMANDS[i] == "L")
                {
                    Vector3 p0 = new Vector3(Points[_POINTS[index]][0][0], Points[_POINTS[index]][0][1], Points[_POINTS[index]][0][2]);

                    AUXILIAR = new Vector3(Points[LAST][0][0], Points[LAST][0][1], Points[LAST][0][2]);
                    LAST = _POINTS[index];
                    NEXT = AUXILIAR;

                    distance = Vector3.Distance(NEXT, p0);
                    SetSpeed(ref LIS, MotionType: "Linear");
                    timed = timed + distance / (LIS * 44);
                }

                if (_COMMANDS[i] == "P")
                {
                    float J1Ap0 = Points[LAST][1][0];
                    float J2Ap0 = Points[LAST][1][1];
                    float J3Ap0 = Points[LAST][1][2];
                    float J4Ap0 = Points[LAST][1][3];
                    float J5Ap0 = Points[LAST][1][4];
                    float J6Ap0 = Points[LAST][1][5];

                    float J1Tp0 = Points[_POINTS[index]][1][0];
                    float J2Tp0 = Points[_POINTS[index]][1][1];
                    float J3Tp0 = Points[_POINTS[index]][1][2];
                    float J4Tp0 = Points[_POINTS[index]][1][3];
                    float J5Tp0 = Points[_POINTS[index]][1][4];
                    float J6Tp0 = Points[_POINTS[index]][1][5];

                    LAST = _POINTS[index];

                    float[] Dif = new float[6] { 
                        Mathf.Abs(J1Tp0 - J1Ap0), 
                        Mathf.Abs(J2Tp0 - J2Ap0), 
                        Mathf.Abs(J3Tp0 - J3Ap0), 
                        Mathf.Abs(J4Tp0 - J4Ap0), 
                        Mathf.Abs(J5Tp0 - J5Ap0), 
                        Mathf.Abs(J6Tp0 - J6Ap0) 
                    };

                    distance = Mathf.Max(Dif);

                    SetSpeed(ref PPS, MotionType: "Joint");
                    timed = timed + distance / (PPS * SpeedLimitCheck(Dif, PPS));                  
                }

                if (_COMMANDS[i] == "C")
                {
                    Vector3 p0 = new Vector3(Points[_POINTS[index]][0][0], Points[_POINTS[index]][0][1], Points[_POINTS[index]][0][2]);
                    Vector3 p1 = new Vector3(Points[_POINTS[index + 1]][0][0], Points[_POINTS[index + 1]][0][1], Points[_POINTS[index + 1]][0][2]);
                    Vector3 p2 = new Vector3(Points[_POINTS[index + 2]][0][0], Points[_POINTS[index + 2]][0][1], Points[_POINTS[index + 2]][0][2]);

                    distance = CirclePath(p0, p1, p2);

                    SetSpeed(ref CIS, MotionType: "Linear");
                    timed = timed + distance / (CIS * 4.4f);

                    // C continues from the first of its three points, CR1 from the third and CR2
                    // from the second.
                    LAST = _POINTS[index];
                    GAP = GAP + 2;
                }

                if (_COMMANDS[i] == "CR1")
                {
                    Vector3 p0 = new Vector3(Points[_POINTS[index]][0][0], Points[_POINTS[index]][0][1], Points[_POINTS[index]][0][2]);
                    Vector3 p1 = new Vector3(Points[_POINTS[index + 1]][0][0], Points[_POINTS[index + 1]][0][1], Points[_POINTS[index + 1]][0][2]);
                    Vector3 p2 = new Vector3(Points[_POINTS[index + 2]][0][0], Points[_POINTS[index + 2]][0][1], Points[_POINTS[index + 2]][0][2]);

                    distance = CirclePath(p0, p1, p2);

                    SetSpeed(ref CIS, MotionType: "Linear");
                    timed = timed + distance / (CIS * 4.4f);

                    LAST = _POINTS[index + 2];
                    GAP = GAP + 2;
                }
                if (_COMMANDS[i] == "CR2")
                {
                    Vector3 p0 = new Vector3(Points[_POINTS[index]][0][0], Points[_POINTS[index]][0][1], Points[_POINTS[index]][0][2]);
                    Vector3 p1 = new Vector3(Points[_POINTS[index + 1]][0][0], Points[_POINTS[index + 1]][0][1], Points[_POINTS[index + 1]][0][2]);
                    Vector3 p2 = new Vector3(Points[_POINTS[index + 2]][0][0], Points[_POINTS[index + 2]][0][1], Points[_POINTS[index + 2]][0][2]);

                    distance = CirclePath(p0, p1, p2);

                    SetSpeed(ref CIS, MotionType: "Linear");
                    timed = timed + distance / (CIS * 4.4f);

                    LAST = _POINTS[index + 1];
                    GAP = GAP + 2;
                }

                if (_COMMANDS[i] == "W")
                {
                    // Wait values are in milliseconds.
                    timed = timed + _POINTS[index] / 1000f;
                    Debug.Log("DONE 2");
                }
                if (_COMMANDS[i] == "GSpeed")
                {
                    LIS = _POINTS[index];
                    PPS = _POINTS[index];
                    CIS = _POINTS[index];
                }
                if (_COMMANDS[i] == "JSpeed")
                {                  
                    PPS = _POINTS[index];
                }
                if (_COMMANDS[i] == "LSpeed")
                {
                    // This is the same division by 44 as in SetSpeed, cancelled by the × 44
                    // applied to linear moves.
                    LIS = (float)_POINTS[index] / 44;
                    CIS = (float)_POINTS[index] / 44;
                }

            }
            Debug.Log(timed);
        }

    }

    float CirclePath(Vector3 P, Vector3 P1, Vector3 P2) // Distance cover for the circular motions
    {
        Vector3 PQ = P1 - P;
        Vector3 QR = P2 - P1;

        Vector3 n = Vector3.Normalize(Vector3.Cross(PQ, QR));

        // a is the circumradius, |P−P1|·|P1−P2|·|P2−P| / (2|(P−P1)×(P1−P2)|). a1 to a3 are the
        // barycentric weights of the circumcentre. Example: P (1,0,0), P1 (0,1,0) and P2 (−1,0,0)
        // give a = 1, weights 0.5, 0 and 0.5, and centre (0,0,0). Collinear points make the cross
        // product zero and these divisions non-finite.
        float a = Vector3.Magnitude(P - P1) * Vector3.Magnitude(P1 - P2) * Vector3.Magnitude(P2 - P) / (2 * Vector3.Magnitude(Vector3.Cross(P - P1, P1 - P2)));
        float a1 = Mathf.Pow(Vector3.Magnitude(P1 - P2), 2) * Vector3.Dot(P - P1, P - P2) / (2 * Mathf.Pow(Vector3.Magnitude(Vector3.Cross(P - P1, P1 - P2)), 2));
        float a2 = Mathf.Pow(Vector3.Magnitude(P - P2), 2) * Vector3.Dot(P1 - P, P1 - P2) / (2 * Mathf.Pow(Vector3.Magnitude(Vector3.Cross(P - P1, P1 - P2)), 2));
        float a3 = Mathf.Pow(Vector3.Magnitude(P - P1), 2) * Vector3.Dot(P2 - P, P2 - P1) / (2 * Mathf.Pow(Vector3.Magnitude(Vector3.Cross(P - P1, P1 - P2)), 2));
        Vector3 Center = a1 * P + a2 * P1 + a3 * P2;

        Vector3 Radial = Vector3.Normalize(P - Center);
        Vector3.Cross(n, Radial);
        Radial = Vector3.Normalize(Radial);
        // alpha is the angle from P to P2 about the centre, in degrees. Acos limits it to 0–180.
        // In the example alpha = 180 and the returned length is π.
        float alpha = Mathf.Acos(Vector3.Dot(Radial, Vector3.Normalize(P2 - Center)) / (Vector3.Magnitude(Radial) * Vector3.Magnitude(Vector3.Normalize(P2 - Center)))) * 180 / Mathf.PI;

        return a * alpha * Mathf.PI / 180;
    }

    /////////// SPEED PROFILE FUNCTION  ///////////

    // S-Curve speed profile
    float S_CURVE(float _Vmax)
    {
        // Amax is tied to Vmax and Jmax to Amax² / Vmax, so dt1 = Amax / Jmax = Vmax / Amax = 0.1
        // / FactorAcc seconds. Example: Vmax 100 with both factors at 1 gives Amax 1000, Jmax
        // 10000 and dt1 = 0.1 s.
        Vmax = _Vmax * FactorSpeed;
        Amax = Vmax * 10 * FactorAcc;
        Jmax = Mathf.Pow(Amax, 2) / Vmax;

        // These use dt1 to dt7 as left by the previous call, since the dt values are recomputed
        // below.
        T1 = t1 * dt1; // Partial duration 1
        T2 = t2 * dt2; // Partial duration 2
        T3 = t3 * dt3; // Partial duration 3
        T4 = t4 * dt4; // Partial duration 4
        T5 = t5 * dt5; // Partial duration 5
        T6 = t6 * dt6; // Partial duration 6
        T7 = t7 * dt7; // Partial duration 7

        dt1 = Amax / Jmax; // Time factor of the S-Curve for Zone 1
        dt2 = Vmax / Amax - Amax / Jmax; // Time factor of the S-Curve for Zone 2
        dt3 = Amax / Jmax; // Time factor of the S-Curve for Zone 3
        dt5 = dt3; // Time factor of the S-Curve for Zone 5
        dt6 = dt2; // Time factor of the S-Curve for Zone 6
        dt7 = dt1; // Time factor of the S-Curve for Zone 7

        d1 = (1f / 6f) * Jmax * Mathf.Pow(dt1, 3); // Distance factor of the S-Curve for Zone 1
        d2 = 0.5f * Jmax * Mathf.Pow(dt1, 2) * dt2 + 0.5f * Amax * Mathf.Pow(dt2, 2); // Distance factor of the S-Curve for Zone 2, from the speed at the end of Zone 1
        d3 = Vmax * dt1 - (1f / 6f) * Jmax * Mathf.Pow(dt1, 3); // Distance factor of the S-Curve for Zone 3
        d5 = d3; // Distance factor of the S-Curve for Zone 5
        d6 = d2; // Distance factor of the S-Curve for Zone 6
        d7 = d1; // Distance factor of the S-Curve for Zone 7

        // d4 is the cruise distance left after the six ramp zones. It must be positive for the
        // profile to fit in L.
        d4 = L - (d1 + d2 + d3 + d5 + d6 + d7); // Normalized distance factor of the S-Curve
        dt4 = d4 / Vmax; // Time factor of the S-Curve for Zone 4

        v1 = 0.5f * Jmax * Mathf.Pow(T1, 2); // Velocities using S-Curve for Zone 1
        v2 = v1 + Amax * T2; // Velocities using S-Curve for Zone 2
        v3 = Vmax - 0.5f * Jmax * Mathf.Pow((Amax / Jmax) - T3, 2); // Velocities using S-Curve for Zone 3
        v4 = Vmax; // Velocities using S-Curve for Zone 4
        v5 = Vmax - 0.5f * Jmax * Mathf.Pow(T5, 2); // Velocities using S-Curve for Zone 5
        v6 = v5 - Amax * T6; // Velocities using S-Curve for Zone 6
        v7 = 0.5f * Jmax * Mathf.Pow((Amax / Jmax) - T7, 2); // Velocities using S-Curve for Zone 7

        float aux1 = dt1;
        float aux2 = aux1 + dt2;
        float aux3 = aux2 + dt3;
        float aux4 = aux3 + dt4;
        float aux5 = aux4 + dt5;
        float aux6 = aux5 + dt6;
        float aux7 = aux6 + dt7;

        // Total S-curve duration in seconds.
        TIEMPO_SCURVE = aux7;

        // A new motion restarts all zone clocks.
        if (T == 0)
        {
            TF = 0;
            TG = 0;
            t1 = 0;
            t2 = 0;
            t3 = 0;
            t4 = 0;
            t5 = 0;
            t6 = 0;
            t7 = 0;
        }

        float delta_T = Time.fixedDeltaTime;

        // TF runs on real time, capped at the total aux7. The active zone is the first whose
        // cumulative end time TF has not reached, and its normalized time advances by delta_T / dt
        // of that zone.
        if (TF < aux1)
        {
            CORRECTION(ref t1, dt1, delta_T / dt1);
            V = v1;
        }
        else if (TF < aux2 && TF >= aux1)
        {
            CORRECTION(ref t2, dt2, delta_T / dt2);
            V = v2;
        }
        else if (TF < aux3 && TF >= aux2)
        {
            CORRECTION(ref t3, dt3, delta_T / dt3);
            V = v3;
        }
        else if (TF < aux4 && TF >= aux3)
        {
            CORRECTION(ref t4, dt4, delta_T / dt4);
            V = v4;
        }
        else if (TF < aux5 && TF >= aux4)
        {
            CORRECTION(ref t5, dt5, delta_T / dt5);
            V = v5;
        }
        else if (TF < aux6 && TF >= aux5)
        {
            CORRECTION(ref t6, dt6, delta_T / dt6);
            V = v6;
        }
        else if (TF < aux7 && TF >= aux6)
        {
            CORRECTION(ref t7, dt7, delta_T / dt7);
            V = v7;
        }

        if (TF <= aux7)
        {
            CORRECTION(ref TF, aux7, delta_T);
        }

        float AUX = TG;
        // TG integrates V over time, capped at L.
        CORRECTION(ref TG, L, V * delta_T);

        if (d4 > 0 && dt2 > 0)
        {
            // If TG did not move (V is 0 or TG is already at L), it is snapped to L so the motion
            // can finish.
            if (TG == AUX)
            {
                TG = L;
            }
            // The scaling factors reset only once a motion completes, so a reduction made for one
            // segment does not carry into the next.
            if (TG == L)
            {
                FactorSpeed = 1;
                FactorAcc = 1;
            }

            ZeroNull = false;

            return TG;
        }
        else if (d4 <= 0)
        {
            // The cruise distance does not fit, so Vmax is cut by 10 % on every step and 0 is
            // returned until d4 becomes positive.
            FactorSpeed = FactorSpeed * 0.9f;

            ZeroNull = true;

            return 0;
        }
        else
        {
            FactorAcc = FactorAcc * 0.9f;

            ZeroNull = true;

            return 0;
        }
    }

    // Cubic speed profile
    float CUBIC_T(float _Time, float T)
    {
        float delta_T = Time.fixedDeltaTime;

        // T == 0 marks the first step of a new motion, so the profile clock and the step timer
        // restart.
        if (T == 0)
        {
            T_CUBIC = 0;
            EXECUTION_TIME = 0;
        }

        CORRECTION(ref T_CUBIC, _Time, delta_T);

        float a0, a1, a2, a3;

        a0 = 0;
        a1 = 0;
        // With a0 = a1 = 0 this gives s = 3(t/_Time)² − 2(t/_Time)³. It is 0 at the start and 1 at
        // _Time, with zero slope at both ends. Example: _Time = 2 and t = 1 give 0.75 − 0.25 =
        // 0.5.
        a2 = 3 / Mathf.Pow(_Time, 2);
        a3 = -2 / Mathf.Pow(_Time, 3);

        float time;

        time = a0 + a1 * T_CUBIC + a2 * Mathf.Pow(T_CUBIC, 2) + a3 * Mathf.Pow(T_CUBIC, 3);

        // Here V holds the normalized position, not a speed.
        V = time;

        // Holding T ends the motion at once by jumping to 1.
        if (T_CUBIC == _Time || Input.GetKey(KeyCode.T))
        {
            time = 1;
        }

        return time;
    }

    // Quintic speed profile
    float QUINTIC_T(float _Time, float T)
    {
        float delta_T = Time.fixedDeltaTime;

        if (T == 0) // the time _T been time
        {
            T_QUINTIC = 0;
            EXECUTION_TIME = 0;
        }

        CORRECTION(ref T_QUINTIC, _Time, delta_T);

        float a0, a1, a2, a3, a4, a5;

        a0 = 0;
        a1 = 0;
        a2 = 0;
        // s = 10τ³ − 15τ⁴ + 6τ⁵ with τ = t/_Time. It is 0 at the start and 1 at the end, with zero
        // velocity and acceleration at both ends. Example: τ = 0.5 gives 1.25 − 0.9375 + 0.1875 =
        // 0.5.
        a3 = 10 / Mathf.Pow(_Time, 3);
        a4 = -15 / Mathf.Pow(_Time, 4);
        a5 = 6 / Mathf.Pow(_Time, 5);

        float time;

        time = a0 + a1 * T_QUINTIC + a2 * Mathf.Pow(T_QUINTIC, 2) + a3 * Mathf.Pow(T_QUINTIC, 3) + a4 * Mathf.Pow(T_QUINTIC, 4) + a5 * Mathf.Pow(T_QUINTIC, 5);

        V = time;

        if (T_QUINTIC == _Time || Input.GetKey(KeyCode.T))
        {
            time = 1;
        }

        return time;
    }

    // Trapezoidal speed profile
    float TRAPEZOIDAL_T(float _Time, float T)
    {
        float delta_T = Time.fixedDeltaTime;

        // V is the normalized cruise speed, 1.25 times the average. With a = V² / (V·_Time − 1) =
        // 6.25 / _Time², each ramp lasts V / a = 0.2·_Time and the area under the profile is 1.
        // Example: _Time = 5 s gives V = 0.25 and a = 0.25. The arm accelerates from 0 to 1 s,
        // cruises from 1 to 4 s and decelerates from 4 to 5 s.
        V = 1.25f / _Time; // speed is a constant value for trapezoidal case

        if (T == 0) // the time _T been time
        {
            T_TRAPEZOIDAL = 0;
            EXECUTION_TIME = 0;
        }

        CORRECTION(ref T_TRAPEZOIDAL, _Time, delta_T);

        float s = 0, a;

        a = Mathf.Pow(V, 2) / (V * _Time - 1);

        if (T_TRAPEZOIDAL >= 0 && T_TRAPEZOIDAL <= V / a)
        {
            s = 0.5f * a * Mathf.Pow(T_TRAPEZOIDAL, 2);
        }
        else if (T_TRAPEZOIDAL > V / a && T_TRAPEZOIDAL <= _Time - V / a)
        {
            s = V * T_TRAPEZOIDAL - Mathf.Pow(V, 2) / (2 * a);
        }
        else if (T_TRAPEZOIDAL > _Time - V / a && T_TRAPEZOIDAL <= _Time)
        {
            s = (2 * a * V * _Time - 2 * Mathf.Pow(V, 2) - Mathf.Pow(a, 2) * Mathf.Pow(T_TRAPEZOIDAL - _Time, 2)) / (2 * a);
        }

        // This forces exactly 1 at the end, so the T == 1 completion check holds despite float
        // rounding.
        if (T_TRAPEZOIDAL == _Time)
        {
            s = 1;
        }

        return s;
    }

    /// <summary>
    /// Clamping assigns the target exactly, which lets callers detect completion with == (T == 1,
    /// T_CUBIC == _Time, TG == L). An unclamped sum would overshoot, and those equality tests would
    /// never hold.
    /// </summary>
    void CORRECTION(ref float CurrentValue, float TargetValue, float DeltaValue)
    {
        if (CurrentValue + DeltaValue > TargetValue)
        {
            CurrentValue = TargetValue;
        }
        else
        {
            CurrentValue += DeltaValue;
        }
    }

    void SPEED_CONTROL(float SPEED)
    {
        float delta_T = Time.fixedDeltaTime;

        switch (CASE)
        {
            case 1:
                L = Vector3.Distance(PATH_INTERPOLATION.P1, PATH_INTERPOLATION.P2);
                SetSpeed(ref SPEED, MotionType: "Linear");
                
                // Linear speeds are multiplied by 44 and circular ones by 4.4. These factors must
                // stay in step with SetSpeed and ESTIMATED_TIME.
                SPEED_PROFILE(SPEED * 44);
                
                EXECUTION_TIME += delta_T;

                break;

            case 2:
                float[] Dif = new float[6] { 
                    Mathf.Abs(PTP.J1T - PTP.J1I), 
                    Mathf.Abs(PTP.J2T - PTP.J2I), 
                    Mathf.Abs(PTP.J3T - PTP.J3I), 
                    Mathf.Abs(PTP.J4T - PTP.J4I), 
                    Mathf.Abs(PTP.J5T - PTP.J5I), 
                    Mathf.Abs(PTP.J6T - PTP.J6I) 
                };
                // The largest joint difference sets the length, so the joint with the farthest to
                // travel sets the duration.
                L = Mathf.Max(Dif);

                SetSpeed(ref SPEED, MotionType: "Joint");

                SPEED_PROFILE(SPEED * SpeedLimitCheck(Dif, SPEED));

                EXECUTION_TIME += delta_T;

                break;
            case 3:
                GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CIRCLE>().PATH();
                L = CircleLength();
                SetSpeed(ref SPEED, MotionType: "Linear");

                SPEED_PROFILE(SPEED * 4.4f);

                EXECUTION_TIME += delta_T;

                break;

            case 4:
                GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CIRCLE>().PATH();
                L = CircleLength();
                SetSpeed(ref SPEED, MotionType: "Linear");

                SPEED_PROFILE(SPEED * 4.4f);

                EXECUTION_TIME += delta_T;

                break;
            case 5:
                GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CIRCLE>().PATH();
                L = CircleLength();
                SetSpeed(ref SPEED, MotionType: "Linear");

                SPEED_PROFILE(SPEED * 4.4f);

                EXECUTION_TIME += delta_T;

                break;

            case 6:

                
                // T advances by delta_T / R, so the wait lasts R seconds.
                CORRECTION(ref T, 1, delta_T / R);

                EXECUTION_TIME += delta_T;

                break;

            case 7:
                
                // Commands without motion finish on their first step.
                T = 1;
                EXECUTION_TIME += delta_T;

                break;

            case 8:
                
                T = 1;

                EXECUTION_TIME += delta_T;
                break;

            case 9:
                // T is not set here, so this stage does not advance through STAGE_CONTROL.
                GameObject.Find("Controller").GetComponent<MenusControl>().StopOn();
                EXECUTION_TIME += delta_T;

                break;

            case 10:
                
                T = 1;

                EXECUTION_TIME += delta_T;

                break;

            case 11:
                
                T = 1;

                EXECUTION_TIME += delta_T;

                break;
            case 12:
                
                T = 1;

                EXECUTION_TIME += delta_T;

                break;

        }
    }

    // Speed profiles description:
    // 0 = None, 1 = S-Curve, 2 = Trapezoidal, 3 = Linear, 4 = Cubic, 5 = Quintic
    void SPEED_PROFILE(float SPEED)
    {
        float delta_T = Time.fixedDeltaTime;

        // The cases follow the integer values of SpeedProfile, so reordering that enum changes
        // which profile runs.
        switch ((int)Profile)
        {
            case 0:

                // T grows by delta_T per step regardless of L or SPEED, so with R = 1 each motion
                // lasts one second.
                CORRECTION(ref T, 1, R * delta_T);

                break;

            case 1:

                // S_CURVE returns the distance travelled (0 to L), so dividing by L gives the
                // normalized parameter. Once TG is snapped to L, L / L is exactly 1.
                T = R * S_CURVE(SPEED) / L;

                break;

            case 2:

                // L / SPEED is the motion duration in seconds handed to the profile.
                T = R * TRAPEZOIDAL_T(L / SPEED, T);

                break;

            case 3:

                // T grows by SPEED / L per second, so the motion lasts L / SPEED seconds. Example:
                // L = 200 and SPEED = 100 give 2 s, or 100 steps of 0.02 s.
                CORRECTION(ref T, 1, R * delta_T * SPEED / L);
                
                break;

            case 4:

                T = R * CUBIC_T(L / SPEED, T);

                break;

            case 5:

                T = R * QUINTIC_T(L / SPEED, T);

                break;
        }
    }

    float SpeedLimitCheck(float[] Diff, float Speed) // This function is used to limit the execution speed for a "joint motion" (PTP) trajectory according to the distances that the joints have to cover
    {
        float[] SpeedLimit = new float [6] {1000, 1000, 1000, 1000, 1000, 1000};
        
        // Only the first moving joint, in the order 1, 0, 2, 3, 4, 5, receives its limit. All
        // other entries stay at 1000.
        if (Diff[1] != 0) // The slowest moving joint sets the limit
        {
            SpeedLimit[1] = 1.5f;
        }
        else if (Diff[0] != 0)
        {
            SpeedLimit[0] = 2.25f;
        }
        else if (Diff[2] != 0)
        {
            SpeedLimit[2] = 2.75f;
        }
        else if (Diff[3] != 0)
        {
            SpeedLimit[3] = 4.12f;
        }
        else if (Diff[4] != 0)
        {
            SpeedLimit[4] = 4.5f;
        }
        else if (Diff[5] != 0)
        {
            SpeedLimit[5] = 7.2f;
        }

        // This returns the first limit, checked from index 5 down to 0, whose product with Speed
        // is below SpeedLimit[1]. Otherwise it returns SpeedLimit[1]. Example: with joint index 1
        // moving and Speed 1, every 1000 × 1 fails against 1.5, so 1.5 is returned.
        if (SpeedLimit[5] * Speed < SpeedLimit[1])
        {
            return SpeedLimit[5];
        }
        else if (SpeedLimit[4] * Speed < SpeedLimit[1])
        {
            return SpeedLimit[4];
        }
        else if (SpeedLimit[3] * Speed < SpeedLimit[1])
        {
            return SpeedLimit[3];
        }
        else if (SpeedLimit[2] * Speed < SpeedLimit[1])
        {
            return SpeedLimit[2];
        }
        else if (SpeedLimit[0] * Speed < SpeedLimit[1])
        {
            return SpeedLimit[0];
        }
        else
        {
            return SpeedLimit[1];
        }
    }

    /// <summary>
    /// LSpeed has priority for linear and circular motions and JSpeed for joint motions, then
    /// GSpeed. With no flag set, the passed Speed is left unchanged.
    /// </summary>
    void SetSpeed(ref float Speed, string MotionType)
    {
        if (LS && MotionType == "Linear") // Speed must be setted to a linear motion unit again
        {
            // The value is divided by 44 because linear speeds are multiplied by 44 when used.
            // Example: LSpeed 100 gives 2.27, which becomes 100 again for a linear motion and 10
            // for a circular one (× 4.4).
            Speed = LSpeed / 44;
        }
        else if (JS && MotionType == "Joint") // Speed must be setted to a joint motion unit again
        {
            Speed = JSpeed;
        }
        else if (GS) // Speed must be setted
        {
            Speed = GSpeed;
        }
    }

    float CircleLength() // Distance cover by a circular trajectory
    {
        // Arc length is radius × angle, with the angle converted from degrees to radians.
        float radius = CIRCLE.R;
        float angle = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CIRCLE>().ALPHA;
        float parameter = radius * angle * 3.141592f/180;

        return parameter;
    }

    void CheckScene() // This function is for checking the scene and obtain the user input for de control operation
    {
        string activeSceneName = SceneManager.GetActiveScene().name;

        switch (activeSceneName)
        {
            case "Developer_Control":
                if (Input.GetKeyDown(KeyCode.B)) // Obtaining the point for the control routine (when InputField element is not in use)
                {
                    _POINTS.Add(ADD_POINT); // This value is obtained from Inspector (Unity Editor)
                }
                if (Input.GetKeyDown(KeyCode.V)) // Obtaining the command string for the control routine (when InputField element is not in use)
                {
                    _COMMANDS.Add(ADD_COMMAND); // This value is obtained from Inspector (Unity Editor)
                }
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    Points.Add(P_CJ()); // Adding possible useful positions (when InputField element is not in use)
                }
                break;

            case "InGame_Control":
            case "Keyboard_Control":
                // Obtaing the points manually from another script
                _POINTS = GameObject.Find("Controller").GetComponent<InputM>()._POINTS;
                _COMMANDS = GameObject.Find("Controller").GetComponent<InputM>()._COMMANDS;
                break;

            case "VR_Control":
                break;
        }
    }
    public void AddPoint() // Adding a point to the motion points list
    {
        Points.Add(P_CJ());
    }

    /////////// LOAD AND SAVE OPERATIONS ///////////

    public static List<string> FileNames = new List<string>(); // Programs saved collection
    public void SaveData() // Saving the all control program information
    {
        FileName FileSaving = Instantiate(ProgramFile); // The program given from the Inspector is instanciated

        FileSaving.name = _NameFileSave.text; // It takes the information it will be saved

        FileSaving.Points = Points;
        FileSaving.code = Code.text;

        Debug.Log(Points.Count);

        // Saving must happen before the clear below, since FileSaving.Points is the same list
        // object as Points.
        SaveSystem.SaveData(FileSaving); // This function is called and sends and argument that saved the program already generated in the archive files

        Points.Clear();             // Clearing all list and resseting variables
        // Index 0 must exist again because FixedUpdate writes to it.
        Points.Add(P_CJ());         // Default position for next generations

        FileNames.Clear();

        foreach (Transform child in Container.transform)
        {
            Destroy(child.gameObject);
        }

        string PATH;
        PATH = Application.persistentDataPath;
        // The saved-program buttons are rebuilt from every file in the data folder.
        string[] dir = Directory.GetFiles(PATH);

        for (int i = 0; i < dir.Length; i++)
        {
            string fileName = Path.GetFileNameWithoutExtension(dir[i]);

            FileNames.Add(fileName);

            Instantiate(FileSaved, Container.transform.position, Quaternion.identity, Container.transform).GetComponentInChildren<Text>().text = fileName;

            FileSaved.GetComponentInChildren<Text>().text = fileName;
        }
    }
    public void LoadData() // Loading a control program
    {
        SavingData FileSaving = SaveSystem.LoadData(_NameFileLoad.text); // Note that the argument is the NAME. It way the data can be save either in the engine or device and load it later even if the session is closed

        _NameFileLoad.text = FileSaving.name; // The program name

        // The loaded list replaces Points. Its index 0 is overwritten by the live pose on the next
        // idle step.
        Points = FileSaving.Points; // Position datafile
        Code.text = FileSaving.code; // Control program

        Debug.Log(Points.Count);
    }
    public void ClearData() // Clearing all the program saved
    {
        Points.Clear();
        // This keeps index 0 for the live pose.
        Points.Add(P_CJ());         // Default position for next generations
    }

    //This functions is used to open TeachPendant by clicking on the robot
    private void OnMouseDown()
    {
        if (!GameObject.Find("Controller").GetComponent<MenusControl>().TeachPendant.activeSelf)
        {
            GameObject.Find("Controller").GetComponent<MenusControl>().TeachPendantMenu();
        }
    }
}
