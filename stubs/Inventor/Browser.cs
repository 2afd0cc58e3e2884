// Stand-in for Inventor's model browser (Autodesk Inventor interop): a pane's tree of nodes, each showing an object
// (occurrence or folder), and the browser folders that group nodes. An assembly's pane shows its occurrences first
// under the top node from the first time it is asked for one; folders are added last at the pane's top level.
using System;
using System.Linq;

namespace Inventor
{
    public abstract partial class Document
    {
        /// <summary>The stand-in has nothing to recompute.</summary>
        public void Update() { }
    }

    public partial class BrowserPane
    {
        /// <summary>An object without a node in the pane throws.</summary>
        public BrowserNode GetBrowserNodeFromObject(object NativeObject)
        {
            int at = 0;
            if (NativeObject is ComponentOccurrence occ && ((Document)occ.Parent.Document).BrowserPanes.List.Contains(this))
                foreach (ComponentOccurrence o in occ.Parent.Occurrences)
                    if (TopNode.Find(o) == null)
                        TopNode.Place(new BrowserNode { NativeObject = o }, TopNode.BrowserNodes.List.ElementAtOrDefault(at++), true);
            return TopNode.Find(NativeObject) ?? throw new ArgumentException("No node in " + InternalName);
        }

        public BrowserFolder AddBrowserFolder(string Name)
        {
            var folder = new BrowserFolder { Name = Name };
            TopNode.Place(folder.BrowserNode, null, false);
            return folder;
        }
    }

    public partial class BrowserNode
    {
        public BrowserNode Parent { get; private set; }
        /// <summary>The occurrence or folder the node shows.</summary>
        public object NativeObject { get; internal set; }
        public BrowserNodesEnumerator BrowserNodes { get; } = new BrowserNodesEnumerator();

        /// <summary>The folders directly under the node.</summary>
        public BrowserFoldersEnumerator BrowserFolders
        {
            get
            {
                var folders = new BrowserFoldersEnumerator();
                folders.List.AddRange(BrowserNodes.List.Select(n => n.NativeObject).OfType<BrowserFolder>());
                return folders;
            }
        }

        internal BrowserNode Find(object nativeObject)
            => NativeObject == nativeObject ? this : BrowserNodes.List.Select(n => n.Find(nativeObject)).FirstOrDefault(n => n != null);

        /// <summary>Moves a node here: before or after a target node of this one, else last.</summary>
        internal void Place(BrowserNode node, object target, bool before)
        {
            node.Parent?.BrowserNodes.List.Remove(node);
            int i = BrowserNodes.List.IndexOf(target as BrowserNode);
            BrowserNodes.List.Insert(i < 0 ? BrowserNodes.Count : before ? i : i + 1, node);
            node.Parent = this;
        }
    }

    public partial class BrowserNodesEnumerator : Items<BrowserNode> { }

    /// <summary>By name (an unknown one throws).</summary>
    public partial class BrowserFoldersEnumerator : Items<BrowserFolder>
    {
        public BrowserFolder this[string Name] => List.First(f => f.Name == Name);
    }

    public partial class BrowserFolder
    {
        internal BrowserFolder() => BrowserNode = new BrowserNode { NativeObject = this };
        public string Name { get; internal set; }
        public BrowserNode BrowserNode { get; }

        /// <summary>Puts a node into the folder, before or after TargetNode when one is given; a node in another
        /// folder is refused (it has to be removed from there first).</summary>
        public void Add(BrowserNode Node, object TargetNode, bool InsertBefore)
        {
            if (Node.Parent?.NativeObject is BrowserFolder other && other != this)
                throw new ArgumentException("The node is in folder " + other.Name);
            BrowserNode.Place(Node, TargetNode, InsertBefore);
        }

        /// <summary>Takes a node out of the folder into the folder's parent, before or after TargetNode when one is
        /// given, else last.</summary>
        public void Remove(BrowserNode Node, object TargetNode, bool InsertBefore)
        {
            if (Node.Parent != BrowserNode)
                throw new ArgumentException("The node is not in folder " + Name);
            BrowserNode.Parent.Place(Node, TargetNode, InsertBefore);
        }
    }
}
