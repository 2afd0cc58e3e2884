// Stand-in for Inventor's client graphics (Autodesk Inventor interop): an assembly's graphics data sets and client
// graphics by client id, their nodes, and the surface, curve and line primitives, coordinate and colour sets put
// into them, held as given. No renderer: nothing is drawn, display behaviour is taken and dropped, and the view's
// Update does nothing. The collections enumerate a snapshot, so their items can be deleted in a loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Inventor
{
    public enum LineTypeEnum { kContinuousLineType }
    public enum LineDefinitionSpaceEnum { kCurrentLineDefinitionSpace }
    public enum DisplayTransformBehaviorEnum { kPixelScaling, kFrontFacingAndPixelScaling }

    public partial class AssemblyDocument
    {
        public GraphicsDataSetsCollection GraphicsDataSetsCollection { get; } = new GraphicsDataSetsCollection();
    }

    public partial class AssemblyComponentDefinition
    {
        public ClientGraphicsCollection ClientGraphicsCollection { get; } = new ClientGraphicsCollection();
    }

    public partial class View
    {
        public void Update() { }
    }

    /// <summary>By client id (an unknown one throws, a used one is refused); the stand-in keeps no undo, so
    /// transacted and non-transacting sets are the same.</summary>
    public partial class GraphicsDataSetsCollection : Items<GraphicsDataSets>
    {
        public GraphicsDataSets this[string ClientId] => List.First(s => s.ClientId == ClientId);
        public GraphicsDataSets Add(string ClientId) => AddNonTransacting(ClientId);
        public new IEnumerator GetEnumerator() => List.ToList().GetEnumerator();

        public GraphicsDataSets AddNonTransacting(string ClientId)
        {
            var sets = List.Any(s => s.ClientId == ClientId) ? throw new ArgumentException("Client id in use: " + ClientId) : new GraphicsDataSets { ClientId = ClientId, Owner = List };
            List.Add(sets);
            return sets;
        }
    }

    /// <summary>By client id, as GraphicsDataSetsCollection.</summary>
    public partial class ClientGraphicsCollection : Items<ClientGraphics>
    {
        public ClientGraphics this[string ClientId] => List.First(g => g.ClientId == ClientId);
        public ClientGraphics Add(string ClientId) => AddNonTransacting(ClientId);
        public new IEnumerator GetEnumerator() => List.ToList().GetEnumerator();

        public ClientGraphics AddNonTransacting(string ClientId)
        {
            var graphics = List.Any(g => g.ClientId == ClientId) ? throw new ArgumentException("Client id in use: " + ClientId) : new ClientGraphics { ClientId = ClientId, Owner = List };
            List.Add(graphics);
            return graphics;
        }
    }

    /// <summary>The data sets of a client id: coordinate and colour sets.</summary>
    public partial class GraphicsDataSets : Items<object>
    {
        internal List<GraphicsDataSets> Owner;
        public string ClientId { get; internal set; }
        public void Delete() => Owner.Remove(this);
        private readonly HashSet<int> ids = new HashSet<int>();
        public GraphicsCoordinateSet CreateCoordinateSet(int Id) => Created(Id, new GraphicsCoordinateSet());
        public GraphicsColorSet CreateColorSet(int Id) => Created(Id, new GraphicsColorSet());
        /// <summary>Each data set of a client id has its own id, as in the host.</summary>
        private T Created<T>(int Id, T set) { if (!ids.Add(Id)) throw new ArgumentException("Data set id in use: " + Id); List.Add(set); return set; }
    }

    public partial class GraphicsCoordinateSet
    {
        internal double[] Coordinates;
        public void PutCoordinates(ref double[] Coordinates) => this.Coordinates = Coordinates;
    }

    public partial class GraphicsColorSet
    {
        internal readonly List<byte[]> Colors = new List<byte[]>();
        public void Add(int Index, byte Red, byte Green, byte Blue) => Colors.Add(new[] { Red, Green, Blue });
    }

    /// <summary>The graphics of a client id: its nodes.</summary>
    public partial class ClientGraphics : Items<GraphicsNode>
    {
        internal List<ClientGraphics> Owner;
        public string ClientId { get; internal set; }
        public void Delete() => Owner.Remove(this);
        public new IEnumerator GetEnumerator() => List.ToList().GetEnumerator();

        public GraphicsNode AddNode(int NodeId)
        {
            var node = new GraphicsNode { Id = NodeId, Owner = this };
            List.Add(node);
            return node;
        }
    }

    /// <summary>A node and the primitives put into it.</summary>
    public partial class GraphicsNode : Items<GraphicsPrimitive>
    {
        internal ClientGraphics Owner;
        public int Id { get; internal set; }
        public string DisplayName { get; set; }
        public void Delete() => Owner.List.Remove(this);
        public SurfaceGraphics AddSurfaceGraphics(SurfaceBody SurfaceBody) => Added(new SurfaceGraphics { Body = SurfaceBody });
        public CurveGraphics AddCurveGraphics(object Curve) => Added(new CurveGraphics { Curve = Curve });
        public LineGraphics AddLineGraphics() => Added(new LineGraphics());
        private T Added<T>(T primitive) where T : GraphicsPrimitive { List.Add(primitive); return primitive; }
    }

    public partial class GraphicsPrimitive
    {
        public Color Color { get; set; }
        public bool BurnThrough { get; set; }
        public double LineWeight { get; set; }
        public LineDefinitionSpaceEnum LineDefinitionSpace { get; set; }
        public void SetTransformBehavior(Point AnchorPoint, DisplayTransformBehaviorEnum Behavior, double ScalingFactor) { }
    }

    public partial class SurfaceGraphics : GraphicsPrimitive
    {
        internal SurfaceBody Body;
    }

    public partial class CurveGraphics : GraphicsPrimitive
    {
        internal object Curve;
    }

    public partial class LineGraphics : GraphicsPrimitive
    {
        public GraphicsCoordinateSet CoordinateSet { get; set; }
        public GraphicsColorSet ColorSet { get; set; }
        public LineTypeEnum LineType { get; set; }
    }
}
