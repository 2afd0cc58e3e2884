/*
 * Derives raw-stock data for an Inventor part or assembly: its three box dimensions in
 * millimetres, area, volume, mass and a stock type such as milled, turned, sheet or weldment.
 * RohabmaßeAuslesen is the entry point. For a part with bodies, FlattenBodies first copies the
 * bodies and reorients the copies so that the largest planar face lies in the XY plane. The boxes
 * of those copies are then measured, and unless the type is Blech, KoaxialeRotationsflächen groups
 * exterior cylinder and cone faces by a shared axis to decide whether the part counts as turned.
 * AbmaßeSortieren orders the three dimensions before they are formatted. The private helpers read
 * the static oApp, which RohabmaßeAuslesen sets first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Inventor;

using CommonTools;


namespace CommonTools
{
    public static class PhysicalProperties
    {
        /// <summary>
        /// Set from the component definition on every assembly or part call of RohabmaßeAuslesen.
        /// FlattenBodies, KoaxialeRotationsflächen and IsExterior take TransientGeometry and
        /// TransientBRep from it, so they only work after that assignment. Being static, it is
        /// shared by all callers and holds the application of the last document read.
        /// </summary>
        static Inventor.Application oApp;
        /// <summary>
        /// Stock type reported in HalbzeugInfo. Assemblies get Normal or Schweißbaugruppe, and a
        /// part with no bodies gets Unbekannt. Drehen is set only when the rotation analysis
        /// succeeds, Blech comes from the document subtype, and Fräsen is the starting value and
        /// the fallback.
        /// </summary>
        public enum HalbzeugTypBezeichnung
        {
            Unbekannt,
            Normal,
            Schweißbaugruppe,
            Fräsen,
            Drehen,
            Blech
        }
        /// <summary>
        /// Result of RohabmaßeAuslesen. All measures are strings, either with unit text from
        /// UnitsOfMeasure or as bare numbers formatted with the current culture. Any measure that
        /// is not computed keeps the "0" set at the start of the method. The two flags copy the
        /// override state of the mass properties.
        /// </summary>
        public struct HalbzeugInfo
        {
            public HalbzeugTypBezeichnung HalbzeugTyp;
            public string Masse;
            public string Volumen;
            public string Fläche;
            public string dX;
            public string dY;
            public string dZ;
            public bool MasseÜberschrieben;
            public bool VolumenÜberschrieben;
        }

        /// <summary>
        /// Order of the three dimensions in AbmaßeSortieren. Auf is ascending and Ab is descending.
        /// BDL, or any other value except Keine, gives middle, smallest, largest. Keine keeps the
        /// order in which the values were added.
        /// </summary>
        public enum Sortierreihenfolge
        {
            Auf,
            Ab,
            BDL,
            Keine
        }


        /// <summary>
        /// Nachkommastellen sets the decimals for lengths, area and volume, while mass always gets
        /// three. nurGrößterVolKörper measures only the body with the largest box.
        /// SchwellenWertFlanschWelle is the minimum length along the axis for a part to count as
        /// turned. AbmaßeDrehteilAuswerten switches the turned-part analysis on.
        /// </summary>
        public static HalbzeugInfo RohabmaßeAuslesen(Inventor.Document doc, bool EinheitenAnzeigen, 
            Sortierreihenfolge Sortieren, int Nachkommastellen = 0, bool NachObenRunden = false, bool AbmaßeDrehteilAuswerten = false, bool nurGrößterVolKörper = false, double SchwellenWertFlanschWelle = 10)
        {
            // These defaults are what the caller gets for every value the code below does not
            // reach. For example, the dimensions stay "0" when the volume is 0.0001 or less.
            HalbzeugInfo halbzeugInfo = new HalbzeugInfo()
            {
                Volumen = "0",
                Masse = "0",
                HalbzeugTyp = HalbzeugTypBezeichnung.Fräsen,
                Fläche = "0",
                dX = "0",
                dY = "0",
                dZ = "0"
            };
            // This check runs before the type dispatch, so it applies to any document. The
            // assembly branch replaces the type with Normal or Schweißbaugruppe anyway.
            if (doc.SubType == "{9C464203-9BAE-11D3-8BAD-0060B0CE6BB4}") { halbzeugInfo.HalbzeugTyp = HalbzeugTypBezeichnung.Blech; }

            try
            {
                // In assemblies the bodies are neither copied nor reoriented, so the box is
                // measured in assembly coordinates and no turned-part analysis is done.
                if (doc.DocumentType == DocumentTypeEnum.kAssemblyDocumentObject)
                {
                    halbzeugInfo.HalbzeugTyp = HalbzeugTypBezeichnung.Normal;
                    if (doc.SubType == "{28EC8354-9024-440F-A8A2-0E0E55D635B0}") { halbzeugInfo.HalbzeugTyp = HalbzeugTypBezeichnung.Schweißbaugruppe; }
                    
                    var asmDoc = (Inventor.AssemblyDocument)doc;
                    var asmDef = asmDoc.ComponentDefinition;
                    // Must be set here because the shared helpers rely on oApp, even though this
                    // branch calls none of them.
                    oApp = (Inventor.Application)asmDef.Application;
                    var uom = asmDoc.UnitsOfMeasure;
                    var massProps = asmDef.MassProperties;

                    var bodies = asmDef.SurfaceBodies;

                    Inventor.Point p1;
                    Inventor.Point p2;

                    // The overall box is the union of all body boxes. Without bodies, the box of
                    // the component definition is used instead.
                    if (bodies.Count > 0)
                    {
                        TransientGeometry tg = ((Inventor.Application)asmDef.Application).TransientGeometry;

                        // Starting at +∞ and −∞ lets the first body's box replace both corners on
                        // its first comparison.
                        p1 = tg.CreatePoint(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
                        p2 = tg.CreatePoint(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);
                        foreach (Inventor.SurfaceBody body in bodies)
                        {
                            Inventor.Box rangeBox = body.RangeBox;

                            Inventor.Point p1RangeBox = rangeBox.MinPoint;

                            if (p1RangeBox.X < p1.X) p1.X = p1RangeBox.X;
                            if (p1RangeBox.Y < p1.Y) p1.Y = p1RangeBox.Y;
                            if (p1RangeBox.Z < p1.Z) p1.Z = p1RangeBox.Z;


                            Inventor.Point p2RangeBox = rangeBox.MaxPoint;
                            if (p2RangeBox.X > p2.X) p2.X = p2RangeBox.X;
                            if (p2RangeBox.Y > p2.Y) p2.Y = p2RangeBox.Y;
                            if (p2RangeBox.Z > p2.Z) p2.Z = p2RangeBox.Z;

                        }
                    }
                    else
                    {
                        Inventor.Box box = asmDef.RangeBox;
                        p1 = box.MinPoint;
                        p2 = box.MaxPoint;
                    }

                    // Differences of the box corners in the document's internal length unit. The
                    // formatting below multiplies them by 10 to give millimetres.
                    List<double> dd = new List<double>();

                    dd.Add(p2.X - p1.X);
                    dd.Add(p2.Y - p1.Y);
                    dd.Add(p2.Z - p1.Z);

                    // The dimensions are formatted only inside this block, so if there are no mass
                    // properties, every string keeps its "0".
                    if (massProps != null)
                    {
                        double[] dimArray = AbmaßeSortieren(Sortieren, dd);
                        double x = dimArray[0];
                        double y = dimArray[1];
                        double z = dimArray[2];


                        // LengthDisplayPrecision is changed temporarily so that GetStringFromValue
                        // uses Nachkommastellen decimals, and the saved value StdPrecision is
                        // written back at the end of this branch.
                        if (EinheitenAnzeigen)
                        {
                            int StdPrecision = uom.LengthDisplayPrecision;
                            uom.LengthDisplayPrecision = Nachkommastellen;
                            if (massProps.Area > 0.0001)
                            {
                                halbzeugInfo.Fläche = uom.GetStringFromValue(massProps.Area, "mm mm");
                            }

                            if (massProps.Volume > 0.0001)
                            {
                                halbzeugInfo.Volumen = uom.GetStringFromValue(massProps.Volume, "mm mm mm");
                                // Rounding up adds half a step minus a hundredth of a step before
                                // rounding. For example, with Nachkommastellen 0 and x = 1.23,
                                // 12.3 + 0.5 − 0.01 = 12.79 gives "13", while 12.0 gives 12.49 and
                                // stays "12".
                                if (NachObenRunden)
                                {
                                    halbzeugInfo.dX = (Math.Round(x * 10 + 5 * Math.Pow(10,(-Nachkommastellen-1)) - Math.Pow(10,(-Nachkommastellen-2)), Nachkommastellen)).ToString() + " mm";
                                    halbzeugInfo.dY = (Math.Round(y * 10 + 5 * Math.Pow(10,(-Nachkommastellen-1)) - Math.Pow(10,(-Nachkommastellen-2)), Nachkommastellen)).ToString() + " mm";
                                    halbzeugInfo.dZ = (Math.Round(z * 10 + 5 * Math.Pow(10,(-Nachkommastellen-1)) - Math.Pow(10,(-Nachkommastellen-2)), Nachkommastellen)).ToString() + " mm";
                                }
                                else
                                {
                                    // Math.Round without a MidpointRounding argument rounds halves
                                    // to even, so 12.5 gives "12".
                                    halbzeugInfo.dX = (Math.Round(x * 10,Nachkommastellen)).ToString() + " mm";
                                    halbzeugInfo.dY = (Math.Round(y * 10,Nachkommastellen)).ToString() + " mm";
                                    halbzeugInfo.dZ = (Math.Round(z * 10,Nachkommastellen)).ToString() + " mm";
                                }
                            }

                            // The mass string is built with precision 3, and the user's precision
                            // is then restored from StdPrecision.
                            uom.LengthDisplayPrecision = 3;
                            halbzeugInfo.Masse = uom.GetStringFromValue(massProps.Mass, "kg");
                            halbzeugInfo.MasseÜberschrieben = massProps.MassOverridden;


                            uom.LengthDisplayPrecision = StdPrecision;
                        }
                        else
                        {
                            // Without units the raw values are scaled by hand: area ×100 and
                            // volume ×1000 turn square and cubic centimetres into square and cubic
                            // millimetres before rounding.
                            if (massProps.Area > 0.0001)
                            {
                                halbzeugInfo.Fläche = Math.Round(massProps.Area * 10 * 10, Nachkommastellen).ToString();
                            }

                            if (massProps.Volume > 0.0001)
                            {
                                halbzeugInfo.Volumen = Math.Round(massProps.Volume * 10 * 10 * 10, Nachkommastellen).ToString();
                                halbzeugInfo.VolumenÜberschrieben = massProps.VolumeOverridden;
                                if (NachObenRunden)
                                {
                                    halbzeugInfo.dX = (Math.Round(x * 10 + 5 * Math.Pow(10, (-Nachkommastellen - 1)) - Math.Pow(10, (-Nachkommastellen - 2)), Nachkommastellen)).ToString();
                                    halbzeugInfo.dY = (Math.Round(y * 10 + 5 * Math.Pow(10, (-Nachkommastellen - 1)) - Math.Pow(10, (-Nachkommastellen - 2)), Nachkommastellen)).ToString();
                                    halbzeugInfo.dZ = (Math.Round(z * 10 + 5 * Math.Pow(10, (-Nachkommastellen - 1)) - Math.Pow(10, (-Nachkommastellen - 2)), Nachkommastellen)).ToString();
                                }
                                else
                                {
                                    halbzeugInfo.dX = (Math.Round(x * 10, Nachkommastellen)).ToString();
                                    halbzeugInfo.dY = (Math.Round(y * 10, Nachkommastellen)).ToString();
                                    halbzeugInfo.dZ = (Math.Round(z * 10, Nachkommastellen)).ToString();
                                }
                            }

                            // The mass is the unformatted value of the mass properties, rounded to
                            // three decimals whatever Nachkommastellen says.
                            halbzeugInfo.Masse = Math.Round(massProps.Mass, 3).ToString();
                            halbzeugInfo.MasseÜberschrieben = massProps.MassOverridden;

                        }
                    }
                }
                else if (doc.DocumentType == DocumentTypeEnum.kPartDocumentObject)
                {
                    // Parts are measured on reoriented copies of their bodies and may be
                    // classified as turned, unlike assemblies.
                    var partDoc = (Inventor.PartDocument)doc;
                    var partDef = partDoc.ComponentDefinition;

                    oApp = (Inventor.Application)partDef.Application;

                    var uom = partDoc.UnitsOfMeasure;
                    TransientGeometry tg = oApp.TransientGeometry;
                    var massProps = partDef.MassProperties;
                    var bodies = partDef.SurfaceBodies;

                    Inventor.Point p1;
                    Inventor.Point p2;
                    List<double> dd = new List<double>();

                    // The copies from FlattenBodies provide both the box and the faces for the
                    // rotation analysis, so all lengths refer to the frame of the largest planar
                    // face.
                    if (bodies.Count > 0)
                    {
                        // Bodies are copied and reoriented before the rotation analysis; the
                        // boxes are taken from the copies too, so they lie in the frame of the
                        // axes.
                        SurfaceBody[] bodyArray = FlattenBodies(bodies);

                        p1 = tg.CreatePoint(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
                        p2 = tg.CreatePoint(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);

                        // Faces whose radius or length along the axis is 0.1 or less are ignored
                        // by KoaxialeRotationsflächen, so small fillets and short chamfers do not
                        // form rotation groups.
                        double kleinsteAbmessung = 0.1; // in cm
                        
                        // Here only the body with the largest range-box volume is measured. It is
                        // taken from the flattened copies, and the volume is the box
                        // volume, not the solid's. With equal volumes, OrderBy is stable, so the
                        // last of them in body order wins.
                        if (nurGrößterVolKörper)
                        {
                            List<(double volume, Box box)> bodysVol = new List<(double, Box)>();
                            foreach (SurfaceBody body in bodyArray)
                            {
                                Box box = body.RangeBox;
                                double volume = (box.MaxPoint.X - box.MinPoint.X) * (box.MaxPoint.Y - box.MinPoint.Y) * (box.MaxPoint.Z - box.MinPoint.Z);
                                bodysVol.Add((volume,box));
                            }
                            bodysVol = bodysVol.OrderBy(tpl=>tpl.volume).ToList();
                            Box box2 = bodysVol.Last().box;
                            p2 = box2.MaxPoint;
                            p1 = box2.MinPoint;
                        }
                        else
                        {
                            // Union of all copied body boxes, built in the same way as in the
                            // assembly branch.
                            foreach (Inventor.SurfaceBody body in bodyArray)
                            {
                                Inventor.Box rangeBox = body.RangeBox;

                                Inventor.Point p1RangeBox = rangeBox.MinPoint;

                                if (p1RangeBox.X < p1.X) p1.X = p1RangeBox.X;
                                if (p1RangeBox.Y < p1.Y) p1.Y = p1RangeBox.Y;
                                if (p1RangeBox.Z < p1.Z) p1.Z = p1RangeBox.Z;


                                Inventor.Point p2RangeBox = rangeBox.MaxPoint;
                                if (p2RangeBox.X > p2.X) p2.X = p2RangeBox.X;
                                if (p2RangeBox.Y > p2.Y) p2.Y = p2RangeBox.Y;
                                if (p2RangeBox.Z > p2.Z) p2.Z = p2RangeBox.Z;
                            }

                        }

                        // A part of type Blech skips the rotation analysis entirely and reports
                        // its plain box dimensions.
                        if (halbzeugInfo.HalbzeugTyp != HalbzeugTypBezeichnung.Blech)
                        {
                            List<KoaxialeDrehflächen> flächenDrehgrößen = KoaxialeRotationsflächen(bodyArray, kleinsteAbmessung);

                            // Divided by 10 so that it is compared in the same units as the box
                            // lengths. The default of 10 becomes 1.
                            SchwellenWertFlanschWelle /= 10;

                            // Without the switch, or when no exterior cylinder or cone face
                            // qualifies, the part is milled and the box is used unchanged.
                            if (AbmaßeDrehteilAuswerten && flächenDrehgrößen.Count > 0)
                            {
                                // The first group's axis serves as the reference direction for all
                                // other groups.
                                var centerAxis = flächenDrehgrößen[0].CenterLine.Direction.AsVector();
                                bool einzelneFlächeIstDrehteil = true;
                                if (flächenDrehgrößen.Count > 1)
                                {
                                    for (int i = 1; i < flächenDrehgrößen.Count; i++)
                                    {
                                        Inventor.Vector vct3 = flächenDrehgrößen[i].CenterLine.Direction.AsVector();
                                        vct3.AddVector(centerAxis);
                                        // The sum of two unit vectors has length 2 when they are
                                        // parallel and 0 when they are antiparallel. Any other
                                        // length means the axes differ, for example √2 ≈ 1.414 for
                                        // perpendicular axes, and the part is not turned.
                                        if (Math.Abs(vct3.Length) > 0.0001 && Math.Abs(vct3.Length) < 1.9999)
                                        {
                                            einzelneFlächeIstDrehteil = false;
                                            break;
                                        }
                                    }

                                    if (einzelneFlächeIstDrehteil)
                                    {
                                        // summierte flächenDrehgrößen dürfen nicht kleiner sein als die Gesamtabmessung
                                        double summe = 0;
                                        // For example, two groups of axial lengths 3 and 2 whose
                                        // faces span from 0 to 6 give a sum of 5, which is less
                                        // than 6, so the part is rejected. Cone faces contribute
                                        // their slant length, which is never shorter than their
                                        // axial length.
                                        double minCenter = double.PositiveInfinity;
                                        double maxCenter = double.NegativeInfinity;

                                        foreach (var flächenDrehgröße in flächenDrehgrößen)
                                        {
                                            summe = summe + flächenDrehgröße.Elementlänge;
                                            if (flächenDrehgröße.extendMin < minCenter) minCenter = flächenDrehgröße.extendMin;
                                            if (flächenDrehgröße.extendMax > maxCenter) maxCenter = flächenDrehgröße.extendMax;
                                        }

                                        // The summed axial lengths of all groups must cover the
                                        // combined axial span of the groups. If they fall short,
                                        // the rotation faces leave gaps and the part is not
                                        // treated as turned. The span runs from the lowest to the
                                        // highest end.
                                        if (summe + 0.0001 < maxCenter - minCenter)
                                        {
                                            einzelneFlächeIstDrehteil = false;
                                        }
                                    }
                                }


                                // Checks that no edge reaches beyond the largest radius of its
                                // group.
                                bool vertexIsTooFar = false;

                                if (einzelneFlächeIstDrehteil)
                                {
                                    foreach (var flächenDrehgröße in flächenDrehgrößen)
                                    {
                                        // A vertex may lie on the largest radius of its group,
                                        // plus a small tolerance.
                                        double toleranz = flächenDrehgröße.MaxRadius + 0.0001;
                                        foreach (Face drehfläche in flächenDrehgröße.Drehflächen)
                                        {
                                            foreach (Vertex vertex in drehfläche.Vertices)
                                            {
                                                foreach (Edge curEdge in vertex.Edges)
                                                {
                                                    // Every edge at every vertex of every grouped face
                                                    // is checked by both of its endpoints. The goto
                                                    // leaves all four loops at the first edge that
                                                    // reaches too far.
                                                    if (Math.Max(flächenDrehgröße.CenterLine.DistanceTo(curEdge.StartVertex.Point), 
                                                        flächenDrehgröße.CenterLine.DistanceTo(curEdge.StopVertex.Point)) > toleranz)
                                                    {
                                                        vertexIsTooFar = true;
                                                        goto PrüfungBeendet;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // If the axis-direction or coverage test failed,
                                // einzelneFlächeIstDrehteil is false and the part is milled, as it
                                // is when a vertex reaches too far.
                                PrüfungBeendet:

                                if (einzelneFlächeIstDrehteil && !vertexIsTooFar)
                                {
                                    // Read again from the first group, so this is the same
                                    // direction used in the axis comparison above.
                                    centerAxis = flächenDrehgrößen[0].CenterLine.Direction.AsVector();
                                    double x = p2.X - p1.X;
                                    double y = p2.Y - p1.Y;
                                    double z = p2.Z - p1.Z;

                                    double d1 = x;
                                    double d2 = y;
                                    double d3 = z;

                                    // The part is turned only when the shared axis lies along a
                                    // world axis and the box is longer than the threshold along
                                    // it. For example, with the axis along Z and x = 4, y = 4, z =
                                    // 5 against a threshold of 1, the result is Drehen with d1 =
                                    // 5, d2 = 4, d3 = 4.
                                    if (Math.Abs(centerAxis.X) > 0.9999 && x > SchwellenWertFlanschWelle + 0.0001)
                                    {
                                        halbzeugInfo.HalbzeugTyp = HalbzeugTypBezeichnung.Drehen;
                                        // Keine makes AbmaßeSortieren keep the order length along
                                        // the axis, larger cross dimension, smaller cross
                                        // dimension.
                                        Sortieren = Sortierreihenfolge.Keine;
                                        d1 = x;
                                        d2 = Math.Max(y, z);
                                        d3 = Math.Min(y, z);
                                    }
                                    else if (Math.Abs(centerAxis.Y) > 0.9999 && y > SchwellenWertFlanschWelle + 0.0001)
                                    {
                                        halbzeugInfo.HalbzeugTyp = HalbzeugTypBezeichnung.Drehen;
                                        Sortieren = Sortierreihenfolge.Keine;
                                        d1 = y;
                                        d2 = Math.Max(x, z);
                                        d3 = Math.Min(x, z);
                                    }
                                    else if (Math.Abs(centerAxis.Z) > 0.9999 && z > SchwellenWertFlanschWelle + 0.0001)
                                    {
                                        halbzeugInfo.HalbzeugTyp = HalbzeugTypBezeichnung.Drehen;
                                        Sortieren = Sortierreihenfolge.Keine;
                                        d1 = z;
                                        d2 = Math.Max(x, y);
                                        d3 = Math.Min(x, y);
                                    }
                                    else
                                    {
                                        // An axis that is not aligned with X, Y or Z, or a part
                                        // too short along its axis, such as a thin disc, ends as
                                        // milled even though its faces passed every test.
                                        halbzeugInfo.HalbzeugTyp = HalbzeugTypBezeichnung.Fräsen;
                                    }

                                    dd.Add(d1);
                                    dd.Add(d2);
                                    dd.Add(d3);
                                }
                                else
                                {
                                    // Failed axis, coverage or vertex tests fall back to milled
                                    // stock with the plain box dimensions.
                                    halbzeugInfo.HalbzeugTyp = HalbzeugTypBezeichnung.Fräsen;
                                    dd.Add(p2.X - p1.X);
                                    dd.Add(p2.Y - p1.Y);
                                    dd.Add(p2.Z - p1.Z);
                                }

                            }
                            else
                            {
                                halbzeugInfo.HalbzeugTyp = HalbzeugTypBezeichnung.Fräsen;
                                dd.Add(p2.X - p1.X);
                                dd.Add(p2.Y - p1.Y);
                                dd.Add(p2.Z - p1.Z);
                            }

                        }
                        else
                        {
                            // Sheet parts keep Blech and report the box of the reoriented copies.
                            dd.Add(p2.X - p1.X);
                            dd.Add(p2.Y - p1.Y);
                            dd.Add(p2.Z - p1.Z);
                        }
                    }
                    else
                    {
                        // A part without bodies has no faces to analyse, so its type becomes
                        // Unbekannt and the box of the component definition is used.
                        halbzeugInfo.HalbzeugTyp = HalbzeugTypBezeichnung.Unbekannt;

                        Inventor.Box box = partDef.RangeBox;
                        p1 = box.MinPoint;
                        p2 = box.MaxPoint;

                        dd.Add(p2.X - p1.X);
                        dd.Add(p2.Y - p1.Y);
                        dd.Add(p2.Z - p1.Z);
                    }

                    // The formatting below matches the assembly branch, but it uses the dd filled
                    // by whichever part branch ran.
                    if (massProps != null)
                    {
                        double[] dimArray = AbmaßeSortieren(Sortieren, dd);
                        double x = dimArray[0];
                        double y = dimArray[1];
                        double z = dimArray[2];

                        if (EinheitenAnzeigen)
                        {
                            int StdPrecision = uom.LengthDisplayPrecision;
                            uom.LengthDisplayPrecision = Nachkommastellen;

                            if (massProps.Area > 0.0001)
                            {
                                halbzeugInfo.Fläche = uom.GetStringFromValue(massProps.Area, "mm mm");
                            }

                            if (massProps.Volume > 0.0001)
                            {
                                halbzeugInfo.Volumen = uom.GetStringFromValue(massProps.Volume, "mm mm mm");
                                if (NachObenRunden)
                                {
                                    halbzeugInfo.dX = (Math.Round(x * 10 + 5 * Math.Pow(10, (-Nachkommastellen - 1)) - Math.Pow(10, (-Nachkommastellen - 2)), Nachkommastellen)).ToString() + " mm";
                                    halbzeugInfo.dY = (Math.Round(y * 10 + 5 * Math.Pow(10, (-Nachkommastellen - 1)) - Math.Pow(10, (-Nachkommastellen - 2)), Nachkommastellen)).ToString() + " mm";
                                    halbzeugInfo.dZ = (Math.Round(z * 10 + 5 * Math.Pow(10, (-Nachkommastellen - 1)) - Math.Pow(10, (-Nachkommastellen - 2)), Nachkommastellen)).ToString() + " mm";
                                }
                                else
                                {
                                    halbzeugInfo.dX = (Math.Round(x * 10,Nachkommastellen)).ToString() + " mm";
                                    halbzeugInfo.dY = (Math.Round(y * 10,Nachkommastellen)).ToString() + " mm";
                                    halbzeugInfo.dZ = (Math.Round(z * 10,Nachkommastellen)).ToString() + " mm";
                                }
                            }

                            uom.LengthDisplayPrecision = 3;
                            halbzeugInfo.Masse = uom.GetStringFromValue(massProps.Mass, "kg");
                            halbzeugInfo.MasseÜberschrieben = massProps.MassOverridden;


                            uom.LengthDisplayPrecision = StdPrecision;
                        }
                        else
                        {
                            if (massProps.Area > 0.0001)
                            {
                                halbzeugInfo.Fläche = Math.Round(massProps.Area * 10 * 10, Nachkommastellen).ToString();
                            }

                            if (massProps.Volume > 0.0001)
                            {
                                halbzeugInfo.Volumen = Math.Round(massProps.Volume * 10 * 10 * 10, Nachkommastellen).ToString();
                                halbzeugInfo.VolumenÜberschrieben = massProps.VolumeOverridden;
                                if (NachObenRunden)
                                {
                                    halbzeugInfo.dX = (Math.Round(x * 10 + 5 * Math.Pow(10, (-Nachkommastellen - 1)) - Math.Pow(10, (-Nachkommastellen - 2)), Nachkommastellen)).ToString();
                                    halbzeugInfo.dY = (Math.Round(y * 10 + 5 * Math.Pow(10, (-Nachkommastellen - 1)) - Math.Pow(10, (-Nachkommastellen - 2)), Nachkommastellen)).ToString();
                                    halbzeugInfo.dZ = (Math.Round(z * 10 + 5 * Math.Pow(10, (-Nachkommastellen - 1)) - Math.Pow(10, (-Nachkommastellen - 2)), Nachkommastellen)).ToString();
                                }
                                else
                                {
                                    halbzeugInfo.dX = (Math.Round(x * 10,Nachkommastellen)).ToString();
                                    halbzeugInfo.dY = (Math.Round(y * 10,Nachkommastellen)).ToString(); ;
                                    halbzeugInfo.dZ = (Math.Round(z * 10,Nachkommastellen)).ToString();
                                }

                            }

                            halbzeugInfo.Masse = Math.Round(massProps.Mass, 3).ToString();
                            halbzeugInfo.MasseÜberschrieben = massProps.MassOverridden;
                        }
                    }
                }
            }
            catch
            {
            }

            // An exception inside the try also leads here, and the struct then holds only the
            // fields set before it. Document types that are neither assemblies nor parts get the
            // initial defaults.
            return halbzeugInfo;
        }

        /// <summary>
        /// Sorts the caller's list in place unless the order is Keine, and reads only its first
        /// three entries, so the list needs at least three. Example: dd = [5, 2, 9] sorts to [2, 5,
        /// 9] and gives Auf 2, 5, 9; Ab 9, 5, 2; BDL 5, 2, 9.
        /// </summary>
        public static double[] AbmaßeSortieren(Sortierreihenfolge Sortieren,List<double> dd)
        {
            double[] d1d3 = new double[3];
            
            if (Sortieren == Sortierreihenfolge.Keine)
            {
                d1d3[0] = dd[0];
                d1d3[1] = dd[1];
                d1d3[2] = dd[2];
            }
            else
            {
                dd.Sort();
                switch (Sortieren)
                {
                    case Sortierreihenfolge.Auf:
                        d1d3[0] = dd[0];
                        d1d3[1] = dd[1];
                        d1d3[2] = dd[2];
                        break;
                    case Sortierreihenfolge.Ab:
                        d1d3[0] = dd[2];
                        d1d3[1] = dd[1];
                        d1d3[2] = dd[0];
                        break;
                    default:
                        d1d3[0] = dd[1];
                        d1d3[1] = dd[0];
                        d1d3[2] = dd[2];
                        break;
                }
            }

            return d1d3;
        }
        /// <summary>
        /// Returns transient copies of the bodies. When a planar face with a straight edge exists,
        /// all copies are moved so that the largest planar face lies in the XY plane with its
        /// chosen edge along X. Otherwise the copies are returned unmoved.
        /// </summary>
        static SurfaceBody[] FlattenBodies(SurfaceBodies oSrfBodies)
        {

            Inventor.SurfaceBody[] bodies = new Inventor.SurfaceBody[oSrfBodies.Count];

            Inventor.TransientBRep tBRep = oApp.TransientBRep;

            for (int i = 0; i < oSrfBodies.Count; i++)
            {
                // The SurfaceBodies collection is indexed from 1, while the array is indexed from
                // 0.
                bodies[i] = oSrfBodies[i + 1];
                // Only these transient copies are transformed below, not the document's own
                // bodies.
                bodies[i] = tBRep.Copy(bodies[i]);
            }

            double maxArea = 0.0;
            Face maxAreaFace = null;
            foreach (SurfaceBody bdy in bodies)
            {
                foreach (Face fce in bdy.Faces)
                {
                    // Looks for the planar face with the largest area across all bodies. Faces of
                    // equal area do not replace the first one found.
                    if ((fce.Geometry is Plane) == true)
                    {
                        if (fce.Evaluator.Area > maxArea)
                        {
                            maxArea = fce.Evaluator.Area;
                            maxAreaFace = fce;
                        }

                    }
                }
            }

            // Without any planar face there is no frame to align to.
            if (maxAreaFace == null)
            {
                return bodies;
            }

            List<Kante> edgeInfos = new List<Kante>();

            foreach (Edge edge in maxAreaFace.Edges)
            {
                if (edge.GeometryType == CurveTypeEnum.kLineSegmentCurve)
                {
                    Kante neueKante = new Kante()
                    {
                        Edge = edge,
                    };
                    double abstand = edge.StartVertex.Point.DistanceTo(edge.StopVertex.Point);
                    neueKante.Wert = abstand;
                    // Convert.ToInt32 rounds to the nearest integer, so only lengths very close to
                    // a whole unit score 1. For example, 5.0 gives 5 % 5 = 0 and scores 1, 5.3
                    // gives 0.3 and scores 0, and 5.7 gives 5.7 % 6 = 5.7 and scores 0. Lengths
                    // below 0.5 give % 0 = NaN and score 0.
                    if ((abstand % Convert.ToInt32(abstand)) < 0.001) neueKante.Genauigkeitsfaktor = 1; else neueKante.Genauigkeitsfaktor = 0;

                    edgeInfos.Add(neueKante);
                }
            }
            // Edges with a whole-number length come first, and within each score the longest edge
            // comes first, so edgeInfos[0] is the longest whole-length edge if there is one.
            edgeInfos = edgeInfos.OrderByDescending(p => p.Genauigkeitsfaktor).ThenByDescending(p => p.Wert).ToList();


            // When the largest planar face has no straight edge, edgeInfos is empty and the copies
            // are returned unrotated.
            if (maxAreaFace != null && edgeInfos.Count > 0)
            {
                var edgeLine = edgeInfos[0].Edge.Geometry as Inventor.LineSegment;
                var facePlane = maxAreaFace.Geometry as Inventor.Plane;

                Inventor.Point oPoint1 = edgeInfos[0].Edge.StartVertex.Point;

                Inventor.UnitVector oVector1 = edgeLine.Direction;
                Inventor.UnitVector oVector2 = facePlane.Normal;
                // The face normal crossed with the edge direction gives the third axis, so edge
                // direction, cross product and normal map to X, Y and Z as a right-handed frame.
                Inventor.UnitVector oVector3 = oVector2.CrossProduct(oVector1);

                Inventor.TransientGeometry tg = oApp.TransientGeometry;
                Inventor.Point oPoint2 = tg.CreatePoint(0, 0, 0);
                Inventor.UnitVector oUnitVector1 = tg.CreateUnitVector(1, 0, 0);
                Inventor.UnitVector oUnitVector2 = tg.CreateUnitVector(0, 1, 0);
                Inventor.UnitVector oUnitVector3 = tg.CreateUnitVector(0, 0, 1);

                Inventor.Matrix oMatrix = tg.CreateMatrix();
                // The matrix maps the frame at the edge's start point onto the world frame at the
                // origin, so that point goes to the origin, the edge direction to X and the face
                // normal to Z.
                oMatrix.SetToAlignCoordinateSystems(oPoint1, oVector1.AsVector(), oVector3.AsVector(), oVector2.AsVector(), oPoint2, oUnitVector1.AsVector(), oUnitVector2.AsVector(), oUnitVector3.AsVector());

                foreach (var body in bodies)
                {
                    // The same matrix is applied to every copy, so the bodies keep their positions
                    // relative to each other.
                    tBRep.Transform(body, oMatrix);
                }
            }

            return bodies;
        }

        /// <summary>
        /// Gives the distance between two points along the world axis matched by axisOfRotation, or
        /// 0 if the axis matches none. For example, p1.X = 3, p2.X = 7 and an axis (1, 0, 0) give
        /// 4.
        /// </summary>
        private static double OrthogonalAbstand(Inventor.Point p1, Inventor.Point p2,Inventor.UnitVector axisOfRotation)
        {
            double abstand = 0;
            if (Math.Abs(axisOfRotation.X) > 0.9999)
            {
                abstand = Math.Abs(p1.X - p2.X);
            }
            else if (Math.Abs(axisOfRotation.Y) > 0.9999)
            {
                abstand = Math.Abs(p1.Y - p2.Y);
            }
            else if (Math.Abs(axisOfRotation.Z) > 0.9999)
            {
                abstand = Math.Abs(p1.Z - p2.Z);
            }
            return abstand;
        }

        /// <summary>
        /// Collects the exterior cylinder and cone faces of all bodies into groups that share one
        /// axis line. Each group records its face list, its radius range, its extent along the
        /// axis, and the summed lengths and hull areas of its faces.
        /// </summary>
        private static List<KoaxialeDrehflächen> KoaxialeRotationsflächen(SurfaceBody[] srfBodies, double kleinsteAbmessung)
        {

            List<KoaxialeDrehflächen> flächenDrehgröße = new List<KoaxialeDrehflächen>();
            foreach (var srfBody in srfBodies)
            {
                Inventor.Box box = srfBody.RangeBox;
                Inventor.Point p1 = box.MinPoint;
                Inventor.Point p2 = box.MaxPoint;
                Inventor.TransientGeometry tg = oApp.TransientGeometry;
                Inventor.Point mittelPunkt = tg.CreatePoint((p2.X + p1.X) / 2, (p2.Y + p1.Y) / 2, (p2.Z + p1.Z) / 2);

                foreach (Inventor.Face face in srfBody.Faces)
                {
                    // Only faces that are both cylinders or cones and whose normal points away
                    // from the axis qualify, so bores and other inner faces are left out.
                    if (IsCylinderOrCone(face, out double radius, out Inventor.Vector axisOfRotation,
                            out Inventor.Point basePoint, out double flaecheHuelle, out double innenLaenge)
                            && IsExterior(face, radius, axisOfRotation, basePoint))

                    {
                        double längeAußenfläche = LängeInRichtungDrehachse(face, axisOfRotation);

                        // LängeInRichtungDrehachse returns −1 for an axis not aligned with X, Y or
                        // Z, so such faces fail here as well.
                        if (radius > kleinsteAbmessung && längeAußenfläche > kleinsteAbmessung)
                        {
                            Inventor.Line lin = tg.CreateLine(basePoint, axisOfRotation);

                            KoaxialeDrehflächen existierendeFläche = null;

                            foreach (KoaxialeDrehflächen fd in flächenDrehgröße)
                            {
                                Inventor.Vector vct3 = axisOfRotation.Copy();
                                vct3.AddVector(fd.CenterLine.Direction.AsVector());
                                // Two axes count as one line when they are parallel or
                                // antiparallel and the new face's base point lies within 0.0001 of
                                // the group's line. The first matching group takes the face.
                                if (vct3.Length > 1.9999 || vct3.Length < 0.0001)
                                {
                                    if (fd.CenterLine.DistanceTo(basePoint) < 0.0001)
                                    {
                                        existierendeFläche = fd;
                                        break;
                                    }
                                }
                            }
                            if (existierendeFläche == null)
                            {
                                existierendeFläche = new KoaxialeDrehflächen();
                                flächenDrehgröße.Add(existierendeFläche);
                                existierendeFläche.Drehflächen = new List<Face>();
                                existierendeFläche.Elementlänge = 0;
                                existierendeFläche.MinRadius = double.PositiveInfinity;
                                existierendeFläche.extendMin = double.PositiveInfinity;
                                // The group's extent starts empty, from +∞ to −∞.
                                existierendeFläche.extendMax = double.NegativeInfinity;

                            }
                            // A new group has MaxRadius 0, so its first face always sets
                            // CenterLine. After that the line follows the face with the largest
                            // radius so far.
                            if (radius > existierendeFläche.MaxRadius)
                            {
                                existierendeFläche.CenterLine = lin;
                            }
                            existierendeFläche.Drehflächen.Add(face);

                            Inventor.Box fivaBox = face.Evaluator.RangeBox;
                            Inventor.Point fvp1 = fivaBox.MinPoint;
                            Inventor.Point fvp2 = fivaBox.MaxPoint;
                            // The group's extent along the axis is the union of its faces' boxes
                            // along the matching world axis. The test coverage in
                            // RohabmaßeAuslesen reads it.
                            if (Math.Abs(axisOfRotation.X) > 0.9999)
                            {
                                if (fvp1.X < existierendeFläche.extendMin) existierendeFläche.extendMin = fvp1.X;
                                if (fvp2.X > existierendeFläche.extendMax) existierendeFläche.extendMax = fvp2.X;
                            }
                            else if (Math.Abs(axisOfRotation.Y) > 0.9999)
                            {
                                if (fvp1.Y < existierendeFläche.extendMin) existierendeFläche.extendMin = fvp1.Y;
                                if (fvp2.Y > existierendeFläche.extendMax) existierendeFläche.extendMax = fvp2.Y;
                            }
                            else if (Math.Abs(axisOfRotation.Z) > 0.9999)
                            {
                                if (fvp1.Z < existierendeFläche.extendMin) existierendeFläche.extendMin = fvp1.Z;
                                if (fvp2.Z > existierendeFläche.extendMax) existierendeFläche.extendMax = fvp2.Z;
                            }
                            // innenLaenge is the axial length for a cylinder and the slant length
                            // for a cone, and flaecheHuelle is the lateral area from
                            // IsCylinderOrCone.
                            existierendeFläche.Elementlänge = existierendeFläche.Elementlänge + innenLaenge;
                            existierendeFläche.Hüllfläche = existierendeFläche.Hüllfläche + flaecheHuelle;
                            existierendeFläche.MinRadius = Math.Min(radius, existierendeFläche.MinRadius);
                            existierendeFläche.MaxRadius = Math.Max(radius, existierendeFläche.MaxRadius);
                        }
                    }
                }
            }
            return flächenDrehgröße;
        }

        /// <summary>
        /// Returns the face box's extent along the world axis that the rotation axis matches within
        /// 0.9999, or −1 when the axis is oblique.
        /// </summary>
        private static double LängeInRichtungDrehachse(Face face, Vector axisOfRotation)
        {
            double längeInProjektionsachse = -1;

            Inventor.Box fivaBox = face.Evaluator.RangeBox;
            Inventor.Point fvp1 = fivaBox.MinPoint;
            Inventor.Point fvp2 = fivaBox.MaxPoint;
            double längeX = fvp2.X - fvp1.X;
            double längeY = fvp2.Y - fvp1.Y;
            double längeZ = fvp2.Z - fvp1.Z;


            if (Math.Abs(axisOfRotation.X) > 0.9999)
            {
                längeInProjektionsachse = längeX;
            }
            else if (Math.Abs(axisOfRotation.Y) > 0.9999)
            {
                längeInProjektionsachse = längeY;
            }
            else if (Math.Abs(axisOfRotation.Z) > 0.9999)
            {
                längeInProjektionsachse = längeZ;
            }

            return längeInProjektionsachse;
        }

        /// <summary>
        /// Returns true exactly for cylinder and cone faces, the only cases that assign
        /// axisOfRotation. Other faces keep −1 and null in every out value. The length uses the
        /// face box along an aligned axis and stays −1 when the axis is oblique.
        /// </summary>
        private static bool IsCylinderOrCone(Face face, out double radius, out Vector axisOfRotation, out Inventor.Point basePoint, out double hullArea, out double length)
        {
            radius = -1;
            axisOfRotation = null;
            basePoint = null;
            hullArea = -1;
            length = -1;

            Inventor.Box fivaBox = face.Evaluator.RangeBox;
            Inventor.Point fvp1 = fivaBox.MinPoint;
            Inventor.Point fvp2 = fivaBox.MaxPoint;
            double längeX = fvp2.X - fvp1.X;
            double längeY = fvp2.Y - fvp1.Y;
            double längeZ = fvp2.Z - fvp1.Z;
            if (face.SurfaceType == SurfaceTypeEnum.kCylinderSurface)
            {
                var cylinder = (Cylinder)face.Geometry;
                radius = cylinder.Radius;
                axisOfRotation = cylinder.AxisVector.AsVector();
                basePoint = cylinder.BasePoint;

                if (Math.Abs(axisOfRotation.X) > 0.9999)
                {
                    length = längeX;
                }
                else if (Math.Abs(axisOfRotation.Y) > 0.9999)
                {
                    length = längeY;
                }
                else if (Math.Abs(axisOfRotation.Z) > 0.9999)
                {
                    length = längeZ;
                }
                // Lateral area of a cylinder. For example, radius 1 and length 3 give 2·1·π·3 ≈
                // 18.85.
                hullArea = 2 * radius * Math.PI * length;

            }

            else if (face.SurfaceType == SurfaceTypeEnum.kConeSurface)
            {
                var cone = (Cone)face.Geometry;
                radius = cone.Radius;
                axisOfRotation = cone.AxisVector.AsVector();
                basePoint = cone.BasePoint;

                if (Math.Abs(axisOfRotation.X) > 0.9999)
                {
                    length = längeX;
                }
                else if (Math.Abs(axisOfRotation.Y) > 0.9999)
                {
                    length = längeY;
                }
                else if (Math.Abs(axisOfRotation.Z) > 0.9999)
                {
                    length = längeZ;
                }



                double radius2;
                // The second radius lies at the other end of the axial length. For example, radius
                // 2, length 3, a half angle of 45° and an expanding cone give a second radius of
                // 5, a slant length of 3 / cos 45° ≈ 4.243 and a hull area of (2 + 5)·π·4.243 ≈
                // 93.3.
                if (cone.IsExpanding) radius2 = radius + length * Math.Tan(cone.HalfAngle);
                else radius2 = radius - length * Math.Tan(cone.HalfAngle);

                length = length / Math.Cos(cone.HalfAngle);

                hullArea = (radius + radius2) * Math.PI * length;
            }
            return axisOfRotation == null ? false : true;
        }

        /// <summary>
        /// Moves a point on the face by one radius along the face normal at parameter (0.5, 0.5).
        /// For an outer face of radius 2 the point ends about 4 from the axis and counts as
        /// exterior. For a bore the normal points inward, so the point lands near the axis and the
        /// face does not count.
        /// </summary>
        private static bool IsExterior(Face face, double radius, Vector axisOfRotation, Inventor.Point basePoint)
        {
            Inventor.TransientGeometry tg = oApp.TransientGeometry;
            double[] uv = { 0.5, 0.5 };
            double[] norm = new double[3];
            face.Evaluator.GetNormal(ref uv, ref norm);
            Inventor.Vector normalVct = tg.CreateVector(norm[0], norm[1], norm[2]);

            double[] pointArray = new double[2];
            face.Evaluator.GetPointAtParam(ref uv, ref pointArray);
            Inventor.Point pointOnFace = tg.CreatePoint(pointArray[0], pointArray[1], pointArray[2]);

            normalVct.ScaleBy(radius);
            var p2 = pointOnFace.Copy();
            p2.TranslateBy(normalVct);

            return (tg.CreateLine(basePoint, axisOfRotation).DistanceTo(p2) < radius + 0.0001) ? false : true;
        }

        /// <summary>
        /// One straight edge of the largest planar face, with its length in Wert and a score of 1
        /// for a whole-number length or 0 otherwise.
        /// </summary>
        private struct Kante
        {
            public Edge Edge;
            public double Wert;
            public int Genauigkeitsfaktor;
        }


        /// <summary>
        /// One group of coaxial exterior rotation faces. CenterLine belongs to the face with the
        /// largest radius, extendMin and extendMax give the span along the world axis, and
        /// Elementlänge and Hüllfläche are sums over Drehflächen.
        /// </summary>
        public class KoaxialeDrehflächen
        {
            public Line CenterLine;
            public double MinRadius;
            public double MaxRadius;
            public double extendMin;
            public double extendMax;
            public List<Face> Drehflächen;
            public double Elementlänge;
            public double Hüllfläche;
        }
    }
}
