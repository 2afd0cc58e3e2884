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
    /// <summary>Stand-in: the WinForms message box.</summary>
    public static class MessageBoxAdv
    {
        public static DialogResult Show(string text) => MessageBox.Show(text);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => MessageBox.Show(owner, text, caption);
        public static DialogResult Show(string text, string caption) => MessageBox.Show(text, caption);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon);
    }

    /// <summary>Supplies the texts of the controls in another language.</summary>
    public interface ILocalizationProvider
    {
        string GetLocalizedString(CultureInfo culture, string name, object obj);
    }
}
