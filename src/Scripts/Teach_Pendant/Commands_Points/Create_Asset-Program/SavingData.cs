using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class SavingData
{
    // All the values that this class needs to work

    public string name;

    public string code;

    public List<List<List<float>>> Points = new List<List<List<float>>>();

    // Constructor type function
    public SavingData (FileName File)
    {
        name = File.name; // this is to get the  name and save it to the data container
        Points = File.Points;
        code = File.code;

    }
}
