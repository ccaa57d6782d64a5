using System;
using UnityEngine;
using UnityEngine.UI;

public class VarValues : MonoBehaviour
{
    public Text CoordValues;
    public Text JointValues;

    public GameObject J1;
    public GameObject J2;
    public GameObject J3;
    public GameObject J4;
    public GameObject J5;
    public GameObject J6;
    
    public GameObject X;
    public GameObject Y;
    public GameObject Z;
    public GameObject A;
    public GameObject B;
    public GameObject C;

    [Space(10)]
    public GameObject JointRow;
    public GameObject CoordRow;
    public GameObject PointNumber;
    public GameObject PointsContainer;
    public Image ImageContainer;

    // Update is called once per frame
    void FixedUpdate()
    {
        PosValues();
    }

    void PosValues()
    {
        CoordValues.text = "X : " + Math.Round(GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().X, 3).ToString() + " mm" + "\n"
                         + "Y : " + Math.Round(GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().Y, 3).ToString() + " mm" + "\n"
                         + "Z : " + Math.Round(GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().Z, 3).ToString() + " mm" + "\n"
                         + "A : " + Math.Round(GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().A, 3).ToString() + " deg" + "\n"
                         + "B : " + Math.Round(GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().B, 3).ToString() + " deg" + "\n"
                         + "C : " + Math.Round(GameObject.Find("MITSUBISHI RV-2SDB").GetComponent<FORWARD_K>().C, 3).ToString() + " deg" + "\n";

        JointValues.text = "J1 : " + Math.Round(FORWARD_K.S, 2).ToString() + " deg" + "\n"
                         + "J2 : " + Math.Round(FORWARD_K.A1, 2).ToString() + " deg" + "\n"
                         + "J3 : " + Math.Round(FORWARD_K.E, 2).ToString() + " deg" + "\n"
                         + "J4 : " + Math.Round(FORWARD_K.A2, 2).ToString() + " deg" + "\n"
                         + "J5 : " + Math.Round(FORWARD_K.W, 2).ToString() + " deg" + "\n"
                         + "J6 : " + Math.Round(FORWARD_K.HF, 2).ToString() + " deg" + "\n";
    }

    public void ChartPosInst()
    {
        int NumberOfSavedPoints = TRAJECTORY_POINTS.Points.Count;

        // Escalado del panel
        Vector3 Scale_v3 = ImageContainer.GetComponent<RectTransform>().localScale;

        // Posicionamiento del panel para poder visualizar las instrucciones de cada punto (es decir, posicionamiento del panel)
        Vector2 Anchor_v2 = ImageContainer.GetComponent<RectTransform>().anchoredPosition;

        float ScaleConst = 0.24f * NumberOfSavedPoints;
        Anchor_v2.y = 405.7f - 14.8f * NumberOfSavedPoints;
        Scale_v3.y = 1 + ScaleConst;

        ImageContainer.GetComponent<RectTransform>().anchoredPosition = Anchor_v2;
        ImageContainer.GetComponent<RectTransform>().localScale = Scale_v3;

        //Elimina los elementos "hijos" instanciados, es decir, elimina las filas y columnas anteriores en la tabla
        foreach (Transform child in JointRow.transform) // Limpia elementos anteriormente almacenados
        {
            if ((child.name != J1.transform.name) &&
                (child.name != J2.transform.name) &&
                (child.name != J3.transform.name) &&
                (child.name != J4.transform.name) &&
                (child.name != J5.transform.name) &&
                (child.name != J6.transform.name))
            {
                Destroy(child.gameObject);
            }
        }

        foreach (Transform child in CoordRow.transform) // Limpia elementos anteriormente almacenados
        {
            if ((child.name != X.transform.name) &&
                (child.name != Y.transform.name) &&
                (child.name != Z.transform.name) &&
                (child.name != A.transform.name) &&
                (child.name != B.transform.name) &&
                (child.name != C.transform.name))
            {
                Destroy(child.gameObject);
            }
        }

        foreach (Transform child in PointsContainer.transform) // Limpia elementos anteriormente almacenados
        {
            if ((child.name) != PointNumber.transform.name)
            {
                Destroy(child.gameObject);
            }
        }

        // AQUÍ COMIENZA A CREARSE LA TABLA DEL REGISTRO DE PUNTOS GUARDADOS (CON VISUALIZACIÓN DE POSICIÓN ARTICULAR E INSTRUCCIONES PARA CADA PUNTO
        
        for(int i = 1; i < NumberOfSavedPoints; i++) //Iteration for each point
        {
            Vector3 PositionFix_v3 = new Vector3(0, 25 * (i - 1), 0);

            int j=0; //Aux var for possition value
            foreach (GameObject gameObject in new GameObject[] { J1, J2, J3, J4, J5, J6}) //Cada juntura se visualizará en una columna (a modo de fila de punto)
            {
                GameObject temp = Instantiate(gameObject, gameObject.transform.position - PositionFix_v3, Quaternion.identity, gameObject.transform.parent);
                temp.SetActive(true);
                temp.GetComponentInChildren<Text>().text = Math.Round(TRAJECTORY_POINTS.Points[i][1][j], 2).ToString();
                j++;
            }

            j = 0; //Aux var restart for possition value
            foreach (GameObject gameObject in new GameObject[] { X, Y, Z, A, B, C }) //Cada valor de las coordenadas se visualizará en una columna (a modo de fila de punto)
            {
                GameObject temp = Instantiate(gameObject, gameObject.transform.position - PositionFix_v3, Quaternion.identity, gameObject.transform.parent);
                temp.SetActive(true);
                temp.GetComponentInChildren<Text>().text = Math.Round(TRAJECTORY_POINTS.Points[i][0][j], 2).ToString();
                j++;
            }
            //No se visualizará el tipo de movimiento de cada punto

            //Generar también el número correspondiente a cada punto instanciado y coordenada

            Vector3 Pos_PointNumber = new Vector3(PointNumber.transform.position.x, PointNumber.transform.position.y - 25, PointNumber.transform.position.z);
            GameObject temp2 = Instantiate(PointNumber, Pos_PointNumber - PositionFix_v3, Quaternion.identity, PointNumber.transform.parent);
            temp2.SetActive(true);
            temp2.GetComponentInChildren<Text>().text = "   " + "P" + i.ToString();
        }
    }
}
