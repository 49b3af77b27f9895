/// <summary>
/// Static wrappers over Unity's input axes and buttons that merge joystick and keyboard or mouse
/// sources into one value per control. Axis reads add two named axes and clamp the sum, and the
/// vector helpers pack them into x and z. Button reads come in a pressed-this-frame form
/// (GetButtonDown) and a held form (GetButton).
/// </summary>
public static class InputManager
{
    //main
    public static float MainHorizontal()
    {
        // Summing lets either device drive the axis; if both push the same way, say 0.8 and 1, the
        // 1.8 is clamped to 1.
        return UnityEngine.Mathf.Clamp(0 + UnityEngine.Input.GetAxis("J_MainHorizontal") + UnityEngine.Input.GetAxis("K_MainHorizontal"), -1f, 1f);
    }

    //secondary
    public static float SecondaryHorizontal()
    {
        // Mouse X is a per-frame movement delta, so fast mouse motion saturates at the clamp.
        return UnityEngine.Mathf.Clamp(0 + UnityEngine.Input.GetAxis("J_SecondaryHorizontal") + UnityEngine.Input.GetAxis("Mouse X"), -1f, 1f);
    }

    //main
    public static float MainVertical()
    {
        return UnityEngine.Mathf.Clamp(0 + UnityEngine.Input.GetAxis("J_MainVertical") + UnityEngine.Input.GetAxis("K_MainVertical"), -1f, 1f);
    }

    //secondary
    public static float SecondaryVertical()
    {
        return UnityEngine.Mathf.Clamp(0 + UnityEngine.Input.GetAxis("J_SecondaryVertical") + UnityEngine.Input.GetAxis("Mouse Y"), -1f, 1f);
    }

    //main
    public static UnityEngine.Vector3 MainJoystick()
    {
        return new UnityEngine.Vector3(MainHorizontal(), 0.0f, MainVertical());
    }

    /// <summary>
    /// Lets the caller supply the vertical component while x and z come from the merged main axes.
    /// </summary>
    public static UnityEngine.Vector3 MainJoystickWithY(float _y)
    {
        return new UnityEngine.Vector3(MainHorizontal(), _y, MainVertical());
    }

    //secondary
    public static UnityEngine.Vector3 SecondayJoystick()
    {
        // Unlike the main vectors, this reads only the joystick, with no mouse, and puts vertical
        // into y instead of z.
        return new UnityEngine.Vector3(UnityEngine.Input.GetAxis("J_SecondaryHorizontal"), UnityEngine.Input.GetAxis("J_SecondaryVertical"), 0.0f);
    }

    //A Button
    public static bool AButton()
    {
        return UnityEngine.Input.GetButtonDown("A_Button");
    }

    public static bool AButtonPressed()
    {
        return UnityEngine.Input.GetButton("A_Button");
    }

    //B Button
    public static bool BButton()
    {
        return UnityEngine.Input.GetButtonDown("B_Button");
    }

    public static bool BButtonPressed()
    {
        return UnityEngine.Input.GetButton("B_Button");
    }

    //X Button
    public static bool XButton()
    {
        return UnityEngine.Input.GetButtonDown("X_Button");
    }

    public static bool XButtonPressed()
    {
        return UnityEngine.Input.GetButton("X_Button");
    }

    //Y Button
    public static bool YButton()
    {
        return UnityEngine.Input.GetButtonDown("Y_Button");
    }

    public static bool YButtonPressed()
    {
        return UnityEngine.Input.GetButton("Y_Button");
    }

    public static bool RBButton()
    {
        return UnityEngine.Input.GetButtonDown("RB_Button");
    }

    /// <summary>
    /// LB reports while held, whereas RB reports only on the frame it is pressed.
    /// </summary>
    public static bool LBButton()
    {
        return UnityEngine.Input.GetButton("LB_Button");
    }

    public static float RTButton()
    {
        return UnityEngine.Mathf.Clamp(0 + UnityEngine.Input.GetAxis("RT_Button"), -1f, 10f); //Clamp just in case both can pass
    }

    public static float LTButton()
    {
        return UnityEngine.Mathf.Clamp(0 + UnityEngine.Input.GetAxis("LT_Button"), -1f, 10f); //Clamp just in case both can pass
    }

    public static bool R3Button()
    {
        return UnityEngine.Input.GetButtonDown("R3");
    }
}
