using System;
using Inventor;

namespace CommonTools
{
    /// <summary>
    /// Works on the model pane captured when the instance is created. A later change of the edited
    /// document does not update it.
    /// </summary>
    public class BrowserFolderTools
    {
        private Application invApp;
        private BrowserPane modelPane;

        public BrowserFolderTools(Application invApp)
        {
            this.invApp = invApp;
            // Stays null when the edited document has neither model pane. Later calls then fail,
            // or return null where exceptions are swallowed.
            modelPane = GetAssmBrowserPane();
        }

        /// <summary>
        /// Get BrowserPane for Assembly/Part Documnet
        /// </summary>
        /// <returns></returns>
        public BrowserPane GetAssmBrowserPane()
        {
            BrowserPane BPane = null;
            foreach (BrowserPane oBP in invApp.ActiveEditDocument.BrowserPanes)
            {
                // The first pane with either the assembly or the part model pane name wins.
                if (oBP.InternalName == "AmBrowserArrangement" || oBP.InternalName == "PmDefault")
                {
                    BPane = oBP;
                    break;
                }
            }
            return BPane;
        }

        /// <summary>
        /// Get the BrowserNode of an Occurrence/Part 
        /// </summary>
        /// <param name="occ"></param>
        /// <returns>BrowserNode</returns>
        public BrowserNode GetBrowserNodeFromOccrurrence(ComponentOccurrence occ)
        {
            BrowserNode bn = null;
            try
            {
                // Null when the occurrence has no node in this pane.
                bn = modelPane.GetBrowserNodeFromObject(occ);
            }
            catch { }
            return bn;
        }

        /// <summary>
        /// Check if the Browser Parent is a Browser Folder
        /// </summary>
        /// <param name="node"></param>
        /// <param name="bf"></param>
        /// <returns></returns>
        public bool ParentNodeIsFolder(BrowserNode node, out BrowserFolder bf)
        {
            bf = null;
            // True only when the parent node wraps a BrowserFolder. A plain component parent gives
            // false.
            var parentNode = node.Parent as BrowserNode;
            if (parentNode != null)
            {
                var parentBrowserFolder = parentNode.NativeObject as BrowserFolder;
                if (parentBrowserFolder != null)
                {
                    bf = parentBrowserFolder;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Find the Parent Folder of a BrowserNode from Full Path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public BrowserFolder FindParentFolderFromPath(string path)
        {
            BrowserFolder parentFolder = null;
            var parsedPath = path.Split(new[] { '\\' }, System.StringSplitOptions.RemoveEmptyEntries);
            BrowserNode currentNode = modelPane.TopNode;
            // Skips the first segment, the top node, and the last segment, the item itself. For
            // example, "Asm\A\B\Part" walks A and then B and returns B.
            for (var i = 1; i < parsedPath.Length - 1; i++)
            {
                var folder = parsedPath[i];
                try
                {
                    // A missing folder is skipped and the walk stays at the current node. The
                    // result is the last folder found, or null when there is none.
                    parentFolder = currentNode.BrowserFolders[folder];
                    currentNode = parentFolder.BrowserNode;
                }
                catch { };
            }

            return parentFolder;

        }

        /// <summary>
        /// Set the selected occurrences in Browserfolder ordnername, create the folder if not already there
        /// </summary>
        /// <param name="ordnername"></param>
        /// <param name="selectedOccs"></param>
        public void AddToBrowserFolder(string ordnername, ObjectCollection selectedOccs)
        {
            try
            {
                BrowserFolder BFolder = ManageBrowserFolder(ordnername, null);
                if (BFolder == null)
                    return;
                // First pass: every selected occurrence is taken out of its current folder before
                // any is added to the target.
                foreach (var item in selectedOccs)
                {
                    ComponentOccurrence item_occ = item as ComponentOccurrence;
                    if (item_occ != null)
                    {
                        BrowserNode node = GetBrowserNodeFromOccrurrence(item_occ);
                        BrowserFolder parentFolder;
                        // An occurrence without a node in the pane is skipped in both passes.
                        if (node != null && this.ParentNodeIsFolder(node, out parentFolder))
                        {
                            parentFolder.Remove(node, Type.Missing, false);
                        }
                    }
                }
                invApp.ActiveDocument.Update();

                // Second pass: the nodes are looked up again. Items that are not occurrences are
                // ignored.
                foreach (var item in selectedOccs)
                {
                    ComponentOccurrence item_occ = item as ComponentOccurrence;
                    if (item_occ != null)
                    {
                        BrowserNode node = GetBrowserNodeFromOccrurrence(item_occ);
                        if (node == null)
                            continue;
                        BrowserNodesEnumerator browserNodes = BFolder.BrowserNode.BrowserNodes;
                        if (browserNodes.Count == 0)
                            BFolder.Add(node, Type.Missing, false);
                        else
                        {
                            // The browser node collection is 1-based, so Count is the last child.
                            // Each new node is added after it.
                            BrowserNode targetNode = browserNodes[browserNodes.Count];
                            BFolder.Add(node, targetNode, false);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Manage the Folder to put Parts into, Create it if needed
        /// </summary>
        /// <param name="ordnername"></param>
        /// <param name="parentNode"></param>
        /// <param name="preSelectedFolder"></param>
        /// <returns></returns>
        public BrowserFolder ManageBrowserFolder(string ordnername, BrowserNode parentNode, BrowserFolder preSelectedFolder = null)
        {
            BrowserFolder ordnerResult = null;

            //wenn keine parentNode angegeben wird die topnode genommen
            if (parentNode == null)
                parentNode = modelPane.TopNode;

            // Ordner searching and if not existing creating
            try
            {
                // Looks only among the direct folders of parentNode. A missing name throws and
                // leads to creation.
                ordnerResult = parentNode.BrowserFolders[ordnername];
            }
            catch
            {
                try
                {
                    // The new folder is added at the pane level, not under parentNode. It is moved
                    // only when preSelectedFolder is given.
                    ordnerResult = modelPane.AddBrowserFolder(ordnername);
                    if (preSelectedFolder != null)
                    {
                        BrowserFolder lastSubfolder = null;
                        // The loop ends on the last subfolder, so the new folder is placed after
                        // it. With no subfolders, it is added without a target node.
                        foreach (var item in preSelectedFolder.BrowserNode.BrowserFolders)
                            lastSubfolder = (BrowserFolder)item;

                        if (lastSubfolder == null)
                            preSelectedFolder.Add(ordnerResult.BrowserNode, Type.Missing, false);
                        else
                            preSelectedFolder.Add(ordnerResult.BrowserNode, lastSubfolder.BrowserNode, false);
                    }
                }
                catch { }
            }

            return ordnerResult;
        }
    }
}
