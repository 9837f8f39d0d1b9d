/*
 * When the language is Russian and a mesh uses TitanFont, switches it to BariolFont from the
 * scene's FontReplace object, multiplies its scale by ScaleFactor and recolors it according to
 * whether it has a texture gradient.
 */
using UnityEngine;

public class FontReplace : MonoBehaviour
{
    public tk2dFontData TitanFont;
    public tk2dFontData BariolFont;
    public float ScaleFactor = 2.0f;

    public static void Replace(tk2dTextMesh mesh)
    {
        FontReplace fr = GameObject.FindObjectOfType<FontReplace>();

        if (LanguageManager.Instance.CurrentLanguage == Language.Russian && mesh.font == fr.TitanFont)
        {
            mesh.font = fr.BariolFont;
            mesh.scale *= fr.ScaleFactor;

            if (mesh.textureGradient == 0)
                mesh.color = Color.black;
            else
                mesh.color = new Color(1.0f, 0.79607844f, 0.1254902f, 1.0f);
        }
    }
}
