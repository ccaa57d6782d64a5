using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PointsCommandsProgram : MonoBehaviour
{
    // This function is going to tell us how many points are saved in the file
    public int Num;

    // This function is going to tell us the name of the file
    public string Name;

    // Int to calculate how many points have been made
    int i;

    // Scriptable object or data container 
    public FileName ProgramFile;

    // Code from input text of the program
    public InputField Code;

    // Points of the programm as a list. Here it is saved the data to save after that
    public List<List<List<float>>> Points = new List<List<List<float>>>();

    // Arm: List of the files stored
    public List<FileName> Files = new List<FileName>();

    // This is to use in LoadDataFromFile
    public static string _Name;

    void Start()
    {

        // This is to add a list to the points' program
        Points.Add(P_CJ());

    }

    void Update()
    {
        _Name = Name;

        // Create a point of the program and add it to the asset type file
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Points.Add(P_CJ());
            i++;
        }

        // Save points and commands to a data container
        if (Input.GetKeyDown(KeyCode.S))
        {

            FileName SF = Instantiate(ProgramFile);
            SF.name = Name;
            SF.Points = Points;
            SF.code = Code.text;


            // Debug line to know how many points have been saved to the file
            Debug.Log(Points.Count);

            // Here we take the data of SF and save it to a file with serialization

            SaveData(SF);

            // Clear the points
            Points.Clear();
            // to avoid null expetion we refill the list
            Points.Add(P_CJ());

        }

        // Load points and commands from a saving data container to a data container
        if (Input.GetKeyDown(KeyCode.L))
        {
            LoadData(Name);

            // Debug
            Debug.Log(Points.Count);

        }
    }

    // List of the coordenates
    public List<float> Coord_To_List ()
    {
        

        List<float> CoordList = new List<float>();


        CoordList.Add(1);
        CoordList.Add(2);
        CoordList.Add(3);
        CoordList.Add(4);
        CoordList.Add(5);
        CoordList.Add(6);

        return CoordList;
    }

    // List of the joint positions
    public List<float> Joint_To_List ()
    {
        List<float> JointList = new List<float>();

        JointList.Add(1);
        JointList.Add(2);
        JointList.Add(3);
        JointList.Add(4);
        JointList.Add(5);
        JointList.Add(6);

        return JointList;
    }

    // List with lists: Here the points of the program are saved. We call the two lists to add them to a point list
    public List<List<float>> P_CJ ()
    {
        var P_CJ = new List<List<float>>();


        P_CJ.Add(Coord_To_List());
        P_CJ.Add(Joint_To_List());

        return P_CJ;
    }

    private void SaveData (FileName newFile)
    {

        SaveSystem.SaveData(newFile);

        

    }

    private void LoadData(string _FileName)
    {
        SavingData LSF = SaveSystem.LoadData(_FileName);

        if (LSF != null)
        {
            // Use the name from savingdata and save it into programFile
            Name = LSF.name;
            Points = LSF.Points;

            Code.text = LSF.code;
        }
    }
}
