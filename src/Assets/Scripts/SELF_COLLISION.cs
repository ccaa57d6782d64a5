using UnityEngine;

// On each link: its trigger sets and clears the flag of the pair of links that touch
public class SELF_COLLISION : MonoBehaviour
{
    public static bool SelfCollision;
    public static bool Collision_1; // Arm2 with Base - Shoulder
    public static bool Collision_2; // Arm1 with Base - Shoulder
    public static bool Collision_3; // Gripper with Base - Shoulder
    public static bool Collision_4; // Gripper with Arm1

    void OnTriggerEnter(Collider other)
    {
        PAIR(other, true);
    }

    void OnTriggerExit(Collider other)
    {
        PAIR(other, false);
    }

    void PAIR(Collider other, bool State)
    {
        string LINKS = name + " with " + other.name;

        if (LINKS == "Arm2 with Base - Shoulder") { Collision_1 = State; }
        else if (LINKS == "Arm1 with Base - Shoulder") { Collision_2 = State; }
        else if (LINKS == "Gripper with Base - Shoulder") { Collision_3 = State; }
        else if (LINKS == "Gripper with Arm1") { Collision_4 = State; }

        SelfCollision = Collision_1 || Collision_2 || Collision_3 || Collision_4;
    }
}
