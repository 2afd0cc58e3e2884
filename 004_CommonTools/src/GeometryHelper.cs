/*
 * Decides whether a cylindrical face is concave, such as the inside of a bore, by stepping from a
 * point on the face along its normal and checking whether that step lands on the cylinder's axis.
 */
using Inventor;

namespace CommonTools
{
    public static class GeometryHelper
    {
        public static bool IsConcave(Face face)
        {
            Cylinder cyl = face.Geometry as Cylinder;
            Inventor.Application app = face.Application as Inventor.Application;

            // Calculate a point on the cylindrical face
            double[] parameter = { 0.5, 0.5 };
            double[] returnPoint = new double[3];
            face.Evaluator.GetPointAtParam(ref parameter, ref returnPoint);

            Point ptVolLineStart = app.TransientGeometry.CreatePoint(returnPoint[0], returnPoint[1], returnPoint[2]);

            double[] returnedNormal = new double[3];
            face.Evaluator.GetNormal(ref parameter, ref returnedNormal);
            Vector normalVector = app.TransientGeometry.CreateVector(returnedNormal[0], returnedNormal[1], returnedNormal[2]);
            // With a unit normal, one radius along it reaches the axis only when the normal points
            // inward: for radius 5 the point ends 0 from the axis on a bore but 10 from it on a
            // shaft.
            normalVector.ScaleBy(cyl.Radius);
            ptVolLineStart.TranslateBy(normalVector);

            // Create the line
            Line lineCyl = app.TransientGeometry.CreateLine(cyl.BasePoint, cyl.AxisVector.AsVector());
            Inventor.Line lineVol = app.TransientGeometry.CreateLine(ptVolLineStart, cyl.AxisVector.AsVector());


            // Both lines run in the axis direction, so they are colinear only when the moved point
            // lies on the axis.
            if (lineCyl.get_IsColinearTo(lineVol, 0))
            {
                return true;
            }
            else
            {
                return false;
            }

        }
    }
}
