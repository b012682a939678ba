/*
 * Asks for a new name for one element of the model and either renames the element or stores a copy
 * of it under that name, depending on the copy flag fixed at construction. The old name is shown
 * and prefilled as the new one. OK hands both names to MCSymbolEdit, which reports success through
 * its return value and fills an error text on refusal. The element's list type matters only as a
 * flag for VAELEMENT entries. Keyboard shortcuts go through the same button handlers.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using static MCAnalysis.MCExpression;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowDefSymbolRename.xaml: renames an element (or, as
    /// MCWindowDefSymbolCopy, copies it under a new name).
    /// </summary>
    public partial class MCWindowDefSymbolRename : Window
    {
        /// <summary>
        /// The list of the main window the element comes from.
        /// </summary>
        public enum MCListTypeIndex { UNDEF, SCALAR, MATRIX, FCT, VAELEMENT }

        private MCAnaModel mcAnaModel;
        private string oldName;
        private MCListTypeIndex mcListType;
        /// <summary>
        /// Fixed in the constructor; it chooses the title, the label text, the help keyword and
        /// whether OK copies or renames.
        /// </summary>
        private bool copy;

        public MCWindowDefSymbolRename(MCAnaModel mcAnaModel, string name, MCListTypeIndex mcListType) : this(mcAnaModel, name, mcListType, false)
        {
        }

        /// <summary>
        /// Protected, so only derived windows such as MCWindowDefSymbolCopy can ask for copy mode;
        /// the public constructor always passes false.
        /// </summary>
        protected MCWindowDefSymbolRename(MCAnaModel mcAnaModel, string name, MCListTypeIndex mcListType, bool copy)
        {
            InitializeComponent();
            //-------------------------------------
            // allgemeine Fenster-Einstellungen:
            //-------------------------------------
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            //-------------------------
            textBoxNewName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxNewName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            //-------------------------
            this.mcAnaModel = mcAnaModel;
            // A null name becomes empty, so the label, the prefilled text box and the later
            // MCSymbolEdit call never receive null.
            this.oldName = name ?? string.Empty;
            this.mcListType = mcListType;
            this.copy = copy;
            labelOldName.Content = this.oldName;
            textBoxNewName.Text = this.oldName;
            if (copy)
            {
                Title = "Kopieren";
                labelNewName.Content = "Name der Kopie:";
            }
        }

        //  * * *   E V E N T S   * * *

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The new name is checked; a refusal shows its reason and keeps the window open.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errStr = string.Empty;
                string newName = getPreparedNameString(textBoxNewName.Text);
                // Only VAELEMENT changes the call; scalars, matrices and functions all pass false.
                bool vaElement = mcListType == MCListTypeIndex.VAELEMENT;
                if (copy ? MCSymbolEdit.copy(mcAnaModel, oldName, newName, vaElement, ref errStr)
                         : MCSymbolEdit.rename(mcAnaModel, oldName, newName, vaElement, ref errStr))
                {
                    DialogResult = true;
                    Close();
                }
                else
                {
                    // errStr holds the reasons written by MCSymbolEdit; the window stays open so
                    // the name can be corrected.
                    System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\n" + errStr, "Fehler");
                }
            }
            catch (Exception exc)
            {
                // Exceptions from preparing the name or from MCSymbolEdit are reported here, and
                // the window stays open.
                MCVarious.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                Help.ShowHelp(null, "MCAnaHelp.chm", HelpNavigator.KeywordIndex, copy ? "Kopieren" : "Umbenennen");
            }
            else if (e.Key == Key.Escape)
            {
                // Neither handler reads its event args, so passing null is enough.
                buttonCancel_Click(sender, null);
            }
            else if (e.Key == Key.Return && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // Only a plain Return confirms; with Shift, Ctrl or Alt held the key is left to
                // the controls.
                buttonOk_Click(sender, null);
            }
        }
    }
}
