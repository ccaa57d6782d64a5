/*
 * Returns true only while the given input field has focus, otherwise false.
 */
using UnityEngine;
using UnityEngine.UI;

public static class IgnoreInput 
{

    public static bool Typing (InputField Code)
    {
        if (Code.isFocused == true)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}
