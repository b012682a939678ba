/*
 * Lets the user pick a square matrix A from working copies of the caller's scalar, matrix and
 * function lists, and computes its LU factorization with MCMat.LU_Factorization into result
 * matrices P, L and R plus the determinants of all four. When Calculate is pressed, getDataItem
 * checks the entered names and packs the inputs into an MCObjPassed. buttonAction_Click then
 * starts actionWorker on a Task. The worker sends the filled object back through Dispatcher.Invoke
 * to showActionWorkerResult, which stores the results in the local lists and shows the
 * determinants. OK copies the local lists into the caller's lists; Cancel throws them away. Most
 * handlers first call questionForCancellation and stop when it returns true, so a running
 * calculation is dealt with before anything else happens.
 */
using MCMatIF;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCAnalysis
{
    public partial class MCWindowOpMatrixLU : Window
    {
        /// <summary>
        /// Carries the inputs and results between the UI thread and the worker. The same instance
        /// is filled by getDataItem, written by actionWorker on the background thread, and then
        /// read by showActionWorkerResult once Dispatcher.Invoke hands it back.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat mcMatP;
            public MCMat mcMatA;
            public MCMat mcMatL;
            public MCMat mcMatR;
            public MCScalar detP;
            public MCScalar detA;
            public MCScalar detL;
            public MCScalar detR;
            /// <summary>
            /// Starts as UNDEF. actionWorker always overwrites it, either with the return code of
            /// LU_Factorization or, after an exception, with USER_CANCELED or EXCEPTION.
            /// </summary>
            public MCMat.MCMatError rc;
            public string excStr;

            public MCObjPassed()
            {
                mcMatP = null;
                mcMatA = null;
                mcMatL = null;
                mcMatR = null;
                detP = null;
                detA = null;
                detL = null;
                detR = null;
                rc = MCMat.MCMatError.UNDEF;
                excStr = string.Empty;
            }
        }

        /// <summary>
        /// The caller's lists. Only buttonOk_Click writes to them; the dialog itself never reads
        /// them after the constructor.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        /// <summary>
        /// Working lists filled from getCopy in the constructor. Definition dialogs, result
        /// placement and the combo box all use these.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        /// <summary>
        /// Stays null until the first calculation starts. It is passed to
        /// MCTask.questionForCancellation by every handler that calls questionForCancellation.
        /// </summary>
        private Task actionWorker_Task;
        /// <summary>
        /// Saved here so that dialogIsEnabled(true) can restore it after the wait cursor.
        /// </summary>
        private Cursor orgCursor;

        public MCWindowOpMatrixLU(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);

            actionWorker_Task = null;
            orgCursor = this.Cursor;

            // The view buttons for P, L and R stay hidden until a calculation succeeds, because
            // before that the matrices may not exist in localMatList.
            buttonViewMatrixP.Visibility = Visibility.Hidden;
            buttonViewMatrixL.Visibility = Visibility.Hidden;
            buttonViewMatrixR.Visibility = Visibility.Hidden;

            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();
            
            // A null caller list simply leaves its local list empty.
            if (pOrgScalarList != null)
            {
                foreach (MCScalar c in pOrgScalarList)
                {
                    localScalarList.Add(c.getCopy());
                }
            }
            if (pOrgMatList != null)
            {
                foreach (MCMat m in pOrgMatList)
                {
                    localMatList.Add(m.getCopy());
                }
            }
            if (pOrgFctList != null)
            {
                foreach (MCFct f in pOrgFctList)
                {
                    localFctList.Add(f.getCopy());
                }
            }
            textBoxMatrixP.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxMatrixP.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxMatrixL.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxMatrixL.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxMatrixR.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxMatrixR.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxDetA_Name.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxDetA_Name.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // Default result names. getDataItem reuses a local matrix with the same name, or
            // creates a new MCMat under that name.
            textBoxMatrixP.Text = "P";
            textBoxMatrixL.Text = "L";
            textBoxMatrixR.Text = "R";
        }
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }
        /// <summary>
        /// Selecting index 0 raises SelectionChanged, which fills in the suggested determinant name
        /// for the first square matrix.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                updateComboBoxMatrix();
                comboBoxMatrixA.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Rebuilds the combo box from localMatList, keeping only matrices for which isQuadratic is
        /// true. The current selection and the determinant name are saved first and restored after.
        /// This is needed because re-selecting the item raises SelectionChanged, which would
        /// overwrite a name the user typed. For example, if the user typed "dA" for matrix "M",
        /// re-selecting "M" would set "det_M", and the last line puts "dA" back.
        /// </summary>
        private void updateComboBoxMatrix()
        {
            string varNameDetA = textBoxDetA_Name.Text;
            string varNameTo_re_SelectItem = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
            comboBoxMatrixA.Items.Clear();
            foreach (MCMat m in localMatList)
            {
                if (m.isQuadratic())
                {
                    comboBoxMatrixA.Items.Add(m.name);
                }
            }
            comboBoxMatrixA.SelectedItem = varNameTo_re_SelectItem;
            textBoxDetA_Name.Text = varNameDetA;
        }

        /// <summary>
        /// Opens MCWindowDefMatrix on the local lists for the selected name. The combo box is
        /// refilled only when that dialog returns true, so that added or changed matrices show up.
        /// </summary>
        private void comboBoxMatrixA_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                string selectedMatName = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
                MCWindowDefMatrix d = new MCWindowDefMatrix(localScalarList, localMatList, localFctList, selectedMatName);
                if (d.ShowDialog() == true)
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
        /// Suggests a name for the determinant: selecting "A1" sets "det_A1". SelectedItem is null
        /// while Items.Clear runs in updateComboBoxMatrix, so that case returns without changing
        /// the name.
        /// </summary>
        private void comboBoxMatrixA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxMatrixA.SelectedItem == null)
                {
                    return;
                }
                textBoxDetA_Name.Text = "det_" + comboBoxMatrixA.SelectedItem.ToString();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Clears rc_str and then lets MCExpression.isValidName fill it with a message. The fixed
        /// arguments null and 16 are passed through. Returns true only for NOERROR.
        /// </summary>
        private bool validationCheck(string name, ref string rc_str)
        {
            rc_str = string.Empty;
            MCExpression.MCExprNameError rc = MCExpression.isValidName(name, ref rc_str, null, 16);
            return rc == MCExpression.MCExprNameError.NOERROR;
        }
        /// <summary>
        /// Collects the messages for all fields before showing anything, so one message box lists
        /// every problem. A must already exist in localMatList. P, L and R may be new names. The
        /// determinant name may be empty. Returns false after showing the message whenever any
        /// message was collected; the caller then does not start the calculation.
        /// </summary>
        private bool getDataItem(out MCObjPassed mcObjPassed)
        {
            bool rc = true;
            string valStr = string.Empty;
            string errorStr = string.Empty;
            mcObjPassed = new MCObjPassed();

            string name = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
            if (validationCheck(name, ref valStr))
            {
                // Find returns null when no matrix has this name. That case adds no field message
                // here; it is caught only by the general null check further down.
                mcObjPassed.mcMatA = localMatList.Find(x => string.Compare(x.name, name) == 0);
            }
            else
            {
                // validationCheck clears valStr first, so each message added here belongs only to
                // the field just checked.
                errorStr = errorStr + "Matrix A: " + valStr;
            }

            // Typed names go through getPreparedNameString, while A's name comes directly from the
            // combo box items.
            name = MCExpression.getPreparedNameString(textBoxMatrixP.Text);
            if (validationCheck(name, ref valStr))
            {
                mcObjPassed.mcMatP = localMatList.Find(x => string.Compare(x.name, name) == 0) ?? new MCMat(name);
            }
            else
            {
                errorStr = errorStr + "Matrix P: " + valStr;
            }

            name = MCExpression.getPreparedNameString(textBoxMatrixL.Text);
            if (validationCheck(name, ref valStr))
            {
                mcObjPassed.mcMatL = localMatList.Find(x => string.Compare(x.name, name) == 0) ?? new MCMat(name);
            }
            else
            {
                errorStr = errorStr + "Matrix L: " + valStr;
            }

            name = MCExpression.getPreparedNameString(textBoxMatrixR.Text);
            if (validationCheck(name, ref valStr))
            {
                mcObjPassed.mcMatR = localMatList.Find(x => string.Compare(x.name, name) == 0) ?? new MCMat(name);
            }
            else
            {
                errorStr = errorStr + "Matrix R: " + valStr;
            }

            name = MCExpression.getPreparedNameString(textBoxDetA_Name.Text);
            // The length test comes first so that an empty name takes the branch below and is not
            // reported as an invalid name.
            if (name.Length > 0 && validationCheck(name, ref valStr))
            {
                mcObjPassed.detA = localScalarList.Find(x => string.Compare(x.name, name) == 0) ?? new MCScalar(name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            }
            else if (name.Length == 0)
            {
                // A default-constructed scalar still receives the determinant.
                // showActionWorkerResult stores detA in the list only when its name is not empty.
                mcObjPassed.detA = new MCScalar();
            }
            else
            {
                errorStr = errorStr + "Det. A: " + valStr;
            }
            // Catches an A that was not found and any field whose validation failed, since all of
            // these are left null.
            if (mcObjPassed.mcMatA == null || mcObjPassed.mcMatP == null || mcObjPassed.mcMatL == null || mcObjPassed.mcMatR == null || mcObjPassed.detA == null)
            {
                errorStr = errorStr + "\r\n" + "Es sind nicht alle Eingabefelder vollständig und korrekt ausgefüllt." + "\r\n";
            }
            // Fresh zero scalars serve as output holders for the determinants of P, L and R. They
            // are only displayed and never placed in the lists.
            mcObjPassed.detP = new MCScalar(0d);
            mcObjPassed.detL = new MCScalar(0d);
            mcObjPassed.detR = new MCScalar(0d);

            if (errorStr.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :" + "\r\n" + "\r\n" + errorStr, "Fehler");
                rc = false;
            }
            return rc;
        }

        /// <summary>
        /// One handler serves all four view buttons, and the sender decides where the name comes
        /// from. A name that is not in localMatList does nothing and shows no message. The data
        /// dialog is disposed after ShowDialog returns.
        /// </summary>
        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            string nameMat;
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                if ((Button)sender == buttonViewMatrixA)
                {
                    nameMat = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
                }
                else if ((Button)sender == buttonViewMatrixP)
                {
                    nameMat = MCExpression.getPreparedNameString(textBoxMatrixP.Text);
                }
                else if ((Button)sender == buttonViewMatrixL)
                {
                    nameMat = MCExpression.getPreparedNameString(textBoxMatrixL.Text);
                }
                else if ((Button)sender == buttonViewMatrixR)
                {
                    nameMat = MCExpression.getPreparedNameString(textBoxMatrixR.Text);
                }
                else
                {
                    nameMat = string.Empty;
                }
                if (nameMat.Length > 0)
                {
                    MCMat m = localMatList.Find(x => string.Compare(x.name, nameMat) == 0);
                    if (m != null)
                    {
                        MCWindowDefMatrixData d = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, m);
                        d.ShowDialog();
                        d.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Only comboBoxMatrixA is enabled or disabled here; the other controls stay as they are.
        /// MCTask.resetCtsAndToken is called on both paths. buttonAction_Click calls this with
        /// false before StartNew reads MCTask.cancellationToken, so the task receives the token as
        /// it is after this reset.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            comboBoxMatrixA.IsEnabled = isEn;

            if (isEn)
            {
                this.Cursor = orgCursor;
            }
            else
            {
                this.Cursor = Cursors.Wait;
            }

            MCTask.resetCtsAndToken();
        }
        /// <summary>
        /// When this returns true, every caller drops its action, and Window_Closing cancels the
        /// close.
        /// </summary>
        private bool questionForCancellation()
        {
            return MCTask.questionForCancellation(actionWorker_Task, string.Empty);
        }
        /// <summary>
        /// The order matters. Inputs are checked first, old results are cleared so they cannot be
        /// mistaken for new ones, the symbolic/numeric check runs, and only then is the UI disabled
        /// and the task started. A false result from symbolicNumericGegencheck returns before
        /// dialogIsEnabled(false), so the dialog stays usable.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCObjPassed mcObjPassed;

            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                if (!getDataItem(out mcObjPassed))
                {
                    return;
                }

                //vor Berechnung
                labelDetPValue.Content = string.Empty;
                labelDetAValue.Content = string.Empty;
                labelDetLValue.Content = string.Empty;
                labelDetRValue.Content = string.Empty;
                buttonViewMatrixP.Visibility = Visibility.Hidden;
                buttonViewMatrixL.Visibility = Visibility.Hidden;
                buttonViewMatrixR.Visibility = Visibility.Hidden;

                MCExpressionEval mcEE = new MCExpressionEval(localScalarList, localMatList, localFctList);

                if (mcObjPassed.mcMatA != null)
                {
                    if (!MCVarious.symbolicNumericGegencheck(mcEE, mcObjPassed.mcMatA))
                    {
                        return;
                    }
                }

                dialogIsEnabled(false);

                // The lambda captures mcObjPassed, and actionWorker runs on a thread-pool thread.
                // This handler returns at once, and the result arrives later through
                // showActionWorkerResult.
                actionWorker_Task = Task.Factory.StartNew(() => actionWorker(mcObjPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // Undoes a dialogIsEnabled(false) that may already have run before the exception.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }

        }
        /// <summary>
        /// Lets the worker call showActionWorkerResult on the UI thread through Dispatcher.Invoke.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);
        /// <summary>
        /// Runs on the UI thread and re-enables the dialog first on every path. On NO_ERROR, each
        /// result that passes MCVarious.validationCheck is placed in the local lists, and mcReg
        /// collects what each placement returns. The determinants are then shown and the view
        /// buttons become visible. EXCEPTION only shows the message. Any other code, USER_CANCELED
        /// included, clears the results. Only ERROR_SINGULARITY still shows det A.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed mcObjPassed)
        {
            try
            {
                dialogIsEnabled(true);
                MCOptions mo = MCOptions.getMainOptionElement();

                MCMat.MCMatError rc = MCMat.MCMatError.UNDEF;
                rc = mcObjPassed.rc;


                if (rc == MCMat.MCMatError.NO_ERROR)
                {
                    MCVarious.MCReg mcReg = new MCVarious.MCReg();
                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcObjPassed.mcMatP))
                    {
                        mcReg.Add(MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcObjPassed.mcMatP));
                    }
                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcObjPassed.mcMatL))
                    {
                        mcReg.Add(MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcObjPassed.mcMatL));
                    }
                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcObjPassed.mcMatR))
                    {
                        mcReg.Add(MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcObjPassed.mcMatR));
                    }
                    // An unnamed determinant, which comes from an empty name field, is shown but
                    // not stored as a variable.
                    if (mcObjPassed.detA.name.Length > 0)
                    {
                        if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcObjPassed.detA))
                        {
                            mcReg.Add(MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, mcObjPassed.detA));
                        }
                    }

                    //nach Berechnung
                    labelDetPValue.Content = mcObjPassed.detP.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                    labelDetAValue.Content = mcObjPassed.detA.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                    labelDetLValue.Content = mcObjPassed.detL.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                    labelDetRValue.Content = mcObjPassed.detR.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                    buttonViewMatrixP.Visibility = Visibility.Visible;
                    buttonViewMatrixL.Visibility = Visibility.Visible;
                    buttonViewMatrixR.Visibility = Visibility.Visible;

                    //sorgt für die Reaktivierung des Auswahlkästchens für Matrix A nach erfolgter Berechnung. Sonst hätte der Anwender die Auswahl gehabt, obwohl er auch Ok hier im Dialog hätte drücken können. Irritierend!
                    updateComboBoxMatrix();
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    MessageBox.Show("Exception aufgetreten!\r\n" + "\n" + "rc = [" + rc.ToString() + "]" + "\r\n" + "[" + mcObjPassed.excStr + "]", "Fehler");
                }
                else
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n" + "\n" + "rc = [" + rc.ToString() + "]" + "\r\n" + mcObjPassed.excStr, "Fehler aufgetreten!");
                    //für den Fall das die Berechnung fehlschlug, sollen die Buttons nicht sichtbar sein
                    labelDetPValue.Content = string.Empty;
                    labelDetAValue.Content = string.Empty;
                    labelDetLValue.Content = string.Empty;
                    labelDetRValue.Content = string.Empty;
                    buttonViewMatrixP.Visibility = Visibility.Hidden;
                    buttonViewMatrixL.Visibility = Visibility.Hidden;
                    buttonViewMatrixR.Visibility = Visibility.Hidden;
                    //nur Det A anzeigen, bei singulärer Matrix
                    if (rc == MCMat.MCMatError.ERROR_SINGULARITY)
                    {
                        labelDetAValue.Content = mcObjPassed.detA.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Runs on the background thread and touches no controls; it only fills mcObjPassed. The
        /// solver tolerance is taken from the main options. Any rc other than NO_ERROR gets a fixed
        /// message in excStr. A cancellation exception is mapped to USER_CANCELED, and any other
        /// exception to EXCEPTION.
        /// </summary>
        private void actionWorker(object obj_para)
        {
            MCObjPassed mcObjPassed = (MCObjPassed)obj_para;
            try
            {
                MCOptions mo;

                mo = MCOptions.getMainOptionElement();
                mcObjPassed.rc = MCMat.LU_Factorization(mcObjPassed.mcMatP, mcObjPassed.mcMatA, mcObjPassed.mcMatL, mcObjPassed.mcMatR, mcObjPassed.detP, mcObjPassed.detA, mcObjPassed.detL, mcObjPassed.detR, mo.toleranceForSolver);

                if (mcObjPassed.rc != MCMat.MCMatError.NO_ERROR)
                {
                    mcObjPassed.excStr = "Die LR-Zerlegung konnte nicht berechnet werden!";
                }
            }
            catch (Exception exc)
            {
                mcObjPassed.excStr = exc.Message;
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.USER_CANCELED : MCMat.MCMatError.EXCEPTION;
            }
            // This call sits outside the try, so the UI handler runs after both success and
            // exception. Invoke blocks the worker until showActionWorkerResult has finished.
            Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), mcObjPassed);
            return;
        }
        /// <summary>
        /// Empties only the working lists, so the caller's lists stay as they were, and
        /// DialogResult is not set. Escape also ends up here, with null event arguments, which this
        /// handler never reads.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Replaces the contents of the caller's lists with the local objects. The caller's list
        /// instances are kept, so references to them stay valid. Clearing the local lists
        /// afterwards empties only those lists; the objects now belong to the caller's lists.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
                foreach (MCScalar s in localScalarList)
                {
                    pOrgScalarList.Add(s);
                }
                foreach (MCMat m in localMatList)
                {
                    pOrgMatList.Add(m);
                }
                foreach (MCFct f in localFctList)
                {
                    pOrgFctList.Add(f);
                }
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                this.DialogResult = true;
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// F1 opens the help file at a keyword entry and returns, so it never falls through to the
        /// Escape check.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "LR-Zerlegung einer Matrix");
                return;
            }

            if (e.Key == Key.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Covers every way of closing, including the title bar, and also the Close calls in OK and
        /// Cancel. Those calls therefore run questionForCancellation a second time.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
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
