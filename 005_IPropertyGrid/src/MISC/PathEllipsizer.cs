/*
 * Shortens a path so that its rendered width, measured with TextRenderer for the given font, fits
 * a pixel limit. LeftEllipsisPath keeps the root and as many trailing folders as fit, trimming the
 * file name itself only when needed. AutoEllipsisPath instead cuts equally from the middle of the
 * string. Both return the input unchanged when it already fits or is null or empty.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IPropertyGrid.MISC
{
    public static class PathEllipsizer
    {
        public static string LeftEllipsisPath(string fullPath, char separator, Font font, int maxPixelWidth)
        {
            if (string.IsNullOrEmpty(fullPath)) return fullPath;

            string root = Path.GetPathRoot(fullPath) ?? "";
            // Everything after the root, e.g. "C:\a\b\f.txt" gives root "C:\" and rest
            // "a\b\f.txt".
            string rest = fullPath[root.Length..];
            string ellipsis = "...";

            // 1) Gesamter Pfad passt?
            if (TextRenderer.MeasureText(fullPath, font).Width <= maxPixelWidth)
                return fullPath;

            // Dateiname
            string fileName = Path.GetFileName(fullPath);

            // 2) Erste Kürzung: root + "..." + "\\" + filename
            string simple = root + ellipsis + separator + fileName;
            // If even root, ellipsis and the whole file name are too wide, only the tail of the
            // file name can be kept.
            if (TextRenderer.MeasureText(simple, font).Width > maxPixelWidth)
            {
                // 3) Filename evtl. fast komplett kürzen
                for (int keep = fileName.Length; keep > 0; keep--)
                {
                    // Keeps the last keep characters, e.g. keep 3 of "report.txt" gives "txt".
                    string candidate = root + ellipsis + separator + fileName[^keep..];
                    if (TextRenderer.MeasureText(candidate, font).Width <= maxPixelWidth)
                        return candidate;
                }

                // 4) Notfalls nur root + "..."
                return root + ellipsis;
            }

            // 5) Zwischenebenen schrittweise einbauen (von unten nach oben)
            var parts = rest.Split(separator);
            // Tries ever shorter tails, e.g. "a\b\f.txt", then "b\f.txt", then "f.txt"; when the
            // last part is the file name, that final candidate matches the one that already fit.
            for (int skip = 0; skip < parts.Length; skip++)
            {
                string subPath = string.Join(separator.ToString(), parts, skip, parts.Length - skip);
                string candidate = root + ellipsis + separator + subPath;
                if (TextRenderer.MeasureText(candidate, font).Width <= maxPixelWidth)
                    return candidate;
            }

            // 6) Fallback: simple
            return simple;
        }

        /// <summary>
        /// Cuts the middle of the string rather than a path segment, so it also works for text
        /// without separators.
        /// </summary>
        public static string AutoEllipsisPath(string fullPath, Font font, int maxPixelWidth)
        {
            if (string.IsNullOrEmpty(fullPath))
                return fullPath;

            // schnell prüfen, ob gar nichts gekürzt werden muss
            if (TextRenderer.MeasureText(fullPath, font).Width <= maxPixelWidth)
                return fullPath;

            string ellipsis = "...";

            //    Wir trennen vorne und hinten gleichmäßig ab
            int half = fullPath.Length / 2;
            int cut = ellipsis.Length;
            int keep;
            string candidate;
            int width;

            do
            {
                // Each pass widens the cut by one, so keep drops by one every second pass, e.g.
                // length 40: half 20, cuts 3, 4, 5, 6 give keep 19, 18, 18, 17.
                keep = Math.Max(0, half - cut / 2);
                string front = fullPath[..keep];
                string back = fullPath[^keep..];
                candidate = front + ellipsis + back;
                width = TextRenderer.MeasureText(candidate, font).Width;
                cut++;
            } while (width > maxPixelWidth && keep > 0);

            // At keep 0 the result is just "..." even if that is still wider than the limit.
            return candidate;
        }
    }
}
