using UnityEngine;

public static class GuiHelper
{
    /// <summary>
    /// Draws a one-pixel line in OnGUI, as a white texture stretched from 'from' and turned to 'to'.
    /// </summary>
    public static void DrawLine(Vector2 from, Vector2 to, Color color)
    {
        Color oldColor = GUI.color;
        Vector2 d = to - from;
        float angle = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
        GUI.color = color;
        GUIUtility.RotateAroundPivot(angle, from);
        GUI.DrawTexture(new Rect(from.x, from.y, d.magnitude, 1), Texture2D.whiteTexture);
        GUIUtility.RotateAroundPivot(-angle, from);
        GUI.color = oldColor;
    }
}
