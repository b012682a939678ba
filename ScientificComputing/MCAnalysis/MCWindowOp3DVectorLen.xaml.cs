/*
 * Computes the length of a 3D vector as a new named scalar. The dialog works on deep copies of the
 * caller's scalar, matrix and function lists, and its combo box offers only the 3D vectors. The
 * action button validates the result name and runs a symbolic/numeric cross-check. It then
 * disables part of the dialog and starts a background task that calls MCMat.length3D, simplifying
 * and plausibility-checking the result when the symbolic box is ticked. The task hands its result
 * back through Dispatcher.Invoke to showActionWorkerResult, which stores the scalar in the local
 * list and displays it. OK replaces the contents of the caller's lists with the local ones, Cancel
 * discards them, and every handler first asks questionForCancellation so nothing runs while the
 * task is busy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using static MCAnalysis.MCExpression;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOp3DVectorLen.xaml
    /// </summary>
    public partial class MCWindowOp3DVectorLen : Window
    {
        /// <summary>
        /// These hold the caller's lists, which this dialog writes only in buttonOk_Click, where
        /// they are cleared and refilled from the local copies.
        /// </summary>
        private List<MCScalar>? pOrgScalarList = null;
        private List<MCMat>? pOrgMatList = null;
        private List<MCFct>? pOrgFctList = null;

        /// <summary>
        /// These are the working copies. Every edit, including new results and sub-dialog changes,
        /// lands here, so Cancel can drop them and leave the caller's lists untouched.
        /// </summary>
        private List<MCScalar>? localScalarList = null;
        private List<MCMat>? localMatList = null;
        private List<MCFct>? localFctList = null;

        /// <summary>
        /// This is the vector currently chosen in the combo box, set by
        /// comboBoxVector_SelectionChanged. While it is null, buttonAction_Click returns without
        /// calculating.
        /// </summary>
        private MCMat? mcMat = null;
        /// <summary>
        /// This is the running calculation, handed to MCTask.questionForCancellation by every
        /// button, the double-click handler and Window_Closing.
        /// </summary>
        private Task? actionWorker_Task = null;
        /// <summary>
        /// This is the cursor captured at construction, which dialogIsEnabled(true) puts back after
        /// the wait cursor.
        /// </summary>
        private Cursor orgCursor;

        public MCWindowOp3DVectorLen(List<MCScalar>? pOSL, List<MCMat>? pOML, List<MCFct>? pOFL)
        {
            InitializeComponent();

            Uri uri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(uri);

            actionWorker_Task = null;
            orgCursor = this.Cursor;
            buttonViewResult.Visibility = Visibility.Hidden;

            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();

            // griechische Zeichen für MCScalar
            textBoxLenName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxLenName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // This default is replaced by "len_" plus the vector name as soon as a vector is
            // selected.
            textBoxLenName.Text = "len"; // Default
            if (pOrgScalarList != null)
            {
                // Copying means changes made in sub-dialogs or by a calculation reach the caller
                // only through buttonOk_Click.
                foreach (MCScalar mcs in pOrgScalarList)
                {
                    // echte Kopie erstellen
                    localScalarList.Add(mcs.getCopy());
                }
            }
            if (pOrgMatList != null)
            {
                foreach (MCMat mcm in pOrgMatList)
                {
                    // echte Kopie erstellen
                    localMatList.Add(mcm.getCopy());
                }
            }

            if (pOrgFctList != null)
            {
                foreach (MCFct mcf in pOrgFctList)
                {
                    // echte Kopie erstellen
                    localFctList.Add(mcf.getCopy());
                }
            }

            // Ergebnis noch nicht da
            buttonViewResult.Visibility = Visibility.Hidden;
            labelEqual.Visibility = Visibility.Hidden;
            labelLenValue.Visibility = Visibility.Hidden;
            labelLenValue.Content = string.Empty;
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Selecting index 0 raises SelectionChanged, which sets mcMat, the label and the default
        /// result name for the first 3D vector.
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
        /// The method remembers the selected name, rebuilds the entries from the 3D vectors only,
        /// and then tries to reselect that name. Clearing and reselecting both raise
        /// SelectionChanged, which overwrites textBoxLenName with "len_" plus the name and hides
        /// the result controls. That is why callers save and restore the text box around this call.
        /// </summary>
        private void updateComboBoxVector()
        {
            string tmp = comboBoxVector.SelectedItem?.ToString() ?? string.Empty;
            comboBoxVector.Items.Clear();
            foreach (MCMat mcm in localMatList!)
            {
                if (mcm.is3dVector == true)
                {
                    comboBoxVector.Items.Add(mcm.name);
                }
            }
            comboBoxVector.SelectedItem = tmp;
        }
        /// <summary>
        /// The double-click opens the matrix definition dialog on the local lists. On OK the matrix
        /// list may have changed, so the combo box is rebuilt while the user's result name is kept.
        /// </summary>
        private void comboBoxVector_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {   // Task wird noch ausgeführt!
                    return;
                }
                string matName = comboBoxVector.SelectedItem?.ToString() ?? string.Empty;
                MCWindowDefMatrix mcWindow = new MCWindowDefMatrix(localScalarList!, localMatList!, localFctList!, matName);
                if (mcWindow.ShowDialog() == true)
                {   // Rückkehr über buttonOk
                    string str_justBefore = textBoxLenName.Text;

                    // ComboBox updaten
                    updateComboBoxVector();

                    textBoxLenName.Text = str_justBefore;
                }
                //Rückkehr über buttonCancel
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Clearing mcMat first means a vanished selection or a name missing from localMatList
        /// leaves the action button inert.
        /// </summary>
        private void comboBoxVector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                mcMat = null;

                if (comboBoxVector.SelectedItem == null)
                {
                    return;
                }

                var tmpName = comboBoxVector.SelectedItem.ToString()!;
                MCMat? foundItem = localMatList!.Find(x => string.Compare(x.name, tmpName) == 0);
                if (foundItem != null)
                {
                    mcMat = foundItem;

                    string tmpString = MCExpression.limitedOnEPSL(mcMat.name, 4);
                    // WPF Label content treats a single underscore as an access-key marker, so
                    // each underscore is doubled to be shown literally.
                    tmpString = tmpString.Replace("_", "__");
                    labelLen.Content = "Len" + "( " + tmpString + " )";
                    // For a vector named v this proposes len_v as the name of the result scalar.
                    textBoxLenName.Text = "len_" + mcMat.name;

                    // Ergebnis noch nicht da
                    buttonViewResult.Visibility = Visibility.Hidden;
                    labelEqual.Visibility = Visibility.Hidden;
                    labelLenValue.Visibility = Visibility.Hidden;
                    labelLenValue.Content = string.Empty;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// The name is checked with MCExpression.isValidName. On failure the parser's message is
        /// shown and false is returned, and callers then abort.
        /// </summary>
        private bool validationCheck(MCScalar cp)
        {
            string parseErrMessage = string.Empty;
            bool isValid = true;

            // Scalar prüfen
            if (MCExpression.isValidName(cp.name, ref parseErrMessage, null, 16) !=
                MCExpression.MCValidationNameCheckResult.IS_OK)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + parseErrMessage, "Fehler");
                isValid = false;
            }

            return isValid;
        }
        /// <summary>
        /// Only the name is filled in. The scalar serves as the carrier for validation and for
        /// looking up an existing result by name.
        /// </summary>
        private MCScalar getDataItem()
        {
            MCScalar tmpScalar = new MCScalar();

            // Name
            tmpScalar.name = MCExpression.getPreparedNameString(textBoxLenName.Text);

            return tmpScalar;
        }

        private void buttonViewVector_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {   // Task wird noch ausgeführt!
                    return;
                }

                // A local mcMat shadows the field here, so the viewer shows the combo box's
                // current entry, not necessarily the vector last calculated.
                string matName = comboBoxVector.SelectedItem?.ToString() ?? string.Empty;
                MCMat? mcMat = localMatList!.Find(x => string.Compare(x.name, matName) == 0);
                if (mcMat != null)
                {
                    MCWindowDefMatrixData mcWIndow =
                        new MCWindowDefMatrixData(localScalarList!, localMatList!, localFctList!, mcMat);
                    mcWIndow.ShowDialog();
                    mcWIndow.Dispose();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// The scalar is looked up under the name now in the text box. If the user has edited the
        /// name since the calculation, nothing matches and the handler returns silently. The view
        /// button is made visible only after a symbolic calculation.
        /// </summary>
        private void buttonViewResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {   // Task wird noch ausgeführt!
                    return;
                }

                MCScalar tmpItem = getDataItem();
                if (validationCheck(tmpItem) == false)
                {
                    return;
                }

                MCScalar? foundItem = localScalarList!.Find(x => string.Compare(x.name, tmpItem.name) == 0);
                if (foundItem == null)
                {   // weiss der Teufel!
                    return;
                }


                var wndFct = new MCWindowDefFctResultFunction(foundItem.getStringValue(MCOptions.MCPrecision.DISPLAY))
                {
                    Title = "Länge " + foundItem.name
                };
                wndFct.ShowDialog();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// This disables the vector choice and the symbolic box and sets an application-wide wait
        /// cursor through Mouse.OverrideCursor. It also resets MCTask's cancellation source, so it
        /// must run before Task.Factory.StartNew reads MCTask.cancellationToken.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            this.comboBoxVector.IsEnabled = isEn;
            this.checkBoxSymbolic.IsEnabled = isEn;

            Mouse.OverrideCursor = isEn ? orgCursor : Cursors.Wait;
            MCTask.resetCtsAndToken();
        }
        private bool questionForCancellation()
        {
            return MCTask.questionForCancellation(actionWorker_Task);
        }
        /// <summary>
        /// The order of steps is: the busy check, a selected vector, a valid name, hiding the old
        /// result, the symbolic/numeric cross-check, and then the start of the task.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (questionForCancellation() == true)
                {   // Task wird noch ausgeführt!
                    return;
                }

                MCScalar result = new MCScalar();


                if (mcMat == null)
                {
                    return;
                }

                string lenName;

                MCScalar tmpItem = getDataItem();
                if (validationCheck(tmpItem) == true)
                {
                    lenName = tmpItem.name;

                    // Ergebnis noch nicht da
                    buttonViewResult.Visibility = Visibility.Hidden;
                    labelEqual.Visibility = Visibility.Hidden;
                    labelLenValue.Visibility = Visibility.Hidden;
                    labelLenValue.Content = string.Empty;

                    MCExpressionEval mcExpr = new MCExpressionEval (localScalarList!, localMatList!, localFctList!);

                    if (mcMat != null)
                    {
                        // If the cross-check fails, the handler returns before the dialog is
                        // disabled, so no re-enable is needed.
                        bool sgcOk = MCVarious.symbolicNumericGegencheck (mcExpr, mcMat);
                        if (sgcOk == false)
                        {
                            return;
                        }
                    }

                    // Start Action worker
                    MCObjPassed mcObjPa = new MCObjPassed();
                    mcObjPa.mcMat_Passed = mcMat;
                    mcObjPa.name = lenName;
                    mcObjPa.symbolicChecked = checkBoxSymbolic.IsChecked == true;
                    dialogIsEnabled(false);
                    actionWorker_Task = Task.Factory.StartNew(() => actionWorker(mcObjPa), MCTask.cancellationToken);
                }
            }
            catch (Exception exc)
            {
                // Re-enabling here undoes dialogIsEnabled(false) if starting the task threw after
                // that call.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }
        /// <summary>
        /// This runs on the UI thread through Dispatcher.Invoke. Only rc NONE with a scalar that
        /// passes MCVarious.validationCheck stores a result. Cancellation yields
        /// TASK_CANCELED_BY_OPERATOR, which falls into the final else branch: an error box, then
        /// removal of any local scalar with the result's name.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed objPa)
        {
            try
            {
                dialogIsEnabled(true);


                MCScalar? mcScalar_Len = objPa.mcScalar_Len;
                MCMat.MCMatError rc = objPa.rc;
                if (rc == MCMat.MCMatError.NONE)
                {
                    if (MCVarious.validationCheck(localScalarList!, localMatList!, localFctList!, mcScalar_Len))
                    {   // kein Dup.
                        // If placing the scalar also changed the matrix list, the combo box is
                        // rebuilt, keeping the user's typed name as in the double-click handler.
                        if (MCVarious.placeMCScalarInList (localScalarList!, localMatList!, localFctList!, mcScalar_Len).matListChanged == true)
                        {
                            string str_justBefore = textBoxLenName.Text;

                            // ComboBox updaten
                            updateComboBoxVector();

                            textBoxLenName.Text = str_justBefore;
                        }

                        // The view button and the equals sign appear only for symbolic results,
                        // while the value label is shown in both cases.
                        if (objPa.symbolicChecked == true)
                        {
                            buttonViewResult.Visibility = Visibility.Visible;
                            labelEqual.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            buttonViewResult.Visibility = Visibility.Hidden;
                            labelEqual.Visibility = Visibility.Hidden;
                        }
                        labelLenValue.Visibility = Visibility.Visible;
                        labelLenValue.Content = mcScalar_Len!.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                    }
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    MessageBox.Show("Exception aufgetreten!" + "\r\n" + "\n" + "rc = [" + rc.ToString() + "]"
                    + "\r\n" + "[" + objPa.excStr + "]", "Fehler");
                }
                else
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!" + "\r\n" + "\n" + "rc = [" + rc.ToString() + "]"
                    + "\r\n" + objPa.excStr, "Fehler aufgetreten!");

                    // Aus der Liste wegnehmen
                    if (mcScalar_Len != null)
                    {
                        MCScalar? foundItem = localScalarList!.Find(x => string.Compare(x.name, mcScalar_Len.name) == 0);
                        if (foundItem != null)
                        {
                            localScalarList!.Remove(foundItem);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// This runs on a pool thread and reads the local lists that the UI thread also owns. The
        /// other handlers stay out of the way by refusing to act while questionForCancellation
        /// reports the task as running.
        /// </summary>
        private void actionWorker(object? obj_para)
        {
            MCObjPassed objPa = (MCObjPassed)obj_para!;
            try
            {
                string lenName = objPa.name;
                MCMat? mcMat = objPa.mcMat_Passed;

                MCExpressionSimplify? mcExprSimp = null;
                if (objPa.symbolicChecked == true)
                {
                    // mit Simplify
                    mcExprSimp = new MCExpressionSimplify(localScalarList!, localMatList!, localFctList!);
                }

                // Ergebnis vorbereiten
                objPa.mcScalar_Len = new MCScalar(lenName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);

                // length3D receives the prepared INTERMEDIATE REAL scalar by ref and returns an
                // error code. A null mcExprSimp means a purely numeric calculation.
                objPa.rc = MCMat.length3D(mcMat!, ref objPa.mcScalar_Len, mcExprSimp);

                // The plausibility pass runs only for a successful symbolic result and rewrites
                // its string value.
                if (objPa.rc == MCMat.MCMatError.NONE  &&
                    mcExprSimp != null &&
                    objPa.mcScalar_Len != null)
                {   // Plausibilität
                    MCExpressionPlausibility mcExprPlb = new MCExpressionPlausibility(mcExprSimp);
                    objPa.mcScalar_Len.str_value = mcExprPlb.checkPlausibility(objPa.mcScalar_Len.str_value);
                }
            }
            catch (Exception exc)
            {
                // bspw. Syntax-Fehler

                objPa.excStr = exc.Message;

                // Cancellation through the MCTask token is told apart from other exceptions so the
                // UI shows it with its own error code.
                if (MCTask.isOperationCanceledException(exc))
                {
                    objPa.rc = MCMat.MCMatError.TASK_CANCELED_BY_OPERATOR;
                }
                else
                {
                    objPa.rc = MCMat.MCMatError.EXCEPTION;
                }
            }

            // anzeigen
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), new object[] { objPa });

        }
        /// <summary>
        /// This carries the inputs from the UI thread to the worker and the worker's outputs back.
        /// rc starts as UNDEF until the worker sets it.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat? mcMat_Passed;
            public string name;
            public bool symbolicChecked;
            // used as return values
            public MCScalar? mcScalar_Len;
            public MCMat.MCMatError rc;
            public string excStr;
            public MCObjPassed()
            {
                mcMat_Passed = null;
                name = string.Empty;
                symbolicChecked = false;
                mcScalar_Len = null;
                rc = MCMat.MCMatError.UNDEF;
                excStr = string.Empty;
            }
        }
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Cancel closes without setting DialogResult and never touches the caller's lists.
        /// Window_Closing can still veto the close while the task runs.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {   // Task wird noch ausgeführt!
                    return;
                }

                // keine Übernahme aus localScalarList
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
        /// The caller's lists are emptied and refilled with the local objects, so they end up
        /// holding the edited copies. Clearing the local lists afterwards leaves the refilled
        /// caller lists intact.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {   // Task wird noch ausgeführt!
                    return;
                }

                pOrgScalarList!.Clear();
                pOrgMatList!.Clear();
                pOrgFctList!.Clear();
                foreach (MCScalar mcS in localScalarList!)
                {
                    pOrgScalarList.Add(mcS);
                }
                foreach (MCMat mcM in localMatList!)
                {
                    pOrgMatList.Add(mcM);
                }
                foreach (MCFct mcF in localFctList!)
                {
                    pOrgFctList.Add(mcF);
                }
                localScalarList!.Clear();
                localMatList!.Clear();
                localFctList!.Clear();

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
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", 
                    System.Windows.Forms.HelpNavigator.KeywordIndex, "Länge eines Vektors");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape takes the Cancel path and discards all local changes.
                buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// This also covers closing through the title bar: while questionForCancellation reports
        /// the task as still running, the close is refused.
        /// </summary>
        private void Window_Closing(object? sender, CancelEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {   // Task wird noch ausgeführt!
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
