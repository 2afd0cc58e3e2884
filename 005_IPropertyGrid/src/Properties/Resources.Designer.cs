using System.Diagnostics;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace IPropertyGrid.Properties
{
    // Diese Klasse wurde von StronglyTypedResourceBuilder automatisch generiert
    // mit Hilfe eines Tools wie ResGen oder Visual Studio.
    // Um Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der Option /str erneut aus, oder erstellen Sie Ihr VS-Projekt neu.
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0"), DebuggerNonUserCode, CompilerGenerated]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("IPropertyGrid.Properties.Resources", typeof(Resources).Assembly));

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        internal static Bitmap aktualisieren => (Bitmap)ResourceManager.GetObject("aktualisieren", resourceCulture);

        internal static Bitmap AuswahlBauteil => (Bitmap)ResourceManager.GetObject("AuswahlBauteil", resourceCulture);

        internal static Bitmap Auswahlbereich => (Bitmap)ResourceManager.GetObject("Auswahlbereich", resourceCulture);

        internal static Bitmap AuswahlKomponente => (Bitmap)ResourceManager.GetObject("AuswahlKomponente", resourceCulture);

        internal static Bitmap Bauteilquelle => (Bitmap)ResourceManager.GetObject("Bauteilquelle", resourceCulture);

        internal static Bitmap BearbeitenAlle => (Bitmap)ResourceManager.GetObject("BearbeitenAlle", resourceCulture);

        internal static Bitmap BearbeitenEinzeln => (Bitmap)ResourceManager.GetObject("BearbeitenEinzeln", resourceCulture);

        internal static Bitmap BearbeitenEinzeln_DM => (Bitmap)ResourceManager.GetObject("BearbeitenEinzeln_DM", resourceCulture);

        internal static Bitmap BearbeitenInaktiv => (Bitmap)ResourceManager.GetObject("BearbeitenInaktiv", resourceCulture);

        internal static Bitmap Download => (Bitmap)ResourceManager.GetObject("Download", resourceCulture);

        internal static Bitmap Excel => (Bitmap)ResourceManager.GetObject("Excel", resourceCulture);

        internal static Bitmap Exemplarquelle => (Bitmap)ResourceManager.GetObject("Exemplarquelle", resourceCulture);

        internal static Bitmap fX => (Bitmap)ResourceManager.GetObject("fX", resourceCulture);

        internal static Bitmap fX_DM => (Bitmap)ResourceManager.GetObject("fX_DM", resourceCulture);

        internal static Bitmap Info => (Bitmap)ResourceManager.GetObject("Info", resourceCulture);

        internal static Bitmap Inkonsitent => (Bitmap)ResourceManager.GetObject("Inkonsitent", resourceCulture);

        internal static Bitmap iPropBrowserPinsel => (Bitmap)ResourceManager.GetObject("iPropBrowserPinsel", resourceCulture);

        internal static Bitmap iPropBrowserPinsel_Deaktiviert => (Bitmap)ResourceManager.GetObject("iPropBrowserPinsel_Deaktiviert", resourceCulture);

        internal static Bitmap iPropSync => (Bitmap)ResourceManager.GetObject("iPropSync", resourceCulture);

        internal static Bitmap iPropSync_Disabled => (Bitmap)ResourceManager.GetObject("iPropSync_Disabled", resourceCulture);

        internal static Bitmap iPropSync_DM => (Bitmap)ResourceManager.GetObject("iPropSync_DM", resourceCulture);

        internal static Bitmap iPropSync_DM_Disabled => (Bitmap)ResourceManager.GetObject("iPropSync_DM_Disabled", resourceCulture);

        internal static Bitmap Löschen => (Bitmap)ResourceManager.GetObject("Löschen", resourceCulture);

        internal static Bitmap Lupe16 => (Bitmap)ResourceManager.GetObject("Lupe16", resourceCulture);

        internal static Bitmap Lupe16_SW => (Bitmap)ResourceManager.GetObject("Lupe16_SW", resourceCulture);

        internal static Bitmap Lupe16_SW_disabled => (Bitmap)ResourceManager.GetObject("Lupe16_SW_disabled", resourceCulture);

        internal static Bitmap Lupe16_SW_DM => (Bitmap)ResourceManager.GetObject("Lupe16_SW_DM", resourceCulture);

        internal static Bitmap Lupe16_SW_DM_disabled => (Bitmap)ResourceManager.GetObject("Lupe16_SW_DM_disabled", resourceCulture);

        internal static Bitmap Lupe32 => (Bitmap)ResourceManager.GetObject("Lupe32", resourceCulture);

        internal static Bitmap MasseAktiv => (Bitmap)ResourceManager.GetObject("MasseAktiv", resourceCulture);

        internal static Bitmap MasseInaktiv1 => (Bitmap)ResourceManager.GetObject("MasseInaktiv1", resourceCulture);

        internal static Bitmap Minus => (Bitmap)ResourceManager.GetObject("Minus", resourceCulture);

        internal static Bitmap MS_Indikator => (Bitmap)ResourceManager.GetObject("MS_Indikator", resourceCulture);

        internal static Bitmap MS_Indikator1 => (Bitmap)ResourceManager.GetObject("MS_Indikator1", resourceCulture);

        internal static Bitmap ok => (Bitmap)ResourceManager.GetObject("ok", resourceCulture);

        internal static Bitmap ok_DM => (Bitmap)ResourceManager.GetObject("ok_DM", resourceCulture);

        internal static Bitmap ok1 => (Bitmap)ResourceManager.GetObject("ok1", resourceCulture);

        internal static Bitmap Pfeilweiss => (Bitmap)ResourceManager.GetObject("Pfeilweiss", resourceCulture);

        internal static Bitmap Plus => (Bitmap)ResourceManager.GetObject("Plus", resourceCulture);

        internal static Bitmap Schlüssel => (Bitmap)ResourceManager.GetObject("Schlüssel", resourceCulture);

        internal static Bitmap Schraubenschlüssel16 => (Bitmap)ResourceManager.GetObject("Schraubenschlüssel16", resourceCulture);

        internal static Bitmap Schraubenschlüssel16_DM => (Bitmap)ResourceManager.GetObject("Schraubenschlüssel16_DM", resourceCulture);

        internal static Bitmap Speichern_Excel32 => (Bitmap)ResourceManager.GetObject("Speichern_Excel32", resourceCulture);

        internal static Bitmap Stift => (Bitmap)ResourceManager.GetObject("Stift", resourceCulture);

        internal static Bitmap stueckliste => (Bitmap)ResourceManager.GetObject("stueckliste", resourceCulture);

        internal static Bitmap stueckliste_disabled => (Bitmap)ResourceManager.GetObject("stueckliste_disabled", resourceCulture);

        internal static Bitmap stueckliste_DM => (Bitmap)ResourceManager.GetObject("stueckliste_DM", resourceCulture);

        internal static Bitmap stueckliste_DM_disabled => (Bitmap)ResourceManager.GetObject("stueckliste_DM_disabled", resourceCulture);

        internal static Bitmap qa => (Bitmap)ResourceManager.GetObject("qa", resourceCulture);

        internal static Bitmap qs => (Bitmap)ResourceManager.GetObject("qs", resourceCulture);

        internal static Bitmap qh => (Bitmap)ResourceManager.GetObject("qh", resourceCulture);

        internal static Bitmap qt => (Bitmap)ResourceManager.GetObject("qt", resourceCulture);

        internal static Bitmap px => (Bitmap)ResourceManager.GetObject("px", resourceCulture);

        internal static Bitmap py => (Bitmap)ResourceManager.GetObject("py", resourceCulture);

        internal static Bitmap qu => (Bitmap)ResourceManager.GetObject("qu", resourceCulture);

        internal static Bitmap dropup => (Bitmap)ResourceManager.GetObject("dropup", resourceCulture);

        internal static Bitmap resetXSmall => (Bitmap)ResourceManager.GetObject("resetXSmall", resourceCulture);

        internal Resources()
        {
        }
    }
}
