// Stand-in for Inventor's add-ins and for the iLogic add-in's automation object, which callers reach late-bound
// (Autodesk Inventor interop; iLogic automation): the host starts with the iLogic add-in, not activated. Its
// automation answers only after CallingFromOutside is set. A document's rules are kept in the document as attribute
// sets named "iLogicRule_<name>" (found by AttributeManager.FindAttributes); rule names match ignoring case. The
// stand-in runs no rule code: running a rule records its name in Ran; an external rule is a file that must exist.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Inventor
{
    public partial class Application
    {
        public ApplicationAddIns ApplicationAddIns { get; } = new ApplicationAddIns();
    }

    public partial class ApplicationAddIns : Items<ApplicationAddIn>
    {
        internal ApplicationAddIns() => List.Add(new ApplicationAddIn { ClassIdString = "{3BDD8D79-2179-4B11-8A5A-257B1C0263AC}", Automation = new ILogicAutomation() });

        /// <summary>An unknown id throws.</summary>
        public ApplicationAddIn get_ItemById(string ClientId) => List.First(a => a.ClassIdString == ClientId);
    }

    public partial class ApplicationAddIn
    {
        internal string ClassIdString;
        public bool Activated { get; private set; }
        public object Automation { get; internal set; }
        public void Activate() => Activated = true;
    }

    public partial class ILogicAutomation
    {
        private const string Prefix = "iLogicRule_";
        private bool rulesEnabled = true;

        public bool CallingFromOutside { get; set; }
        /// <summary>The rules run (external ones by their file name), in order.</summary>
        public List<string> Ran { get; } = new List<string>();
        public bool RulesEnabled { get => Allowed(rulesEnabled); set => rulesEnabled = Allowed(value); }

        /// <summary>Null when the document has no rules; else a snapshot of them.</summary>
        public IEnumerable get_Rules(Document Doc)
        {
            var rules = Allowed(Doc).AttributeSets.List.Where(s => s.Name.StartsWith(Prefix)).Select(s => new ILogicRule(s)).ToList();
            return rules.Count > 0 ? rules : null;
        }

        public void AddRule(Document Doc, string RuleName, string RuleText)
            => Allowed(Doc).AttributeSets.Add(Prefix + RuleName).List.Add(new Attribute { Name = "Text", Value = RuleText });

        /// <summary>An unknown rule throws.</summary>
        public void DeleteRule(Document Doc, string RuleName) => Doc.AttributeSets.List.Remove(Rule(Doc, RuleName));
        public void RunRule(Document Doc, string RuleName) => Ran.Add(new ILogicRule(Rule(Doc, RuleName)).Name);

        public void RunExternalRule(Document Doc, string FileName)
            => Ran.Add(System.IO.File.Exists(Allowed(FileName)) ? FileName : throw new System.IO.FileNotFoundException("No external rule " + FileName));

        private AttributeSet Rule(Document doc, string name)
            => Allowed(doc).AttributeSets.List.FirstOrDefault(s => string.Equals(s.Name, Prefix + name, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("No rule " + name);

        private T Allowed<T>(T value) => CallingFromOutside ? value : throw new InvalidOperationException("CallingFromOutside is not set");
    }

    /// <summary>A rule as the automation hands it out: its name and text, kept in its attribute set.</summary>
    public partial class ILogicRule
    {
        private readonly AttributeSet set;
        internal ILogicRule(AttributeSet set) => this.set = set;
        public string Name => set.Name.Substring("iLogicRule_".Length);
        public string Text { get => (string)set.get_Item("Text").Value; set => set.get_Item("Text").Value = value; }
    }

    public abstract partial class Document
    {
        public AttributeSets AttributeSets { get; } = new AttributeSets();
        public AttributeManager AttributeManager => new AttributeManager(this);
    }

    /// <summary>Finds attributes in the sets of the document and of its component definition.</summary>
    public partial class AttributeManager
    {
        private readonly Document document;
        internal AttributeManager(Document document) => this.document = document;

        /// <summary>Names may hold '*' for any text.</summary>
        public Items<Attribute> FindAttributes(string AttributeSetName, string AttributeName)
        {
            Func<string, string, bool> like = (name, pattern) => Regex.IsMatch(name, "^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$");
            var found = new Items<Attribute>();
            found.List.AddRange(document.AttributeSets.List.Concat(document.Definition?.AttributeSets.List ?? new List<AttributeSet>())
                .Where(s => like(s.Name, AttributeSetName)).SelectMany(s => s.List).Where(a => like(a.Name, AttributeName)));
            return found;
        }
    }
}
