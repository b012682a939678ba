/*
 * Computes the length of a 3D vector in a dialog that works on private lists built from the
 * caller's scalar, matrix and function lists. The constructor fills the local lists with getCopy
 * of each original. The combo box offers only local matrices flagged as 3D vectors, and choosing
 * one sets mcMat and a default result name. The calculate button packs the vector, the name and
 * the symbolic flag into an MCObjPassed and runs actionWorker on a task. The worker calls
 * MCMat.length3D and hands the same object back through the Dispatcher to showActionWorkerResult,
 * which stores the new scalar locally. Only OK writes the local lists back to the caller, and each
 * action first asks questionForCancellation about the running task.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Threading.Tasks;

using System.ComponentModel;

namespace MCAnalysis
{
    /// <summary>
    /// Interaction logic for MCWindowOp3DVectorLen.xaml
    /// </summary>
    public partial class MCWindowOp3DVectorLen : System.Windows.Window
    {
        /// <summary>
        /// The caller's lists, kept by reference; they are read in the constructor and only
        /// rewritten in buttonOk_Click.
        /// </summary>
        List<MCScalar> pOrgScalarList;
        List<MCMat> pOrgMatList;
        List<MCFct> pOrgFctList;

        /// <summary>
        /// Working lists that the sub-dialogs and the worker read and change, so nothing reaches
        /// the caller until OK.
        /// </summary>
        List<MCScalar> localScalarList;
        List<MCMat> localMatList;
        List<MCFct> localFctList;

        /// <summary>
        /// The vector currently chosen in the combo box, or null when no matching entry is
        /// selected; buttonAction_Click does nothing while it is null.
        /// </summary>
        private MCMat mcMat;

        /// <summary>
        /// Carries the inputs to actionWorker and its result back to showActionWorkerResult. One
        /// instance is made per calculation, so the worker does not read the UI controls.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat mcMat_Passed;

            public string name;
            public bool symbolicChecked;

            public MCScalar mcScalar_Len;

            public MCMat.MCMatError rc;
            public string excStr;

            public MCObjPassed()
            {
                this.mcMat_Passed = null;

                this.name = String.Empty;
                this.symbolicChecked = false;

                this.mcScalar_Len = null;

                // rc starts as UNDEF, so an object that never went through length3D is not taken
                // for success.
                this.rc = MCMat.MCMatError.UNDEF;
                this.excStr = String.Empty;
            }
        }

        /// <summary>
        /// The task of the running calculation, handed to MCTask.questionForCancellation so actions
        /// can be held back while it runs.
        /// </summary>
        private Task actionWorker_Task;
        private Cursor orgCursor;

        public MCWindowOp3DVectorLen(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            // Programm-Icon
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);

            this.actionWorker_Task = null;
            // Remembered so dialogIsEnabled can restore this cursor after showing the wait cursor.
            this.orgCursor = this.Cursor;

            this.buttonViewResult.Visibility = System.Windows.Visibility.Hidden;

            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();

            this.textBoxLenName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxLenName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxLenName.Text = @"len";

            // A null list is skipped and leaves its local list empty.
            if (pOrgScalarList != null)
            {
                foreach (MCScalar ms in pOrgScalarList)
                {
                    localScalarList.Add(ms.getCopy());
                }
            }

            if (pOrgMatList != null)
            {
                foreach (MCMat mm in pOrgMatList)
                {
                    localMatList.Add(mm.getCopy());
                }
            }

            if (pOrgFctList != null)
            {
                foreach (MCFct mf in pOrgFctList)
                {
                    localFctList.Add(mf.getCopy());
                }
            }

            this.buttonViewResult.Visibility = System.Windows.Visibility.Hidden;
            this.labelEqual.Visibility = System.Windows.Visibility.Hidden;
            this.labelLenValue.Visibility = System.Windows.Visibility.Hidden;
            this.labelLenValue.Content = String.Empty;
        }
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Selecting index 0 raises comboBoxVector_SelectionChanged, which sets mcMat, the label
        /// and the default result name for the first vector.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.updateComboBoxVector();
                this.comboBoxVector.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Rebuilds the items from localMatList after the lists may have changed, then selects the
        /// previous entry again by its name. Changing the items or the selection raises
        /// SelectionChanged, which overwrites textBoxLenName, so callers save and restore that text
        /// around this call.
        /// </summary>
        private void updateComboBoxVector()
        {
            string str = this.comboBoxVector.SelectedItem?.ToString() ?? String.Empty;

            this.comboBoxVector.Items.Clear();
            foreach (MCMat mm in this.localMatList)
            {
                if (mm.is3dVector)
                {
                    this.comboBoxVector.Items.Add(mm.name);
                }
            }

            this.comboBoxVector.SelectedItem = str;
        }

        private void comboBoxVector_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                string str = this.comboBoxVector.SelectedItem?.ToString() ?? String.Empty;

                // The matrix dialog works on the local lists and may add or change vectors. After
                // OK the combo box is rebuilt and the typed result name is put back.
                MCWindowDefMatrix windowDefMat = new MCWindowDefMatrix(localScalarList, localMatList, localFctList, str);
                if (windowDefMat.ShowDialog() == true)
                {
                    string str_value = this.textBoxLenName.Text;

                    this.updateComboBoxVector();
                    this.textBoxLenName.Text = str_value;
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private void comboBoxVector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Cleared first so an empty or unmatched selection leaves no stale vector for the
                // next calculation.
                this.mcMat = null;

                if (this.comboBoxVector.SelectedItem is null)
                    return;

                string str = this.comboBoxVector.SelectedItem.ToString();
                this.mcMat = this.localMatList.Find(x => String.Compare(x.name, str) == 0);
                if (this.mcMat != null)
                {
                    string str_tmp = MCExpression.limitedOnEPSL(mcMat.name, 4);
                    // In WPF label content a single underscore marks an access key and is not
                    // shown, so it is doubled. For example, v_1 becomes v__1 and displays as v_1.
                    str_tmp = str_tmp.Replace("_", "__");

                    this.labelLen.Content = $"Len( {str_tmp} )";

                    // The default result name is the vector name with a prefix, so vector a gives
                    // len_a. Any result button shown for an earlier vector is hidden.
                    this.textBoxLenName.Text = @"len_" + this.mcMat.name;
                    this.buttonViewResult.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Checks only that isValidName accepts the name; on failure the reason in strRC is shown
        /// and false is returned.
        /// </summary>
        private bool validationCheck(MCScalar cp)
        {
            string strRC = String.Empty;
            bool check = true;

            if (MCExpression.MCRC.OK != MCExpression.isValidName(cp.name, ref strRC))
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + strRC, "Fehler");
                check = false;
            }

            return check;
        }

        /// <summary>
        /// Builds a scalar that holds only the prepared name from the text box; it is used for
        /// validation and lookup, not as the result.
        /// </summary>
        private MCScalar getDataItem()
        {
            MCScalar cp = new MCScalar
            {
                name = MCExpression.getPreparedNameString(this.textBoxLenName.Text)
            };

            return cp;
        }

        private void buttonViewVector_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                string str = this.comboBoxVector.SelectedItem?.ToString() ?? String.Empty;
                MCMat mm = this.localMatList.Find(x => String.Compare(x.name, str) == 0);
                if (mm != null)
                {
                    MCWindowDefMatrixData wDefMatData = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, mm);
                    wDefMatData.ShowDialog();
                    wDefMatData.Dispose();
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private void buttonViewResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                MCScalar tmpItem = this.getDataItem();
                if (this.validationCheck(tmpItem) == false)
                    return;

                // The result is looked up by the name now in the text box. If that name was edited
                // after calculating, or nothing was calculated, nothing is shown.
                MCScalar dp = localScalarList.Find(x => String.Compare(x.name, tmpItem.name) == 0);
                if (dp is null)
                    return;

                MCOptions mcOption = MCOptions.getMainOptionElement();

                string strTitle = "Länge " + dp.name;
                MCWindowDefFctResultFunction winDispRes = new MCWindowDefFctResultFunction(dp.getStringValue(MCOptions.MCPrecision.DISPLAY));
                winDispRes.Title = strTitle;
                winDispRes.ShowDialog();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Locks the inputs and shows the wait cursor while the worker runs, and undoes both
        /// afterwards. Each call also runs MCTask.resetCtsAndToken, and in buttonAction_Click this
        /// happens before StartNew reads MCTask.cancellationToken.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            this.comboBoxVector.IsEnabled = isEn;
            this.checkBoxSymbolic.IsEnabled = isEn;

            this.Cursor = isEn ? this.orgCursor : Cursors.Wait;

            MCTask.resetCtsAndToken();
        }

        private bool questionForCancellation()
        {
            return MCTask.questionForCancellation(this.actionWorker_Task);
        }

        /// <summary>
        /// Starts a calculation only with a chosen vector and a valid result name. It clears any
        /// earlier result display and runs symbolicNumericGegencheck on the vector, returning if
        /// that fails. It then starts actionWorker on a task with the dialog disabled.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                MCScalar rcLen = new MCScalar();
                MCOptions mcOption = MCOptions.getMainOptionElement();

                if (this.mcMat is null)
                    return;

                MCScalar cp = this.getDataItem();
                if (this.validationCheck(cp))
                {
                    string name = cp.name;

                    this.buttonViewResult.Visibility = System.Windows.Visibility.Hidden;
                    this.labelEqual.Visibility = System.Windows.Visibility.Hidden;
                    this.labelLenValue.Visibility = System.Windows.Visibility.Hidden;
                    this.labelLenValue.Content = String.Empty;

                    MCExpressionEval mcExpEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
                    if (this.mcMat != null &&
                        !MCVarious.symbolicNumericGegencheck(mcExpEval, this.mcMat))
                        return;

                    MCObjPassed passed = new MCObjPassed
                    {
                        mcMat_Passed = this.mcMat,
                        name = name,
                        symbolicChecked = this.checkBoxSymbolic.IsChecked == true,
                    };

                    this.dialogIsEnabled(false);
                    this.actionWorker_Task = Task.Factory.StartNew(() => actionWorker(passed), MCTask.cancellationToken);
                }
            }
            catch (Exception exc)
            {
                // If starting fails, the dialog is enabled again, because no worker will call
                // showActionWorkerResult.
                this.dialogIsEnabled(true);
                this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);
        /// <summary>
        /// Runs on the UI thread after the worker ends and first re-enables the dialog. On OK the
        /// scalar, if it passes validation, is placed in the local lists and its value is shown.
        /// The view button and the equals label appear only for symbolic results. Any other code
        /// shows a message box.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed mcObjPassed)
        {
            try
            {
                this.dialogIsEnabled(true);
                MCOptions mcOption = MCOptions.getMainOptionElement();
                MCScalar newScal = mcObjPassed.mcScalar_Len;

                MCMat.MCMatError rc = MCMat.MCMatError.UNDEF;
                rc = mcObjPassed.rc;
                if (MCMat.MCMatError.OK == rc)
                {
                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, newScal))
                    {
                        MCVarious.managingResultDataStd mRDS = MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, newScal);
                        // Saving and restoring the name stops the rebuilt combo box's
                        // SelectionChanged from replacing it with the default len_ name.
                        if (mRDS.matListChanged)
                        {
                            string _str = this.textBoxLenName.Text;

                            this.updateComboBoxVector();
                            this.textBoxLenName.Text = _str;
                        }

                        if (mcObjPassed.symbolicChecked == true)
                        {
                            this.buttonViewResult.Visibility = System.Windows.Visibility.Visible;
                            this.labelEqual.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            this.buttonViewResult.Visibility = System.Windows.Visibility.Hidden;
                            this.labelEqual.Visibility = System.Windows.Visibility.Hidden;
                        }

                        this.labelLenValue.Visibility = System.Windows.Visibility.Visible;
                        this.labelLenValue.Content = newScal.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                    }
                }
                else
                {
                    if (MCMat.MCMatError.EXCEPTION == rc)
                    {
                        MessageBox.Show("Exception aufgetreten!\r\n\n" +
                                        "rc = [" + rc.ToString() + "]\r\n" +
                                        "[" + mcObjPassed.excStr + "]", "Fehler");
                    }
                    else
                    {
                        // Non-exception codes, CANCELED among them, also remove any local scalar
                        // that has the result's name.
                        MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\n" +
                                        "rc = [" + rc.ToString() + "]\r\n" +
                                        mcObjPassed.excStr, "Fehler aufgetreten!");

                        if (newScal != null)
                        {
                            MCScalar temS = localScalarList.Find(x => String.Compare(x.name, newScal.name) == 0);
                            if (temS != null)
                                localScalarList.Remove(temS);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
                return;
            }
        }

        /// <summary>
        /// Runs on a worker thread and reads only the passed object and the local lists. length3D
        /// fills the scalar passed by ref. The simplifier is created only in symbolic mode, and
        /// null is passed otherwise. A symbolic OK result has its string value passed through
        /// checkPlausibility.
        /// </summary>
        private void actionWorker(object obj_para)
        {
            MCObjPassed passed = (MCObjPassed)obj_para;

            try
            {
                string strName = passed.name;
                MCMat mcMat_Passed = passed.mcMat_Passed;

                MCExpressionSimplify mcExpSim = (passed.symbolicChecked) ? new MCExpressionSimplify(localScalarList, localMatList, localFctList) : null;

                passed.mcScalar_Len = new MCScalar(strName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                passed.rc = MCMat.length3D(mcMat_Passed, ref passed.mcScalar_Len, mcExpSim);
                if (passed.rc == MCMat.MCMatError.OK)
                {
                    if (mcExpSim != null &&
                        passed.mcScalar_Len != null)
                    {
                        MCExpressionPlausibility mcExpPlb = new MCExpressionPlausibility(mcExpSim, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                        passed.mcScalar_Len.str_value = mcExpPlb.checkPlausibility(passed.mcScalar_Len.str_value);
                    }
                }
#pragma warning disable CA1031
            }
            catch (Exception exc)
#pragma warning restore CA1031
            {
                passed.excStr = exc.Message;
                // Cancellation gets its own code, so showActionWorkerResult shows the exception
                // box only for EXCEPTION.
                passed.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.CANCELED : MCMat.MCMatError.EXCEPTION;
            }

            // Reached after both success and failure, so the dialog is always re-enabled. Invoke
            // waits until the UI thread has handled the result.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(this.showActionWorkerResult), passed);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                // Cancel discards only the working lists and leaves the caller's lists as they
                // were.
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                // The originals are cleared before refilling, so they end up holding exactly the
                // local items. Clearing the local lists afterwards does not remove those items
                // from the originals.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (MCScalar ms in localScalarList)
                {
                    this.pOrgScalarList.Add(ms);
                }

                foreach (MCMat mm in localMatList)
                {
                    this.pOrgMatList.Add(mm);
                }

                foreach (MCFct mf in localFctList)
                {
                    this.pOrgFctList.Add(mf);
                }

                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Länge eines Vektors");
            }
            else
            {
                // Escape goes through the cancel path, so local changes are dropped.
                if (e.Key == Key.Escape)
                    this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Also covers closing from the title bar: the close is cancelled when
        /// questionForCancellation returns true.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    e.Cancel = true;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
    }
}
