/*
 * Finds the model a drawing was made from. ReferenceFromBaseView reads the first view on the
 * active sheet and returns the document that view references when it is an assembly, part or
 * presentation, and null otherwise. A private cancel flag is set by a progress-bar cancel handler.
 */
using Inventor;
using Syncfusion.Windows.Forms;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace CommonTools
{
    public static class DrawingTools
    {
        private static bool cancelScan;

        /// <summary>
        /// Returns null when the active sheet has no views, when the first view has no descriptor
        /// or no referenced document, or when the type is none of the three cases; views on other
        /// sheets are never checked.
        /// </summary>
        public static Inventor.Document ReferenceFromBaseView(DrawingDocument oDraw)
        {
            Inventor.Document oMyDoc = null;
            var oSht = oDraw.ActiveSheet;
            if (oSht.DrawingViews.Count > 0)
            {
                // Inventor collections start at 1, so this is the sheet's first view.
                var docDescriptor = oSht.DrawingViews[1].ReferencedDocumentDescriptor;
                if (docDescriptor != null)
                    if (docDescriptor.ReferencedDocument != null)
                        switch (docDescriptor.ReferencedDocumentType)
                        {
                            case DocumentTypeEnum.kAssemblyDocumentObject:
                                oMyDoc = (Inventor.Document)docDescriptor.ReferencedDocument;
                                break;
                            case DocumentTypeEnum.kPartDocumentObject:
                                oMyDoc = (Inventor.Document)docDescriptor.ReferencedDocument;
                                break;
                            case DocumentTypeEnum.kPresentationDocumentObject:
                                oMyDoc = (Inventor.Document)docDescriptor.ReferencedDocument;
                                break;
                        }
                    else
                        return oMyDoc;
                else
                    return oMyDoc;

            }

            return oMyDoc;

        }


        private static void ProgressBar_OnCancel()
        {
            cancelScan = true;
        }

    }
}
