using UnityEngine;

/// <summary>
/// The screen's design size (the canvas reference resolution, portrait) and the pointer in design
/// pixels.
/// </summary>
public static class MyCamera {

    public static float setW = 640;
    public static float setH = 1136;

    /// <summary>
    /// The pointer with the origin at the top left and y pointing down, scaled from screen pixels
    /// to design pixels.
    /// </summary>
    public static Vector2 getMousePos()
    {
        Vector3 m = Input.mousePosition;
        return new Vector2(m.x * setW / Screen.width, setH - m.y * setH / Screen.height);
    }
}
