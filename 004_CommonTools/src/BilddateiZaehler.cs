/*
 * Keeps a per-document counter for each image file type. Each counter is an integer attribute
 * named after the enum value, stored in an attribute set called "Bildindex". BildindexAuslesen
 * creates the set and entry when they are missing, then increments the stored value and returns
 * it, so consecutive calls yield 0, 1, 2. BildindexNeu overwrites the stored value so that a
 * chosen index comes out of the next read. Both methods reach the attributes through
 * GetAttributeSets, which uses the component definition for parts and assemblies and the first
 * sheet for drawings.
 */
using System;
using CommonTools;
using Inventor;
using System.Windows.Forms;

namespace CommonTools
{
    public static class BilddateiZähler
    {
        public enum Bilddateityp
        {
            PDF,
            TIFF,
            JPG,
            BMP,
            PNG
        }

        /// <summary>Gibt den nächstgrößeren Bildindex für den Dateityp zurück und schreibt diesen in den doc.ComponentDefinition.AttributeSets
        /// Falls es noch keinen Bildindex gibt, wird hier die 0 generiert und zurückgegeben.
        /// </summary>
        public static int BildindexAuslesen(Document oDoc, Bilddateityp dateityp)
        {
            // Presentation documents get no counter and return -1 without touching any attributes.
            if (oDoc is PresentationDocument)
                return -1;
            int iBildindex = -1;
            try
            {
                AttributeSets attrSets = GetAttributeSets(oDoc);
                Inventor.Attribute CurrentIndex;

                // Attribute Aktuellen Biildindex auslesen
                if (!attrSets.get_NameIsUsed("Bildindex"))
                {
                    AttributeSet attrSetBildindce = attrSets.Add("Bildindex", false);
                    // A new entry starts at -1, so the increment below makes the first returned
                    // index 0.
                    CurrentIndex = attrSetBildindce.Add(dateityp.ToString(), ValueTypeEnum.kIntegerType, iBildindex);
                }
                else
                {
                    AttributeSet attrSetBildindce = attrSets.get_Item("Bildindex");

                    if (!attrSetBildindce.get_NameIsUsed(dateityp.ToString()))
                    {
                        CurrentIndex = attrSetBildindce.Add(dateityp.ToString(), ValueTypeEnum.kIntegerType, iBildindex);
                    }
                    else
                    {
                        CurrentIndex = attrSetBildindce.get_Item(dateityp.ToString());
                    }

                }

                // ermittlter Bildindex erhöhen und festschreiben
                iBildindex = (int)CurrentIndex.Value;
                iBildindex++;
                CurrentIndex.Value = iBildindex;
            }
            catch { }

            // A failure before the increment leaves -1 here, for example a document type that
            // GetAttributeSets does not handle.
            return iBildindex;
        }

        /// <summary>Ankommende Bilindex Zahl auf dem Attribut des Attributset festschreiben
        /// </summary>
        public static void BildindexNeu(Document oDoc, Bilddateityp dateityp, int iBildindex)
        {
            AttributeSets attrSets = GetAttributeSets(oDoc);
            if (attrSets.get_NameIsUsed("Bildindex"))
            {
                AttributeSet attrSetBildindce = attrSets.get_Item("Bildindex");
                if (attrSetBildindce.get_NameIsUsed(dateityp.ToString()))
                {
                    // This stores one less than requested because the next BildindexAuslesen adds
                    // one before returning: passing 5 stores 4, and the next read returns 5. A
                    // missing set or entry leaves everything unchanged.
                    attrSetBildindce.get_Item(dateityp.ToString()).Value = iBildindex - 1;
                }
            }
        }

        /// <summary>
        /// Gibt die AttributeSets für Baugruppen, Teiledokumente und Zeichnungen zurück
        /// </summary>
        /// <param name="oDoc"></param>
        /// <returns></returns>
        private static AttributeSets GetAttributeSets(Document oDoc)
        {
            AttributeSets attrSets = null;
            switch (oDoc.DocumentType)
            {
                case DocumentTypeEnum.kAssemblyDocumentObject:
                    {
                        attrSets = ((AssemblyDocument)oDoc).ComponentDefinition.AttributeSets;
                        break;
                    }
                case DocumentTypeEnum.kPartDocumentObject:
                    {
                        attrSets = ((PartDocument)oDoc).ComponentDefinition.AttributeSets;
                        break;
                    }
                case DocumentTypeEnum.kDrawingDocumentObject:
                    {
                        // Drawings have no component definition, so the counter lives on the first
                        // sheet; Inventor collections are 1-based.
                        attrSets = ((DrawingDocument)oDoc).Sheets[1].AttributeSets;
                        break;
                    }
            }
            // Stays null for any other document type.
            return attrSets;
        }
    }
}
