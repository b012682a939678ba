/*
 * Lets the user pick a 3D vector from local copies of the workspace lists, name its transpose and
 * compute it on a worker task. The constructor deep-copies the caller's scalar, matrix and
 * function lists, and all later work uses only these copies. The compute button starts the worker,
 * which hands an MCObjPassed back to the UI thread through the Dispatcher. The result handler
 * validates the new matrix and stores it in the local matrix list. OK moves the local lists into
 * the caller's lists; Cancel throws the copies away.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Imaging;  
using System.Threading.Tasks;
using System.ComponentModel;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOp3DVectorTransposed.xaml
    /// </summary>
    public partial class MCWindowOp3DVectorTransposed : Window
    {
        /// <summary>
        /// The caller's lists are left alone until OK, which replaces their contents in place.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        /// <summary>
        /// These working copies are built from getCopy in the constructor; every lookup, sub-dialog
        /// and new result in this window uses them.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        /// <summary>
        /// This is the source vector currently selected, set by comboBoxVector_SelectionChanged; it
        /// stays null until a selected name matches an entry in localMatList.
        /// </summary>
        private MCMat? mcMat;
        /// <summary>
        /// This is the last worker task started; MCTask.questionForCancellation gets it to decide
        /// whether a user action has to be held back.
        /// </summary>
        Task? actionWorker_Task;
        System.Windows.Input.Cursor orgCursor;


        /// <summary>
        /// One instance carries the input vector, the empty result matrix, the return code and a
        /// message from the UI thread to the worker and back again.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat? mcMat_Passed;
            public MCMat? mcMat_T;
            public MCMat.MCMatError rc;
            public string excStr;

            public MCObjPassed()
            {
                mcMat_Passed = null;
                mcMat_T = null;
                // The code starts as UNDEF, so a result the worker never set cannot pass for OK.
                rc = MCMat.MCMatError.UNDEF;
                excStr = string.Empty;
            }
        }
        /// <summary>
        /// Dispatcher.Invoke uses this delegate so that showActionWorkerResult runs on the UI
        /// thread.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);


        /// <summary>
        /// A null source list leaves its local list empty instead of throwing here.
        /// </summary>
        public MCWindowOp3DVectorTransposed( List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();
            var iconUrl = new System.Uri("pack://application:,,,/MCAna_Icon28.png", System.UriKind.RelativeOrAbsolute);
            Icon = BitmapFrame.Create(iconUrl);
            actionWorker_Task = null;
            orgCursor = this.Cursor;
            // The view button for the result stays hidden until a computed transpose has been
            // placed in the local matrix list.
            buttonViewTransposed.Visibility = System.Windows.Visibility.Hidden;
            labelTransposed.Content = "Tp() =";
            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();
            if( pOrgScalarList != null ) { foreach (var scalarItem in pOrgScalarList) { localScalarList.Add(scalarItem.getCopy()); } }
            if( pOrgMatList != null ) { foreach (var matItem in pOrgMatList) { localMatList.Add(matItem.getCopy()); } }
            if( pOrgFctList != null ) { foreach (var fctItem in pOrgFctList) { localFctList.Add(fctItem.getCopy()); } }
            // The name box gets both small and capital Greek letters for building result names.
            textBoxTransposedName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxTransposedName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
        }


        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                updateComboBoxVector();
                // Selecting the first entry raises SelectionChanged, which sets mcMat and suggests
                // a result name.
                comboBoxVector.SelectedIndex = 0;
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }


        /// <summary>
        /// The combo box is rebuilt from the local matrices that are flagged as 3D vectors, and the
        /// previous selection is restored by its name string.
        /// </summary>
        private void updateComboBoxVector()
        {
            string oldSelectedItem = comboBoxVector.SelectedItem?.ToString() ?? string.Empty;
            comboBoxVector.Items.Clear();
            foreach (var item in localMatList)
            {
                if (item.is3dVector == true)
                {
                    comboBoxVector.Items.Add(item.name);
                }
            }
            // Setting the selection raises SelectionChanged, which overwrites the result name, so
            // callers save the name text before this call and put it back afterwards.
            comboBoxVector.SelectedItem = oldSelectedItem;
        }


        private void comboBoxVector_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // When MCTask.questionForCancellation answers true, the handler returns without
                // doing anything, like the other buttons.
                if (questionForCancellation() == true) { return; }
                string oldSelectedItem = comboBoxVector.SelectedItem?.ToString() ?? string.Empty;
                // The definition dialog gets the local lists, so anything it changes stays local
                // until OK.
                var w_dm = new MCWindowDefMatrix(localScalarList, localMatList, localFctList, oldSelectedItem);
                if (w_dm.ShowDialog() == true)
                {
                    string oldTransposedName = textBoxTransposedName.Text;
                    updateComboBoxVector();
                    textBoxTransposedName.Text = oldTransposedName;
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }


        private void comboBoxVector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxVector.SelectedItem == null) { return; }
                var NameOfItemToFind = comboBoxVector.SelectedItem.ToString();
                // Names are compared exactly with string.Compare, and the first match wins.
                mcMat = localMatList.Find(x => string.Compare(x.name, NameOfItemToFind) == 0);
                if (mcMat != null)
                {
                    string lblCnt = MCExpression.limitedOnEPSL(mcMat.name, 4);
                    // A WPF Label treats a single underscore as an access-key marker, so each
                    // underscore is doubled to show it as a literal character.
                    lblCnt = lblCnt.Replace("_", "__");
                    labelTransposed.Content = "Tp( " + lblCnt + " ) =";
                    // Example: selecting vector v1 suggests v1_T as the result name.
                    textBoxTransposedName.Text = mcMat.name + "_T";
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }


        /// <summary>
        /// Only the result name is checked, against the naming rules for matrices; on failure the
        /// user sees the error text and false is returned.
        /// </summary>
        private bool validationCheck(MCMat cp)
        {
            string MCErrorString = string.Empty;
            bool rv = true;

            if (MCExpression.isValidName(cp.name, ref MCErrorString, null, 16) != MCExpression.MCValidationNameCheckResult.IS_OK)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + MCErrorString, "Fehler");
                rv = false;
            }
            return rv;
        }


        /// <summary>
        /// This returns a throwaway MCMat that carries only the prepared result name, for
        /// validationCheck to test; the real result matrix is built from that name later.
        /// </summary>
        private MCMat getDataItem()
        {
            MCMat mcMatDummy = new MCMat()
            {
                name = MCExpression.getPreparedNameString(textBoxTransposedName.Text)                
            };
            return mcMatDummy;
        }


        private void buttonViewVector_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string NameOfItemToFind;
                if (questionForCancellation() == true) { return; }
                if( comboBoxVector.SelectedItem != null )
                {
                    NameOfItemToFind = comboBoxVector.SelectedItem.ToString();
                    MCMat? mCMatItem = localMatList.Find(x => string.Compare(x.name, NameOfItemToFind) == 0);
                    if (mCMatItem != null)
                    {
                        MCWindowDefMatrixData w_wmd = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, mCMatItem);
                        w_wmd.ShowDialog();
                        w_wmd.Dispose();
                    }
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }


        private void buttonViewTransposed_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string NameOfItemToFind;
                if (questionForCancellation() == true) { return; }
                if( textBoxTransposedName.Text.Length > 0 )
                {
                    // The name is prepared the same way getDataItem prepares it, so the lookup
                    // finds the matrix stored under that name.
                    NameOfItemToFind = MCExpression.getPreparedNameString(textBoxTransposedName.Text);
                    MCMat? mCMatItem = localMatList.Find(x => string.Compare(x.name, NameOfItemToFind) == 0);
                    if (mCMatItem != null)
                    {
                        MCWindowDefMatrixData w_wmd = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, mCMatItem);
                        w_wmd.ShowDialog();
                        w_wmd.Dispose();
                    }
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }


        /// <summary>
        /// Only the vector combo box is locked, and the wait cursor is shown while busy. The MCTask
        /// cancellation source is reset on both entering and leaving the busy state.
        /// </summary>
        private void dialogIsEnabled( bool isEn )
        {
            comboBoxVector.IsEnabled = isEn;
            this.Cursor = isEn == true ? orgCursor : System.Windows.Input.Cursors.Wait;
            MCTask.resetCtsAndToken();
        }


        private bool questionForCancellation()
        {
            return MCTask.questionForCancellation(actionWorker_Task, string.Empty);
        }


        /// <summary>
        /// Steps in order: guard against a running task, validate the name, run the
        /// symbolic/numeric check on the source, then lock the dialog and start the worker.
        /// </summary>
        private void buttonAction_Click( object sender, RoutedEventArgs e)
        {
            MCMat? mcMat_T = null;
            MCObjPassed? mcObjPassed = null;
            try
            {
                if (questionForCancellation() == true) { return; }
                MCOptions mcOptions = MCOptions.getMainOptionElement();
                if (mcMat == null) { return; }
                MCMat mcMatT = getDataItem();
                if( validationCheck(mcMatT) == true)
                {
                    mcMat_T = new MCMat(mcMatT.name);
                    buttonViewTransposed.Visibility = System.Windows.Visibility.Hidden;
                    MCExpressionEval mcEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
                    // If MCVarious.symbolicNumericGegencheck does not return true, the method
                    // leaves before the dialog is locked, so nothing has to be re-enabled.
                    if( mcMat != null && MCVarious.symbolicNumericGegencheck(mcEval, mcMat) != true )
                    {
                        return; 
                    }
                    mcObjPassed = new MCObjPassed();
                    mcObjPassed.mcMat_Passed = mcMat;
                    mcObjPassed.mcMat_T = mcMat_T;
                    // This runs before StartNew because dialogIsEnabled resets MCTask's token
                    // source, and the token passed to the task is read after that reset.
                    dialogIsEnabled(false);
                    actionWorker_Task = Task.Factory.StartNew(() => { actionWorker(mcObjPassed); }, MCTask.cancellationToken);
                }                
            }
            catch (Exception exc)
            {
                // An exception before or during the start unlocks the dialog again; otherwise
                // showActionWorkerResult does that.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }


        /// <summary>
        /// This runs on the UI thread and unlocks the dialog before anything else, so it is
        /// unlocked on every outcome, including errors.
        /// </summary>
        private void showActionWorkerResult( MCObjPassed mcObjPassed )
        {
            try
            {
                dialogIsEnabled(true);
                MCOptions mcOptions = MCOptions.getMainOptionElement();
                MCMat mcMat_T = mcObjPassed.mcMat_T;
                MCMat.MCMatError rc = mcObjPassed.rc;
                if (rc == MCMat.MCMatError.OK)
                {
                    // The result is checked against all three local lists before it is placed
                    // there. When the check fails, nothing is stored and the view button stays
                    // hidden.
                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcMat_T) == true)
                    {
                        MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcMat_T);
                        string oldTransposedName = textBoxTransposedName.Text;
                        updateComboBoxVector();
                        textBoxTransposedName.Text = oldTransposedName;
                        buttonViewTransposed.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    MessageBox.Show("Exception aufgetreten!\r\n\nrc = [" + rc.ToString() + "]\r\n[" + mcObjPassed.excStr + "]", "Fehler");
                }
                else
                {
                    // Codes other than OK and EXCEPTION, including CANCELLED, end up here with
                    // their name and the worker's message.
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rc.ToString() + "]\r\n" + mcObjPassed.excStr, "Fehler aufgetreten!");
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }

        }


        /// <summary>
        /// This runs on a thread-pool thread and only writes into the passed object; it never
        /// touches controls.
        /// </summary>
        private void actionWorker(object? obj_para)
        {
            MCObjPassed mcObjPassedInWorker = (MCObjPassed)obj_para;
            try
            {
                mcObjPassedInWorker.rc = MCMat.transpose(mcObjPassedInWorker.mcMat_Passed, mcObjPassedInWorker.mcMat_T);
                if (mcObjPassedInWorker.rc != MCMat.MCMatError.OK)
                {
                    mcObjPassedInWorker.excStr = "Die Transponierte konnte nicht berechnet werden!";
                }
            }
            catch (Exception exc)
            {
                mcObjPassedInWorker.excStr = exc.Message;
                // A cancellation exception recognised by MCTask becomes CANCELLED; any other
                // exception becomes EXCEPTION with the exception's message.
                mcObjPassedInWorker.rc = MCTask.isOperationCanceledException(exc) == true ? MCMat.MCMatError.CANCELLED : MCMat.MCMatError.EXCEPTION;
            }
            // Invoke is reached on every path, so each worker run that starts hands exactly one
            // result back to the UI thread.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), mcObjPassedInWorker);
        }


        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true) { return; }
                // Cancel drops the local copies only; the caller's lists keep their contents.
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                this.Close();
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }


        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true) { return; }
                // The caller's list objects are cleared and refilled rather than replaced, so
                // references the caller holds see the new contents.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
                foreach (var scalarItem in localScalarList) { pOrgScalarList.Add(scalarItem); }
                foreach (var matItem in localMatList) { pOrgMatList.Add(matItem); }
                foreach (var fctItem in localFctList) { pOrgFctList.Add(fctItem); }
                // Clearing the local lists after the copy leaves the objects owned only by the
                // caller's lists.
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                DialogResult = true;
                this.Close();
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }


        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)  
            {
                // F1 opens the help file at the keyword index entry for this dialog.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Transponieren eines Vektors");
                return;
            }
            if (e.Key == Key.Escape)
            {
                // The arguments are unused by buttonCancel_Click, so null is passed for them.
                buttonCancel_Click(sender, null);
            }
        }


        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The close is blocked whenever questionForCancellation answers true, the same
                // check the buttons use.
                if ( questionForCancellation() == true) { e.Cancel = true; }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }
    }
}
