/*
 * A text box paired with a combo box of Greek letters: fillGreek fills the combo with entry
 * strings of one letter type, and picking or double-clicking an entry turns it back into its
 * symbol and types it at the caret. Text, length, read-only, wrapping, visibility and padding
 * settings are passed on to the inner controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;


namespace MCAnalysis
{
    /// <summary>
    /// Control to insert greek letters 
    /// </summary>
    public partial class MCControlTextBoxGreek : UserControl
    {
        public MCControlTextBoxGreek()
        {
            InitializeComponent();

        } // end of constructor MCControlTextBoxGreek
        #region properties
        public string Text { get { return textBox.Text; } set { textBox.Text = value; } }
        public bool IsReadOnly
        {
            get { return textBox.IsReadOnly; }
            // Disabling the combo stops letter insertion into a read-only box.
            set
            {
                textBox.IsReadOnly = value;
                comboBoxGreekSymbol.IsEnabled = !value;
            }
        } // end of property IsReadOnly
        public int MaxLength { get { return textBox.MaxLength; } set { textBox.MaxLength = value; } }
        public TextWrapping TextWrapping
        {
            get { return textBox.TextWrapping; }
            set
            {
                textBox.TextWrapping = value;
                // Only Wrap shows the vertical scroll bar; NoWrap and WrapWithOverflow hide it.
                if (value == TextWrapping.Wrap)
                {
                    textBox.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                }
                else
                {
                    textBox.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
            }
        }


        /// <summary>
        /// Declared with new, so the inner controls follow only when this property is set through
        /// this class, not through a UIElement reference.
        /// </summary>
        public new Visibility Visibility
        {
            get { return base.Visibility; }
            set
            {
                base.Visibility = value;
                textBox.Visibility = value;
                comboBoxGreekSymbol.Visibility = value;
            }
        }

        public new Thickness Padding
        {
            get { return base.Padding; }
            set
            {
                base.Padding = value;
                textBox.Padding = value;
                comboBoxGreekSymbol.Padding = value;
            }
        }
        #endregion
        #region private methods
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        } // void showStdExceptionMessage(Exception exc, string msgFirst = "")

        public void fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType letterType)
        {
            // Items are appended without clearing the combo, so each call adds its matching
            // letters to what is already listed.
            foreach (MCExpression.MCGreekSymbolLetter greekLetter in MCExpression.mcGreekSymbolArray)
            {
                if (greekLetter.mcGreekLetterType == letterType)
                {
                    comboBoxGreekSymbol.Items.Add(greekLetter.getEntryString());
                }

            }
        }
        private void transferGreekSymbol()
        {
            if (comboBoxGreekSymbol.SelectedItem != null)
            {
                // A MaxLength of 0 means the text box has no length limit.
                if ((textBox.Text.Length < textBox.MaxLength) || (textBox.MaxLength == 0))
                {
                    string insertText = MCExpression.MCGreekSymbolLetter.getSymbolFromEntryString(comboBoxGreekSymbol.SelectedItem.ToString());

                    // Assigning SelectedText replaces the current selection, or inserts at the
                    // caret when nothing is selected, and leaves the inserted text selected.
                    textBox.SelectedText = insertText;
                    // Collapses the selection to just after the inserted symbol, so typing
                    // continues after it.
                    textBox.Select(textBox.SelectionStart + textBox.SelectionLength, 0);
                }
            }
        } // void transferGreekSymbol()
        #endregion


        /// <summary>
        /// Double-click lets the entry that is already selected be inserted again, which
        /// SelectionChanged alone would not do.
        /// </summary>
        private void comboBoxGreekSymbol_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                transferGreekSymbol();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void comboBoxGreekSymbol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                transferGreekSymbol();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


    } // class MCControlTextBoxGreek
} // namespace MCAnalysis
