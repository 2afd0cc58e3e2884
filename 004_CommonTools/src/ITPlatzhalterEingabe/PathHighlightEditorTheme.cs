/*
 * Sets the static Box settings to a light yellow normal background and bold variables.
 */
using PathHighlightEditor;
using System.Drawing;

namespace ITPlatzhalterEingabe
{
    public static class PathHighlightEditorTheme
    {
        public static void SetTheme()
        {
            Box.ColorNormalBg = Color.LightYellow;
            Box.BoldVariable = true;
        }
    }
}
