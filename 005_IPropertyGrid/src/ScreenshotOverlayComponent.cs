/*
 * Offers the screenshot overlay as a Component that can sit in a designer. TargetControl must be
 * set first. The first Show lazily creates a PictureBox in the target's parent, gives it the
 * target's Bounds and shows a new capture of the target. Hide hides the picture and clears its
 * image after a short delay. Changing TargetControl or disposing the component removes and
 * disposes the PictureBox. The initialized flag and overlayPictureBox together record whether an
 * overlay exists for the current target, and IsVisible follows the last successful Show or Hide.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

/// <summary>
/// Designer-freundliche Screenshot-Overlay-Komponente für PropertyGrid
/// </summary>
public class ScreenshotOverlayComponent : Component
{
    private Control targetControl;
    private PictureBox overlayPictureBox;
    /// <summary>
    /// This stays false until InitializeOverlay has added a PictureBox for the current target. It
    /// is reset on every target change so that the next Show builds a new one.
    /// </summary>
    private bool initialized = false;

    /// <summary>
    /// Gibt an, ob der Overlay momentan sichtbar ist
    /// </summary>
    public bool IsVisible { get; private set; }

    /// <summary>
    /// Das zu erfassende Control (normalerweise ein EditForm1)
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Control TargetControl
    {
        get => targetControl;
        set
        {
            // Assigning the same control keeps the existing overlay. A different value, including
            // null, tears the old overlay down so no picture is left in the previous target's
            // parent.
            if (targetControl != value)
            {
                CleanupOverlay();
                targetControl = value;
                initialized = false;
            }
        }
    }

    /// <summary>
    /// Screenshot anzeigen
    /// </summary>
    public void Show()
    {
        // Both checks come before lazy initialization because InitializeOverlay returns silently
        // without a parent, which would leave overlayPictureBox null at the Bounds assignment.
        if (targetControl == null)
            throw new InvalidOperationException("TargetControl muss gesetzt sein vor Show()");

        if (targetControl.Parent == null)
            throw new InvalidOperationException("TargetControl muss ein Parent haben");

        // Lazy initialization
        if (!initialized)
            InitializeOverlay();

        // Overlay-Position an Target-Control anpassen
        overlayPictureBox.Bounds = targetControl.Bounds;

        // Screenshot erstellen
        var screenshot = CaptureControl(targetControl);
        // Both controls share one parent, so copying Bounds covers the target exactly: a target at
        // (10, 20) sized 300x200 gets that same rectangle. A failed capture leaves the overlay
        // hidden or showing its previous image.
        if (screenshot != null && overlayPictureBox != null)
        {
            IsVisible = true;

            // Alten Screenshot freigeben
            var oldImage = overlayPictureBox.Image;
            // The new image is assigned before the old one is disposed, so the box never holds a
            // disposed bitmap.
            overlayPictureBox.Image = screenshot;
            oldImage?.Dispose();

            overlayPictureBox.Visible = true;
            // This pumps pending messages so the overlay paints immediately.
            Application.DoEvents();
        }
    }

    /// <summary>
    /// Screenshot verstecken
    /// </summary>
    public void Hide()
    {
        // Before the first Show, or after a target change, there is no PictureBox, so Hide does
        // nothing and IsVisible keeps its value.
        if (overlayPictureBox != null)
        {
            overlayPictureBox.Visible = false;
            // Because cleanup runs later, IsVisible is already false when Hide returns, though the
            // image is freed about 100 ms afterwards.
            CleanupImageAsync();
            IsVisible = false;
        }
    }

    /// <summary>
    /// Overlay-Control lazy initialisieren
    /// </summary>
    private void InitializeOverlay()
    {
        // This guard keeps the method from adding an overlay without a parent; Show checks both
        // conditions before calling it.
        if (targetControl == null || targetControl.Parent == null)
            return;

        overlayPictureBox = new PictureBox
        {
            SizeMode = PictureBoxSizeMode.Normal,
            BackColor = Color.White,
            Visible = false,
            Anchor = AnchorStyles.None,
            Name = "screenshotOverlay_" + targetControl.Name
        };

        // The overlay is not docked, because Show positions it through Bounds; BringToFront places
        // it above the target in the parent's z-order.
        targetControl.Parent.Controls.Add(overlayPictureBox);
        overlayPictureBox.BringToFront();

        initialized = true;
    }

    /// <summary>
    /// Screenshot-Logik aus ScreenshotOverlay.cs
    /// </summary>
    private Bitmap CaptureControl(Control c)
    {
        // A zero or negative size would make the Bitmap constructor throw, so such controls yield
        // null.
        if (c == null || c.Width <= 0 || c.Height <= 0)
            return null;

        try
        {
            var bmp = new Bitmap(c.Width, c.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Being async void, it lets Hide return at once and continues after the delay on the captured
    /// context, unawaited.
    /// </summary>
    private async void CleanupImageAsync()
    {
        await Task.Delay(100);

        try
        {
            // The null check covers a target change or Dispose during the delay, and the Visible
            // check keeps an image that a later Show put back on screen.
            if (overlayPictureBox?.Image != null && !overlayPictureBox.Visible)
            {
                var oldImage = overlayPictureBox.Image;
                overlayPictureBox.Image = null;
                oldImage?.Dispose();
            }
        }
        catch
        {
            // Ignorieren falls UI bereits geschlossen
        }
    }

    /// <summary>
    /// Overlay-Ressourcen aufräumen
    /// </summary>
    private void CleanupOverlay()
    {
        // The field is cleared before the old control is touched, so a pending delayed cleanup or
        // a later Hide finds no overlay, and the next Show creates a new one.
        var oldOverlay = overlayPictureBox;
        overlayPictureBox = null;
        initialized = false;

        if (oldOverlay != null)
        {
            try
            {
                oldOverlay.Visible = false;
                // The control leaves its parent first so it is no longer painted; its image is
                // then detached and disposed, and the control itself last.
                oldOverlay.Parent?.Controls.Remove(oldOverlay);

                var image = oldOverlay.Image;
                oldOverlay.Image = null;
                image?.Dispose();

                oldOverlay.Dispose();
            }
            catch
            {
                // Ignorieren
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Only the PictureBox and its image are disposed here; the target is merely released,
            // because this component never created it.
            CleanupOverlay();
            targetControl = null;
        }

        base.Dispose(disposing);
    }
}
