/*
 * Checks what stops or warns about robot motion: the emergency button, self-collision triggers
 * between links, joint limits, the elbow and wrist singularities, and joint speed near its top.
 * Each test jogs or runs the robot, then reads the joints and the controller's info text, which
 * gathers one line per warning. The shared flags SELF_COLLISION.SelfCollision, INVERSE_K.Block and
 * INVERSE_K.SpeedLimitReached are checked as well.
 */
using Xunit;

public class SafetyTests : Sim
{
    string Info => Get<MenusControl>(CONTROLLER).InfoText.text;

    [Fact]
    public void EmergencyButtonBlocksMotionUntilReleased()
    {
        var sound = Get<SoundManager>(CONTROLLER);
        Do("set Controller OnOffComponents.Motion.value 1", "frames 1", "click Controller SoundManager.EmergencyActive", "hold X 50");
        Assert.Equal("RELEASE", sound.EmergencyButtonText.text);
        // While engaged, the label reads RELEASE and 50 frames of X leave J1 at 0.
        Assert.Equal(0f, FORWARD_K.S);

        Do("click Controller SoundManager.EmergencyActive", "hold X 50");
        Assert.Equal("PUSH", sound.EmergencyButtonText.text);
        // After release, 50 frames give half of the 6.75 deg that 100 frames give.
        Assert.Equal(3.375f, FORWARD_K.S, 3);
    }

    [Fact]
    public void EmergencyButtonStopsAProgram()
    {
        Teach("X 100", "S W 100");
        Run("Mov P1\\nEnd", 10);
        Do("click Controller SoundManager.EmergencyActive", "frames 2");
        float[] stopped = Joints;
        Do("frames 60");
        Assert.False(Running);
        // The program has stopped, and the joints stay where they were two frames after the
        // button.
        Assert.Equal(stopped, Joints);
    }

    [Fact]
    public void SelfCollisionShowsItsLinksAndStopsTheJogUntilReset()
    {
        // The trigger is raised by hand with the other link's name; the J2 jog after it is
        // blocked, so the message names J2 and the pair.
        Do("set Controller OnOffComponents.Motion.value 1", "frames 1", "click Arm1 SELF_COLLISION.OnTriggerEnter \"Base - Shoulder\"", "hold S 50");
        Assert.Equal("Joint J2 can cause a collision if keeps rotating in the same direction.\nArm1 can collide with Base - Shoulder.\n", Info);
        Assert.Equal(0f, FORWARD_K.A1);

        Do("click Controller MenusControl.ResetEmergency", "hold A 50");
        // After ResetEmergency, 50 frames of A turn J2 the other way by 50 x 0.045 = 2.25 deg.
        Assert.Equal(-2.25f, FORWARD_K.A1, 3);
        Do("click Arm1 SELF_COLLISION.OnTriggerExit \"Base - Shoulder\"", "click Controller MenusControl.InfoDisplayOnOff", "hold S 50");
        Assert.False(Get<MenusControl>(CONTROLLER).InfoDisplay.activeSelf);
        // With the trigger left, S turns J2 back by 2.25 to 0, and the flag is off.
        Assert.Equal(0f, FORWARD_K.A1, 3);
        Assert.False(SELF_COLLISION.SelfCollision);
    }

    [Theory]
    [InlineData("Arm2", "Base - Shoulder", "Arm2 can collide with Base - Shoulder.")]
    [InlineData("Gripper", "Base - Shoulder", "Gripper can collide with Base - Shoulder.")]
    [InlineData("Gripper", "Arm1", "Gripper can collide with Arm1.")]
    [InlineData("Arm2", "Arm1", null)]
    public void EachPairOfLinksHasItsMessage(string Link, string Other, string Message)
    {
        Do("set Controller OnOffComponents.Motion.value 1", "frames 1", $"click {Link} SELF_COLLISION.OnTriggerEnter \"{Other}\"", "hold U 2");
        // Arm2 against Arm1 raises no collision and no message; the other pairs name J6, the joint
        // that U jogs.
        Assert.Equal(Message != null, SELF_COLLISION.SelfCollision);
        if (Message != null) { Assert.Contains("Joint J6 can cause a collision", Info); Assert.Contains(Message, Info); }
    }

    [Fact]
    public void CartesianJogWarnsAtAJointLimit()
    {
        // At 100 %, W takes J3 to its 70 deg limit; the cartesian jog at 15 % after it meets that
        // limit.
        Do("set Controller OnOffComponents.Motion.value 1", "frames 1", "set Controller SpeedControl.Position.value 100", "frames 1", "hold W 140",
            "set Controller SpeedControl.Position.value 15", "set Controller OnOffComponents.Motion.value 2", "frames 2", "hold Q 20");
        Assert.Equal("Joint J3 has reached its limit.\n", Info);
        Assert.True(Get<INVERSE_K>(ROBOT).Block);
        // Block is set and J3 stays at 70.
        Assert.Equal(70f, FORWARD_K.E, 3);
    }

    [Fact]
    public void CartesianJogWarnsAtTheElbowSingularity()
    {
        // Q at 100 % drives J3 to its limit, and switching to cartesian mode there reports both
        // the limit and the elbow singularity.
        Do("set Controller OnOffComponents.Motion.value 1", "frames 1", "set Controller SpeedControl.Position.value 100", "frames 1", "hold Q 150",
            "set Controller OnOffComponents.Motion.value 2", "frames 2");
        Assert.Equal("Joint J3 has reached its limit.\nElbow singularity: rotate the joint to a safe position with Jog mode.\n", Info);
        float x = Get<FORWARD_K>(ROBOT).X;
        Do("hold W 20");
        // A cartesian jog then leaves X unchanged.
        Assert.Equal(x, Get<FORWARD_K>(ROBOT).X);
    }

    [Fact]
    public void CartesianJogWarnsNearTopJointSpeedAndClosingTheDisplayClearsIt()
    {
        // At J5 = 0 the wrist is singular: going down turns J4 and J6 half a turn at once
        Do("set Controller OnOffComponents.Motion.value 1", "frames 2", "set Controller OnOffComponents.Motion.value 2", "frames 2", "hold Z 5");
        // Five frames of Z raise both the warning and the shared SpeedLimitReached flag.
        Assert.StartsWith("Joint J4 close to maximum speed.", Info);
        Assert.True(INVERSE_K.SpeedLimitReached);

        // Closing the info display hides it and empties its text.
        Do("click Controller MenusControl.InfoDisplayOnOff");
        Assert.False(Get<MenusControl>(CONTROLLER).InfoDisplay.activeSelf);
        Assert.Equal("", Info);
    }
}
