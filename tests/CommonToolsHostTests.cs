/*
 * Exercises ILogicTools (rule lookup, running, deletion and template updates),
 * ClientGraphicsLibrary highlight and symbol graphics, and BrowserFolderTools folder management,
 * all on documents opened through Host. Rules fetches the iLogic automation object and unlocks it
 * only while adding the rule pairs, so the tools under test see it locked. Assembly writes the
 * part and sub-assembly files before opening the top assembly, so its occurrences resolve, and
 * then gives the parts bodies for the graphics tests. Folder tests compare browser children, shown
 * as folder names or occurrence objects, with the expected order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommonTools;
using Inventor;
using Xunit;

namespace Tests
{
    /// <summary>iLogic rules, highlight graphics and browser folders on documents of the Inventor stand-in.</summary>
    public class CommonToolsHostTests
    {
        /// <summary>
        /// The add-in is looked up by id and its Automation object is cast; a missing add-in or
        /// another automation type fails here.
        /// </summary>
        private static ILogicAutomation ILogic(Inventor.Application app) => (ILogicAutomation)app.ApplicationAddIns.get_ItemById("{3BDD8D79-2179-4B11-8A5A-257B1C0263AC}").Automation;

        /// <summary>Puts rules (name, text, name, text, ...) into the document, then leaves the automation locked as the host starts it.</summary>
        private static ILogicAutomation Rules(Inventor.Application app, Document doc, params string[] rules)
        {
            var iLogic = ILogic(app);
            iLogic.CallingFromOutside = true;
            // Arguments are read in pairs: rules[i] is a name and rules[i + 1] its text.
            for (int i = 0; i < rules.Length; i += 2)
                iLogic.AddRule(doc, rules[i], rules[i + 1]);
            iLogic.CallingFromOutside = false;
            return iLogic;
        }

        private static string[] RuleTexts(ILogicAutomation iLogic, Document doc)
            => ((IEnumerable)iLogic.get_Rules(doc) ?? new ILogicRule[0]).Cast<ILogicRule>().Select(r => r.Name + "=" + r.Text).ToArray();

        // J33
        [Fact]
        public void ILogic_rules_are_found_run_and_deleted()
        {
            using var host = new Host();
            var part = host.Open<PartDocument>("r.ipt", "Type=Part");
            var empty = host.Open<PartDocument>("e.ipt", "Type=Part");
            var iLogic = Rules(host.App, part, "Main", "a = 1", "Check", "b = 2");

            Assert.True(ILogicTools.DocumentHasIlogicRules(part));
            Assert.False(ILogicTools.DocumentHasIlogicRules(empty));
            Assert.True(ILogicTools.HasRules(host.App, part));
            Assert.False(ILogicTools.HasRules(host.App, empty));
            Assert.True(ILogicTools.Run(part, "Main", false));
            Assert.Equal(new[] { "Main" }, iLogic.Ran);
            // Only rules that exist are counted: "Fehlt" is absent, so just 1 is deleted.
            Assert.Equal(1, ILogicTools.DeleteRules(host.App, part, new List<string> { "Main", "Fehlt" }));
            Assert.Equal(new[] { "Check=b = 2" }, RuleTexts(iLogic, part));
        }

        [Fact]
        public void ILogic_run_failures_are_reported_unless_silent()
        {
            using var host = new Host();
            var part = host.Open<PartDocument>("r.ipt", "Type=Part");
            var iLogic = Rules(host.App, part);
            try
            {
                ILogicTools.SilentMode = true;
                // In silent mode a missing rule only returns false and shows no dialog.
                Assert.False(ILogicTools.Run(part, "Fehlt", false));
                ILogicTools.SilentMode = false;
                string caption = null;
                // Records the dialog caption and closes the form, so the test does not block on
                // the modal.
                Modal.WhenShown(f => { caption = f.Text; f.Close(); });
                Assert.False(ILogicTools.Run(part, host.Folder.File("fehlt.iLogicVb"), true));
                Assert.Equal("CalsaTor: Run iLogic Rule", caption);
                // An external rule file that exists runs, and Ran records its full path.
                Assert.True(ILogicTools.Run(part, host.Write("Extern.iLogicVb", "x = 1"), true));
                Assert.Equal(new[] { host.Folder.File("Extern.iLogicVb") }, iLogic.Ran);
            }
            finally
            {
                // SilentMode is static, so it is reset even on failure to keep other tests
                // unaffected.
                ILogicTools.SilentMode = false;
            }
        }

        [Fact]
        public void ILogic_rules_are_updated_from_a_template()
        {
            using var host = new Host();
            var template = host.Open<PartDocument>("Vorlage.ipt", "Type=Part");
            var part = host.Open<PartDocument>("Teil.ipt", "Type=Part");
            var fresh = host.Open<PartDocument>("Neu.ipt", "Type=Part");
            var iLogic = Rules(host.App, template, "Main", "neu", "Extra", "e");
            Rules(host.App, part, "MAIN", "alt", "Rest", "r");

            // The part's "MAIN" matches the template's "Main" regardless of case: the name is kept
            // but the text is replaced, "Extra" is added and "Rest" disappears.
            Assert.True(ILogicTools.UpdateRules(template, part, true, true, true));
            Assert.Equal(new[] { "MAIN=neu", "Extra=e" }, RuleTexts(iLogic, part));
            Assert.True(ILogicTools.get_RulesEnabled(host.App));
            // A document without rules simply receives the template's rules under their template
            // names.
            Assert.True(ILogicTools.UpdateRules(template, fresh, true, true, true));
            Assert.Equal(new[] { "Main=neu", "Extra=e" }, RuleTexts(iLogic, fresh));
            // Using the same document as source and target returns false.
            Assert.False(ILogicTools.UpdateRules(part, part, true, true, true));
        }

        /// <summary>An assembly with a part of two bodies and a sub-assembly holding a part of one body; it is the active document.</summary>
        private static AssemblyDocument Assembly(Host host)
        {
            // The files are written before the top assembly opens, so each occurrence finds its
            // file.
            host.Write("a.ipt", "Type=Part");
            host.Write("b.ipt", "Type=Part");
            host.Write("u.iam", "Type=Assembly", "Occurrence=b:1|b.ipt");
            // Occurrence a:1 points at a.ipt, and u:1 at the sub-assembly holding b:1.
            var asm = host.Open<AssemblyDocument>("g.iam", "Type=Assembly", "Occurrence=a:1|a.ipt", "Occurrence=u:1|u.iam");
            var app = host.App;
            // a.ipt gets two bodies and b.ipt one; each is opened invisibly to add them.
            foreach (var (file, count) in new[] { ("a.ipt", 2), ("b.ipt", 1) })
                for (int i = 0; i < count; i++)
                    ((PartDocument)app.Documents.Open(host.Folder.File(file), false)).ComponentDefinition.SurfaceBodies.Add(new SurfaceBody(new Box()));
            return asm;
        }

        // J34
        [Fact]
        public void Highlight_nodes_are_added_for_an_occurrence_and_deleted()
        {
            using var host = new Host();
            var occs = Assembly(host).ComponentDefinition.Occurrences;
            var red = host.App.TransientObjects.CreateColor(255, 0, 0);
            var graphics = new ClientGraphicsLibrary(host.App, "Hervorheben") { HighlightColor = red };

            // Occurrences are 1-based: occs[1] is a:1 with two bodies, and occs[2] is u:1,
            // reaching b's single body.
            graphics.HighlightComponent(occs[1]);
            graphics.HighlightComponent(occs[2]);
            var nodes = graphics.clientGraphics.Cast<GraphicsNode>().ToList();
            Assert.Equal(new[] { 2, 1 }, nodes.Select(n => n.Count));
            // Each surface graphic takes HighlightColor and is drawn with burn-through.
            Assert.All(nodes.SelectMany(n => n.Cast<SurfaceGraphics>()), g => Assert.True(g.Color == red && g.BurnThrough));
            graphics.DeleteGraphicNodes();
            Assert.Equal(0, graphics.clientGraphics.Count);
        }

        [Fact]
        public void Graphics_replace_those_of_the_same_client_and_insert_symbols_take_circles()
        {
            using var host = new Host();
            var definition = Assembly(host).ComponentDefinition;
            var first = new ClientGraphicsLibrary(host.App, "Symbol");
            var graphics = new ClientGraphicsLibrary(host.App, "Symbol", true) { HighlightColor = host.App.TransientObjects.CreateColor(0, 0, 255) };
            // Creating a second library under the same client name "Symbol" replaces the first, so
            // the collection holds only the newest graphics.
            Assert.Equal(new[] { graphics.clientGraphics }, definition.ClientGraphicsCollection.Cast<ClientGraphics>());

            var tg = host.App.TransientGeometry;
            var v = new Vertex(tg.CreatePoint(2, 0, 0));
            var hole = new EdgeProxy(v, v, new Circle { Center = tg.CreatePoint(0, 0, 0), Normal = tg.CreateUnitVector(0, 0, 1), Radius = 2 });
            // The circular edge lies on a face whose normal is −Z; the proxy links them.
            new FaceProxy(host.App, new Plane(), hole) { Evaluator = new SurfaceEvaluator { Normal = tg.CreateUnitVector(0, 0, -1) } };
            // A circular edge yields curve, line and surface graphics in node 1.
            Assert.True(graphics.ShowInsertSymbol(hole));
            Assert.Equal(new[] { "CurveGraphics", "LineGraphics", "SurfaceGraphics" }, graphics.clientGraphics[1].Cast<object>().Select(g => g.GetType().Name));
            // A straight edge gets no insert symbol and returns false.
            Assert.False(graphics.ShowInsertSymbol(new EdgeProxy(v, new Vertex(tg.CreatePoint(3, 0, 0)), new LineSegment())));
            graphics.DrawArrow(tg.CreatePoint(0, 0, 0), tg.CreateUnitVector(1, 0, 0), LineTypeEnum.kContinuousLineType, 100, 20, 2);
            // The arrow lands in the last node, at the 1-based index Count, and consists of a line
            // and a surface.
            Assert.Equal(new[] { "LineGraphics", "SurfaceGraphics" }, graphics.clientGraphics[graphics.clientGraphics.Count].Cast<object>().Select(g => g.GetType().Name));

            new ClientGraphicsLibrary(host.App, "Pfeil");
            // The static Delete clears the graphics of every client, including "Pfeil", along with
            // the document's graphics data sets.
            ClientGraphicsLibrary.Delete();
            Assert.Equal(0, definition.ClientGraphicsCollection.Count);
            Assert.Equal(0, ((AssemblyDocument)host.App.ActiveDocument).GraphicsDataSetsCollection.Count);
        }

        /// <summary>
        /// Folders are shown by name and other nodes by their native object, so expected lists can
        /// mix strings and occurrences.
        /// </summary>
        private static IEnumerable<object> Children(BrowserNode node) => node.BrowserNodes.Cast<BrowserNode>().Select(n => n.NativeObject is BrowserFolder f ? f.Name : n.NativeObject);

        // J35
        [Fact]
        public void Occurrence_node_is_moved_into_a_created_folder()
        {
            using var host = new Host();
            host.Write("n.ipt", "Type=Part");
            var occs = host.Open<AssemblyDocument>("g.iam", "Type=Assembly", "Occurrence=n:1|n.ipt", "Occurrence=n:2|n.ipt").ComponentDefinition.Occurrences;
            var tools = new BrowserFolderTools(host.App);
            var selection = host.App.TransientObjects.CreateObjectCollection();
            selection.Add(occs[2]);

            // The folder is created under the top node, and only occs[2] moves into it, leaving
            // occs[1] before the folder.
            tools.AddToBrowserFolder("Normteile", selection);
            var top = tools.GetAssmBrowserPane().TopNode;
            Assert.Equal(new object[] { occs[1], "Normteile" }, Children(top));
            Assert.Equal(new object[] { occs[2] }, Children(top.BrowserFolders["Normteile"].BrowserNode));
        }

        [Fact]
        public void Folders_are_reused_nested_found_by_path_and_nodes_moved_between_them()
        {
            using var host = new Host();
            host.Write("n.ipt", "Type=Part");
            var occs = host.Open<AssemblyDocument>("g.iam", "Type=Assembly", "Occurrence=n:1|n.ipt", "Occurrence=n:2|n.ipt", "Occurrence=n:3|n.ipt").ComponentDefinition.Occurrences;
            var tools = new BrowserFolderTools(host.App);
            ObjectCollection Selection(params object[] items)
            {
                var selection = host.App.TransientObjects.CreateObjectCollection();
                foreach (var item in items)
                    selection.Add(item);
                return selection;
            }

            // "kein Bauteil" is not an occurrence and is skipped; occs[1] and occs[3] move into
            // the folder.
            tools.AddToBrowserFolder("Normteile", Selection(occs[1], "kein Bauteil", occs[3]));
            // Asking for an existing folder name returns that folder instead of a second one.
            var normteile = tools.ManageBrowserFolder("Normteile", null);
            var din = tools.ManageBrowserFolder("DIN", null, normteile);
            // Adding to an existing folder appends after its sub-folders DIN and ISO.
            tools.AddToBrowserFolder("Normteile", Selection(occs[2]));
            tools.ManageBrowserFolder("ISO", null, normteile);
            // occs[3] leaves Normteile for the new top-level Kaufteile.
            tools.AddToBrowserFolder("Kaufteile", Selection(occs[3]));
            var top = tools.GetAssmBrowserPane().TopNode;
            Assert.Equal(new object[] { "Normteile", "Kaufteile" }, Children(top));
            Assert.Equal(new object[] { occs[1], "DIN", "ISO", occs[2] }, Children(normteile.BrowserNode));
            Assert.Equal(new object[] { occs[3] }, Children(top.BrowserFolders["Kaufteile"].BrowserNode));
            Assert.True(tools.ParentNodeIsFolder(tools.GetBrowserNodeFromOccrurrence(occs[2]), out var folder) && folder == normteile);

            // With no parent given, "DIN" resolves to a new top-level folder rather than the
            // nested one, and occs[1] moves there.
            tools.AddToBrowserFolder("DIN", Selection(occs[1]));
            Assert.Equal(new object[] { "Normteile", "Kaufteile", "DIN" }, Children(top));
            // Each path segment after the document name resolves a nested folder, and the last
            // segment names the node, so the nested din is returned.
            Assert.Same(din, tools.FindParentFolderFromPath(@"g.iam\Normteile\DIN\n:1"));
            // An unknown segment such as "Fehlt" is skipped.
            Assert.Same(din, tools.FindParentFolderFromPath(@"g.iam\Fehlt\Normteile\DIN\n:1"));
            // A node directly under the top node has no parent folder, so the result is null.
            Assert.Null(tools.FindParentFolderFromPath(@"g.iam\n:1"));
        }
    }
}
