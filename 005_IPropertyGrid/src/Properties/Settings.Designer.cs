using System.Configuration;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Drawing;

namespace IPropertyGrid.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.14.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string iPropConfig
        {
            get => ((string)(this["iPropConfig"]));
            set => this["iPropConfig"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int MasseeigenschaftenInBG
        {
            get => ((int)(this["MasseeigenschaftenInBG"]));
            set => this["MasseeigenschaftenInBG"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AngeforderteEingabenAnzeigen
        {
            get => ((bool)(this["AngeforderteEingabenAnzeigen"]));
            set => this["AngeforderteEingabenAnzeigen"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BibliotheksordnerEdit
        {
            get => ((bool)(this["BibliotheksordnerEdit"]));
            set => this["BibliotheksordnerEdit"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ResetAppearance
        {
            get => ((bool)(this["ResetAppearance"]));
            set => this["ResetAppearance"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int MaxExemplare
        {
            get => ((int)(this["MaxExemplare"]));
            set => this["MaxExemplare"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoCheckForUpdates
        {
            get => ((bool)(this["AutoCheckForUpdates"]));
            set => this["AutoCheckForUpdates"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public System.Drawing.Point LetztePos
        {
            get => ((global::System.Drawing.Point)(this["LetztePos"]));
            set => this["LetztePos"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public System.Drawing.Size LetzteSize
        {
            get => ((global::System.Drawing.Size)(this["LetzteSize"]));
            set => this["LetzteSize"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MasseeigenschaftZuletztAN
        {
            get => ((bool)(this["MasseeigenschaftZuletztAN"]));
            set => this["MasseeigenschaftZuletztAN"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoSync
        {
            get => ((bool)(this["AutoSync"]));
            set => this["AutoSync"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AuswahlsatzBeibehalten
        {
            get => ((bool)(this["AuswahlsatzBeibehalten"]));
            set => this["AuswahlsatzBeibehalten"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CalsaTorStuecklVerwenden
        {
            get => ((bool)(this["CalsaTorStuecklVerwenden"]));
            set => this["CalsaTorStuecklVerwenden"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DarstellungAuswahlsatzGenerieren
        {
            get => ((bool)(this["DarstellungAuswahlsatzGenerieren"]));
            set => this["DarstellungAuswahlsatzGenerieren"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Montageeinheit")]
        public string LetzteDarstellung
        {
            get => ((string)(this["LetzteDarstellung"]));
            set => this["LetzteDarstellung"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool MarkierteSichtbar
        {
            get => ((bool)(this["MarkierteSichtbar"]));
            set => this["MarkierteSichtbar"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LetzerXlsxImport
        {
            get => ((string)(this["LetzerXlsxImport"]));
            set => this["LetzerXlsxImport"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BeiMasseberechnungWarnen
        {
            get => ((bool)(this["BeiMasseberechnungWarnen"]));
            set => this["BeiMasseberechnungWarnen"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        public int BeiMasseberechnungWarnenDateien
        {
            get => ((int)(this["BeiMasseberechnungWarnenDateien"]));
            set => this["BeiMasseberechnungWarnenDateien"] = value;
        }
    }
}
