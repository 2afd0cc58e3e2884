// Stand-in for the Syncfusion WinForms controls (Syncfusion.Shared.Base, Syncfusion.SfInput.WinForms,
// Syncfusion.Tools.Windows): the members this project calls, over plain WinForms.
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Syncfusion.WinForms.Controls
{
    /// <summary>Stand-in: a plain Form with the style object the designers set.</summary>
    public class SfForm : Form
    {
        public FormStyleInfo Style { get; } = new FormStyleInfo();
    }

    public class FormStyleInfo
    {
        public Color BackColor { get; set; }
        public MdiChildStyleInfo MdiChild { get; } = new MdiChildStyleInfo();
    }

    public class MdiChildStyleInfo
    {
        public HorizontalAlignment IconHorizontalAlignment { get; set; }
        public VerticalAlignment IconVerticalAlignment { get; set; }
    }

    /// <summary>Stand-in: a plain Button.</summary>
    public class SfButton : Button
    {
        public ButtonStyleInfo Style { get; }
        public Size ImageSize { get; set; }
        public Padding ImageMargin { get; set; }

        public SfButton() => Style = new ButtonStyleInfo(this);
    }

    /// <summary>Stand-in: the button's style sets the button's own colour and image.</summary>
    public class ButtonStyleInfo
    {
        private readonly Button button;
        internal ButtonStyleInfo(Button button) => this.button = button;
        public Color BackColor { get => button.BackColor; set => button.BackColor = value; }
        public Image Image { get => button.Image; set => button.Image = value; }
    }
}

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>Stand-in: a plain TextBox.</summary>
    public class TextBoxExt : TextBox, ISupportInitialize
    {
        public Size BeforeTouchSize { get; set; }
        public Color BorderColor { get; set; }
        public Border3DSide BorderSides { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>Stand-in: a plain container for the edit field and its buttons.</summary>
    public class ButtonEdit : Control
    {
    }
}

namespace Syncfusion.Windows.Forms
{
    /// <summary>Stand-in: a plain message box whose button texts come from the registered localisation provider.</summary>
    public static class MessageBoxAdv
    {
        private static readonly DialogResult[][] Buttons = { new[] { DialogResult.OK }, new[] { DialogResult.OK, DialogResult.Cancel },
            new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }, new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel },
            new[] { DialogResult.Yes, DialogResult.No }, new[] { DialogResult.Retry, DialogResult.Cancel } };

        public static DialogResult Show(string text) => Show(null, text, "", MessageBoxButtons.OK, MessageBoxIcon.None);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        public static DialogResult Show(string text, string caption) => Show(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (var form = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, ShowIcon = false, ShowInTaskbar = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, StartPosition = FormStartPosition.CenterParent })
            {
                var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(12) };
                if (icon != MessageBoxIcon.None)
                    table.Controls.Add(new PictureBox { Image = IconOf(icon).ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize }, 0, 0);
                table.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(400, 0) }, 1, 0);
                var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Anchor = AnchorStyles.Right };
                foreach (var result in Buttons[(int)buttons])
                {
                    // The provider answers with an empty text for a button it does not know.
                    var localized = LocalizationProvider.Provider?.GetLocalizedString(CultureInfo.CurrentUICulture, result.ToString(), null);
                    row.Controls.Add(new Button { Text = string.IsNullOrEmpty(localized) ? result.ToString() : localized, DialogResult = result });
                }
                table.Controls.Add(row, 1, 1);
                form.Controls.Add(table);
                return form.ShowDialog(owner);
            }
        }

        private static Icon IconOf(MessageBoxIcon icon) => icon == MessageBoxIcon.Question ? SystemIcons.Question
            : icon == MessageBoxIcon.Warning ? SystemIcons.Warning : icon == MessageBoxIcon.Error ? SystemIcons.Error : SystemIcons.Information;
    }

    /// <summary>Stand-in: holds the provider the controls ask for their texts (set once at start).</summary>
    public static class LocalizationProvider
    {
        public static ILocalizationProvider Provider { get; set; }
    }

    /// <summary>Supplies the texts of the controls in another language.</summary>
    public interface ILocalizationProvider
    {
        string GetLocalizedString(CultureInfo culture, string name, object obj);
    }
}
