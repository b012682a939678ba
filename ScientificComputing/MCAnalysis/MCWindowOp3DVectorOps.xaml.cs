/*
 * A modal WPF dialog that computes 3D vector operations (cross product, dot product, scalar
 * multiple, sum, difference) on entries chosen from working lists of scalars, matrices and
 * functions, which the constructor fills from getCopy of each caller item. The user picks vector
 * a, an operation and a second operand; buttonAction_Click packs these into an MCObjPassed and
 * starts actionWorker on a background Task. The worker hands the object back through the
 * Dispatcher to showActionWorkerResult, which stores the result in the working lists and refreshes
 * the combo boxes. OK writes the working lists back into the caller's lists, and Cancel discards
 * them. Every user action first calls questionForCancellation with the running task and stops if
 * it returns true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOp3DVectorOps.xaml
    /// </summary>
    public partial class MCWindowOp3DVectorOps : Window
    {
        /// <summary>
        /// Carries one computation's inputs from the UI thread to actionWorker and carries its
        /// outcome back. The worker writes rc and excStr, and for a dot product it may replace
        /// mcScalarAB through the ref argument, so the UI reads the result from this object rather
        /// than from its own locals.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat mcMatA_Passed;
            public MCMat mcMatAB;
            public MCMat mcMatB;
            public MCScalar mcScalarB;
            public MCScalar mcScalarAB;
            public bool symbolicChecked;
            public int selectedIndex;
            /// <summary>
            /// Starts as UNDEF and is overwritten by actionWorker on every path that reaches its
            /// assignment or its catch block.
            /// </summary>
            public MCMat.MCMatError rc;
            public String excStr;
            public MCObjPassed()
            {
                mcMatA_Passed = null;
                mcMatAB = null;
                mcMatB = null;
                mcScalarB = null;
                mcScalarAB = null;
                symbolicChecked = false;
                // A value of -1 matches no case in actionWorker's switch, so it ends in the
                // default branch and yields ERROR_UNKNOWN_METHOD.
                selectedIndex = -1;
                rc = MCMat.MCMatError.UNDEF;
                excStr = String.Empty;
            }
        }
        /// <summary>
        /// The numeric values (0 to 4) must follow the order in which the constructor adds the
        /// items to comboBoxOp, because handlers cast these members to int and compare them with
        /// SelectedIndex. For example, the second item "a*b" has index 1, which is dotProduct.
        /// </summary>
        private enum MCVectorOpIndex
        {
            crossProduct,
            dotProduct,
            scalarMultiplication,
            addition,
            subtraction,
        }
        /// <summary>
        /// The caller's lists, kept as references. Only buttonOk_Click changes them.
        /// </summary>
        private List<MCScalar> pOrgScalarList = null;
        private List<MCMat> pOrgMatList = null;
        private List<MCFct> pOrgFctList = null;
        /// <summary>
        /// Working lists. Sub-dialogs, lookups and computed results all use these, so Cancel can
        /// drop every change by clearing them.
        /// </summary>
        private List<MCScalar> localScalarList = null;
        private List<MCMat> localMatList = null;
        private List<MCFct> localFctList = null;
        /// <summary>
        /// The vector currently chosen as operand a, found by name in localMatList. While it is
        /// null, updateData does nothing and buttonAction_Click refuses to run.
        /// </summary>
        private MCMat mcMatA = null;
        /// <summary>
        /// The most recently started computation. It is passed to MCTask.questionForCancellation
        /// before any other action is allowed.
        /// </summary>
        private Task actionWorker_Task = null;
        /// <summary>
        /// Saved so that dialogIsEnabled(true) can put back the cursor that was in use before the
        /// wait cursor.
        /// </summary>
        private Cursor orgCursor;

        public MCWindowOp3DVectorOps
            (List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();
            var iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            actionWorker_Task = null;
            orgCursor = Cursor;
            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;
            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();
            mcMatA = null;
            // A null caller list is skipped, and its working list stays empty.
            if (pOrgScalarList != null)
            {
                foreach (var singleSItem in pOrgScalarList)
                {
                    localScalarList.Add(singleSItem.getCopy());
                }
            }
            if (pOrgMatList != null)
            {
                foreach (var singleMItem in pOrgMatList)
                {
                    localMatList.Add(singleMItem.getCopy());
                }
            }
            if (pOrgFctList != null)
            {
                foreach (var singleFItem in pOrgFctList)
                {
                    localFctList.Add(singleFItem.getCopy());
                }
            }
            textBoxResultName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxResultName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            // Default name under which the result is stored.
            textBoxResultName.Text = "ab";
            // The index of each item here is the operation code read through MCVectorOpIndex, so
            // adding or reordering items must be matched in that enum.
            comboBoxOp.Items.Add("axb: cross(a,b)");
            comboBoxOp.Items.Add("a*b");
            comboBoxOp.Items.Add("λ*a");
            comboBoxOp.Items.Add("a+b");
            comboBoxOp.Items.Add("a-b");
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst="")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// The operation is selected before vector a. At that point mcMatA is still null, so the
        /// updateData call from comboBoxOp_SelectionChanged returns early. Selecting vector a
        /// afterwards sets mcMatA and fills the list for operand b.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                updateComboBoxVectorA();
                comboBoxOp.SelectedIndex = (int)MCVectorOpIndex.crossProduct;
                comboBoxVectorA.SelectedIndex = 0;
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// Rebuilds the vector-a list from the 3D vectors in localMatList. It then reselects the
        /// previously selected name, so the choice survives while a 3D vector of that name is still
        /// present. Any selection change raised while the list is empty is ignored by
        /// comboBoxVectorA_SelectionChanged, because it returns when SelectedItem is null.
        /// </summary>
        private void updateComboBoxVectorA()
        {
            var vA = comboBoxVectorA.SelectedItem?.ToString() ?? string.Empty;
            comboBoxVectorA.Items.Clear();
            foreach (var singleMItem in localMatList)
            {
                if (singleMItem.is3dVector)
                {
                    comboBoxVectorA.Items.Add(singleMItem.name);
                }
            }
            comboBoxVectorA.SelectedItem = vA;
        }

        /// <summary>
        /// Shared double-click handler for the combo boxes, which opens an editor for the selected
        /// name. The scalar editor opens only for operand b under scalar multiplication; every
        /// other case opens the matrix editor. Both editors receive the working lists.
        /// </summary>
        private void comboBoxes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                string itemName = ((ComboBox)sender).SelectedItem?.ToString() ?? string.Empty;
                Window odw = null;
                if (sender == comboBoxVectorB
                    && comboBoxOp.SelectedIndex == ((int)MCVectorOpIndex.scalarMultiplication))
                {
                    odw = new MCWindowDefScalar(localScalarList, localMatList,
                        localFctList, itemName);
                }
                else
                {
                    odw = new MCWindowDefMatrix(localScalarList, localMatList,
                        localFctList, itemName);
                }
                if (odw != null)
                {
                    var rv = odw.ShowDialog();
                    // Only a dialog result of true triggers a refresh; a false or null result
                    // leaves the lists shown as they were.
                    if (rv == true)
                    {
                        updateComboBoxVectorA();
                        // The selection handler does not use its arguments, so it is called with
                        // nulls to reload mcMatA by name and rebuild the operand-b list after
                        // edits.
                        comboBoxVectorA_SelectionChanged(null, null);
                    }
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        private void comboBoxVectorA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxVectorA.SelectedItem == null)
                    return;
                var itemName = comboBoxVectorA.SelectedItem.ToString();
                // Find returns the first entry whose name compares equal (case-sensitive) or null.
                // A null result makes updateData return without touching operand b.
                mcMatA = localMatList.Find(x => string.Compare(x.name, itemName) == 0);
                updateData();
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// Adjusts the labels to the chosen operation. A dot product yields a scalar, so its value
        /// is shown in labelScalarResult instead of behind the view button. An index of -1 falls
        /// into the non-scalar and non-dot branches.
        /// </summary>
        private void comboBoxOp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxOp.SelectedIndex == ((int)MCVectorOpIndex.scalarMultiplication))
                {
                    labelVectorB.Content = "λ:";
                }
                else
                {
                    labelVectorB.Content = "b:";
                }
                if (comboBoxOp.SelectedIndex == ((int)MCVectorOpIndex.dotProduct))
                {
                    buttonViewOpResult.Visibility = Visibility.Hidden;
                    labelEqual2.Visibility = Visibility.Hidden;
                    labelScalarResult.Visibility = Visibility.Visible;
                    labelScalarResult.Content = string.Empty;
                    labelEqualScalarResult.Visibility = Visibility.Visible;
                }
                else
                {
                    buttonViewOpResult.Visibility = Visibility.Visible;
                    labelEqual2.Visibility = Visibility.Visible;
                    labelScalarResult.Content = string.Empty;
                    labelScalarResult.Visibility = Visibility.Hidden;
                    labelEqualScalarResult.Visibility = Visibility.Hidden;
                }
                updateData();
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// Refills the operand-b list to suit the current operation: 3D vectors for every operation
        /// except scalar multiplication, which lists all scalars. The previously selected name is
        /// restored by counting only the entries actually added. For example, with vectors a, M
        /// (not 3D) and b and a prior selection "b", M is skipped, so b gets index 1. If the name
        /// is no longer listed, no entry is selected.
        /// </summary>
        private void updateData()
        {
            // The counter starts at -1 so that the first added entry gets index 0. A tmpIndex
            // still at -1 means the name was not found.
            int tmpIndex = -1, tmpCounter = -1;
            if (mcMatA == null)
            {
                return;
            }
            if (comboBoxOp.SelectedIndex == -1)
            {
                return;
            }
            // The name is read before Items.Clear, because clearing drops the selection.
            var itemName = comboBoxVectorB.SelectedItem?.ToString() ?? string.Empty;
            comboBoxVectorB.Items.Clear();
            // On a switch to or from scalar multiplication, the remembered name comes from the
            // other kind of list. It is restored only if a scalar and a vector share that name.
            if (comboBoxOp.SelectedIndex != ((int)MCVectorOpIndex.scalarMultiplication))
            {
                // Vectors
                foreach (var singleMItem in localMatList)
                {
                    if (!singleMItem.is3dVector)
                        continue;
                    comboBoxVectorB.Items.Add(singleMItem.name);
                    tmpCounter++;
                    if (string.Compare(itemName, singleMItem.name) == 0)
                    {
                        tmpIndex = tmpCounter;
                    }
                }
            }
            else
            {
                // Scalars
                foreach (var singleSItem in localScalarList)
                {
                    comboBoxVectorB.Items.Add(singleSItem.name);
                    tmpCounter++;
                    if (string.Compare(itemName, singleSItem.name) == 0)
                    {
                        tmpIndex = tmpCounter;
                    }
                }
            }
            if (tmpIndex != -1)
            {
                comboBoxVectorB.SelectedIndex = tmpIndex;
            }
        }

        /// <summary>
        /// Checks only the name of the given matrix. On a failed check it shows the returned error
        /// text and returns false, so callers can simply return afterwards.
        /// </summary>
        private bool validationCheck(MCMat mcMat)
        {
            string errorStr = string.Empty;
            bool rv = true;
            if (MCExpression.isValidName(mcMat.name, ref errorStr)
                != MCExpression.MCValidationNameCheckResult.IS_OK)
            {
                MessageBox.Show(
                    "Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errorStr,
                    "Fehler");
                rv = false;
            }
            return rv;
        }

        /// <summary>
        /// Builds an otherwise empty matrix whose only purpose is to carry the prepared result name
        /// for validation and lookups.
        /// </summary>
        private MCMat getDataItem()
        {
            var rv = new MCMat
            {
                name = MCExpression.getPreparedNameString(textBoxResultName.Text),
            };
            return rv;
        }

        /// <summary>
        /// Opens the data view for the first matrix in localMatList whose name equals the vector-a
        /// selection. Nothing is refreshed afterwards.
        /// </summary>
        private void buttonViewVectorA_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                if (comboBoxVectorA.SelectedItem != null)
                {
                    var itemName = comboBoxVectorA.SelectedItem.ToString();
                    foreach (var singleMItem in localMatList)
                    {
                        if (string.Compare(singleMItem.name, itemName) == 0)
                        {
                            var odw = new MCWindowDefMatrixData(localScalarList, localMatList,
                                localFctList, singleMItem);
                            odw.ShowDialog();
                            odw.Dispose();
                            break;
                        }
                    }
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// For vector operations this works like buttonViewVectorA_Click on the operand-b
        /// selection. Under scalar multiplication it opens the scalar editor, even with an empty
        /// name when nothing is selected.
        /// </summary>
        private void buttonViewVectorB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                string itemName;
                if (comboBoxOp.SelectedIndex != ((int)MCVectorOpIndex.scalarMultiplication))
                {
                    if (comboBoxVectorB.SelectedItem == null)
                        return;
                    itemName = comboBoxVectorB.SelectedItem.ToString();
                    foreach (var singleMItem in localMatList)
                    {
                        if (string.Compare(singleMItem.name, itemName) == 0)
                        {
                            var odw = new MCWindowDefMatrixData(localScalarList, localMatList,
                                localFctList, singleMItem);
                            odw.ShowDialog();
                            odw.Dispose();
                            break;
                        }
                    }
                }
                else
                {
                    itemName = comboBoxVectorB.SelectedItem == null
                        ? string.Empty
                        : comboBoxVectorB.SelectedItem.ToString();
                    var odw = new MCWindowDefScalar(localScalarList,
                        localMatList, localFctList,itemName);
                    odw.ShowDialog();
                    // Runs whatever the scalar dialog returned, so scalars created or changed in
                    // it show up in the operand-b list.
                    updateData();
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// Shows the stored result under the name now in the text box, not necessarily the last
        /// computed one. If no entry of that name exists yet, for example before the first run, the
        /// click silently does nothing.
        /// </summary>
        private void buttonViewOpResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                MCMat tmpMatItem = getDataItem();
                if (!validationCheck(tmpMatItem))
                    return;
                if (comboBoxOp.SelectedIndex != ((int)MCVectorOpIndex.dotProduct))
                {
                    var mcMatDataW = localMatList.Find(x => string.Compare(x.name, tmpMatItem.name) == 0);
                    if (mcMatDataW == null)
                        return;
                    var odw = new MCWindowDefMatrixData(localScalarList, localMatList,
                                localFctList, mcMatDataW);
                    odw.ShowDialog();
                    odw.Dispose();
                }
                else
                {
                    // A dot product is stored in localScalarList, so it is looked up there and its
                    // display-precision string is shown in a separate window.
                    var mainOption = MCOptions.getMainOptionElement();
                    var msDataW = localScalarList.Find(x => string.Compare(x.name, tmpMatItem.name) == 0);
                    if (msDataW == null)
                        return;
                    var odwh = new MCWindowDefFctResultFunction(msDataW.getStringValue(MCOptions.MCPrecision.DISPLAY))
                    {
                        Title = "Skalarprodukt " + msDataW.name,
                    };
                    odwh.ShowDialog();
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// Only the input controls are switched; the action, view, OK and Cancel buttons stay
        /// active and rely on questionForCancellation instead. The cancellation source is reset on
        /// every call. In buttonAction_Click this call comes before Task.Factory.StartNew reads
        /// MCTask.cancellationToken.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            comboBoxVectorA.IsEnabled = isEn;
            comboBoxOp.IsEnabled = isEn;
            comboBoxVectorB.IsEnabled = isEn;
            checkBoxSymbolic.IsEnabled = isEn;
            Cursor = isEn ? orgCursor : Cursors.Wait;
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Callers treat true as a signal to abandon their action, and Window_Closing treats it as
        /// a signal to cancel the close.
        /// </summary>
        private bool questionForCancellation()
        {
            bool rv = MCTask.questionForCancellation(this.actionWorker_Task, string.Empty);
            return rv;
        }

        /// <summary>
        /// Validates the inputs and resolves operand b in the list that fits the operation. It
        /// creates an empty result container, a named matrix or, for a dot product, an intermediate
        /// real scalar. After symbolic and numeric checks of the operands, it starts actionWorker.
        /// Checkbox and combo values are copied into MCObjPassed here, because the worker thread
        /// must not read WPF controls.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                MCMat tmpMatItem;
                MCMat tmpMatItemToOp = null;
                MCMat mcMatBW=null;
                MCScalar mcScalarBW = null;
                MCScalar tmpScalar = null;
                string tmpStr;
                // Guards against a missing name, a missing operand b or operation, or no vector a.
                // Each of these ends with a message and no computation.
                if (textBoxResultName.Text.Length == 0 ||
                    comboBoxVectorB.SelectedItem == null ||
                    comboBoxOp.SelectedItem == null ||
                    mcMatA == null)
                {
                    MessageBox.Show(
                        "Bitte überprüfen Sie Ihre Eingaben!",
                        "Fehler");
                    return;
                }
                if (comboBoxOp.SelectedIndex != ((int)MCVectorOpIndex.scalarMultiplication))
                {
                    tmpStr = comboBoxVectorB.SelectedItem.ToString();
                    mcMatBW = localMatList.Find(x => string.Compare(x.name, tmpStr) == 0);
                }
                else
                {
                    tmpStr = comboBoxVectorB.SelectedItem.ToString();
                    mcScalarBW = localScalarList.Find(x => string.Compare(x.name, tmpStr) == 0);
                }
                tmpMatItem = getDataItem();
                // If the name is invalid, validationCheck has already shown its message, and both
                // containers stay null, so the check below returns.
                if (validationCheck(tmpMatItem))
                {
                    if (comboBoxOp.SelectedIndex != ((int)MCVectorOpIndex.dotProduct))
                    {
                        tmpMatItemToOp = new MCMat(tmpMatItem.name);
                    }
                    else
                    {
                        tmpScalar = new MCScalar(
                            tmpMatItem.name, MCScalar.MCScalarType.INTERMEDIATE,
                            MCScalar.MCScalarValueType.REAL);
                    }
                }
                // Also stops when operand b's name was not found in the list searched above.
                if ((tmpMatItemToOp == null && tmpScalar == null) ||
                    mcMatA == null || (mcMatBW == null && mcScalarBW == null))
                    return;
                // Results of a previous run are hidden before the new run starts. They stay hidden
                // if a check below returns early.
                buttonViewOpResult.Visibility = Visibility.Hidden;
                labelEqual2.Visibility = Visibility.Hidden;
                labelScalarResult.Content = string.Empty;
                labelEqualScalarResult.Visibility = Visibility.Hidden;
                var mcExprEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
                if (mcMatA != null && !MCVarious.symbolicNumericGegencheck(mcExprEval,  mcMatA))
                    return;
                if (mcMatBW != null && !MCVarious.symbolicNumericGegencheck(mcExprEval, mcMatBW))
                    return;
                if (mcScalarBW != null && !MCVarious.symbolicNumericGegencheck(mcExprEval, mcScalarBW))
                    return;

                var objPassed = new MCObjPassed();
                objPassed.mcMatA_Passed = mcMatA;
                objPassed.mcMatAB = tmpMatItemToOp;
                objPassed.mcMatB = mcMatBW;
                objPassed.mcScalarB = mcScalarBW;
                objPassed.mcScalarAB = tmpScalar;
                // IsChecked is nullable; an indeterminate state counts as unchecked.
                objPassed.symbolicChecked = checkBoxSymbolic.IsChecked ?? false;
                objPassed.selectedIndex = comboBoxOp.SelectedIndex;
                dialogIsEnabled(false);
                actionWorker_Task = Task.Factory.StartNew(() => actionWorker(objPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // An exception during setup or task start would otherwise leave the controls
                // disabled and the wait cursor showing.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        /// <summary>
        /// Lets the worker marshal its MCObjPassed to showActionWorkerResult on the UI thread.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Runs on the UI thread after each worker run and re-enables the dialog first. On OK, a
        /// vector result is validated and placed in localMatList and made viewable. A dot-product
        /// scalar is placed in localScalarList and its value is written into the label. Its view
        /// button appears only for symbolic runs. Afterwards both combo lists are rebuilt so the
        /// new entry can be chosen.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed objPassed)
        {
            try
            {
                dialogIsEnabled(true);
                MCMat mcMatResult = objPassed.mcMatAB;
                // This reads the object left in MCObjPassed after the worker's ref call, which may
                // differ from the one created in buttonAction_Click.
                MCScalar mcScalarResult = objPassed.mcScalarAB;
                if (objPassed.rc == MCMat.MCMatError.OK)
                {
                    if (objPassed.selectedIndex != ((int)MCVectorOpIndex.dotProduct))
                    {
                        if (MCVarious.validationCheck(localScalarList, localMatList, localFctList,
                            mcMatResult))
                        {
                            MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList,
                                mcMatResult);
                            buttonViewOpResult.Visibility = Visibility.Visible;
                            labelEqual2.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        if (MCVarious.validationCheck(localScalarList, localMatList, localFctList,
                            mcScalarResult))
                        {
                            MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList,
                                mcScalarResult);
                            labelScalarResult.Content = mcScalarResult.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                            labelEqualScalarResult.Visibility = Visibility.Visible;
                            if (objPassed.symbolicChecked)
                            {
                                buttonViewOpResult.Visibility = Visibility.Visible;
                                labelEqual2.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                buttonViewOpResult.Visibility = Visibility.Hidden;
                                labelEqual2.Visibility = Visibility.Hidden;
                            }
                        }
                    }
                    // The text box content is saved and written back around the list refresh.
                    string resultNameStore = textBoxResultName.Text;
                    updateComboBoxVectorA();
                    updateData();
                    textBoxResultName.Text = resultNameStore;
                }
                else if (objPassed.rc == MCMat.MCMatError.EXCEPTION)
                {
                    MessageBox.Show(
                        "Exception aufgetreten!" + "\r\n\n"
                        + "rc = [" + objPassed.rc.ToString() + "]" + "\r\n"
                        + "[" + objPassed.excStr + "]",
                        "Fehler");
                }
                else
                {
                    MessageBox.Show(
                        "Berechnung kehrt mit Fehlercode zurück!" + "\r\n\n"
                        + "rc = [" + objPassed.rc.ToString() + "]" + "\r\n"
                        + objPassed.excStr,
                        "Fehler aufgetreten!");
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// Runs on a pool thread and touches no controls; it works only on MCObjPassed and the
        /// working lists. Each operation needs its own inputs: operand b as a matrix, or as a
        /// scalar for scalar multiplication, plus the matching result container. A missing input
        /// yields ERROR_UNKNOWN_METHOD instead of a call.
        /// </summary>
        private void actionWorker(object obj_para)
        {
            var objPassed = (MCObjPassed)obj_para;
            MCMat.MCMatError rc = MCMat.MCMatError.UNDEF;
            try
            {
                MCMat matA = objPassed.mcMatA_Passed;
                MCMat matResult = objPassed.mcMatAB;
                MCMat matB = objPassed.mcMatB;
                MCScalar scalarB = objPassed.mcScalarB;
                // The simplifier exists only for symbolic runs. Otherwise null is passed to the
                // operations and the plausibility step below is skipped.
                MCExpressionSimplify exprSimp = objPassed.symbolicChecked
                    ? new MCExpressionSimplify(localScalarList, localMatList, localFctList)
                    : null;
                switch (objPassed.selectedIndex)
                {
                    case ((int)MCVectorOpIndex.crossProduct):
                        if (matB != null && matResult != null)
                        {
                            rc = MCMat.crossProduct3D(matA, matB, matResult, exprSimp, 0);
                        }
                        else
                            rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                    case ((int)MCVectorOpIndex.dotProduct):
                        if (matB != null && objPassed.mcScalarAB != null)
                        {
                            // The result scalar is passed by ref, so the operation may replace the
                            // object held in MCObjPassed.
                            rc = MCMat.dotProduct3D(matA, matB, ref objPassed.mcScalarAB, exprSimp, 0);
                        }
                        else
                            rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                    case ((int)MCVectorOpIndex.scalarMultiplication):
                        if (scalarB != null && matResult != null)
                        {
                            rc = MCMat.scalarProduct3D(matA, scalarB, matResult, exprSimp, 0);
                        }
                        else
                            rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                    case ((int)MCVectorOpIndex.addition):
                        if (matB != null && matResult != null)
                        {
                            rc = MCMat.add3D(matA, matB, matResult, exprSimp, 0);
                        }
                        else
                            rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                    case ((int)MCVectorOpIndex.subtraction):
                        if (matB != null && matResult != null)
                        {
                            rc = MCMat.minus3D(matA, matB, matResult, exprSimp, 0);
                        }
                        else
                            rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                    default:
                        rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                }
                objPassed.rc = rc;
                // Only a dot product sets mcScalarAB, and only the other operations set mcMatAB,
                // so exactly one of these branches applies. The scalar's string value is replaced
                // with the checked string, while the matrix is handed over whole.
                if (rc == MCMat.MCMatError.OK && exprSimp != null)
                {
                    if (objPassed.mcScalarAB != null)
                    {
                        objPassed.mcScalarAB.str_value = new MCExpressionPlausibility(
                            exprSimp, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL)
                            .checkPlausibility(objPassed.mcScalarAB.str_value);
                    }
                    else if (matResult != null)
                    {
                        new MCExpressionPlausibility(
                            exprSimp, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL)
                            .checkPlausibility(matResult);
                    }
                }
                // A failure code without an exception still gets a message text for
                // showActionWorkerResult to display.
                if (rc != MCMat.MCMatError.OK)
                    objPassed.excStr = "Die Operation konnte nicht durchgeführt werden!";
            }
            catch (Exception exc)
            {
                objPassed.excStr = exc.Message;
                objPassed.rc = MCTask.isOperationCanceledException(exc)
                    ? MCMat.MCMatError.MAT_ARITH_CANCELED
                    : MCMat.MCMatError.EXCEPTION;
            }
            // Both the normal path and the catch path reach this call, so the dialog is re-enabled
            // after every run that gets this far. Invoke is synchronous, so the worker waits until
            // the UI has processed the result.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
        }

        /// <summary>
        /// Drops every change by clearing only the working lists and leaves the caller's lists
        /// untouched. Because DialogResult is never set here, ShowDialog reports no acceptance.
        /// Close also passes through Window_Closing.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                mcMatA = null;
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                Close();
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// Replaces the contents of the caller's lists in place with the working items, so
        /// references the caller already holds see the new contents. Clearing the working lists
        /// afterwards empties only those separate list objects, not the items just handed over.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
                foreach (var singleSItem in localScalarList)
                {
                    pOrgScalarList.Add(singleSItem);
                }
                foreach (var singleMItem in localMatList)
                {
                    pOrgMatList.Add(singleMItem);
                }
                foreach (var singleFItem in localFctList)
                {
                    pOrgFctList.Add(singleFItem);
                }
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                // Tells the caller that the dialog was confirmed; buttonCancel_Click never sets
                // this.
                DialogResult = true;
                mcMatA = null;
                Close();
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// F1 opens the help file at the keyword for this dialog. Escape goes through the Cancel
        /// handler, which ignores its event arguments, so null is passed.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(
                    null, "MCAnaHelp.chm",
                     System.Windows.Forms.HelpNavigator.KeywordIndex,
                    "Vektoroperationen");
            }
            else if (e.Key == Key.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Covers every way of closing, including the title bar, and keeps the window open while
        /// questionForCancellation returns true.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (questionForCancellation()) e.Cancel = true;
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

    }
}
