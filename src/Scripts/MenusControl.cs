/*
 * Drives the simulator's menus by switching GameObjects on and off from button callbacks, and
 * resets shared static state kept in TRAJECTORY_POINTS, INVERSE_K, FORWARD_K and SoundManager. The
 * Code and Load panels each hide the main selectors (load, code, motion type, mode, speed) while
 * open, and BackButton brings them back. The teach pendant panel rebuilds its list of saved files
 * from the persistent data folder each time it opens. The Arduino and VR controls use a confirm
 * prompt: accepting swaps the On button for the Off button, and denying only closes the prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;

public class MenusControl : MonoBehaviour
{

    public GameObject Back;
    public GameObject Code;
    public GameObject Load;
    public GameObject TeachPendant;
    public GameObject FileSaved;
    public GameObject Container;
    public GameObject CodeButton;
    public GameObject LoadButton;
    public GameObject TeachPendantButton;
    public GameObject MotionType;
    public GameObject Speed;

    public GameObject ResetButton;
    public InputField FileToDelete;

    public GameObject StartButton;
    public GameObject StopButton;

    public GameObject PointsChart;
    public GameObject CoordTag;
    public GameObject JointTag;
    public GameObject JointValues;
    public GameObject CoordValues;
    public GameObject ChartButton;
    public GameObject ExitInfoButton;
    

    public GameObject InfoDisplay;
    public Text InfoText;

    public GameObject Mode;
    public GameObject ExecutionTime;
    public GameObject PathExecutionLength;

    /// <summary>
    /// Set to true by ResetEmergency only when both J_MOV and C_MOV of CONTROL_M are false; this
    /// class never sets it back to false.
    /// </summary>
    public static bool TrajectoryFail;

    public GameObject ArduinoOn;
    public GameObject ArduinoOff;

    public GameObject AskArduinoOn;
    public GameObject AskArduinoOff;

    public GameObject VROn;
    public GameObject VROff;

    public GameObject AskVROn;
    public GameObject AskVROff;

    // Start is called before the first frame update
    void Start()
    {
        // Back starts hidden; TeachPendantMenu shows it, and the teach pendant branch of
        // BackButton hides it again.
        Back.SetActive(false);
    }

    /// <summary>
    /// Only one of Code and Load stays visible, because each menu method hides the other along with
    /// the selectors.
    /// </summary>
    public void CodeMenu()
    {
        Code.SetActive(true);
        Load.SetActive(false);
        LoadButton.SetActive(false);
        CodeButton.SetActive(false);
        MotionType.SetActive(false);
        Mode.SetActive(false);
        Speed.SetActive(false);
    }

    public void LoadMenu()
    {
        Load.SetActive(true);
        Code.SetActive(false);
        CodeButton.SetActive(false);
        LoadButton.SetActive(false);
        MotionType.SetActive(false);
        Mode.SetActive(false);
        Speed.SetActive(false);
    }

    /// <summary>
    /// Closes only the first open panel, checked in the order Code, Load, TeachPendant, so one
    /// press leaves any other open panel in place.
    /// </summary>
    public void BackButton()
    {
        if (Code.activeSelf)
        {
            Code.SetActive(false);
            // If either selector button is hidden, all five selectors are shown again together.
            if ((LoadButton.activeSelf == false) || (CodeButton.activeSelf == false))
            {
                LoadButton.SetActive(true);
                CodeButton.SetActive(true);
                MotionType.SetActive(true);
                Mode.SetActive(true);
                Speed.SetActive(true);
            }
        }
        else if (Load.activeSelf)
        {
            Load.SetActive(false);
            if ((LoadButton.activeSelf == false) || (CodeButton.activeSelf == false))
            {
                LoadButton.SetActive(true);
                CodeButton.SetActive(true);
                MotionType.SetActive(true);
                Mode.SetActive(true);
                Speed.SetActive(true);
            }
        }
        else if (TeachPendant.activeSelf)
        {
            TeachPendant.SetActive(false);
            TeachPendantButton.SetActive(true);
            Back.SetActive(false);
        }
    }

    public void TeachPendantMenu()
    {
        TeachPendant.SetActive(true);
        TeachPendantButton.SetActive(false);
        Back.SetActive(true);

        // The names list and the old list entries are cleared before the rebuild, so opening the
        // panel again does not add duplicate entries.
        TRAJECTORY_POINTS.FileNames.Clear();

        foreach (Transform child in Container.transform)
        {
            Destroy(child.gameObject);
        }

        // Every file in the folder gets one entry, whatever its extension; for example "Path1.RDM"
        // is listed as "Path1".
        foreach (var file in Directory.GetFiles(Application.persistentDataPath))
        {
            var FileName = Path.GetFileNameWithoutExtension(file);
            TRAJECTORY_POINTS.FileNames.Add(FileName);
            GameObject SavedEntry = Instantiate(FileSaved, Container.transform.position, Quaternion.identity, Container.transform);
            SavedEntry.GetComponentInChildren<Text>().text = FileName;
        }
    }

    /// <summary>
    /// Reloads the current scene. LoadScene finishes on the next frame, so the GameObject.Find
    /// calls below still reach the robot in the current scene.
    /// </summary>
    public void Reset()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        // Static fields keep their values across a scene load, so the joint values are set back to
        // zero here.
        INVERSE_K.S1 = 0;
        INVERSE_K.S2 = 0;
        INVERSE_K.S3 = 0;
        INVERSE_K.S4 = 0;
        INVERSE_K.S5 = 0;
        INVERSE_K.S6 = 0;

        FORWARD_K.S = 0;
        FORWARD_K.A1 = 0;
        FORWARD_K.E = 0;
        FORWARD_K.A2 = 0;
        FORWARD_K.W = 0;
        FORWARD_K.HF = 0;

        //RESET INIT POSITION

        GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().X = 340;
        GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().Y = 0;
        GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().Z = 575;
        GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().A = 0;
        GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().B = 0;
        GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().C = 0;

        TRAJECTORY_POINTS.Points.Clear();
    }

    /// <summary>
    /// ResetButton serves as the confirm window for Reset: this method shows it, and NotReset hides
    /// it.
    /// </summary>
    public void ResetWindow()
    {
        ResetButton.SetActive(true);
    }

    public void NotReset()
    {
        ResetButton.SetActive(false);
    }

    public void DeleteFile()
        {
            // Builds the path from the input field text; for example "Path1" gives
            // persistentDataPath + "/Path1.RDM". File.Delete does not throw when the file is
            // missing.
            File.Delete(Application.persistentDataPath + "/" + FileToDelete.text + ".RDM");
            // Removes the list entry held in LoadDataFromFile.ThisGO so that the list matches the
            // folder.
            Destroy(LoadDataFromFile.ThisGO);
        }

    public void StartOn()
    {
        // The run starts only when TRAJECTORY_POINTS.ConditionForTrajectory is true. Mode and the
        // SpeedControl Position object are hidden so they cannot be changed during the run.
        if (TRAJECTORY_POINTS.ConditionForTrajectory == true)
        {
            StartButton.SetActive(false);
            StopButton.SetActive(true);
            Mode.SetActive(false);
            GameObject.Find("Controller").GetComponent<SpeedControl>().Position.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("Be sure automatic mode is on. Otherwise, create a valid path to run.");
        }
    }

    public void StopOn()
    {
        StartButton.SetActive(true);
        StopButton.SetActive(false);

        // Mode and Position are shown again only when neither the Code panel nor the Load panel is
        // open, since those panels keep Mode hidden.
        if ((Code.activeSelf == false) && (Load.activeSelf == false))
        {
            Mode.SetActive(true);
            GameObject.Find("Controller").GetComponent<SpeedControl>().Position.gameObject.SetActive(true);
        }
    }

    public void ResetEmergency()
    {
        // Flips Restart rather than setting it, so two calls in a row leave it at its previous
        // value.
        GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().Restart = !GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<INVERSE_K>().Restart;

        // Sets the correction, singularity, sound, release and speed limit flags back to the
        // values used after an emergency reset.
        INVERSE_K.CorrectionFlag = true;
        INVERSE_K.ElbowSingularityFromJoint = false;
        SoundManager.InfoInDisplay = false;
        FORWARD_K.Release = true;
        INVERSE_K.SpeedLimitReached = false;
        bool jMov = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().J_MOV;
        bool cMov = GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<CONTROL_M>().C_MOV;
        if (!jMov && !cMov)
        {
            TrajectoryFail = true;
        }
    }

    public void ChartOnOff()
    {
        PointsChart.SetActive(true);
        ChartButton.SetActive(false);
    }

    public void ChartHide()
    {
        PointsChart.SetActive(false);
        ChartButton.SetActive(true);
    }

    /// <summary>
    /// The joint view and the coordinate view are mutually exclusive; each toggle shows one pair
    /// and hides the other.
    /// </summary>
    public void JointToggle()
    {
        JointTag.SetActive(true);
        JointValues.SetActive(true);
        CoordTag.SetActive(false);
        CoordValues.SetActive(false);
    }

    public void CoordToggle()
    {
        JointTag.SetActive(false);
        JointValues.SetActive(false);
        CoordTag.SetActive(true);
        CoordValues.SetActive(true);
    }

    public void InfoDisplayOnOff()
    {
        // Clears the text and the InfoInDisplay flags in both INVERSE_K and SoundManager, so a
        // later message can open the display again.
        InfoDisplay.SetActive(false);
        InfoText.text = "";
        INVERSE_K.InfoInDisplay = false;
        SoundManager.InfoInDisplay = false;
    }

    public void ExitButtonOnOff()
    {
        ExitInfoButton.SetActive(true);
    }

    /// <summary>
    /// The info display and its exit button are shown alternately: this method shows the display
    /// and hides the button, and ExitButtonOnOff shows the button again.
    /// </summary>
    public void ActiveInfoDisplay()
    {
        InfoDisplay.SetActive(true);
        ExitInfoButton.SetActive(false);
    }

    public void ShowExecutionTime()
    {
        ExecutionTime.SetActive(true);
    }

    public void HideExecutionTime()
    {
        ExecutionTime.SetActive(false);
    }

    public void ResetExecutionTimes()
    {
        // The reset is delegated to the OnOffComponents component on the "Controller" object;
        // ResetPathExecutionLengths works the same way.
        GameObject.Find("Controller").GetComponent<OnOffComponents>().ResetExecutionValues();
    }

    public void ShowPathExecutionLength()
    {
        PathExecutionLength.SetActive(true);
    }

    public void HidePathExecutionLength()
    {
        PathExecutionLength.SetActive(false);
    }

    public void ResetPathExecutionLengths()
    {
        GameObject.Find("Controller").GetComponent<OnOffComponents>().ResetPathValues();
    }

    /// <summary>
    /// Shows only the confirm prompt; the On and Off buttons change only when the prompt is
    /// accepted.
    /// </summary>
    public void StartArduinoConnection()
    {
        AskArduinoOn.SetActive(true);
    }

    public void StartArduinoConnectionWarningAccepted()
    {
        ArduinoOn.SetActive(false);
        ArduinoOff.SetActive(true);
        AskArduinoOn.SetActive(false);
    }

    public void StartArduinoConnectionWarningDenied()
    {
        AskArduinoOn.SetActive(false);
    }

    public void EndArduinoConnection()
    {
        AskArduinoOff.SetActive(true);
    }

    public void EndArduinoConnectionWarningAccepted()
    {
        ArduinoOff.SetActive(false);
        ArduinoOn.SetActive(true);
        AskArduinoOff.SetActive(false);
    }

    public void EndArduinoConnectionWarningDenied()
    {
        AskArduinoOff.SetActive(false);
    }

    /// <summary>
    /// Follows the same prompt pattern as the Arduino connection, but for the VR buttons.
    /// </summary>
    public void StartVRConnection()
    {
        AskVROn.SetActive(true);
    }

    public void StartVRConnectionWarningAccepted()
    {
        VROn.SetActive(false);
        VROff.SetActive(true);
        AskVROn.SetActive(false);
    }

    public void StartVRConnectionWarningDenied()
    {
        AskVROn.SetActive(false);
    }

    public void EndVRConnection()
    {
        AskVROff.SetActive(true);
    }

    public void EndVRConnectionWarningAccepted()
    {
        VROff.SetActive(false);
        VROn.SetActive(true);
        AskVROff.SetActive(false);
    }

    public void EndVRConnectionWarningDenied()
    {
        AskVROff.SetActive(false);
    }
}
