/*
 * Computes the inverse of a chosen square matrix on a background task and stores the result under
 * a user-chosen name. All work is done on deep copies of the caller's scalar, matrix and function
 * lists, made in the constructor. The action button packs its inputs into an `MCObjPassed`, locks
 * part of the dialog and starts `actionWorker` with the token from `MCTask`. The worker writes a
 * return code and message into that object and hands it back to the UI thread through the
 * dispatcher. On the UI thread, `showActionWorkerResult` unlocks the dialog and, on success, adds
 * the inverse to the local matrix list. Handlers that would touch the lists or close the window
 * first ask `questionForCancellation` about the running task and stop when it returns true. OK
 * copies the local lists back into the caller's lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Interaction logic for MCWindowOpMatrixInverse.xaml
    /// </summary>
    public partial class MCWindowOpMatrixInverse : Window
    {
        /// <summary>
        /// The caller's lists; they are written only in `buttonOk_Click`.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working copies shared by the UI thread and the background worker.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        /// <summary>
        /// Matrix selected in the combo box, resolved from `localMatList`; null when nothing is
        /// selected.
        /// </summary>
        private MCMat mcMat;

        /// <summary>
        /// The last started inverse task, or null before the first start; `questionForCancellation`
        /// examines it.
        /// </summary>
        private Task actionWorker_Task;
        /// <summary>
        /// Cursor captured at construction so `dialogIsEnabled(true)` can restore it after the wait
        /// cursor.
        /// </summary>
        private System.Windows.Input.Cursor orgCursor;

        public MCWindowOpMatrixInverse(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            Uri uriIcon = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(uriIcon);

            actionWorker_Task = null;
            this.orgCursor = this.Cursor;
            // The view button stays hidden until an inverse has been stored successfully.
            this.buttonViewInverse.Visibility = Visibility.Hidden;

            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();
            if (pOrgScalarList != null)
            {
                foreach( MCScalar cp in (pOrgScalarList))
                {
                    localScalarList.Add(cp.getCopy());
                }
            }
            if (pOrgMatList != null)
            {
                foreach (MCMat cp in (pOrgMatList))
                {
                    localMatList.Add(cp.getCopy());
                }
            }
            if (pOrgFctList != null)
            {
                foreach (MCFct cp in (pOrgFctList))
                {
                    localFctList.Add(cp.getCopy());
                }
            }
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
                updateComboBoxMatrix();
                // The combo box is filled here rather than in the constructor; index 0 picks the
                // first square matrix.
                comboBoxMatrix.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void updateComboBoxMatrix()
        {
            // The inverse name is saved because rebuilding the items fires `SelectionChanged`,
            // which overwrites `textBoxInvName` with the default name.
            string inverseName = textBoxInvName.Text;
            string selected = comboBoxMatrix.SelectedItem?.ToString() ?? String.Empty;

            comboBoxMatrix.Items.Clear();
            foreach (MCMat cp in (localMatList))
            {
                // Only square matrices are offered, since only they can have an inverse.
                if (cp.isQuadratic())
                {
                    comboBoxMatrix.Items.Add(cp.name);
                }
            }
            comboBoxMatrix.SelectedItem = selected;
            // Puts back a name the user typed, undoing the default set during reselection.
            textBoxInvName.Text = inverseName;
        }

        private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opening the definition dialog while the worker runs could change the lists it
                // reads, so the call stops when `questionForCancellation` returns true.
                if( questionForCancellation() )
                {
                    return;
                }

                string selected = comboBoxMatrix.SelectedItem?.ToString() ?? String.Empty;
                MCWindowDefMatrix mcWinDefMat = new MCWindowDefMatrix(localScalarList, localMatList, localFctList, selected);   
                if( mcWinDefMat.ShowDialog() == true )
                {
                    updateComboBoxMatrix();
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
                if (comboBoxMatrix.SelectedItem == null)
                {
                    mcMat = null;
                    return;
                }

                string selected = comboBoxMatrix.SelectedItem.ToString();
                mcMat = localMatList.Find(x => string.Compare(x.name, selected) == 0);
                if (mcMat != null)
                {
                    // Example: for a matrix named M_1 the label shows "Inv( M__1 ) =", because a
                    // WPF label treats a single underscore as an access-key marker.
                    string mName = MCExpression.limitedOnEPSL(mcMat.name, 4);
                    mName = mName.Replace("_", "__");
                    labelInv.Content = "Inv( " + mName + " ) =";
                    // The default target name is the source name plus "_Inv", for example A gives
                    // A_Inv.
                    textBoxInvName.Text = mcMat.name + @"_Inv";
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private bool validationCheck(MCMat cp)
        {
            string errorText = String.Empty;
            bool rc = true;

            // Only the syntax of the target name is checked here; checks against existing names
            // are left to `MCVarious.validationCheck`.
            if (MCExpression.isValidName(cp.name, ref errorText) == MCExpression.MCError.NO_ERROR)
            {
                // Name nicht vorbelegt
            }
            else
            {
                MessageBox.Show(@"Bitte prüfen Sie Ihre Eingaben! :" + "\r\n\r\n" + errorText, "Fehler");
                rc = false;
            }
            return rc;
        }

        /// <summary>
        /// Returns an empty matrix carrying only the prepared target name; the actual result matrix
        /// is created separately in `buttonAction_Click`.
        /// </summary>
        private MCMat getDataItem()
        {
            MCMat mcMat = new MCMat();
            mcMat.name = MCExpression.getPreparedNameString(textBoxInvName.Text);
            return mcMat;
        }

        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if( questionForCancellation() )
                {
                    return;
                }
                if (comboBoxMatrix.SelectedItem != null)
                {
                    string selected = comboBoxMatrix.SelectedItem.ToString();
                    MCMat foundMat = localMatList.Find(x => string.Compare(x.name, selected) == 0);
                    if (foundMat != null)
                    {
                        MCWindowDefMatrixData dataWindow = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, foundMat);
                        dataWindow.ShowDialog();
                        dataWindow.Dispose();
                    }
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
                if( questionForCancellation() )
                {
                    return;
                }
                // The inverse is looked up by the prepared text-box name, so it is found only
                // while that name matches the stored result.
                if (this.textBoxInvName.Text.Length > 0)
                {
                    string selected = MCExpression.getPreparedNameString(textBoxInvName.Text);
                    MCMat foundMat = localMatList.Find(x => string.Compare(x.name, selected) == 0);
                    if (foundMat != null)
                    {
                        MCWindowDefMatrixData dataWindow = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, foundMat);
                        dataWindow.ShowDialog();
                        dataWindow.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void dialogIsEnabled(bool isEn)
        {
            // Only the combo box and the symbolic check box are locked; other buttons stay
            // clickable and rely on `questionForCancellation`.
            comboBoxMatrix.IsEnabled = isEn;
            checkBoxSymbolic.IsEnabled = isEn;
            this.Cursor = (isEn) ? this.orgCursor : Cursors.Wait;
            // `MCTask`'s cancellation source and token are renewed on every lock and unlock, so
            // each run starts with a fresh token.
            MCTask.resetCtsAndToken();
        }
        private bool questionForCancellation()
        {
            // Returns true when the caller must abandon its action; the decision about the running
            // task is left to `MCTask`.
            return (MCTask.questionForCancellation(actionWorker_Task, String.Empty));
        }

        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if( questionForCancellation() )
                {
                    return;
                }

                // This local `mcMat` is the target built from the text box and shadows the field;
                // `this.mcMat` is the source matrix.
                MCMat mcMat = null;
                MCMat mcMatInverse = null;
                MCOptions mcOpts = MCOptions.getMainOptionElement();
                if (this.mcMat == null)
                {
                    return;
                }

                mcMat = getDataItem();
                if (validationCheck(mcMat))
                {
                    // A fresh, empty matrix with the target name receives the inverse; the worker
                    // fills it in.
                    mcMatInverse = new MCMat(mcMat.name);
                    this.buttonViewInverse.Visibility = Visibility.Hidden;
                    MCExpressionEval root = new MCExpressionEval(localScalarList, localMatList, localFctList);
                    if (this.mcMat != null)
                    {
                        // When `symbolicNumericGegencheck` returns false, the method returns
                        // before the dialog is locked, so nothing needs to be restored.
                        if (MCVarious.symbolicNumericGegencheck(root, this.mcMat) == false)
                        {
                            return;
                        }
                    }
                    MCObjPassed objPassed = new MCObjPassed();
                    objPassed.mcMat_Passed = this.mcMat;
                    objPassed.mcMat_Inv = mcMatInverse;
                    objPassed.symbolic = this.checkBoxSymbolic.IsChecked == true;
                    // Locking must come before `StartNew`, because `dialogIsEnabled` renews
                    // `MCTask.cancellationToken`, and the task must receive that new token.
                    dialogIsEnabled(false);
                    actionWorker_Task = Task.Factory.StartNew(() => actionWorker(objPassed), MCTask.cancellationToken);
                }
            }
            catch (Exception exc)
            {
                // Unlocks the dialog again if anything failed before or during the start of the
                // task.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        private void showActionWorkerResult(MCObjPassed objPassed)
        {
            try
            {
                // Unlocking comes first, so the cursor and controls are restored on every result
                // code.
                dialogIsEnabled(true);
                MCOptions mcOpts = MCOptions.getMainOptionElement();
                MCMat mcMatInverse = objPassed.mcMat_Inv;
                MCMat.MCMatError rc = objPassed.rc;

                if (rc == MCMat.MCMatError.OK)
                {
                    // On success the inverse goes through the same name checks as any new matrix
                    // before `placeMCMatInList` inserts or replaces it.
                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcMatInverse))
                    {
                        MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcMatInverse);
                        this.buttonViewInverse.Visibility = Visibility.Visible;
                        // The combo box is rebuilt because the stored inverse is itself square and
                        // joins the selectable matrices.
                        updateComboBoxMatrix();
                    }
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    MessageBox.Show(@"Exception aufgetreten!" + "\r\n\n" +
                                    @"rc = [" + rc.ToString() + "]" + "\r\n" +
                                    @"[" + objPassed.excStr + "]", @"Fehler");
                }
                else
                {
                    MessageBox.Show(@"Berechnung kehrt mit Fehlercode zurück!" + "\r\n\n" +
                                    @"rc = [" + rc.ToString() + "]" + "\r\n" + objPassed.excStr,
                                    @"Fehler aufgetreten!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Lets the worker marshal its result to the UI thread through `Dispatcher.Invoke`.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Carries the inputs to the worker and its results back; each run creates a new instance,
        /// so runs share no state.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat mcMat_Passed;
            public MCMat mcMat_Inv;
            public bool symbolic;
            public MCMat.MCMatError rc;
            public string excStr;


            public MCObjPassed()
            {
                mcMat_Passed = null;
                mcMat_Inv = null;
                symbolic = false;
                // The return code starts as UNDEF until the worker sets it.
                rc = MCMat.MCMatError.UNDEF;
                excStr = String.Empty;
            }
        }

        /// <summary>
        /// Runs on a thread-pool task and must not touch controls; every exit path ends in the
        /// dispatcher call below.
        /// </summary>
        private void actionWorker(object obj_para)
        {
            MCObjPassed objPassed = (MCObjPassed)obj_para;
            try
            {
                MCOptions mcOpts = MCOptions.getMainOptionElement();
                MCExpressionSimplify rootSimplify = null;
                // A simplifier is created only for symbolic mode; a null simplifier is passed
                // otherwise.
                if( objPassed.symbolic == true )
                {
                    rootSimplify = new MCExpressionSimplify(localScalarList, localMatList, localFctList);
                }

                // The algorithm and tolerance come from the global options; the result is written
                // into `mcMat_Inv`.
                objPassed.rc = MCMat.inverse(objPassed.mcMat_Passed, objPassed.mcMat_Inv,
                                             mcOpts.algInverse, mcOpts.toleranceForInverseCalculation, rootSimplify, 0);

                if (objPassed.rc != MCMat.MCMatError.OK)
                {
                    objPassed.excStr = "Die Inverse konnte nicht berechnet werden!";
                }
                else if( rootSimplify != null )
                {
                    // A plausibility check on the result runs only after a successful symbolic
                    // inverse.
                    MCExpressionPlausibility plb = new MCExpressionPlausibility(rootSimplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                    plb.checkPlausibility(objPassed.mcMat_Inv);
                }
            }
            catch (Exception exc)
            {
                objPassed.excStr = exc.Message;
                // A cancelled run is reported as CANCELED, and any other exception as EXCEPTION,
                // each with its message kept in `excStr`.
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? 
                               MCMat.MCMatError.CANCELED : MCMat.MCMatError.EXCEPTION;
            }
            // `Invoke` blocks the worker until the UI thread has shown the result.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if( questionForCancellation() )
                {
                    return;
                }
                // Cancel clears only the local copies; the caller's lists are left as they were.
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
                if( questionForCancellation() )
                {
                    return;
                }
                // The caller's lists are emptied and refilled in place with the local copies
                // themselves, so every holder of those lists sees the new contents.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (MCScalar cp in (localScalarList))
                {
                    pOrgScalarList.Add(cp);
                }
                foreach (MCMat cp in (localMatList))
                {
                    pOrgMatList.Add(cp);
                }
                foreach (MCFct cp in (localFctList))
                {
                    pOrgFctList.Add(cp);
                }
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

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", global::System.Windows.Forms.HelpNavigator.KeywordIndex, "Inverse einer Matrix");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape goes through the Cancel path, including its guard on the running task;
                // the null argument is not read.
                this.buttonCancel_Click(sender, null);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if( questionForCancellation() )
                {
                    // Closing is refused when `questionForCancellation` returns true, which also
                    // covers the window's close button.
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
