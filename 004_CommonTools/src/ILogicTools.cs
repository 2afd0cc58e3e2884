using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.VisualStyles;
using Inventor;
using Syncfusion.Windows.Forms;

namespace CommonTools
{
    public static class ILogicTools
    {   
        /// <summary>
        /// This setting is shared by every caller in the process, so changing it affects all later
        /// calls.
        /// </summary>
        public static bool SilentMode = false; // false = show message boxes, true = silent mode (for external rules)

        public static bool DocumentHasIlogicRules(Document document)
        {
            // Counts attributes whose set name starts with "iLogicRule_". This reads the document
            // directly and does not load the iLogic add-in, unlike HasRules.
            return document.AttributeManager.FindAttributes("iLogicRule_*", "*").Count > 0;
        }

        /// <summary>
        /// Asks the iLogic add-in for the document's rules. Returns false when the add-in cannot be
        /// found or it returns no rules.
        /// </summary>
        public static bool HasRules(Inventor.Application inventorApp, Document doc)
        {
            int foundRuleCount = 0;

            // iLogic add-in CLSID is {3BDD8D79-2179-4B11-8A5A-257B1C0263AC}
            // For security reason we need to explicitly set the CallingFromOutside property to true
            string iLogicID = "{3BDD8D79-2179-4B11-8A5A-257B1C0263AC}";
            ApplicationAddIn ilogicAddIn = null;
            try
            {
                ilogicAddIn = inventorApp.ApplicationAddIns.get_ItemById(iLogicID);
            }
            catch 
            {
                // ignored
            }
            if(ilogicAddIn != null)
            {
                if (!ilogicAddIn.Activated)
                {
                    ilogicAddIn.Activate();
                }
                dynamic iLogicAutomation = ilogicAddIn.Automation;
                iLogicAutomation.CallingFromOutside = true;  // This is mandatory, to enable the use of iLogicAutomation function from an external application
                // See Knowledge Base article "The iLogic automation API is now secured" for more information
                
                dynamic rules = iLogicAutomation.get_Rules(doc);
                if (rules != null)
                {
                    // The rule collection is enumerated only to count it, because it is reached
                    // through dynamic and no count is taken from it.
                    foreach (var rulex in rules)
                    {
                        foundRuleCount++;
                    }
                }
            }
            return foundRuleCount > 0;
        }

        /// <summary>
        /// Returns how many names were deleted without error. A name that fails to delete is
        /// skipped and does not stop the rest. If the add-in is missing, the result is 0.
        /// </summary>
        public static int DeleteRules(Inventor.Application inventorApp, Document doc, List<string> ruleNames)
        {
            // iLogic add-in CLSID is {3BDD8D79-2179-4B11-8A5A-257B1C0263AC}
            // For security reason we need to explicitly set the CallingFromOutside property to true
            string iLogicID = "{3BDD8D79-2179-4B11-8A5A-257B1C0263AC}";
            ApplicationAddIn ilogicAddIn = null;
            dynamic iLogicAutomation;

            try
            {
                ilogicAddIn = inventorApp.ApplicationAddIns.get_ItemById(iLogicID);
            }
            catch
            {
                // ignored
            }

            if (ilogicAddIn != null)
            {
                if (!ilogicAddIn.Activated)
                {
                    ilogicAddIn.Activate();
                }
                iLogicAutomation = ilogicAddIn.Automation;
                iLogicAutomation.CallingFromOutside = true;  // This is mandatory, to enable the use of iLogicAutomation function from an external application
                // See Knowledge Base article "The iLogic automation API is now secured" for more information
            }
            else
            {
                return 0;
            }

            int nDeleted = 0;
            foreach (string ruleName in ruleNames)
            {
                try
                {
                    // A name that throws here is not counted.
                    iLogicAutomation.DeleteRule(doc, ruleName);
                    nDeleted++;
                }
                catch
                {
                    // ignored
                }
            }

            return nDeleted;
        }

        /// <summary>
        /// Runs a rule stored in the document, or an external rule when externalRule is true.
        /// Returns true only if the run call did not throw. Errors show a dialog owned by the
        /// Inventor main window unless SilentMode is set.
        /// </summary>
        public static bool Run(Document document, string ruleToRun, bool externalRule)
        {
            Inventor.Application inventorApp = (Inventor.Application)document.Parent;
            // The owner may be null if the main window handle does not belong to a Windows Forms
            // control.
            var owner = System.Windows.Forms.Control.FromHandle((IntPtr)inventorApp.MainFrameHWND);
            bool retCode = false;
            try
            {
                // iLogic add-in CLSID is {3BDD8D79-2179-4B11-8A5A-257B1C0263AC}
                // For security reason we need to explicitly set the CallingFromOutside property to true
                string iLogicID = "{3BDD8D79-2179-4B11-8A5A-257B1C0263AC}";
                ApplicationAddIn ilogicAddIn = null;
                try
                {
                    ilogicAddIn = inventorApp.ApplicationAddIns.get_ItemById(iLogicID);
                }
                catch (Exception e1)
                {
                    if(!SilentMode)
                        MessageBoxAdv.Show(owner, "Exception 1:\r\n" + e1.Message, "CalsaTor: Run iLogic Rule");
                }
                if (ilogicAddIn != null)
                {
                    if (!ilogicAddIn.Activated)
                    {
                        ilogicAddIn.Activate();
                    }
                    dynamic iLogicAutomation = ilogicAddIn.Automation;
                    iLogicAutomation.CallingFromOutside = true;  // This is mandatory, to enable the use of iLogicAutomation function from an external application
                                                                // See Knowledge Base article "The iLogic automation API is now secured" for more information

                    try
                    {
                        if (externalRule)
                            iLogicAutomation.RunExternalRule(document, ruleToRun);
                        else
                            iLogicAutomation.RunRule(document, ruleToRun);
                        retCode = true;
                    }
                    catch (Exception e2)
                    {
                        if(!SilentMode)
                            MessageBoxAdv.Show(owner, "Exception 2:\r\n" + e2.Message, "CalsaTor: Run iLogic Rule");
                    }
                }

            }
            catch (Exception e3)
            {
                if(!SilentMode)
                    MessageBoxAdv.Show(owner, "Exception 3:\r\n" + e3.Message, "CalsaTor: Run iLogic Rule");
            }

            return retCode;
        }


        /// <summary>
        /// Brings the document's rules in line with the template. Each flag turns on one pass, and
        /// the passes run in this order: copy text into rules with matching names, add rules the
        /// document lacks, then delete document rules the template lacks.
        /// </summary>
        public static bool UpdateRules(Document template, Document document, bool updateContent, bool addMissingRules, bool deleteOrphans)
        {
            // Syncing a document against itself would do nothing useful, so the same file path
            // returns false before any rule is touched.
            if (template.FullFileName == document.FullFileName) return false;

            Inventor.Application inventorApp = (Inventor.Application)template.Parent;

            var owner = System.Windows.Forms.Control.FromHandle((IntPtr)inventorApp.MainFrameHWND);
            bool retCode = false;

            try
            {
                // iLogic add-in CLSID is {3BDD8D79-2179-4B11-8A5A-257B1C0263AC}
                // For security reason we need to explicitly set the CallingFromOutside property to true
                string iLogicID = "{3BDD8D79-2179-4B11-8A5A-257B1C0263AC}";
                ApplicationAddIn ilogicAddIn = null;
                try
                {
                    ilogicAddIn = inventorApp.ApplicationAddIns.get_ItemById(iLogicID);
                }
                catch (Exception e1)
                {
                    if (!SilentMode)
                    {
                        MessageBoxAdv.Show(owner, "Exception 1:\r\n" + e1.Message, "CalsaTor: Run iLogic Rule");
                    }
                }
                if (ilogicAddIn != null)
                {
                    if (!ilogicAddIn.Activated)
                        ilogicAddIn.Activate();

                    dynamic iLogicAutomation = ilogicAddIn.Automation;
                    iLogicAutomation.CallingFromOutside = true;  // This is mandatory, to enable the use of iLogicAutomation function from an external application
                                                                 // See Knowledge Base article "The iLogic automation API is now secured" for more information

                    var rulesEnabled = get_RulesEnabled((Inventor.Application)document.Parent);
                    // Rule execution is switched off so that rewriting, adding or deleting rules
                    // does not trigger them on the document being synced.
                    set_RulesEnabled((Inventor.Application)document.Parent, false);
                    try
                    {
                        dynamic rulesOld = iLogicAutomation.get_Rules(template);
                        dynamic rulesNew = iLogicAutomation.get_Rules(document);

                        if (updateContent && rulesNew != null && rulesOld != null)
                        {
                            foreach (var rulenew in rulesNew)
                            {
                                // Names are matched after ToUpper, so "Main" and "MAIN" count as
                                // the same rule. Only the text is copied, and the first template
                                // match wins.
                                string ruleName = rulenew.Name.ToUpper();
                                foreach (var rule in rulesOld)
                                {
                                    if (ruleName == rule.Name.ToUpper())
                                    {
                                        rulenew.Text = rule.Text;
                                        break;
                                    }
                                }
                            }
                        }


                        // Template rules whose name is not found in the document are added under
                        // the template's own spelling of the name. If the document has no rule
                        // collection, every template rule is added.
                        if (addMissingRules && rulesOld != null)
                        {
                            foreach (var rule in rulesOld)
                            {
                                string ruleName = rule.Name.ToUpper();
                                bool IsRuleOkToAdd = true;
                                if (rulesNew != null)
                                {
                                    // check if any rules in the new document
                                    foreach (var rulenew in rulesNew)
                                    {
                                        if (ruleName == rulenew.Name.ToUpper())
                                        {
                                            IsRuleOkToAdd = false;
                                            break;
                                        }
                                    }
                                }
                                if (IsRuleOkToAdd)
                                {
                                    // Adding a rule here does not update the document collection
                                    // that was read earlier, so a later orphan check runs against
                                    // that earlier snapshot.
                                    iLogicAutomation.AddRule(document, rule.Name, rule.Text);
                                }
                            }
                        }


                        // Orphans are removed only when both collections exist. A template with no
                        // rules therefore never empties the document.
                        if (deleteOrphans && rulesOld != null && rulesNew != null)
                        {
                            foreach (var rule in rulesNew)
                            {
                                string ruleName = rule.Name.ToUpper();
                                bool bRuleOkToDelete = true;
                                if (rulesOld != null)
                                {
                                    foreach (var rulexOld in rulesOld)
                                    {
                                        if (ruleName == rulexOld.Name.ToUpper())
                                        {
                                            bRuleOkToDelete = false;
                                            break;
                                        }
                                    }
                                }

                                if (bRuleOkToDelete)
                                    iLogicAutomation.DeleteRule(document, ruleName);
                            }
                        }
                    }
                    catch (Exception e2)
                    {
                        if (!SilentMode)
                        {
                            MessageBoxAdv.Show(owner, "Exception 2:\r\n" + e2.Message, "CalsaTor: Run iLogic Rule");
                        }
                    }
                    // Restores the flag read before the sync, even when the sync threw, because
                    // the inner catch swallows the error first. If the flag could not be read,
                    // rulesEnabled has no value and rulesEnabled.Value throws, which the outer
                    // catch reports.
                    set_RulesEnabled((Inventor.Application)document.Parent, rulesEnabled.Value);
                }
                // True only means no exception escaped to the outer catch. It is also returned
                // when the add-in is not found, and when the sync itself failed and was reported
                // by the inner catch.
                retCode = true;

            }
            catch(Exception e3)
            {
                if (!SilentMode)
                {
                    MessageBoxAdv.Show(owner, "Exception 3:\r\n" + e3.Message, "CalsaTor: Run iLogic Rule");
                }
            }


            return retCode;




        }


        /// <summary>
        /// Returns null when the iLogic add-in cannot be found, so callers can tell "unknown" apart
        /// from disabled.
        /// </summary>
        public static bool? get_RulesEnabled(Inventor.Application inventorApp)
        {
            bool? ret = null;

            // iLogic add-in CLSID is {3BDD8D79-2179-4B11-8A5A-257B1C0263AC}
            // For security reason we need to explicitly set the CallingFromOutside property to true
            string iLogicID = "{3BDD8D79-2179-4B11-8A5A-257B1C0263AC}";
            ApplicationAddIn ilogicAddIn = null;
            try
            {
                ilogicAddIn = inventorApp.ApplicationAddIns.get_ItemById(iLogicID);
            }
            catch
            {
                // ignored
            }
            if (ilogicAddIn != null)
            {
                if (!ilogicAddIn.Activated)
                    ilogicAddIn.Activate();

                dynamic iLogicAutomation = ilogicAddIn.Automation;
                iLogicAutomation.CallingFromOutside = true;  // This is mandatory, to enable the use of iLogicAutomation function from an external application
                // See Knowledge Base article "The iLogic automation API is now secured" for more information

                ret = iLogicAutomation.RulesEnabled;
            }
            return ret;
        }


        /// <summary>
        /// Does nothing if the add-in cannot be found.
        /// </summary>
        public static void set_RulesEnabled(Inventor.Application inventorApp, bool enabled)
        {
            // iLogic add-in CLSID is {3BDD8D79-2179-4B11-8A5A-257B1C0263AC}
            // For security reason we need to explicitly set the CallingFromOutside property to true
            string iLogicID = "{3BDD8D79-2179-4B11-8A5A-257B1C0263AC}";
            ApplicationAddIn ilogicAddIn = null;
            try
            {
                ilogicAddIn = inventorApp.ApplicationAddIns.get_ItemById(iLogicID);
            }
            catch
            {
                // ignored
            }
            if (ilogicAddIn != null)
            {
                if (!ilogicAddIn.Activated)
                    ilogicAddIn.Activate();

                dynamic iLogicAutomation = ilogicAddIn.Automation;
                iLogicAutomation.CallingFromOutside = true;  // This is mandatory, to enable the use of iLogicAutomation function from an external application
                // See Knowledge Base article "The iLogic automation API is now secured" for more information

                iLogicAutomation.RulesEnabled = enabled;
            }
        }

    }
}
