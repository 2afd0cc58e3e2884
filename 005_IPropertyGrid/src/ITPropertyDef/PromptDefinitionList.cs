/*
 * Collects the prompted text entries of an Inventor drawing's active sheet. The constructor scans
 * the title block's sketch first and then each sketched symbol's sketch on that sheet. Every text
 * box whose formatted text begins with a prompt tag becomes a PromptDefinition holding its owner,
 * the owner's name, the text box, the bracketed prompt text and the owner's resolved text. If the
 * sheet has no title block, the list stays empty and the symbols are not scanned either.
 */
using System.Collections.Generic;
using Inventor;
using TextBox = Inventor.TextBox;

namespace IPropertyGrid.ITPropertyDef
{
    class PromptDefinition
    {
        private object _parent;

        private string _labelName;

        private TextBox _textBox;

        private string _nameInTB;

        private string _valueInTB;

        public object Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public string LabelName
        {
            get { return _labelName; }
            set { _labelName = value; }
        }

        public TextBox TextBox
        {
            get { return _textBox; }
            set { _textBox = value; }
        }

        public string NameInTB
        {
            get { return _nameInTB; }
            set { _nameInTB = value; }
        }

        public string ValueInTB
        {
            get { return _valueInTB; }
            set { _valueInTB = value; }
        }
    }

    class PromptDefinitionList : List<PromptDefinition>
    {
        public PromptDefinitionList(DrawingDocument drwDoc)
        {
            Inventor.Sheet sheet = drwDoc.ActiveSheet;

            // This early return also skips the symbol loop below, so a sheet with symbols but no
            // title block yields an empty list.
            if (sheet.TitleBlock == null)
            {
                return;
            }
            TitleBlock tb = sheet.TitleBlock;

            DrawingSketch tbSketch = tb.Definition.Sketch;

            ParseTextBoxes(tb, tbSketch.TextBoxes);

            // Alle Symbole auf dem Zeichnungsblatt
            foreach (Inventor.SketchedSymbol symbol in sheet.SketchedSymbols)
            {
                DrawingSketch symbolSketch = symbol.Definition.Sketch;
                ParseTextBoxes(symbol, symbolSketch.TextBoxes);
            }
        }

        /// <summary>
        /// The dynamic parameter lets Name and GetResultText be called late-bound on whichever of
        /// the four owner types is passed; any other type adds nothing.
        /// </summary>
        private void ParseTextBoxes(dynamic parent, TextBoxes textBoxes)
        {
            if (parent is Border
                || parent is DefaultBorder
                || parent is SketchedSymbol
                || parent is Inventor.TitleBlock)
            {
                string parentType = parent.Name;
                foreach (TextBox tb in textBoxes)
                {
                    // Only prompted text boxes are kept; plain text and text built from other
                    // fields are skipped.
                    if (tb.FormattedText.StartsWith("<Prompt"))
                    {
                        // The prompt text is wrapped in square brackets for display, e.g. Text
                        // "Rev" becomes NameInTB "[Rev]".
                        string nameInTextBox = tb.Text;
                        // GetResultText gives the text as it is filled in for this particular
                        // title block or symbol, not the prompt itself.
                        string valueInTextBox = parent.GetResultText(tb);

                        this.Add(new() { Parent = parent, LabelName = parentType, TextBox = tb, 
                            NameInTB = "[" + nameInTextBox + "]",
                            ValueInTB = valueInTextBox});
                    }
                }
            }
        }

    }
} 
