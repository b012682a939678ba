/*
 * Wraps a multiline TextBox that fills the control and passes Text and several editing properties
 * through to it. Setting mvGreekLetterOrder rebuilds the context menu with two submenus, one for
 * small and one for capital letters, filled from MCExpression.mcGreekSymbolArray. Each item
 * replaces the selection, or inserts at the caret, with its letter's symbol. The order value only
 * decides which submenu comes first.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// Text box for names and formulas: its context menu inserts a Greek letter at the caret
    /// (small or capital letters first, by mvGreekLetterOrder). textBox is the inner text box.
    /// </summary>
    public class MVTextBoxGreek : UserControl
    {
        public enum MVGreekLetterOrder { smallFirst, capitalFirst }

        public TextBox textBox;
        private MVGreekLetterOrder greekLetterOrder;

        public MVTextBoxGreek()
        {
            textBox = new TextBox();
            textBox.Multiline = true;
            textBox.Dock = DockStyle.Fill;
            // The menu strip must exist before the order property is set, because the setter fills
            // it.
            textBox.ContextMenuStrip = new ContextMenuStrip();
            Controls.Add(textBox);
            // Assigning through the property rather than the field is what builds the menu in the
            // first place.
            mvGreekLetterOrder = MVGreekLetterOrder.smallFirst;
        }

        /// <summary>
        /// Browsable(true) shows Text in the designer's property grid, where UserControl hides it.
        /// </summary>
        [Browsable(true)]
        public override string Text { get => textBox.Text; set => textBox.Text = value; }

        public bool AcceptsReturn { get => textBox.AcceptsReturn; set => textBox.AcceptsReturn = value; }
        public bool AcceptsTab { get => textBox.AcceptsTab; set => textBox.AcceptsTab = value; }
        public bool IsReadOnly { get => textBox.ReadOnly; set => textBox.ReadOnly = value; }
        public int MaxLength { get => textBox.MaxLength; set => textBox.MaxLength = value; }
        public ScrollBars ScrollBars { get => textBox.ScrollBars; set => textBox.ScrollBars = value; }
        public bool WordWrap { get => textBox.WordWrap; set => textBox.WordWrap = value; }

        public MVGreekLetterOrder mvGreekLetterOrder
        {
            get => greekLetterOrder;
            set
            {
                greekLetterOrder = value;
                ToolStripMenuItem small = new ToolStripMenuItem("Griechisch klein");
                ToolStripMenuItem capital = new ToolStripMenuItem("Griechisch groß");
                foreach (MCExpression.MCGreekSymbolLetter letter in MCExpression.mcGreekSymbolArray)
                {
                    // Each foreach iteration has its own letter variable, so every item inserts
                    // its own symbol.
                    ToolStripMenuItem item = new ToolStripMenuItem(letter.getEntryString(), null, (s, e) => textBox.SelectedText = letter.symbol);
                    (letter.mcGreekLetterType == MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL ? small : capital).DropDownItems.Add(item);
                }
                // Clearing first keeps repeated assignments from adding the submenus again.
                textBox.ContextMenuStrip.Items.Clear();
                textBox.ContextMenuStrip.Items.AddRange(value == MVGreekLetterOrder.smallFirst ? new ToolStripItem[] { small, capital } : new ToolStripItem[] { capital, small });
            }
        }

        /// <summary>
        /// Several lines with a vertical scroll bar, for formulas.
        /// </summary>
        public void setStyleToFormulaBox()
        {
            // Multiline is already set in the constructor; this adds word wrap and a vertical
            // scroll bar.
            textBox.Multiline = true;
            textBox.WordWrap = true;
            textBox.ScrollBars = ScrollBars.Vertical;
        }
    }
}
