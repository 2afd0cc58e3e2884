/*
 * Tests WinForms helpers by driving real controls: focus underlines drawn on the parent, the
 * multi-line input dialog, help links imported from a spreadsheet, QR-image cropping and the
 * placeholder editor theme. Pixel renders a whole control with DrawToBitmap, so painting done by
 * the parent is included. Dialogs are handled through Modal callbacks that run when a form is
 * shown.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CommonLib;
using CommonTools;
using ITPlatzhalterEingabe;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.WinForms.Controls;
using Xunit;

namespace Tests
{
    // J37
    public class CommonToolsUiTests
    {
        /// <summary>
        /// Renders the whole control into a bitmap of its size and reads one pixel; x and y must
        /// lie inside the control.
        /// </summary>
        private static Color Pixel(Control c, int x, int y)
        {
            using var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp.GetPixel(x, y);
        }

        [Fact]
        public void Focused_edit_control_is_underlined_on_its_parent()
        {
            using var form = new Form { Width = 300, Height = 200 };
            var panel = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            var edit = new TextBox { Left = 10, Top = 10, Width = 100 };
            var readOnly = new TextBox { Left = 10, Top = 60, Width = 100, ReadOnly = true };
            var number = new NumericUpDown { Left = 10, Top = 110, Width = 100 };
            panel.Controls.AddRange(new Control[] { edit, readOnly, number });
            form.Controls.Add(panel);
            // Attached to the form. The asserts then only look one pixel below each edit control,
            // on the panel.
            new PaintEditControls(form);
            form.Show();

            edit.Select();
            Application.DoEvents();
            // The focused text box gets a light-blue line one pixel below it on the panel.
            Assert.Equal(Color.FromArgb(169, 208, 249).ToArgb(), Pixel(panel, 50, edit.Bottom + 1).ToArgb());
            // A read-only box gets no line, and the line under the previous box is gone.
            readOnly.Select();
            Application.DoEvents();
            Assert.Equal(Color.White.ToArgb(), Pixel(panel, 50, edit.Bottom + 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), Pixel(panel, 50, readOnly.Bottom + 1).ToArgb());
            number.Select();
            Application.DoEvents();
            // A NumericUpDown counts as an edit control and is underlined too.
            Assert.Equal(Color.FromArgb(169, 208, 249).ToArgb(), Pixel(panel, 50, number.Bottom + 1).ToArgb());
        }

        [Fact]
        public void Multi_line_input_box_accepts_only_edited_text()
        {
            var box = new InputMultiLineBox { Title = "Notiz", Message = "Text?", InputText = "alt" };
            bool disabledUntilEdited = false;
            Modal.WhenShown(f =>
            {
                // "Übernehmen" starts disabled and is enabled by editing the text; the multi-line
                // text keeps its CRLF.
                var ok = Modal.Find<SfButton>(f, b => b.Text == "Übernehmen");
                disabledUntilEdited = !ok.Enabled;
                Modal.Find<TextBoxExt>(f).Text = "Zeile 1\r\nZeile 2";
                ok.PerformClick();
            });
            Assert.Equal(DialogResult.OK, box.ShowDialog());
            Assert.True(disabledUntilEdited);
            Assert.Equal("Zeile 1\r\nZeile 2", box.InputText);

            // With "Abbrechen", InputText keeps "alt" even though the box was edited.
            box = new InputMultiLineBox { InputText = "alt" };
            Modal.WhenShown(f =>
            {
                Modal.Find<TextBoxExt>(f).Text = "neu";
                Modal.Find<SfButton>(f, b => b.Text == "Abbrechen").PerformClick();
            });
            Assert.Equal(DialogResult.Cancel, box.ShowDialog());
            Assert.Equal("alt", box.InputText);
        }

        [Fact]
        public void Help_link_opens_for_a_known_shortcut()
        {
            // The import reads ITHelpDictionary.xlsx from this folder, and its last part is the
            // name passed to ImportHelpLinks.
            string folder = Path.Combine(Environment.GetEnvironmentVariable("Public"), "Documents", "CalsaTor2025", "tt_TEST");
            Directory.CreateDirectory(folder);
            try
            {
                string marker = Path.Combine(folder, "geöffnet"), script = Path.Combine(folder, "browser.sh");
                // The link is a shell script that creates the marker file, so opening the link
                // leaves a visible trace; chmod makes it executable.
                File.WriteAllText(script, "#!/bin/sh\ntouch '" + marker + "'\n");
                Process.Start("chmod", "+x '" + script + "'").WaitForExit();
                var dt = new DataTable();
                dt.Columns.Add("Kürzel");
                dt.Columns.Add("Link");
                dt.Rows.Add("Platzhalter", script);
                Assert.True(XlsxIO.ExportDataTable(dt, Path.Combine(folder, "ITHelpDictionary.xlsx"), true));

                ITHelpManager.ImportHelpLinks("tt_TEST");
                // The unknown and empty shortcuts come first; only "Platzhalter" should run the
                // script.
                ITHelpManager.OpenHelp("Unbekannt");
                ITHelpManager.OpenHelp("");
                ITHelpManager.OpenHelp("Platzhalter");
                // Opening runs in another process, so this waits up to 50 × 100 ms = 5 s for the
                // marker.
                for (int i = 0; i < 50 && !File.Exists(marker); i++)
                    Thread.Sleep(100);
                Assert.True(File.Exists(marker));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void QR_crop_draws_the_image_inside_a_transparent_border()
        {
            // The left half is blue and the right half red; the crop rectangle takes the red right
            // half (5×10) into a 40×40 result with a border of 5.
            using var image = new Bitmap(10, 10);
            using (var g = Graphics.FromImage(image))
            {
                g.Clear(Color.Red);
                g.FillRectangle(Brushes.Blue, 0, 0, 5, 10);
            }
            using var result = (Bitmap)QRCodeCropper.CropAndResize(image, new Rectangle(5, 0, 5, 10), 40, 5);
            Assert.Equal(new Size(40, 40), result.Size);
            // Pixels inside the border at (2,2) and (37,20) are fully transparent, while (8,20)
            // lies in the drawn red image.
            Assert.Equal(0, result.GetPixel(2, 2).A);
            Assert.Equal(Color.Red.ToArgb(), result.GetPixel(8, 20).ToArgb());
            Assert.Equal(0, result.GetPixel(37, 20).A);
        }

        [Fact]
        public void Placeholder_editor_theme_applies_to_new_boxes()
        {
            // The theme is static and applies to boxes created after this call.
            PathHighlightEditorTheme.SetTheme();
            using var box = new PathHighlightEditor.Box { Text = @"C:\%Pfad%\a" };
            Assert.Equal(Color.LightYellow, box.BackColor);
            // Characters 4 and 5 lie inside %Pfad% and are bold; "C:" at 0 and 1 is not.
            box.Select(4, 2);
            Assert.True(box.SelectionFont.Bold);
            box.Select(0, 2);
            Assert.False(box.SelectionFont.Bold);
        }
    }
}
