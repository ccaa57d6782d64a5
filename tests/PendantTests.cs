/*
 * Checks the teach pendant and controller menus. It covers teaching and clearing points, the
 * points chart, and saving, listing, loading and deleting program files under the persistent data
 * path. It also covers the reset, panel toggles, connection dialogs and panel dragging. Each test
 * acts through the same command strings, then reads the shared static point list or the active
 * state of UI objects. The point list starts with one entry, so one taught point makes a count of
 * two.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PendantTests : Sim
{
    /// <summary>
    /// Lists the label of each active child of a row, in order; inactive children are skipped, so
    /// the result is what the row shows.
    /// </summary>
    static string[] Shown(GameObject Row) => Row.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponentInChildren<Text>().text).ToArray();

    [Fact]
    public void TaughtPointsAreRecordedListedInTheChartAndCleared()
    {
        Teach("X 100", "S W 100");
        Assert.Equal(3, TRAJECTORY_POINTS.Points.Count);
        // Index 1 of an entry holds its six joint angles: after X 100 and S W 100, J1 is 6.75, J2
        // 4.5, J3 8.25 and J5 40.5.
        Assert.Equal(new[] { 6.75f, 4.5f, 8.25f, 0f, 40.5f, 0f }, TRAJECTORY_POINTS.Points[2][1].ToArray(), new FloatEq(0.01f));
        Assert.Equal(Tool, Point(2));

        // Two clicks give two chart entries, P1 and P2, each with six joint values, so the joint
        // row holds 12.
        Do("click Controller VarValues.ChartPosInst", "click Controller VarValues.ChartPosInst", "frames 1");
        var chart = Get<VarValues>(CONTROLLER);
        Assert.Equal(new[] { "   P1", "   P2" }, Shown(chart.PointsContainer));
        Assert.Equal(new[] { "6.75", "0", "0", "0", "40.5", "0", "6.75", "4.5", "8.25", "0", "40.5", "0" }, Shown(chart.JointRow));
        Assert.Equal(12, Shown(chart.CoordRow).Length);

        Do("click \"Teach Pendant\" TRAJECTORY_POINTS.ClearData");
        // Clearing leaves only the first entry.
        Assert.Single(TRAJECTORY_POINTS.Points);
    }

    [Fact]
    public void ProgramIsSavedListedLoadedAndDeleted()
    {
        Teach("X 100");
        // The backslash-n in the command text reaches the code box as a line break, as the assert
        // after loading shows.
        Do("set \"Teach Pendant\" TRAJECTORY_POINTS.Code.text \"Mov P1\\nEnd\"", "set \"Teach Pendant\" TRAJECTORY_POINTS._NameFileSave.text Prog1",
            "click \"Teach Pendant\" TRAJECTORY_POINTS.SaveData", "frames 1");
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Prog1.RDM")));
        // Saving leaves a single entry in the point list; the taught point comes back only from
        // the file.
        Assert.Single(TRAJECTORY_POINTS.Points);

        Do("click Controller MenusControl.TeachPendantMenu", "frames 1");
        Assert.Equal(new[] { "Prog1" }, Shown(Get<MenusControl>(CONTROLLER).Container));

        Do("set \"Teach Pendant\" TRAJECTORY_POINTS._NameFileLoad.text Prog1", "click \"Teach Pendant\" TRAJECTORY_POINTS.LoadData");
        Assert.Equal(2, TRAJECTORY_POINTS.Points.Count);

        // Points and code are emptied first, so the two points, the code text and the chart's P1
        // after this click come from the listed entry's own load.
        Do("click \"Teach Pendant\" TRAJECTORY_POINTS.ClearData", "set \"Teach Pendant\" TRAJECTORY_POINTS.Code.text \"\"", "click \"Saved Program(Clone)\" LoadDataFromFile.LoadData", "frames 1");
        Assert.Equal(2, TRAJECTORY_POINTS.Points.Count);
        Assert.Equal("Mov P1\nEnd", Get<TRAJECTORY_POINTS>(PENDANT).Code.text);
        Assert.Equal(new[] { "   P1" }, Shown(Get<VarValues>(CONTROLLER).PointsContainer));

        // Deleting removes both the file and its entry in the menu list.
        Do("set Controller MenusControl.FileToDelete.text Prog1", "click Controller MenusControl.DeleteFile", "frames 1");
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "Prog1.RDM")));
        Assert.Empty(Shown(Get<MenusControl>(CONTROLLER).Container));
    }

    [Fact]
    public void LoadingANameWithNoFileLogsTheErrorAndThePendantGoesOn()
    {
        // Log gathers the messages of these steps; the expected path joins the persistent data
        // path, the name and the .RDM extension.
        string log = Log("frames 1", "set \"Teach Pendant\" TRAJECTORY_POINTS._NameFileLoad.text Missing", "click \"Teach Pendant\" TRAJECTORY_POINTS.LoadData");
        Assert.Contains("Save file not found in " + Application.persistentDataPath + "/Missing.RDM", log);
        // Teaching after the failed load still adds a point, so the error does not halt the
        // pendant.
        Teach("X 10");
        Assert.Equal(2, TRAJECTORY_POINTS.Points.Count);
    }

    [Fact]
    public void SaveFileKeepsTheProgramAndRefusesOtherTypes()
    {
        var file = ScriptableObject.CreateInstance<FileName>();
        (file.name, file.code) = ("Round", "Mov P1");
        // Points holds nested float lists: here one entry with a two-value list and a one-value
        // list.
        file.Points.Add(new() { new() { 1f, 2f }, new() { 3f } });
        SaveSystem.SaveData(file);
        SavingData back = SaveSystem.LoadData("Round");
        Assert.Equal(("Round", "Mov P1"), (back.name, back.code));
        Assert.Equal(new[] { 1f, 2f }, back.Points[0][0]);

        using (var stream = File.Create(Path.Combine(Application.persistentDataPath, "Other.RDM")))
        {
#pragma warning disable SYSLIB0011
            // Writes a list of strings under an .RDM name, a file of another type; SYSLIB0011 is
            // the obsolete-API warning for BinaryFormatter.
            new BinaryFormatter().Serialize(stream, new System.Collections.Generic.List<string> { "x" });
#pragma warning restore SYSLIB0011
        }
        // LoadData must raise SerializationException for that file instead of returning it.
        Assert.Throws<SerializationException>(() => SaveSystem.LoadData("Other"));
    }

    [Fact]
    public void ResetReloadsTheSceneWithTheRobotHomeAndNoPoints()
    {
        Teach("X 100", "S W 100");
        GameObject before = Host.Find(ROBOT);
        // Two frames after the reset the robot is a new object, all six joints are zero and the
        // list holds only the pose (340, 0, 575).
        Do("click Controller MenusControl.Reset", "frames 2");
        Assert.NotSame(before, Host.Find(ROBOT));
        Assert.Equal(new float[6], Joints);
        Assert.Single(TRAJECTORY_POINTS.Points);
        Assert.Equal(new Vector3(340, 0, 575), Point(0));
    }

    [Fact]
    public void MenusOpenAndCloseTheirPanels()
    {
        var menus = Get<MenusControl>(CONTROLLER);
        // Clicking the pendant opens its panel and the back button and hides the button that opens
        // it.
        Do("frames 1", "click \"Teach Pendant\" TRAJECTORY_POINTS.OnMouseDown");
        Assert.True(menus.TeachPendant.activeSelf && menus.Back.activeSelf && !menus.TeachPendantButton.activeSelf);

        Do("click Controller MenusControl.CodeMenu");
        Assert.True(menus.Code.activeSelf && !menus.Mode.activeSelf && !menus.LoadButton.activeSelf);
        Do("click Controller MenusControl.BackButton");
        Assert.True(!menus.Code.activeSelf && menus.Mode.activeSelf && menus.LoadButton.activeSelf);
        Do("click Controller MenusControl.LoadMenu");
        Assert.True(menus.Load.activeSelf && !menus.CodeButton.activeSelf);
        // Back closes one level per click: the first leaves the load menu, the second closes the
        // pendant panel.
        Do("click Controller MenusControl.BackButton", "click Controller MenusControl.BackButton");
        Assert.True(!menus.Load.activeSelf && !menus.TeachPendant.activeSelf && menus.TeachPendantButton.activeSelf);

        Do("click Controller MenusControl.ChartOnOff");
        Assert.True(menus.PointsChart.activeSelf && !menus.ChartButton.activeSelf);
        // ChartHide hides the chart; CoordToggle shows coordinates in place of joint values.
        Do("click Controller MenusControl.ChartHide", "click Controller MenusControl.CoordToggle");
        Assert.True(!menus.PointsChart.activeSelf && menus.CoordValues.activeSelf && !menus.JointValues.activeSelf);
        Do("click Controller MenusControl.JointToggle", "click Controller MenusControl.ShowPathExecutionLength", "click Controller MenusControl.HidePathExecutionLength");
        Assert.True(menus.JointValues.activeSelf && !menus.CoordTag.activeSelf && !menus.PathExecutionLength.activeSelf);
        Do("click Controller MenusControl.ResetWindow");
        Assert.True(menus.ResetButton.activeSelf);
        Do("click Controller MenusControl.NotReset");
        Assert.False(menus.ResetButton.activeSelf);
    }

    [Fact]
    public void DialogsTurnArduinoAndVROnAndOff()
    {
        var menus = Get<MenusControl>(CONTROLLER);
        // Denying the start dialog hides it and keeps the VR-on button; accepting swaps that
        // button for VR-off.
        Do("frames 1", "click Controller MenusControl.StartVRConnection", "click Controller MenusControl.StartVRConnectionWarningDenied");
        Assert.True(menus.VROn.activeSelf && !menus.AskVROn.activeSelf);
        Do("click Controller MenusControl.StartVRConnection");
        Assert.True(menus.AskVROn.activeSelf);
        Do("click Controller MenusControl.StartVRConnectionWarningAccepted");
        Assert.True(menus.VROff.activeSelf && !menus.VROn.activeSelf && !menus.AskVROn.activeSelf);
        Do("click Controller MenusControl.EndVRConnection", "click Controller MenusControl.EndVRConnectionWarningDenied");
        Assert.True(menus.VROff.activeSelf && !menus.AskVROff.activeSelf);
        Do("click Controller MenusControl.EndVRConnection", "click Controller MenusControl.EndVRConnectionWarningAccepted");
        Assert.True(menus.VROn.activeSelf && !menus.VROff.activeSelf);

        // The Arduino dialogs follow the same pattern as the VR ones.
        Do("click Controller MenusControl.StartArduinoConnection", "click Controller MenusControl.StartArduinoConnectionWarningDenied");
        Assert.True(menus.ArduinoOn.activeSelf && !menus.ArduinoOff.activeSelf && !menus.AskArduinoOn.activeSelf);
        Do("click Controller MenusControl.EndArduinoConnection", "click Controller MenusControl.EndArduinoConnectionWarningDenied");
        Assert.False(menus.AskArduinoOff.activeSelf);
    }

    [Fact]
    public void PendantPanelIsDragged()
    {
        // The two drag deltas sum to (40, −10); divided by the canvas scale factor 2, they put the
        // panel at (20, −5).
        Do("frames 1", "set Canvas Canvas.scaleFactor 2", "click TeachPendant DragUI.OnDrag 30,-20", "click TeachPendant DragUI.OnDrag 10,10");
        var panel = (RectTransform)Get<MenusControl>(CONTROLLER).TeachPendant.transform;
        Assert.Equal((20f, -5f), (panel.anchoredPosition.x, panel.anchoredPosition.y));
    }
}
