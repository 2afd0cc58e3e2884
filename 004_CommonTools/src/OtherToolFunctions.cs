using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace CommonTools
{
    static public class DataTypeEnumExtension
    {
        /// <summary>
        /// Returns fixed German words, not values from Translator; NotSelected and any unknown
        /// value map to "NotSelected".
        /// </summary>
        public static string ToStringTranslated(this PropertiesIO.DataTypeEnum dataTypeEnum)
        {
            switch (dataTypeEnum)
            {
                case PropertiesIO.DataTypeEnum.TextProperty:
                    return "Text";
                case PropertiesIO.DataTypeEnum.NumProperty:
                    return "Zahl";
                case PropertiesIO.DataTypeEnum.BoolProperty:
                    return "Ja oder Nein";
                case PropertiesIO.DataTypeEnum.DateProperty:
                    return "Datum";
                case PropertiesIO.DataTypeEnum.NotSelected:
                default:
                    return "NotSelected";
            }
        }
    }

    public class QRCodeCropper
    {
        /// <summary>
        /// The result is targetSize×targetSize, and the caller owns it and must dispose it. The
        /// crop area is drawn into the square inside the padding; for example, targetSize 200
        /// with padding 10 gives a 180×180 image at (10,10). Padding of at least half of targetSize
        /// leaves a zero or negative draw size.
        /// </summary>
        public static Image CropAndResize(Image originalImage, Rectangle cropArea, int targetSize, int paddingPixels = 0)
        {

            using (Bitmap originalBitmap = new Bitmap(originalImage))
            {
                // Erstelle ein neues Bild mit transparentem Hintergrund
                Bitmap resultBitmap = CreateTransparentBitmap(targetSize, targetSize);
                int smallerSize = targetSize - 2 * paddingPixels;
                int offsetX = paddingPixels;
                int offsetY = paddingPixels;

                // Zeichne das Bild skaliert mit Rand auf das Ergebnisbild
                using (Graphics g = Graphics.FromImage(resultBitmap))
                {
                    // NearestNeighbor with no smoothing keeps hard pixel edges when scaling, and
                    // Half pixel offset keeps the grid aligned.
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                    g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    g.DrawImage(originalImage, new Rectangle(offsetX, offsetY, smallerSize, smallerSize), cropArea, GraphicsUnit.Pixel);
                }

                return resultBitmap;
            }
        }
        private static Bitmap CreateTransparentBitmap(int width, int height)
        {
            // 32bpp ARGB is needed for the alpha channel; without it, Clear(Transparent) would
            // give an opaque background.
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
            }
            return bitmap;
        }
    }

}
