/*
 * Lets the user copy an existing matrix under a new name while working on private copies of the
 * caller's scalar, matrix and function lists. The constructor deep-copies the three lists with
 * `getCopy` and fills the combo box with matrix names. Choosing an entry sets `mcMatA`, and the
 * action button copies that matrix under the name typed in `textBoxName` into the local matrix
 * list. OK moves every local item into the caller's lists. Cancel or Escape clears the copies, so
 * the caller's lists stay as they were.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Interaction logic for MCWindowOpMatrixEquals.xaml
    /// </summary>
    public partial class MCWindowOpMatrixEquals : Window
    {
        /// <summary>
        /// The caller's lists, kept by reference; they are changed only in `buttonOk_Click`.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working copies that every sub-dialog and action edits, so changes can be discarded on
        /// Cancel.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        /// <summary>
        /// Matrix currently picked in the combo box; it always points into `localMatList`, never
        /// into the caller's list.
        /// </summary>
        private MCMat mcMatA;

        public MCWindowOpMatrixEquals(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, MCMat selectedMat = null)
        {
            InitializeComponent();

            Uri uriIcon = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(uriIcon);

            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();
            mcMatA = null;

            // A null list from the caller leaves the matching local list empty.
            if (pOrgScalarList != null)
            {
                foreach( MCScalar cp in (pOrgScalarList))
                {
                    localScalarList.Add(cp.getCopy());
                }
            }
            if (pOrgMatList != null)
            {
                foreach (MCMat cp in (pOrgMatList))
                {
                    localMatList.Add(cp.getCopy());
                }
            }
            if (pOrgFctList != null)
            {
                foreach (MCFct cp in (pOrgFctList))
                {
                    localFctList.Add(cp.getCopy());
                }
            }
            // Both capital and small Greek letters are registered so matrix names can contain
            // either kind.
            textBoxName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            updateComboBoxMatrix();
            // Setting `SelectedItem` raises `SelectionChanged`, which looks the name up in
            // `localMatList`, so `mcMatA` ends up on the local copy rather than on `selectedMat`
            // itself.
            if (selectedMat != null)
            {
                comboBoxMatrix.SelectedItem = selectedMat.name;
            }
            else
            {
                if (localMatList.Count > 0)
                {
                    comboBoxMatrix.SelectedIndex = 0;
                }                
            }
        }

        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void updateComboBoxMatrix()
        {
            // The name is remembered before `Clear`, because clearing the items drops the
            // selection.
            string selected = comboBoxMatrix.SelectedItem?.ToString() ?? String.Empty;

            comboBoxMatrix.Items.Clear();
            foreach (MCMat cp in (localMatList))
            {
                comboBoxMatrix.Items.Add(cp.name);
            }
            // The old selection is set again by name; it is restored only if that name is still
            // listed.
            comboBoxMatrix.SelectedItem = selected;
        }

        private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string selected = comboBoxMatrix.SelectedItem?.ToString() ?? String.Empty;
                // The definition dialog receives the local lists, so its edits land in the copies;
                // the combo box is rebuilt only when that dialog returns true.
                MCWindowDefMatrix mcWinDefMat = new MCWindowDefMatrix(localScalarList, localMatList, localFctList, selected);   
                if( mcWinDefMat.ShowDialog() == true )
                {
                    updateComboBoxMatrix();
                }                
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        private void comboBoxMatrix_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A null selection, for example while `Items.Clear` runs, returns early and leaves
                // `mcMatA` at its previous value.
                if (comboBoxMatrix.SelectedItem == null)
                {
                    return;
                }

                string selected = comboBoxMatrix.SelectedItem.ToString();
                // `string.Compare` is case-sensitive here; `Find` returns the first matching
                // matrix, or null if none matches.
                mcMatA = localMatList.Find(x => string.Compare(x.name, selected) == 0);

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        /// <summary>
        /// Checks only the name's syntax through `MCExpression.isValidName` and shows the returned
        /// error text on failure.
        /// </summary>
        private bool validationCheck(MCMat mcMat)
        {
            string errorText = String.Empty;
            bool rc = true;

            if (MCExpression.isValidName(mcMat.name, ref errorText) == MCExpression.MCError.NO_ERROR)
            {
                // Name nicht vorbelegt
            }
            else
            {
                MessageBox.Show(@"Bitte prüfen Sie Ihre Eingaben! :" + "\r\n\r\n" + errorText, "Fehler");
                rc = false;
            }
            return rc;
        }

        /// <summary>
        /// Builds an empty matrix that carries only the name prepared from the text box; it serves
        /// for name checks and lookups.
        /// </summary>
        private MCMat getDataItem()
        {
            MCMat mcMat = new MCMat();
            mcMat.name = MCExpression.getPreparedNameString(textBoxName.Text);
            return mcMat;
        }

        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MCMat tmpMatItem = getDataItem();
                if (validationCheck(tmpMatItem))
                {
                    // The lookup uses the name typed in the text box, not the combo selection; an
                    // unknown name opens nothing.
                    MCMat foundMat = localMatList.Find(x => string.Compare(x.name, tmpMatItem.name) == 0);
                    if (foundMat != null)
                    {
                        MCWindowDefMatrixData dataWindow = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, foundMat);
                        dataWindow.ShowDialog();
                        dataWindow.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens until a source matrix has been chosen.
            if (mcMatA == null)
            {
                return;
            }
            Cursor prvCursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                MCMat mcMat = getDataItem();

                if (validationCheck(mcMat))
                {
                    // Example: with A selected and B typed, `a` is a copy of A renamed to B, and A
                    // itself is unchanged.
                    MCMat a = new MCMat(mcMatA);
                    a.name = mcMat.name;

                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, a))
                    {
                        // `placeMCMatInList` inserts or replaces `a`; a new combo entry is added
                        // only when `matListChanged` reports that the matrix list changed.
                        MCVarious.MCplaceRC mcRC = MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, a);
                        if (mcRC.matListChanged)
                        {
                            comboBoxMatrix.Items.Add(a.name);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
            // The cursor is restored after the catch, so an exception does not leave the wait
            // cursor showing.
            this.Cursor = prvCursor;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                mcMatA = null;
                // Only the local copies are cleared; the caller's lists keep their contents.
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The caller's lists are emptied and refilled in place, so every holder of those
                // list references sees the result; the items added are the local copies
                // themselves.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (MCScalar cp in (localScalarList))
                {
                    pOrgScalarList.Add(cp);
                }
                foreach (MCMat cp in (localMatList))
                {
                    pOrgMatList.Add(cp);
                }
                foreach (MCFct cp in (localFctList))
                {
                    pOrgFctList.Add(cp);
                }
                // Clearing the local lists afterwards does not empty the caller's lists, because
                // they are separate list objects holding their own references.
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                DialogResult = true;
                mcMatA = null;
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", global::System.Windows.Forms.HelpNavigator.KeywordIndex, "Zuweisen einer Matrix");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape goes through the Cancel path; the null event argument is not read there.
                this.buttonCancel_Click(sender, null);
            }
        }
    }
}
