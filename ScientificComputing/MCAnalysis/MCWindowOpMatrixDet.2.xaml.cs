/*
 * Computes the determinant of a chosen square matrix in a background task and stores it as a named
 * scalar. The constructor works on copies of the caller's scalar, matrix and function lists, and
 * every edit and result placement goes into those copies. OK replaces the contents of the caller's
 * lists with the copies; Cancel throws them away. buttonAction_Click packs the inputs into an
 * MCObjPassed, disables the controls and starts actionWorker. The worker fills in rc and excStr,
 * then returns to the UI thread through showActionWorkerResult. Each handler that changes state
 * first asks MCTask.questionForCancellation about the running task and returns early when it
 * answers true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using System.ComponentModel;

namespace MCAnalysis
{
    public partial class MCWindowOpMatrixDet : Window
    {
        /// <summary>
        /// Signature used with Dispatcher.Invoke so the worker can run showActionWorkerResult on
        /// the UI thread.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// One instance per calculation, created in buttonAction_Click, filled in by actionWorker
        /// and read by showActionWorkerResult, so no dialog field is written from the worker
        /// thread.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat mcMat_Passed;
            public MCMat.MCMatDetAlg algDet;
            /// <summary>
            /// Passed by ref to MCMat.determinant, so the instance read afterwards may not be the
            /// one created in buttonAction_Click.
            /// </summary>
            public MCScalar mcScalar_Det;
            /// <summary>
            /// Stays UNDEF until the worker sets it. Codes other than SUCCESS and EXCEPTION fall
            /// into the generic error message.
            /// </summary>
            public MCMat.MCMatError rc;
            public String excStr;

            public MCObjPassed()
            {
                mcMat_Passed = null;
                mcScalar_Det = null;
                algDet = MCMat.MCMatDetAlg.DET_TYPE_SYMBOLIC;
                rc = MCMat.MCMatError.UNDEF;
                excStr = String.Empty;
            }
        };

        /// <summary>
        /// The caller's lists, touched only in buttonOk_Click.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        /// <summary>
        /// Working copies that the sub-dialogs, the combo box and result placement operate on.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        /// <summary>
        /// A reference into localMatList, not a copy. It is set by comboBoxMatrix_SelectionChanged
        /// and stays null when no matrix is selected.
        /// </summary>
        private MCMat mcMat;
        /// <summary>
        /// Cast straight from the method combo index, so the item order added in the constructor
        /// must match the enum's integer values.
        /// </summary>
        private MCMat.MCMatDetAlg algDet;
        /// <summary>
        /// Null before the first run and passed to MCTask.questionForCancellation on every guarded
        /// action.
        /// </summary>
        private Task actionWorker_Task;
        /// <summary>
        /// Restored by dialogIsEnabled(true) after the wait cursor.
        /// </summary>
        private System.Windows.Input.Cursor orgCursor;

        public MCWindowOpMatrixDet(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            this.InitializeComponent();

            this.Icon = BitmapFrame.Create(new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute));

            actionWorker_Task = null;
            this.orgCursor = this.Cursor;

            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;
            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();
            this.mcMat = null;
            if (pOrgScalarList != null)
            {
                foreach (MCScalar ele in pOrgScalarList)
                {
                    // Copies keep the caller's objects unchanged until OK, so Cancel can discard
                    // everything.
                    localScalarList.Add(ele.getCopy()); // Kopie!
                }
            }
            if (pOrgMatList != null)
            {
                foreach (MCMat ele in pOrgMatList)
                {
                    localMatList.Add(ele.getCopy()); // Kopie!
                }
            }
            if (pOrgFctList != null)
            {
                foreach (MCFct ele in pOrgFctList)
                {
                    localFctList.Add(ele.getCopy()); // Kopie!
                }
            }

            this.textBoxDetName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxDetName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            // Placeholder name; it is replaced by "det_<matrix>" once a matrix is selected.
            this.textBoxDetName.Text = "det";

            // Index order matters: index i becomes enum value i in
            // comboBoxDetMethod_SelectionChanged, and index 3 is the symbolic entry tied to
            // checkBoxSymbolic.
            this.comboBoxDetMethod.Items.Add("automatische numerische Auswahl");
            this.comboBoxDetMethod.Items.Add("rekursives (Definitions-)Verfahren");
            this.comboBoxDetMethod.Items.Add("LR-Zerlegung");
            this.comboBoxDetMethod.Items.Add("symbolisches Verfahren");

            // Both controls only make sense after a symbolic result exists.
            this.labelEqualSymbolic.Visibility = Visibility.Hidden;
            this.buttonViewResult.Visibility = Visibility.Hidden;
        }

        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                updateComboBoxMatrix();
                // Setting the index raises comboBoxMatrix_SelectionChanged, which sets mcMat and
                // the default result name.
                this.comboBoxMatrix.SelectedIndex = 0;
                this.comboBoxDetMethod.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }

        }

        /// <summary>
        /// Lists only square matrices and then tries to reselect the previous item by name.
        /// Reselecting reruns comboBoxMatrix_SelectionChanged, which overwrites textBoxDetName, so
        /// callers save and restore that text around this call.
        /// </summary>
        private void updateComboBoxMatrix()
        {
            // Captured before Clear, because clearing drops the selection.
            String selectedItem = comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;
            this.comboBoxMatrix.Items.Clear();
            foreach (MCMat ele in this.localMatList)
            {
                if (ele.isQuadratic()) this.comboBoxMatrix.Items.Add(ele.name);
            }
            this.comboBoxMatrix.SelectedItem = selectedItem;
        }

        private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if(questionForCancellation()) return;
                String matName = this.comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;
                // The definition dialog edits the local lists, so matrices may be added, removed
                // or reshaped, and the combo box has to be rebuilt afterwards.
                MCWindowDefMatrix wnd = new MCWindowDefMatrix(this.localScalarList, this.localMatList, this.localFctList, matName);
                if (wnd.ShowDialog() == true)
                {
                    String detMatName = this.textBoxDetName.Text; // Namen sichern!
                    updateComboBoxMatrix();
                    this.textBoxDetName.Text = detMatName; // Namen wiederherstellen.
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
                if (comboBoxMatrix.SelectedItem == null) return;
                string matName = this.comboBoxMatrix.SelectedItem.ToString();
                // Culture-sensitive, case-sensitive comparison. Find returns the first match or
                // null.
                this.mcMat = this.localMatList.Find(x => String.Compare(x.name, matName) == 0); // Zeiger oder null
                if (mcMat != null)
                {
                    String matStr = MCExpression.limitedOnEPSL(mcMat.name, 4);
                    // A WPF Label treats a single underscore as an access-key marker, so doubling
                    // it shows the name literally; for example "A_1" is displayed as "A_1" rather
                    // than "A1".
                    matStr = matStr.Replace("_", "__");
                    this.labelDet.Content = @"Det( " + matStr + @" )";
                    this.labelDetValue.Content = String.Empty;
                    // Default result name, e.g. matrix "A" gives "det_A".
                    this.textBoxDetName.Text = "det_" + mcMat.name;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void comboBoxDetMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A null selection falls back to index 0.
                algDet = (MCMat.MCMatDetAlg)(((comboBoxDetMethod.SelectedItem != null) ? this.comboBoxDetMethod.SelectedIndex : 0));
                // Keeps the checkbox in line with the chosen method. Setting IsChecked to the
                // value it already has raises no event, so the pairing with
                // checkBoxSymbolic_Checked does not loop.
                if (algDet == MCMat.MCMatDetAlg.DET_TYPE_SYMBOLIC) this.checkBoxSymbolic.IsChecked = true;
                else this.checkBoxSymbolic.IsChecked = false;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void checkBoxSymbolic_Checked(object sender, RoutedEventArgs e)
        {
            // Checking forces the symbolic method (index 3). Unchecking resets to index 0 only
            // when index 3 is current, so choosing index 2 (which unchecks the box) stays at 2.
            if (this.checkBoxSymbolic.IsChecked == true) this.comboBoxDetMethod.SelectedIndex = 3;
            else if (this.comboBoxDetMethod.SelectedIndex == 3) this.comboBoxDetMethod.SelectedIndex = 0;
        }

        private void checkBoxSymbolic_Unchecked(object sender, RoutedEventArgs e)
        {
            // Both checkbox events share one handler, which branches on IsChecked.
            this.checkBoxSymbolic_Checked(sender, e);
        }

        /// <summary>
        /// Validates only the result name. On failure it shows the validation message and returns
        /// false.
        /// </summary>
        private bool validationCheck(MCScalar cp)
        {
            String msg = String.Empty;
            Boolean ret = true;

            if (MCExpression.isValidName(cp.name, ref msg, null, 16) != MCExpression.MCValidationNameCheckResult.IS_OK)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + msg, "Fehler");
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// The returned scalar carries only the prepared name from the text box; it serves as the
        /// name source and as the lookup key.
        /// </summary>
        private MCScalar getDataItem()
        {
            MCScalar dataItem = new MCScalar { name = MCExpression.getPreparedNameString(this.textBoxDetName.Text) };

            return dataItem;
        }

        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(questionForCancellation()) return;
                if (this.comboBoxMatrix.SelectedItem != null)
                {
                    string matName = this.comboBoxMatrix.SelectedItem.ToString();
                    MCMat mcMat = this.localMatList.Find(x => String.Compare(x.name, matName) == 0); // Zeiger oder null
                    if (mcMat != null)
                    {
                        MCWindowDefMatrixData wnd = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, mcMat);
                        wnd.ShowDialog();
                        wnd.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonViewResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(questionForCancellation()) return;
                MCOptions.getMainOptionElement();
                MCScalar dataItem = getDataItem();
                MCScalar mcScalar = this.localScalarList.Find(x => String.Compare(x.name, dataItem.name) == 0); // Zeiger oder null
                // With no stored result of that name, the dialog silently does nothing.
                if (mcScalar == null) return;
                MCWindowDefFctResultFunction wnd = new MCWindowDefFctResultFunction(mcScalar.getStringValue(MCOptions.MCPrecision.DISPLAY));
                wnd.Title = "Determinante " + mcScalar.name;
                wnd.ShowDialog();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Also resets the MCTask cancellation source. buttonAction_Click calls this before reading
        /// MCTask.cancellationToken, so each task starts with a fresh token.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            this.comboBoxMatrix.IsEnabled = isEn;
            this.comboBoxDetMethod.IsEnabled = isEn;
            this.checkBoxSymbolic.IsEnabled = isEn;
            this.Cursor = isEn ? this.orgCursor : System.Windows.Input.Cursors.Wait;
            MCTask.resetCtsAndToken();
        }

        private Boolean questionForCancellation()
        {
            return MCTask.questionForCancellation(actionWorker_Task, string.Empty);
        }

        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCObjPassed objPassed;
            try
            {
                if(questionForCancellation()) return;
                MCOptions.getMainOptionElement();
                // Nothing to compute without a selected matrix.
                if (this.mcMat == null) return;
                MCScalar dataItem = getDataItem();

                if (validationCheck(dataItem))
                {
                    // Starts as a real intermediate scalar; the determinant call may replace it.
                    MCScalar mcScalarRes = new MCScalar(dataItem.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    this.labelDetValue.Content = String.Empty;
                    // Clears the previous result before a new run.
                    this.labelEqualSymbolic.Visibility = Visibility.Hidden;
                    this.buttonViewResult.Visibility = Visibility.Hidden;
                    MCExpressionEval mcEvalAlg = new MCExpressionEval(localScalarList, localMatList, localFctList);
                    // Stops here when MCVarious.symbolicNumericGegencheck returns false for the
                    // matrix.
                    if (mcMat != null && !MCVarious.symbolicNumericGegencheck(mcEvalAlg, mcMat)) return;
                    objPassed = new MCObjPassed();
                    objPassed.mcMat_Passed = this.mcMat;
                    objPassed.mcScalar_Det = mcScalarRes;
                    objPassed.algDet = this.algDet;
                    dialogIsEnabled(false);
                    // The lambda captures objPassed. The task writes to it, and the UI only reads
                    // it again inside showActionWorkerResult.
                    actionWorker_Task = Task.Factory.StartNew(() => actionWorker(objPassed), MCTask.cancellationToken);
                }
            }
            catch (Exception exc)
            {
                // Re-enables the controls in case the exception came after they were disabled.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        private void showActionWorkerResult(MCObjPassed objPassed)
        {
            try
            {
                // Re-enables the controls before any result handling, so they are restored even
                // when the result is rejected or an error box is shown.
                this.dialogIsEnabled(true);
                MCOptions.getMainOptionElement();
                MCScalar mcScalarRes = objPassed.mcScalar_Det;
                MCMat.MCMatError rc = objPassed.rc;

                if (rc == MCMat.MCMatError.SUCCESS)
                {
                    // The name is checked against all three local lists before the scalar is
                    // inserted.
                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcScalarRes))
                    {   // Ergebnisvariable wird schon mal in Programm übernommen!!!
                        // Placing the scalar can change the matrix list, so the combo box is
                        // rebuilt while the typed name is kept.
                        if (MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, mcScalarRes).matListChanged)
                        {
                            String str = this.textBoxDetName.Text; // Namen sichern!
                            updateComboBoxMatrix();
                            this.textBoxDetName.Text = str; // Namen wiederherstellen.
                        }
                        // The symbolic result string can be long, so it also gets a full view
                        // through buttonViewResult.
                        if (objPassed.algDet == MCMat.MCMatDetAlg.DET_TYPE_SYMBOLIC)
                        {
                            this.labelEqualSymbolic.Visibility = Visibility.Visible;
                            this.buttonViewResult.Visibility = Visibility.Visible;
                        }
                        this.labelDetValue.Content = mcScalarRes.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                    }
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    MessageBox.Show("Exception aufgetreten!\r\n\nrc = [" + rc.ToString() + "]\r\n[" + objPassed.excStr + "]", "Fehler");
                }
                else
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rc.ToString() + "]\r\n" + objPassed.excStr, "Fehler aufgetreten!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It reads the local lists through the simplifier while the
        /// input controls are disabled.
        /// </summary>
        private void actionWorker(object obj_para)
        {
            MCObjPassed objPassed = (MCObjPassed)obj_para;
            try
            {
                MCOptions opt = MCOptions.getMainOptionElement();
                MCExpressionSimplify exprSim = null;
                // A simplifier is built only for the symbolic method; the numeric methods receive
                // null.
                if (objPassed.algDet == MCMat.MCMatDetAlg.DET_TYPE_SYMBOLIC)
                {
                    exprSim = new MCExpressionSimplify(localScalarList, localMatList, localFctList);
                }

                objPassed.rc = MCMat.determinant(objPassed.mcMat_Passed, ref objPassed.mcScalar_Det, objPassed.algDet, opt.toleranceForDeterminant, exprSim, 0);

                // The default failure text; a caught exception replaces it with the exception
                // message.
                if (objPassed.rc != MCMat.MCMatError.SUCCESS) objPassed.excStr = "Die Operation konnte nicht durchgeführt werden!";
                else
                {
                    if (exprSim != null)
                    {
                        MCExpressionPlausibility exprPlausibility = new MCExpressionPlausibility(exprSim, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                        // The symbolic result string is rewritten by the plausibility check before
                        // it reaches the UI.
                        objPassed.mcScalar_Det.str_value = exprPlausibility.checkPlausibility(objPassed.mcScalar_Det.getStringValue(MCOptions.MCPrecision.DISPLAY));
                    }
                }
            }
            catch (Exception exc)
            {
                objPassed.excStr = exc.Message;
                // A cancellation becomes WORK_CANCELLED, which showActionWorkerResult reports
                // through its generic error branch.
                objPassed.rc = (MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.WORK_CANCELLED : MCMat.MCMatError.EXCEPTION);
            }
            // Placed after the try so that both successful runs and caught failures reach the UI.
            // Invoke blocks this thread until the UI handler returns.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(this.showActionWorkerResult), objPassed);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(questionForCancellation()) return;
                // Discards the working copies; the caller's lists keep their original contents and
                // DialogResult stays unset.
                this.localScalarList.Clear();
                this.localMatList.Clear();
                this.localFctList.Clear();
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
                if(questionForCancellation()) return;
                // Replaces the caller's list contents with the local objects themselves, not with
                // new copies.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
                foreach (MCScalar ele in this.localScalarList)
                {
                    pOrgScalarList.Add(ele);
                }
                foreach (MCMat ele in this.localMatList)
                {
                    pOrgMatList.Add(ele);
                }
                foreach (MCFct ele in this.localFctList)
                {
                    pOrgFctList.Add(ele);
                }
                // Clearing the local lists afterwards does not affect the caller's lists, which
                // now hold the same elements.
                this.localScalarList.Clear();
                this.localMatList.Clear();
                this.localFctList.Clear();
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Determinante einer Matrix");
            }
            else if (e.Key == Key.Escape) this.buttonCancel_Click(sender, null);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Also covers closing from the title bar: the close is vetoed while
                // questionForCancellation returns true.
                if (this.questionForCancellation())
                    e.Cancel = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

    }
}
