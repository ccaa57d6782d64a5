using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's scene, fresh for each test: the scripts' statics as at a program start (values and lists), an empty data folder
public abstract class Sim
{
    /// <summary>
    /// Scene object names used by Get and Do
    /// </summary>
    protected const string ROBOT = "MITSUBISHI RV-2SDB", PENDANT = "Teach Pendant", CONTROLLER = "Controller";

    protected Sim() : this("Keyboard_Control") { }

    /// <summary>
    /// The statics survive scene loads. Every settable value-type static is reset to its default
    /// and every non-array list to an empty one. Arrays are left alone, since Activator cannot
    /// create them without a length
    /// </summary>
    protected Sim(string Scene)
    {
        foreach (Type t in typeof(TRAJECTORY_POINTS).Assembly.GetTypes())
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                bool list = typeof(IList).IsAssignableFrom(f.FieldType) && !f.FieldType.IsArray;
                // Readonly and const fields are skipped, since SetValue cannot write them
                if (!f.IsInitOnly && !f.IsLiteral && (f.FieldType.IsValueType || list)) { f.SetValue(null, Activator.CreateInstance(f.FieldType)); }
            }
        }
        // A new temp folder per test, so no saved program carries over to the next
        Application.persistentDataPath = Directory.CreateTempSubdirectory("rv2sdb").FullName;
        Input.Hold();
        RobotScene.Load(Scene);
    }

    protected static void Load(string Scene) { RobotScene.Load(Scene); }

    // Joint jog from home, with J5 turned out of the wrist singularity, teaching a point after each jog
    protected static void Teach(params string[] Jogs)
    {
        Do("set Controller OnOffComponents.Motion.value 1", "frames 1", "hold K 300");
        foreach (string jog in Jogs) { Do("hold " + jog, "click \"Teach Pendant\" TRAJECTORY_POINTS.AddPoint"); }
    }

    // Writes the program, turns automatic mode on, presses Start and runs the frames
    protected static void Run(string Code, int Frames)
    {
        // The whole program goes in one quoted argument, and two frames pass between choosing the
        // mode and pressing Start
        Do("set \"Teach Pendant\" TRAJECTORY_POINTS.Code.text \"" + Code + "\"", "set Controller OnOffComponents.Mode.value 1", "frames 2",
            "click Controller MenusControl.StartOn", "frames " + Frames);
    }

    /// <summary>
    /// The Start button is hidden while a program runs
    /// </summary>
    protected static bool Running => !Get<MenusControl>(CONTROLLER).StartButton.activeSelf;

    protected static Vector3 Tool
    {
        get { var fk = Get<FORWARD_K>(ROBOT); return new Vector3(fk.X, fk.Y, fk.Z); }
    }

    /// <summary>
    /// Points[i][0] holds the point's position and Points[i][1] its joints. Points[0] is the start
    /// pose, and the n-th taught point is Pn
    /// </summary>
    protected static Vector3 Point(int i) => new Vector3(TRAJECTORY_POINTS.Points[i][0][0], TRAJECTORY_POINTS.Points[i][0][1], TRAJECTORY_POINTS.Points[i][0][2]);

    protected static void Do(params string[] Lines)
    {
        foreach (string line in Lines) { Host.Run(line); }
    }

    protected static T Get<T>(string Object) => Host.Find(Object).GetComponent<T>();

    /// <summary>
    /// Same order as Points[i][1]: J1 to J6
    /// </summary>
    protected static float[] Joints => new[] { FORWARD_K.S, FORWARD_K.A1, FORWARD_K.E, FORWARD_K.A2, FORWARD_K.W, FORWARD_K.HF };

    // What the scripts log while the lines run
    protected static string Log(params string[] Lines)
    {
        TextWriter output = Console.Out, error = Console.Error;
        var log = new StringWriter();
        Console.SetOut(log);
        Console.SetError(log);
        // The console is restored even if a line throws, so later output is not lost
        try { Do(Lines); } finally { Console.SetOut(output); Console.SetError(error); }
        return log.ToString();
    }
}
