/*
 * Lets the user edit a set of named functions against working copies of the caller's scalar,
 * matrix and function lists, and evaluate one function on a background task. The constructor fills
 * local lists from getCopy results. Every edit, nested dialog and evaluation result touches only
 * these local lists until Apply copies them back into the caller's lists, or OK hands the local
 * objects over and closes. An evaluation packs its input into an MCObjPassed and runs actionWorker
 * through Task.Factory.StartNew. The worker posts the same object back to showActionWorkerResult
 * through the Dispatcher, which files the result under the target name and refreshes labels and
 * combo boxes. Nearly every handler first calls questionForCancellation and stops when it returns
 * true, so a running evaluation gates the other actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Security.Cryptography;
using System.Windows.Threading;
using System.Windows.Markup;
using static MCAnalysis.MCExpressionPlausibility;
using static MCAnalysis.MCExpressionStringLogic;
using System.Runtime.CompilerServices;
using static MCAnalysis.MCOptions;
using static MCAnalysis.MCScalar;
using System.ComponentModel;
using static MCAnalysis.MCExpressionSimplify;
using static MCAnalysis.MCExpression;
using static MCAnalysis.MCExpressionMatrixLogic;


namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowDefFct.xaml
    /// </summary>
    public partial class MCWindowDefFct : Window
    //---------------------------------------------------
    {
        /// <summary>
        /// References to the caller's lists, kept so that Apply and OK can clear and refill them;
        /// the constructor only reads them.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        /// <summary>
        /// Working lists that every edit, nested dialog and evaluation in this window reads and
        /// changes; they are passed by reference to the child dialogs and to MCExpressionEval.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        /// <summary>
        /// Set by Apply and never reset, so that Cancel, Escape and closing the window still report
        /// a true DialogResult after an earlier Apply.
        /// </summary>
        private bool dialogDataChanged;
        /// <summary>
        /// Holds the most recent evaluation task; questionForCancellation and
        /// showActionWorkerResult both inspect it, and it stays null until the first evaluation
        /// starts.
        /// </summary>
        private Task actionWorker_Task;
        /// <summary>
        /// Cursor captured at construction and restored by dialogIsEnabled(true) after the wait
        /// cursor.
        /// </summary>
        private Cursor orgCursor;
        //-------------------------

        public MCWindowDefFct(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, string name)
        //------------------------------------------------------------------------------
        {
            InitializeComponent();
            //------------------

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            // Starts with no task, so the questionForCancellation calls made by the first handlers
            // see no evaluation in progress.
            actionWorker_Task = null;
            orgCursor = this.Cursor;
            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();
            dialogDataChanged = false;

            textBoxDependencies.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxDependencies.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            textBoxFct.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxFct.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            textBoxTarget.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxTarget.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // A null original list is skipped, which leaves the matching local list empty.
            if (pOrgFctList != null)
            {
                foreach (MCFct fct in pOrgFctList)
                {
                    localFctList.Add(fct.getCopy());
                }
            }
            if (pOrgMatList != null)
            {
                foreach (MCMat mat in pOrgMatList)
                {
                    localMatList.Add(mat.getCopy());
                }
            }
            if (pOrgScalarList != null)
            {
                foreach (MCScalar scalar in pOrgScalarList)
                {
                    localScalarList.Add(scalar.getCopy());
                }
            }
            // Selects the entry whose name equals the name argument, falling back to the first
            // entry; comboBoxFctName_SelectionChanged reads that selection to fill the input
            // fields.
            updateFunctionNameComboBox(name);
            updateScalarAndMatrixComboBoxen();

            // Clears any result text so the window opens without a stale result shown.
            labelResult1.Content = string.Empty;
            labelEqualResult2.Content = string.Empty;
            labelResult2.Content = string.Empty;
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        //--------------------------------------------------------------------
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }


        /// <summary>
        /// Copies the stored definition of one function into the input controls; the counterpart
        /// getDataItem reads the same four controls back.
        /// </summary>
        private void fillData(MCFct mcFct)
        //-------------------------
        {
            textBoxFct.Text = mcFct.fctStr;
            textBoxTarget.Text = mcFct.targetName;
            // The check box is set only for IS_ABSTRACT; any other value leaves it unchecked.
            checkBoxAbstract.IsChecked = mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT;
            textBoxDependencies.Text = mcFct.dependencyStr;
        }

        /// <summary>
        /// Rebuilds the function combo box from localFctList and selects the entry matching name.
        /// Because k counts every added item, the last matching entry wins if names repeat.
        /// Example: names [f, g, h] with name "g" selects index 1. With no match but a non-empty
        /// list, index 0 is chosen. With an empty list, nothing is selected.
        /// </summary>
        private void updateFunctionNameComboBox(string name)
        //-------------------------------------------------
        {
            int k;

            k = -1;
            comboBoxFctName.Items.Clear();
            foreach (MCFct fct in localFctList)
            {
                comboBoxFctName.Items.Add(fct.name);
                k++;
                if (string.Compare(fct.name, name) == 0)
                {
                    comboBoxFctName.SelectedIndex = k;
                }
            }
            if (comboBoxFctName.Items.Count > 0 && comboBoxFctName.SelectedIndex < 0)
            {
                comboBoxFctName.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilds both combo boxes from the local lists while keeping the previous selection
        /// index, clamped to the new length.
        /// </summary>
        private void updateScalarAndMatrixComboBoxen()
        //--------------------------------------------
        {
            int k1, k2;

            k1 = comboBoxScalar.SelectedIndex;
            k2 = comboBoxMatrix.SelectedIndex;
            comboBoxScalar.Items.Clear();
            comboBoxMatrix.Items.Clear();
            foreach (MCScalar scalar in localScalarList)
            {
                comboBoxScalar.Items.Add(scalar.name);
            }
            foreach (MCMat mat in localMatList)
            {
                comboBoxMatrix.Items.Add(mat.name);
            }
            // Math.Min clamps a previous index that no longer exists. Example: index 3 with 2
            // scalars left gives 1, and an empty list gives -1 (no selection). A previous -1 stays
            // -1.
            comboBoxScalar.SelectedIndex = Math.Min(k1, comboBoxScalar.Items.Count - 1);
            comboBoxMatrix.SelectedIndex = Math.Min(k2, comboBoxMatrix.Items.Count - 1);
        }

        //------------------
        private void checkBoxAbstract_Checked(object sender, RoutedEventArgs e)
        //------------------
        {
            // An abstract function is defined only by its dependencies, so the expression and
            // target boxes are disabled and focus moves to the dependency box.
            try
            {
                textBoxFct.IsEnabled = false;
                textBoxTarget.IsEnabled = false;
                textBoxDependencies.Focus();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        //------------------
        private void checkBoxAbstract_Unchecked(object sender, RoutedEventArgs e)
        //------------------
        {
            try
            {
                // Re-enables the boxes disabled by checkBoxAbstract_Checked and returns focus to
                // the expression box.
                textBoxFct.IsEnabled = true;
                textBoxTarget.IsEnabled = true;
                textBoxFct.Focus();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        //-------------------------------------
        private void comboBoxFctName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        //-------------------------------------
        {
            MCFct? pt;
            string name;

            try
            {
                // While an evaluation runs and questionForCancellation returns true, the new
                // selection is not loaded into the fields.
                if (questionForCancellation() == true)
                {
                    return;
                }
                pt = null;
                // SelectedItem is null while the combo box is cleared and rebuilt; then pt stays
                // null and the fields keep their text.
                if (comboBoxFctName.SelectedItem != null)
                {
                    name = comboBoxFctName.SelectedItem.ToString();
                    pt = localFctList.Find(x => string.Compare(x.name, name) == 0);
                    if (pt != null)
                    {
                        fillData(pt);
                    }
                }
                // Only a function whose stored result is a matrix or an expression can be opened
                // in a separate window. Scalar results, or no function at all, use the text label
                // instead.
                if (pt != null && (pt.mcFctType == MCFct.MCFctType.MATRIX || pt.mcFctType == MCFct.MCFctType.FUNCTION))
                {
                    labelResult1.Visibility = Visibility.Hidden;
                    buttonViewResult.Visibility = Visibility.Visible;
                }
                else
                {
                    labelResult1.Visibility = Visibility.Visible;
                    buttonViewResult.Visibility = Visibility.Hidden;
                }
                // Any shown result belongs to the previous selection, so all three result labels
                // are emptied.
                labelResult1.Content = string.Empty;
                labelEqualResult2.Content = string.Empty;
                labelResult2.Content = string.Empty;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        //------------------------------------------------------------------------------
        private void comboBoxScalar_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        //------------------------------------------------------------------------------
        {
            string? name;

            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                // With nothing selected, an empty name is passed and the scalar dialog receives
                // the local lists themselves.
                name = comboBoxScalar.SelectedItem?.ToString() ?? string.Empty;
                MCWindowDefScalar newWindow1 = new MCWindowDefScalar(localScalarList, localMatList, localFctList, name);
                newWindow1.ShowDialog();
                // The scalar dialog can change localScalarList and localMatList, so both combo
                // boxes are rebuilt after it closes.
                updateScalarAndMatrixComboBoxen();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        //------------------------------------------------------------------------------
        private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        //------------------------------------------------------------------------------
        {
            string? name;
            MCMat? pt;

            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                name = comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;
                // The matrix is looked up by its display name; if no entry matches, no dialog
                // opens.
                pt = localMatList.Find(x => string.Compare(x.name, name) == 0);
                if (pt != null)
                {
                    // The dialog receives the list entry itself, not a copy, so any edits it makes
                    // land directly in localMatList.
                    MCWindowDefMatrixData newWindow2 = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, pt);
                    newWindow2.ShowDialog();
                    newWindow2.Dispose();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        //-----------------------------------
        private MCFct getDataItem()
        //-----------------------------------
        {
            // Builds a new MCFct from the current control contents. The object is not taken from
            // localFctList, so callers look up the stored entry by the returned name.
            MCFct mcFct = new MCFct();
            string? name;

            name = this.comboBoxFctName.SelectedItem?.ToString() ?? string.Empty;
            mcFct.name = name;
            // The expression and target name are normalised through prepareForProcessing and
            // getPreparedNameString; the dependency text is taken unchanged.
            mcFct.fctStr = MCExpression.prepareForProcessing(textBoxFct.Text);
            mcFct.targetName = getPreparedNameString(textBoxTarget.Text);
            mcFct.mcFctAbstract = checkBoxAbstract.IsChecked == true ? MCFct.MCFctAbstract.IS_ABSTRACT : MCFct.MCFctAbstract.IS_NOT_ABSTRACT;
            mcFct.dependencyStr = this.textBoxDependencies.Text;
            return mcFct;
        }

        //------------------------------------------------------------------------------
        private void buttonNew_Click(object sender, RoutedEventArgs e)
        //------------------------------------------------------------------------------
        {
            int n;
            MCFct newFct;
            string oldFctStr;

            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                // The count before the dialog shows whether the name dialog appended a function to
                // localFctList.
                n = localFctList.Count;
                oldFctStr = this.textBoxFct.Text;
                MCWindowDefFctName newWindow1 = new MCWindowDefFctName(localScalarList, localMatList, localFctList);
                // Only a dialog that returns true leads to a refresh; otherwise the combo boxes
                // keep their current state.
                if (newWindow1.ShowDialog() == true)
                {
                    // A new function is assumed to be appended at the end, so the last combo entry
                    // is selected.
                    if (n != localFctList.Count)
                    {
                        this.comboBoxFctName.Items.Clear();
                        foreach (MCFct fct in localFctList)
                        {
                            this.comboBoxFctName.Items.Add(fct.name);
                        }
                        this.comboBoxFctName.SelectedIndex = this.comboBoxFctName.Items.Count - 1;
                        // Selecting the new entry can refill textBoxFct through the selection
                        // handler, so the expression typed before the dialog is put back.
                        this.textBoxFct.Text = oldFctStr;
                    }
                    updateScalarAndMatrixComboBoxen();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        //------------------------------------------------------------------------------
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        //------------------------------------------------------------------------------
        {
            int i;
            MCFct fct;

            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                // The old index is kept so the selection can stay in about the same place after
                // removal.
                i = comboBoxFctName.SelectedIndex;
                fct = new MCFct(comboBoxFctName.Text);
                // List.Remove matches by MCFct equality against a fresh object built from the
                // combo text. If nothing compares equal, the list is unchanged.
                this.localFctList.Remove(fct);
                this.comboBoxFctName.Items.Clear();
                foreach (MCFct fct1 in this.localFctList)
                {
                    this.comboBoxFctName.Items.Add(fct1.name);
                }
                // Clamps the old index to the shorter list. Example: deleting index 2 of 3 leaves
                // 2 items and selects index 1; an empty list gives -1.
                this.comboBoxFctName.SelectedIndex = i < this.comboBoxFctName.Items.Count ? i : this.comboBoxFctName.Items.Count - 1;

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        //------------------------------------------------------------------------------
        private void buttonViewResult_Click(object sender, RoutedEventArgs e)
        //------------------------------------------------------------------------------
        {
            MCFct mcFct;
            MCFct? pt;


            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                // Only the name from the form is used here; the result shown comes from the stored
                // list entry, not from the edit fields.
                mcFct = this.getDataItem();
                pt = this.localFctList.Find(x => string.Compare(x.name, mcFct.name) == 0);
                if (pt == null)
                {
                    return;
                }
                // The branch follows the type written into the entry by the last evaluation.
                // MATRIX opens its result matrix, and FUNCTION opens its simplified expression
                // string.
                if (pt.mcFctType == MCFct.MCFctType.MATRIX)
                {
                    MCWindowDefMatrixData newWindow2 = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, pt.mcMat_result);
                    newWindow2.ShowDialog();
                    newWindow2.Dispose();
                }
                else if (pt.mcFctType == MCFct.MCFctType.FUNCTION)
                {
                    MCWindowDefFctResultFunction newWindow3 = new MCWindowDefFctResultFunction(pt.mcFctStr_result);
                    newWindow3.ShowDialog();
                }
                else
                {
                    MessageBox.Show("Funktionsergebnis ist nicht vom richtigen Typ!", "Fehler");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Switches the window between idle and busy. Only the function combo box is disabled, and
        /// the wait cursor marks the busy state.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        //------------------------------------
        {
            comboBoxFctName.IsEnabled = isEn;
            if (isEn == true)
            {
                this.Cursor = this.orgCursor;
            }
            else
            {
                this.Cursor = Cursors.Wait;
            }
            // Called on both transitions. In buttonAction_Click it runs before
            // MCTask.cancellationToken is read for StartNew.
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Delegates to MCTask with the current task. A true result makes each calling handler
        /// return without acting.
        /// </summary>
        private bool questionForCancellation()
        //------------------------------------
        {
            return MCTask.questionForCancellation(actionWorker_Task);
        }


        //-----------------------------------------------------
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        //-----------------------------------------------------
        {
            string msg;
            MCFct mcFct;

            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                msg = string.Empty;
                // Clears the previous result and hides the view button before the new evaluation,
                // so an old result cannot be opened meanwhile.
                buttonViewResult.Visibility = Visibility.Hidden;
                labelResult1.Visibility = Visibility.Visible;
                labelResult1.Content = string.Empty;
                labelEqualResult2.Content = string.Empty;
                labelResult2.Content = string.Empty;
                mcFct = getDataItem();
                // The form content must pass validationCheck before evaluation. Per the comment
                // below, a passing function is expected to be in localFctList.
                if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcFct) == true)
                {
                    // 'mcFct' ist in 'localFctList' enthalten
                    MCFct? pt;
                    // The stored entry, not the form object, is evaluated. Only the target name is
                    // taken from the form.
                    pt = localFctList.Find(x => string.Compare(x.name, mcFct.name) == 0);
                    if (pt == null)
                    {
                        return;
                    }
                    // An abstract function has no value to compute, so evaluation stops with a
                    // message.
                    if (pt.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                    {
                        MessageBox.Show("Die Funktion ist abstrakt definiert. Der Wert\r\neiner solchen Funktion kann nicht berechnet werden!", "Fehler!");
                        return;
                    }
                    // The transfer object is the only data shared with the worker thread; the
                    // worker writes the outcome back into it.
                    MCObjPassed objPassed = new MCObjPassed();
                    objPassed.pt = pt;
                    objPassed.targetName = mcFct.targetName;
                    // The window goes busy before the task starts; showActionWorkerResult
                    // re-enables it after the wait.
                    dialogIsEnabled(false);
                    // StartNew receives the cancellation token, so a task cancelled before it
                    // begins does not run actionWorker.
                    actionWorker_Task = Task.Factory.StartNew( () => actionWorker(objPassed), MCTask.cancellationToken );
                }
            }
            catch (Exception exc)
            {
                // If starting fails, the busy state is undone so the window does not stay locked.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        //------------------------------------------------------------
        private void showActionWorkerResult(MCObjPassed mcObjPassed)
        //------------------------------------------------------------
        {
            // Runs on the UI thread, queued by actionWorker, and turns the worker's outcome into
            // list entries and label text.
            bool waitErg;

            try
            {
                // Waits for the task to finish. The window is re-enabled before the outcome is
                // checked, so every path after the wait leaves it usable.
                waitErg = MCTask.waitForTask(actionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);
                dialogIsEnabled(true);
                if (waitErg == false)
                {
                    return;
                }
                // An exception from evaluation or simplification shows its message. Any other code
                // that is not NO_ERROR, such as CANCELLED_BY_USER, shows the code and message in a
                // separate error box.
                if (mcObjPassed.rc == MCObjPassed.RCCode.EXCEPTION)
                {
                    labelResult1.Content = "kein Ergebnis!";
                    MessageBox.Show("Exception aufgetreten!\r\n\nrc = [" + mcObjPassed.rc.ToString() + "]\r\n[" +
                        mcObjPassed.excStr + "]", "Fehler");
                    return;
                }
                if (mcObjPassed.rc != MCObjPassed.RCCode.NO_ERROR)
                {
                    labelResult1.Content = "kein Ergebnis!";
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + mcObjPassed.rc.ToString() + "]\r\n" +
                        mcObjPassed.excStr, "Fehler aufgetreten!");
                    return;
                }

                //--------------------------
                // rc == NO_ERROR
                //--------------------------
                MCSymTab? result = mcObjPassed.result;
                // The worker fills result when direct evaluation succeeded and resultOfSimplify
                // only when evaluation returned null.
                MCSymTab? resultOfSimplify = mcObjPassed.resultOfSimplify;
                string targetName = mcObjPassed.targetName;
                string excStr = mcObjPassed.excStr;
                MCFct pt = mcObjPassed.pt;
                MCVarious.MCReg regResult;

                // The simplify result decides the type only when there is no evaluation result. If
                // both are null, the id is null and the default branch reports no result.
                switch ((resultOfSimplify != null && result == null ? resultOfSimplify : result)?.id)
                {
                    //------------------------------
                    case MCSymTab.MCExprId.MCScalar:
                        //------------------------------
                        pt.targetName = targetName;
                        // A scalar or expression outcome replaces any earlier matrix result of the
                        // entry with an empty matrix.
                        pt.mcMat_result = new MCMat();
                        if (result != null)
                        {
                            pt.mcFctType = MCFct.MCFctType.SCALAR;
                            pt.mcScalar_result = result.mcScalar.getCopy();
                            pt.mcFctStr_result = string.Empty;
                            pt.mcScalar_result.name = pt.targetName;
                            // The scalar is stored under the target name only when that name is
                            // not empty and passes validationCheck. The returned flags tell which
                            // combo boxes need rebuilding.
                            if (pt.mcScalar_result.name.Length > 0 && MCVarious.validationCheck(localScalarList, localMatList, localFctList, pt.mcScalar_result) == true)
                            {
                                regResult = MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, pt.mcScalar_result);
                                if (regResult.fctListChanged == true)
                                {
                                    updateFunctionNameComboBox(pt.name);
                                }
                                if (regResult.scalarListChanged == true || regResult.matListChanged == true)
                                {
                                    updateScalarAndMatrixComboBoxen();
                                }
                            }
                            // A real value fits in one label. A complex value is shown twice, in
                            // cartesian and in polar form.
                            if (pt.mcScalar_result.isReal() == true)
                            {
                                labelResult1.Content = pt.mcScalar_result.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                            }
                            else
                            {
                                // 'pt.mcScalar_result.isReal() == false'
                                MCOptions optionElement = MCOptions.getMainOptionElement();
                                // The complex display format is a shared option, so it is set
                                // temporarily for each string and restored afterwards.
                                MCScalar.MCScalarComplexFormat savedFormat = optionElement.mcComplexFormat;
                                optionElement.mcComplexFormat = MCScalar.MCScalarComplexFormat.CARTESIAN;
                                labelResult1.Content = pt.mcScalar_result.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                                labelEqualResult2.Content = "=";
                                optionElement.mcComplexFormat = MCScalar.MCScalarComplexFormat.POLAR;
                                labelResult2.Content = pt.mcScalar_result.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                                optionElement.mcComplexFormat = savedFormat;
                            }
                        }
                        else if (resultOfSimplify != null)
                        {
                            // No numeric value: the simplified expression string becomes the
                            // result, and the entry's type becomes FUNCTION so the view button can
                            // open it.
                            pt.mcFctType = MCFct.MCFctType.FUNCTION;
                            pt.mcScalar_result = new MCScalar();
                            pt.mcFctStr_result = resultOfSimplify.simplified_Str;
                            // The simplified expression is also registered as a function named
                            // after the target, under the same non-empty-name and validation rule
                            // as scalars.
                            MCFct tempMCFct = new MCFct(pt.targetName, pt.mcFctStr_result);
                            if (tempMCFct.name.Length > 0 && MCVarious.validationCheck(localScalarList, localMatList, localFctList, tempMCFct) == true)
                            {
                                regResult = MCVarious.placeMCFctInList(localScalarList, localMatList, localFctList, tempMCFct);
                                if (regResult.fctListChanged == true)
                                {
                                    updateFunctionNameComboBox(pt.name);
                                }
                                if (regResult.scalarListChanged == true || regResult.matListChanged == true)
                                {
                                    updateScalarAndMatrixComboBoxen();
                                }
                            }
                            labelResult1.Visibility = Visibility.Hidden;
                            buttonViewResult.Visibility = Visibility.Visible;
                        }
                        break;
                    //------------------------------
                    case MCSymTab.MCExprId.MCMatrix:
                        //------------------------------
                        pt.mcFctType = MCFct.MCFctType.MATRIX;
                        // The target name from the form is written to the entry in the matrix
                        // branch as in the scalar branch.
                        pt.targetName = targetName;
                        pt.mcScalar_result = new MCScalar();
                        pt.mcFctStr_result = string.Empty;
                        if (result != null)
                        {
                            // 'resultMat' ist ein Ergebnis 
                            if (localMatList.Find(x => string.Compare(x.name, result.mcMat.name) == 0) != null)
                            {
                                // Eine Matrix mit demselben Namen existiert bereit
                                pt.mcMat_result = result.mcMat.getCopy();
                            }
                            else
                            {
                                pt.mcMat_result = result.mcMat;
                            }
                        }
                        else if (resultOfSimplify != null)
                        {
                            // 'resultMat' ist ein Ergebnis von simplify(..) 
                            if (localMatList.Find(x => string.Compare(x.name, resultOfSimplify.mcMat.name) == 0) != null)
                            {
                                // Eine Matrix mit demselben Namen existiert bereit
                                pt.mcMat_result = resultOfSimplify.mcMat.getCopy();
                            }
                            else
                            {
                                pt.mcMat_result = resultOfSimplify.mcMat;
                            }
                        }
                        // The result matrix is renamed to the target. With no target name, it
                        // stays only on the entry and is not placed in localMatList.
                        pt.mcMat_result.name = pt.targetName;
                        if (pt.mcMat_result.name.Length > 0 && MCVarious.validationCheck(localScalarList, localMatList, localFctList, pt.mcMat_result) == true)
                        {
                            regResult = MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, pt.mcMat_result);
                            if (regResult.fctListChanged == true)
                            {
                                updateFunctionNameComboBox(pt.name);
                            }
                            if (regResult.scalarListChanged == true || regResult.matListChanged == true)
                            {
                                updateScalarAndMatrixComboBoxen();
                            }
                        }
                        // Matrix results are viewed through the button, not in the label.
                        labelResult1.Visibility = Visibility.Hidden;
                        buttonViewResult.Visibility = Visibility.Visible;
                        break;
                    //------------------------------
                    default:
                        //------------------------------
                        MessageBox.Show("kein Ergebnis!", "Fehler");
                        // Reached when neither an evaluation nor a simplify result exists. This
                        // includes an evaluation that threw while simplify then returned null
                        // without an error.
                        labelResult1.Content = "kein Ergebnis!";
                        break;
                }

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        //------------------------------------------
        private void actionWorker(object obj_para)
        //------------------------------------------
        {
            MCObjPassed objPassed;
            MCOptions optionElement;
            MCSymTab? result, resultOfSimplify;
            string excStr;
            MCFct pt;
            MCExpressionEval expressionEval;
            MCExpressionSimplify expressionSimplify;
            MCExpressionPlausibility expressionPlausibility;

            //---------------------
            objPassed = (MCObjPassed)obj_para;
            // Runs on a pool thread. It reads and writes the local lists through MCExpressionEval
            // and reports only through objPassed and the Dispatcher.
            optionElement = MCOptions.getMainOptionElement();
            result = null;
            resultOfSimplify = null;
            excStr = string.Empty;
            pt = objPassed.pt;
            // UNDEF marks that no failure has been recorded. The final check turns it into
            // NO_ERROR.
            objPassed.rc = MCObjPassed.RCCode.UNDEF;
            expressionEval = new MCExpressionEval(this.localScalarList, this.localMatList, this.localFctList);
            try
            {
                result = expressionEval.eval(pt);
            }
            catch (Exception exc)
            {
                // A non-cancel exception from eval is not reported yet. Its message is kept and
                // the simplify step still runs.
                excStr = exc.Message;
                if (MCTask.isOperationCanceledException(exc))
                {
                    // A cancellation is reported at once, and simplification is skipped.
                    objPassed.rc = MCObjPassed.RCCode.CANCELLED_BY_USER;
                    Dispatcher.BeginInvoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
                    return;
                }
            }
            //--------------------------
            // Versuch einzuklammern
            //--------------------------
            try
            {
                // Simplification runs only when eval produced no result, because of a thrown
                // exception or a null return.
                if (result == null)
                {
                    expressionSimplify = new MCExpressionSimplify(expressionEval);
                    resultOfSimplify = expressionSimplify.simplify(pt);
                }
                if (resultOfSimplify != null)
                {
                    // 'resultOfSimplify' ist das Ergebnis von Klammersetzung
                    if (resultOfSimplify.isScalar())
                    {
                        expressionPlausibility = new MCExpressionPlausibility(expressionEval);
                        // For scalars, the plausibility check returns the string that replaces the
                        // simplified expression. For matrices, the call's return value is not
                        // used.
                        resultOfSimplify.simplified_Str = expressionPlausibility.checkPlausibility(resultOfSimplify.simplified_Str);
                    }
                    else if (resultOfSimplify.isMatrix())
                    {
                        expressionPlausibility = new MCExpressionPlausibility(expressionEval);
                        expressionPlausibility.checkPlausibility(resultOfSimplify.mcMat);
                    }
                }
            }
            catch (Exception exc)
            {
                // The eval message takes precedence over the simplify message, so the first
                // failure is the one reported.
                objPassed.excStr = excStr.Length > 0 ? excStr : exc.Message;
                objPassed.result = null;
                objPassed.resultOfSimplify = null;
                objPassed.rc = MCTask.isOperationCanceledException(exc) == true ? MCObjPassed.RCCode.CANCELLED_BY_USER : MCObjPassed.RCCode.EXCEPTION;
            }
            // Still UNDEF means that neither a cancellation nor a simplify exception was recorded.
            // An earlier eval exception alone does not prevent NO_ERROR, and in that case excStr
            // is not passed on.
            if (objPassed.rc == MCObjPassed.RCCode.UNDEF)
            {
                // es ist kein Error aufgetreten
                objPassed.result = result;
                objPassed.resultOfSimplify = resultOfSimplify;
                objPassed.rc = MCObjPassed.RCCode.NO_ERROR;
            }
            //-------------------------------
            Dispatcher.BeginInvoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
        }


        //-----------------------------------
        private bool applyCurrentData(object sender, RoutedEventArgs e)
        //-----------------------------------
        {
            // Writes the form contents into localFctList, updating an entry with the same name
            // through copyTo or appending a new one. Returns false when validation fails, and
            // nothing changes then.
            bool ok;
            MCFct mcFct;

            ok = true;
            mcFct = this.getDataItem();
            if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcFct) == true)
            {
                MCFct? pt;
                pt = localFctList.Find(x => string.Compare(x.name, mcFct.name) == 0);
                if (pt != null)
                {
                    mcFct.copyTo(pt);
                }
                else
                {
                    localFctList.Add(mcFct);
                }
            }
            else
            {
                ok = false;
            }
            return ok;
        }

        //------------------------------------------------------------------------------
        private void buttonSet_Click(object sender, RoutedEventArgs e)
        //------------------------------------------------------------------------------
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                // The success flag from applyCurrentData is not used here.
                this.applyCurrentData(sender, e);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        //------------------------------------------------------------------------------
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        //------------------------------------------------------------------------------
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                // The caller's lists are refilled with getCopy results, so the local lists stay
                // independent and further editing in the window does not reach the caller until
                // the next Apply or OK.
                this.pOrgFctList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgScalarList.Clear();
                foreach (MCFct fct in localFctList)
                {
                    pOrgFctList.Add(fct.getCopy());
                }
                foreach (MCMat mat in localMatList)
                {
                    pOrgMatList.Add(mat.getCopy());
                }
                foreach (MCScalar scalar in localScalarList)
                {
                    pOrgScalarList.Add(scalar.getCopy());
                }
                // Recorded so that a later Cancel or close still reports the applied changes.
                dialogDataChanged = true;
            
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        //------------------------------------------------------------------------------
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        //------------------------------------------------------------------------------
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                // Unlike Apply, OK moves the local objects themselves into the caller's lists. The
                // local lists are then only emptied, which leaves the caller's lists holding those
                // objects.
                this.pOrgFctList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgScalarList.Clear();
                foreach (MCFct fct in localFctList)
                {
                    pOrgFctList.Add(fct);
                }
                foreach (MCMat mat in localMatList)
                {
                    pOrgMatList.Add(mat);
                }
                foreach (MCScalar scalar in localScalarList)
                {
                    pOrgScalarList.Add(scalar);
                }
                this.localFctList.Clear();
                this.localMatList.Clear();
                this.localScalarList.Clear();
                // Setting DialogResult to true ends ShowDialog with a true result.
                this.DialogResult = true;
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        //------------------------------------------------------------------------------
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        //------------------------------------------------------------------------------
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                // Local changes are discarded. The result is true only if Apply was used earlier.
                localFctList.Clear();
                localMatList.Clear();
                localScalarList.Clear();
                this.DialogResult = dialogDataChanged;
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        //------------------------------------------------------------------------------
        private void Window_KeyDown(object sender, KeyEventArgs e)
        //------------------------------------------------------------------------------
        {
            // F1 opens the help file at a keyword index entry, and Escape behaves like the Cancel
            // button.
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm",
                        System.Windows.Forms.HelpNavigator.KeywordIndex, "Funktionen definieren");
            }
            else if (e.Key == Key.Escape)
            {
                // The Cancel handler does not use its event arguments, so null is passed.
                this.buttonCancel_Click(sender, null);
            }
        }

        //------------------------------------------------------------------------------
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        //------------------------------------------------------------------------------
        {
            // Closing is vetoed while questionForCancellation returns true, so the evaluation task
            // does not outlive the window in that case.
            if (this.questionForCancellation() == true)
            {
                e.Cancel = true;
                return;
            }
            // Closing through the title bar still reports true after an earlier Apply.
            if (this.dialogDataChanged == true)
            {
                this.DialogResult = true;
            }
        }

        //--------------------------------------------------
        private class MCObjPassed
        //--------------------------------------------------
        {
            /// <summary>
            /// Carries one evaluation between the UI thread and actionWorker. The UI fills pt and
            /// targetName; the worker fills the results, excStr and rc.
            /// </summary>
            public MCFct? pt;
            public MCSymTab? result;
            public MCSymTab? resultOfSimplify;
            public string targetName;
            public string excStr;
            public RCCode rc;


            //------------------------------------------
            public MCObjPassed()
            //------------------------------------------
            {
                // The defaults match the no-outcome state: no results, empty strings and rc UNDEF.
                pt = null;
                result = null;
                resultOfSimplify = null;
                this.targetName = string.Empty;
                this.excStr = string.Empty;
                this.rc = RCCode.UNDEF;
            }

            //-------------------------------
            public enum RCCode
            //-------------------------------
            {
                /// <summary>
                /// UNDEF is the worker's marker for no outcome recorded yet; it becomes NO_ERROR
                /// only if no exception path overwrote it.
                /// </summary>
                UNDEF = -1,                   // Error, number not defined
                NO_ERROR = 0,                 // OK
                EXCEPTION = 1,
                CANCELLED_BY_USER = 2
            };
            //-------------------------------
        }
        //------------------------------------------

        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);
    }

}
