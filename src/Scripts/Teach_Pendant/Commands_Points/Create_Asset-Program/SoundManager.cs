/*
 * Raises the alarm for the robot simulation. Each physics step it reads the collision,
 * self-collision and elbow-singularity flags from the robot object and from static classes. When
 * any flag is set and the buzzer is silent, it stops motion through the controller's menu, writes
 * a warning into the info panel chosen by the current jog mode, then plays the buzzer. A separate
 * button handler toggles an emergency-stop state that loops the same buzzer, moves the button art
 * and publishes BlockEB. The helper methods turn joint angles, self-collision flags and held jog
 * keys into the names used in the warning text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Reassigned in Start from this object's own AudioSource, so it is the same component that
    /// EmergencyActive reads through GetComponent; its loop flag tells the emergency state apart
    /// from a one-shot collision buzz.
    /// </summary>
    public AudioSource Error;

    public Text EmergencyButtonText;
    public Image EmergencyButton;

    /// <summary>
    /// True while the emergency button is in its RELEASE state; set and cleared only by
    /// EmergencyActive.
    /// </summary>
    public static bool BlockEB;
    void Start()
    {
        Error = GetComponent<AudioSource>();
       
    }

    void FixedUpdate()
    {
        bool DefaultCollision = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().Block;
        bool selfCollision = SELF_COLLISION.SelfCollision;

        // 2024/09/16 Elbow singularity
        ElbowSingularity = INVERSE_K.ElbowSingularityFromJoint;

        // Check if info display can be active
        if (DefaultCollision == true || selfCollision == true || ElbowSingularity == true)
        {
            // Gating on isPlaying makes the stop, the warning and the buzzer fire once per
            // playback rather than on every physics step while a flag stays set; during a looping
            // emergency buzz nothing here runs at all.
            if (Error.isPlaying == false)
            {
                // 2024/09/16 Stop Joint if Elbow singularity
                GameObject.Find("Controller").GetComponent<MenusControl>().StopOn();

                // Info display case
                if (GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().C_MOV == true)
                {
                    // Cartesian jog is checked first, so if both C_MOV and J_MOV are set the
                    // coordinate warning wins; with neither set no text is written, but motion is
                    // still stopped and the buzzer still plays.
                    InfoDisplayCoord();

                }
                else if (GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().J_MOV == true)
                {

                    InfoDisplayJoint();
                }

                // 2024/09/16 Move buzzer code for showing the Emergency button
                Error.Play();
            }
        }
    }

    // Add this function to the button on unity
    public void EmergencyActive()
    {
        // Motion is stopped on every press; the branches then toggle on the loop flag, and a press
        // during a non-looping collision buzz matches neither branch, so only this stop happens.
        GameObject.Find("Controller").GetComponent<MenusControl>().StopOn();

        // Sound manager button clicked emergency
        if (Error.isPlaying == false && GetComponent<AudioSource>().loop == false)
        {
            Error.Play();
            // True value is external RELEASE mode
            GetComponent<AudioSource>().loop = true;



            // Changes in text and position to display emergency or external release
            EmergencyButtonText.text = "RELEASE";
            // The text shift of -10 on x and the image shift of -8 on y are undone by the +10 and
            // +8 in the release branch, so two presses bring both back to where they started.
            EmergencyButtonText.transform.position += new Vector3(-10, 0, 0);

            // Changes in image to display emergency or external release

            EmergencyButton.rectTransform.position += new Vector3(0, -8, 0);

            BlockEB = true;

        }
        else if (GetComponent<AudioSource>().loop == true)
        {
            
            // Releasing stops the buzzer, so the next FixedUpdate can sound it again at once if a
            // collision flag is still set.
            Error.Stop();
            GetComponent<AudioSource>().loop = false;

            // Changes in text and position to display emergency or external release
            EmergencyButtonText.text = "PUSH";
            EmergencyButtonText.transform.position += new Vector3(10, 0, 0);

            // Changes in image to display emergency or external release

            EmergencyButton.rectTransform.position += new Vector3(0, 8, 0);

            BlockEB = false;
        }
    }

    // 2024/09/16 Elbow singularity bool is added for JOG
    private bool ElbowSingularity;
    /// <summary>
    /// Set after each warning is written; while the panel is already active, a new warning only
    /// replaces the text if this is false, and nothing in this class clears it.
    /// </summary>
    public static bool InfoInDisplay = false;

    // Joint info warning display
    void InfoDisplayJoint()
    {
        MenusControl MenuCommandsPErrorJoint = GameObject.Find("Controller").GetComponent<MenusControl>();

        if (MenuCommandsPErrorJoint.InfoDisplay.activeSelf == false)
        {

            MenuCommandsPErrorJoint.ActiveInfoDisplay();
            MenuCommandsPErrorJoint.InfoText.text = ("Joint " + JointCheckCollision() + " can cause a collision if keeps rotating in the same direction." + "\n" +
                LinkCheck() + " can collide with " + LinkCheck2() + "." + "\n");

            // To avoid repetition of comands
            InfoInDisplay = true;
        }
        else
        {
            if (InfoInDisplay == false)
            {

                MenuCommandsPErrorJoint.InfoText.text = ("Joint " + JointCheckCollision() + " can cause a collision if keeps rotating in the same direction." + "\n" +
                    LinkCheck() + " can collide with " + LinkCheck2() + "." + "\n");
                // To avoid repetition of comands
                InfoInDisplay = true;
            }
        }
    }

    void InfoDisplayCoord()
    {
        MenusControl MenuCommandsPErrorCoord = GameObject.Find("Controller").GetComponent<MenusControl>();

        // The speed-limit flag from INVERSE_K suppresses the limit warning in both branches, so
        // reaching the speed limit leaves the panel untouched.
        if (MenuCommandsPErrorCoord.InfoDisplay.activeSelf == false && INVERSE_K.SpeedLimitReached == false)
        {

            MenuCommandsPErrorCoord.ActiveInfoDisplay();
            MenuCommandsPErrorCoord.InfoText.text = ("Joint " + JointCheck() + " has reached its limit." + "\n");

            // With an elbow singularity the text is rewritten with a second line telling the user
            // to leave it in Jog mode.
            if (ElbowSingularity == true)
            {
                MenuCommandsPErrorCoord.InfoText.text = ("Joint " + JointCheck() + " has reached its limit." + "\n" +
                "Elbow singularity: rotate the joint to a safe position with Jog mode." + "\n");

            }

            // To avoid repetition of comands
            InfoInDisplay = true;
        }
        else
        {

            if (InfoInDisplay == false && INVERSE_K.SpeedLimitReached == false)
            {

                MenuCommandsPErrorCoord.InfoText.text = ("Joint " + JointCheck() + " has reached its limit." + "\n");
                if (ElbowSingularity == true)
                {
                    MenuCommandsPErrorCoord.InfoText.text = ("Joint " + JointCheck() + " has reached its limit." + "\n" +
                    "Elbow singularity: rotate the joint to a safe position with Jog mode." + "\n");
                }
                // To avoid repetition of comands
                InfoInDisplay = true;
            }
        }
    }

    // Jog
    private string JointCheck() //This is for MovJ
    {
        string InfoString = "";


        INVERSE_K ScriptInverseKCheck = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>();
        // We directly get the joint values of the actual joints
        float F_J1 = ScriptInverseKCheck.J1;
        float F_J2 = ScriptInverseKCheck.J2;
        float F_J3 = ScriptInverseKCheck.J3;
        float F_J4 = ScriptInverseKCheck.J4;
        float F_J5 = ScriptInverseKCheck.J5;
        float F_J6 = ScriptInverseKCheck.J6;

        // Joints are tested in order J1 to J6 and the first out of range is named; J3's range is
        // asymmetric, -90 to 70. For example J1 = 100 and J2 = 130 gives J2, and with all joints
        // inside their ranges it falls back to J3.
        if (F_J1 > 240 || F_J1 < -240)
        {
            InfoString = "J1";

        }
        else if (F_J2 > 120 || F_J2 < -120)
        {
            InfoString = "J2";
        }
        else if (F_J3 > 70 || F_J3 < -90)
        {
            InfoString = "J3";
        }
        else if (F_J4 > 200 || F_J4 < -200)
        {
            InfoString = "J4";
        }
        else if (F_J5 > 120 || F_J5 < -120)
        {
            InfoString = "J5";
        }
        else if (F_J6 > 360 || F_J6 < -360)
        {
            InfoString = "J6";
        }
        else
        {
            InfoString = "J3";
        }

        return InfoString;
    }


    // Jog collision case
    private string LinkCheck()
    {
        string CollisionLink = "";

        // Collision_1 to Collision_4 are tested in the same order here and in LinkCheck2, so the
        // two strings form one pair: 1 gives Arm2 with Base - Shoulder, 2 gives Arm1 with Base -
        // Shoulder, 3 gives Gripper with Base - Shoulder, and 4 gives Gripper with Arm1; with no
        // flag set both are empty.
        if (SELF_COLLISION.Collision_1)
        {
            CollisionLink = "Arm2";
        }
        else if (SELF_COLLISION.Collision_2)
        {
            CollisionLink = "Arm1";
        }
        else if (SELF_COLLISION.Collision_3)
        {
            CollisionLink = "Gripper";

        }
        else if (SELF_COLLISION.Collision_4)
        {
            CollisionLink = "Gripper";
        }

        return CollisionLink;

    }

    
    private string LinkCheck2()
    {
        string CollisionLink2 = "";

        if (SELF_COLLISION.Collision_1)
        {
            CollisionLink2 = "Base - Shoulder";
        }
        else if (SELF_COLLISION.Collision_2)
        {
            CollisionLink2 = "Base - Shoulder";
        }
        else if (SELF_COLLISION.Collision_3)
        {
            CollisionLink2 = "Base - Shoulder";

        }
        else if (SELF_COLLISION.Collision_4)
        {
            CollisionLink2 = "Arm1";
        }

        return CollisionLink2;
    }


    string JointCheckCollision()
    {
        string I_String = "";

        // Jog keys come in pairs, X/Z, A/S, Q/W, N/M, J/K and U/I for J1 to J6; the first held
        // pair wins, and with no key held the string stays empty, leaving a blank joint name in
        // the message.
        if (Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.Z))
        {
            I_String = "J1";
        }
        else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S))
        {
            I_String = "J2";
        }
        else if (Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.W))
        {
            I_String = "J3";
        }
        else if (Input.GetKey(KeyCode.N) || Input.GetKey(KeyCode.M))
        {
            I_String = "J4";
        }
        else if (Input.GetKey(KeyCode.J) || Input.GetKey(KeyCode.K))
        {
            I_String = "J5";
        }
        else if (Input.GetKey(KeyCode.U) || Input.GetKey(KeyCode.I))
        {
            I_String = "J6";
        }
        

        return I_String;
    }


}
