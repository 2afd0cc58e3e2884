/*
 * Covers a control with a still picture of itself. The constructor adds a hidden, fill-docked
 * PictureBox to the target's parent and raises it to the top of the z-order. Show renders the
 * target into a new bitmap and makes the picture visible. Hide hides it and frees the bitmap about
 * 100 ms later. Show and Hide can alternate on one instance; Dispose releases the PictureBox and
 * its image, after which Show throws.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

/// <summary>
/// Screenshot-basierte Variante für EditForm1 - zeigt Screenshot des EditForm1 im PropertyGrid
/// </summary>
public class ScreenshotOverlay : IDisposable
{
    private readonly Control targetControl; // EditForm1
    private readonly PictureBox overlayPictureBox;
    private Bitmap cachedScreenshot;
    private bool disposed = false;

    public ScreenshotOverlay(Control target)
    {
        targetControl = target ?? throw new ArgumentNullException(nameof(target));

        // The parent is required because the overlay is added as a sibling of the target, not as
        // its child.
        if (targetControl.Parent == null)
            throw new ArgumentException("Target-Control muss ein Parent haben", nameof(target));

        // Erstelle Screenshot-Control basierend auf EditForm1-Größe
        overlayPictureBox = new PictureBox
        {
            Dock = DockStyle.Fill, // Fill statt Top - verwendet vorhandenen Platz
            SizeMode = PictureBoxSizeMode.Normal,
            BackColor = IPropertyGrid.UIAppearance.ControlColors.ow,
            Visible = false,
            Name = "screenshotOverlay_" + target.Name
        };

        // Bringing it to the front lets the visible picture paint over the target. With Dock Fill
        // it takes the parent's free client area rather than the target's own bounds.
        targetControl.Parent.Controls.Add(overlayPictureBox);
        overlayPictureBox.BringToFront();
    }

    public void Show()
    {
        if (disposed)
            throw new ObjectDisposedException(nameof(ScreenshotOverlay));

        // Screenshot erstellen
        var screenshot = CaptureControl(targetControl);
        // If the target has no size or capture fails, Show does nothing and any earlier picture
        // stays as it was.
        if (screenshot != null)
        {
            // Alten Screenshot freigeben (aber nicht den cachedScreenshot)
            if (overlayPictureBox.Image != null && overlayPictureBox.Image != cachedScreenshot)
            {
                overlayPictureBox.Image.Dispose();
            }

            overlayPictureBox.Image = screenshot;
            // DoEvents then pumps pending messages so the picture paints at once, even if the
            // caller keeps the UI thread busy afterwards.
            overlayPictureBox.Visible = true;

            // Sofortige UI-Aktualisierung erzwingen
            Application.DoEvents();
        }
    }

    public void Hide()
    {
        // After Dispose, Hide quietly does nothing, while Show throws.
        if (disposed) return;

        overlayPictureBox.Visible = false;

        // Verzögertes Image-Cleanup (nach UI-Update)
        CleanupImageAsync();
    }

    /// <summary>
    /// Erstellt Screenshot des Controls
    /// </summary>
    private Bitmap CaptureControl(Control c)
    {
        // A zero or negative size would make the Bitmap constructor throw, so such controls yield
        // null instead.
        if (c == null || c.Width <= 0 || c.Height <= 0)
            return null;

        try
        {
            var bmp = new Bitmap(c.Width, c.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // The control and its children are drawn from their own top-left origin; any exception
            // here turns into a null result.
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Being async void, it lets Hide return at once and resumes on the captured context after the
    /// delay; nothing awaits it.
    /// </summary>
    private async void CleanupImageAsync()
    {
        await Task.Delay(100); // Warten auf UI-Update

        try
        {
            // Visibility is checked again because Show may have run during the delay; the image
            // then belongs to the new screenshot and must be kept.
            if (overlayPictureBox.Image != null && !overlayPictureBox.Visible)
            {
                var oldImage = overlayPictureBox.Image;
                // The reference is cleared before disposal so the PictureBox never paints a
                // disposed bitmap.
                overlayPictureBox.Image = null;
                oldImage?.Dispose();
            }
        }
        catch (Exception)
        {
            // Ignorieren falls UI bereits geschlossen
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // This guard makes repeated Dispose calls harmless.
        if (disposed) return;

        // The finalizer path passes false and touches no other objects, which may already be
        // finalized; it only marks the instance as disposed.
        if (disposing)
        {
            // Managed resources
            if (overlayPictureBox.Image != null)
            {
                overlayPictureBox.Image.Dispose();
                overlayPictureBox.Image = null;
            }

            cachedScreenshot?.Dispose();
            cachedScreenshot = null;

            overlayPictureBox.Parent?.Controls.Remove(overlayPictureBox);
            overlayPictureBox.Dispose();
        }

        disposed = true;
    }

    ~ScreenshotOverlay()
    {
        Dispose(false);
    }
}
