/*
 * Runs a WPF dialog that applies one of five operations (cross product, dot product, scalar
 * multiple, sum, difference) to named 3D vectors and scalars, and stores the result under a name
 * the user types. The constructor copies each item of the caller's scalar, matrix and function
 * lists with getCopy. Every lookup, edit and result placement afterwards works on those local
 * copies; OK moves them into the caller's lists, and Cancel throws them away. Choosing vector a or
 * the operation rebuilds the b list, which holds 3D vectors or, for λ*a, scalars. The action
 * button packs the inputs into an MCObjPassed and runs actionWorker on a task, which hands the
 * same object back to showActionWorkerResult on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using System.ComponentModel;


namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOp3DVectorOps.xaml
    /// </summary>
    public partial class MCWindowOp3DVectorOps : System.Windows.Window
    {

        /// <summary>
        /// Operation codes that the handlers compare against comboBoxOp.SelectedIndex. They only
        /// work because the constructor adds the combo entries in exactly this order, so the two
        /// must be kept in step.
        /// </summary>
        private enum MCVectorOpIndex
        {
            crossProduct = 0,
            dotProduct = 1,
            scalarMultiplication = 2,
            addition = 3,
            subtraction = 4
        }

        /// <summary>
        /// References to the caller's lists. They are only written in buttonOk_Click, where their
        /// contents are replaced by the local working lists.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working copies that the dialog, its child dialogs and the background worker all read and
        /// modify. Results are placed here, not in the caller's lists.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;

        /// <summary>
        /// The local-list vector currently chosen in comboBoxVectorA. It stays null until a
        /// selection resolves to a name in localMatList, and updateData and buttonAction_Click do
        /// nothing while it is null.
        /// </summary>
        private MCMat mcMatA;  //first vektor


        public MCWindowOp3DVectorOps(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();


            // The pack URI loads the window icon from the application's resources.
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            actionWorker_Task = null;
            orgCursor = this.Cursor;

            // The caller's lists are kept by reference so buttonOk_Click can refill them later.
            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();

            mcMatA = null;


            // A null caller list is skipped, so the matching local list starts empty. Each item is
            // copied, so edits made inside this dialog leave the caller's objects untouched until
            // OK.
            if (pOrgScalarList != null)
            {
                foreach (MCScalar mcSc in pOrgScalarList)
                {
                    MCScalar tmpMC = mcSc.getCopy();
                    localScalarList.Add(tmpMC);
                }
            }

            if (pOrgMatList != null)
            {
                foreach (MCMat mcMat in pOrgMatList)
                {
                    MCMat tmpMC = mcMat.getCopy();
                    localMatList.Add(tmpMC);
                }

            }

            if (pOrgFctList != null)
            {
                foreach (MCFct mcFct in pOrgFctList)
                {
                    MCFct tmpMC = mcFct.getCopy();
                    localFctList.Add(tmpMC);
                }

            }

            textBoxResultName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxResultName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            // The default result name offered is "ab".
            textBoxResultName.Text = "ab";

            // Entry order must match MCVectorOpIndex: index 0 is the cross product and index 4 is
            // a-b.
            comboBoxOp.Items.Add("axb: cross(a,b)");
            comboBoxOp.Items.Add("a*b");
            comboBoxOp.Items.Add("λ*a");
            comboBoxOp.Items.Add("a+b");
            comboBoxOp.Items.Add("a-b");

        }
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Fills the a box first, then selects the operation and then a. Selecting the operation
        /// calls updateData while mcMatA is still null, so nothing happens there. Selecting a sets
        /// mcMatA and builds the b list.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {


                updateComboBoxVectorA();
                comboBoxOp.SelectedIndex = 0;
                comboBoxVectorA.SelectedIndex = 0;

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
                return;
            }

        }

        /// <summary>
        /// Rebuilds the a box from the 3D vectors in localMatList and then tries to restore the
        /// previous selection by name.
        /// </summary>
        private void updateComboBoxVectorA()
        {
            // The selection is captured as a string before Clear, because clearing the items drops
            // the selection.
            string selStr = Convert.ToString(comboBoxVectorA.SelectedItem) ?? string.Empty;

            comboBoxVectorA.Items.Clear();

            foreach (MCMat mcMat in localMatList)
            {

                if (mcMat.is3dVector == true)
                {
                    comboBoxVectorA.Items.Add(mcMat.name);
                }
            }

           // If the old name is still listed it becomes selected again. Otherwise the box stays
           // without a selection, and comboBoxVectorA_SelectionChanged returns early on that null
           // selection.
           comboBoxVectorA.SelectedItem = selStr;


        }

        /// <summary>
        /// A double-click on a combo opens a definition dialog seeded with the selected name. It
        /// opens the scalar dialog when the sender is the b box and the operation is λ*a, and the
        /// matrix dialog in every other case.
        /// </summary>
        private void comboBoxes_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Window tmpChildWindow = null;

            try
            {

                if (questionForCancellation() == true)
                    return;

                String tmpStr = Convert.ToString(((System.Windows.Controls.ComboBox)sender).SelectedItem) ?? string.Empty;

                if ((sender == comboBoxVectorB) && (comboBoxOp.SelectedIndex == (int)MCVectorOpIndex.scalarMultiplication))
                {
                    tmpChildWindow = new MCWindowDefScalar(localScalarList, localMatList, localFctList, tmpStr);
                }
                else
                {
                    tmpChildWindow = new MCWindowDefMatrix(localScalarList, localMatList, localFctList, tmpStr);
                }

                if (tmpChildWindow != null)
                {
                    // Lists are refreshed only when the child dialog returns true. The a handler
                    // is then called directly so that mcMatA is re-resolved and the b list is
                    // rebuilt through updateData.
                    if (tmpChildWindow.ShowDialog() == true)
                    {
                       updateComboBoxVectorA();

                       comboBoxVectorA_SelectionChanged(null, null);

                    }
                }

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
                return;

            }

        }

        /// <summary>
        /// Maps the chosen name to an MCMat in localMatList and then rebuilds the b list. When no
        /// vector carries that name, Find yields null and updateData returns at once.
        /// </summary>
        private void comboBoxVectorA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           try
            {
                if (comboBoxVectorA.SelectedItem == null)
                    return;

                string tmpVName = Convert.ToString(comboBoxVectorA.SelectedItem) ?? string.Empty;

                mcMatA = localMatList.Find(x => String.Compare(x.name, tmpVName) == 0);

                updateData();

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
                return;
            }

        }
        /// <summary>
        /// Adapts the b label and the result area to the chosen operation. The dot product shows a
        /// scalar label instead of the view button; every other operation returns a vector shown
        /// through the view button.
        /// </summary>
        private void comboBoxOp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {


                if (comboBoxOp.SelectedIndex == (int)MCVectorOpIndex.scalarMultiplication)
                {
                    labelVectorB.Content = "λ:";
                }
                else
                {
                    labelVectorB.Content = "b:";
                }

                if(comboBoxOp.SelectedIndex == (int)MCVectorOpIndex.dotProduct)
                {
                    buttonViewOpResult.Visibility = Visibility.Hidden;
                    labelEqual2.Visibility = Visibility.Hidden;
                    labelScalarResult.Visibility = Visibility.Visible;
                    // The old scalar text is cleared on each operation change, so a value left
                    // from an earlier run is never shown next to a new operation.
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



                // The b list content depends on the operation, so it has to be rebuilt here.
                updateData();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
                return;
            }
        }

        /// <summary>
        /// Refills comboBoxVectorB with 3D vector names, or with all scalar names for λ*a, and
        /// keeps the previous selection when that name is listed again. It does nothing until both
        /// a and an operation are selected.
        /// </summary>
        private void updateData()
        {
            int idx = -1;
            // cnt starts at -1 so the first added item gets index 0. Example: with vectors a, b, c
            // and a previous selection of b, cnt runs 0, 1, 2 and idx ends at 1.
            int cnt = -1;

            if (mcMatA == null)
                return;

            if (comboBoxOp.SelectedIndex == -1)
                return;

            // The selected name is read before Items.Clear removes it.
            string selStr = Convert.ToString(comboBoxVectorB.SelectedItem) ?? string.Empty;

            comboBoxVectorB.Items.Clear();

            if (comboBoxOp.SelectedIndex != (int)MCVectorOpIndex.scalarMultiplication)
            {
                foreach (MCMat mcMat in localMatList)
                {
                    if (mcMat.is3dVector == true)
                    {
                        comboBoxVectorB.Items.Add(mcMat.name);
                        cnt++;

                        if (String.Compare(selStr, mcMat.name) == 0)
                        {
                            idx = cnt;
                        }

                    }
                }
            }
            else
            {

                foreach (MCScalar mcScal in localScalarList)
                {
                    comboBoxVectorB.Items.Add(mcScal.name);
                    cnt++;

                    if (String.Compare(selStr, mcScal.name) == 0)
                    {
                        idx = cnt;
                    }


                }

            }

            // When the old name is no longer listed, idx stays -1 and the b box is left without a
            // selection.
            if (idx != -1)
            {
                comboBoxVectorB.SelectedIndex = idx;
            }

        }

        /// <summary>
        /// Returns false and shows an error message box with the reason from
        /// MCExpression.isValidName when the name is not valid. Only the name is checked.
        /// </summary>
        private bool validationCheck(MCMat mcMat)
        {

            string errStr = string.Empty;
            bool OK = true;

            if (MCExpression.isValidName(mcMat.name, ref errStr) != MCExpression.MCError.NO_ERROR)
            {
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :" + "\r\n\r\n" + errStr, "Fehler");
                OK = false;
            }

            return OK;
        }

        /// <summary>
        /// Builds an MCMat that carries only the prepared result name from the text box. Callers
        /// use it for validation and to name the real result object.
        /// </summary>
        private MCMat getDataItem()
        {

            MCMat mcItem = new MCMat();

            mcItem.name = MCExpression.getPreparedNameString(textBoxResultName.Text);

            return mcItem;

        }

        /// <summary>
        /// Opens the data view for the selected a vector. It looks the vector up by name in the
        /// local list, shows the window modally and disposes it after it closes. The loop stops at
        /// the first name match.
        /// </summary>
        private void buttonViewVectorA_Click(object sender, RoutedEventArgs e)
        {
            string selStr;
            MCWindowDefMatrixData? tmpMatDataWindow;

            try
            {

                if (questionForCancellation() == true)
                    return;


                if (comboBoxVectorA.SelectedItem != null)
                {

                    selStr = Convert.ToString(comboBoxVectorA.SelectedItem) ?? string.Empty;

                    foreach (MCMat tmpMat in localMatList)
                    {
                        if (String.Compare(tmpMat.name, selStr) == 0)
                        {
                            tmpMatDataWindow = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, tmpMat);
                            tmpMatDataWindow.ShowDialog();
                            tmpMatDataWindow.Dispose();
                            break;
                        }
                    }
                }


            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
                return;
            }

        }

        /// <summary>
        /// For vector operations this opens the data view of the b vector. For λ*a it opens the
        /// scalar definition dialog seeded with the selected scalar name, or with an empty name
        /// when nothing is selected.
        /// </summary>
        private void buttonViewVectorB_Click(object sender, RoutedEventArgs e)
        {
            string selStr;
            MCWindowDefMatrixData tmpMatDataWindow;

            try
            {

                if (questionForCancellation() == true)
                    return;



                if (comboBoxOp.SelectedIndex != (int)MCVectorOpIndex.scalarMultiplication)
                {
                    if (comboBoxVectorB.SelectedItem == null)
                        return;

                    selStr = Convert.ToString(comboBoxVectorB.SelectedItem) ?? string.Empty;

                    foreach (MCMat tmpMat in localMatList)
                    {
                        if (String.Compare(tmpMat.name, selStr) == 0)
                        {
                            tmpMatDataWindow = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, tmpMat);
                            tmpMatDataWindow.ShowDialog();
                            tmpMatDataWindow.Dispose();
                            break;
                        }
                    }
                }
                else
                {
                    selStr = comboBoxVectorB.SelectedItem == null ? string.Empty : Convert.ToString(comboBoxVectorB.SelectedItem);

                    MCWindowDefScalar tmpScalDataWindow = new MCWindowDefScalar(localScalarList, localMatList, localFctList, selStr);
                    tmpScalDataWindow.ShowDialog();
                    // The scalar dialog may have added or changed scalars in the local list, so
                    // the b list is rebuilt afterwards.
                    updateData();
                }


            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
                return;
            }
        }

        /// <summary>
        /// Shows the stored result named in the text box. For vector results it opens the matrix
        /// data view. For the dot product it opens a result window with the scalar's
        /// display-precision text. It returns quietly when no item of that name exists in the local
        /// lists.
        /// </summary>
        private void buttonViewOpResult_Click(object sender, RoutedEventArgs e)
        {

            MCMat tmpMatItem;

            try
            {
                if (questionForCancellation() == true)
                    return;

                tmpMatItem = getDataItem();

                if (validationCheck(tmpMatItem) == false)
                {
                    return;
                }

                if(comboBoxOp.SelectedIndex != (int)MCVectorOpIndex.dotProduct)
                {
                    MCMat curMat = localMatList.Find(x => String.Compare(x.name, tmpMatItem.name) == 0);

                    if (curMat == null)
                        return;

                    MCWindowDefMatrixData matDataWindow = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, curMat);
                    matDataWindow.ShowDialog();
                    matDataWindow.Dispose();
                }
                else
                {

                    _ = MCOptions.getMainOptionElement();

                    MCScalar curScalar = localScalarList.Find(x => String.Compare(x.name, tmpMatItem.name) == 0);

                    if (curScalar == null)
                        return;

                    MCWindowDefFctResultFunction dlg = new MCWindowDefFctResultFunction(curScalar.getStringValue(MCOptions.MCPrecision.DISPLAY));
                    dlg.Title = "Skalarprodukt " + curScalar.name;

                    dlg.ShowDialog();

                }

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
                return;

            }
        }

        /// <summary>
        /// Enables or disables the input combos and the symbolic checkbox together, and switches
        /// between the wait cursor and the cursor saved in the constructor.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            comboBoxVectorA.IsEnabled = isEn;
            comboBoxOp.IsEnabled= isEn;
            comboBoxVectorB.IsEnabled = isEn;
            checkBoxSymbolic.IsEnabled = isEn;

            this.Cursor = isEn ? orgCursor : System.Windows.Input.Cursors.Wait;

            // This runs on both the disable and the enable path. On the disable path it runs
            // before buttonAction_Click reads MCTask.cancellationToken, so the new task gets the
            // token produced after this reset.
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Delegates to MCTask with the current worker task. A true result means the caller must
        /// abort its action, and every handler checks this first.
        /// </summary>
        private bool questionForCancellation()
        {

            return MCTask.questionForCancellation(actionWorker_Task, string.Empty);

        }

        /// <summary>
        /// Holds the last started worker task. It is null until the first run.
        /// </summary>
        private Task? actionWorker_Task;
        private System.Windows.Input.Cursor orgCursor;

        /// <summary>
        /// Validates the inputs, resolves operand b from the matrix or scalar list depending on the
        /// operation, and creates an empty result object named after the text box. After the
        /// operands pass symbolicNumericGegencheck it starts actionWorker on a task.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            string selStr;
            try
            {
                if (questionForCancellation() == true)
                    return;

                MCMat mcMatItem;

                MCMat? tmpMatResultAB = null;

                MCMat? tmpMatB = null;

                MCScalar? tmpScalarB = null;

                MCScalar? tmpScalarResultAB = null;

                // Rejects an empty result name, a missing b or operation, or an unresolved a
                // before any lookup is made.
                if ((textBoxResultName.Text.Length == 0) || (comboBoxVectorB.SelectedItem == null) || (comboBoxOp.SelectedItem == null) || (mcMatA == null))
                {
                    System.Windows.MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben!", "Fehler");
                    return;
                }


                if (comboBoxOp.SelectedIndex != (int)MCVectorOpIndex.scalarMultiplication)
                {
                    selStr = Convert.ToString(comboBoxVectorB.SelectedItem) ?? string.Empty;
                    tmpMatB = localMatList.Find(x => String.Compare(x.name, selStr) == 0);
                }
                else
                {
                    selStr = Convert.ToString(comboBoxVectorB.SelectedItem) ?? string.Empty;
                    tmpScalarB = localScalarList.Find(x => String.Compare(x.name, selStr) == 0);

                }

                mcMatItem = getDataItem();

                // Result objects are created only for a valid name. The dot product gets an
                // INTERMEDIATE real MCScalar, and every other operation gets an MCMat. An invalid
                // name leaves both null, and the next check returns.
                if (validationCheck(mcMatItem) == true)
                {

                    if (comboBoxOp.SelectedIndex != (int)MCVectorOpIndex.dotProduct)
                    {
                        tmpMatResultAB = new MCMat(mcMatItem.name);
                    }
                    else
                    {
                        tmpScalarResultAB = new MCScalar(mcMatItem.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    }

                }

                if ((tmpMatResultAB == null) && (tmpScalarResultAB == null))
                    return;

                // A b name that is no longer found in the local lists also ends the action here
                // without a message.
                if ((mcMatA == null) || ((tmpMatB == null) && (tmpScalarB == null)))
                    return;

                // Hides the old result display before the run, so a previous result is never shown
                // while the new one is computed. showActionWorkerResult makes it visible again on
                // success.
                buttonViewOpResult.Visibility = Visibility.Hidden;
                labelEqual2.Visibility = Visibility.Hidden;
                labelScalarResult.Content = string.Empty;
                labelEqualScalarResult.Visibility = Visibility.Hidden;

                MCExpressionEval mcEE = new MCExpressionEval(localScalarList, localMatList, localFctList);

                // Each operand that is present must pass MCVarious.symbolicNumericGegencheck with
                // an evaluator over the local lists. The first failure ends the action before any
                // task starts.
                if (mcMatA != null)
                {
                    if (MCVarious.symbolicNumericGegencheck(mcEE, mcMatA) == false)
                        return;
                }

                if (tmpMatB != null)
                {
                    if (MCVarious.symbolicNumericGegencheck(mcEE, tmpMatB) == false)
                        return;
                }

                if (tmpScalarB != null)
                {
                    if (MCVarious.symbolicNumericGegencheck(mcEE, tmpScalarB) == false)
                        return;
                }


                MCObjPassed objPassed = new MCObjPassed();

                objPassed.mcMatA_Passed = mcMatA;
                objPassed.mcMatAB = tmpMatResultAB;
                objPassed.mcMatB = tmpMatB;
                objPassed.mcScalarB = tmpScalarB;
                objPassed.mcScalarAB = tmpScalarResultAB;
                // The checkbox state is captured here because the worker runs on another thread
                // and must not read UI controls.
                objPassed.symbolicChecked = checkBoxSymbolic.IsChecked.GetValueOrDefault();

                objPassed.selectedIndex = comboBoxOp.SelectedIndex;

                // Controls are disabled before the task starts, so the inputs cannot change while
                // the worker reads the shared local lists.
                dialogIsEnabled(false);

                // The worker gets its own MCObjPassed, and its results come back in that same
                // object through the dispatcher.
                actionWorker_Task = Task.Factory.StartNew(() => actionWorker(objPassed), MCTask.cancellationToken);

            }
            catch (Exception exc)
            {
                // If starting fails, the controls and cursor are restored, because no worker will
                // call showActionWorkerResult to do it.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
                return;

            }

        }

        /// <summary>
        /// Delegate type used by actionWorker to marshal showActionWorkerResult onto the dispatcher
        /// thread.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Runs on the UI thread after the worker ends. It re-enables the dialog and, on NO_ERROR,
        /// validates the result and places it in the local lists before refreshing the display. On
        /// any other code it shows the return code and message.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed objPassed)
        {
            try
            {
                dialogIsEnabled(true);

                // Only one of these two results is non-null for a given run. Each is dereferenced
                // only in the branch that matches selectedIndex.
                MCMat tmpMatResultAB = objPassed.mcMatAB!;

                MCScalar tmpScalarResultAB = objPassed.mcScalarAB!;



                // A cancelled run arrives as OPERATION_CANCELED and therefore gets the general
                // error-code message, not the exception message.
                if (objPassed.rc == MCMat.MCMatError.NO_ERROR)
                {
                    if(objPassed.selectedIndex != (int)MCVectorOpIndex.dotProduct)
                    {
                        if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, tmpMatResultAB) == true)
                        {
                            MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, tmpMatResultAB);
                            buttonViewOpResult.Visibility = Visibility.Visible;
                            labelEqual2.Visibility = Visibility.Visible;

                        }
                    }
                    else
                    {

                        // For the dot product the value is written into the scalar label. The view
                        // button is shown only for symbolic runs, where the result can be an
                        // expression.
                        if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, tmpScalarResultAB) == true)
                        {
                            MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, tmpScalarResultAB);

                            labelScalarResult.Content = tmpScalarResultAB.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                            labelEqualScalarResult.Visibility = Visibility.Visible;
                            if (objPassed.symbolicChecked == true)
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

                    // The result name is captured before the combo lists are rebuilt and written
                    // back afterwards. The lists are rebuilt so a newly placed vector or scalar
                    // shows up in the a and b boxes.
                    string resName = textBoxResultName.Text;

                    updateComboBoxVectorA();
                    updateData();

                    textBoxResultName.Text = resName;
                }
                else
                {
                    if (objPassed.rc == MCMat.MCMatError.EXCEPTION)
                    {
                        System.Windows.MessageBox.Show("Exception aufgetreten!" + "\r\n" + "\n"
                            + "rc = [" + objPassed.rc.ToString() + "]" + "\r\n"
                            + "[" + objPassed.excStr + "]", "Fehler");

                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!" + "\r\n" + "\n"
                            + "rc = [" + objPassed.rc.ToString() + "]" + "\r\n"
                            + "" + objPassed.excStr, "Fehler aufgetreten!");

                    }

                }



            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
                return;

            }

        }




        /// <summary>
        /// Carries the inputs to the worker thread and the results back: the return code, the error
        /// text and the dot-product scalar the worker may replace. rc starts as UNDEF and
        /// selectedIndex as -1, which no operation matches.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat? mcMatA_Passed;
            public MCMat? mcMatAB;
            public MCMat? mcMatB;
            public MCScalar? mcScalarB;
            public MCScalar? mcScalarAB;
            public bool symbolicChecked;
            public int selectedIndex;
            public MCMat.MCMatError rc;
            public string excStr;


            public MCObjPassed()
            {
                mcMatA_Passed = null;
                mcMatAB = null;
                mcMatB = null;
                mcScalarB = null;
                mcScalarAB = null;
                symbolicChecked = false;
                selectedIndex = -1;
                rc = MCMat.MCMatError.UNDEF;
                excStr = string.Empty;
            }
        }



        /// <summary>
        /// Runs off the UI thread. It dispatches on the captured operation index to the MCMat 3D
        /// routine, optionally with a simplifier for symbolic mode. It writes the return code into
        /// obj and always ends by invoking showActionWorkerResult on the dispatcher, including
        /// after an exception.
        /// </summary>
        private void actionWorker(object? obj_para)
        {

            MCObjPassed obj = (MCObjPassed)obj_para!;
            MCMat.MCMatError rc = MCMat.MCMatError.UNDEF;

            try
            {


                MCMat mcMatA = obj.mcMatA_Passed!;
                MCMat? mcMatAB = obj.mcMatAB;
                MCMat? mcMatB = obj.mcMatB;
                MCScalar? mcScalarB = obj.mcScalarB;


                MCExpressionSimplify? mcES = null;

                // A null mcES means a numeric run. In that case the plausibility pass after the
                // switch is also skipped.
                if (obj.symbolicChecked == true)
                    mcES = new MCExpressionSimplify(localScalarList, localMatList, localFctList);

                switch (obj.selectedIndex)
                {
                    // Each case checks that its operand and result object are present; a missing
                    // one is reported as ERROR_UNKNOWN_METHOD, like an unknown index.
                    case (int)MCVectorOpIndex.crossProduct:
                        {
                            //cross product: axb

                            if ((mcMatB != null) && (mcMatAB != null))
                            {

                                rc = MCMat.crossProduct3D(mcMatA, mcMatB, mcMatAB, mcES);
                            }
                            else
                            {
                                rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                            }

                        }
                        break;

                    case (int)MCVectorOpIndex.dotProduct:
                        {
                            //dot product: a*b

                            if ((mcMatB != null) && (obj.mcScalarAB != null))
                            {

                                // The result scalar is passed by ref, so dotProduct3D can replace
                                // the object. showActionWorkerResult therefore reads it from
                                // obj.mcScalarAB, not from a local copy.
                                rc = MCMat.dotProduct3D(mcMatA, mcMatB, ref obj.mcScalarAB!, mcES);
                            }
                            else
                            {
                                rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                            }


                        }
                        break;


                    case (int)MCVectorOpIndex.scalarMultiplication:
                        {

                            //multiplication: λ*a

                            if ((mcScalarB != null) && (mcMatAB != null))
                            {

                                rc = MCMat.scalarProduct3D(mcMatA, mcScalarB, mcMatAB, mcES);
                            }
                            else
                            {
                                rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                            }

                        }
                        break;

                    case (int)MCVectorOpIndex.addition:
                        {
                            //addition: a+b

                            if ((mcMatB != null) && (mcMatAB != null))
                            {

                                rc = MCMat.add3D(mcMatA, mcMatB, mcMatAB, mcES);
                            }
                            else
                            {
                                rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                            }

                        }
                        break;

                    case (int)MCVectorOpIndex.subtraction:
                        {
                            //subtraction: a-b

                            if ((mcMatB != null) && (mcMatAB != null))
                            {

                                rc = MCMat.minus3D(mcMatA, mcMatB, mcMatAB, mcES);
                            }
                            else
                            {
                                rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                            }

                        }
                        break;

                    default:
                        rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                }

                obj.rc = rc;

                // After a successful symbolic run the result is passed through the plausibility
                // check. A scalar result gets its str_value replaced by the checked string, while
                // a vector result is handed to the checker as an object.
                if ((rc == MCMat.MCMatError.NO_ERROR) && (mcES != null))
                {
                    if(obj.mcScalarAB != null)
                    {
                        MCExpressionPlausibility mcEP = new MCExpressionPlausibility(mcES, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

                        obj.mcScalarAB.str_value = mcEP.checkPlausibility(obj.mcScalarAB.str_value);
                    }
                    else if(mcMatAB != null)
                    {
                        MCExpressionPlausibility mcEP = new MCExpressionPlausibility(mcES, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

                        mcEP.checkPlausibility(mcMatAB);
                    }
                }

                if (rc != MCMat.MCMatError.NO_ERROR)
                {
                    // A non-exception failure keeps its specific rc and gets a general failure
                    // text for the message box.
                    obj.excStr = "Die Operation konnte nicht durchgeführt werden!";
                }
            }
            catch (Exception exc)
            {
                obj.excStr = exc.Message;
                // A cancellation is told apart from other exceptions so that the result handler
                // can report it with its own code.
                obj.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.OPERATION_CANCELED : MCMat.MCMatError.EXCEPTION;
            }


            // Invoke blocks the worker until the UI-thread handler has run, because WPF controls
            // can only be touched on the dispatcher thread.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), new object[] { obj });

            return;
        }




        /// <summary>
        /// Discards the dialog's working data: it clears the local lists and the a selection, then
        /// closes. The caller's lists are left unchanged. Window_Closing still runs its
        /// cancellation check.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                    return;


                mcMatA = null;

                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                this.Close();

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
                return;

            }
        }

        /// <summary>
        /// Replaces the contents of the caller's lists with the local items, keeping the same list
        /// instances the caller holds. It then empties the local lists and closes with DialogResult
        /// true.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                    return;

                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (MCScalar mcSc in localScalarList)
                {
                    pOrgScalarList.Add(mcSc);
                }

                foreach (MCMat mcMat in localMatList)
                {
                    pOrgMatList.Add(mcMat);
                }

                foreach (MCFct mcFct in localFctList)
                {
                    pOrgFctList.Add(mcFct);
                }

                // Clearing the local lists does not affect the caller's lists, because they are
                // separate list objects that now hold the same items.
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                this.DialogResult = true;
                mcMatA = null;
                this.Close();

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
                return;

            }
        }

        /// <summary>
        /// F1 opens the help file at the keyword index entry for vector operations. Escape goes
        /// through the same path as the Cancel button, with null event arguments.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //keyboard access

            if (e.Key == Key.F1)
            {
                Help.ShowHelp(null, "MCAnaHelp.chm", HelpNavigator.KeywordIndex, "Vektoroperationen");
                return;
            }
            else if (e.Key == Key.Escape)
            {
                this.buttonCancel_Click(sender, null);
            }



        }

        /// <summary>
        /// Blocks closing, whether by the title bar, Cancel or OK, when questionForCancellation
        /// reports that the close should not go ahead.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                    e.Cancel = true;

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
                return;

            }
        }




    }
}
