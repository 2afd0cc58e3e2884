/*
 * Holds one public boolean option, ResetAppearanceOnMaterialChange, which starts as false.
 */
namespace IPropertyGrid.UIAppearance
{
    public class UpdateSettings
    {
        public bool ResetAppearanceOnMaterialChange = false;
    }
}
