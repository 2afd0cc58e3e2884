// Stand-in for Inventor's iProperties (Autodesk Inventor interop): the property sets of a document or occurrence,
// the standard sets with the properties this project reads, and the user-defined set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Inventor
{
    /// <summary>Sets by 1-based index, by name or by internal name.</summary>
    public partial class PropertySets : Items<PropertySet>
    {
        internal PropertySets()
        {
            Standard("Inventor Summary Information", "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}", "Title|Subject|Author|Keywords|Comments");
            Standard("Inventor Document Summary Information", "{D5CDD502-2E9C-101B-9397-08002B2CF9AE}", "Manager|Company|Category");
            Standard("Design Tracking Properties", "{32853F0F-3444-11D1-9E93-0060B03C1CA6}",
                "Part Number|Stock Number|Description|Revision Number|Project|Designer|Engineer|Authority|Cost Center|Cost:Decimal|Creation Time:DateTime|Vendor|Catalog Web Link"
                + "|User Status|Design Status:Int32|Checked By|Date Checked:DateTime|Engr Approved By|Engr Date Approved:DateTime|Mfg Approved By|Mfg Date Approved:DateTime"
                + "|Mass:Double|SurfaceArea:Double|Volume:Double|Material|Appearance");
            Standard("Inventor User Defined Properties", "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", "");
        }

        /// <summary>
        /// An unknown name throws InvalidOperationException from First here, where Inventor raises
        /// a COM error. Number indexing is absent in this stub.
        /// </summary>
        public PropertySet this[string Index] => List.First(s => s.Name == Index || s.InternalName == Index);

        /// <summary>"Name:Type" entries; without a type the property holds text.</summary>
        private void Standard(string name, string internalName, string properties)
        {
            var set = new PropertySet(this, name, internalName);
            foreach (var entry in properties.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Split(':')))
                set.Add(entry.Length > 1 ? Activator.CreateInstance(Type.GetType("System." + entry[1])) : "", entry[0]);
            List.Add(set);
        }

        internal Property Find(string name) => List.SelectMany(s => s.List).FirstOrDefault(p => p.Name == name);

        internal void Write(List<string> lines)
        {
            foreach (var set in List)
                foreach (var p in set.List.Where(p => p.Source == null))
                    lines.Add("Property=" + set.Name + "|" + p.Name + "|" + p.Value.GetType().Name + "|"
                        + (p.IsFormula ? p.Expression : Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    public partial class PropertySet : Items<Property>
    {
        private readonly PropertySets sets;

        internal PropertySet(PropertySets sets, string name, string internalName)
        {
            this.sets = sets;
            Name = name;
            InternalName = internalName;
        }

        public string Name { get; }
        public string InternalName { get; }
        /// <summary>
        /// An unknown property name throws InvalidOperationException here, not Inventor's COM
        /// error.
        /// </summary>
        public Property this[string Name] => List.First(p => p.Name == Name);
        public IDictionary<int, Property> ItemByPropId => List.ToDictionary(p => p.PropId);

        /// <summary>Adds a property; a name already in the set is refused.</summary>
        public Property Add(object PropValue, string Name, object PropId = null)
        {
            if (List.Any(p => p.Name == Name))
                throw new ArgumentException("Property exists: " + Name);
            var prop = new Property(sets, Name, PropId is int id ? id : List.Select(p => p.PropId).DefaultIfEmpty(1).Max() + 1) { Value = PropValue };
            List.Add(prop);
            return prop;
        }

        internal void Load(string name, string type, string text)
        {
            Property prop = List.FirstOrDefault(p => p.Name == name) ?? Add("", name);
            if (text.StartsWith("="))
                prop.Expression = text;
            else
                prop.Value = Convert.ChangeType(text, Type.GetType("System." + type), CultureInfo.InvariantCulture);
        }
    }

    public partial class Property
    {
        private readonly PropertySets sets;
        private object value;
        private string expression;
        /// <summary>Where a linked property (mass, material) reads its value until one is written.</summary>
        internal Func<object> Source;

        internal Property(PropertySets sets, string name, int propId)
        {
            this.sets = sets;
            Name = name;
            PropId = propId;
        }

        public string Name { get; }
        public string DisplayName { get => displayName ?? Name; set => displayName = value; }
        private string displayName;
        public int PropId { get; }
        internal bool IsFormula => expression != null && expression.StartsWith("=");

        /// <summary>A formula ("=&lt;Part Number&gt;-A") gives its text with each &lt;Name&gt; replaced by that property's value.</summary>
        public object Value
        {
            get => Source != null ? Source()
                : IsFormula ? Regex.Replace(expression.Substring(1), "<([^>]+)>", m => Convert.ToString(sets.Find(m.Groups[1].Value)?.Value, CultureInfo.CurrentCulture))
                : value;
            set { this.value = value; expression = null; Source = null; }
        }

        public string Expression
        {
            get => expression ?? Convert.ToString(Value, CultureInfo.CurrentCulture);
            set => expression = value;
        }
    }
}
