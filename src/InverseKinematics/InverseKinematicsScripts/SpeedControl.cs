/*
 * This script snaps a slider to whole numbers each physics step and exposes the value through
 * static SpeedSlider.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedControl : MonoBehaviour
{
    public Text Speed;
    public Slider Position;
    public static float SpeedSlider = 0;

    void Start()
    {
        // The slider starts at 15, which is shown as SPEED 15%.
        Position.value = 15;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        float Temp = Mathf.Round(Position.value);
        // Writing the rounded value back keeps the handle on whole steps; for example, 15.6
        // becomes 16.
        Position.value = Temp;
        SpeedSlider = Temp;
        Speed.text = "SPEED " + Temp.ToString() + "%";
    }
}
