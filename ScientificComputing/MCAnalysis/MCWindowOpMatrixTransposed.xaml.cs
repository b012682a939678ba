/*
 * Transposes a matrix chosen from a working copy of the caller's scalars, matrices and functions,
 * and only hands that copy back when the user confirms. The constructor copies the three lists,
 * the combo box and the name box pick the source and the result name, and the action button starts
 * a background task that fills an MCObjPassed and returns it to the UI thread through the
 * dispatcher. A successful result is placed in the local matrix list and can then be viewed or
 * edited. OK moves the local items into the caller's lists; Cancel or Escape empties the copies
 * and leaves the caller's lists unchanged.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MCAnalysis.Properties;
using MCHelp;
using Color = System.Windows.Media.Color;

namespace MCAnalysis
{
    /// <summary>
    ///     Interaction logic for MCWindowOpMatrixTransposed.xaml
    /// </summary>
    public partial class MCWindowOpMatrixTransposed : Window
    {
        /// <summary>
        /// Signature used to marshal the worker's result back to the UI thread in
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Carries data between the UI thread and the worker: the source matrix and the empty
        /// result going in, and the return code and message coming back.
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
                // UNDEF marks a result the worker has not yet set.
                rc = MCMat.MCMatError.UNDEF;
                excStr = string.Empty;
            }
        }

        private List<MCScalar>? pOrgScalarList; // negative Zeiger und Übergabe übernommen!
        private List<MCMat>? pOrgMatList; // negative Zeiger und Übergabe übernommen!
        private List<MCFct>? pOrgFctList; // negative Zeiger und Übergabe übernommen!
        /// <summary>
        /// Working copies that every edit and every new result goes into, so Cancel can discard
        /// them without touching the caller's lists.
        /// </summary>
        private List<MCScalar>? localScalarList; // Kopie
        private List<MCMat>? localMatList; // Kopie
        private List<MCFct>? localFctList; // Kopie
        /// <summary>
        /// Source matrix last resolved from the combo box selection; it stays null until a name
        /// found in the local list is selected.
        /// </summary>
        private MCMat? mcMat;

        /// <summary>
        /// Handle of the running transpose task, passed to MCTask.questionForCancellation by every
        /// handler that could disturb a running operation.
        /// </summary>
        private Task? actionWorker_Task = null;
        private Cursor orgCursor;

        /// <summary>
        /// Each list is copied item by item with getCopy, so later edits affect only these copies;
        /// a null list gives an empty local list.
        /// </summary>
        public MCWindowOpMatrixTransposed(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            Uri urif = new("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            Icon = System.Windows.Media.Imaging.BitmapFrame.Create(urif);

            actionWorker_Task = null;
            // Saved so dialogIsEnabled can restore this cursor after showing the wait cursor.
            orgCursor = this.Cursor;  // /IsEnabled wird als Warteanzeige verwendet

            // Stays hidden until a transpose has succeeded and its result is in the local list.
            buttonViewTransposed.Visibility = Visibility.Hidden;

            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;

            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();
            if (this.pOrgScalarList != null)
            {
                foreach (MCScalar p in this.pOrgScalarList)
                {
                    this.localScalarList.Add(p.getCopy());
                }
            }
            if (this.pOrgMatList != null)
            {
                foreach (MCMat p in this.pOrgMatList)
                {
                    this.localMatList.Add(p.getCopy());
                }
            }
            if (this.pOrgFctList != null)
            {
                foreach (MCFct p in this.pOrgFctList)
                {
                    this.localFctList.Add(p.getCopy());
                }
            }

            // Both the capital and the small Greek letter sets are added to the name box.
            textBoxTransposedName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxTransposedName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// The combo box is filled only once the window has loaded; selecting the first entry
        /// triggers SelectionChanged, which sets the label and the default result name.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                updateComboBoxMatrix();
                comboBoxMatrix.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Clearing and reselecting the items raises SelectionChanged, which would overwrite the
        /// result name with the selection's default, so the typed name is saved first and restored
        /// last. If the previously selected name is no longer in the list, no item stays selected.
        /// </summary>
        private void updateComboBoxMatrix()
        {
            string nameString = textBoxTransposedName.Text;
            string? nameSelectedItem = comboBoxMatrix.SelectedItem?.ToString();
            comboBoxMatrix.Items.Clear();
            foreach (MCMat mcitem in localMatList!)
            {
                comboBoxMatrix.Items.Add(mcitem.name);
            }
            comboBoxMatrix.SelectedItem = nameSelectedItem;
            textBoxTransposedName.Text = nameString;
        }

        /// <summary>
        /// Double-clicking opens the matrix definition dialog on the local lists for the selected
        /// name; the combo box is rebuilt only when that dialog returns true, because names may
        /// have been added or changed.
        /// </summary>
        private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                string nameSelectedItem = comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;
                MCWindowDefMatrix mcWindowDefMatrix = new(localScalarList!, localMatList!, localFctList!, nameSelectedItem);
                bool? result = mcWindowDefMatrix.ShowDialog();
                if (result == true)
                {
                    updateComboBoxMatrix();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Looks up the selected name with a case-sensitive string.Compare and keeps the first
        /// match. For a matrix named "A" the suggested result name becomes "A_T".
        /// </summary>
        private void comboBoxMatrix_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxMatrix.SelectedItem == null)
                {
                    return;
                }

                string name = comboBoxMatrix.SelectedItem.ToString()!;
                this.mcMat = localMatList!.Find(x => string.Compare(x.name, name) == 0);
                if (this.mcMat != null)
                {
                    string matrixNameTeX = MCExpression.limitedOnEPSL(this.mcMat.name, 4);
                    // A single underscore in WPF Label content marks an access key and is not
                    // displayed, so it is doubled: "A_1" becomes "A__1" and shows as "A_1".
                    matrixNameTeX = matrixNameTeX.Replace("_", "__");
                    labelTransposed.Content = "Tp( " + matrixNameTeX + " ) =";
                    textBoxTransposedName.Text = this.mcMat.name + "_T";
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Checks only the name; a nonzero return from isValidName shows its message and rejects
        /// the input.
        /// </summary>
        private bool validationCheck(MCMat cp)
        {
            string msgResult = string.Empty;
            bool isCheckedOk = true;

            if (MCExpression.isValidName(cp.name, ref msgResult) != 0)
            {
                _ = System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :" + "\r\n\r\n" + msgResult, "Fehler");
                isCheckedOk = false;
            }
            return isCheckedOk;
        }

        /// <summary>
        /// Builds a matrix that holds only the prepared result name, used to validate the name
        /// before any work starts.
        /// </summary>
        private MCMat getDataItem()
        {
            MCMat mcMatLocal = new()
            {
                name = MCExpression.getPreparedNameString(textBoxTransposedName.Text)
            };
            return mcMatLocal;
        }

        /// <summary>
        /// Opens the data view for the selected source matrix taken from the local list, so it
        /// shows the working copy rather than the caller's object.
        /// </summary>
        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                if (comboBoxMatrix.SelectedItem != null)
                {
                    string nameStr = comboBoxMatrix.SelectedItem.ToString()!;
                    MCMat? mcMatOrg = localMatList!.Find(x => string.Compare(x.name, nameStr) == 0);
                    if (mcMatOrg != null)
                    {
                        MCWindowDefMatrixData mcWindowDefMatrixData = new(localScalarList!, localMatList!, localFctList!, mcMatOrg);
                        _ = mcWindowDefMatrixData.ShowDialog();
                        mcWindowDefMatrixData.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Looks the result up by its prepared name in the local list, so it finds the matrix
        /// placed there by showActionWorkerResult; if the name box has been changed since then, a
        /// different matrix or none may be found.
        /// </summary>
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
                    string nameStr = MCExpression.getPreparedNameString(textBoxTransposedName.Text!);
                    MCMat? MatT = localMatList!.Find(x => string.Compare(x.name, nameStr) == 0);
                    if (MatT != null)
                    {
                        MCWindowDefMatrixData mcWindowDefMatrixData = new(localScalarList!, localMatList!, localFctList!, MatT);
                        _ = mcWindowDefMatrixData.ShowDialog();
                        mcWindowDefMatrixData.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Only the combo box is disabled; the buttons stay enabled, which is why each button
        /// handler first calls questionForCancellation.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {

            // dialog disablen/enablen fuer fuer "Warte-Cursor" und Operationen-Blockade
            // disablen/enablen als "Warte-Cursor"
            comboBoxMatrix.IsEnabled = isEn;
            this.Cursor = isEn ? orgCursor : System.Windows.Input.Cursors.Wait;

            // Runs on both disabling and enabling; buttonAction_Click calls this before reading
            // MCTask.cancellationToken for the new task.
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Every caller returns without acting when this returns true.
        /// </summary>
        private bool questionForCancellation()
        {
            return MCTask.questionForCancellation(actionWorker_Task, string.Empty);
        }

        /// <summary>
        /// Order: check for a running task, require a selected source, validate the result name,
        /// run the symbolicNumericGegencheck on the source, then start the task. Any failed step
        /// returns with the dialog still enabled.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                MCOptions mcOptions = MCOptions.getMainOptionElement();
                if (this.mcMat == null)
                {
                    return;
                }
                MCMat mcMatDataItemFromFKTPW = getDataItem();
                if (validationCheck(mcMatDataItemFromFKTPW) == false)
                {
                    return;
                }

                MCMat mcMat_T = new(mcMatDataItemFromFKTPW.name);

                // Hides the view button so it cannot show an older result while the new one is
                // being computed.
                buttonViewTransposed.Visibility = Visibility.Hidden;

                MCExpressionEval mcExpressionEval = new(localScalarList!, localMatList!, localFctList!);
                if (mcMat != null)
                {
                    if (MCVarious.symbolicNumericGegencheck(mcExpressionEval, mcMat) == false)
                    {
                        return;
                    }
                }

                MCObjPassed mcObjPassed = new()
                {
                    mcMat_Passed = this.mcMat,
                    mcMat_T = mcMat_T
                };

                // starte asynchrone Task fuer Operation
                this.dialogIsEnabled(false);
                // The worker and the UI thread share mcObjPassed; the UI reads it only after the
                // worker hands it back through the dispatcher.
                this.actionWorker_Task = Task.Factory.StartNew(() => actionWorker(mcObjPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // Re-enables the dialog in case the failure came after it was disabled.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }

        }

        /// <summary>
        /// Runs on the UI thread. The dialog is re-enabled first, so every outcome, including a
        /// cancellation reported as BREAK, leaves it usable again.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed mcObjPassed)
        {
            try
            {
                dialogIsEnabled(true);

                MCOptions mcOptions = MCOptions.getMainOptionElement();

                MCMat mcMat_T = mcObjPassed.mcMat_T!;
                MCMat.MCMatError rc = mcObjPassed.rc;
                if (rc == MCMat.MCMatError.OK)
                {
                    /*
                     * Ergebnis sichern
                     */
                    if (MCVarious.validationCheck(localScalarList!, localMatList!, localFctList!, mcMat_T) == true)
                    {
                        // The result is stored only in the local lists; the caller's lists receive
                        // it only when OK is pressed.
                        MCVarious.placeMCMatInList(localScalarList!, localMatList!, localFctList!, mcObjPassed.mcMat_T!);
                        buttonViewTransposed.Visibility = Visibility.Visible;
                        // Rebuilds the combo box so the new matrix can be chosen as a source,
                        // while the result name typed by the user is kept.
                        updateComboBoxMatrix();
                    }
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    // sonstige allgemeine Fehlermeldung
                    _ = System.Windows.MessageBox.Show("Exception aufgetreten!" + "\r\n\n" + "rc = [" + rc.ToString() + "]" + "\r\n" + "[" + mcObjPassed.excStr + "]", "Fehler");
                }
                else
                {
                    // sonstige allgemeine Fehlermeldung
                    _ = System.Windows.MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!" + "\r\n" + "\n" + "rc = [" + rc.ToString() + "]" + "\r\n" + mcObjPassed.excStr, "Fehler aufgetreten!");
                }

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }

        }

        /// <summary>
        /// Runs on the task's thread and touches no controls; all outcomes are written into the
        /// passed object.
        /// </summary>
        private void actionWorker(Object obj_para)
        {
            MCObjPassed mcObjPassed1 = (MCObjPassed)obj_para;

            try
            {
                MCMat mcMat_Passed = mcObjPassed1.mcMat_Passed!;
                MCMat mcMat_T = mcObjPassed1.mcMat_T!;

                // Fills mcMat_T from mcMat_Passed; any code other than OK is kept and reported
                // with a fixed message.
                mcObjPassed1.rc = MCMat.transpose(mcMat_Passed, mcMat_T);
                if (mcObjPassed1.rc != MCMat.MCMatError.OK)
                {
                    mcObjPassed1.excStr = "Die Transponierte konnte nicht berechnet werden!";
                }
            }
            catch (Exception exception)
            {
                mcObjPassed1.excStr = exception.Message;
                // A cancellation exception becomes BREAK, and any other exception becomes
                // EXCEPTION with its message.
                mcObjPassed1.rc = MCTask.isOperationCanceledException(exception) == true ? MCMat.MCMatError.BREAK : MCMat.MCMatError.EXCEPTION;
            }
            // Reached on every path, so the UI is always re-enabled; Invoke is synchronous, so the
            // task ends only after the result has been handled.
            base.Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), mcObjPassed1);
        }

        /// <summary>
        /// Empties only the local copies and closes without setting DialogResult, so ShowDialog
        /// returns false and the caller's lists stay as they were.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                localScalarList!.Clear();
                localMatList!.Clear();
                localFctList!.Clear();

                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// The caller's lists are emptied and refilled with the local objects themselves, not new
        /// copies; clearing the local lists afterwards removes only this dialog's references.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                pOrgScalarList!.Clear();
                pOrgMatList!.Clear();
                pOrgFctList!.Clear();
                foreach (MCScalar ms in this.localScalarList!)
                {
                    pOrgScalarList.Add(ms);
                }
                foreach (MCMat mcm in this.localMatList!)
                {
                    pOrgMatList.Add(mcm);
                }
                foreach (MCFct mcf in this.localFctList!)
                {
                    pOrgFctList.Add(mcf);
                }
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                // Setting DialogResult to true tells the caller that its lists have been replaced.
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
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Transponieren einer Matrix");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape takes the same path as the Cancel button, including the check for a
                // running task.
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Also covers closing from the title bar: when questionForCancellation returns true, the
        /// close is cancelled so the window cannot close under a running task.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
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
