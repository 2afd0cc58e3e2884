/*
 * A dark-themed combo box that paints its closed face itself: the background, a border whose
 * colour follows focus and hover, the selected item's text, and a dropdown button with a triangle
 * arrow. Mouse events keep two hover flags up to date, and each state change calls Invalidate so
 * that OnPaint redraws. WndProc lets the native control handle WM_PAINT first and then draws over
 * the result. It also suppresses background erasing, because OnPaint fills the whole client area
 * itself.
 */
using IPropertyGrid.UIAppearance;
using System.Drawing;

namespace IPropertyGrid.InputControls
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class DarkComboBox : ComboBox
    {
        /// <summary>
        /// Set on mouse enter and cleared on leave; it picks the hover border colour unless focus
        /// or an open dropdown takes precedence.
        /// </summary>
        private bool _isHovered = false;
        /// <summary>
        /// True while the pointer is inside the rectangle from GetDropDownButtonRect; it is also
        /// cleared when the mouse leaves the control.
        /// </summary>
        private bool _isButtonHovered = false;

        public DarkComboBox()
        {
            // UserPaint routes painting to OnPaint, and double buffering with AllPaintingInWmPaint
            // reduces flicker on the frequent invalidations.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.DrawMode = DrawMode.OwnerDrawFixed;
            // DropDownList removes the editable text field, so the only text on the closed face is
            // the one drawn by DrawSelectedText.
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.FlatStyle = FlatStyle.Flat;
            this.ItemHeight = 20;
            this.UpdateStyles();
        }

        /// <summary>
        /// The order matters: the background fill clears everything, and then the border, text and
        /// button are drawn on top of it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (var backBrush = new SolidBrush(ControlColors.InputBackColor))
            {
                e.Graphics.FillRectangle(backBrush, this.ClientRectangle);
            }

            DrawBorder(e.Graphics);
            DrawSelectedText(e.Graphics);
            DrawDropDownButton(e.Graphics);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _isHovered = true;
            this.Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _isHovered = false;
            _isButtonHovered = false;
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            var dropButtonRect = GetDropDownButtonRect();
            var wasButtonHovered = _isButtonHovered;
            _isButtonHovered = dropButtonRect.Contains(e.Location);

            // A repaint happens only when the pointer crosses the button edge, not on every mouse
            // move.
            if (wasButtonHovered != _isButtonHovered)
            {
                this.Invalidate();
            }

            base.OnMouseMove(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            this.Invalidate();
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnDropDown(EventArgs e)
        {
            this.Invalidate();
            base.OnDropDown(e);
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            this.Invalidate();
            base.OnDropDownClosed(e);
        }

        protected override void WndProc(ref Message m)
        {
            const int WM_PAINT = 0x000F;
            const int WM_ERASEBKGND = 0x0014;
            if (m.Msg == WM_PAINT)
            {
                // The native paint runs first, and then the custom drawing covers it through a
                // Graphics obtained directly from the window.
                base.WndProc(ref m);
                using (var g = this.CreateGraphics())
                {
                    OnPaint(new PaintEventArgs(g, this.ClientRectangle));
                }
                return;
            }
            if (m.Msg == WM_ERASEBKGND)
            {
                // Returning zero without calling the base class skips the erase step, which avoids
                // a flash before OnPaint fills the background.
                m.Result = IntPtr.Zero;
                return;
            }

            base.WndProc(ref m);
        }

        private void DrawBorder(Graphics graphics)
        {
            // One is subtracted because DrawRectangle with a 1-pixel pen covers width+1 by
            // height+1 pixels, which would clip the right and bottom edges.
            var borderRect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            Color borderColor;

            // Focus or an open dropdown wins over hover, so a focused control keeps the accent
            // border while the mouse moves over it.
            if (this.Focused || this.DroppedDown)
            {
                borderColor = BasicColors.Accent; // Focus or DroppedDown color
            }
            else if (_isHovered)
            {
                borderColor = BasicColors.Active; // Hover color
            }
            else
            {
                borderColor = BasicColors.Border; // Normal border color
            }

            using (var borderPen = new Pen(borderColor, 1))
            {
                graphics.DrawRectangle(borderPen, borderRect);
            }
        }

        private void DrawSelectedText(Graphics graphics)
        {
            // With no selection, only the background, border and button are drawn.
            if (this.SelectedIndex < 0) return;

            string text = this.GetItemText(this.SelectedItem);
            // For a control 120 px wide, the text occupies x 4 to 104, leaving the right side to
            // the button, which starts at x 103.
            var textRect = new Rectangle(4, 0, this.Width - 20, this.Height); // Adjusted width for text
            Color textColor = this.Enabled ? ControlColors.ColumnHeadText : ControlColors.InputForeDisabled;

            TextRenderer.DrawText(graphics, text, this.Font, textRect, textColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }

        private void DrawDropDownButton(Graphics graphics)
        {
            var dropButtonRect = GetDropDownButtonRect();
            Color buttonColor;

            if (_isButtonHovered && this.Enabled)
            {
                buttonColor = ControlColors.HoverBackColor; // Hover color for button
            }
            else
            {
                buttonColor = ControlColors.InputBackColor; // Default button color
            }

            using (var brush = new SolidBrush(buttonColor))
            {
                graphics.FillRectangle(brush, dropButtonRect);
            }

            using (var pen = new Pen(BasicColors.Border, 1))
            {
                // A vertical separator on the button's left edge, inset 2 px at the top and
                // bottom.
                graphics.DrawLine(pen, dropButtonRect.Left, dropButtonRect.Top + 2, dropButtonRect.Left, dropButtonRect.Bottom - 2);
            }

            // Draw fixed size triangle arrow
            DrawArrow(graphics, dropButtonRect);
        }

        private void DrawArrow(Graphics graphics, Rectangle buttonRect)
        {
            // Integer halving below gives x offsets of ±3 and y offsets of ±2. In a 16x22 button
            // at (103,1), the centre is (111,12) and the points are (108,10), (114,10) and
            // (111,14).
            int arrowSize = 7; // Fixed arrow width
            int arrowHeight = 4; // Fixed arrow height

            int arrowX = buttonRect.Left + buttonRect.Width / 2;
            int arrowY = buttonRect.Top + buttonRect.Height / 2;

            Point[] arrowPoints = {
    new Point(arrowX - arrowSize / 2, arrowY - arrowHeight / 2),
    new Point(arrowX + arrowSize / 2, arrowY - arrowHeight / 2),
    new Point(arrowX, arrowY + arrowHeight / 2)
};

            using (var brush = new SolidBrush(this.Enabled ? ControlColors.ColumnHeadText : ControlColors.InputForeDisabled))
            {
                graphics.FillPolygon(brush, arrowPoints);
            }
        }

        private Rectangle GetDropDownButtonRect()
        {
            // A 16 px wide strip, inset 1 px from the right border and from the top and bottom;
            // for a width of 120 it starts at x 103.
            return new Rectangle(this.Width - 17, 1, 16, this.Height - 2);
        }

        /// <summary>
        /// These use new rather than override, so the forced repaint runs only when the property is
        /// set through a DarkComboBox reference.
        /// </summary>
        new public Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                this.Invalidate();
            }
        }

        new public Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                this.Invalidate();
            }
        }
    }
}
