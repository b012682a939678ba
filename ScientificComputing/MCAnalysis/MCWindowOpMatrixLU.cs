/*
 * Runs an LU factorization of a square matrix in a WPF dialog, working on copies of the caller's
 * scalar, matrix and function lists. The constructor fills the local lists with getCopy of each
 * passed item, and the combo box offers only the square local matrices. getDataItem validates the
 * names for A, P, L, R and the determinant into an MCObjPassed. actionWorker then runs
 * MCMat.LU_Factorization on a background task and hands the result through the Dispatcher to
 * showActionWorkerResult, which places the results in the local lists. Only buttonOk_Click writes
 * the local lists back to the caller; the button, double-click and closing handlers first call
 * questionForCancellation and return when it reports true.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Controls;
using Microsoft.Win32;

namespace MCAnalysis
{
    public partial class MCWindowOpMatrixLU : Window
    {
        /// <summary>
        /// References to the caller's lists: read once in the constructor and rewritten only in
        /// buttonOk_Click.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList; // wird nicht hinzugefügt darf  nicht gelöscht werden
        private List<MCFct> pOrgFctList; // wird nicht hinzugefügt darf nicht gelöscht werden

        /// <summary>
        /// Working lists that the sub-dialogs, the evaluator and the stored results all operate on,
        /// so nothing reaches the caller before OK.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList; // wird hinzugefügt darf nicht gelöscht werden
        private List<MCFct> localFctList; // wird hinzugefügt darf  nicht gelöscht werden

        /// <summary>
        /// Task of the current or last factorization; it is null until the first start and is
        /// passed to MCTask.questionForCancellation by every guard.
        /// </summary>
        private Task? actionWorker_Task;
        /// <summary>
        /// Cursor at construction time, restored by dialogIsEnabled(true) after the wait cursor.
        /// </summary>
        private Cursor orgCursor;

        #region --Misc Methods (public, private)--

        public MCWindowOpMatrixLU(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        #region --Codeblock--
        {
            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);

            actionWorker_Task = null;
            orgCursor = this.Cursor;

            // The view buttons for P, L and R stay hidden until a factorization ends with NOERROR,
            // because only then have those result matrices been placed in localMatList.
            buttonViewMatrixP.Visibility = Visibility.Hidden;
            buttonViewMatrixL.Visibility = Visibility.Hidden;
            buttonViewMatrixR.Visibility = Visibility.Hidden;

            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();


            // A null list leaves the matching local list empty.
            if (pOrgScalarList != null)
                foreach (var v in pOrgScalarList)
                    localScalarList.Add(v.getCopy());
            if (pOrgMatList != null)
                foreach (var v in pOrgMatList)
                    localMatList.Add(v.getCopy());
            if (pOrgFctList != null)
                foreach (var v in pOrgFctList)
                    localFctList.Add(v.getCopy());

            // initialisieren der greek characters
            textBoxMatrixP.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            // Every name text box gets both the capital and the small letter sets.
            textBoxMatrixP.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            textBoxMatrixL.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxMatrixL.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            textBoxMatrixR.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxMatrixR.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            textBoxDetA_Name.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxDetA_Name.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // vorbelegen des Ausgabefeldes
            textBoxMatrixP.Text = "P";
            // Default output names; getDataItem reuses a local matrix of the same name if one
            // exists, otherwise it creates a new MCMat with that name.
            textBoxMatrixL.Text = "L";
            textBoxMatrixR.Text = "R";
        }
        #endregion


        /// <summary>
        /// Wraps MCVarious.showStdExceptionMessage with an empty third argument.
        /// </summary>
        void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        #region --Codeblock--
        {
            try
            {
                updateComboBoxMatrix();
                // Selecting index 0 raises comboBoxMatrixA_SelectionChanged, which fills in the
                // default determinant name.
                comboBoxMatrixA.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the combo box from the square matrices in localMatList and reselects the
        /// previous item by name; if that name is gone, nothing is selected. The determinant name
        /// is saved and restored because the reselection raises SelectionChanged, which would
        /// otherwise overwrite a name the user typed with det_ plus the matrix name.
        /// </summary>
        private void updateComboBoxMatrix()
        {
            string tmpDetA_Name = textBoxDetA_Name.Text;
            string tmpSelectItemA = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
            comboBoxMatrixA.Items.Clear();
            foreach (var item in localMatList)
            {
                if (item.isQuadratic())
                {
                        comboBoxMatrixA.Items.Add(item.name);
                }
            }
            comboBoxMatrixA.SelectedItem = tmpSelectItemA;

            textBoxDetA_Name.Text = tmpDetA_Name;
        }

        /// <summary>
        /// Opens MCWindowDefMatrix on the local lists for the selected name, or for an empty string
        /// if nothing is selected. The combo box is refreshed only when that dialog returns true,
        /// so changes it made to localMatList become visible.
        /// </summary>
        private void comboBoxMatrixA_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        #region --Codeblock--
        {
            try
            {
                if (questionForCancellation())
                    return;

                string tmpSearchName = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;

                MCWindowDefMatrix mcwdm = new MCWindowDefMatrix(localScalarList,localMatList,localFctList,tmpSearchName);
                if (mcwdm.ShowDialog() == true)
                {
                    updateComboBoxMatrix();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        #endregion

        /// <summary>
        /// Example: selecting matrix M sets the determinant name to det_M. A null selection, as
        /// while the items are cleared, leaves the name unchanged.
        /// </summary>
        private void comboBoxMatrixA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        #region --Codeblock--
        {
            try
            {
                if (comboBoxMatrixA.SelectedItem == null)
                    return;

                textBoxDetA_Name.Text = "det_" + comboBoxMatrixA.SelectedItem.ToString();


            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        #endregion

        /// <summary>
        /// Returns true only when MCExpression.isValidName reports IS_OK, called with null and 16
        /// as further arguments. rc_str is cleared first and afterwards holds whatever text
        /// isValidName wrote into it.
        /// </summary>
        private bool validationCheck(string name, ref string rc_str)
        {
            rc_str = string.Empty;

            if (MCExpression.isValidName(name, ref rc_str, null, 16) != MCExpression.MCValidationNameCheckResult.IS_OK)
                return false;

            return true;
        }

        /// <summary>
        /// Collects all inputs into a new MCObjPassed and gathers every error text into one message
        /// box instead of stopping at the first. It returns false if any text was collected; the
        /// out object is still filled as far as the inputs allowed.
        /// </summary>
        private bool getDataItem(out MCObjPassed mcObjPassed)
        #region --Codeblock--
        {
            mcObjPassed = new MCObjPassed();
            bool rc = true;
            string tmpStr = string.Empty;
            string str_err=string.Empty;

            string workStr = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
            if (validationCheck(workStr, ref tmpStr))
            {
                // A valid name can still fail to match any local matrix, leaving mcMatA null; the
                // null check further down catches that case.
                mcObjPassed.mcMatA = localMatList.Find(x => string.Compare(x.name, workStr) == 0);
            }
            else
            {
                str_err += "Matrix A: " + tmpStr;
            }

            // For P, L and R an existing local matrix with the name is reused as the output
            // target. Otherwise a new MCMat with the name is created, and it enters localMatList
            // only later, in showActionWorkerResult.
            workStr = MCExpression.getPreparedNameString(textBoxMatrixP.Text);
            if (validationCheck(workStr, ref tmpStr) == true)
            {
                if ((mcObjPassed.mcMatP = localMatList.Find(x => string.Compare(x.name, workStr) == 0)) == null)
                    mcObjPassed.mcMatP = new MCMat(workStr);
            }
            else
            {
                str_err += "Matrix P: " + tmpStr;
            }
            

            workStr = MCExpression.getPreparedNameString(textBoxMatrixL.Text);
            if (validationCheck(workStr, ref tmpStr) == true)
            {
                if ((mcObjPassed.mcMatL = localMatList.Find(x => string.Compare(x.name, workStr) == 0)) == null)
                    mcObjPassed.mcMatL = new MCMat(workStr);
            }
            else
            {
                str_err += "Matrix L: " + tmpStr;
            }


            workStr = MCExpression.getPreparedNameString(textBoxMatrixR.Text);
            if (validationCheck(workStr, ref tmpStr) == true)
            {
                if ((mcObjPassed.mcMatR = localMatList.Find(x => string.Compare(x.name, workStr) == 0)) == null)
                    mcObjPassed.mcMatR = new MCMat(workStr);
            }
            else
            {
                str_err += "Matrix R: " + tmpStr;
            }

            // The determinant name is optional: an empty field yields a default MCScalar. A name
            // that is not in localScalarList gets a new INTERMEDIATE REAL scalar.
            workStr = MCExpression.getPreparedNameString(textBoxDetA_Name.Text);
            if (workStr.Length > 0)
            {
                if (validationCheck(workStr, ref tmpStr) == true)
                {
                    if ((mcObjPassed.detA = localScalarList.Find(x => string.Compare(x.name, workStr) == 0)) == null)
                        mcObjPassed.detA = new MCScalar(workStr,MCScalar.MCScalarType.INTERMEDIATE,MCScalar.MCScalarValueType.REAL);
                }
                else
                {
                    str_err += "Det. A: " + tmpStr;
                }
            }
            else
            {
                mcObjPassed.detA = new MCScalar();
            }

            // Catches a selected A that was not found in localMatList and any output left null
            // because its name failed validation.
            if (mcObjPassed.mcMatA == null || mcObjPassed.mcMatP == null || mcObjPassed.mcMatL == null || mcObjPassed.mcMatR == null || mcObjPassed.detA == null)
            {
                str_err += "\r\n" +
                           "Es sind nicht alle Eingabefelder vollständig und korrekt ausgefüllt." + "\r\n";
            }

            // detP, detL and detR are always new scalars for LU_Factorization to fill; they are
            // only shown in labels and never stored in the lists.
            mcObjPassed.detP = new MCScalar(0.0);
            mcObjPassed.detL = new MCScalar(0.0);
            mcObjPassed.detR = new MCScalar(0.0);

            if (str_err.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :" + "\r\n\r\n" +
                                str_err, "Fehler");
                rc = false;
            }

            return rc;
        }
        #endregion


        /// <summary>
        /// Shared handler for all four view buttons, where the sender decides which name is looked
        /// up. An empty name, or a name with no matching local matrix, does nothing.
        /// </summary>
        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        #region --Codeblock--
        { 
            try
            {
                string? name_to_show;
                
                if (questionForCancellation())
                    return;

                if (sender == buttonViewMatrixA)
                {
                    name_to_show = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
                }
                else if (sender == buttonViewMatrixP)
                {
                    name_to_show = MCExpression.getPreparedNameString(textBoxMatrixP.Text);
                }
                else if (sender == buttonViewMatrixL)
                {
                    name_to_show = MCExpression.getPreparedNameString(textBoxMatrixL.Text);
                }
                else if (sender == buttonViewMatrixR)
                {
                    name_to_show = MCExpression.getPreparedNameString(textBoxMatrixR.Text);
                }
                else
                    name_to_show = string.Empty;

                if (name_to_show.Length>0)
                { 
                    MCMat? mcTmpMatrix = localMatList.Find(x => string.Compare(x.name, name_to_show) == 0); ;
                    if (mcTmpMatrix != null)
                    { 
                        // The data dialog receives the local lists, not the caller's, and is
                        // disposed after it closes.
                        var mcwdmd = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, mcTmpMatrix);
                        mcwdmd.ShowDialog();
                        mcwdmd.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        #endregion

        #endregion

        #region --Control methods (Tooltip, enable, Vis.)--

        /// <summary>
        /// Switching between enabled and disabled also calls MCTask.resetCtsAndToken, so
        /// buttonAction_Click reads MCTask.cancellationToken only after this reset.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            comboBoxMatrixA.IsEnabled = isEn;
            this.Cursor = isEn ? orgCursor : Cursors.Wait;
            MCTask.resetCtsAndToken();
        }

        private bool questionForCancellation()
        #region --Codeblock--
        {
            // actionWorker_Task is null before the first run and is passed through the
            // null-forgiving operator unchanged.
            return MCTask.questionForCancellation(actionWorker_Task!,string.Empty);
        }
        #endregion

        /// <summary>
        /// Order matters here: first the cancellation guard, then validation, clearing the display
        /// and the symbolic/numeric check of A, and only then disabling the dialog and starting the
        /// task. An early return therefore never leaves the wait cursor set.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        #region --Codeblock--
        {
            try
            {
                if (questionForCancellation())
                    return;

                // prüfen, ob input ok ist und objekt holen
                if (getDataItem(out MCObjPassed mcObjPassed) == false)
                    return;

                // Anzeigedaten löschen
                labelDetPValue.Content = String.Empty;
                labelDetAValue.Content = String.Empty;
                labelDetLValue.Content = String.Empty;
                labelDetRValue.Content = String.Empty;
                buttonViewMatrixP.Visibility = Visibility.Hidden;
                buttonViewMatrixL.Visibility = Visibility.Hidden;
                buttonViewMatrixR.Visibility = Visibility.Hidden;

                // This evaluator over the local lists is used only for the check of A that
                // follows; a false result ends the click before anything has started.
                MCExpressionEval mcExpEval
                    = new MCExpressionEval(localScalarList, localMatList, localFctList);

                // check external params from matrix 
                if (mcObjPassed.mcMatA != null)
                {
                    if (MCVarious.symbolicNumericGegencheck(mcExpEval, mcObjPassed.mcMatA!) == false)
                        return;
                }

                // starte Berechnung
                dialogIsEnabled(false);
                // mcObjPassed is shared with the worker and is next read on the UI thread in
                // showActionWorkerResult.
                actionWorker_Task = Task.Factory.StartNew(() => actionWorker(mcObjPassed!), MCTask.cancellationToken);


            }
            catch (Exception exc)
            {
                // Re-enables the dialog on any exception so that the wait cursor and the disabled
                // combo box are not left behind.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }
        #endregion


        delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke from actionWorker. It re-enables the
        /// dialog first and then branches on rc: NOERROR stores and shows the results, EXCEPTION
        /// shows the exception text, and any other code, CANCELED included, shows the error and
        /// clears the display.
        /// </summary>
        void showActionWorkerResult(MCObjPassed mcObjPassed)
        #region --Codeblock--
        {
            try
            {
                dialogIsEnabled(true);

                MCOptions mcOptions = MCOptions.getMainOptionElement();

                var rc = mcObjPassed.rc;
                if (rc == MCMat.MCMatError.NOERROR)
                {
                    MCVarious.MCReg mcReg = new MCVarious.MCReg();
                    // P, L and R are each placed into localMatList only when
                    // MCVarious.validationCheck accepts them; mcReg collects what placeMCMatInList
                    // returns.
                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcObjPassed.mcMatP!) == true)
                       mcReg.Add(MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcObjPassed.mcMatP!));

                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcObjPassed.mcMatL!) == true)
                       mcReg.Add(MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcObjPassed.mcMatL!));

                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcObjPassed.mcMatR!) == true)
                        mcReg.Add(MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcObjPassed.mcMatR!));

                    // A detA with an empty name, as getDataItem creates for a blank field, is
                    // still shown in its label but is not stored.
                    if (mcObjPassed.detA.name.Length > 0)
                        if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcObjPassed.detA) == true)
                            mcReg.Add(MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, mcObjPassed.detA));

                    labelDetPValue.Content = mcObjPassed.detP.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                    labelDetAValue.Content = mcObjPassed.detA.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                    labelDetLValue.Content = mcObjPassed.detL.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                    labelDetRValue.Content = mcObjPassed.detR.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                    buttonViewMatrixP.Visibility = Visibility.Visible;
                    buttonViewMatrixL.Visibility = Visibility.Visible;
                    buttonViewMatrixR.Visibility = Visibility.Visible;

                    // Refreshes the combo box so that the result matrices now in localMatList
                    // become selectable if they are square.
                    updateComboBoxMatrix();
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    MessageBox.Show("Exception aufgetreten!" + "\r\n" +
                        "\n" +
                        "rc = [" + rc.ToString() + "]\r\n" +
                        "[" + mcObjPassed.excStr + "]",
                        "Fehler");
                }
                else
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!" + "\r\n" +
                                    "\n" +
                                    "rc = [" + rc.ToString() + "]\r\n" +
                                    mcObjPassed.excStr,
                                    "Fehler aufgetreten!");

                    labelDetPValue.Content = string.Empty;
                    labelDetAValue.Content = string.Empty;
                    labelDetLValue.Content = string.Empty;
                    labelDetRValue.Content = string.Empty;
                    buttonViewMatrixP.Visibility = Visibility.Hidden;
                    buttonViewMatrixL.Visibility = Visibility.Hidden;
                    buttonViewMatrixR.Visibility = Visibility.Hidden;

                    // For ERROR_SINGULARITY, only detA's value is shown again after all the labels
                    // were cleared.
                    if (rc == MCMat.MCMatError.ERROR_SINGULARITY)
                    { 
                        labelDetAValue.Content = mcObjPassed.detA.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        #endregion

        /// <summary>
        /// Body of the background task. Every exception, cancellation included, is turned into rc
        /// and excStr instead of escaping the task, so the Dispatcher.Invoke at the end is reached
        /// on each path and the dialog is re-enabled.
        /// </summary>
        private void actionWorker(object obj_para)
        #region --Codeblock--
        {
            MCObjPassed mcObjPassed = (MCObjPassed)obj_para!;

            try
            {
                MCOptions mcOptions = MCOptions.getMainOptionElement();

                mcObjPassed.rc = MCMat.LU_Factorization(mcObjPassed.mcMatP!,
                                                        mcObjPassed.mcMatA!,
                                                        mcObjPassed.mcMatL!,
                                                        mcObjPassed.mcMatR!,
                                                        mcObjPassed.detP,
                                                        mcObjPassed.detA,
                                                        mcObjPassed.detL,
                                                        mcObjPassed.detR,
                                                        mcOptions.toleranceForSolver);
                if (mcObjPassed.rc != MCMat.MCMatError.NOERROR)
                    mcObjPassed.excStr = "Die LR-Zerlegung konnte nicht berechnet werden!";
            }
            catch (Exception exc)
            {
                mcObjPassed.excStr = exc.Message;
                // A cancellation maps to CANCELED, which showActionWorkerResult reports through
                // its generic error branch.
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.CANCELED : MCMat.MCMatError.EXCEPTION;
            }

           // Invoke blocks this worker until showActionWorkerResult has finished on the UI thread.
           this.Dispatcher.Invoke(((() => showActionWorkerResult(mcObjPassed))));
        }
        #endregion

        /// <summary>
        /// Discards the working lists and closes without setting DialogResult, so the caller's
        /// lists keep their previous content.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        #region --Codeblock--
        {
            try
            {
                if (questionForCancellation())
                    return;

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
        #endregion

        /// <summary>
        /// Replaces the content of the caller's lists with the local objects themselves, keeping
        /// the same list instances the caller holds. Clearing the local lists afterwards empties
        /// only those lists, not the objects the original lists now reference.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        #region --Codeblock--
        {
            try
            {
                if (questionForCancellation())
                    return;

                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (var c in localScalarList)
                    pOrgScalarList.Add(c);
                foreach (var c in localMatList)
                    pOrgMatList.Add(c);
                foreach (var c in localFctList)
                    pOrgFctList.Add(c);

                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                DialogResult = true;
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        #endregion


        private void Window_KeyDown(object sender, KeyEventArgs e)
        #region --Codeblock--
        {
            if (e.Key == Key.F1)
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "LR-Zerlegung einer Matrix");

            // Escape goes through buttonCancel_Click, so it passes the same cancellation guard and
            // discards the working lists.
            if (e.Key == Key.Escape)
                buttonCancel_Click(sender, null!);
        }
        #endregion

        /// <summary>
        /// Vetoes closing while questionForCancellation returns true. This covers the title-bar
        /// close as well as the Close calls from the OK and Cancel handlers.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        #region --Codeblock--
        {
            try
            {
                if (questionForCancellation() == true)
                    e.Cancel = true;

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        #endregion

        #endregion



        /// <summary>
        /// Carries the inputs and outputs between the UI thread and the worker task. rc starts as
        /// UNDEF and excStr as empty, and actionWorker sets both.
        /// </summary>
        private class MCObjPassed()
        #region --Codeblock--
        {
            public MCMat? mcMatP = null;
            public MCMat? mcMatA = null;
            public MCMat? mcMatL = null;
            public MCMat? mcMatR = null;
            public MCScalar? detP = null;
            public MCScalar? detA = null;
            public MCScalar? detL = null;
            public MCScalar? detR = null;
            public MCMat.MCMatError rc = MCMat.MCMatError.UNDEF;
            public string excStr = string.Empty;
        }
        #endregion
    }
}
