using UnityEngine;
using UnityEngine.UI;

public class LoadDataFromFile : MonoBehaviour
{
    // This script works when a file is selected and it has been loaded to Game
    public Button File; // THis the button

    

    public void LoadData() // Add this as Onclick object reference to the button
    {
        SavingData LFS = SaveSystem.LoadData(File.GetComponentInChildren<Text>().text); 

        if (LFS == null)
        {
            return;
        }

        GameObject.Find("Teach Pendant").GetComponent<TRAJECTORY_POINTS>()._NameFileLoad.text = LFS.name;
        TRAJECTORY_POINTS.Points = LFS.Points;
        GameObject.Find("Teach Pendant").GetComponent<TRAJECTORY_POINTS>().Code.text = LFS.code;

        ThisGO = this.gameObject;

        Debug.Log(TRAJECTORY_POINTS.Points.Count);
        Debug.Log(File.GetComponentInChildren<Text>().text);
        GameObject.Find("Controller").GetComponent<VarValues>().ChartPosInst();

    }

    public static GameObject ThisGO; //Referenciar a este boton
}
