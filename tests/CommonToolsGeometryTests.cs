/*
 * Checks stock-size detection by PhysicalProperties.RohabmaßeAuslesen and concavity by
 * GeometryHelper.IsConcave on hand-built Inventor bodies. The helpers build range boxes,
 * cylindrical and planar faces, attach them as bodies to part or assembly documents opened through
 * Host, and Stock formats a HalbzeugInfo as type plus three sizes, so each case is a single string
 * comparison. Inputs are in cm and results come out in mm, ten times larger: a 10 × 6 × 2 block
 * reads "Fräsen 100 60 20". The stock type depends on document subtype, face shapes, edge
 * connections and the flange/shaft threshold.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommonTools;
using Inventor;
using Xunit;
using static CommonTools.PhysicalProperties;

namespace Tests
{
    /// <summary>Stock sizes and concave faces on bodies and faces built in the stand-in (lengths in cm).</summary>
    public class CommonToolsGeometryTests
    {
        private static Box Box(Inventor.Application app, double x0, double y0, double z0, double x1, double y1, double z1)
            => new Box { MinPoint = app.TransientGeometry.CreatePoint(x0, y0, z0), MaxPoint = app.TransientGeometry.CreatePoint(x1, y1, z1) };

        /// <summary>A cylinder face about the Z axis (moved by x) from z0 to z1 between two circles; its normal points out (a shaft) or in (a bore).</summary>
        internal static Face Cylinder(Inventor.Application app, double r, double z0, double z1, bool outward, double x = 0)
        {
            var tg = app.TransientGeometry;
            var axis = tg.CreateUnitVector(0, 0, 1);
            Edge Circle(double z)
            {
                // Each end circle is a closed edge that starts and ends at the same vertex at (x +
                // r, 0, z); Turned_part_rules reaches that vertex as Vertices[2].
                var v = new Vertex(tg.CreatePoint(x + r, 0, z));
                return new Edge(v, v, new Circle { Center = tg.CreatePoint(x, 0, z), Normal = axis, Radius = r });
            }
            return new Face(app, new Cylinder { BasePoint = tg.CreatePoint(x, 0, z0), AxisVector = axis, Radius = r }, Circle(z0), Circle(z1))
            {
                // The sampled normal points +X for a shaft and −X for a bore, which is what
                // separates convex from concave faces.
                Evaluator = new SurfaceEvaluator { RangeBox = Box(app, x - r, -r, z0, x + r, r, z1), Point = tg.CreatePoint(x + r, 0, (z0 + z1) / 2), Normal = tg.CreateUnitVector(outward ? 1 : -1, 0, 0) }
            };
        }

        /// <summary>A plane face a × b at height z with four straight edges.</summary>
        private static Face Rectangle(Inventor.Application app, double a, double b, double z)
        {
            var tg = app.TransientGeometry;
            // The four corners run counterclockwise from the origin at height z.
            var v = new[] { (0.0, 0.0), (a, 0.0), (a, b), (0.0, b) }.Select(c => new Vertex(tg.CreatePoint(c.Item1, c.Item2, z))).ToArray();
            // Edge i runs from v[i] to v[(i + 1) % 4], so the fourth edge wraps back to v[0] and
            // closes the loop.
            var edges = Enumerable.Range(0, 4).Select(i => new Edge(v[i], v[(i + 1) % 4], new LineSegment { Direction = v[i].Point.VectorTo(v[(i + 1) % 4].Point).AsUnitVector() }));
            return new Face(app, new Plane { RootPoint = v[0].Point, Normal = tg.CreateUnitVector(0, 0, 1) }, edges.ToArray()) { Evaluator = new SurfaceEvaluator { Area = a * b } };
        }

        private const string Mass = "MassProperties=2|184|120";

        private static T WithBodies<T>(T doc, params SurfaceBody[] bodies) where T : Document
        {
            // Parts and assemblies keep ComponentDefinition on different types, so this picks the
            // matching one; any other document type fails the cast.
            ComponentDefinition definition = doc is PartDocument part ? part.ComponentDefinition : ((AssemblyDocument)(Document)doc).ComponentDefinition;
            foreach (var body in bodies)
                definition.SurfaceBodies.Add(body);
            return doc;
        }

        /// <summary>
        /// Opens a part carrying the Mass properties, with one body of the given range box and
        /// faces.
        /// </summary>
        private static PartDocument Part(Host host, string name, Box box, params Face[] faces) => WithBodies(host.Open<PartDocument>(name, "Type=Part", Mass), new SurfaceBody(box, faces));

        private static string Stock(HalbzeugInfo info) => $"{info.HalbzeugTyp} {info.dX} {info.dY} {info.dZ}";

        /// <summary>
        /// Defaults to evaluating turned parts, with a flange/shaft threshold of 10.
        /// </summary>
        private static string Stock(Document doc, Sortierreihenfolge order, bool turned = true, double threshold = 10)
            => Stock(RohabmaßeAuslesen(doc, false, order, AbmaßeDrehteilAuswerten: turned, SchwellenWertFlanschWelle: threshold));

        // J32
        [Fact]
        public void Stock_of_a_milled_block_and_a_turned_shaft()
        {
            using var host = new Host();
            var app = host.App;
            var block = Part(host, "Block.ipt", Box(app, 0, 0, 0, 10, 6, 2), Rectangle(app, 10, 6, 2));
            var info = RohabmaßeAuslesen(block, false, Sortierreihenfolge.Ab, AbmaßeDrehteilAuswerten: true);
            Assert.Equal("Fräsen 100 60 20", Stock(info));
            // Mass "2|184|120" reads back as mass 2, area 184 cm² = 18400 mm² and volume 120 cm³ =
            // 120000 mm³.
            Assert.Equal(new[] { "18400", "120000", "2" }, new[] { info.Fläche, info.Volumen, info.Masse });

            var shaft = Part(host, "Welle.ipt", Box(app, -1, -1, 0, 1, 1, 10), Cylinder(app, 1, 0, 10, true));
            // A turned part lists its length of 100 first and then its diameter of 20 twice, even
            // with ascending order.
            Assert.Equal("Drehen 100 20 20", Stock(shaft, Sortierreihenfolge.Auf));
        }

        [Fact]
        public void Turned_part_rules_fall_back_to_milled_stock()
        {
            using var host = new Host();
            var app = host.App;
            var lugged = Cylinder(app, 1, 0, 10, true);
            // An extra straight edge from a circle vertex out to x = 3 gives the shaft a lug. The
            // part falls back to milled stock, sorted ascending from the 4 × 2 × 10 cm box.
            new Edge(lugged.Vertices[2], new Vertex(app.TransientGeometry.CreatePoint(3, 0, 10)), new LineSegment());
            Assert.Equal("Fräsen 20 40 100", Stock(Part(host, "Lasche.ipt", Box(app, -1, -1, 0, 3, 1, 10), lugged), Sortierreihenfolge.Auf));

            // The 10 cm diameter, 0.8 cm thick flange is milled at the default threshold of 10 and
            // turned at a threshold of 5.
            var flange = Part(host, "Flansch.ipt", Box(app, -5, -5, 0, 5, 5, 0.8), Cylinder(app, 5, 0, 0.8, true));
            Assert.Equal("Fräsen 8 100 100", Stock(flange, Sortierreihenfolge.Auf));
            Assert.Equal("Drehen 8 100 100", Stock(flange, Sortierreihenfolge.Ab, threshold: 5));

            // Two parallel axes count as turned only when their lengths cover the span from end to end.
            var gap = Part(host, "Luecke.ipt", Box(app, -1, -1, 0, 2, 1, 10), Cylinder(app, 1, 0, 3, true), Cylinder(app, 0.5, 7, 10, true, 1.5));
            // The cylinders cover z 0–3 and 7–10, so z 3–7 is uncovered and the part counts as
            // milled.
            Assert.Equal("Fräsen 20 30 100", Stock(gap, Sortierreihenfolge.Auf));
            var eccentric = Part(host, "Exzenter.ipt", Box(app, -1, -1, 2, 2, 1, 10), Cylinder(app, 1, 2, 6, true), Cylinder(app, 0.5, 6, 10, true, 1.5));
            // Here z 2–6 and 6–10 meet, so the span is covered and the part is turned: length 80,
            // width 30 from x −1..2, and 20.
            Assert.Equal("Drehen 80 30 20", Stock(eccentric, Sortierreihenfolge.Auf));

            var bored = Part(host, "Bohrung.ipt", Box(app, -2, -2, 0, 2, 2, 10), Cylinder(app, 1, 0, 10, false));
            // An inward normal makes the only cylinder a bore, so the part is milled.
            Assert.Equal("Fräsen 40 40 100", Stock(bored, Sortierreihenfolge.Auf));
            var shaft = Part(host, "Welle.ipt", Box(app, -1, -1, 0, 1, 1, 10), Cylinder(app, 1, 0, 10, true));
            // With turned evaluation off, even a plain shaft is reported as milled, sorted
            // descending.
            Assert.Equal("Fräsen 100 20 20", Stock(shaft, Sortierreihenfolge.Ab, turned: false));
        }

        [Fact]
        public void Sheet_metal_weldment_and_bodiless_stock()
        {
            using var host = new Host();
            var app = host.App;
            var sheet = WithBodies(host.Open<PartDocument>("Blech.ipt", "Type=Part", "SubType={9C464203-9BAE-11D3-8BAD-0060B0CE6BB4}", Mass),
                new SurfaceBody(Box(app, -1, -1, 0, 1, 1, 10), Cylinder(app, 1, 0, 10, true)));
            // With this SubType the part reports Blech, even though its body is a shaft.
            Assert.Equal("Blech 100 20 20", Stock(sheet, Sortierreihenfolge.Ab));

            var weldment = WithBodies(host.Open<AssemblyDocument>("Rahmen.iam", "Type=Assembly", "SubType={28EC8354-9024-440F-A8A2-0E0E55D635B0}", Mass),
                new SurfaceBody(Box(app, 0, 0, 0, 10, 2, 2)), new SurfaceBody(Box(app, 5, -1, 0, 6, 1, 8)));
            // The sizes come from the union of both bodies: x 0..10, y −1..2, z 0..8, giving 100,
            // 30 and 80, sorted ascending as 30 80 100.
            Assert.Equal("Schweißbaugruppe 30 80 100", Stock(weldment, Sortierreihenfolge.Auf));

            var assembly = host.Open<AssemblyDocument>("Gruppe.iam", "Type=Assembly", Mass);
            // An assembly without bodies falls back to its definition's RangeBox: 3, 4 and 5 cm
            // give 50 40 30 descending, with type Normal.
            assembly.ComponentDefinition.RangeBox = Box(app, 0, 0, 0, 3, 4, 5);
            Assert.Equal("Normal 50 40 30", Stock(assembly, Sortierreihenfolge.Ab));

            var empty = host.Open<PartDocument>("Leer.ipt", "Type=Part", Mass);
            empty.ComponentDefinition.RangeBox = Box(app, 0, 0, 0, 1, 2, 3);
            // A part without bodies also uses its RangeBox, but its type is Unbekannt.
            Assert.Equal("Unbekannt 10 20 30", Stock(empty, Sortierreihenfolge.Auf));

            var noVolume = WithBodies(host.Open<PartDocument>("Ohne.ipt", "Type=Part"), new SurfaceBody(Box(app, 0, 0, 0, 1, 2, 3)));
            // Without MassProperties the volume is zero, so all three sizes come out as 0 although
            // the type stays Fräsen.
            Assert.Equal("Fräsen 0 0 0", Stock(noVolume, Sortierreihenfolge.Auf));
        }

        [Fact]
        public void Sizes_are_rounded_up_sorted_and_taken_from_the_largest_body()
        {
            using var host = new Host();
            var app = host.App;
            var part = Part(host, "Teil.ipt", Box(app, 0, 0, 0, 1.23, 1.2005, 0.5));
            // Keine keeps x, y, z order. Rounding up turns 12.3 mm into 13, while 12.005 mm stays
            // 12.
            Assert.Equal("Fräsen 13 12 5", Stock(RohabmaßeAuslesen(part, false, Sortierreihenfolge.Keine, NachObenRunden: true)));
            // The true argument appends " mm" to each size.
            Assert.Equal("Fräsen 13 mm 12 mm 5 mm", Stock(RohabmaßeAuslesen(part, true, Sortierreihenfolge.Keine, NachObenRunden: true)));
            // Without rounding up, 12.3 mm becomes 12.
            Assert.Equal("Fräsen 12 12 5", Stock(RohabmaßeAuslesen(part, false, Sortierreihenfolge.Keine)));

            var dims = new List<double> { 5, 9, 2 };
            // The input list is sorted ascending in place, to 2, 5, 9; BDL then returns middle,
            // smallest and largest as 5, 2, 9.
            Assert.Equal(new double[] { 5, 2, 9 }, AbmaßeSortieren(Sortierreihenfolge.BDL, dims));
            Assert.Equal(new double[] { 2, 5, 9 }, dims);

            var twoBodies = WithBodies(host.Open<PartDocument>("Zwei.ipt", "Type=Part", Mass), new SurfaceBody(Box(app, 0, 0, 0, 10, 1, 1)), new SurfaceBody(Box(app, 0, 0, 5, 2, 2, 7)));
            // The first body has 10 × 1 × 1 = 10 cm³ and the second 2 × 2 × 2 = 8 cm³, so only the
            // first is measured.
            Assert.Equal("Fräsen 100 10 10", Stock(RohabmaßeAuslesen(twoBodies, false, Sortierreihenfolge.Ab, nurGrößterVolKörper: true)));
            // Across all bodies the range is x 0..10, y 0..2, z 0..7.
            Assert.Equal("Fräsen 100 20 70", Stock(RohabmaßeAuslesen(twoBodies, false, Sortierreihenfolge.Keine)));
        }

        // J36
        [Fact]
        public void A_bore_is_concave_a_shaft_is_not()
        {
            // A bare Application is enough here, because concavity is read from the face alone.
            var app = new Inventor.Application();
            Assert.True(GeometryHelper.IsConcave(Cylinder(app, 5, 0, 10, false)));
            Assert.False(GeometryHelper.IsConcave(Cylinder(app, 5, 0, 10, true)));
        }
    }
}
