using UnityEngine;

/// <summary>
/// Text style for on-screen debug drawing: GameMain sets the font size and colour at start.
/// </summary>
public class MyDraw : MonoBehaviour {

    public int fontSize;
    public Color color = Color.white;

    public void setFontSize(int size)
    {
        fontSize = size;
    }

    /// <summary>
    /// r, g and b from 0 to 255.
    /// </summary>
    public void setColor(int r, int g, int b)
    {
        color = new Color(r / 255f, g / 255f, b / 255f);
    }
}
