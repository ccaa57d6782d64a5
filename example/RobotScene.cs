/*
 * Builds the named scene's objects by handing Build to SceneManager and then loading that name.
 * Build makes the same canvas, menus, teach pendant, controller scripts, points chart, arm and
 * path objects for any name, and adds the program object only for Developer_Control. It sets some
 * fields by hand and then calls Inspector, which fills each public object field still null with a
 * new UI object of the field's name. The order matters in both directions: hand-set fields must
 * come before Inspector so it skips them, and later steps read objects that Inspector made. The
 * code input field and the program file are shared by several scripts.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Builds the simulator's scenes as the Unity editor holds them: the objects the scripts find by name,
// each script on its object, and every field the Inspector sets
public static class RobotScene
{
    /// <summary>
    /// Names that Load may be given; Build itself tells them apart only at the Developer_Control
    /// check.
    /// </summary>
    public static readonly string[] SCENES = { "Keyboard_Control", "Developer_Control", "InGame_Control", "VR_Control" };

    public static void Load(string Name)
    {
        SceneManager.scenes = SCENES;
        SceneManager.builder = Build;
        SceneManager.LoadScene(Name);
    }

    static void Build(string Name)
    {
        // Every panel below hangs under this canvas's transform, and DragUI later gets this Canvas
        // component.
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        Transform UI = canvas.transform;

        // The program's code, typed in the pendant's code menu
        GameObject codeMenu = Make("Code", UI, false);
        // This one field is the pendant's code, INVERSE_K's code and InputM's input, so text set
        // in it is seen by all three; FORWARD_K also asks IgnoreInput.Typing about it.
        InputField code = Make("Program Code", codeMenu.transform, true, typeof(InputField)).GetComponent<InputField>();
        // The pendant and, in Developer_Control, the program object share this one instance.
        FileName programFile = ScriptableObject.CreateInstance<FileName>();

        // An entry of the saved programs' list
        GameObject savedProgram = GameObject.Prefab("Saved Program");
        var entryButton = savedProgram.AddComponent<Button>();
        // The entry's LoadDataFromFile points at the entry's own button; Object.Clone redirects
        // such references inside a copy, so each instantiated entry keeps its own button.
        savedProgram.AddComponent<LoadDataFromFile>().File = entryButton;
        // Make puts the child in the scene's roots and SetParent takes it out again, so the
        // prefab's children stay outside the scene like the prefab, out of GameObject.Find's
        // reach.
        Make("Name", savedProgram.transform, true, typeof(Text));
        GameObject loadMenu = Make("Load", UI, false);
        GameObject savedPrograms = Make("Saved Programs", loadMenu.transform);

        var pendant = new GameObject("Teach Pendant").AddComponent<TRAJECTORY_POINTS>();
        // These are set before Inspector, which fills only fields that are still null.
        pendant.Code = code;
        pendant.ProgramFile = programFile;
        pendant.FileSaved = savedProgram;
        pendant.Container = savedPrograms;
        pendant.FileSavedInButton = entryButton;
        // The pendant's other object fields go under the inactive load menu, so GameObject.Find,
        // which skips inactive objects and their children, does not reach them while the menu is
        // closed.
        Inspector(pendant, loadMenu.transform);

        BuildRobot(code);

        // FixedIntervalEvent below re-runs the pendant's path length calculation every fixed step.
        new GameObject("Fixed Interval Event").AddComponent<FixedIntervalEvent>().PathLength = pendant;

        var controller = new GameObject("Controller", typeof(AudioSource));
        var onOff = controller.AddComponent<OnOffComponents>();
        var speed = controller.AddComponent<SpeedControl>();
        var values = controller.AddComponent<VarValues>();
        var menus = controller.AddComponent<MenusControl>();
        var input = controller.AddComponent<InputM>();
        var sound = controller.AddComponent<SoundManager>();
        // The controller's own AudioSource is set as the error sound before Inspector, so it is
        // not replaced.
        sound.Error = controller.GetComponent<AudioSource>();
        Inspector(sound, UI);
        input._Input = code;
        input.CommandWidow = true;
        Inspector(onOff, UI);
        // After these two calls onOff.Mode, onOff.Motion and speed.Position exist, which the menus
        // read below.
        Inspector(speed, UI);

        // The chart of the taught points: a template of each cell, under its row
        GameObject chart = Make("PointsChart", UI, false);
        // Each row name must also be a public VarValues field: GetField gives null for any other
        // name and SetValue then throws.
        foreach (string Row in new[] { "JointRow", "CoordRow", "PointsContainer" })
        {
            GameObject row = Make(Row, chart.transform);
            typeof(VarValues).GetField(Row).SetValue(values, row);
        }
        foreach (string Cell in new[] { "J1", "J2", "J3", "J4", "J5", "J6", "X", "Y", "Z", "A", "B", "C", "PointNumber" })
        {
            // For example "J3" starts with J and goes under JointRow, "PointNumber" under
            // PointsContainer, and "X" or "C" under CoordRow.
            Transform row = Cell.StartsWith("J") ? values.JointRow.transform : Cell == "PointNumber" ? values.PointsContainer.transform : values.CoordRow.transform;
            GameObject template = Make(Cell, row, false);
            // Each inactive template gets a child named Text, which Host.Show prints under its
            // parent's name, such as "J1: ...".
            Make("Text", template.transform, true, typeof(Text));
            typeof(VarValues).GetField(Cell).SetValue(values, template);
        }
        // Runs after the rows and cells are set, so only fields still null, such as JointValues
        // and CoordValues, get new objects.
        Inspector(values, UI);

        menus.Code = codeMenu;
        menus.Load = loadMenu;
        menus.FileSaved = savedProgram;
        menus.Container = savedPrograms;
        // These read objects the Inspector calls above created; moving these lines above them
        // would give a NullReferenceException.
        menus.Mode = onOff.Mode.gameObject;
        menus.MotionType = onOff.Motion.gameObject;
        menus.Speed = speed.Position.gameObject;
        menus.PointsChart = chart;
        menus.JointValues = values.JointValues.gameObject;
        menus.CoordValues = values.CoordValues.gameObject;
        menus.InfoDisplay = Make("InfoDisplay", UI, false);
        // The text is active, but it sits under the hidden info panel, so it shows only once the
        // panel does.
        menus.InfoText = Make("InfoText", menus.InfoDisplay.transform, true, typeof(Text)).GetComponent<Text>();
        menus.ExitInfoButton = Make("ExitInfoButton", menus.InfoDisplay.transform, false);
        Inspector(menus, UI);
        // The execution time and path length readouts are shown in their panels
        foreach (Text Readout in new[] { onOff.ExecutionTime, onOff.FirstExecutionTime, onOff.FinalExecutionTime }) { Readout.transform.SetParent(menus.ExecutionTime.transform); }
        foreach (Text Readout in new[] { onOff.ExecutionPathLength, onOff.FirstExecutionPathLength, onOff.FinalExecutionPathLength }) { Readout.transform.SetParent(menus.PathExecutionLength.transform); }
        foreach (GameObject Closed in new[] { menus.TeachPendant, menus.StopButton, menus.ResetButton, menus.ExecutionTime, menus.PathExecutionLength,
            menus.ArduinoOff, menus.AskArduinoOn, menus.AskArduinoOff, menus.VROff, menus.AskVROn, menus.AskVROff, menus.CoordTag, menus.CoordValues })
        {
            // Inspector made these objects active, so they can only be closed after it has run.
            Closed.SetActive(false);
        }
        menus.ArduinoOff.AddComponent<ArduinoComm>();

        // The pendant's panel is dragged by its frame
        var drag = menus.TeachPendant.AddComponent<DragUI>();
        // The pendant's transform can fill a RectTransform field because Make always adds one.
        Private(drag, "dragRectTransform", menus.TeachPendant.transform);
        Private(drag, "canvas", canvas.GetComponent<Canvas>());

        var bezier = new GameObject("Bezier").AddComponent<BEZIER>();
        bezier.Vf = 1f;
        var sCurve = new GameObject("S Curve").AddComponent<S_CURVE>();
        sCurve.Vmax = 100f;
        sCurve.Amax = 100f;
        sCurve.Jmax = 400f;
        sCurve.L = 300f;
        new GameObject("Transition").AddComponent<TRANSITION>();
        new GameObject("Smooth Speed").AddComponent<Smooth_Speed>();

        if (Name == "Developer_Control")
        {
            var program = new GameObject("Program").AddComponent<PointsCommandsProgram>();
            program.ProgramFile = programFile;
            program.Code = code;
            // Only this scene adds the program object, sharing the program file and input field
            // with the pendant.
            program.Name = "DeveloperProgram";
        }
    }

    // The arm, in Unity's axes (y up): robot X is x, robot Y is -z, robot Z is y; each link turned so that
    // the axis INVERSE_K.MOVEMENT turns it about is the joint's axis
    static void BuildRobot(InputField Code)
    {
        var robot = new GameObject("MITSUBISHI RV-2SDB");
        var control = robot.AddComponent<CONTROL_M>();
        // FORWARD_K's jog step comes from this: at a fixed step of 0.02 s, J1 turns 15 × 0.02 ×
        // 2.25 = 0.675 deg a step, and a tenth of that when OnOffComponents.Automatic is false.
        control.SPEED = 15f;
        robot.AddComponent<PTP>();
        robot.AddComponent<PATH_INTERPOLATION>();
        robot.AddComponent<CIRCLE>();
        var spline = robot.AddComponent<SPLINES>();
        spline.P0 = new Vector3(340f, 0f, 575f);
        spline.P3 = new Vector3(300f, 100f, 500f);
        var inverse = robot.AddComponent<INVERSE_K>();
        // PATH_INTERPOLATION reaches the inverse kinematics through this field, so INVERSE_K has
        // to be added first.
        robot.GetComponent<PATH_INTERPOLATION>().INV_K = inverse;
        robot.AddComponent<FORWARD_K>();
        robot.AddComponent<JACOBIAN_SPEED>();
        inverse.Code = Code;

        // Positions are world positions in metres that match FORWARD_K's lengths in mm: Arm1 at
        // 0.295 is L1, the elbow 0.230 higher is L2, Arm2 0.050 higher again is D4, the wrist at x
        // 0.270 is D3 and the flange 0.070 further is D6.
        inverse.SHOULDER = Link("Base - Shoulder", robot.transform, 0f, 0f, 0f, 0f);
        inverse.ARM1 = Link("Arm1", inverse.SHOULDER, 0f, 0.295f, 0f, 90f);
        inverse.ELBOW = Link("Elbow", inverse.ARM1, 0f, 0.525f, 0f, -90f);
        inverse.ARM2 = Link("Arm2", inverse.ELBOW, 0f, 0.575f, 0f, 0f, 90f);
        inverse.WRIST = Link("Wrist", inverse.ARM2, 0.270f, 0.575f, 0f, 180f);
        inverse.HAND_FLANGE = Link("RV-2F_HAND_FLANGE:1", inverse.WRIST, 0.340f, 0.575f, 0f, 180f);

        Transform hand = Link("Gripper", inverse.HAND_FLANGE, 0.400f, 0.575f, 0f, 180f);
        var gripper = hand.gameObject.AddComponent<GRIPPER>();
        // The fingers sit 0.01 m to either side along z, which is robot Y.
        gripper.FINGER1 = Link("Finger1", hand, 0.460f, 0.575f, -0.01f, 180f);
        gripper.FINGER2 = Link("Finger2", hand, 0.460f, 0.575f, 0.01f, 180f);

        // Trigger colliders of the links that can touch
        foreach (Transform link in new[] { inverse.SHOULDER, inverse.ARM1, inverse.ARM2, hand })
        {
            // The link names must stay as SELF_COLLISION.PAIR spells them; the shoulder gets a
            // collider but no SELF_COLLISION, since PAIR names it only as the other link.
            link.gameObject.AddComponent<Collider>();
            if (link != inverse.SHOULDER) { link.gameObject.AddComponent<SELF_COLLISION>(); }
        }
    }

    /// <summary>
    /// The parent is set first and the world pose after, so the local pose is worked out from the
    /// parent's placed transform; with SetParent keeping local values, setting the pose first would
    /// shift the link by the parent's pose.
    /// </summary>
    static Transform Link(string Name, Transform Parent, float x, float y, float z, float TurnY, float TurnZ = 0f)
    {
        Transform link = new GameObject(Name).transform;
        link.SetParent(Parent);
        link.position = new Vector3(x, y, z);
        link.rotation = Quaternion.Euler(0f, TurnY, TurnZ);
        return link;
    }

    static GameObject Make(string Name, Transform Parent, bool Active = true, params Type[] Components)
    {
        // A RectTransform always comes ahead of the requested components, so any object made here
        // can be cast to RectTransform.
        var go = new GameObject(Name, Components.Prepend(typeof(RectTransform)).ToArray());
        go.transform.SetParent(Parent);
        go.SetActive(Active);
        return go;
    }

    // Sets the public object fields left empty: a UI object of the field's name, with the field's component
    static void Inspector(MonoBehaviour Script, Transform UI)
    {
        foreach (FieldInfo f in Script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Skips fields already set and fields that hold neither a GameObject nor a component.
            if (f.GetValue(Script) != null || !(f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))) { continue; }
            // For example a null Text field named InfoText becomes an object InfoText under UI
            // that holds a Text, while a GameObject field gets an object with only its
            // RectTransform.
            GameObject go = Make(f.Name, UI, true, f.FieldType == typeof(GameObject) ? Type.EmptyTypes : new[] { f.FieldType });
            // A Button gets a child Text, so Host can print the button's label under the button's
            // name.
            if (f.FieldType == typeof(Button)) { Make("Text", go.transform, true, typeof(Text)); }
            f.SetValue(Script, f.FieldType == typeof(GameObject) ? go : go.GetComponent(f.FieldType));
        }
    }

    static void Private(object Script, string Field, object Value)
    {
        // Only instance fields are searched; a name not found gives null, and the call then
        // throws.
        Script.GetType().GetField(Field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Script, Value);
    }
}

// The scene's event that calls TRAJECTORY_POINTS.CALCULATE_PATH_LENGTH in a fixed interval
public class FixedIntervalEvent : MonoBehaviour
{
    public TRAJECTORY_POINTS PathLength;

    void FixedUpdate()
    {
        // A null PathLength throws here on every fixed step.
        PathLength.CALCULATE_PATH_LENGTH();
    }
}
