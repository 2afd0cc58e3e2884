// Stand-in for the Inventor types of interactive selection and measuring (Autodesk Inventor interop) that cSelect and
// MeasureTool name: interaction, select and measure events, command bars and buttons, hole feature proxies. The
// stand-in runs no interactive commands, so these are the types only; object collections can be made and emptied.
using System.Linq;

namespace Inventor
{
    public enum SelectionFilterEnum { }
    public enum SelectionDeviceEnum { }
    public enum MeasureTypeEnum { }
    public enum HoleTypeEnum { kCounterSinkHole, kSpotFaceHole }

    public partial class TransientObjects
    {
        public ObjectCollection CreateObjectCollection() => new ObjectCollection();
    }

    public partial class ObjectCollection
    {
        public void RemoveByObject(object Object) => List.Remove(Object);
    }

    public partial class ObjectsEnumerator : Items<object> { }
    public partial class InteractionEvents { }
    public partial class SelectEvents { }
    public partial class CommandBar { }
    public partial class ButtonDefinition { }

    public partial class HoleFeatureProxy
    {
        public HoleTypeEnum HoleType { get; set; }
    }
}
