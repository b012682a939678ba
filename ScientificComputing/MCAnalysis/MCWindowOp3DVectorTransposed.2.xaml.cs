/*
 * Shows a dialog that transposes a 3D vector chosen from the matrix list and stores the result
 * under a name the user enters. The dialog works on local lists filled with getCopy results of the
 * caller's scalars, matrices and functions. Ok moves the local entries into the caller's lists;
 * Cancel discards them. The transpose runs on a background task that fills an MCObjPassed and
 * hands it back to the UI thread through the Dispatcher, where the dialog is enabled again and the
 * result is added. While that task runs, almost every user action first goes through
 * questionForCancellation and stops if it returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Schema;

using Forms = System.Windows.Forms;


namespace MCAnalysis
{
    public partial class MCWindowOp3DVectorTransposed : Window
    {
        /// <summary>
        /// Carries the input vector, the target matrix and the outcome between the UI thread and
        /// the worker task. rc starts as UNDEF and excStr starts empty until the worker sets them.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat mcMat_Passed;
            public MCMat mcMat_T;

            public MCMat.MCMatError rc;
            public string excStr;

            public MCObjPassed() 
            {
                mcMat_Passed = null;
                mcMat_T = null;
                rc = MCMat.MCMatError.UNDEF;
                excStr = string.Empty;
            }
        }

        /// <summary>
        /// The caller's lists, which are written back only in buttonOk_Click.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working entries that the dialog and its sub-dialogs edit, so the caller's lists stay
        /// unchanged until Ok.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;

        /// <summary>
        /// Vector currently chosen in the combo box; set in comboBoxVector_SelectionChanged and
        /// null until a name matches.
        /// </summary>
        private MCMat mcMat;
        /// <summary>
        /// Last started transpose task, null before the first start; questionForCancellation checks
        /// it.
        /// </summary>
        private Task actionWorker_Task;
        /// <summary>
        /// Cursor to restore once the wait cursor is no longer needed.
        /// </summary>
        private Cursor orgCursor;
        public MCWindowOp3DVectorTransposed(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            BitmapFrame icon = BitmapFrame.Create(new Uri("pack://application:,,,/" + "MCAna_Icon28.png", UriKind.RelativeOrAbsolute));
            this.Icon = icon;

            actionWorker_Task = null;
            orgCursor = Cursor;

            // The view button for the result stays hidden until a transpose has succeeded and been
            // stored.
            buttonViewTransposed.Visibility = Visibility.Hidden;
            labelTransposed.Content = "Tp() =";

            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();

            // A null list passed by the caller simply leaves the matching local list empty.
            if (pOrgScalarList != null)
            {
                foreach (MCScalar mcScalar in pOrgScalarList)
                {
                    localScalarList.Add(mcScalar.getCopy());
                }
            }

            if (pOrgMatList != null)
            {
                foreach (MCMat mcMat in pOrgMatList)
                {
                    localMatList.Add(mcMat.getCopy());
                }
            }

            if (pOrgFctList != null)
            {
                foreach (MCFct mcFct in pOrgFctList)
                {
                    localFctList.Add(mcFct.getCopy());
                }
            }

            textBoxTransposedName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxTransposedName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Selecting index 0 raises SelectionChanged, which sets mcMat, the label and the default
        /// result name.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                updateComboBoxVector();
                comboBoxVector.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Rebuilds the combo box from the local matrices, listing only those flagged as 3D
        /// vectors, and tries to select the previously selected name again.
        /// </summary>
        private void updateComboBoxVector()
        {
            string selectedInternTag = comboBoxVector.SelectedItem?.ToString() ?? string.Empty;

            comboBoxVector.Items.Clear();

            foreach (MCMat mcMat in localMatList)
            {
                if (mcMat.is3dVector == true)
                {
                    comboBoxVector.Items.Add(mcMat.name);
                }
            }

            comboBoxVector.SelectedItem = selectedInternTag;
        }

        private void comboBoxVector_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                string selectedInternTag = comboBoxVector.SelectedItem?.ToString() ?? string.Empty;
                // Opens the matrix definition dialog on the local lists for the selected vector;
                // it can change those lists, so the combo box is rebuilt afterwards.
                var win = new MCWindowDefMatrix(localScalarList, localMatList, localFctList, selectedInternTag);
                if (win.ShowDialog() == true)
                {
                    // Rebuilding the combo box can raise SelectionChanged, which overwrites the
                    // result name, so the typed name is saved and put back.
                    string saveStr = textBoxTransposedName.Text;
                    updateComboBoxVector();
                    textBoxTransposedName.Text = saveStr;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void comboBoxVector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxVector.SelectedItem == null)
                {
                    return;
                }
                string name = comboBoxVector.SelectedItem.ToString()!;

                // string.Compare here is case-sensitive and culture-sensitive; Find returns the
                // first match, or null when nothing matches.
                mcMat = localMatList.Find(x => string.Compare(x.name, name) == 0);

                if (mcMat != null)
                {
                    // A single underscore in WPF label content marks an access key and is not
                    // shown, so doubling it keeps it visible. With a vector named v the label
                    // reads "Tp( v ) =" and the result name defaults to v_T.
                    string shortTag = MCExpression.limitedOnEPSL(mcMat.name, 4);
                    // übersetzt A_mm in A__mm
                    shortTag = shortTag.Replace("_", "__");
                    labelTransposed.Content = "Tp( " + shortTag + " ) =";
                    textBoxTransposedName.Text = mcMat.name + "_T";
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Checks only that the name is valid. It shows the collected error text in a message box
        /// and returns false if not.
        /// </summary>
        private bool validationCheck(MCMat cp)
        {
            string strErrMessage = string.Empty;
            bool rc = true;

            if (MCExpression.isValidName(cp.name, ref strErrMessage) != MCExpression.MCErrorCode.NOERROR)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :" + "\r\n\r\n" + strErrMessage, "Fehler");
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// Builds an empty matrix that carries only the prepared form of the typed result name.
        /// </summary>
        private MCMat getDataItem()
        {
            MCMat cp = new MCMat();
            cp.name = MCExpression.getPreparedNameString(textBoxTransposedName.Text);

            return cp;
        }

        private void buttonViewVector_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                if (comboBoxVector.SelectedItem != null)
                {
                    string name = comboBoxVector.SelectedItem.ToString()!;

                    MCMat cp = localMatList.Find(x => string.Compare(x.name, name) == 0);

                    if (cp != null)
                    {
                        var win = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, cp);
                        win.ShowDialog();
                        win.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonViewTransposed_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                if (textBoxTransposedName.Text.Length > 0)
                {
                    // Prepares the name the same way getDataItem does, so it finds the matrix
                    // stored under that name.
                    string name = MCExpression.getPreparedNameString(textBoxTransposedName.Text);

                    MCMat cp = localMatList.Find(x => string.Compare(x.name, name) == 0);

                    if (cp != null)
                    {
                        var win = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, cp);
                        win.ShowDialog();
                        win.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Disables the vector choice and shows the wait cursor while busy, and restores both when
        /// done. It also resets MCTask's cancellation source on each call.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            comboBoxVector.IsEnabled = isEn;

            this.Cursor = isEn ? orgCursor : Cursors.Wait;
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Returns true when the caller must abort because a running task was not stopped.
        /// </summary>
        private bool questionForCancellation()  // true =  stop operation
        {
            return MCTask.questionForCancellation(actionWorker_Task, string.Empty);
        }

        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                MCOptions mcOptions = MCOptions.getMainOptionElement();
                // Without a matched vector the button does nothing.
                if (mcMat == null)
                {
                    return;
                }
                MCMat mcWork = getDataItem();
                MCMat cpResult = null;

                if (validationCheck(mcWork) == true)
                {
                    // The result gets only its name here; MCMat.transpose fills it in on the
                    // worker.
                    cpResult = new MCMat(mcWork.name);
                    buttonViewTransposed.Visibility = Visibility.Hidden;

                    MCExpressionEval mcEvaluator = new(localScalarList, localMatList, localFctList);

                    // When this check fails, the method returns before the dialog is disabled, so
                    // there is nothing to restore.
                    if (mcMat != null && MCVarious.symbolicNumericGegencheck(mcEvaluator, mcMat) == false)
                    {
                        return;
                    }

                    MCObjPassed objPassed = new MCObjPassed();
                    objPassed.mcMat_Passed = mcMat;
                    objPassed.mcMat_T = cpResult;

                    // Must run before StartNew so the task receives the token as it stands after
                    // the reset.
                    dialogIsEnabled(false);
                    actionWorker_Task = Task.Factory.StartNew(() => actionWorker(objPassed), MCTask.cancellationToken);
                }
            }
            catch (Exception exc)
            {
                // Re-enables the dialog in case the exception came after it was disabled.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        // after main task is finished
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);
        /// <summary>
        /// Runs on the UI thread once the worker has finished. It enables the dialog again, and on
        /// NOERROR validates the result, adds it to the local lists and makes it viewable. Other
        /// codes are reported in a message box, including the exception text or the worker's
        /// message.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed objPassed)
        {
            try
            {
                dialogIsEnabled(true);
                MCOptions mcOptions = MCOptions.getMainOptionElement();

                MCMat cpResult = objPassed.mcMat_T;
                MCMat.MCMatError rc = objPassed.rc;

                if (rc == MCMat.MCMatError.NOERROR)
                {
                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, cpResult))
                    {
                        MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, cpResult);

                        // Same reason as after the definition dialog: the refresh could overwrite
                        // the typed result name.
                        string saveStr = textBoxTransposedName.Text;
                        updateComboBoxVector();
                        textBoxTransposedName.Text = saveStr;

                        buttonViewTransposed.Visibility = Visibility.Visible;
                    }
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    MessageBox.Show("Exception aufgetreten!" + "\r\n\n" + "rc = [" + rc.ToString() + "]\r\n[" + objPassed.excStr + "]", "Fehler");
                }
                else
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!" + "\r\n\n" + "rc = [" + rc.ToString() + "]" + "\r\n" + objPassed.excStr, "Fehler aufgetreten!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and touches no controls. It writes the transpose into
        /// mcMat_T and records the error code. If an exception is thrown, it records
        /// OPERATION_CANCELLED or EXCEPTION with the exception message.
        /// </summary>
        private void actionWorker(object obj_para)
        {
            MCObjPassed objPassed = (MCObjPassed)obj_para;

            try
            {
                objPassed.rc = MCMat.transpose(objPassed.mcMat_Passed, objPassed.mcMat_T);
                if (objPassed.rc != MCMat.MCMatError.NOERROR)
                {
                    // A non-exception failure gets a fixed message, since rc alone is shown
                    // otherwise.
                    objPassed.excStr = "Die Transponierte konnte nicht berechnet werden!";
                }
            }
            catch (Exception exc)
            {
                objPassed.excStr = exc.Message;
                if (MCTask.isOperationCanceledException(exc))
                {
                    objPassed.rc = MCMat.MCMatError.OPERATION_CANCELLED;
                }
                else
                {
                    objPassed.rc = MCMat.MCMatError.EXCEPTION;
                }
            }

            // Invoke blocks the worker until showActionWorkerResult has finished on the UI thread,
            // and it runs on success and on failure.
            Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                // Clearing the local lists discards all edits; the window closes without
                // DialogResult, so the caller's lists keep their contents.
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
                if (questionForCancellation())
                {
                    return;
                }

                // The caller's lists are emptied and refilled with the local entries themselves,
                // not copies. Clearing the local lists afterwards removes only these references,
                // not the moved objects.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (MCScalar mcScalar in localScalarList)
                {
                    pOrgScalarList.Add(mcScalar);
                }

                foreach (MCMat mcMat in localMatList)
                {
                    pOrgMatList.Add(mcMat);
                }

                foreach (MCFct mcFct in localFctList)
                {
                    pOrgFctList.Add(mcFct);
                }

                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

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
                // F1 opens the compiled help file at this keyword in its index.
                string chmFile = "MCAnaHelp.chm";
                string topicPath = "Transponieren eines Vektors";
                Forms.Help.ShowHelp(null, chmFile, Forms.HelpNavigator.KeywordIndex, topicPath);
                return;
            }
            if (e.Key == Key.Escape)
            {
                // The event args are not read by buttonCancel_Click, so null is passed.
                buttonCancel_Click(sender, null);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Keeps the window open while a transpose task runs and the user chooses not to
                // stop it.
                if (questionForCancellation())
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
