/*
 * Holds the state of an interactive pick in Inventor and the event handlers that steer it. The
 * pre-select handler uses the current selection context to decide whether the entity under the
 * cursor is highlighted. For slots it also adds the rest of the loop to the highlight and stores
 * in BaseFaceProxy the face that most of the loop's edges share. The select, terminate and button
 * handlers end the pick by clearing bStillSelecting: the select handler only in single selection,
 * and the undo button also sets Undo.
 */
using Inventor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonTools
{
    public class cSelect
    {

        private Inventor.Application _InventorApp;
        private bool _SingleSelection;
        private Inventor.SelectionFilterEnum _filter;
        private SelectionContextEnum _SelectionContext;
        /// <summary>
        /// Cleared by the handlers below to signal that the pick is over.
        /// </summary>
        public bool bStillSelecting;


        private Inventor.InteractionEvents oInteractEvents;
        private Inventor.SelectEvents oSelectEvents;
        private Inventor.UserInputEvents oUInputEvents;



        /// <summary>
        /// Set during slot pre-selection to the face adjoining the most slot edges.
        /// </summary>
        public Inventor.FaceProxy BaseFaceProxy;

        public bool Undo;
        public int UndoUntergrenze;

        public cSelect()
        {

        }




        /// <summary>
        /// DoHighlight starts true, so contexts without a branch here, such as Component and
        /// TargetFace, highlight whatever is offered.
        /// </summary>
        private void oSelectEvents_OnPreSelect(ref object PreSelectEntity, out bool DoHighlight, ref Inventor.ObjectCollection MorePreSelectEntities, Inventor.SelectionDeviceEnum SelectionDevice, Inventor.Point ModelPosition, Inventor.Point2d ViewPosition, Inventor.View View)
        {
            DoHighlight = true;

            // Full circles and circular arcs pass; any other entity, including one that is not an
            // edge, is not highlighted.
            if (_SelectionContext == SelectionContextEnum.SourceEdge || _SelectionContext == SelectionContextEnum.TargetEdge)     // Sowohl bei SourceEdge als TargetEdge Highlight nur bei Kreisen
            {
                DoHighlight = false;
                if (PreSelectEntity is EdgeProxy)
                {
                    EdgeProxy pe = (EdgeProxy)PreSelectEntity;
                    if (pe.GeometryType == CurveTypeEnum.kCircleCurve) { DoHighlight = true; return; }
                    if (pe.GeometryType == CurveTypeEnum.kCircularArcCurve) { DoHighlight = true; return; }
                }
            }
            else if (_SelectionContext == SelectionContextEnum.HoleDiameter)    // Nur Kreise
            {
                DoHighlight = false;
                // Unlike the two edge contexts above, arcs are rejected here.
                if (((EdgeProxy)PreSelectEntity).GeometryType == CurveTypeEnum.kCircleCurve) { DoHighlight = true; return; }
            }

            else if (_SelectionContext == SelectionContextEnum.TargetHoleFeature)
            {
                DoHighlight = false;
                if (PreSelectEntity is HoleFeatureProxy)
                {
                    HoleFeatureProxy hfp = (HoleFeatureProxy)PreSelectEntity;
                    // Only countersink and spotface holes pass.
                    if (hfp.HoleType == HoleTypeEnum.kCounterSinkHole || hfp.HoleType == HoleTypeEnum.kSpotFaceHole) { DoHighlight = true; return; }
                }
            }

            else if (_SelectionContext == SelectionContextEnum.TargetSlot) // Nur Linie mit 2 Tangentialen Kreisen oder zwei Tangentiale Bögen
            {
                DoHighlight = false;
                if (PreSelectEntity is EdgeProxy)
                {
                    EdgeProxy pe = (EdgeProxy)PreSelectEntity;

                    // A slot loop is two lines and two arcs, so exactly four tangentially
                    // connected edges are required; the collection is indexed from 1.
                    if (pe.TangentiallyConnectedEdges.Count != 4) return;
                    EdgeProxy firstEdge = (EdgeProxy)pe.TangentiallyConnectedEdges[1];
                    int compare = 0;
                    if (firstEdge.GeometryType == CurveTypeEnum.kCircularArcCurve) compare = 1;
                    else if (firstEdge.GeometryType == CurveTypeEnum.kLineSegmentCurve) compare = -1;
                    else return;

                    ObjectCollection tangetialEdges = _InventorApp.TransientObjects.CreateObjectCollection();
                    tangetialEdges.Add(firstEdge);

                    // Counts for each face how many of the four edges touch it; faces are matched
                    // with ==, that is, by reference.
                    List<FaceCount> faces = new List<FaceCount>();
                    foreach (FaceProxy faceProxy in firstEdge.Faces)
                    {
                        FaceCount fc = new FaceCount { FaceProxy = faceProxy, Count = 1 };
                        faces.Add(fc);
                    }
                    for (int i = 2; i < 5; i++)
                    {
                        EdgeProxy nextEdge = (EdgeProxy)pe.TangentiallyConnectedEdges[i];
                        if (compare == 1 && nextEdge.GeometryType == CurveTypeEnum.kLineSegmentCurve)
                        {
                            compare = -1;
                            tangetialEdges.Add(nextEdge);
                        }
                        else if (compare == -1 && nextEdge.GeometryType == CurveTypeEnum.kCircularArcCurve)
                        {
                            compare = 1;
                            tangetialEdges.Add(nextEdge);
                        }
                        foreach (FaceProxy face in nextEdge.Faces)
                        {
                            var f = faces.FirstOrDefault(f => f.FaceProxy == face);
                            if (f != null) f.Count++;
                            else
                            {
                                FaceCount fc = new FaceCount { FaceProxy = face, Count = 1 };
                                faces.Add(fc);
                            }
                        }
                    }
                    // Three flips over edges 2 to 4 add every edge to tangetialEdges, so the
                    // types alternate. In that case the other edges are highlighted as well,
                    // without counting the edge under the cursor twice.
                    if (tangetialEdges.Count == 4)
                    {
                        tangetialEdges.RemoveByObject(pe);
                        MorePreSelectEntities = tangetialEdges;
                        // The face shared by the most edges, such as a flat face bordering the
                        // whole loop with count 4, becomes the base face; on a tie the first one
                        // found wins.
                        BaseFaceProxy = faces.Find(f => f.Count == faces.Max(m => m.Count)).FaceProxy;
                        DoHighlight = true;
                        return;
                    }


                }
            }

            return;
        }
        /// <summary>
        /// In multiple selection a pick does not end the session, and only terminate or a button
        /// does.
        /// </summary>
        private void oSelectEvents_OnSelect(Inventor.ObjectsEnumerator JustSelectedEntities, Inventor.SelectionDeviceEnum SelectionDevice, Inventor.Point ModelPosition, Inventor.Point2d ViewPosition, Inventor.View View)
        {
            if (_SingleSelection) bStillSelecting = false;
        }

        private void oInteractEvents_OnTerminate()
        {
            bStillSelecting = false;
        }





        /// <summary>
        /// Sets Undo before ending, so the caller can tell an undo request from a normal end.
        /// </summary>
        private void oButtonUndo_OnExecute(Inventor.NameValueMap Context)
        {
            Undo = true;
            bStillSelecting = false;
        }

        private void oButtonESC_OnExecute(Inventor.NameValueMap Context)
        {
            bStillSelecting = false;
        }

        private Inventor.CommandBar Rechtsklickmenü;
        private Inventor.ButtonDefinition oButtonESC;
        private Inventor.ButtonDefinition oButtonZurück;

        public enum SelectionContextEnum
        {
            Component,
            SourceEdge,
            TargetEdge,
            TargetSlot,
            TargetFace,
            TargetHoleFeature,
            HoleDiameter
        }
    }



    /// <summary>
    /// Pairs a face with the number of slot edges adjoining it.
    /// </summary>
    class FaceCount
    {
        internal FaceProxy FaceProxy { get; set; }
        internal int Count { get; set; }
    }
}
