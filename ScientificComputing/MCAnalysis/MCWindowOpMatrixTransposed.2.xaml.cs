/*
 * A WPF dialog that computes the transpose of one matrix chosen by name and stores the result
 * under a name the user can edit. The constructor fills working lists with getCopy results of the
 * caller's scalars, matrices and functions, and every later step works on those lists. Choosing a
 * matrix sets mcMat and proposes a result name. The action button checks that name and starts a
 * task; the worker calls MCMat.transpose and hands the MCObjPassed carrier back to the UI thread,
 * where the result is added to the working list. OK writes the working lists back into the
 * caller's lists, Cancel drops them, and every handler first asks MCTask whether a task is still
 * running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCAnalysis
{
    /// <summary>
    /// Interaction logic for MCWindowOpMatrixTransposed.xaml
    /// </summary>
    public partial class MCWindowOpMatrixTransposed : Window
    {
        /// <summary>
        /// References to the caller's lists. Only buttonOk_Click writes into them, and it does so
        /// by replacing their contents.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working lists filled in the constructor. Sub-dialogs, validation and result placement
        /// all use these, so nothing reaches the caller before OK.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;

        /// <summary>
        /// Matrix currently selected in comboBoxMatrix, found by name in localMatList. It stays
        /// null until a selection matches, and buttonAction_Click returns at once while it is null.
        /// </summary>
        private MCMat mcMat;
        /// <summary>
        /// Handle of the last transpose task, null before the first run. questionForCancellation
        /// passes it to MCTask so handlers can refuse to act while it runs.
        /// </summary>
        private Task? actionWorker_Task;
        /// <summary>
        /// Cursor captured at construction so dialogIsEnabled can restore it after showing the wait
        /// cursor.
        /// </summary>
        private Cursor orgCursor;

        /// <summary>
        /// Carries input and output between the UI thread and the worker. The worker writes rc and
        /// excStr, and showActionWorkerResult reads them back on the UI thread.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat mcMat_Passed;
            public MCMat mcMat_T;

            public MCMat.MCMatError rc;
            public string excStr;

            public MCObjPassed()
            {
                this.mcMat_Passed = null;
                this.mcMat_T = null;

                // UNDEF holds only until actionWorker assigns either the transpose result or an
                // exception code.
                this.rc = MCMat.MCMatError.UNDEF;
                this.excStr = string.Empty;
            }
        }

        /// <summary>
        /// Each list argument may be null; a null list just leaves the matching working list empty.
        /// </summary>
        public MCWindowOpMatrixTransposed(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            Uri url = new Uri("pack://application:,,,/MCAna_Icon28.png");
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(url);

            actionWorker_Task = null;
            orgCursor = this.Cursor;

            // Stays hidden until a transposition has succeeded, so the user cannot open a result
            // that does not exist yet.
            this.buttonViewTransposed.Visibility = Visibility.Hidden;

            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;
            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();

            if (pOrgScalarList != null)
            {
                foreach (MCScalar scalar in pOrgScalarList)
                {
                    localScalarList.Add(scalar.getCopy());
                }
            }
            if (pOrgMatList != null)
            {
                foreach (MCMat matrix in pOrgMatList)
                {
                    localMatList.Add(matrix.getCopy());
                }
            }
            if (pOrgFctList != null)
            {
                foreach (MCFct function in pOrgFctList)
                {
                    localFctList.Add(function.getCopy());
                }
            }

            textBoxTransposedName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxTransposedName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
        }

        private void showStdExceptionMessage(System.Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Setting index 0 raises comboBoxMatrix_SelectionChanged, which sets mcMat and the
        /// proposed result name for the first matrix.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                updateComboBoxMatrix();

                this.comboBoxMatrix.SelectedIndex = 0;
            }
            catch (System.Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Rebuilds the items from localMatList names and restores the previous selection by name.
        /// The result name is saved first and written back last because reselecting raises
        /// SelectionChanged, which would overwrite it with the proposed "_T" name.
        /// </summary>
        private void updateComboBoxMatrix()
        {
            string mcStrTransposedName =
                this.textBoxTransposedName.Text;

            string mcStrSelectedItem =
                this.comboBoxMatrix.SelectedItem?.ToString();

            // Clearing the items also clears the selection, which is why the selected name is read
            // beforehand.
            this.comboBoxMatrix.Items.Clear();

            foreach (MCMat co in localMatList)
            {
                this.comboBoxMatrix.Items.Add(co.name);
            }

            this.comboBoxMatrix.SelectedItem = mcStrSelectedItem;

            this.textBoxTransposedName.Text = mcStrTransposedName;
        }

        /// <summary>
        /// Opens the matrix definition dialog on the working lists for the selected name (an empty
        /// name if nothing is selected). The combo box is rebuilt only when that dialog returns
        /// true, so new or renamed matrices show up.
        /// </summary>
        private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                string matrixName = this.comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;
                MCWindowDefMatrix mCWindowDefMatrixData =
                    new MCWindowDefMatrix(
                        localScalarList,
                        localMatList,
                        localFctList,
                        matrixName);

                if (mCWindowDefMatrixData.ShowDialog().GetValueOrDefault())
                {
                    updateComboBoxMatrix();
                }
            }
            catch (System.Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void comboBoxMatrix_SelectionChanged(
            object sender, 
            SelectionChangedEventArgs e)
        {
            try
            {
                if (this.comboBoxMatrix.SelectedItem == null)
                {
                    return;
                }

                string strSelectedMatName =
                    this.comboBoxMatrix.SelectedItem.ToString();

                // string.Compare without options is case-sensitive and uses the current culture,
                // so "a" does not match "A".
                mcMat = 
                    localMatList.Find(x => string.Compare(x.name, strSelectedMatName) == 0);
                if (mcMat != null)
                { 
                string limitedName = MCExpression.limitedOnEPSL(mcMat.name, 4);
                // A WPF label treats a single underscore as an access-key marker. Doubling it
                // shows the underscore itself: a name "A_1" produces the content "Tp( A__1 ) =",
                // which displays as "Tp( A_1 ) =".
                limitedName = limitedName.Replace("_", "__");
                this.labelTransposed.Content =
                    "Tp( " + limitedName +" ) =";
                
                // Proposes the result name; for example, matrix "M" gives "M_T".
                this.textBoxTransposedName.Text = mcMat.name + "_T";
                }
            }
            catch (System.Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Checks only the result name through MCExpression.isValidName. Any outcome other than
        /// IS_OK shows the returned message and gives false.
        /// </summary>
        private bool validationCheck(MCMat cp)
        {
            string errMsg = string.Empty;
            bool rval = true;

            MCExpression.MCValidationNameCheckResult rc =
                MCExpression.isValidName(
                    cp.name,
                    ref errMsg,
                    null,
                    16);
            if (rc != MCExpression.MCValidationNameCheckResult.IS_OK)
            {
                string msg = "Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errMsg;

                MessageBox.Show(
                    msg,
                    "Fehler");
                rval = false;
            }

            return rval;
        }

        /// <summary>
        /// Only the name is filled in, taken from the text box after getPreparedNameString. The
        /// returned matrix serves solely for validation and as the source of the result name.
        /// </summary>
        private MCMat getDataItem()
        {
            MCMat cp = new MCMat();

            cp.name = MCExpression.getPreparedNameString(this.textBoxTransposedName.Text);

            return cp;
        }

        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                string matrixName;
                MCMat data;

                if (this.comboBoxMatrix.SelectedItem != null)
                {
                    matrixName =
                        this.comboBoxMatrix.SelectedItem.ToString();

                    // If no matrix with that name is found, nothing opens. The viewer dialog is
                    // disposed after it closes.
                    data = 
                        localMatList.Find(x => string.Compare(x.name, matrixName) == 0);

                    if (data != null)
                    {
                        MCWindowDefMatrixData mCWindowDefMatrixData = 
                            new MCWindowDefMatrixData(
                                localScalarList,
                                localMatList,
                                localFctList,
                                data);
                        mCWindowDefMatrixData.ShowDialog();
                        mCWindowDefMatrixData.Dispose();
                    }
                }
            }
            catch (System.Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Looks the result up by the current text-box name, not by what was computed. If the text
        /// was edited after the run, this may open a different matrix or nothing at all.
        /// </summary>
        private void buttonViewTransposed_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                string transposedName;
                MCMat data;

                if (this.textBoxTransposedName.Text.Length > 0)
                {
                    transposedName =
                        MCExpression.getPreparedNameString(this.textBoxTransposedName.Text);

                    data =
                        localMatList.Find(x => string.Compare(x.name, transposedName) == 0);

                    if (data != null)
                    {
                        MCWindowDefMatrixData mCWindowDefMatrixData =
                            new MCWindowDefMatrixData(
                                localScalarList,
                                localMatList,
                                localFctList,
                                data);
                        mCWindowDefMatrixData.ShowDialog();
                        mCWindowDefMatrixData.Dispose();
                    }
                }
            }
            catch (System.Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// MCTask.resetCtsAndToken runs on both enabling and disabling. buttonAction_Click calls
        /// this with false before reading MCTask.cancellationToken for StartNew, so that order must
        /// stay.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            this.comboBoxMatrix.IsEnabled = isEn;

            this.Cursor = 
                isEn == true ? orgCursor :
                Cursors.Wait;

            MCTask.resetCtsAndToken();
        }

        private bool questionForCancellation()
        {
            return
                MCTask.questionForCancellation(actionWorker_Task, string.Empty);
        }

        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCObjPassed paraObj;
            
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                MCMat copyMat;
                MCMat mcMatTransposed = null;
                MCOptions mcOptions = MCOptions.getMainOptionElement();

                if (mcMat == null)
                {
                    return;
                }
                copyMat = getDataItem();
                if (this.validationCheck(copyMat))
                {
                    // New empty matrix carrying the validated name; the worker fills it through
                    // MCMat.transpose.
                    mcMatTransposed = new MCMat(copyMat.name);
                    this.buttonViewTransposed.Visibility = Visibility.Hidden;

                    MCExpressionEval exprEval =
                        new MCExpressionEval(localScalarList, localMatList, localFctList);
                    if (mcMat != null)
                    {
                        // A failed check returns before dialogIsEnabled(false), so the dialog
                        // stays usable.
                        if(!MCVarious.symbolicNumericGegencheck(exprEval, mcMat))
                        {
                            return;
                        }
                    }

                    paraObj = new MCObjPassed();
                    paraObj.mcMat_Passed = mcMat;
                    paraObj.mcMat_T = mcMatTransposed;

                    this.dialogIsEnabled(false);
                    // The worker runs on a pool thread with the token set up by dialogIsEnabled
                    // just before.
                    this.actionWorker_Task =
                        Task.Factory.StartNew(() => actionWorker(paraObj), MCTask.cancellationToken);
                }
            }
            catch (System.Exception exc)
            {
                // Re-enables the dialog, because an exception may arrive after it was disabled but
                // before the task started.
                this.dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke and re-enables the dialog first,
        /// whatever the outcome. Only rc OK that also passes MCVarious.validationCheck puts the
        /// result into localMatList. The combo box is then rebuilt so the new matrix can be chosen,
        /// and the view button appears. TASK_CANCELED and other codes land in the generic error
        /// branch.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed mcObjPassed)
        {
            try
            {
                this.dialogIsEnabled(true);

                MCOptions mcOptions = MCOptions.getMainOptionElement();
                MCMat mcMatTransposed = mcObjPassed.mcMat_T;

                MCMat.MCMatError rc = mcObjPassed.rc;

                if (rc == MCMat.MCMatError.OK)
                {
                if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcMatTransposed))
				{
					MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcObjPassed.mcMat_T);
					this.buttonViewTransposed.Visibility = Visibility.Visible;
					updateComboBoxMatrix();
                    }
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    var msg =
                        "Exception aufgetreten!\r\n" +
                        "\n" +
                        "rc = [" + rc.ToString() + "]\r\n" +
                        "[" + mcObjPassed.excStr + "]";
                    MessageBox.Show(msg, "Fehler");
                }
                else
                {
                    var msg =
                        "Berechnung kehrt mit Fehlercode zurück!\r\n" +
                        "\n" +
                        "rc = [" + rc.ToString() + "]\r\n" +
                        "" + mcObjPassed.excStr;
                    MessageBox.Show(msg, "Fehler aufgetreten!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Runs off the UI thread and touches no controls; all results travel in the carrier. The
        /// Dispatcher.Invoke sits outside the try, so the result handler runs after success, an
        /// error code or an exception. Because Invoke is synchronous, the task counts as running
        /// until that handler returns.
        /// </summary>
        private void actionWorker(object obj_para)
        {
            MCObjPassed mcObjPassed = (MCObjPassed)obj_para;

            try
            {
                mcObjPassed.rc =
                    MCMat.transpose(
                        mcObjPassed.mcMat_Passed,
                        mcObjPassed.mcMat_T);

                if (mcObjPassed.rc != MCMat.MCMatError.OK)
                {
                    mcObjPassed.excStr = "Die Transponierte konnte nicht berechnet werden!";
                }
            }
            catch (Exception exc)
            {
                mcObjPassed.excStr = exc.Message;
                // A cancellation is reported as TASK_CANCELED, and any other exception as
                // EXCEPTION with its message.
                mcObjPassed.rc =
                    MCTask.isOperationCanceledException(exc) == true ? MCMat.MCMatError.TASK_CANCELED :
                    MCMat.MCMatError.EXCEPTION;
            }

            this.Dispatcher.Invoke(
                new showActionWorkerResultDelegate(showActionWorkerResult),
                mcObjPassed);
        }

        /// <summary>
        /// Drops the working lists and closes without touching the caller's lists. Escape also
        /// lands here, with null event arguments.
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

                this.Close();
            }
            catch (System.Exception exc)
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
                // The caller's lists are cleared and refilled in place, so references the caller
                // holds stay valid. They receive the working objects themselves.
                this.pOrgScalarList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgFctList.Clear();

                foreach (var scalar in localScalarList)
                {
                    this.pOrgScalarList.Add(scalar);
                }
                foreach (var matrix in localMatList)
                {
                    this.pOrgMatList.Add(matrix);
                }
                foreach (var function in localFctList)
                {
                    this.pOrgFctList.Add(function);
                }
                
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                this.DialogResult = true;

                this.Close();

            }
            catch (System.Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// F1 opens the help file at a keyword index entry; Escape behaves like Cancel.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(
                    null,
                    "MCAnaHelp.chm",
                    System.Windows.Forms.HelpNavigator.KeywordIndex,
                    "Transponieren einer Matrix");
            }
            else if (e.Key == Key.Escape)
            {
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Any close, including the title-bar button, is vetoed while questionForCancellation
        /// returns true.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    e.Cancel = true;
                }
            }
            catch (System.Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
    }
}
