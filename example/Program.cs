using System;
using System.Globalization;

// The start: loads the scene named by the argument (Keyboard_Control when none),
// then runs what the user does, read from standard input (see Host)
public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        RobotScene.Load(args.Length > 0 ? args[0] : "Keyboard_Control");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Host.Run(line);
        }
    }
}
