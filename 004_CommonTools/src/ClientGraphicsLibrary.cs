/*
 * Draws temporary client graphics over an Inventor assembly: highlighted copies of component
 * bodies, an insert symbol on circular edges, and lines, arrows, spheres and rotation arcs. The
 * constructor stores the application and the active assembly in static fields. It then replaces
 * any client graphics and graphics data sets held under the given client ID with new ones. Each
 * later draw method adds nodes to that client graphics, and line primitives take their coordinate
 * and color sets from the data sets. Colors are read from HighlightColor at draw time, except for
 * DrawSphere, which takes its own color.
 */
using CommonLib;
using Inventor;
using System.Windows.Forms.Design;

namespace CommonTools
{
    public class ClientGraphicsLibrary
    {
        /// <summary>
        /// Static, so all instances share the application, document and definition of the most
        /// recent construction, and the static Delete works on these.
        /// </summary>
        internal static Application _inventorapp;
        internal static AssemblyDocument _assmDoc;
        internal static AssemblyComponentDefinition _assmCompDef;
        /// <summary>
        /// Receives new nodes from the draw calls, with node IDs taken as Count + 1; e.g. with 3
        /// nodes the next node gets ID 4.
        /// </summary>
        public ClientGraphics clientGraphics;
        /// <summary>
        /// Holds the coordinate and color sets used by line graphics.
        /// </summary>
        internal GraphicsDataSets graphicsDataSets;
        /// <summary>
        /// Builds transient copies and solids that are displayed without changing the model.
        /// </summary>
        internal TransientBRep transientBRep;
        private Color _highlightColor;
        /// <summary>
        /// Write-only; the value is read as each primitive is drawn, so a change affects only later
        /// drawings.
        /// </summary>
        public Color HighlightColor
        {
            set { _highlightColor = value; }
        }

        /// <summary>
        /// Both the data sets and the client graphics are created on _assmDoc, so an assembly must
        /// be the active edit object, unless one from an earlier construction is still held in the
        /// static fields.
        /// </summary>
        public ClientGraphicsLibrary(Application inventorapp, string ClientID, bool transacted = false)
        {
            _inventorapp = inventorapp;
            transientBRep = _inventorapp.TransientBRep;

            if (_inventorapp.ActiveEditObject is AssemblyDocument)
            {
                _assmDoc = (AssemblyDocument)inventorapp.ActiveDocument;
                _assmCompDef = _assmDoc.ComponentDefinition;
            }

            // Indexing by a name that does not exist throws, so the empty catch makes removing an
            // old set with this ID a no-op when there is none.
            try
            {
                graphicsDataSets = _assmDoc.GraphicsDataSetsCollection[ClientID];
                graphicsDataSets.Delete();
            }
            catch
            {
            }
            // transacted chooses Add over AddNonTransacting, for both the data sets and the client
            // graphics.
            if (transacted)
            {
                graphicsDataSets = _assmDoc.GraphicsDataSetsCollection.Add(ClientID);
            }
            else
            {
                graphicsDataSets = _assmDoc.GraphicsDataSetsCollection.AddNonTransacting(ClientID);
            }
            try
            {
                clientGraphics = _assmCompDef.ClientGraphicsCollection[ClientID];
                clientGraphics.Delete();
            }
            catch
            {
            }
            if (transacted) clientGraphics = _assmCompDef.ClientGraphicsCollection.Add(ClientID);
            else clientGraphics = _assmCompDef.ClientGraphicsCollection.AddNonTransacting(ClientID);
        }


        /// <summary>
        /// Deletes each node but keeps the client graphics, so later draw calls can reuse it; a
        /// node that fails to delete is skipped. Pass false to update the view only once after
        /// several changes.
        /// </summary>
        public void DeleteGraphicNodes(bool updateView = true)
        {
            if (clientGraphics is null) return;
            foreach (GraphicsNode node in clientGraphics)
            {
                try
                {
                    node.Delete();
                }
                catch { }
            }
            if (updateView) _inventorapp.ActiveView.Update();
        }

        /// <summary>
        /// Removes all data sets and client graphics of the assembly held in the static fields,
        /// including those of other client IDs.
        /// </summary>
        public static void Delete()
        {
            if (_assmDoc is not null)
            {
                foreach (GraphicsDataSets gds in _assmDoc.GraphicsDataSetsCollection) gds.Delete();
            }
            if (_assmCompDef is not null)
            {
                foreach (ClientGraphics cg in _assmCompDef.ClientGraphicsCollection) cg.Delete();
            }
        }

        /// <summary>
        /// Puts the bodies of the occurrence and of every nested sub-occurrence into one new node,
        /// so the highlight is handled as a unit.
        /// </summary>
        public void HighlightComponent(ComponentOccurrence occ)
        {
            GraphicsNode graphicsNode = clientGraphics.AddNode(clientGraphics.Count + 1);
            Colorize(graphicsNode, occ);
            Colorize(graphicsNode, occ.SubOccurrences);
            _inventorapp.ActiveView.Update();
        }

        /// <summary>
        /// Together with the overload below this walks the occurrence tree depth first: each
        /// occurrence's own bodies, then its children.
        /// </summary>
        private void Colorize(GraphicsNode graphicsNode, ComponentOccurrencesEnumerator occs)
        {
            foreach (ComponentOccurrence occ in occs)
            {
                Colorize(graphicsNode, occ);
                Colorize(graphicsNode, occ.SubOccurrences);
            }
        }

        private void Colorize(GraphicsNode graphicsNode, ComponentOccurrence occ)
        {
            foreach (SurfaceBody srfBody in occ.SurfaceBodies)
            {
                // The occurrence transformation moves the body copy into assembly space.
                Colorize(srfBody, graphicsNode, occ.Transformation);
            }
        }

        /// <summary>
        /// Without a node a new one is added; callers pass one node to group several bodies.
        /// </summary>
        public void Colorize(SurfaceBody srfBody, GraphicsNode graphicsNode = null, Matrix transformation = null, string Displayname = null)
        {
            if (graphicsNode is null)
            {
                graphicsNode = clientGraphics.AddNode(clientGraphics.Count + 1);
            }
            // The transform acts on a transient copy, so the model body stays unchanged.
            SurfaceBody copySrfBody = transientBRep.Copy(srfBody);
            if (transformation is not null)
                transientBRep.Transform(copySrfBody, transformation);
            SurfaceGraphics sg = graphicsNode.AddSurfaceGraphics(copySrfBody);
            sg.Color = _highlightColor;
            // BurnThrough shows the highlight through geometry in front of it.
            sg.BurnThrough = true;
            if (Displayname is not null) graphicsNode.DisplayName = Displayname;
        }

        /// <summary>
        /// Marks a circular edge with its curve, an axis line and a cone tip. Returns false only
        /// when the edge is neither a full circle nor an arc; an exception while drawing is caught
        /// and true is still returned.
        /// </summary>
        public  bool ShowInsertSymbol(EdgeProxy edgeProxy)
        {
            try
            {
                GraphicsNode graphicsNode = clientGraphics.AddNode(this.clientGraphics.Count + 1);
                Circle circle = null;
                Arc3d arc = null;
                Point center;
                UnitVector normal;
                double radius;

                switch (edgeProxy.GeometryType)
                {
                    case CurveTypeEnum.kCircleCurve:
                        circle = (Circle)edgeProxy.Geometry;
                        center = circle.Center;
                        normal = circle.Normal;
                        radius = circle.Radius;

                        break;
                    case CurveTypeEnum.kCircularArcCurve:
                        arc = (Arc3d)edgeProxy.Geometry;
                        center = arc.Center;
                        normal = arc.Normal;
                        radius = arc.Radius;

                        break;
                    default: return false;
                }

                double[] paraArray = new double[2];
                double[] normalArray = new double[3];
                // The normal is replaced by the normal of an adjoining planar face, evaluated at
                // the minimum corner of its parameter range; with several planar faces the last
                // one wins.
                foreach (FaceProxy faceProxy in edgeProxy.Faces)
                {
                    if (faceProxy.Geometry is Plane)
                    {
                        Point2d face1MinPoint = faceProxy.Evaluator.ParamRangeRect.MinPoint;
                        paraArray.SetValue(face1MinPoint.X, 0);
                        paraArray.SetValue(face1MinPoint.Y, 1);
                        faceProxy.Evaluator.GetNormal(ref paraArray, ref normalArray);
                        normal.PutUnitVectorData(ref normalArray);
                    }
                }

                CurveGraphics cg;
                if (circle is not null) cg = graphicsNode.AddCurveGraphics(circle);
                else cg = graphicsNode.AddCurveGraphics(arc);
                cg.LineDefinitionSpace = LineDefinitionSpaceEnum.kCurrentLineDefinitionSpace;
                cg.LineWeight = 3.0; cg.Color = _highlightColor;
                cg.BurnThrough = true;

                // Pixel-scale factor inversely proportional to the radius: radius 0.5 gives
                // 40/3/0.5 ≈ 26.67, and radius 2 gives about 6.67.
                double hy = 40.0 / 3.0 / radius;
                LineGraphics lg = graphicsNode.AddLineGraphics();
                // Data set IDs follow the set count, which grows with each created set: with 0
                // sets the coordinate set gets ID 1 and the color set below gets ID 2.
                GraphicsCoordinateSet gcSet = this.graphicsDataSets.CreateCoordinateSet(graphicsDataSets.Count + 1);
                double[] points = new double[6];
                // Axis of length 6 × radius, centered on the circle: with center at the origin,
                // normal (0,0,1) and radius 0.5 the ends are (0,0,1.5) and (0,0,-1.5).
                points[0] = center.X + 3.0 * radius * normal.X;
                points[1] = center.Y + 3.0 * radius * normal.Y;
                points[2] = center.Z + 3.0 * radius * normal.Z;
                points[3] = center.X - 3.0 * radius * normal.X;
                points[4] = center.Y - 3.0 * radius * normal.Y;
                points[5] = center.Z - 3.0 * radius * normal.Z;
                gcSet.PutCoordinates(ref points);
                lg.CoordinateSet = gcSet;

                lg.LineDefinitionSpace = LineDefinitionSpaceEnum.kCurrentLineDefinitionSpace;
                lg.LineWeight = 3.0;
                lg.LineType = LineTypeEnum.kContinuousLineType;
                GraphicsColorSet colorSet = this.graphicsDataSets.CreateColorSet(graphicsDataSets.Count + 1);
                colorSet.Add(1, _highlightColor.Red, _highlightColor.Green, _highlightColor.Blue);
                lg.ColorSet = colorSet;
                lg.BurnThrough = true;
                // Scaled in pixels about the circle center, the same anchor and factor as the cone
                // below.
                lg.SetTransformBehavior(center, DisplayTransformBehaviorEnum.kPixelScaling, hy);

                // Top radius 0 makes a cone with base radius radius/2 at 1.5 × radius along the
                // normal and its tip at the first axis end; for radius 0.5 the base sits at 0.75
                // and the tip at 1.5.
                var coneBaseRadius = radius / 2.0;
                Point cone_Base_Start = _inventorapp.TransientGeometry.CreatePoint(points[0], points[1], points[2]);
                Vector offsetVector = normal.AsVector();
                offsetVector.ScaleBy(-1.5 * radius);
                cone_Base_Start.TranslateBy(offsetVector);
                Point cone_Base_End = _inventorapp.TransientGeometry.CreatePoint(points[0], points[1], points[2]);
                SurfaceBody cone_Base = transientBRep.CreateSolidCylinderCone(cone_Base_Start, cone_Base_End, coneBaseRadius, coneBaseRadius, 0, null);
                SurfaceGraphics sg = graphicsNode.AddSurfaceGraphics(cone_Base);
                sg.BurnThrough = true;
                sg.Color = _highlightColor;
                sg.SetTransformBehavior(center, DisplayTransformBehaviorEnum.kPixelScaling, hy);
            }
            catch { }
            return true;
        }

        /// <summary>
        /// FrontFacingAndPixelScaling about the center keeps the sphere facing the viewer at a
        /// pixel-based size.
        /// </summary>
        public void DrawSphere(GraphicsNode graphicsNode, Point sphereCenter, double radiusCM, Color color)
        {
            SurfaceBody sphere = transientBRep.CreateSolidSphere(sphereCenter, radiusCM);
            SurfaceGraphics sg = graphicsNode.AddSurfaceGraphics(sphere);
            sg.BurnThrough = true;
            sg.Color = color;
            sg.SetTransformBehavior(sphereCenter, DisplayTransformBehaviorEnum.kFrontFacingAndPixelScaling, 1);
        }

        /// <summary>
        /// lenPixel is used directly as the model-space offset to the end point, and pixel scaling
        /// about startPoint with factor 1 then sizes the line; e.g. start (0,0,0), direction
        /// (1,0,0) and 30 give the end (30,0,0).
        /// </summary>
        public void DrawLine(GraphicsNode graphicsNode, Point startPoint, UnitVector direction, double lenPixel, double lineWeightPixel, LineTypeEnum lineType)
        {
            double lenCM = lenPixel;
            LineGraphics lg = graphicsNode.AddLineGraphics();
            GraphicsCoordinateSet gcSet = graphicsDataSets.CreateCoordinateSet(graphicsDataSets.Count + 1);

            double[] points = new double[6];
            points[0] = startPoint.X;
            points[1] = startPoint.Y;
            points[2] = startPoint.Z;
            points[3] = startPoint.X + lenCM * direction.X;
            points[4] = startPoint.Y + lenCM * direction.Y;
            points[5] = startPoint.Z + lenCM * direction.Z;

            gcSet.PutCoordinates(ref points);
            lg.CoordinateSet = gcSet;
            lg.LineDefinitionSpace = LineDefinitionSpaceEnum.kCurrentLineDefinitionSpace;
            lg.LineWeight = lineWeightPixel;
            lg.LineType = lineType;

            // A one-entry color set takes the current highlight color and the next free data set
            // ID.
            GraphicsColorSet colorSet = graphicsDataSets.CreateColorSet(graphicsDataSets.Count + 1);
            colorSet.Add(1, _highlightColor.Red, _highlightColor.Green, _highlightColor.Blue);

            lg.ColorSet = colorSet;
            lg.BurnThrough = true;
            lg.SetTransformBehavior(startPoint, DisplayTransformBehaviorEnum.kPixelScaling, 1);
        }

        /// <summary>
        /// Top radius 0 makes a cone from basePoint to a tip lenPixel along direction. Scaling is
        /// anchored at transformBasePoint, not basePoint, so a head and shaft drawn with the same
        /// anchor scale together.
        /// </summary>
        public void DrawArrowHead(GraphicsNode graphicsNode, Point basePoint, UnitVector direction, double baseRadius, double lenPixel, Point transformBasePoint)
        {
            double lenCM = lenPixel;
            Vector baseDir = direction.AsVector();
            baseDir.ScaleBy(lenCM);
            Point headTip = basePoint.Copy();
            headTip.TranslateBy(baseDir);
            SurfaceBody headBody = transientBRep.CreateSolidCylinderCone(basePoint, headTip, baseRadius, baseRadius, 0.0, null);
            SurfaceGraphics sg = graphicsNode.AddSurfaceGraphics(headBody);
            sg.BurnThrough = true;
            sg.Color = _highlightColor;
            sg.SetTransformBehavior(transformBasePoint, DisplayTransformBehaviorEnum.kPixelScaling, 1);
        }

        /// <summary>
        /// The shaft takes three quarters of totalLengthPx, e.g. 40 gives 30. The head starts at
        /// the shaft end with length arrowHeadLength and base radius arrowHeadLength/4, e.g. 10
        /// gives 2.5.
        /// </summary>
        public void DrawArrow(Point startPoint, UnitVector direction, LineTypeEnum lineType, double totalLengthPx, double arrowHeadLength, double lineWeightPx)
        {
            GraphicsNode graphicsNode = clientGraphics.AddNode(clientGraphics.Count + 1);

            double lenLinePx = totalLengthPx / 4 * 3;
            DrawLine(graphicsNode, startPoint, direction, lenLinePx, lineWeightPx, lineType);

            Vector lineVector = direction.AsVector().Copy();
            lineVector.ScaleBy(lenLinePx);
            Point shaftEnd = startPoint.Copy();
            shaftEnd.TranslateBy(lineVector);
            DrawArrowHead(graphicsNode, shaftEnd, direction, arrowHeadLength / 4, arrowHeadLength, startPoint);
        }

        /// <summary>
        /// Draws an arc around the axis through circleCenter along direction, ending in an arrow
        /// head, all in one new node scaled about transformBasePoint.
        /// </summary>
        public void DrawRotateDirection(Point circleCenter, UnitVector direction, double radius, double arrowHeadLen, double thickness, Point transformBasePoint)
        {
            var geo = _inventorapp.TransientGeometry;

            GraphicsNode graphicsNode = clientGraphics.AddNode(clientGraphics.Count + 1);

            // Projecting a point offset by (1,1,1) onto the axis gives a reference direction
            // perpendicular to it; when direction is parallel to (1,1,1) that point lies on the
            // axis and no such direction results.
            Point p11 = geo.CreatePoint(circleCenter.X + 1, circleCenter.Y + 1, circleCenter.Z + 1);
            Plane plane1 = geo.CreatePlane(p11, direction.AsVector());
            Line line1 = geo.CreateLine(circleCenter, direction.AsVector());

            Point intersect1 = plane1.IntersectWithLine(line1, 0);

            UnitVector yVector = intersect1.VectorTo(p11).AsUnitVector();
            // yVector is the reference direction from which the start and sweep angles, in
            // radians, are measured.
            Arc3d eArc = geo.CreateArc3d(circleCenter, direction, yVector, radius, 1.573, 3 * 1.573);

            CurveGraphics cg = graphicsNode.AddCurveGraphics(eArc);
            cg.LineDefinitionSpace = LineDefinitionSpaceEnum.kCurrentLineDefinitionSpace;
            cg.SetTransformBehavior(transformBasePoint, DisplayTransformBehaviorEnum.kPixelScaling, 1);
            cg.LineWeight = thickness;
            cg.Color = _highlightColor;
            cg.BurnThrough = true;

            Vector rotation = yVector.Copy().AsVector();
            rotation.ScaleBy(radius);

            // The head sits at radius along yVector from the center, and its direction is that
            // radial vector turned 2.0944 radians about the axis.
            Point arrowHeadPoint = geo.CreatePoint(circleCenter.X + rotation.X, circleCenter.Y + rotation.Y, circleCenter.Z + rotation.Z);
            Vector arrowHeadVector = rotation.Copy();
            Matrix mm = geo.CreateMatrix();
            mm.SetToRotation(2.0944, direction.AsVector(), arrowHeadPoint);
            arrowHeadVector.TransformBy(mm);
            DrawArrowHead(graphicsNode, arrowHeadPoint, arrowHeadVector.AsUnitVector(), arrowHeadLen / 4, arrowHeadLen, transformBasePoint);
        }
    }
}
