using MathNet.Numerics.LinearAlgebra;
using UnityEngine;
using Xunit;

public class KinematicsTests : Sim
{
    [Fact]
    public void JointJogTurnsTheJointBySpeedAndShowsThePose()
    {
        Do("set Controller OnOffComponents.Motion.value 1", "frames 1", "hold X 100");
        Assert.Equal(6.75f, FORWARD_K.S, 3); // 100 frames of 15% x 2.25 x 0.02 / 10
        Assert.Contains("J1 : 6.75 deg", Get<VarValues>(CONTROLLER).JointValues.text);
        // 39.963 is 340 x sin 6.75 deg, the home reach turned by J1.
        Assert.Contains("Y : 39.963 mm", Get<VarValues>(CONTROLLER).CoordValues.text);

        Do("set Controller SpeedControl.Position.value 30", "frames 1", "hold Z 100");
        // From 6.75 to -6.75 is 13.5 deg: 100 frames of 30% x 2.25 x 0.02 / 10.
        Assert.Equal(-6.75f, FORWARD_K.S, 3);
    }

    [Fact]
    public void JointJogStopsAtTheLimit()
    {
        Do("frames 1", "set Controller OnOffComponents.Motion.value 1", "set Controller SpeedControl.Position.value 100", "frames 1", "hold W 200");
        // 200 frames at 100% are more than the travel needs, so the joint rests on its limit.
        Assert.Equal(70f, FORWARD_K.E);
        Do("hold Q 400");
        Assert.Equal(-90f, FORWARD_K.E);
    }

    [Fact]
    public void PoseAtHomeAndInverseKinematicsGivesTheJointsBack()
    {
        Do("frames 1");
        var fk = Get<FORWARD_K>(ROBOT);
        Assert.Equal(new[] { 340f, 0f, 575f, 0f, 0f, 0f }, new[] { fk.X, fk.Y, fk.Z, fk.A, fk.B, fk.C }, new FloatEq(0.001f));

        var ik = Get<INVERSE_K>(ROBOT);
        // A J6 of 200 must come back as 200, not wrapped to -160.
        foreach (float[] J in new[] { new[] { 10f, 20f, 30f, 40f, 50f, 60f }, new[] { -90f, -30f, 45f, -100f, 90f, -170f }, new[] { 150f, 60f, -40f, 170f, 10f, 200f } })
        {
            (FORWARD_K.S, FORWARD_K.A1, FORWARD_K.E, FORWARD_K.A2, FORWARD_K.W, FORWARD_K.HF) = (J[0], J[1], J[2], J[3], J[4], J[5]);
            // One frame lets FORWARD_K compute the pose for the joints just set.
            Do("frames 1");
            Matrix<double> back = ik.IK(fk.X, fk.Y, fk.Z, ik.GENERATE(fk.A, fk.B, fk.C));
            for (int i = 0; i < 6; i++) { Assert.Equal(J[i], (float)back[0, i], 0.05f); }
        }
    }

    // Tool pointing down: a wrist on the base plane's diagonal turns J1 to 45 deg, one on the base axis keeps J1;
    // the wrist straight (J5 = 0) keeps J4 and turns J6 back by it
    [Fact]
    public void InverseKinematicsOnTheDiagonalTheBaseAxisAndTheStraightWrist()
    {
        Do("frames 1");
        var ik = Get<INVERSE_K>(ROBOT);
        Matrix<double> down = ik.GENERATE(0f, 90f, 0f);
        // atan2(300, 300) is 45 deg.
        Assert.Equal(45f, (float)ik.IK(300f, 300f, 400f, down)[0, 0], 3);

        (FORWARD_K.S, FORWARD_K.A2) = (10f, 20f);
        Assert.Equal(10f, (float)ik.IK(70f * (float)down[0, 0], 0f, 400f, down)[0, 0], 3); // the wrist at x = y = 0
        Matrix<double> home = ik.IK(340f, 0f, 575f, ik.GENERATE(0f, 0f, 0f));
        // J4 + J6 = 0 keeps the tool's turn at 0 while J5 is 0.
        Assert.Equal(new[] { 0f, 20f, 0f, -20f }, new[] { (float)home[0, 4], (float)home[0, 3], (float)home[0, 0], (float)home[0, 5] }, new FloatEq(0.001f));
    }

    [Fact]
    public void CartesianJogMovesTheToolAlongXOnlyAndNotWhileTyping()
    {
        Do("set Controller OnOffComponents.Motion.value 1", "frames 2", "set Controller OnOffComponents.Motion.value 2", "frames 2", "hold W 20");
        var fk = Get<FORWARD_K>(ROBOT);
        // The tool moves 25.08 mm along X in 20 frames; the other five values stay at home.
        Assert.Equal(new[] { 365.08f, 0f, 575f, 0f, 0f, 0f }, new[] { fk.X, fk.Y, fk.Z, fk.A, fk.B, fk.C }, new FloatEq(0.01f));

        // The step taken in the last frame is done; typing takes no other
        float target = Get<INVERSE_K>(ROBOT).X;
        Do("set \"Teach Pendant\" TRAJECTORY_POINTS.Code.isFocused true", "hold W 20");
        Assert.Equal(target, fk.X, 0.01f);
        // Exact: no step is added while typing.
        Assert.Equal(target, Get<INVERSE_K>(ROBOT).X);
    }

    [Fact]
    public void JacobianGivesToolSpeedFromJointJogAndJointSpeedsFromCartesianJog()
    {
        Do("set Controller OnOffComponents.Motion.value 1", "frames 1", "hold S 10");
        var jacobian = Get<JACOBIAN_SPEED>(ROBOT);
        Assert.Equal(2.25f, jacobian.SJ2, 3); // 15% x 1.5 x 0.02 / 10 a frame, in deg/s
        // Holding S turns only J2, so J1's speed is 0.
        Assert.Equal(0f, jacobian.SJ1);
        Assert.True(jacobian.V_TCP > 0f);

        // The tool moves as J x joint speeds says (mm/s from deg/s), and J1 turns it about the base's z axis
        Vector3 before = Tool;
        Do("hold X S W 1");
        // Dividing by 0.02 turns one frame's move into mm/s.
        Assert.Equal(0f, Vector3.Distance((Tool - before) / 0.02f, new Vector3(jacobian.SX, jacobian.SY, jacobian.SZ)), 0.5f);
        Assert.Equal(jacobian.SJ1, jacobian.SWz, 3);

        // And the joints turn as the tool's speed through J's inverse says (deg/s)
        Do("set Controller OnOffComponents.Motion.value 2", "frames 2", "hold W 10");
        float J2 = FORWARD_K.A1;
        Do("hold W 1");
        Assert.Equal(66f, jacobian.SX, 3);
        Assert.Equal((FORWARD_K.A1 - J2) / 0.02f, jacobian.SJ2, 0.3f);

        // A turn of the tool about z (deg/s), with J5 out of the wrist singularity
        Do("set Controller OnOffComponents.Motion.value 1", "frames 2", "hold K 300", "set Controller OnOffComponents.Motion.value 2", "frames 2", "hold M 10");
        float J1 = FORWARD_K.S;
        Do("hold M 1");
        Assert.Equal((FORWARD_K.S - J1) / 0.02f, jacobian.SJ1, 0.3f);
    }

    [Fact]
    public void ControlTakesTheFlangePoseAndThePendantSettings()
    {
        Do("frames 1", "set Controller OnOffComponents.Motion.value 1", "set Controller SpeedControl.Position.value 60", "frames 1", "hold X A 50", "frames 1");
        var control = Get<CONTROL_M>(ROBOT);
        var fk = Get<FORWARD_K>(ROBOT);
        Assert.True(control.J_MOV && !control.C_MOV);
        Assert.Equal(60f, control.SPEED);
        // Unity's frame is y-up: the robot's Z is control's Y, and its Y is control's -Z.
        Assert.Equal(new[] { fk.X, fk.Z, -fk.Y }, new[] { control.X, control.Y, control.Z }, new FloatEq(0.01f));
        Quaternion flange = Host.Find("RV-2F_HAND_FLANGE:1").transform.rotation, angles = Quaternion.Euler(control.A, control.B, control.C);
        foreach (Vector3 axis in new[] { Vector3.right, Vector3.up })
        {
            // Axes are compared, not quaternions, because q and -q are the same turn; two axes fix
            // it.
            Assert.Equal(0f, Vector3.Distance(flange * axis, angles * axis), 3);
        }
    }
}

public class FloatEq : System.Collections.Generic.IEqualityComparer<float>
{
    readonly float Tolerance;
    public FloatEq(float Tolerance) { this.Tolerance = Tolerance; }
    public bool Equals(float a, float b) => Mathf.Abs(a - b) <= Tolerance;
    public int GetHashCode(float f) => 0;
}
