/*
 * Holds the host's theme in one static switch and derives the grid's back, fore, input, hover,
 * border and text colours from it on every read, mostly from system colours in the light theme.
 * Nothing is cached, so colours read after CurrentTheme changes follow the new theme. Values
 * already copied onto controls, as SetSyncFusionButtonStyle does, keep the old colours until they
 * are set again. The font helpers build a new Font from a control's font on each call.
 */
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.WinForms.Controls;

namespace IPropertyGrid.UIAppearance
{
    /// <summary>
    /// The host's colour theme, which the grid's controls follow.
    /// </summary>
    public static class AppearanceManager
    {
        public enum InventorTheme
        {
            Hell,
            Dunkel
        }

        /// <summary>
        /// Starts light. Only Dunkel counts as dark, so any other member added to the enum would
        /// get the light colours.
        /// </summary>
        public static InventorTheme CurrentTheme { get; set; } = InventorTheme.Hell;

        internal static bool IsDark => CurrentTheme == InventorTheme.Dunkel;
    }

    /// <summary>
    /// Colours of the grid's controls in the current theme.
    /// </summary>
    public static class ControlColors
    {
        public static Color BackColor => AppearanceManager.IsDark ? Color.FromArgb(59, 68, 83) : SystemColors.Control;
        public static Color ForeColor => AppearanceManager.IsDark ? Color.FromArgb(245, 245, 245) : SystemColors.ControlText;
        public static Color TextBoxColor => AppearanceManager.IsDark ? Color.FromArgb(34, 41, 51) : SystemColors.Window;
        /// <summary>
        /// These are aliases read through the base property, so they change together with it and
        /// with the theme.
        /// </summary>
        public static Color InputBackColor => TextBoxColor;
        public static Color InputForeDisabled => AppearanceManager.IsDark ? Color.FromArgb(140, 140, 140) : SystemColors.GrayText;
        public static Color ColumnHeadText => ForeColor;
        public static Color HoverBackColor => AppearanceManager.IsDark ? Color.FromArgb(80, 92, 112) : SystemColors.ControlLight;
        /// <summary>
        /// Occurrence names get a blue in both themes, lighter on the dark background so they stay
        /// readable.
        /// </summary>
        public static Color PropertyTextColorOccurency => AppearanceManager.IsDark ? Color.FromArgb(120, 180, 255) : Color.DarkBlue;
        public static Color PropertyTextColorDisabeled => InputForeDisabled;
        /// <summary>Backdrop of the screenshot overlay.</summary>
        public static Color ow => BackColor;

        /// <summary>
        /// Copies the colours as they are at call time, so a button styled before a theme change
        /// must be styled again.
        /// </summary>
        public static void SetSyncFusionButtonStyle(SfButton button)
        {
            button.BackColor = BackColor;
            button.ForeColor = ForeColor;
            button.FlatStyle = FlatStyle.Flat;
            // A zero border with a flat style leaves the button as a plain coloured area.
            button.FlatAppearance.BorderSize = 0;
        }
    }

    /// <summary>
    /// Border colours of the owner-drawn controls.
    /// </summary>
    public static class BasicColors
    {
        public static Color Accent => Color.FromArgb(0, 120, 215);
        public static Color Active => Color.FromArgb(100, 150, 210);
        public static Color Border => AppearanceManager.IsDark ? Color.FromArgb(90, 100, 115) : SystemColors.ControlDark;
    }

    /// <summary>
    /// Fonts of the grid's texts, derived from the control's font.
    /// </summary>
    public static class PaintEventFonts
    {
        /// <summary>
        /// Takes only the family from the control's font; the size and style passed in replace the
        /// control's own.
        /// </summary>
        public static Font GetFont(Control control, FontStyle style, float size) => new Font(control.Font.FontFamily, size, style);
        /// <summary>
        /// Every call returns a new Font, which the caller owns and should dispose.
        /// </summary>
        public static Font GetFontNormal(Control control) => new Font(control.Font, FontStyle.Regular);
        public static Font GetFontDisabled(Control control) => new Font(control.Font, FontStyle.Italic);
        public static Font GetNotAvailableFont(Control control) => new Font(control.Font, FontStyle.Italic);
        public static Font GetOccurrencePropFont(Control control) => new Font(control.Font, FontStyle.Bold);
    }
}
