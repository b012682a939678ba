/*
 * A dialog for defining, evaluating and editing named functions works on private lists of scalars,
 * matrices and functions filled from the caller's lists through getCopy, so edits stay local until
 * Apply or OK writes them back into the caller's lists. Choosing a function name fills the text
 * fields from the matching local entry, and Set stores the fields back into that entry or appends
 * a new one. Action validates the data and evaluates the stored function on a background task,
 * falling back to symbolic simplification and a plausibility check when evaluation yields nothing.
 * The task fills an MCObjPassed object and hands it back to the UI thread through the Dispatcher;
 * there the result is shown and, when a target name is given, stored as a scalar, matrix or
 * function in the local lists. Nearly every user action first calls MCTask.questionForCancellation
 * for the running task and does nothing when it returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;

namespace MCAnalysis
    {
    /// <summary>
    /// this window provides functions for configuration of mathematical functions / hypothesis
    /// </summary>
    public partial class MCWindowDefFct : Window
        {
        /// <summary>
        /// Carries the function and target name from buttonAction_Click to the background worker
        /// and the outcome back to showActionWorkerResult. One instance is written by the worker
        /// before Dispatcher.BeginInvoke and read on the UI thread afterwards.
        /// </summary>
        private class MCObjPassed
            {
            /// <summary>
            /// UNDEF is the worker's starting state. actionWorker turns it into NO_ERROR only when
            /// no catch block has set another code. The result handler treats UNDEF like any other
            /// non-success code.
            /// </summary>
            public enum RCCode
                {
                UNDEF = -1,
                NO_ERROR = 0,
                EXCEPTION = 1,
                CANCELLED_BY_USER = 2
                }

            /// <summary>
            /// The stored local function that is evaluated. showActionWorkerResult writes its type,
            /// target name and result fields.
            /// </summary>
            public MCFct pt;
            /// <summary>
            /// Result of the direct evaluation. It is null when eval returns null or throws, and it
            /// is cleared when the later simplification step fails.
            /// </summary>
            public MCSymTab result;
            /// <summary>
            /// Filled only when the direct evaluation gave no result. It holds the simplified
            /// expression string for scalar results or the matrix for matrix results.
            /// </summary>
            public MCSymTab resultOfSimplify;
            /// <summary>
            /// Name under which a result is stored in the local lists. An empty name means the
            /// result is only shown.
            /// </summary>
            public string targetName;
            /// <summary>
            /// Exception message shown in the error box. The message from evaluation takes
            /// precedence over a later one from simplification.
            /// </summary>
            public string excStr;
            public RCCode rc;

            /// <summary>
            /// Defaults leave rc at UNDEF and the strings empty rather than null, so the result
            /// handler can concatenate excStr without a null check.
            /// </summary>
            public MCObjPassed() 
                {
                this.pt = null;
                this.result = null;
                this.resultOfSimplify = null;
                this.targetName = string.Empty;
                this.excStr = string.Empty;
                this.rc = RCCode.UNDEF;
                }
            }

        /// <summary>
        /// The caller's list objects, held by reference. Apply and OK clear them and refill them
        /// from the local lists.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        /// <summary>
        /// Working lists edited by this dialog and by the sub-dialogs, which receive these same
        /// list instances and may change them in place.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        /// <summary>
        /// Set by Apply once the caller's lists have been overwritten. Cancel and window closing
        /// then still report DialogResult true, so the caller picks up what was applied.
        /// </summary>
        private bool dialogDataChanged;
        /// <summary>
        /// Stays null until the first Action. It is handed to MCTask both to ask about cancellation
        /// and to wait for completion.
        /// </summary>
        private Task actionWorker_Task;
        /// <summary>
        /// Used with Dispatcher.BeginInvoke so the worker's result is processed on the UI thread
        /// that owns the controls.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);
        /// <summary>
        /// The cursor at construction time, restored by dialogIsEnabled(true) after the wait
        /// cursor.
        /// </summary>
        private System.Windows.Input.Cursor orgCursor;



        /// <summary>
        /// Each of the three lists may be null, in which case its local list starts empty. name
        /// picks the function that is initially selected; without a match the first function is
        /// selected.
        /// </summary>
        public MCWindowDefFct(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, string name)
            {
            this.InitializeComponent();
            // Loads the window icon from a pack URI that points into the application's resources.
            this.Icon = BitmapFrame.Create(new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute));
            // intialize task-item to run calculation
            //
            actionWorker_Task = null;
            // Saved before any wait cursor is set, so dialogIsEnabled can restore it.
            orgCursor = Cursor;
            //
            // preserve data from ouside for use and update (and return) at the end of usage of this dialog
            //
            this.pOrgScalarList = pOSL;
            this.pOrgMatList = pOML;
            this.pOrgFctList = pOFL;
            //
            // initialize local lists, update from given ones 
            //
            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();
            this.dialogDataChanged = false;
            //
            // load greek fonts for combo-boxen for greek letters
            //
            this.textBoxDependencies.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            // Each of the three text boxes is filled twice, once with small and once with capital
            // Greek letters.
            this.textBoxDependencies.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            //
            // fill local function, scalar & matrix lists for FCT processing
            //
            if (pOrgFctList != null)
                {
                foreach (var expr in pOrgFctList)
                    {
                    // Each local list holds what getCopy returns for the caller's elements, and
                    // Apply writes back through the same call.
                    localFctList.Add(expr.getCopy());
                    }
                }
            if (pOrgMatList != null)
                {
                foreach (var expr in pOrgMatList)
                    {
                    localMatList.Add(expr.getCopy());
                    }
                }
            if (pOrgScalarList != null)
                {
                foreach (var expr in pOrgScalarList)
                    {
                    localScalarList.Add(expr.getCopy());
                    }
                }
            //
            // update combo-box for function names
            //
            updateFunctionNameComboBox(name);
            //
            // combo-boxen for scalars and matrices
            //
            updateScalarAndMatrixComboBoxen();
            //
            // initialize some UI items
            //
            this.labelResult1.Content = string.Empty;
            // Result labels start empty until a calculation fills them.
            this.labelEqualResult2.Content = string.Empty;
            this.labelResult2.Content = string.Empty;
            }




        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
            {
            // Forwards to the shared message helper with an empty third argument.
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
            }



        private void fillData(MCFct mcFct)
            {
            // Copies four fields of the function into the controls. The result fields and the type
            // are not shown here.
            this.textBoxFct.Text = mcFct.fctStr;
            this.textBoxTarget.Text = mcFct.targetName;
            // Only IS_ABSTRACT ticks the box; any other value leaves it unticked.
            this.checkBoxAbstract.IsChecked = (mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT);
            this.textBoxDependencies.Text = mcFct.dependencyStr;
            }



        /// <summary>
        /// Rebuilds the name list from localFctList. count starts at -1 and is raised after each
        /// Add, so it equals the index of the item just added: for functions f, g, h and name "g"
        /// the index becomes 1. Because string.Compare is case-sensitive here, "G" would not match.
        /// With duplicate names the last match wins.
        /// </summary>
        private void updateFunctionNameComboBox(string name)
            {
            int count = -1;

            this.comboBoxFctName.Items.Clear();
            foreach (var scalar in localFctList)
                {
                this.comboBoxFctName.Items.Add(scalar.name);
                count++;
                if (string.Compare(scalar.name, name) == 0)
                    {
                    this.comboBoxFctName.SelectedIndex = count;
                    }
                }
            // No match falls back to the first entry, while an empty list keeps SelectedIndex -1.
            if (comboBoxFctName.Items.Count > 0)
                {
                if (comboBoxFctName.SelectedIndex < 0)
                    {
                    comboBoxFctName.SelectedIndex = 0;
                    }
                }
            }



        /// <summary>
        /// Rebuilds both combo boxes from the local lists while keeping the previous selection,
        /// clamped to the new size: previous index 4 with only 3 scalars left gives 2, previous -1
        /// stays -1, and an empty list gives -1.
        /// </summary>
        private void updateScalarAndMatrixComboBoxen()
            {
            var prevSelectedScalar = this.comboBoxScalar.SelectedIndex;
            var prevSelectedMatrix = this.comboBoxMatrix.SelectedIndex;

            this.comboBoxScalar.Items.Clear();
            this.comboBoxMatrix.Items.Clear();
            foreach (var scalar in localScalarList)
                {
                this.comboBoxScalar.Items.Add(scalar.name);
                }
            foreach (var matrix in localMatList)
                {
                this.comboBoxMatrix.Items.Add(matrix.name);
                }
            this.comboBoxScalar.SelectedIndex = Math.Min(prevSelectedScalar, this.comboBoxScalar.Items.Count - 1);
            this.comboBoxMatrix.SelectedIndex = Math.Min(prevSelectedMatrix, this.comboBoxMatrix.Items.Count - 1);
            }



        /// <summary>
        /// An abstract function is described only by its dependencies, so the function text and
        /// target inputs are locked and focus moves to the dependency box.
        /// </summary>
        private void checkBoxAbstract_Checked(object sender, RoutedEventArgs e)
            {
            try
                {
                this.textBoxFct.IsEnabled = false;
                this.textBoxTarget.IsEnabled = false;
                this.textBoxDependencies.Focus();
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc);
                }
            }



        /// <summary>
        /// Reverses the abstract state: the function and target boxes become editable again and
        /// focus goes to the function text.
        /// </summary>
        private void checkBoxAbstract_Unchecked(object sender, RoutedEventArgs e)
            {
            try
                {
                this.textBoxFct.IsEnabled = true;
                this.textBoxTarget.IsEnabled = true;
                this.textBoxFct.Focus();
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc);
                }
            }



        /// <summary>
        /// Fills the text fields from the local function whose name matches the selection. It then
        /// decides whether the result area shows a label or a view button, and clears labels that
        /// belonged to the previous function. When questionForCancellation returns true, the combo
        /// box has already changed but the fields keep the old content.
        /// </summary>
        private void comboBoxFctName_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            try
                {
                if (questionForCancellation())
                    {
                    return;
                    }
                MCFct foundFct = null;
                if (this.comboBoxFctName.SelectedItem != null)
                    {
                    string selName = this.comboBoxFctName.SelectedItem.ToString();

                    // A case-sensitive name lookup. The first match in localFctList is used.
                    foundFct = localFctList.Find(x => string.Compare(x.name, selName) == 0);
                    if (foundFct != null)
                        {
                        this.fillData(foundFct);
                        }
                    }
                if (foundFct != null)
                    {
                    // Matrix and function results cannot be shown in a label, so they are opened
                    // through buttonViewResult instead. Every other type, and the case of no found
                    // function, uses the label.
                    if (foundFct.mcFctType == MCFct.MCFctType.MATRIX || foundFct.mcFctType == MCFct.MCFctType.FUNCTION)
                        {
                        this.labelResult1.Visibility = Visibility.Hidden; 
                        this.buttonViewResult.Visibility = Visibility.Visible;
                        }
                    else
                        {
                        this.labelResult1.Visibility = Visibility.Visible;
                        this.buttonViewResult.Visibility = Visibility.Hidden;
                        }
                    }
                else
                    {
                    this.labelResult1.Visibility = Visibility.Visible;
                    this.buttonViewResult.Visibility = Visibility.Hidden;
                    }
                this.labelResult1.Content = string.Empty;
                this.labelEqualResult2.Content = string.Empty;
                this.labelResult2.Content = string.Empty;
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc);
                }
            }



        /// <summary>
        /// Opens the scalar dialog on the shared local lists, preselecting the chosen scalar name
        /// or an empty name when nothing is selected. The combo boxes are rebuilt afterwards, since
        /// that dialog can add or remove entries.
        /// </summary>
        private void comboBoxScalar_MouseDoubleClick(object sender, MouseButtonEventArgs e)
            {
            try
                {
                if (questionForCancellation())
                    {
                    return;
                    }
                string scName = this.comboBoxScalar.SelectedItem?.ToString() ?? string.Empty;
                var dialog = new MCWindowDefScalar(localScalarList, localMatList, localFctList, scName);

                dialog.ShowDialog();
                updateScalarAndMatrixComboBoxen();
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc);
                }
            }



        /// <summary>
        /// Opens the matrix editor only for a matrix that exists in localMatList. It is handed the
        /// list element itself, not a copy, and is disposed once its modal run ends.
        /// </summary>
        private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
            {
            try
                {
                if (questionForCancellation())
                    {
                    return;
                    }
                string matName = this.comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;

                var foundMat = this.localMatList.Find(x => string.Compare(x.name, matName) == 0);
                if (foundMat != null)
                    {
                    var dialog = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, foundMat);

                    dialog.ShowDialog();
                    dialog.Dispose();
                    }
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc);
                }
            }



        /// <summary>
        /// Builds a new, unlisted MCFct from the current controls. The function text and the target
        /// name go through the MCExpression preparation helpers, the dependency text is taken as
        /// typed, and an empty selection gives an empty name.
        /// </summary>
        private MCFct getDataItem()
            {
            var mcFct = new MCFct()
                {
                name = this.comboBoxFctName.SelectedItem?.ToString() ?? string.Empty,
                fctStr = MCExpression.prepareForProcessing(this.textBoxFct.Text),
                targetName = MCExpression.getPreparedNameString(this.textBoxTarget.Text),
                mcFctAbstract = this.checkBoxAbstract.IsChecked == true ? MCFct.MCFctAbstract.IS_ABSTRACT : MCFct.MCFctAbstract.DEFINITION,
                dependencyStr = this.textBoxDependencies.Text
                };
            return mcFct;
            }



        /// <summary>
        /// Lets the name dialog add a function to localFctList. A change in the count detects that
        /// a function was added, and the new entry is then assumed to be the last one in the list.
        /// </summary>
        private void buttonNew_Click(object sender, RoutedEventArgs e)
            {
            try
                {
                if (questionForCancellation())
                    {
                    return;
                    }
                var count = localFctList.Count;
                // tmpTargetName holds the function text box content, which is put back after the
                // combo box has been refilled and moved to the new entry.
                string tmpTargetName = this.textBoxFct.Text;
                var dialog = new MCWindowDefFctName(localScalarList, localMatList, localFctList);
                if (dialog.ShowDialog() == true)
                    {
                    // Compares against the count taken before the dialog; an unchanged count means
                    // nothing was added and the name list is left as it is.
                    if (count != localFctList.Count)   // a new function has been added
                        {
                        //
                        // update combo-box for function names
                        //
                        comboBoxFctName.Items.Clear();
                        foreach (var fct in localFctList)
                            {
                            comboBoxFctName.Items.Add(fct.name);
                            }
                        // Selects the newly appended function, for example index 3 after growing
                        // from 3 to 4 functions.
                        comboBoxFctName.SelectedIndex = comboBoxFctName.Items.Count - 1;
                        textBoxFct.Text = tmpTargetName;
                        }
                    //
                    // update combo-boxen for scalars and matrices
                    //
                    updateScalarAndMatrixComboBoxen();
                    }
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc);
                }
            }



        /// <summary>
        /// Removes the function named in the combo box from the local list, then rebuilds the name
        /// list and keeps the same position where possible.
        /// </summary>
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
            {
            try
                {
                if (questionForCancellation())
                    {
                    return;
                    }
                var selIndex = comboBoxFctName.SelectedIndex;
                // A temporary MCFct carries only the name. List.Remove therefore depends on how
                // MCFct compares for equality.
                var delFct = new MCFct(comboBoxFctName.Text);
                this.localFctList.Remove(delFct);
                comboBoxFctName.Items.Clear();
                foreach (var fct in localFctList)
                    {
                    comboBoxFctName.Items.Add(fct.name);
                    }
                // Clamps the old index to the shrunken list: deleting index 2 of 3 entries selects
                // index 1, and deleting the only entry leaves -1.
                comboBoxFctName.SelectedIndex = selIndex < comboBoxFctName.Items.Count ? selIndex : comboBoxFctName.Items.Count - 1;
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc);
                }
            }



        /// <summary>
        /// Shows the result stored with the selected function, not the current text: a matrix
        /// result opens the matrix editor and a function result opens the result-function window.
        /// </summary>
        private void buttonViewResult_Click(object sender, RoutedEventArgs e)
            {
            try
                {
                if (questionForCancellation())
                    {
                    return;
                    }

                var dlgMCScalar = getDataItem();
                // Only the name of the data item is used here, to find the stored function whose
                // result fields were set by the last calculation.
                var foundFct = localFctList.Find(x => string.Compare(x.name, dlgMCScalar.name) == 0);

                if (foundFct == null)
                    {
                    return;
                    }
                if (foundFct.mcFctType == MCFct.MCFctType.MATRIX)
                    {
                    var dialog = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, foundFct.mcMat_result);

                    dialog.ShowDialog();
                    dialog.Dispose();
                    }
                else if (foundFct.mcFctType == MCFct.MCFctType.FUNCTION)
                    {
                    var dialog = new MCWindowDefFctResultFunction(foundFct.mcFctStr_result);

                    dialog.ShowDialog();
                    }
                else
                    {
                    // Reached for scalar or unset types, whose results have no separate view.
                    MessageBox.Show("Funktionsergebnis ist nicht vom richtigen Typ!", "Fehler");
                    }
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc);
                }
            }
        
        

        /// <summary>
        /// Only the function selector is locked during a calculation. The other buttons stay active
        /// and are held back by questionForCancellation instead.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
            {
            this.comboBoxFctName.IsEnabled = isEn;
            this.Cursor = isEn ? orgCursor : Cursors.Wait;
            // Resets MCTask's cancellation source on both disabling and enabling, so each
            // calculation starts with a fresh token.
            MCTask.resetCtsAndToken();
            }



        /// <summary>
        /// True means the caller must abort its action. The decision and any user question are left
        /// to MCTask for the current task.
        /// </summary>
        private bool questionForCancellation()
            {
            if (MCTask.questionForCancellation(actionWorker_Task, ""))
                {
                return true;
                }
            return false;
            }



        /// <summary>
        /// Starts a background calculation for the selected function. Only the target name comes
        /// from the text boxes, while the function itself is the stored local entry, so edited text
        /// is evaluated only after Set has stored it.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
            {
            try
                {
                if (questionForCancellation())
                    {
                    return;
                    }

                // Resets the result area to an empty scalar label before the new run.
                this.buttonViewResult.Visibility = Visibility.Hidden;
                this.labelResult1.Visibility = Visibility.Visible;
                this.labelResult1.Content = string.Empty;
                this.labelEqualResult2.Content = string.Empty;
                this.labelResult2.Content = string.Empty;
                var dlgData = getDataItem();
                // Validation runs on the form data against all three local lists before anything
                // is started.
                if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, dlgData))
                    {
                    //
                    // validation is correct
                    //
                    var mcFct = localFctList.Find(x => string.Compare(x.name, dlgData.name) == 0);
                    if (mcFct == null)
                        {
                        return;
                        }
                    // Abstract functions have no expression to evaluate, so the run is refused
                    // with a message.
                    if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                        {
                        MessageBox.Show("Die Funktion ist abstrakt definiert. Der Wert\r\neiner solchen Funktion kann nicht berechnet werden!", "Fehler!");
                        return;
                        }
                    var objArgs = new MCObjPassed
                        {
                        pt = mcFct,
                        targetName = dlgData.targetName
                        };
                    // Must come before StartNew: it resets MCTask's token, which is read on the
                    // next line and passed to the task.
                    dialogIsEnabled(false);
                    // Runs actionWorker on a thread pool task. The worker later posts
                    // showActionWorkerResult back to the UI thread.
                    actionWorker_Task = Task.Factory.StartNew(() => actionWorker(objArgs), MCTask.cancellationToken);
                    }
                }
            catch (Exception exc)
                {
                // Restores the cursor and the selector if setup fails after they were locked.
                dialogIsEnabled(true);
                this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
                }
            }



        /// <summary>
        /// Runs on the UI thread after the worker has posted it. It waits through MCTask, unlocks
        /// the dialog, reports failures, and otherwise stores and shows the result according to its
        /// kind.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed mcObjPassed)
            {
            try
                {
                // When MCTask reports the task as unfinished, the dialog is unlocked but no result
                // is processed.
                var taskFinished = MCTask.waitForTask(actionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);
                dialogIsEnabled(true);
                if (!taskFinished)
                    {
                    return;
                    }
                var ret = mcObjPassed.rc;
                if (ret == MCObjPassed.RCCode.EXCEPTION)
                    {
                    this.labelResult1.Content = "kein Ergebnis!";
                    MessageBox.Show("Exception aufgetreten!\r\n\n" + "rc = [" + ret.ToString() + "]\r\n[" + mcObjPassed.excStr + "]", "Fehler");
                    return;
                    }
                else if (ret != MCObjPassed.RCCode.NO_ERROR)
                    {
                    this.labelResult1.Content = "kein Ergebnis!";
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\n" + "rc = [" + ret.ToString() + "]\r\n" + mcObjPassed.excStr, "Fehler aufgetreten!");
                    return;
                    }
                //
                // retrieve result
                //              
                var result = mcObjPassed.result;
                var resultOfSimplify = mcObjPassed.resultOfSimplify;
                var targetName = mcObjPassed.targetName;
                var fct = mcObjPassed.pt;
                // The direct result wins, and the simplified result is used only when it is null.
                // If both are null, tst is null and the default branch reports no result.
                MCSymTab.MCExprId? tst = result != null ? result.id : resultOfSimplify?.id;

                switch (tst)
                    {
                    // A direct scalar result is stored as SCALAR. When only a simplified
                    // expression exists, the function becomes FUNCTION and stores that expression
                    // string.
                    case MCSymTab.MCExprId.MCScalar:    // scalar result
                        {
                        fct.targetName = targetName;
                        // Replaces any matrix left from an earlier run, so a scalar outcome does
                        // not keep a stale matrix.
                        fct.mcMat_result = new MCMat();
                        if (result != null)
                            {
                            fct.mcFctType = MCFct.MCFctType.SCALAR;
                            fct.mcScalar_result = result.mcScalar.getCopy();
                            fct.mcFctStr_result = string.Empty;
                            // The copy takes the target name, so an empty target leaves the name
                            // empty and skips storing it in the lists.
                            fct.mcScalar_result.name = fct.targetName;
                            if (fct.mcScalar_result.name.Length > 0 && 
                                MCVarious.validationCheck(localScalarList, localMatList, localFctList, fct.mcScalar_result))
                                {
                                // Adds or replaces the named scalar in the local lists. The
                                // returned flags tell which lists changed, so only the affected
                                // combo boxes are rebuilt.
                                var ret1 = MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, fct.mcScalar_result);
                                //
                                // update combo-box for function names
                                //
                                if (ret1.fctListChanged)
                                    {
                                    // Passing the current function's name keeps it selected after
                                    // the rebuild.
                                    updateFunctionNameComboBox(fct.name);
                                    }
                                //
                                // update combo-boxen for scalars and matrices
                                //
                                if (ret1.scalarListChanged || ret1.matListChanged)
                                    {
                                    updateScalarAndMatrixComboBoxen();
                                    }
                                }
                            if (fct.mcScalar_result.isReal())
                                {
                                this.labelResult1.Content = fct.mcScalar_result.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                                }
                            else
                                {
                                // A complex value is shown twice, Cartesian then polar, by
                                // switching the shared option before each call and restoring the
                                // user's format afterwards.
                                var mcOptions = MCOptions.getMainOptionElement();
                                var format = mcOptions.mcComplexFormat;

                                mcOptions.mcComplexFormat = MCScalar.MCScalarComplexFormat.CARTESIAN;
                                this.labelResult1.Content = fct.mcScalar_result.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                                labelEqualResult2.Content = "=";
                                mcOptions.mcComplexFormat = MCScalar.MCScalarComplexFormat.POLAR;
                                this.labelResult2.Content = fct.mcScalar_result.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                                mcOptions.mcComplexFormat = format;
                                }
                            }
                        else if (resultOfSimplify != null)
                            {
                            fct.mcFctType = MCFct.MCFctType.FUNCTION;
                            fct.mcScalar_result = new MCScalar();
                            fct.mcFctStr_result = resultOfSimplify.simplified_Str;

                            // A temporary function named after the target holds the simplified
                            // expression, so it can be validated and placed in the list like a
                            // normal definition.
                            var mcFctTmp = new MCFct(fct.targetName, fct.mcFctStr_result);

                            if (mcFctTmp.name.Length > 0 && MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcFctTmp))
                                {
                                var ret1 = MCVarious.placeMCFctInList(localScalarList, localMatList, localFctList, mcFctTmp);
                                //
                                // update combo-box for function names
                                //
                                if (ret1.fctListChanged)
                                    {
                                    updateFunctionNameComboBox(fct.name);
                                    }
                                //
                                // update combo-boxen for scalars and matrices
                                //
                                if (ret1.scalarListChanged || ret1.matListChanged)
                                    {
                                    updateScalarAndMatrixComboBoxen();
                                    }
                                }
                            // A symbolic result cannot be shown in the label, so it is offered
                            // through the view button.
                            this.labelResult1.Visibility = Visibility.Hidden;
                            this.buttonViewResult.Visibility = Visibility.Visible;
                            }
                        break;
                        }
                    // A matrix result is stored as MATRIX, and the scalar and string result fields
                    // are reset.
                    case MCSymTab.MCExprId.MCMatrix:   // matrix result
                        {
                        fct.mcFctType = MCFct.MCFctType.MATRIX;
                        fct.targetName = targetName;
                        fct.mcScalar_result = new MCScalar();
                        fct.mcFctStr_result = string.Empty;
                        if (result != null)
                            {
                            // If a local matrix already has the result's name, a copy is taken.
                            // The rename below then changes only the copy and not an object that
                            // may be that list entry.
                            if (localMatList.Find(x => string.Compare(x.name, result.mcMat.name) == 0) != null)
                                {
                                fct.mcMat_result = result.mcMat.getCopy();
                                }
                            else
                                {
                                fct.mcMat_result = result.mcMat;
                                }
                            }
                        else if (resultOfSimplify != null)
                            {
                            if (localMatList.Find(x => string.Compare(x.name, resultOfSimplify.mcMat.name) == 0) != null)
                                {
                                fct.mcMat_result = resultOfSimplify.mcMat.getCopy();
                                }
                            else
                                {
                                fct.mcMat_result = resultOfSimplify.mcMat;
                                }
                            }
                        // The target name becomes the matrix name; an empty target means the
                        // matrix is shown but not placed in the lists.
                        fct.mcMat_result.name = fct.targetName;
                        if (fct.mcMat_result.name.Length > 0 && 
                            MCVarious.validationCheck(localScalarList, localMatList, localFctList, fct.mcMat_result))
                            {
                            var ret1 = MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, fct.mcMat_result);
                            //
                            // update combo-box for function names
                            //
                            if (ret1.fctListChanged)
                                {
                                updateFunctionNameComboBox(fct.name);
                                }
                            //
                            // update combo-boxen for scalars and matrices
                            //
                            if (ret1.scalarListChanged || ret1.matListChanged)
                                {
                                updateScalarAndMatrixComboBoxen();
                                }
                            }
                        this.labelResult1.Visibility = Visibility.Hidden;
                        this.buttonViewResult.Visibility = Visibility.Visible;
                        break;
                        }
                    // Reached when there is no result at all or when the result is of another
                    // expression kind.
                    default:    // no result
                        {
                        MessageBox.Show("kein Ergebnis!", "Fehler");
                        this.labelResult1.Content = "kein Ergebnis!";
                        break;
                        }
                    }
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc);
                }
            }



        /// <summary>
        /// Runs on the background task. It evaluates the function against the local lists and, when
        /// that yields null or throws a non-cancellation error, tries a symbolic simplification
        /// with the same evaluator. It records the outcome in the passed object and posts
        /// showActionWorkerResult to the Dispatcher, both on early cancellation and at the normal
        /// end.
        /// </summary>
        private void actionWorker(object obj_para)
            {
            var objPassed = (MCObjPassed) obj_para;
            MCOptions.getMainOptionElement();
            //
            // calculate result
            //                
            MCSymTab result = null;
            MCSymTab resultOfSimplify = null;
            var excStr = string.Empty;
            var fct = objPassed.pt;

            // UNDEF marks that no failure has been recorded yet; it is checked again after both
            // steps.
            objPassed.rc = MCObjPassed.RCCode.UNDEF;
            var mcEvaluation = new MCExpressionEval(localScalarList, localMatList, localFctList);
            try
                {
                result = mcEvaluation.eval(fct, 0);
                }
            catch (Exception exc)
                {
                // The evaluation error is kept but does not end the run, since simplification is
                // tried next.
                excStr = exc.Message;
                // A cancellation ends the worker at once, without trying simplification.
                if (MCTask.isOperationCanceledException(exc))
                    {
                    objPassed.rc = MCObjPassed.RCCode.CANCELLED_BY_USER;
                    this.Dispatcher.BeginInvoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
                    return;
                    }
                }
            try
                {
                if (result == null)
                    {
                    // The simplifier is built on the evaluator, so it sees the same lists and
                    // state.
                    var mcExprSimpilify = new MCExpressionSimplify(mcEvaluation);

                    resultOfSimplify = mcExprSimpilify.simplify(fct, 0);
                    }
                if (resultOfSimplify != null)
                    {
                    // Scalar results get a plausibility pass over the simplified string, which
                    // replaces it; matrix results are checked on the matrix object.
                    if (resultOfSimplify.isScalar())
                        {
                        var mcExprPlausibility = new MCExpressionPlausibility(mcEvaluation, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                        resultOfSimplify.simplified_Str = mcExprPlausibility.checkPlausibility(resultOfSimplify.simplified_Str);
                        }
                    else if (resultOfSimplify.isMatrix())
                        {
                        var mcExprPlausibility = new MCExpressionPlausibility(mcEvaluation, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                        mcExprPlausibility.checkPlausibility(resultOfSimplify.mcMat);
                        }
                    }
                }
            catch (Exception exc)
                {
                // An earlier evaluation message wins over this one: for example, a failed eval
                // followed by a failing simplify reports the eval's message.
                objPassed.excStr = excStr.Length > 0 ? excStr : exc.Message;
                objPassed.result = null;
                objPassed.resultOfSimplify = null;
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? MCObjPassed.RCCode.CANCELLED_BY_USER : MCObjPassed.RCCode.EXCEPTION;
                }
            // Still UNDEF means neither step failed in a way that set a code, so whatever was
            // found is published as success, even if both results are null.
            if (objPassed.rc == MCObjPassed.RCCode.UNDEF)
                {
                objPassed.result = result;
                objPassed.resultOfSimplify = resultOfSimplify;
                objPassed.rc = MCObjPassed.RCCode.NO_ERROR;
                }
            this.Dispatcher.BeginInvoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
            }



        /// <summary>
        /// Stores the form data in the local list: it overwrites an existing function of the same
        /// name through copyTo, or appends the new item. It returns false when validation rejects
        /// the data and leaves the list unchanged.
        /// </summary>
        private bool applyCurrentData(object sender, RoutedEventArgs e)
            {
            bool ret = true;
            var dlgData = getDataItem();

            if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, dlgData))
                {
                var mcFct = localFctList.Find(x => string.Compare(x.name, dlgData.name) == 0);

                if (mcFct != null)
                    {
                    dlgData.copyTo(mcFct);
                    }
                else
                    {
                    localFctList.Add(dlgData);
                    }
                }
            else
                {
                ret = false;
                }
            return ret;
            }



        private void buttonSet_Click(object sender, RoutedEventArgs e)
            {
            try
                {
                if (questionForCancellation())
                    {
                    return;
                    }
                // Writes the form data into the local list only; the caller's lists change only on
                // Apply or OK.
                applyCurrentData(sender, e);
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
                }
            }



        /// <summary>
        /// Publishes the current local state to the caller while the dialog stays open. The
        /// caller's lists are emptied and refilled with copies, so later local edits do not reach
        /// the caller's lists until the next Apply or OK.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
            {
            try
                {
                if (questionForCancellation())
                    {
                    return;
                    }
                pOrgFctList.Clear();
                pOrgMatList.Clear();
                pOrgScalarList.Clear();
                foreach (var expr in localFctList)
                    {
                    pOrgFctList.Add(expr.getCopy());
                    }
                foreach (var expr in localMatList)
                    {
                    pOrgMatList.Add(expr.getCopy());
                    }
                foreach (var expr in localScalarList)
                    {
                    pOrgScalarList.Add(expr.getCopy());
                    }
                // Makes a later Cancel or close still report DialogResult true, since the caller's
                // lists already hold applied data.
                this.dialogDataChanged = true;
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
                }
            }



        /// <summary>
        /// Hands the local objects themselves, not copies, to the caller's lists, then empties the
        /// local lists. The caller's lists are separate list objects, so they keep the elements.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
            {
            try
                {
                if (questionForCancellation())
                    {
                    return;
                    }
                pOrgFctList.Clear();
                pOrgMatList.Clear();
                pOrgScalarList.Clear();
                foreach (var expr in localFctList)
                    {
                    pOrgFctList.Add(expr);
                    }
                foreach (var expr in localMatList)
                    {
                    pOrgMatList.Add(expr);
                    }
                foreach (var expr in localScalarList)
                    {
                    pOrgScalarList.Add(expr);
                    }
                localFctList.Clear();
                localMatList.Clear();
                localScalarList.Clear();
                // Setting DialogResult on a modal WPF window ends the dialog; the Closing handler
                // still runs.
                DialogResult = true;
                Close();
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
                }
            }



        /// <summary>
        /// Discards local edits. DialogResult reflects only whether Apply has already written data
        /// to the caller.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
            {
            try
                {
                if (questionForCancellation())
                    {
                    return;
                    }
                localFctList.Clear();
                localMatList.Clear();
                localScalarList.Clear();
                DialogResult = this.dialogDataChanged; // new data will be reflected
                Close();
                }
            catch (Exception exc)
                {
                this.showStdExceptionMessage(exc);
                }
            }



        /// <summary>
        /// F1 opens the compiled help file at a keyword entry, and Escape takes the same path as
        /// the Cancel button.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
            {
            if (e.Key == Key.F1)
                {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Funktionen definieren");
                }
            else if (e.Key == Key.Escape)
                {
                // The null event args are fine here, since the cancel handler does not read them.
                buttonCancel_Click(sender, null);
                }
            }



        /// <summary>
        /// Also runs for closes from the title bar. Closing is refused while
        /// questionForCancellation returns true, and otherwise DialogResult is true when data was
        /// applied.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
            {
            if (questionForCancellation())
                {
                e.Cancel = true;
                }
            else if (dialogDataChanged)
                {
                DialogResult = true; // new data will be reflected
                }
            }
        }
    }
