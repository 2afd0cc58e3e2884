namespace IPropertyGrid.Properties
{
    public sealed partial class Settings
    {
        public override void Save()
        {
            // Mono writes a value still at its default as empty: each is set once so it is written as it is.
            foreach (global::System.Configuration.SettingsProperty property in Properties)
                this[property.Name] = this[property.Name];
            base.Save();
        }
    }
}
