// Stand-in for Inventor's geometry and B-rep (Autodesk Inventor interop): transient points, vectors, matrices,
// lines and planes; the surfaces and curves faces and edges carry; bodies, faces, edges and vertices with their
// evaluators; the transient geometry and B-rep factories. No geometry kernel: whoever plays the host builds
// bodies, faces, edges and vertices and gives each what it holds (range boxes, area, the geometry, the point and
// normal its evaluator gives); only vector sums, products, distances and matrix products are computed.
using System;
using System.Collections;
using System.Linq;

namespace Inventor
{
    public enum SurfaceTypeEnum { kPlaneSurface, kCylinderSurface, kConeSurface }
    public enum CurveTypeEnum { kLineSegmentCurve, kCircleCurve, kCircularArcCurve }

    public partial class Application
    {
        public TransientGeometry TransientGeometry { get; } = new TransientGeometry();
        public TransientBRep TransientBRep { get; } = new TransientBRep();
    }

    public partial class ComponentDefinition
    {
        public SurfaceBodies SurfaceBodies { get; } = new SurfaceBodies();
        /// <summary>Held as given (the stand-in does not compute it from the bodies).</summary>
        public Box RangeBox { get; set; } = new Box();
    }

    public partial class ComponentOccurrence
    {
        /// <summary>The bodies of the occurrence's definition, where the definition has them.</summary>
        public SurfaceBodies SurfaceBodies => Definition.SurfaceBodies;
        public Matrix Transformation { get; } = new Matrix();
    }

    /// <summary>Occurrences as the host enumerates them; the stand-in's SubOccurrences list converts to it.</summary>
    public partial class ComponentOccurrencesEnumerator : IEnumerable
    {
        private readonly IEnumerable occurrences;
        private ComponentOccurrencesEnumerator(IEnumerable occurrences) => this.occurrences = occurrences;
        public IEnumerator GetEnumerator() => occurrences.GetEnumerator();
        public static implicit operator ComponentOccurrencesEnumerator(Items<ComponentOccurrence> occurrences) => new ComponentOccurrencesEnumerator(occurrences);
    }

    public partial class MassProperties
    {
        public bool VolumeOverridden { get; set; }
    }

    public partial class TransientGeometry
    {
        public Point CreatePoint(double XCoord, double YCoord, double ZCoord) => new Point { X = XCoord, Y = YCoord, Z = ZCoord };
        public Vector CreateVector(double XCoord, double YCoord, double ZCoord) => new Vector { X = XCoord, Y = YCoord, Z = ZCoord };
        public UnitVector CreateUnitVector(double XCoord, double YCoord, double ZCoord) => CreateVector(XCoord, YCoord, ZCoord).AsUnitVector();
        public Matrix CreateMatrix() => new Matrix();
        public Line CreateLine(Point RootPoint, Vector Direction) => new Line { RootPoint = RootPoint.Copy(), Direction = Direction.AsUnitVector() };
        public Plane CreatePlane(Point RootPoint, Vector Normal) => new Plane { RootPoint = RootPoint.Copy(), Normal = Normal.AsUnitVector() };
        public Arc3d CreateArc3d(Point Center, UnitVector Normal, UnitVector ReferenceVector, double Radius, double StartAngle, double SweepAngle)
            => new Arc3d { Center = Center, Normal = Normal, Radius = Radius };
    }

    public partial class Point
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public Point Copy() => new Point { X = X, Y = Y, Z = Z };
        public void TranslateBy(Vector Vector) { X += Vector.X; Y += Vector.Y; Z += Vector.Z; }
        public Vector VectorTo(Point Point) => new Vector { X = Point.X - X, Y = Point.Y - Y, Z = Point.Z - Z };
        public double DistanceTo(Point Point) => VectorTo(Point).Length;
    }

    public partial class Vector
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public Vector Copy() => new Vector { X = X, Y = Y, Z = Z };
        public void ScaleBy(double Scale) { X *= Scale; Y *= Scale; Z *= Scale; }
        public void AddVector(Vector Vector) { X += Vector.X; Y += Vector.Y; Z += Vector.Z; }
        public UnitVector AsUnitVector() => new UnitVector { X = X / Length, Y = Y / Length, Z = Z / Length };
        internal Vector CrossProduct(Vector v) => new Vector { X = Y * v.Z - Z * v.Y, Y = Z * v.X - X * v.Z, Z = X * v.Y - Y * v.X };

        /// <summary>Turns the vector by the matrix (its translation does not apply to a vector).</summary>
        public void TransformBy(Matrix Matrix)
        {
            double[] v = { X, Y, Z };
            X = Matrix.Row(0, v);
            Y = Matrix.Row(1, v);
            Z = Matrix.Row(2, v);
        }
    }

    public partial class UnitVector
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public Vector AsVector() => new Vector { X = X, Y = Y, Z = Z };
        public UnitVector Copy() => AsVector().AsUnitVector();
        public UnitVector CrossProduct(UnitVector UnitVector) => AsVector().CrossProduct(UnitVector.AsVector()).AsUnitVector();
        public void PutUnitVectorData(ref double[] Coords) { X = Coords[0]; Y = Coords[1]; Z = Coords[2]; }
    }

    /// <summary>A 4×4 transformation, [row, column], starting as the identity.</summary>
    public partial class Matrix
    {
        private readonly double[,] cell = { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } };

        internal double Row(int row, double[] v) => cell[row, 0] * v[0] + cell[row, 1] * v[1] + cell[row, 2] * v[2];

        /// <summary>Rotation by Angle (rad) about the axis through Center.</summary>
        public void SetToRotation(double Angle, Vector Axis, Point Center)
        {
            UnitVector k = Axis.AsUnitVector();
            double[] a = { k.X, k.Y, k.Z }, c = { Center.X, Center.Y, Center.Z };
            double cos = Math.Cos(Angle), sin = Math.Sin(Angle);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    cell[i, j] = (i == j ? cos : 0) + (1 - cos) * a[i] * a[j] + sin * (i == j ? 0 : ((j - i + 3) % 3 == 1 ? -1 : 1) * a[3 - i - j]);
            for (int i = 0; i < 3; i++)
                cell[i, 3] = c[i] - Row(i, c);
        }

        /// <summary>Takes the first frame (origin and axes) onto the second.</summary>
        public void SetToAlignCoordinateSystems(Point FromOrigin, Vector FromXAxis, Vector FromYAxis, Vector FromZAxis, Point ToOrigin, Vector ToXAxis, Vector ToYAxis, Vector ToZAxis)
        {
            Vector[] from = { FromXAxis, FromYAxis, FromZAxis }, to = { ToXAxis, ToYAxis, ToZAxis };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    cell[i, j] = from.Zip(to, (f, t) => new[] { t.X, t.Y, t.Z }[i] * new[] { f.X, f.Y, f.Z }[j]).Sum();
            double[] o = { FromOrigin.X, FromOrigin.Y, FromOrigin.Z }, p = { ToOrigin.X, ToOrigin.Y, ToOrigin.Z };
            for (int i = 0; i < 3; i++)
                cell[i, 3] = p[i] - Row(i, o);
        }
    }

    public partial class Line
    {
        public Point RootPoint { get; internal set; }
        public UnitVector Direction { get; internal set; }
        public double DistanceTo(Point Point) => RootPoint.VectorTo(Point).CrossProduct(Direction.AsVector()).Length;

        /// <summary>Parallel and through each other's root point; a tolerance of 0 stands for the host's own (1e-8 cm).</summary>
        public bool get_IsColinearTo(Line Line, double Tolerance)
        {
            double tolerance = Tolerance > 0 ? Tolerance : 1e-8;
            return Direction.AsVector().CrossProduct(Line.Direction.AsVector()).Length <= tolerance && DistanceTo(Line.RootPoint) <= tolerance;
        }
    }

    public partial class Plane
    {
        public Point RootPoint { get; set; }
        public UnitVector Normal { get; set; }

        /// <summary>Null for a line parallel to the plane.</summary>
        public Point IntersectWithLine(Line Line, double Tolerance)
        {
            Vector n = Normal.AsVector(), d = Line.Direction.AsVector();
            double along = n.X * d.X + n.Y * d.Y + n.Z * d.Z;
            if (Math.Abs(along) < 1e-12)
                return null;
            Vector toPlane = Line.RootPoint.VectorTo(RootPoint);
            d.ScaleBy((n.X * toPlane.X + n.Y * toPlane.Y + n.Z * toPlane.Z) / along);
            Point p = Line.RootPoint.Copy();
            p.TranslateBy(d);
            return p;
        }
    }

    public partial class Cylinder
    {
        public Point BasePoint { get; set; }
        public UnitVector AxisVector { get; set; }
        public double Radius { get; set; }
    }

    /// <summary>Radius at the base point; HalfAngle in rad.</summary>
    public partial class Cone
    {
        public Point BasePoint { get; set; }
        public UnitVector AxisVector { get; set; }
        public double Radius { get; set; }
        public double HalfAngle { get; set; }
        public bool IsExpanding { get; set; }
    }

    public partial class LineSegment
    {
        public UnitVector Direction { get; set; }
    }

    public partial class Circle
    {
        public Point Center { get; set; }
        public UnitVector Normal { get; set; }
        public double Radius { get; set; }
    }

    public partial class Arc3d
    {
        public Point Center { get; set; }
        public UnitVector Normal { get; set; }
        public double Radius { get; set; }
    }

    public partial class Box
    {
        public Point MinPoint { get; set; } = new Point();
        public Point MaxPoint { get; set; } = new Point();
    }

    public partial class Point2d
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public partial class Box2d
    {
        public Point2d MinPoint { get; set; } = new Point2d();
    }

    /// <summary>The bodies of a definition; the host player adds them (the stand-in has no features to make them).</summary>
    public partial class SurfaceBodies : Items<SurfaceBody>
    {
        public void Add(SurfaceBody Body) => List.Add(Body);
    }

    public partial class SurfaceBody
    {
        public SurfaceBody(Box RangeBox, params Face[] Faces)
        {
            this.RangeBox = RangeBox;
            this.Faces.List.AddRange(Faces);
        }

        public Box RangeBox { get; }
        public Items<Face> Faces { get; } = new Items<Face>();
    }

    /// <summary>A face and the edges around it; its vertices are those of its edges.</summary>
    public partial class Face
    {
        public Face(Application Application, object Geometry, params Edge[] Edges)
        {
            this.Application = Application;
            this.Geometry = Geometry;
            this.Edges.List.AddRange(Edges);
            foreach (var edge in Edges)
                edge.Faces.List.Add(this);
        }

        public object Application { get; }
        /// <summary>A Plane, Cylinder or Cone.</summary>
        public object Geometry { get; }
        public SurfaceTypeEnum SurfaceType => Geometry is Cylinder ? SurfaceTypeEnum.kCylinderSurface : Geometry is Cone ? SurfaceTypeEnum.kConeSurface : SurfaceTypeEnum.kPlaneSurface;
        public SurfaceEvaluator Evaluator { get; set; } = new SurfaceEvaluator();
        public Items<Edge> Edges { get; } = new Items<Edge>();

        public Items<Vertex> Vertices
        {
            get
            {
                var vertices = new Items<Vertex>();
                vertices.List.AddRange(Edges.List.SelectMany(e => new[] { e.StartVertex, e.StopVertex }).Distinct());
                return vertices;
            }
        }
    }

    public partial class FaceProxy : Face
    {
        public FaceProxy(Application Application, object Geometry, params Edge[] Edges) : base(Application, Geometry, Edges) { }
    }

    /// <summary>Gives the point and normal it holds at any parameter (no surface to evaluate).</summary>
    public partial class SurfaceEvaluator
    {
        public Box RangeBox { get; set; } = new Box();
        public double Area { get; set; }
        public Box2d ParamRangeRect { get; set; } = new Box2d();
        public Point Point { get; set; }
        public UnitVector Normal { get; set; }

        public void GetPointAtParam(ref double[] Params, ref double[] Points) => Points = new[] { Point.X, Point.Y, Point.Z };
        public void GetNormal(ref double[] Params, ref double[] Normals) => Normals = new[] { Normal.X, Normal.Y, Normal.Z };
    }

    /// <summary>An edge between two vertices; it joins their edges.</summary>
    public partial class Edge
    {
        public Edge(Vertex StartVertex, Vertex StopVertex, object Geometry)
        {
            this.StartVertex = StartVertex;
            this.StopVertex = StopVertex;
            this.Geometry = Geometry;
            StartVertex.Edges.List.Add(this);
            if (StopVertex != StartVertex)
                StopVertex.Edges.List.Add(this);
        }

        public Vertex StartVertex { get; }
        public Vertex StopVertex { get; }
        /// <summary>A LineSegment, Circle or Arc3d.</summary>
        public object Geometry { get; }
        public CurveTypeEnum GeometryType => Geometry is Circle ? CurveTypeEnum.kCircleCurve : Geometry is Arc3d ? CurveTypeEnum.kCircularArcCurve : CurveTypeEnum.kLineSegmentCurve;
        public Items<Face> Faces { get; } = new Items<Face>();
        public Items<Edge> TangentiallyConnectedEdges { get; } = new Items<Edge>();
    }

    public partial class EdgeProxy : Edge
    {
        public EdgeProxy(Vertex StartVertex, Vertex StopVertex, object Geometry) : base(StartVertex, StopVertex, Geometry) { }
    }

    public partial class Vertex
    {
        public Vertex(Point Point) => this.Point = Point;
        public Point Point { get; }
        public Items<Edge> Edges { get; } = new Items<Edge>();
    }

    /// <summary>Copies hold the same faces and range box; Transform leaves a body where it is (no kernel to move B-rep
    /// geometry); the solids it makes are empty bodies (nothing renders them).</summary>
    public partial class TransientBRep
    {
        public SurfaceBody Copy(SurfaceBody Body) => new SurfaceBody(Body.RangeBox, Body.Faces.List.ToArray());
        public void Transform(SurfaceBody Body, Matrix Matrix) { }
        public SurfaceBody CreateSolidSphere(Point Center, double Radius) => new SurfaceBody(new Box());
        public SurfaceBody CreateSolidCylinderCone(Point BottomPoint, Point TopPoint, double MajorRadius, double MinorRadius, double TopMajorRadius, object TopMinorRadius) => new SurfaceBody(new Box());
    }
}
