/*
 * Sample code for calling MessageBoxMc: dummy builds an array of four MessageBoxMcButtonDefinition
 * entries, each with text and a description but no image, passes it to MessageBoxMc.Show with an
 * icon, a title and instruction texts, and afterwards reads RememberSelection.
 */
namespace CommonLib.MessageBoxMultipleChoice
{
    using CommonTools;

    using MessageBoxMc;

    using System.Drawing;
    using System.Windows.Forms;

    using static MessageBoxMc.MessageBoxMc;

    /// <summary>
    /// dummy-Code als Vorlage: Wie benutze ich die MessageBoxMc
    /// </summary>
    internal class How_To_Use
    {
        private void dummy()
        {
            // The last two buttons share one description, and Image is left null on each.
            MessageBoxMcButtonDefinition[] customButtons = {
                new MessageBoxMcButtonDefinition { Image = null, Text = "Sit", Description = "Justo duo dolores et ea rebum. Stet clita kasd gubergren." },
                new MessageBoxMcButtonDefinition { Image = null, Text = "Est", Description = "no sea takimata sanctus est Lorem ipsum dolor." },
                new MessageBoxMcButtonDefinition { Image = null, Text = "Sed diam", Description = "Sed diam voluptua, eirmod tempor invidunt!" },
                new MessageBoxMcButtonDefinition { Image = null, Text = "Rätätä", Description = "Sed diam voluptua, eirmod tempor invidunt!" }
                                };

            MessageBoxMc.Show(
                        source: null, icon: MessageBoxAdvIcon.Shield,
                        title: "Fences",
                        mainInstruction: "Take Snapshot?",
                        mainInstructionContent: "At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet.",
                        buttonDefinitions: customButtons,
                        showRememberSelection: false);

            // RememberSelection is reached unqualified through the using static import, and the
            // discard reads it only after Show has returned.
            _ = RememberSelection;
        }
    }
}
