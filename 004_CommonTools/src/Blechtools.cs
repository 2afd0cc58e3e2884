using Inventor;


namespace CommonTools
{
    public static class Blechtools
    {
        /// <summary>
        /// wenn doc ein Blechteil ist wird true zurückgegeben
        /// </summary>
        public static bool IstBlech(Document doc)
        {
            // An exact, case-sensitive comparison of SubType with a fixed class id.
            return doc.SubType == "{9C464203-9BAE-11D3-8BAD-0060B0CE6BB4}";
        }

        /// <summary>
        /// Wenn doc ein abgewickeltes Blechteil ist wird true zurückgegeben.
        /// if abwickeln=true wird das blech abgewickelt, wenn möglich, true zurückgegeben.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="abwickeln"></param>
        /// <returns></returns>
        public static bool IstAbgewickeltesBlech(Document doc, bool abwickeln = false)
        {
            // Null documents and documents that are not parts always give false.
            if (doc != null && doc.DocumentType == DocumentTypeEnum.kPartDocumentObject)
            {
                // Any failure while checking or unfolding gives false.
                try
                {
                    if (IstBlech(doc))
                    {
                        SheetMetalComponentDefinition cd = (SheetMetalComponentDefinition)((PartDocument)doc).ComponentDefinition;
                        if (cd.HasFlatPattern)
                        {
                            return true;
                        }
                        else
                        {
                            // Without abwickeln, a sheet-metal part with no flat pattern gives
                            // false.
                            if (abwickeln)
                            {
                                cd.Unfold();
                                // ExitEdit leaves the flat pattern edit that Unfold enters, so the
                                // document returns to the folded model.
                                cd.FlatPattern.ExitEdit();
                                return true;
                            }
                        }
                    }
                }
                catch { }
            }
            return false;
        }
    }
}
