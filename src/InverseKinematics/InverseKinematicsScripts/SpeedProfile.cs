/// <summary>
/// Six named motion profiles numbered 0 to 5, with Default first.
/// </summary>
public enum SpeedProfile
{
    Default = 0,
    S_Curve = 1,
    Trapezoidal = 2,
    Linear = 3,
    Cubic = 4,
    Quintic = 5
}
