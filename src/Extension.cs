/*
 * Extension methods that change only the alpha of an Image's or Text's color, keeping its RGB; a
 * null target is ignored.
 */
using UnityEngine.UI;
using UnityEngine;

public static class Extension
{
    public static void SetTransparency(this Image p_image, float p_transparency)
    {
        if (p_image != null)
        {
            // Color is a struct, so it is copied, edited and assigned back.
            Color __alpha = p_image.color;
            __alpha.a = p_transparency;
            p_image.color = __alpha;
        }
    }
    public static void SetTransparency(this Text p_text, float p_transparency)
    {
        if (p_text != null)
        {
            Color __alpha = p_text.color;
            __alpha.a = p_transparency;
            p_text.color = __alpha;
        }
    }
}
