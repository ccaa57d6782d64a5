/*
 * Runs short robot programs in the pendant's instruction text and checks where they leave the
 * joints and tool and how long they keep running. It also checks what the parser and time
 * estimator produce. Points come from Teach and programs from Run with a frame count. Later frames
 * or clicks then check progress, stopping, looping and restarting. At 0.02 s a frame, frame counts
 * set the time each move is given. The circle and parser tests read the path and input objects
 * directly.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgramTests : Sim
{
    [Fact]
    public void JointMoveRunsToThePointAndEndStopsTheProgram()
    {
        Teach("X 100", "S W I 100");
        // 80 frames give the move and End 1.6 s.
        Run("Mov P1\\nEnd", 80);
        Assert.False(Running);
        // After End the joints sit on P1's six stored angles within 0.01 deg.
        Assert.Equal(TRAJECTORY_POINTS.Points[1][1].ToArray(), Joints, new FloatEq(0.01f));
    }

    // A joint move keeps to its slowest moving joint's speed (x the speed in deg/s): J2's 1.5 when J1 and J2 turn, J2 the
    // farther for its speed; J1's 2.25 when it turns alone, at 1 % too
    [Fact]
    public void JointMoveKeepsToTheSlowestMovingJointsSpeed()
    {
        Teach("X 30", "Z 60", "S 100");
        Do("set \"Teach Pendant\" TRAJECTORY_POINTS.Profile Linear");
        Run("Mov P1\\nEnd", 8);
        // J2 starts at 4.5 and heads back to 0: in 8 frames at 1.5 x 15 = 22.5 deg/s it can turn
        // at most 3.6 deg, and it must have turned at least 0.5.
        Assert.InRange(4.5f - FORWARD_K.A1, 0.5f, 1.5f * 15f * 8 * 0.02f);

        Do("frames 40");
        // 60 frames are 1.2 s, short of the move's time, so the program still runs.
        Run("Ovrd 1\\nMov P2\\nEnd", 60); // 4.05 deg in 1.8 s
        Assert.True(Running);
    }

    [Fact]
    public void LinearMoveKeepsToTheLine()
    {
        Teach("X 100", "S W 100");
        Run("Mvs P1\\nEnd", 20);
        Vector3 from = Point(2), to = Point(1), now = Tool;
        Assert.True(Running);
        // The cross product's length over the chord's length is the tool's distance from the line
        // P2 to P1, which must stay under 0.5 mm mid-move.
        Assert.True(Vector3.Cross(to - from, now - from).magnitude / (to - from).magnitude < 0.5f);
        Do("frames 60");
        Assert.Equal(0f, Vector3.Distance(to, Tool), 0.1f);
    }

    [Fact]
    public void LinearMoveRunsWithTheHandTurnedHalfWay()
    {
        // J6 at 180 deg: P1's orientation is a half turn from the base's, so its rotation matrix has a trace of -1
        Do("set Controller OnOffComponents.Motion.value 1", "frames 1", "set Controller SpeedControl.Position.value 100", "hold K 30", "hold I 125");
        // The first point is taken at the half-turned pose, X 20 moves away and a second point is
        // taken, so Mvs P1 runs back to the half-turned pose.
        Do("click \"Teach Pendant\" TRAJECTORY_POINTS.AddPoint", "hold X 20", "click \"Teach Pendant\" TRAJECTORY_POINTS.AddPoint");
        Run("Mvs P1\\nEnd", 10);
        Assert.True(Running);
        Do("frames 60");
        Assert.Equal(0f, Vector3.Distance(Point(1), Tool), 0.1f);
    }

    [Fact]
    public void CircularMoveEndsOnTheArcsLastPoint()
    {
        Teach("S 200", "X 200", "W 200");
        // Z 300 jogs away after teaching, so Mov P1 first brings the tool back before the arc.
        Do("hold Z 300");
        // Mvr P1 P2 P3 must end on P3 within 0.1 mm and stop at End inside 200 frames.
        Run("Mov P1\\nMvr P1 P2 P3\\nEnd", 200);
        Assert.False(Running);
        Assert.Equal(0f, Vector3.Distance(Point(3), Tool), 0.1f);
    }

    [Fact]
    public void StopHaltsTheProgram()
    {
        Teach("X 100", "S W 100");
        Run("Mov P1\\nEnd", 20);
        // Joints are read two frames after StopOn; 40 more frames leave them unchanged, with J2
        // short of P1's.
        Do("click Controller MenusControl.StopOn", "frames 2");
        float[] stopped = Joints;
        Do("frames 40");
        Assert.Equal(stopped, Joints);
        Assert.NotEqual(TRAJECTORY_POINTS.Points[1][1][1], FORWARD_K.A1);
    }

    // Points on the circle of centre (300, 0, 400) and radius 50: P at 0 deg, P1 at 90, P2 at 180
    [Theory]
    [InlineData("C", 360f, 250f, 0f, 350f, 0f)]
    [InlineData("CR1", 180f, 300f, 50f, 250f, 0f)]
    [InlineData("CR2", 90f, 335.355f, 35.355f, 300f, 50f)]
    public void CircleSweepsTheAngleOfItsCase(string Case, float Alpha, float HalfX, float HalfY, float EndX, float EndY)
    {
        // PATH reads the static P, P1, P2, CASE and T2 and writes R, ALPHA and PF.
        var circle = Get<CIRCLE>(ROBOT);
        (CIRCLE.P, CIRCLE.P1, CIRCLE.P2, CIRCLE.CASE) = (new Vector3(350, 0, 400), new Vector3(300, 50, 400), new Vector3(250, 0, 400), Case);
        // C sweeps the full 360 deg: half way is 180 deg at (250, 0), and the end is back at P.
        // CR1 sweeps 180: half way is P1, the end P2. CR2 sweeps 90: half way is 45 deg, 300 + 50
        // cos 45 = 335.355, and the end is P1.
        foreach (var (T, X, Y) in new[] { (0f, 350f, 0f), (0.5f, HalfX, HalfY), (1f, EndX, EndY) })
        {
            CIRCLE.T2 = T;
            circle.PATH();
            Assert.Equal(50f, CIRCLE.R, 3);
            Assert.Equal(Alpha, circle.ALPHA, 2);
            Assert.Equal(new[] { X, Y, 400f }, new[] { circle.PF.x, circle.PF.y, circle.PF.z }, new FloatEq(0.01f));
        }
    }

    [Fact]
    public void InputReadsEachInstructionAndNothingAfterEnd()
    {
        Teach("X 100");
        // Eleven instructions, then End, then a Mov P1 that must not be read; one frame is enough
        // for parsing.
        Run("Mov P12\\nMvs P3\\nMvc P1 P2 P3\\nMvr P4 P5 P6\\nMvr2 P7 P8 P9\\nHOpen 1\\nHClose 2\\nDly 250\\nOvrd 50\\nJOvrd 40\\nSpd 30\\nEnd\\nMov P1", 1);
        var input = Get<InputM>(CONTROLLER);
        // Each mnemonic maps to its command code; End becomes E and adds no number.
        Assert.Equal(new[] { "P", "L", "C", "CR1", "CR2", "HO", "HC", "W", "GSpeed", "JSpeed", "LSpeed", "E" }, input._COMMANDS);
        // Numbers keep program order: three for each circle, one for every other instruction but
        // End, 17 in all.
        Assert.Equal(new[] { 12, 3, 1, 2, 3, 4, 5, 6, 7, 8, 9, 1, 2, 250, 50, 40, 30 }, input._POINTS);

        // A circle's last point number at the very end of the text
        Do("click Controller MenusControl.StopOn", "frames 2");
        // With no End, the last number sits at the very end of the text with no line break after
        // it, and it is still read.
        Run("Mov P1\\nMvc P1 P2 P3", 1);
        Assert.Equal(new[] { 1, 1, 2, 3 }, input._POINTS);
    }

    [Fact]
    public void ProgramRunsAgainAfterItsEnd()
    {
        Teach("X 100", "S W 100");
        Run("Mov P1\\nEnd", 80);
        Run("Mov P2\\nEnd", 80);
        Assert.False(Running);
        Assert.Equal(TRAJECTORY_POINTS.Points[2][1].ToArray(), Joints, new FloatEq(0.01f));
    }

    [Fact]
    public void ProgramWithoutEndStartsAgainFromItsFirstLine()
    {
        Teach("X 100", "S W 100");
        // After 110 frames both moves are done and STAGE is back at 1.
        Run("Mov P1\\nMov P2", 110);
        Assert.Equal(1, Get<TRAJECTORY_POINTS>(PENDANT).STAGE);
        Do("frames 30");
        Assert.True(Running);
        Assert.True(FORWARD_K.A1 < TRAJECTORY_POINTS.Points[2][1][1] - 0.5f); // on its way back to P1
    }

    [Fact]
    public void DelayWaitsItsMilliseconds()
    {
        Teach("X 100", "S W 100");
        // Dly 1000 is 1 s, 50 frames: at 45 frames it still waits, and 10 frames later the program
        // has ended.
        Run("Dly 1000\\nEnd", 45);
        Assert.True(Running);
        Do("frames 10");
        Assert.False(Running);
    }

    [Theory]
    [InlineData("Mvs P1\\nEnd", false)]
    [InlineData("Ovrd 5\\nMvs P1\\nEnd", true)]
    [InlineData("Spd 220\\nMvs P1\\nEnd", true)]
    [InlineData("JOvrd 5\\nMvs P1\\nEnd", false)]
    public void SpeedInstructionsSetTheMoveSpeed(string Code, bool Slower)
    {
        Teach("X 100", "S W 100");
        Do("set \"Teach Pendant\" TRAJECTORY_POINTS.Profile Linear");
        // In 14 frames the plain linear move ends. Ovrd 5 and Spd 220 slow it so it still runs,
        // while JOvrd leaves the linear move's speed as it was.
        Run(Code, 14);
        Assert.Equal(Slower, Running);
    }

    [Theory]
    [InlineData(SpeedProfile.Default)]
    [InlineData(SpeedProfile.S_Curve)]
    [InlineData(SpeedProfile.Trapezoidal)]
    [InlineData(SpeedProfile.Linear)]
    [InlineData(SpeedProfile.Cubic)]
    [InlineData(SpeedProfile.Quintic)]
    public void EachSpeedProfileRunsItsMovesToTheEnd(SpeedProfile Profile)
    {
        Teach("X 100", "S W 100");
        Do("set \"Teach Pendant\" TRAJECTORY_POINTS.Profile " + Profile);
        Run("Mov P1\\nMvs P2\\nEnd", 400);
        Assert.False(Running);
        // An empty info text means no limit, singularity or speed warning came up during the run.
        Assert.Equal("", Get<MenusControl>(CONTROLLER).InfoText.text);
        Assert.Equal(0f, Vector3.Distance(Point(2), Tool), 0.1f);
    }

    [Fact]
    public void ExecutionTimeAndPathLengthAreShownAndReset()
    {
        Teach("X 100", "S W 100");
        Do("click Controller MenusControl.ShowExecutionTime", "click Controller MenusControl.ShowPathExecutionLength");
        // Without End the program loops for 250 frames, 5 s, long enough for a first execution to
        // be timed.
        Run("Mov P1\\nMov P2", 250);
        var readouts = Get<OnOffComponents>(CONTROLLER);
        Assert.True(Get<MenusControl>(CONTROLLER).ExecutionTime.activeSelf && Get<MenusControl>(CONTROLLER).PathExecutionLength.activeSelf);
        // Trim drops the padding and the s unit before parsing.
        Assert.InRange(float.Parse(readouts.FirstExecutionTime.text.Trim(' ', 's'), CultureInfo.InvariantCulture), 2.5f, 3.5f);
        float chord = Vector3.Distance(Point(1), Point(2)); // a loop goes P2 to P1 and back
        // The first path length is the chord twice, from P2 to P1 and back, with at most 5 % more.
        Assert.InRange(float.Parse(readouts.FirstExecutionPathLength.text.Trim(' ', 'm'), CultureInfo.InvariantCulture), 2f * chord, 2.1f * chord);

        Do("click Controller MenusControl.StopOn", "frames 2", "click Controller MenusControl.ResetExecutionTimes", "click Controller MenusControl.ResetPathExecutionLengths");
        // After the resets both readouts show zero in their padded formats, and the stored first
        // time is 0.
        Assert.Equal("        00:00:00", readouts.FirstExecutionTime.text);
        Assert.Equal("        00.0000", readouts.FirstExecutionPathLength.text);
        Assert.Equal(0f, TRAJECTORY_POINTS.FirstExecutionTime);
        Do("click Controller MenusControl.HideExecutionTime", "click Controller MenusControl.HidePathExecutionLength");
        Assert.False(readouts.FirstExecutionTime.gameObject.activeInHierarchy || readouts.FirstExecutionPathLength.gameObject.activeInHierarchy);
    }

    // Each move runs from where the one before it ended (the start pose first) to its point number; Dly and Ovrd move no point
    [Fact]
    public void EstimatedTimeFollowsTheProgramsPointNumbers()
    {
        // Estimate reads the last line that the ESTIMATED_TIME click logs as seconds.
        float Estimate() => float.Parse(Log("click \"Teach Pendant\" TRAJECTORY_POINTS.ESTIMATED_TIME").Trim().Split('\n')[^1], CultureInfo.InvariantCulture);
        // SPEED x 44 is the speed the estimate divides each distance by.
        float speed = Get<CONTROL_M>(ROBOT).SPEED * 44;
        Teach("X 100", "S W 100");
        Do("hold X 60");
        // X 60 moves the robot after teaching; one frame is enough to load the program text.
        Run("Mvs P2\\nMvs P1\\nEnd", 1);
        Assert.Equal((Vector3.Distance(Point(0), Point(2)) + Vector3.Distance(Point(2), Point(1))) / speed, Estimate(), 0.001f);

        Do("click Controller MenusControl.StopOn", "frames 2");
        Run("Mvs P2\\nDly 500\\nOvrd 50\\nMvs P1\\nEnd", 1);
        // Dly 500 adds 0.5 s, and Ovrd 50 makes the second move's divisor 50 x 44.
        Assert.Equal(Vector3.Distance(Point(0), Point(2)) / speed + 0.5f + Vector3.Distance(Point(2), Point(1)) / (50 * 44), Estimate(), 0.001f);
    }

    [Fact]
    public void InGameControlRunsWithTheInspectorsSettings()
    {
        // The InGame_Control scene replaces the default one, and the jog here is switched by the
        // CONTROL_M.J_MOV field.
        Load("InGame_Control");
        Do("frames 1", "set \"MITSUBISHI RV-2SDB\" CONTROL_M.J_MOV true", "hold X 100", "click \"Teach Pendant\" TRAJECTORY_POINTS.AddPoint",
            "hold S 100", "click \"Teach Pendant\" TRAJECTORY_POINTS.AddPoint", "set \"MITSUBISHI RV-2SDB\" CONTROL_M.J_MOV false");
        Run("Mov P1\\nEnd", 80);
        Assert.False(Running);
        Assert.Equal(TRAJECTORY_POINTS.Points[1][1].ToArray(), Joints, new FloatEq(0.01f));
    }

    [Fact]
    public void DeveloperControlTakesPointsAndCommandsFromTheInspector()
    {
        Load("Developer_Control");
        // The two Space holds add two points. V and B, held with ADD_COMMAND and ADD_POINT set,
        // build the command list P, E, which Run with empty code then executes.
        Do("frames 1", "set \"MITSUBISHI RV-2SDB\" CONTROL_M.J_MOV true", "hold X 100", "hold Space 1", "hold K 100", "hold Space 1",
            "set \"MITSUBISHI RV-2SDB\" CONTROL_M.J_MOV false",
            "set \"Teach Pendant\" TRAJECTORY_POINTS.ADD_COMMAND P", "set \"Teach Pendant\" TRAJECTORY_POINTS.ADD_POINT 1", "hold V B 1",
            "set \"Teach Pendant\" TRAJECTORY_POINTS.ADD_COMMAND E", "hold V 1");
        Assert.Equal(new[] { "P", "E" }, Get<TRAJECTORY_POINTS>(PENDANT)._COMMANDS);
        Assert.Equal(3, TRAJECTORY_POINTS.Points.Count);
        Run("", 80);
        Assert.False(Running);
        Assert.Equal(TRAJECTORY_POINTS.Points[1][1].ToArray(), Joints, new FloatEq(0.01f));
    }

    [Fact]
    public void DeveloperProgramSavesAndLoadsItsPoints()
    {
        Load("Developer_Control");
        // S saves with one point left in the list; L then restores three points and the code text.
        Do("frames 1", "hold Space 1", "hold Space 1", "set \"Teach Pendant\" TRAJECTORY_POINTS.Code.text \"Mov P1\"", "hold S 1");
        var program = Get<PointsCommandsProgram>("Program");
        Assert.Single(program.Points);
        Do("set \"Teach Pendant\" TRAJECTORY_POINTS.Code.text \"\"", "hold L 1");
        Assert.Equal(3, program.Points.Count);
        Assert.Equal("Mov P1", program.Code.text);
    }
}
