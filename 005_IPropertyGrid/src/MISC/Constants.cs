/*
 * Holds shared display strings as public static fields that are not readonly, so any code can
 * reassign them at run time and change every later use.
 */
namespace IPropertyGrid.MISC
{
    // Konstantene der Programmierung
    public static class Constants
    {
        public static string _VERSCHIEDEN_ = "- Verschieden -";

        public static string _GESAMTE_AUSWAHL_ = "Gesamte Auswahl";

        public static string _NICHT_VORHANDEN_ = "- n.V. -";

        public static string _JA_ = "JA";
        public static string _NEIN_ = "NEIN";

        public static string _WAHR_ = "WAHR";
        public static string _FALSCH_ = "FALSCH";
    }
}
