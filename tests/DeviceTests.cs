/*
 * Drives the scene through the host's command lines and checks three devices: the gripper's length
 * in the forward kinematics, the hand's fingers during a taught program, and the serial link that
 * writes a letter for each degree of jog. The link test starts a helper script in a temporary
 * folder, waits for it to make COM3 there, and switches the current directory to that folder while
 * the scene runs. It reads back received.txt and checks that a reset closes the port, then
 * restores the directory and kills the helper even on failure.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class DeviceTests : Sim
{
    [Fact]
    public void GripperAddsItsLengthToTheKinematics()
    {
        Do("frames 1", "click \"MITSUBISHI RV-2SDB\" CONTROL_M.Gripper_OnOff true", "frames 1");
        // 460 mm matches FORWARD_K.POSE with the joints at zero: D3 270 plus D6 70 plus the
        // gripper's 120.
        Assert.Equal(460f, Get<FORWARD_K>(ROBOT).X, 3);
        // W is the up key of J3, the elbow, held for 11 frames.
        Do("set Controller OnOffComponents.Motion.value 1", "frames 2", "set Controller OnOffComponents.Motion.value 2", "frames 2", "hold W 11");
        Assert.Equal(new[] { 473.2f, 0f, 575f }, new[] { Get<FORWARD_K>(ROBOT).X, Get<FORWARD_K>(ROBOT).Y, Get<FORWARD_K>(ROBOT).Z }, new FloatEq(0.01f));
    }

    [Fact]
    public void HandOpensThenCloses()
    {
        var gripper = Get<GRIPPER>("Gripper");
        float Gap() => Vector3.Distance(gripper.FINGER1.position, gripper.FINGER2.position);
        Teach("X 100", "S W 100");
        float closed = Gap();
        Run("HOpen 1\\nDly 500\\nHClose 1\\nEnd", 5);
        // Each finger moves STROKE, 0.01 m, in the opposite direction, so the gap grows by 0.02.
        Assert.Equal(closed + 0.02f, Gap(), 4);
        Do("frames 40");
        Assert.False(Running);
        Assert.Equal(closed, Gap(), 4);
    }

    [Fact]
    public void ArduinoLinkWritesALetterADegreeUntilTurnedOff()
    {
        string folder = Directory.CreateTempSubdirectory("arduino").FullName, here = Environment.CurrentDirectory;
        string script = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/arduino/arduino");
        using Process socat = Process.Start(new ProcessStartInfo(script, "received.txt") { WorkingDirectory = folder });
        try
        {
            // Waits up to 5 s, 50 tries 100 ms apart, for the helper to make COM3.
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(folder, "COM3")); i++) { Thread.Sleep(100); }
            Environment.CurrentDirectory = folder;
            string log = Log("set Controller OnOffComponents.Motion.value 1", "frames 1", "set Controller SpeedControl.Position.value 100",
                "click Controller MenusControl.StartArduinoConnection", "click Controller MenusControl.StartArduinoConnectionWarningAccepted", "frames 1",
                "hold X 100", "hold A 50",
                "click ArduinoOff ArduinoComm.EndArduinoConnection", "hold X 50", "click Controller MenusControl.EndArduinoConnectionWarningAccepted");
            Assert.False(Get<MenusControl>(CONTROLLER).ArduinoOff.activeSelf);

            // On again: the button pair opens the port once more; J1 catches up in a step
            log += Log("click ArduinoOff ArduinoComm.StartArduinoConnection", "click Controller MenusControl.StartArduinoConnectionWarningAccepted", "frames 1", "hold A 50");
            Thread.Sleep(300);
            Assert.Equal(new string('a', 45) + new string('B', 15) + "a" + new string('B', 15), File.ReadAllText(Path.Combine(folder, "received.txt")));
            Assert.DoesNotContain("Exception", log);

            // A reset reloads the scene and lets the port go
            string pty = File.ResolveLinkTarget(Path.Combine(folder, "COM3"), true).FullName;
            // Counts this process's open file descriptors that point at the terminal behind COM3,
            // read from Linux's /proc.
            int Open() => new DirectoryInfo("/proc/self/fd").GetFileSystemInfos().Count(f => f.LinkTarget == pty);
            Assert.Equal(1, Open());
            Do("click Controller MenusControl.Reset");
            Assert.Equal(0, Open());
        }
        finally
        {
            Environment.CurrentDirectory = here;
            socat.Kill();
        }
    }
}
