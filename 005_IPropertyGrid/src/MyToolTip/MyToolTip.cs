/*
 * Shows a delayed popup tooltip for one control. The constructor builds a bold header line and one
 * "key: value" line per dictionary entry, gives each line a random dark color, and hooks the
 * control's mouse events. Entering the control starts a one-second timer. On its first tick the
 * timer stops, a new panel of stacked labels is built, and the panel is shown in a PopupWindow
 * near the cursor. Leaving the control stops the timer and closes and disposes the current popup.
 * The line list is fixed at construction.
 */
using IPropertyGrid.UIAppearance;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace IPropertyGrid.MyToolTip
{
    // Source:
    // https://learn.microsoft.com/en-us/dotnet/desktop/winforms/controls/how-to-create-a-shaped-popup-form-by-using-the-winforms-toolstripdropdown-control?view=netframeworkdesktop-4.8
    public class MyToolTip
    {
        private PopupWindow popupWindow;
        private Control _ctrl;
        private List<ToolTipItem> _toolTipItems;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread and can create controls directly.
        /// </summary>
        private Timer timer = new Timer();

        /// <summary>
        /// One generator shared by all CreateColor calls, so consecutive lines get independent
        /// colors.
        /// </summary>
        private Random rnd = new Random();

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="ctrl">Control</param>
        /// <param name="header">Überschriftszeile</param>
        /// <param name="modelStateValueMapping">Schlüssel-Wert Paare des ToolTips</param>
        public MyToolTip(Control ctrl, string header, Dictionary<string, string> modelStateValueMapping)
        {
            _toolTipItems = new List<ToolTipItem>();
            // Height is passed to PaintEventFonts.GetFont together with FontStyle. The entry lines
            // keep the default FontStyle.Regular.
            _toolTipItems.Add(new ToolTipItem() { Content = header, Color = CreateColor(), Height = 10, FontStyle = FontStyle.Bold });
            foreach (var item in modelStateValueMapping) _toolTipItems.Add(
                new ToolTipItem()
                {
                    Content = item.Key + ": " + item.Value,
                    Color = CreateColor(),
                    Height = 10
                });

            _ctrl = ctrl;

            _ctrl.MouseEnter += _ctrl_MouseEnter;
            _ctrl.MouseLeave += _ctrl_MouseLeave;

            timer.Interval = 1000;
            timer.Tick += Timer_Tick;
        }


        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the popup appear once per mouse enter. Otherwise each tick
            // would create another popup and overwrite the reference that MouseLeave closes.
            timer.Stop();
            ShowToolTip();
        }

        private void _ctrl_MouseEnter(object sender, EventArgs e)
        {
            timer.Start();
        }

        private void _ctrl_MouseLeave(object sender, EventArgs e)
        {
            timer.Stop();
            // A new PopupWindow and Panel are created on every show, so the last one is closed
            // and disposed here.
            if (popupWindow != null) { popupWindow.Close(); popupWindow.Dispose(); popupWindow = null; }
        }

        private void ShowToolTip()
        {
            var contentPanel = new Panel() { Tag = _toolTipItems, BackColor = Color.White };
            Padding padding = new Padding(6);
            Point canvasLocation = new Point(padding.Left, padding.Top);
            var width = 0;

            // Zeilen einfügen
            foreach (var item in _toolTipItems)
            {
                var font = PaintEventFonts.GetFont(_ctrl, item.FontStyle, item.Height);
                var label = new Label();
                label.AutoSize = true;
                label.Text = item.Content;
                label.ForeColor = item.Color;
                label.Font = font;
                label.Location = canvasLocation;
                contentPanel.Controls.Add(label);
                // The measured size sets both the panel width and the Y offset of the next label,
                // so the lines stack without overlapping.
                var size = TextRenderer.MeasureText(item.Content, font);
                width = Math.Max(width, size.Width);
                canvasLocation.Y += size.Height;
            }

            // Breite und Höhe
            contentPanel.Width = padding.Left + width + padding.Right;
            contentPanel.Height = padding.Top + canvasLocation.Y + padding.Bottom;
            contentPanel.Margin = new Padding(0);

            // Position
            Point location = Cursor.Position;
            // Offsets the popup 6 pixels right and down from the cursor.
            location.X += padding.Left;
            location.Y += padding.Top;

            popupWindow = new PopupWindow(contentPanel);
            popupWindow.Show(location);
        }

        /// <summary>
        /// Erzeugt eine farbkräftige Schriftfarbe
        /// </summary>
        /// <returns>Schriftfarbe</returns>
        private Color CreateColor()
        {
            var colorComponents = new int[3];
            for (var i = 0; i < 3; i++)
            {
                // Each component is 48, 112 or 176. For example, draws 0, 2, 1 give RGB(48, 176,
                // 112). No component goes above 176.
                var x = rnd.Next(3);
                // 0 -> gedämpft, 1 -> dunkel, 2 -> sehr dunkel
                colorComponents[i] = 48 + 64 * x;
            }
            return Color.FromArgb(colorComponents[0], colorComponents[1], colorComponents[2]);
        }
    }

    /// <summary>
    /// One tooltip line: its text, color, font size and style.
    /// </summary>
    public class ToolTipItem
    {
        public string Content { get; set; }
        public Color Color { get; set; }
        public float Height { get; set; }
        public FontStyle FontStyle { get; set; }
    }

    /// <summary>
    /// Hosts a single control in a drop-down so it can float over other windows at a screen point.
    /// </summary>
    public class PopupWindow : ToolStripDropDown
    {
        private Control _content;
        private ToolStripControlHost _host;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="content">Content</param>
        public PopupWindow(Control content)
        {
            this.AutoSize = false;                  // Keine automatische Größenanpassung
            this.DoubleBuffered = true;             // Flickern vermeiden
            this.ResizeRedraw = true;               // zum Zeichnen bei Größenänderung

            this._content = content;
            this._host = new ToolStripControlHost(content);

            this.MinimumSize = content.MinimumSize;
            // With AutoSize off and MaximumSize equal to Size, the popup stays at the content's
            // size. The caller must therefore size the content before constructing the popup.
            this.MaximumSize = content.Size;
            this.Size = content.Size;
            this.Padding = new Padding(0);          // Kein Rahmen oder Padding

            this.Items.Add(_host);
        }
    }
}
