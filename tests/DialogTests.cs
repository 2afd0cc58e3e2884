/*
 * Drives two dialogs without a user. The action for each dialog is queued with Modal.WhenShown
 * before the blocking ShowDialog or Show call, so it runs while the dialog is open, and the
 * assertions then check what the dialog returned.
 */
using System.Windows.Forms;
using CommonLib;
using MessageBoxMc;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.WinForms.Controls;
using Xunit;

namespace Tests
{
    public class DialogTests
    {
        // J26: input box and multiple-choice box
        [Fact]
        public void Input_box_takes_text_only_when_not_blank_and_multiple_choice_returns_the_button()
        {
            var box = new InputTextBox { Title = "Titel", Message = "Name?", InputText = "alt" };
            bool blankDisabled = false;
            Modal.WhenShown(f =>
            {
                var text = Modal.Find<TextBoxExt>(f);
                var ok = Modal.Find<SfButton>(f, b => b.Text == "Übernehmen");
                text.Text = "   ";
                // Whitespace alone counts as blank, so the OK button must be disabled here before
                // real text enables it again.
                blankDisabled = !ok.Enabled;
                text.Text = "neu";
                ok.PerformClick();
            });
            Assert.Equal(DialogResult.OK, box.ShowDialog());
            Assert.True(blankDisabled);
            Assert.Equal("neu", box.InputText);

            var choices = new[] { new MessageBoxMcButtonDefinition { Text = "Eins" }, new MessageBoxMcButtonDefinition { Text = "Zwei", Description = "die zweite" } };
            Modal.WhenShown(f => Modal.Find<Button>(f, b => b.Text == "Zwei").PerformClick());
            // Show returns the zero-based index of the clicked definition, so clicking the second
            // one yields 1.
            Assert.Equal(1, MessageBoxMc.MessageBoxMc.Show(null, MessageBoxAdvIcon.Question, "T", "Frage", "Text", choices, false));
        }
    }
}
