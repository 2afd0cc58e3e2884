/*
 * Warns before mass properties are read when the document references more unique files than a
 * configured threshold. Show returns OK straight away when the warning is disabled or the count
 * stays within the threshold; otherwise it returns the user's OK or Cancel choice. CountFiles
 * builds the count by walking the reference tree.
 */
using Inventor;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IPropertyGrid.MISC
{
    internal class MassCalculationAlert
    {
        public static DialogResult Show(IWin32Window owner, Document documentObj)
        {
            if (owner == null || documentObj == null)
            {
                // Both arguments are required; the exception carries no parameter name.
                throw new ArgumentNullException();
            }

            if (!Properties.Settings.Default.BeiMasseberechnungWarnen)
            {
                return DialogResult.OK;
            }

            // A file referenced from several subassemblies is counted once.
            var files = new HashSet<string>();
            CountFiles(documentObj, files);
            int nrOfFilesInAssy = files.Count;

            // Strictly greater, so a count equal to the threshold, e.g. 500 files against 500,
            // shows no prompt.
            if (nrOfFilesInAssy > Properties.Settings.Default.BeiMasseberechnungWarnenDateien)
            {
                return MessageBox.Show(owner,
                    $"Die Anzahl der eindeutigen Dateien in der Baugruppe überschreitet\r\n" +
                    $"die Schwelle von {Properties.Settings.Default.BeiMasseberechnungWarnenDateien} Dateien\r\n" +
                    $"Der Zugriff auf Masseeigenschaften kann sehr lange dauern!\r\n\r\n" +
                    $"(Hinweis: Sie können diese Abfrage in der Konfiguration steuern.)",
                    "Zugriff auf Masseeigenschaften", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            }

            return DialogResult.OK;
        }


        /// <summary>
        /// Recurses through the reference tree; a document already counted is not walked again.
        /// </summary>
        private static void CountFiles(Document documentObj, HashSet<string> files)
        {
            // The set is keyed by full file name and holds only referenced documents, so the
            // starting document itself is not counted.
            foreach (Document d in documentObj.ReferencedDocuments)
            {
                if (files.Add(d.FullFileName))
                    CountFiles(d, files);
            }
        }
    }
}
