/*
 * A dialog that lets the user pick a matrix A, an operation (matrix product, scalar times matrix,
 * sum or difference) and a second operand B, and computes a named result matrix on a background
 * task. The constructor copies the caller's scalar, matrix and function lists, and all work
 * happens on those copies; only buttonOk_Click writes them back into the caller's lists, while
 * Cancel drops them. Selection changes in the A and operation combo boxes resolve mcMatA and call
 * updateData, which refills the B combo box with operands whose dimensions fit. buttonAction_Click
 * validates the input, packs it into an MCObjPassed, disables the controls and starts actionWorker
 * as a task. The worker stores a result code and hands the object back to showActionWorkerResult
 * on the UI thread through the Dispatcher; most handlers first call questionForCancellation so
 * that nothing runs against a computation still in progress.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using static MCAnalysis.MCVarious;
using System.ComponentModel;

namespace MCAnalysis
{
    /// <summary>
    /// Matrix-Basis-Operationen 
    /// </summary>
    public partial class MCWindowOpMatrixBasics : Window
    {
        /// <summary>
        /// The caller's lists, kept by reference. Only buttonOk_Click changes them, by replacing
        /// their whole contents.
        /// </summary>
        List<MCScalar> pOrgScalarList;
        List<MCMat> pOrgMatList;
        List<MCFct> pOrgFctList;

        /// <summary>
        /// Working copies that this dialog and the child dialogs it opens read and change, so edits
        /// stay isolated until OK.
        /// </summary>
        List<MCScalar> localScalarList;
        List<MCMat> localMatList;
        List<MCFct> localFctList;
        /// <summary>
        /// Operand A as found by name in localMatList. It stays null until a selection resolves,
        /// and updateData does nothing while it is null.
        /// </summary>
        MCMat mcMatA;

        /// <summary>
        /// The running computation, if any. It is passed to MCTask.questionForCancellation before
        /// each user action.
        /// </summary>
        Task actionWorker_Task;
        /// <summary>
        /// The cursor that dialogIsEnabled(true) puts back after the wait cursor.
        /// </summary>
        Cursor orgCursor;

        /// <summary>
        /// The numeric values must match the order in which the constructor adds items to
        /// comboBoxOp, because SelectedIndex is compared against these values.
        /// </summary>
        enum MCBasicOpIndex { multiplication, scalarMultiplication, addition, subtraction}

        /// <summary>
        /// Each element of a non-null caller list is copied with getCopy into a fresh local list. A
        /// null caller list leaves its local list empty.
        /// </summary>
        public MCWindowOpMatrixBasics(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();
            System.Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            actionWorker_Task = null;
            orgCursor = this.Cursor;

            this.pOrgFctList = pOFL;
            this.pOrgMatList = pOML;
            this.pOrgScalarList = pOSL;

            localScalarList = new List<MCScalar>();  // sicherheitshalber beim Öffnen des Fensters immer neu erzeugen
            localMatList = new List<MCMat>();        // sicherheitshalber beim Öffnen des Fensters immer neu erzeugen
            localFctList = new List<MCFct>();        // sicherheitshalber beim Öffnen des Fensters immer neu erzeugen

            mcMatA = null;

            if (this.pOrgScalarList != null)
            {
                foreach (var e in this.pOrgScalarList)
                {
                    localScalarList.Add(e.getCopy());
                }
            }
            if (this.pOrgMatList != null)
            {
                foreach (var e in this.pOrgMatList)
                {
                    localMatList.Add(e.getCopy());
                }
            }
            if (this.pOrgFctList != null)
            {
                foreach (var e in this.pOrgFctList)
                {
                    localFctList.Add(e.getCopy());
                }
            }

            textBoxResultName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxResultName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            // The default result name is AB. The user can change it, and it is checked only when
            // the operation is started.
            textBoxResultName.Text = "AB";

            // These four items must stay in the same order as MCBasicOpIndex: multiplication,
            // scalarMultiplication, addition, subtraction.
            comboBoxOp.Items.Add(@"A*B");
            comboBoxOp.Items.Add(@"κ*A");
            comboBoxOp.Items.Add(@"A+B");
            comboBoxOp.Items.Add(@"A-B");

            // Hidden until a computation succeeds, because before that there is no result to look
            // at.
            buttonViewOpResult.Visibility = Visibility.Hidden; // noch keine Daten
        }
        /// <summary>
        /// zeigt Exception-Infos in einer MessageBox an
        /// </summary>
        /// <param name="exc">Exception</param>
        /// <param name="msgFirst">ein vorangestellter Text</param>
        private void showStdExceptionMessage(System.Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, string.Empty);
        }
        /// <summary>
        /// Fills combo box A first, then selects index 0 in both combo boxes. Setting SelectedIndex
        /// fires the selection handlers, which resolve mcMatA and build the B list.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                updateComboBoxMatrixA();
            
                comboBoxOp.SelectedIndex = 0;
                comboBoxMatrixA.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, string.Empty);
            }
        }
        /// <summary>
        /// aktualisiert die Combobox (Operand 1)
        /// </summary>
        private void updateComboBoxMatrixA()
        {
            // The old name is read before Clear, so the selection survives the refill. If that
            // name is no longer in the list, no item ends up selected.
            string anOldName = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
            comboBoxMatrixA.Items.Clear();
            foreach (var item in localMatList)
            {
                comboBoxMatrixA.Items.Add(item.name);
            }
            comboBoxMatrixA.SelectedItem = anOldName;
        }
        /// <summary>
        /// Opens the scalar definition dialog for the B box under scalar multiplication, and the
        /// matrix definition dialog in every other case, with the current name preselected. When
        /// the dialog returns true, the lists may have changed, so A is refilled and re-resolved.
        /// </summary>
        private void comboBoxes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                string anOldName = ((ComboBox)sender).SelectedItem?.ToString() ?? string.Empty;
                Window window = null;
                if (sender == comboBoxMatrixB && comboBoxOp.SelectedIndex == (int)MCBasicOpIndex.scalarMultiplication) // Skalarmultiplikation
                {
                    window = new MCWindowDefScalar(this.localScalarList, this.localMatList, this.localFctList, anOldName);
                }
                else
                {
                    window = new MCWindowDefMatrix(this.localScalarList, this.localMatList, this.localFctList, anOldName);
                }
                if (window != null && window.ShowDialog() == true)
                {
                    updateComboBoxMatrixA();
                    // The handler does not use its arguments, so passing nulls just reruns the
                    // lookup of mcMatA and the refill of B.
                    comboBoxMatrixA_SelectionChanged(null, null);
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, string.Empty);
            }
        }

        private void comboBoxMatrixA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxMatrixA.SelectedItem == null) return;

                string name = comboBoxMatrixA.SelectedItem.ToString();
                // The names are compared ordinally and must match exactly. If no matrix has the
                // name, Find gives null and updateData returns at once.
                mcMatA = localMatList.Find(x => string.Compare(x.name, name) == 0);

                updateData();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, string.Empty);
            }
        }
        private void comboBoxOp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Under scalar multiplication the second operand is a scalar κ, so the label
                // changes and updateData lists scalars instead of matrices.
                if (comboBoxOp.SelectedIndex == (int)MCBasicOpIndex.scalarMultiplication)
                    labelMatrixB.Content = @"κ:"; // Skalar
                else
                    labelMatrixB.Content = @"B:";
                updateData();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, string.Empty);
            }
        }
        /// <summary>
        /// aktualisiert die anderen Controls in Abhängigkeit von comboBoxMatrixA und comboBoxOp
        /// </summary>
        private void updateData()
        {
            // index für B
            int index = -1;
            // index2 counts the items added to B, and index keeps the position of the previously
            // selected name. Example: A is 2×3, the list holds M1 (3×4), M2 (2×2) and M3 (3×1),
            // and M3 was selected. For A*B, M1 goes to position 0 and M3 to position 1, so index
            // becomes 1 and M3 is selected again.
            int index2 = -1;

            // Either early return leaves the B combo box as it was.
            if (mcMatA == null) return;

            if (comboBoxOp.SelectedIndex == -1) return;

            // Clear also removes the selection, so the old name has to be captured before it.
            string anOldName = comboBoxMatrixB.SelectedItem?.ToString() ?? string.Empty;
            comboBoxMatrixB.Items.Clear();
            if (comboBoxOp.SelectedIndex == (int)MCBasicOpIndex.multiplication)
            { // AB, hier nur Matrix B
                foreach (var item in localMatList)
                {
                    // A*B is defined only when A has as many columns as B has rows. A itself is
                    // listed only when it is square.
                    if (mcMatA.columns == item.rows)
                    {
                        comboBoxMatrixB.Items.Add(item.name);
                        index2++;
                        if (string.Compare(anOldName, item.name) == 0) index = index2;
                    }
                }
            }
            else if (comboBoxOp.SelectedIndex == (int)MCBasicOpIndex.scalarMultiplication) // Skalarmultiplikation
            { // κ*A mit Skalar B
                // Any scalar can multiply any matrix, so every scalar is listed without a filter.
                foreach (var item in localScalarList)
                {
                    comboBoxMatrixB.Items.Add(item.name);
                    index2++;
                    if (string.Compare(anOldName, item.name) == 0) index = index2;
                }
            }
            else if (comboBoxOp.SelectedIndex == (int)MCBasicOpIndex.addition || comboBoxOp.SelectedIndex == (int)MCBasicOpIndex.subtraction)
            { // Addition/Subtraktion
                foreach (var item in localMatList)
                {
                    // A sum or difference needs identical dimensions, so only matrices of the same
                    // shape as A (A itself included) are listed.
                    if (mcMatA.columns == item.columns && mcMatA.rows == item.rows)
                    {
                        comboBoxMatrixB.Items.Add(item.name);
                        index2++;
                        if (string.Compare(anOldName, item.name) == 0) index = index2;
                    }
                }
            }

            // If the old B is not compatible with the new A or operation, nothing is selected, and
            // buttonAction_Click then refuses to start.
            if (index != -1)
            {
                comboBoxMatrixB.SelectedIndex = index;
            }
        }
        /// <summary>
        /// prüft den Namen der Ergebnismatrix
        /// </summary>
        /// <param name="mcMat">Matrix mit dem TextBox Result</param>
        /// <returns>Flag, ob Check ohne Fehler</returns>
        private bool validationCheck(MCMat mcMat)
        {
            // The name goes to MCExpression.isValidName with a limit argument of 16. Any result
            // other than IS_OK shows the text it filled into strInvalid.
            String strInvalid = String.Empty;
            bool retFlag = true;

            if (MCExpression.isValidName(mcMat.name, ref strInvalid, null, 16) != MCExpression.MCValidationNameCheckResult.IS_OK)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n" + strInvalid, "Fehler");
                retFlag = false;
            }
            return retFlag;
        }
        private MCMat getDataItem()
        {
            // The result holds only the prepared name from the text box and no data. It serves for
            // name checks and for lookups.
            MCMat tmpMatItem = new MCMat();
            tmpMatItem.name = MCExpression.getPreparedNameString(textBoxResultName.Text);
            return tmpMatItem;
        }

        private void buttonViewMatrixA_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Blocked while a computation is being asked about. The data dialog receives the
                // item from localMatList together with the local lists.
                if (questionForCancellation()) return;

                if (comboBoxMatrixA.SelectedItem != null)
                {
                    string name = comboBoxMatrixA.SelectedItem.ToString();
                    MCMat tmpMatItem = localMatList.Find(x => string.Compare(x.name, name) == 0);
                    if (tmpMatItem != null)
                    {
                        MCWindowDefMatrixData window = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, tmpMatItem);
                        window.ShowDialog();
                        window.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, string.Empty);
            }
        }
        private void buttonViewMatrixB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                // B refers to a matrix for every operation except scalar multiplication, so the
                // dialog used and the list searched depend on the selected operation.
                if (comboBoxOp.SelectedIndex != (int)MCBasicOpIndex.scalarMultiplication)
                { // nicht Skalarmultiplikation
                    if (comboBoxMatrixB.SelectedItem == null) return;

                    string name = comboBoxMatrixB.SelectedItem.ToString();
                    MCMat tmpMatItem = localMatList.Find(x => string.Compare(x.name, name) == 0);
                    if (tmpMatItem != null)
                    {
                        MCWindowDefMatrixData window = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, tmpMatItem);
                        window.ShowDialog();
                        window.Dispose();
                    }
                }
                else
                { // Skalarmultiplikation
                    string name = comboBoxMatrixB.SelectedItem == null ? string.Empty : comboBoxMatrixB.SelectedItem.ToString();
                    MCWindowDefScalar window = new MCWindowDefScalar(localScalarList, localMatList, localFctList, name);
                    window.ShowDialog();
                    // The B list is rebuilt after the scalar dialog whatever it returns, so the
                    // box matches localScalarList as it is now.
                    updateData(); // wegen den Skalarwerten
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, string.Empty);
            }
        }

        private void buttonViewOpResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                MCMat tmpMatItem = getDataItem();

                if (!validationCheck(tmpMatItem))
                    return;

                // The lookup uses whatever name is in the text box right now. If the text was
                // edited after a computation, a different matrix with that name, or none, is
                // shown.
                MCMat mcMatAB = localMatList.Find(x => string.Compare(x.name, tmpMatItem.name) == 0);
                if (mcMatAB != null)
                {
                    MCWindowDefMatrixData window = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, mcMatAB);
                    window.ShowDialog();
                    window.Dispose();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, string.Empty);
            }
        }
        /// <summary>
        /// Einstellen, ob Dialogelemente bedienbar
        /// </summary>
        /// <param name="isEn">wenn true, wieder bedienbar</param>
        private void dialogIsEnabled(bool isEn)
        {
            // Only the operand and option controls are switched; the buttons stay enabled and rely
            // on questionForCancellation. Each call, disabling or enabling, also resets MCTask's
            // cancellation source and token.
            comboBoxMatrixA.IsEnabled = isEn;
            comboBoxMatrixB.IsEnabled = isEn;
            comboBoxOp.IsEnabled = isEn;
            checkBoxSymbolic.IsEnabled = isEn;
            this.Cursor = isEn ? orgCursor : Cursors.Wait;
            MCTask.resetCtsAndToken();
        }
        private bool questionForCancellation()
        {
            // Returns true when the caller should stop. Every user-facing handler returns as soon
            // as this gives true.
            return MCTask.questionForCancellation(actionWorker_Task, string.Empty);
        }
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCMat mcMatB = null;
            MCScalar mcScalarB = null;

            MCMat mcMatAB = null;

            try
            {
                if (questionForCancellation()) return;

                // All four inputs must be present. A B that does not fit has already been kept out
                // of the B list by updateData, so an incompatible pair shows up here as a missing
                // selection.
                if (textBoxResultName.Text.Length == 0 ||
                    comboBoxMatrixB.SelectedItem == null ||
                    comboBoxOp.SelectedItem == null ||
                    mcMatA == null)
                {
                    MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben!", "Fehler");
                    return;
                }

                // The same B name is resolved in the matrix list or in the scalar list depending
                // on the operation, so exactly one of mcMatB and mcScalarB can be set.
                if (comboBoxOp.SelectedIndex != (int)MCBasicOpIndex.scalarMultiplication)
                { // nicht Skalarmultiplikation
                    string name = comboBoxMatrixB.SelectedItem.ToString(); // B
                    mcMatB = localMatList.Find(x => string.Compare(x.name, name) == 0);
                }
                else
                { // Skalarmultiplikation
                    string name = comboBoxMatrixB.SelectedItem.ToString(); // B
                    mcScalarB = localScalarList.Find(x => string.Compare(x.name, name) == 0);
                }

                MCMat tmpMatItem = getDataItem();

                // An invalid name shows a message in validationCheck and leaves mcMatAB null, so
                // the check below returns without a second message.
                if (validationCheck(tmpMatItem))
                {
                    mcMatAB = new MCMat(tmpMatItem.name);
                }

                if (mcMatAB == null || mcMatA == null || (mcMatB == null && mcScalarB == null))
                {
                    return;
                }

                // Hidden again so that a stale result cannot be opened while the new one is
                // computed or after it fails.
                buttonViewOpResult.Visibility = Visibility.Hidden; // noch keine Daten

                // mit den Variablen gegenchecken
                MCExpressionEval mcExprEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
                // Each operand present is passed to MCVarious.symbolicNumericGegencheck with an
                // evaluator built on the local lists. A false return stops before any task is
                // created.
                if (mcMatA != null && !MCVarious.symbolicNumericGegencheck(mcExprEval, mcMatA)) return;
                if (mcMatB != null && !MCVarious.symbolicNumericGegencheck(mcExprEval, mcMatB)) return;
                if (mcScalarB != null && !MCVarious.symbolicNumericGegencheck(mcExprEval, mcScalarB)) return;

                // The checkbox state and the operation index are read here on the UI thread,
                // because the worker must not touch the controls.
                MCObjPassed mcObjPassed = new MCObjPassed();
                mcObjPassed.mcMatA_Passed = mcMatA;
                mcObjPassed.mcMatAB = mcMatAB;
                mcObjPassed.mcMatB = mcMatB;
                mcObjPassed.mcScalarB = mcScalarB;
                mcObjPassed.symbolicChecked = checkBoxSymbolic.IsChecked == true;
                mcObjPassed.selectedIndex = comboBoxOp.SelectedIndex;
                // The controls are disabled, which also resets the token, before the task starts,
                // so StartNew receives the freshly reset MCTask.cancellationToken.
                dialogIsEnabled(false);
                actionWorker_Task = Task.Factory.StartNew(() => actionWorker(mcObjPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // Puts the controls and cursor back if anything failed before or while the task
                // was started.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);
        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke. It re-enables the dialog first, so the
        /// controls come back even when the result is rejected or an error is shown.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed mcObjPassed)
        {
            try
            {
                dialogIsEnabled(true);

                if (mcObjPassed.rc == MCMat.MCMatError.NO_ERROR)
                {
                    MCMat mcMat = mcObjPassed.mcMatAB;
                    // Validierungen
                    if (!MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, mcMat))
                        return;
                    var result = MCVarious.placeMCMatInList(this.localScalarList, this.localMatList, this.localFctList, mcMat);
                    // Only a change to the matrix list adds the new name to combo box A. The same
                    // name is not added twice.
                    if (result.matListChanged)
                    {
                        comboBoxMatrixA.Items.Add(mcMat.name);
                    }

                    // mcMatA is looked up again by name, because placing the result can change
                    // which object under that name sits in localMatList, for example when the
                    // result takes the name of A. If nothing is found, the old reference is kept.
                    if (mcMatA != null) mcMatA = localMatList.Find(x => string.Compare(x.name, mcMatA.name) == 0) ?? mcMatA;
                    // The B list is rebuilt so that the new result appears there if its dimensions
                    // fit.
                    updateData();
                    buttonViewOpResult.Visibility = Visibility.Visible;
                }
                else if (mcObjPassed.rc == MCMat.MCMatError.EXCEPTION)
                {
                    // EXCEPTION carries the exception message in excStr, set by actionWorker's
                    // catch block.
                    MessageBox.Show("Exception aufgetreten!\r\n" +
                        "\nrc = [" + mcObjPassed.rc.ToString() + "]" + "\r\n" + "[" + mcObjPassed.excStr + "]", "Fehler");
                }
                else
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n" +
                        "\nrc = [" + mcObjPassed.rc.ToString() + "]" + "\r\n" + mcObjPassed.excStr, "Fehler aufgetreten!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, string.Empty);
            }
        }
        /// <summary>
        /// Runs on the worker task. It reads only the lists and the passed object, and reaches the
        /// UI only through the final Dispatcher.Invoke.
        /// </summary>
        private void actionWorker(object obj_para)
        {
            MCObjPassed mcObjPassed = (MCObjPassed)obj_para;
            MCMat.MCMatError irc = MCMat.MCMatError.UNDEF;
            try
            {
                MCMat mcMatA = mcObjPassed.mcMatA_Passed;
                MCMat mcMatAB = mcObjPassed.mcMatAB;
                MCMat mcMatB = mcObjPassed.mcMatB;
                MCScalar mcScalarB = mcObjPassed.mcScalarB;
                
                // The simplifier exists only when the symbolic option was checked. Otherwise null
                // goes to the MCMat operation.
                MCExpressionSimplify mcExprSimp = mcObjPassed.symbolicChecked ? new MCExpressionSimplify(this.localScalarList, this.localMatList, this.localFctList) : null;

                // selectedIndex picks the MCMat routine. A missing operand, or an index outside
                // the enum such as the default of -1, gives ERROR_UNKNOWN_METHOD.
                switch (mcObjPassed.selectedIndex)
                {
                    case (int)MCBasicOpIndex.multiplication:
                        if (mcMatB != null)
                        {
                            irc = MCMat.matProduct(mcMatA, mcMatB, mcMatAB, mcExprSimp, 0);
                        }
                        else irc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                    case (int)MCBasicOpIndex.scalarMultiplication:
                        if (mcScalarB != null)
                        {
                            irc = MCMat.scalarProduct(mcMatA, mcScalarB, mcMatAB, mcExprSimp, 0);
                        }
                        else irc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                    case (int)MCBasicOpIndex.addition:
                        if (mcMatB != null )
                        {
                            irc = MCMat.add(mcMatA, mcMatB, mcMatAB, mcExprSimp, 0);
                        }
                        else irc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                    case (int)MCBasicOpIndex.subtraction:
                        if (mcMatB != null)
                        {
                            irc = MCMat.minus(mcMatA, mcMatB, mcMatAB, mcExprSimp, 0);
                        }
                        else irc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                    default:
                        irc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                }

                mcObjPassed.rc = irc;
                // The plausibility check runs only after a successful symbolic computation, since
                // it needs the simplifier.
                if (irc == MCMat.MCMatError.NO_ERROR && mcExprSimp != null && mcMatAB != null)
                { // Verwendung der Variablen in Plausibilitätsprüfung
                    new MCExpressionPlausibility(mcExprSimp, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility(mcMatAB);
                }

                // Any code other than NO_ERROR gets this generic text, which
                // showActionWorkerResult shows after the code.
                if (irc != MCMat.MCMatError.NO_ERROR)
                    mcObjPassed.excStr = "Die Operation konnte nicht durchgeführt werden!";
            }
            catch (Exception exc)
            {
                mcObjPassed.excStr = exc.Message;
                // A cancellation recognized by MCTask becomes OPERATION_CANCELED. Every other
                // exception becomes EXCEPTION with its message kept.
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.OPERATION_CANCELED : MCMat.MCMatError.EXCEPTION;
            }

            // This sits after the try/catch, so the UI handler runs on both the success path and
            // the error path. Invoke blocks the worker until that handler has finished.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(this.showActionWorkerResult), mcObjPassed); // workerthread -> UI-Thread
        }
        /// <summary>
        /// Carries the inputs to the worker and rc and excStr back to the UI thread. Its defaults,
        /// UNDEF and index -1, mean that an untouched object is never taken for a success.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat mcMatA_Passed;
            public MCMat mcMatAB;
            public MCMat mcMatB;
            public MCScalar mcScalarB;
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
                symbolicChecked = false;
                selectedIndex = -1;
                rc = MCMat.MCMatError.UNDEF;
                excStr = string.Empty;
            }
        }
        /// <summary>
        /// Throws the working copies away and closes. The caller's lists are not changed.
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
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, string.Empty);
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                // The caller's lists are emptied and refilled with the local objects themselves,
                // so the results and any edits made in child dialogs reach the caller. Only then
                // are the local lists cleared and DialogResult set to true.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
                foreach (var scalarItem in localScalarList)
                {
                    pOrgScalarList.Add(scalarItem);
                }
                foreach (var matItem in localMatList)
                {
                    pOrgMatList.Add(matItem);
                }
                foreach (var fctItem in localFctList)
                {
                    pOrgFctList.Add(fctItem);
                }

                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                DialogResult = true;

                mcMatA = null;

                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, string.Empty);
            }
        }

        /// <summary>
        /// F1 opens the help file at the keyword index. Escape takes the same path as the Cancel
        /// button, including the cancellation question.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Matrixoperationen");
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Also covers closing from the title bar. The close is refused whenever
                // questionForCancellation returns true.
                if (questionForCancellation()) e.Cancel = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, string.Empty);
            }
        }
    }
}
