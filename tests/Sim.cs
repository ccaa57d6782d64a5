using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's scene, fresh for each test: the scripts' statics as at a program start, an empty data folder
public abstract class Sim
{
    protected const string ROBOT = "MITSUBISHI RV-2SDB", PENDANT = "Teach Pendant", CONTROLLER = "Controller";

    protected Sim() : this("Keyboard_Control") { }

    protected Sim(string Scene)
    {
        foreach (Type t in typeof(TRAJECTORY_POINTS).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters) { continue; }
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsInitOnly && !f.IsLiteral) { f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null); }
            }
            t.TypeInitializer?.Invoke(null, null);
        }
        Application.persistentDataPath = Directory.CreateTempSubdirectory("rv2sdb").FullName;
        Input.Hold();
        RobotScene.Load(Scene);
    }

    protected static void Do(params string[] Lines)
    {
        foreach (string line in Lines) { Host.Run(line); }
    }

    protected static T Get<T>(string Object) => Host.Find(Object).GetComponent<T>();

    protected static float[] Joints => new[] { FORWARD_K.S, FORWARD_K.A1, FORWARD_K.E, FORWARD_K.A2, FORWARD_K.W, FORWARD_K.HF };

    // What the scripts log while the lines run
    protected static string Log(params string[] Lines)
    {
        TextWriter output = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { Do(Lines); } finally { Console.SetOut(output); }
        return log.ToString();
    }
}
