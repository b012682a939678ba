/*
 * Assigns the matrix chosen in the combo box to the name typed in textBoxName. The constructor
 * builds local lists from getCopy of each item in the caller's lists. Everything the dialog does
 * works on these local lists: defining a matrix by double-click, viewing one, and the assignment
 * itself. OK clears the caller's lists and refills them with the local items. Cancel or Escape
 * clears the local lists and closes without touching the caller's lists. The combo box selection
 * sets mcMatA, which the action button copies under the new name.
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
    /// Logik für MCWindowOpMatrixEquals.xaml
    /// </summary>
    public partial class MCWindowOpMatrixEquals : Window
    {
        /// <summary>
        /// The caller's lists. Only buttonOk_Click writes to them, replacing their whole contents
        /// with the local items.
        /// </summary>
        List<MCScalar> pOrgScalarList;  // Originallist
        List<MCMat>    pOrgMatList;     // Originallist
        List<MCFct>    pOrgFctList;     // Originallist

        /// <summary>
        /// Working lists passed to every sub-dialog and to MCVarious; filled in the constructor
        /// from getCopy of each original item.
        /// </summary>
        List<MCScalar> localScalarList;
        List<MCMat>    localMatList;
        List<MCFct>    localFctList;

        /// <summary>
        /// Source of the assignment, set by comboBoxMatrix_SelectionChanged. It stays null until a
        /// selection resolves to a local matrix, and buttonAction_Click does nothing while it is
        /// null.
        /// </summary>
        MCMat          mcMatA;


        /// <summary>
        /// Konstruktor
        /// </summary>
        public MCWindowOpMatrixEquals(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, MCMat selectedMat = null)
        {
            InitializeComponent();
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute));
            this.pOrgFctList = pOFL; this.pOrgMatList = pOML; this.pOrgScalarList = pOSL;
            localScalarList = new List<MCScalar>(); localMatList = new List<MCMat>(); localFctList = new List<MCFct>();
            mcMatA = null;

            // A null original list just leaves the matching local list empty.
            if (pOrgScalarList != null) { foreach (MCScalar scCp in pOrgScalarList) { localScalarList.Add(scCp.getCopy()); } }
            if (pOrgMatList != null) { foreach (MCMat mtCp in pOrgMatList) { localMatList.Add(mtCp.getCopy()); } }
            if (pOrgFctList != null) { foreach (MCFct fcCp in pOrgFctList) { localFctList.Add(fcCp.getCopy()); } }

            // Called once per letter type, so both capital and small Greek letters are offered in
            // the name box.
            textBoxName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            // The combo box must be filled before selecting. Setting SelectedItem or SelectedIndex
            // raises comboBoxMatrix_SelectionChanged, which sets mcMatA. With no preselected
            // matrix and no local matrices, mcMatA stays null.
            updateComboBoxMatrix();
            if (selectedMat != null) { comboBoxMatrix.SelectedItem = selectedMat.name; } 
            else if (localMatList.Count > 0) { comboBoxMatrix.SelectedIndex = 0; }
        }


        /// <summary>
        /// StandardExceptionMessage
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }


        /// <summary>
        /// Window_Loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// UpdateComboBoxMatrix
        /// </summary>
        private void updateComboBoxMatrix()
        {
            // The current name is remembered so the same matrix stays selected after the rebuild.
            // If nothing was selected, the empty string matches no item and nothing is selected.
            String selectedItem = comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;
            // Clearing raises SelectionChanged with a null item. That handler returns early, so
            // mcMatA keeps its previous reference.
            comboBoxMatrix.Items.Clear();

            foreach (MCMat tmpMat in localMatList) { comboBoxMatrix.Items.Add(tmpMat.name); }
            comboBoxMatrix.SelectedItem = selectedItem;
        }


        /// <summary>
        /// comboBoxMatrix_MouseDoubleClick
        ///  Matrix-Dialog öffnen
        /// </summary>
        private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                String mString = comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;

                // The sub-dialog gets the local lists, so its changes stay local until OK.
                MCWindowDefMatrix wDM = new MCWindowDefMatrix(localScalarList, localMatList, localFctList, mString);
                bool? resOK = wDM.ShowDialog();
                // Only a dialog closed with true rebuilds the combo box.
                if (!((bool)resOK)) { return; }
                updateComboBoxMatrix();                
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }


        /// <summary>
        /// comboBoxMatrix_SelectionChanged
        /// </summary>
        private void comboBoxMatrix_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxMatrix.SelectedItem == null) { return; }
                string matName = comboBoxMatrix.SelectedItem.ToString();
                // string.Compare returns 0 only for equal names. Find returns the first match, or
                // null if none matches, so mcMatA can become null here.
                mcMatA = localMatList.Find(x => string.Compare(x.name, matName) == 0);
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }



        /// <summary>
        /// Prüfe eingegebene Daten
        /// </summary>
        private bool validationCheck(MCMat mcMat)
        {
            String errStr = string.Empty; bool retValue = true;

            // Only the name is checked. On failure the user sees errStr and the caller gets false.
            if (MCExpression.isValidName(mcMat.name, ref errStr) != MCExpression.MCValidationNameCheckResult.IS_OK)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errStr, "Fehler");
                retValue = false;
            }
            return retValue;
        }


        /// <summary>
        /// Hole Datenitem
        /// </summary>
        private MCMat getDataItem()
        {
            // The returned matrix carries only the prepared name from textBoxName; callers use
            // nothing else from it.
            MCMat retItem = new MCMat();
            retItem.name = MCExpression.getPreparedNameString(textBoxName.Text);
            return retItem;
        }


        /// <summary>
        /// buttonViewMatrix_Click
        /// </summary>
        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MCMat tmpMatItem = getDataItem();
                if (validationCheck(tmpMatItem))
                {
                    // Looks up the name typed in textBoxName, not the combo selection, so nothing
                    // opens until a matrix of that name exists.
                    MCMat MCMatViewD = localMatList.Find(x => string.Compare(x.name, tmpMatItem.name) == 0);
                    if (MCMatViewD != null) { MCWindowDefMatrixData MCWindowDefMatrixDataD = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, MCMatViewD); MCWindowDefMatrixDataD.ShowDialog(); MCWindowDefMatrixDataD.Dispose(); }
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }


        /// <summary>
        /// Action-Button
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            if (this.mcMatA == null) { return; } // eigentlich unnötig
            // The catch below does not rethrow, so the cursor is restored at the end even after an
            // exception.
            Cursor storeCurWindow = this.Cursor;
            Cursor = System.Windows.Input.Cursors.Wait;
            MCMat tmpMat, mcMat;

            try
            {
                mcMat = getDataItem();
                
                if (validationCheck(mcMat))
                {
                    // Built from mcMatA through the MCMat(MCMat) constructor and then renamed, so
                    // mcMatA keeps its own name.
                    tmpMat = new MCMat(this.mcMatA); tmpMat.name = mcMat.name;

                    // Prüfung Matrix
                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, tmpMat) &&
                        MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, tmpMat).matListChanged)
                    { comboBoxMatrix.Items.Add(tmpMat.name); }


                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!"); }
            Cursor = storeCurWindow;
        }



        /// <summary>
        /// Cancel-Button
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try { this.mcMatA = null; this.localScalarList.Clear(); this.localMatList.Clear(); this.localFctList.Clear(); this.Close(); }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }


        /// <summary>
        /// Ok-Button
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The caller's lists receive the local item references themselves. Clearing the
                // local lists afterwards does not empty the caller's lists, since they are
                // separate List objects.
                this.pOrgScalarList.Clear(); this.pOrgMatList.Clear(); this.pOrgFctList.Clear();
                foreach  (MCScalar scCp  in this.localScalarList) { this.pOrgScalarList.Add(scCp);  }
                foreach  (MCMat    mtCp  in this.localMatList   ) { this.pOrgMatList.Add(mtCp);     }
                foreach  (MCFct    fcCp  in this.localFctList   ) { this.pOrgFctList.Add(fcCp);     }

                this.localScalarList.Clear(); this.localMatList.Clear(); this.localFctList.Clear();
                this.DialogResult = true; this.mcMatA = null; this.Close(); 
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }


        /// <summary>
        /// Window_KeyDown
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Zuweisen einer Matrix");
                return;
            }
            // The event args are null here; buttonCancel_Click does not read them.
            if (e.Key == Key.Escape) { this.buttonCancel_Click(sender, null); }
        }
    }
}
