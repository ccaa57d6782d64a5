/// <summary>
/// Two named states, without and with gripper, stored as 0 and 1.
/// </summary>
public enum GripperOn
{
    WithoutGripper = 0,
    WithGripper = 1
}
