/*
 * A WPF dialog that computes the pseudo-inverse of a selected non-square matrix, working on copies
 * of the caller's scalar, matrix and function lists. The constructor copies the three lists, and
 * the combo box offers only matrices whose isQuadratic() is false. The action button validates the
 * target name and runs MCMat.pseudoInverse on a background task. Dispatcher.Invoke hands the
 * filled MCObjPassed back to showActionWorkerResult, which stores the result in the local matrix
 * list. OK replaces the contents of the caller's lists with the local items, while Cancel or
 * Escape discards them. The button handlers, the double-click handler and Window_Closing first
 * call questionForCancellation and stop when it yields true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;

using System.Runtime.ExceptionServices;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOpMatrixPseudoInverse.xaml
    /// </summary>
    public partial class MCWindowOpMatrixPseudoInverse : System.Windows.Window
    {
        /// <summary>
        /// The caller's lists. Only buttonOk_Click writes to them, and it replaces their contents.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working copies built with getCopy() in the constructor. Edited matrices and computed
        /// inverses go here until OK is pressed.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;

        /// <summary>
        /// The matrix currently selected in the combo box, set by comboBoxMatrix_SelectionChanged.
        /// It is null when the selected name has no match, and buttonAction_Click then does
        /// nothing.
        /// </summary>
        private MCMat? mcMat;

        /// <summary>
        /// The running computation, if any. It is passed to MCTask.questionForCancellation so that
        /// handlers can react while it is still active.
        /// </summary>
        private Task? actionWorker_Task;
        /// <summary>
        /// The cursor at construction time, restored by dialogIsEnabled(true) after the Wait
        /// cursor.
        /// </summary>
        private System.Windows.Input.Cursor? orgCursor;

        /// <summary>
        /// Carries input and output between the UI thread and actionWorker. The UI thread fills the
        /// matrices and the symbolic flag, and the worker fills rc and excStr. rc starts as UNDEF
        /// and is overwritten on every worker path.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat? mcMat_Passed;
            public MCMat? mcMat_Inv;
            public Boolean symbolic;
            public MCMat.MCMatError rc;
            public String excStr;
            public MCObjPassed()
            {
                mcMat_Passed = null;
                mcMat_Inv = null;
                symbolic = false;
                rc = MCMat.MCMatError.UNDEF;
                excStr = String.Empty;
            }
        }

        public MCWindowOpMatrixPseudoInverse(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            System.Uri iconUri;
            // The pack URI resolves the icon as a resource of the application assembly.
            iconUri = new System.Uri("pack://application:,,,/MCAna_Icon28.png", System.UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);

            actionWorker_Task = null;
            orgCursor = this.Cursor;

            // Stays hidden until a pseudo-inverse has been computed and placed in the local list.
            buttonViewInverse.Visibility = System.Windows.Visibility.Hidden;

            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();

            // Any of the three lists may be null; the matching local list then simply stays empty.
            if (pOrgScalarList != null)
            {
                foreach (MCScalar scalarItem in pOrgScalarList)
                {
                    localScalarList.Add(scalarItem.getCopy());
                }
            }

            if (pOrgMatList != null)
            {
                foreach (MCMat matItem in pOrgMatList)
                {
                    localMatList.Add(matItem.getCopy());
                }
            }

            if (pOrgFctList != null)
            {
                foreach (MCFct fctItem in pOrgFctList)
                {
                    localFctList.Add(fctItem.getCopy());
                }
            }

            // fillGreek is called once for capital and once for small Greek letters.
            textBoxInvName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxInvName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
        }

        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selecting index 0 raises SelectionChanged, which fills the label and proposes a
                // default target name for the first listed matrix.
                updateComboBoxMatrix();
                comboBoxMatrix.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void updateComboBoxMatrix()
        {
            // Clearing the items raises SelectionChanged with a null selection, which returns at
            // once. Re-selecting the saved item raises it again and overwrites the target name
            // with the default. Example: the user typed "P" for matrix "A"; re-selecting sets
            // "A_PInv", and the next line puts "P" back. If the saved name is no longer listed,
            // nothing is selected.
            String saveTextBoxName = this.textBoxInvName.Text;
            String? saveSelectedItem = (String?)this.comboBoxMatrix.SelectedItem;

            this.comboBoxMatrix.Items.Clear();
            foreach (MCMat entry in localMatList)
            {
                // Square matrices are left out, so only non-square ones can be picked.
                if (!(entry.isQuadratic()))
                {
                    comboBoxMatrix.Items.Add(entry.name);
                }
            }

            this.comboBoxMatrix.SelectedItem = saveSelectedItem;
            this.textBoxInvName.Text = saveTextBoxName;
        }

        private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Boolean rc = false;

            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }

                // The definition dialog edits the shared local lists. On acceptance the combo box
                // is rebuilt, because the matrix may have been renamed or reshaped.
                String name = this.comboBoxMatrix.SelectedItem?.ToString() ?? String.Empty;  // Name kann hier eigentlich nicht null sein.
                MCWindowDefMatrix wd = new MCWindowDefMatrix(localScalarList, localMatList, localFctList, name);
                rc = wd.ShowDialog() == true;
                if (rc == true)
                {
                    this.updateComboBoxMatrix();
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private void comboBoxMatrix_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxMatrix.SelectedItem == null) { return; }  // Wird auch gemacht, um die Tastatureingaben sauber zu machen.
                String name = (String)(comboBoxMatrix.SelectedItem);
                // string.Compare without options is culture-sensitive and case-sensitive. Find
                // returns the first match, or null.
                mcMat = localMatList.Find(x => string.Compare(x.name, name) == 0);
                if (mcMat != null)
                {
                    String n1 = MCExpression.limitedOnEPSL(mcMat.name, 4);
                    // A WPF Label treats a single underscore as an access-key marker, so
                    // underscores are doubled to show literally. For example, "A_1" becomes "A__1"
                    // and is displayed as "A_1".
                    n1 = n1.Replace("_","__");
                    // Both inverse kinds give the same label and the default name "<name>_PInv",
                    // e.g. "B_PInv" for matrix B. If neither applies, the label and name are
                    // cleared.
                    if (mcMat.goesForRightInverse() == true)
                    {
                        labelInv.Content = "PseudoInv( " + n1 + " ) =";
                        textBoxInvName.Text = mcMat.name + "_PInv";
                    }
                    else if (mcMat.goesForLeftInverse() == true)
                    {
                        labelInv.Content = "PseudoInv( " + n1 + " ) =";
                        textBoxInvName.Text = mcMat.name + "_PInv";
                    }
                    else
                    {
                        labelInv.Content = String.Empty;
                        textBoxInvName.Text = String.Empty;
                    }
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private Boolean validationCheck(MCMat cp)
        {
            String errorListStr = String.Empty;
            Boolean rc = true;

            // Only the name is checked. On failure, errorListStr holds the messages shown to the
            // user.
            MCExpression.MCValidationNameCheckResult ncErr = MCExpression.isValidName(cp.name, ref errorListStr);
            if (ncErr != MCExpression.MCValidationNameCheckResult.IS_OK)
            {
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n"+errorListStr, "Fehler");
                rc = false;
            }

            return rc;
        }

        private MCMat getDataItem()
        {
            MCMat cp = new MCMat();

            // The returned matrix carries only the prepared target name and no data.
            // buttonAction_Click uses just that name.
            cp.name = MCExpression.getPreparedNameString(textBoxInvName.Text);

            return cp;
        }

        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                if (comboBoxMatrix.SelectedItem == null) { return; }  // Wird gemacht, um die Tastatureingaben sauber zu machen.
                String name = (String)(comboBoxMatrix.SelectedItem);
                MCMat? mat = localMatList.Find(x => string.Compare(x.name, name) == 0);
                if (mat != null)
                {
                    MCWindowDefMatrixData wd = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, mat);
                    wd.ShowDialog();
                    wd.Dispose();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonViewInverse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                // The inverse is looked up by the prepared name in the text box. Whatever local
                // matrix has that name is shown, which is normally the one stored by the last
                // successful run.
                if (textBoxInvName.Text.Length > 0)
                {
                    String name = MCExpression.getPreparedNameString(textBoxInvName.Text);
                    MCMat? inv = localMatList.Find(x => string.Compare(x.name, name) == 0);
                    if (inv != null)
                    {
                        MCWindowDefMatrixData wd = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, inv);
                        wd.ShowDialog();
                        wd.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void dialogIsEnabled(Boolean isEn)
        {
            // Only the combo box and the checkbox are disabled. The buttons stay usable, so their
            // handlers rely on questionForCancellation while a task runs.
            comboBoxMatrix.IsEnabled = isEn;
            checkBoxSymbolic.IsEnabled = isEn;
            if (isEn == true) { this.Cursor = orgCursor; }
            else { this.Cursor = System.Windows.Input.Cursors.Wait; };
            // This runs on both enable and disable. Because disabling happens right before
            // Task.Factory.StartNew reads MCTask.cancellationToken, the new task receives the
            // freshly reset token.
            MCTask.resetCtsAndToken();
        }

        private Boolean questionForCancellation()
        {
            return MCTask.questionForCancellation(actionWorker_Task);
        }

        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }

                MCOptions mcOptions = MCOptions.getMainOptionElement();

                // There is nothing to invert until a selection has resolved to a local matrix.
                if (mcMat == null) { return; }
                MCMat cp = getDataItem();
                MCMat? inv = null;

                if (validationCheck(cp) == true)
                {
                    // An empty target with the validated name, which pseudoInverse fills in the
                    // worker.
                    inv = new MCMat(cp.name);
                    // Hidden so that the previous result is not viewed while a new one is
                    // computed.
                    this.buttonViewInverse.Visibility = System.Windows.Visibility.Hidden;

                    MCExpressionEval eval = new MCExpressionEval(localScalarList, localMatList, localFctList);
                    if (mcMat != null)
                    {
                        // A false result aborts before the dialog is disabled, so no re-enabling
                        // is needed on this path.
                        Boolean isOK = MCVarious.symbolicNumericGegencheck(eval, mcMat);
                        if (isOK == false)
                        {
                            return;
                        }
                    }

                    MCObjPassed objPassed = new MCObjPassed();
                    objPassed.mcMat_Passed = mcMat;
                    objPassed.mcMat_Inv = inv;
                    // The checkbox is read here on the UI thread, because the worker only sees the
                    // copied flag.
                    objPassed.symbolic = checkBoxSymbolic.IsChecked == true;

                    this.dialogIsEnabled(false);
                    // The lambda captures objPassed. Results come back only through that object
                    // and the Dispatcher call at the end of actionWorker.
                    actionWorker_Task = Task.Factory.StartNew(() => actionWorker(objPassed), MCTask.cancellationToken);
                }
            }
            catch (Exception exc)
            {
                // Re-enabling restores the cursor and controls if anything failed after they were
                // disabled.
                this.dialogIsEnabled(true);
                this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        private void showActionWorkerResult(MCObjPassed mcObjPassed)
        {
            try
            {
                // Runs on the UI thread via Dispatcher.Invoke. Re-enabling comes first, so the
                // dialog is usable again on every result path.
                this.dialogIsEnabled(true);

                MCOptions mcOptions = MCOptions.getMainOptionElement();
                MCMat? mat = mcObjPassed.mcMat_Inv;

                MCMat.MCMatError rc = mcObjPassed.rc;
                if (rc == MCMat.MCMatError.NONE)
                {
                    // The result is validated against the local lists before it is placed. If
                    // validation fails, the inverse is dropped and the view button stays hidden.
                    Boolean valueRc = MCVarious.validationCheck(localScalarList, localMatList, localFctList, mat);
                    if (valueRc == true)
                    {
                        MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mat);
                        buttonViewInverse.Visibility = System.Windows.Visibility.Visible;
                        // Rebuilds the combo box so that the stored result is listed if it is
                        // non-square, keeping the current selection and typed name.
                        updateComboBoxMatrix();
                    }
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    MessageBox.Show("Exception aufgetreten!\r\n\n" + "rc = [" + rc.ToString() + "]\r\n"+"["+mcObjPassed.excStr+"]", "Fehler");
                }
                else
                {
                    // Covers CANCELLED and pseudoInverse error codes. excStr then holds either the
                    // fixed error text or the cancellation exception's message.
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\n" + "rc = [" + rc.ToString() + "]\r\n"+mcObjPassed.excStr, "Fehler aufgetreten!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Runs on a thread-pool thread and reads the local lists while the combo box and checkbox
        /// are disabled. It touches no controls.
        /// </summary>
        private void actionWorker(Object obj_para)
        {
            MCObjPassed objPassed = (MCObjPassed)obj_para;

            try
            {
                MCOptions mcOptions = MCOptions.getMainOptionElement();
                MCExpressionSimplify? simplifyObj = null;
                // A simplifier is created only for symbolic runs. When it is null, pseudoInverse
                // receives no simplifier.
                if (objPassed.symbolic)
                {
                    simplifyObj = new MCExpressionSimplify(localScalarList, localMatList, localFctList);
                }

                objPassed.rc = MCMat.pseudoInverse(objPassed.mcMat_Passed, objPassed.mcMat_Inv, mcOptions.algInverse, mcOptions.toleranceForInverseCalculation, simplifyObj);
                if (objPassed.rc != MCMat.MCMatError.NONE)
                {
                    objPassed.excStr = "Die Pseudoinverse konnte nicht berechnet werden!";
                }
                else
                {
                    if (simplifyObj != null)
                    {
                        // The plausibility check runs only after a successful symbolic
                        // computation, on the filled inverse.
                        MCExpressionPlausibility plb = new MCExpressionPlausibility(simplifyObj, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                        plb.checkPlausibility(objPassed.mcMat_Inv);
                    }
                }
            }
            catch (Exception exc)
            {
                objPassed.excStr = exc.Message;
                // A cancellation triggered through MCTask's token maps to CANCELLED, and any other
                // exception maps to EXCEPTION.
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.CANCELLED : MCMat.MCMatError.EXCEPTION;
            }
            // This is outside the try, so the UI is re-enabled on every path. Invoke blocks the
            // worker until showActionWorkerResult has returned.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }

                // Only the working copies are cleared, and the caller's lists are left untouched.
                // Close without a DialogResult makes ShowDialog return false.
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
                if (questionForCancellation() == true)
                {
                    return;
                }

                // The caller's list instances keep their identity and only their contents change.
                // The local items are added as they are, not copied again, so clearing the local
                // lists afterwards leaves the caller's lists filled.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (MCScalar item in localScalarList)
                {
                    pOrgScalarList.Add(item);
                }

                foreach (MCMat item in localMatList)
                {
                    pOrgMatList.Add(item);
                }

                foreach (MCFct item in localFctList)
                {
                    pOrgFctList.Add(item);
                }

                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                // Setting DialogResult to true makes the caller's ShowDialog return true.
                this.DialogResult = true;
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
                // Opens the topic for this dialog in the compiled help file; no owner control is
                // passed.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.Topic, "Pseudoinverse einer Matrix");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape behaves like the Cancel button, including the cancellation question and
                // the discarding of changes.
                buttonCancel_Click(sender, null);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Closing from the title bar or the system menu also passes through here. It is
                // cancelled when questionForCancellation yields true.
                if (questionForCancellation() == true)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
    }
}
