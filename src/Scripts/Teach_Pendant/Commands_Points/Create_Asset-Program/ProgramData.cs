using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

[CreateAssetMenu(fileName = "new File", menuName ="Program")]
public class FileName : ScriptableObject // This is going to be the file that saves what the program is going to run
{
    // Here is where we initialize the variables

    // Name of the file
    public string name;

    // Code in Visible- engineer language
    public string code;

    // Points that store the position and rotation of the robot
    public List<List<List<float>>> Points = new List<List<List<float>>>();
}


// you need a serialize class so you dont need an asset for each different program
