// Stand-in for the prompted texts of Inventor drawings (Autodesk Inventor interop): a sheet's title block and
// sketched symbols, the text boxes of their sketches and the results entered for the prompts.
// In the document file (see DocumentFile.cs), after a Sheet line:
//   TitleBlock=<name> | Symbol=<name>      the sheet's title block, or a sketched symbol on it
//   Prompt=<prompt text>|<result>          a prompted text box of the title block or symbol above
using System.Collections.Generic;
using System.Linq;

namespace Inventor
{
    public partial class Sheet
    {
        public DrawingDocument Parent { get; internal set; }
        public TitleBlock TitleBlock { get; private set; }
        public Items<SketchedSymbol> SketchedSymbols { get; } = new Items<SketchedSymbol>();

        internal void LoadPrompt(string key, string[] f)
        {
            if (key == "TitleBlock")
                TitleBlock = new TitleBlock { Name = f[0] };
            else if (key == "Symbol")
                SketchedSymbols.List.Add(new SketchedSymbol { Name = f[0], Parent = this });
            else
                (SketchedSymbols.List.LastOrDefault() ?? (PromptedTexts)TitleBlock).AddPrompt(f[0], f[1]);
        }

        internal void WritePrompts(List<string> lines)
        {
            foreach (var owner in new PromptedTexts[] { TitleBlock }.Concat(SketchedSymbols.List).Where(o => o != null))
            {
                lines.Add((owner is TitleBlock ? "TitleBlock=" : "Symbol=") + owner.Name);
                foreach (TextBox textBox in owner.Definition.Sketch.TextBoxes)
                    lines.Add("Prompt=" + textBox.Text + "|" + owner.GetResultText(textBox));
            }
        }
    }

    /// <summary>What title blocks and sketched symbols share: a sketch of text boxes and the prompts' results.</summary>
    public abstract partial class PromptedTexts
    {
        private readonly Dictionary<TextBox, string> results = new Dictionary<TextBox, string>();

        public string Name { get; internal set; }
        public SketchDefinition Definition { get; } = new SketchDefinition();

        public string GetResultText(TextBox TextBox) => results[TextBox];
        public void SetPromptResultText(TextBox TextBox, string ResultText) => results[TextBox] = ResultText;

        internal void AddPrompt(string prompt, string result)
        {
            var textBox = new TextBox { Text = prompt, FormattedText = "<Prompt>" + prompt + "</Prompt>" };
            Definition.Sketch.TextBoxes.List.Add(textBox);
            results[textBox] = result;
        }
    }

    public partial class TitleBlock : PromptedTexts { }

    public partial class SketchedSymbol : PromptedTexts
    {
        public Sheet Parent { get; internal set; }
    }

    public partial class Border { }

    public partial class DefaultBorder { }

    public partial class SketchDefinition
    {
        public DrawingSketch Sketch { get; } = new DrawingSketch();
    }

    public partial class DrawingSketch
    {
        public TextBoxes TextBoxes { get; } = new TextBoxes();
    }

    public partial class TextBoxes : Items<TextBox> { }

    public partial class TextBox
    {
        public string Text { get; internal set; }
        public string FormattedText { get; internal set; }
    }
}
