/*
 * Works out a property collection's inconsistency status and shows it as an icon and tooltip in a
 * PictureBox. It also offers helpers that restyle controls for occurrence-level or unavailable
 * properties. SetStatus first hides the icon and clears the tooltips, then runs three checks in
 * order. Each later match overwrites the status, image and tooltip, so non-unique occurrence
 * values win over an overridden mass, which wins over mixed value types.
 */
using IPropertyGrid.ITPropertyDef;
using IPropertyGrid.Properties;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ToolTip = System.Windows.Forms.ToolTip;

namespace IPropertyGrid.UIAppearance
{
    using System;

    using Font = System.Drawing.Font;

    class Misc
    {
        public enum ActionButtonAction
        {
            None,
            ResetMassOverridden,
            ResetDateTime
        }
        public enum Status
        {
            None,
            HasMixedValueTypes,
            MassOverridden,
            HasFormula,
            ExistingValuesAreNOTUnique
        }

        public static Status SetStatus(PictureBox pb, ITPropertyCollection pColl, ToolTip tt)
        {
            Status status = Status.None;
            pb.Visible = false;
            // RemoveAll clears every tooltip registered on this ToolTip, not only the one for pb.
            tt.RemoveAll();
            if (pColl.HasMixedValueTypes())
            {
                status = Status.HasMixedValueTypes;
                pb.Visible = true;
                pb.Image = Resources.dropup;

                tt.SetToolTip(pb, "Inkonsitenz:\r\n Die Properties haben verwschiedene\r\nWertetypen (z.B. Text und Zahl).");
            }

            // The null-conditional makes a missing display definition compare as false, so the
            // mass check is skipped.
            if (pColl.ITPropertyDisplayDef?.DataType == ITPropertyDef.DataTypeEnum.MassProperty)
            {

                var massOverriddenCount = 0;


                // When this setting is off, the count stays 0 and an overridden mass is never
                // flagged.
                if (Properties.Settings.Default.MasseeigenschaftZuletztAN)
                {
                    // Only entries whose Prop is MassProperties with MassOverridden set are
                    // counted; other entries in a mixed list are ignored.
                    massOverriddenCount = pColl.ITProperties.Where(r =>
                        r.Prop is Inventor.MassProperties && ((Inventor.MassProperties)r.Prop).MassOverridden).Count();
                }

                if (massOverriddenCount > 0)
                {
                    status = Status.MassOverridden;
                    pb.Visible = true;
                    pb.Image = Resources.resetXSmall;

                    tt.SetToolTip(pb, "Die Masse wurde in mindestens einem \r\nDokument manuell überschrieben!");

                }

            }


            var pDef = pColl.ITPropertyDisplayDef;
            // All four conditions must hold: a definition exists, it is flagged FromOccurrence and
            // Uniquely, and the collection reports that its existing values are not unique.
            if (pDef != null && pDef.FromOccurrence && pDef.Uniquely && !pColl.ExistingValuesAreUnique)
            {
                status = Status.ExistingValuesAreNOTUnique;
                pb.Visible = true;
                pb.Image = Resources.dropup;

                tt.SetToolTip(pb, "Inkonsitenz:\r\nDie Werte der Exemplareigenschaft müssen \r\ninnerhalb  der Baugruppe einzigartig \r\nsein. Es kommt jedoch min. ein Wert\r\nmehrfach vor!");
            }


            return status;
        }

        /// <summary>
        /// Sets the occurrence font and colour directly on the control, replacing its current Font
        /// and ForeColor.
        /// </summary>
        internal static void MarkAsOccurrenceProperty(Control c)
        {
            c.Font = PaintEventFonts.GetOccurrencePropFont(c);
            c.ForeColor = ControlColors.PropertyTextColorOccurency;
        }
        internal static void MarkAsNotAvailable(Control c)
        {
            c.Font = PaintEventFonts.GetFontDisabled(c);
            c.ForeColor = ControlColors.PropertyTextColorDisabeled;
        }





    }


}
