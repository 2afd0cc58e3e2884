/*
 * Holds the licence client's per-user settings. Each property reads and writes its value by name
 * through the settings base class's indexer, and its attribute gives the default used until a user
 * value is stored. Default is one synchronized instance, so every caller shares the same values.
 * Save sets every property once before persisting, so values still at their default are written
 * out explicitly.
 */
using System;
using System.Configuration;

namespace LicenceApiClient.Properties
{
    /// <summary>
    /// The user settings of the licence client: contact fields of the request form, the expiry notice and the licence server.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access to it from several threads is serialised.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        public override void Save()
        {
            // Mono writes a value still at its default as empty: each is set once so it is written as it is.
            foreach (SettingsProperty property in Properties)
                this[property.Name] = this[property.Name];
            // Runs after the loop, so the values just assigned are the ones that get written.
            base.Save();
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Vorname { get => (string)this[nameof(Vorname)]; set => this[nameof(Vorname)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Nachname { get => (string)this[nameof(Nachname)]; set => this[nameof(Nachname)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Funktion { get => (string)this[nameof(Funktion)]; set => this[nameof(Funktion)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Firma { get => (string)this[nameof(Firma)]; set => this[nameof(Firma)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Email { get => (string)this[nameof(Email)]; set => this[nameof(Email)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Telefon { get => (string)this[nameof(Telefon)]; set => this[nameof(Telefon)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Adresse { get => (string)this[nameof(Adresse)]; set => this[nameof(Adresse)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Nachricht { get => (string)this[nameof(Nachricht)]; set => this[nameof(Nachricht)] = value; }

        /// <summary>
        /// The attribute's string is converted to a DateTime when no stored value exists; both date
        /// settings start on the same date until one is assigned.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2000-01-01")]
        public DateTime Ablaufdatum { get => (DateTime)this[nameof(Ablaufdatum)]; set => this[nameof(Ablaufdatum)] = value; }

        [UserScopedSetting, DefaultSettingValue("2000-01-01")]
        public DateTime AblaufdatumAngezeigtAm { get => (DateTime)this[nameof(AblaufdatumAngezeigtAm)]; set => this[nameof(AblaufdatumAngezeigtAm)] = value; }

        /// <summary>
        /// An integer setting that starts at 0 until a value is stored.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int AblaufhinweisBestätigungsLevel { get => (int)this[nameof(AblaufhinweisBestätigungsLevel)]; set => this[nameof(AblaufhinweisBestätigungsLevel)] = value; }

        /// <summary>The licence server's address: the server on this machine.</summary>
        [UserScopedSetting, DefaultSettingValue("http://localhost:5080/licence/")]
        public string LicenceServerUrl { get => (string)this[nameof(LicenceServerUrl)]; set => this[nameof(LicenceServerUrl)] = value; }
    }
}
