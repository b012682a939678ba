/*
 * Runs a modal dialog that solves A·x = B on working copies of the caller's scalar, matrix and
 * function lists. Only those copies are changed, and they replace the caller's contents only on
 * OK. Choosing A rebuilds the list of B candidates, and the solve-method combo and the symbolic
 * checkbox drive each other. The solve button packs A, B, the target matrix and the parameters
 * into an MCObjPassed and runs actionWorker on a task. The worker reports back through the
 * Dispatcher to showActionWorkerResult, which stores x and reopens the controls. Every user action
 * first asks MCTask whether a running solve should block or cancel it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace MCAnalysis {
    public partial class MCWindowOpSolveAxb : Window {

        /// <summary>
        /// Carries the inputs to the background worker and its results back. The worker fills
        /// mcMatX, rc and excStr, which the UI thread then reads in showActionWorkerResult; rc
        /// stays UNDEF until MCMat.solve returns or an exception is caught.
        /// </summary>
        private class MCObjPassed {
            public MCMat mcMatA_Passed;       // Matrix A des LGS
            public MCMat mcMatB_Passed;       // Matrix B des LGS
            public MCMat mcMatX;              // Matrix X des LGS => Ausgabe
            public MCMat.MCMatSolveAlg algSolver;
            public MCSolvingAxbIterativeParameters iterativeParameters;
            public MCMat.MCMatError rc;       // Returncode
            public String excStr;             // Fehler-String
            public MCObjPassed() {
                mcMatA_Passed = null;
                mcMatB_Passed = null;
                mcMatX = null;
                algSolver = MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;
                iterativeParameters = null;
                rc = MCMat.MCMatError.UNDEF;
                excStr = String.Empty;
            }
        }
        /// <summary>
        /// Signature used with Dispatcher.Invoke so the worker can hand its MCObjPassed back to the
        /// UI thread.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// The caller's lists; they are written only in buttonOk_Click, by clearing them and
        /// refilling them from the local lists.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working lists that all editing, viewing and solving in this dialog uses, so that Cancel
        /// leaves the caller's data as it was.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;

        /// <summary>
        /// Currently selected A and B; mcMatB is reset to null whenever the B combo loses its
        /// selection, which makes the solve button do nothing.
        /// </summary>
        private MCMat mcMatA;
        private MCMat mcMatB;

        private MCMat.MCMatSolveAlg algSolver;
        private MCSolvingAxbIterativeParameters mcIterativeParameters;

        /// <summary>
        /// Null until the first solve; it is passed to MCTask.questionForCancellation to decide
        /// whether an action must wait for or cancel a running solve.
        /// </summary>
        private Task actionWorker_Task;
        /// <summary>
        /// Cursor captured at construction so dialogIsEnabled(true) can restore it after the wait
        /// cursor.
        /// </summary>
        private Cursor orgCursor;

        public MCWindowOpSolveAxb(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL) {
          InitializeComponent();
          Uri uri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
          this.Icon = BitmapFrame.Create(uri); // Icon im Windows-Fenstertitel
          actionWorker_Task = null;
          this.orgCursor = this.Cursor;
          // The view button for x stays hidden until a solve has produced a result.
          buttonViewVectorX.Visibility = Visibility.Hidden;

          MCOptions mcOptions = MCOptions.getMainOptionElement();

          this.pOrgFctList = pOFL;
          this.pOrgMatList = pOML;
          this.pOrgScalarList = pOSL;
          this.localScalarList = new List<MCScalar>();
          this.localMatList = new List<MCMat>();
          this.localFctList = new List<MCFct>();
          this.mcMatA = null;
          this.mcMatB = null;
          // Each list gets the getCopy() result of every element; a null caller list simply leaves
          // the local list empty.
          if (pOrgScalarList != null) {
            foreach (MCScalar sca in pOrgScalarList) {
              this.localScalarList.Add(sca.getCopy());
            }
          }
          if (pOrgMatList != null) {
            foreach (MCMat mat in pOrgMatList) {
              this.localMatList.Add(mat.getCopy());
            }
          }
          if (pOrgFctList != null) {
            foreach (MCFct fct in pOrgFctList) {
              this.localFctList.Add(fct.getCopy());
            }
          }
          // Parameters for iterative solvers start from the global options and can then be edited
          // through the Parameter... button without touching the options.
          this.mcIterativeParameters = new MCSolvingAxbIterativeParameters();
          this.mcIterativeParameters.getIterativeParametersFromOptions(mcOptions);

          //----------------------------------------------
          // Comboboxen
          //----------------------------------------------
          comboBoxSolvingMethod.Items.Add("Gauss-Verfahren (G)");
          comboBoxSolvingMethod.Items.Add("Gauss-Jordan-Verfahren (GJ)");
          comboBoxSolvingMethod.Items.Add("Gauss-Pivot-Verfahren (GP)");
          comboBoxSolvingMethod.Items.Add("Gauss-Jordan-Pivot-Verfahren (GJP)");
          comboBoxSolvingMethod.Items.Add("Inversmatrix-Verfahren (Inv)");
          comboBoxSolvingMethod.Items.Add("Determinanten-Verfahren (Cramer)");
          comboBoxSolvingMethod.Items.Add("LR-Zerlegungs-Verfahren (LR)");
          comboBoxSolvingMethod.Items.Add("Jacobi-Verfahren (GSV) ohne Diag.");
          comboBoxSolvingMethod.Items.Add("Gauss-Seidel-Verfahren (ESV) o. Diag.");
          comboBoxSolvingMethod.Items.Add("Relaxations-Verfahren (SOR) o. Diag.");
          comboBoxSolvingMethod.Items.Add("symbolisches Verfahren (Cramer)");
          checkBoxSymbolic.Visibility = Visibility.Visible;
          buttonIterativeParameters.Visibility = Visibility.Hidden;
          // Casts the stored enum straight to an index, so the order of the items added above must
          // match the order of MCMat.MCMatSolveAlg.
          comboBoxSolvingMethod.SelectedIndex = (int)mcOptions.algSolver;
          // Applies the visibility rules for the chosen method directly; the handler never reads
          // its arguments, so nulls are fine here.
          comboBoxSolvingMethod_SelectionChanged(null, null);

          // Fills the name box with capital and small Greek letters; the result name defaults to
          // "xs".
          textBoxVectorXName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
          textBoxVectorXName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
          textBoxVectorXName.Text = "xs";
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "") {
          MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// A is filled only once the window has loaded and then preselects the first square matrix,
        /// which in turn builds the B list through comboBoxMatrixA_SelectionChanged.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
          try {
            this.updateComboBoxMatrixA();
            comboBoxMatrixA.SelectedIndex = 0;
          } catch (Exception exc) {
            showStdExceptionMessage(exc);
          }
        }

        /// <summary>
        /// Rebuilds the A combo with square matrices only and tries to keep the previous selection;
        /// if that name is gone or was empty, the combo is left without a selection.
        /// </summary>
        private void updateComboBoxMatrixA() {
          String selectedNameOld = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
          comboBoxMatrixA.Items.Clear();
          foreach (MCMat mat in localMatList) {
            if (mat.isQuadratic()) {
              comboBoxMatrixA.Items.Add(mat.name);
            }
          }
          comboBoxMatrixA.SelectedItem = selectedNameOld;
        }

        //----------------------------------------------
        // Mouse-Doppelklick: Matrix hizufügen oder editieren
        //----------------------------------------------
        private void comboBoxes_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
          try {
            if (questionForCancellation()){ return; }
            // With no selection the definition window gets an empty name.
            String nameSelected = ((ComboBox)sender).SelectedItem?.ToString() ?? string.Empty;
            MCWindowDefMatrix mcMatrixDefWindow = new MCWindowDefMatrix(this.localScalarList,
                                                                        this.localMatList,
                                                                        this.localFctList,
                                                                        nameSelected);
            // The definition window edits the local lists, so on OK the A list and, through the A
            // handler, the B list are rebuilt to reflect new or resized matrices.
            bool result = mcMatrixDefWindow.ShowDialog() ?? false;
            if (result) {
              this.updateComboBoxMatrixA();
              comboBoxMatrixA_SelectionChanged(null, null);
            }
          } catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        private void comboBoxMatrixA_SelectionChanged(object sender, SelectionChangedEventArgs e) {
          try {
            if (comboBoxMatrixA.SelectedItem == null) { return; }

            String selectedName = comboBoxMatrixA.SelectedItem.ToString();

            // Takes the first matrix with that name; A is known to be square because only square
            // matrices reach this combo.
            mcMatA = localMatList.Find(x => string.Compare(x.name, selectedName) == 0);
            if (mcMatA != null) { // A ist eine Quadratische Matrix!
              labelMatrixA.Content = "A (" + mcMatA.rows.ToString() + "x" + mcMatA.columns.ToString() + ")";
            }
            // A new A can change which matrices fit as B, so the B list is rebuilt every time.
            this.updateData();
          } catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        private void comboBoxMatrixB_SelectionChanged(object sender, SelectionChangedEventArgs e) {
          try {
            mcMatB = null;
            if (comboBoxMatrixB.SelectedItem == null) { return; }

            String selectedName = comboBoxMatrixB.SelectedItem.ToString();

            mcMatB = localMatList.Find(x => string.Compare(x.name, selectedName) == 0);
            if (mcMatB != null) { // B ist eine Matrix, die hier passt!
              labelMatrixB.Content = "B (" + mcMatB.rows.ToString() + "x" + mcMatB.columns.ToString() + ")";
              // x takes its rows from A and its columns from B, e.g. A 3x3 and B 3x2 give x (3x2);
              // mcMatA is set here because B items exist only after updateData ran with a non-null
              // A.
              labelVectorX.Content = "x (" + mcMatA.rows.ToString() + "x" + mcMatB.columns.ToString() + ")";
            }
          } catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        private void comboBoxSolvingMethod_SelectionChanged(object sender, SelectionChangedEventArgs e) {
          try {
            // The selected index is taken as the solver enum, so item order and enum order must
            // stay in step; with no selection GJP is used.
            algSolver = (comboBoxSolvingMethod.SelectedItem != null ? (MCMat.MCMatSolveAlg)comboBoxSolvingMethod.SelectedIndex : MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP);
            // Iterative methods hide and clear the symbolic box and offer their parameters; the
            // symbolic method ticks the box; all others untick it. Changing IsChecked fires
            // checkBoxSymbolic_Checked, which sets the method index in turn.
            if (MCMat.isIterativeSolver(algSolver)) {
              checkBoxSymbolic.IsChecked = false;
              checkBoxSymbolic.Visibility = Visibility.Hidden;
              buttonIterativeParameters.Visibility = Visibility.Visible;
            } else if (MCMat.isSymbolicSolver(algSolver)) {
              buttonIterativeParameters.Visibility = Visibility.Hidden;
              checkBoxSymbolic.Visibility = Visibility.Visible;
              checkBoxSymbolic.IsChecked = true;
            } else {
              buttonIterativeParameters.Visibility = Visibility.Hidden;
              checkBoxSymbolic.Visibility = Visibility.Visible;
              checkBoxSymbolic.IsChecked = false;
            }
          } catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        //----------------------------------------------
        // private Methoden
        //----------------------------------------------
        private void updateData() {
          String nameOfMatB_old = null;
          int indexOfMatB = -1;
          int index = -1;

          if (mcMatA == null) { return; }

          if (comboBoxMatrixB.SelectedItem != null) { 
            nameOfMatB_old = comboBoxMatrixB.SelectedItem.ToString();
          }
          // Clearing the items drops the B selection, which fires comboBoxMatrixB_SelectionChanged
          // and sets mcMatB to null until a B is selected again.
          comboBoxMatrixB.Items.Clear();
          foreach (MCMat mat in localMatList) {
            if (mat.rows == mcMatA.columns) {
              comboBoxMatrixB.Items.Add(mat.name);
              // index counts only the matrices added, so it matches the position in the combo, not
              // in localMatList.
              index++;
              if (String.Compare(nameOfMatB_old, mat.name) == 0) { indexOfMatB = index; }
            }
          }
          // No previous B fits, so the size labels go back to their plain form.
          if (indexOfMatB != -1) {
            comboBoxMatrixB.SelectedIndex = indexOfMatB;
          } else {
            labelMatrixB.Content = "B";
            labelVectorX.Content = "x";
          }
        }

        /// <summary>
        /// Only checks the name; isValidName writes its message into dummyString, which is shown
        /// when the name is rejected.
        /// </summary>
        private bool validationCheck(MCMat mcMat) {
          String dummyString = String.Empty;
          bool result = true;
          
          if (MCExpression.isValidName(mcMat.name, ref dummyString) != MCExpression.MCValidationNameCheckResult.IS_OK) {
            MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + dummyString, "Fehler");
            result = false;
          }
          return result;
        }

        /// <summary>
        /// Holds only the prepared name from the text box; it serves for the name check and lookup
        /// and is never solved into.
        /// </summary>
        private MCMat getDataItem() {
          MCMat mcMat = new MCMat();
          mcMat.name = MCExpression.getPreparedNameString(textBoxVectorXName.Text);
          return mcMat;
        }

        /// <summary>
        /// Fired for both Checked and Unchecked: ticking selects the symbolic Cramer method,
        /// unticking while the symbolic method is selected falls back to GJP.
        /// </summary>
        private void checkBoxSymbolic_Checked(object sender, RoutedEventArgs e) {
          if(checkBoxSymbolic.IsChecked == true) {
            comboBoxSolvingMethod.SelectedIndex = (int)MCMat.MCMatSolveAlg.SOLVE_TYPE_SYMBOLIC_DET;
          } else if (comboBoxSolvingMethod.SelectedIndex == (int)MCMat.MCMatSolveAlg.SOLVE_TYPE_SYMBOLIC_DET) {
            comboBoxSolvingMethod.SelectedIndex = (int)MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;
          }
        }

        private void buttonIterativeParameters_Click(object sender, RoutedEventArgs e) {
          try {
            if (questionForCancellation()) { return; }
            // The parameter window gets the dialog's own parameter object; each solve later takes
            // a separate instance built from it.
            MCWindowOpSolveAxbNumericParameters mcWindowOpSolveAxbNumericParameters = new MCWindowOpSolveAxbNumericParameters(mcIterativeParameters);
            mcWindowOpSolveAxbNumericParameters.ShowDialog();
          } catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// All three view buttons look up the matrix by name in the local lists and open the data
        /// window modally on it, disposing of it afterwards.
        /// </summary>
        private void buttonViewMatrixA_Click(object sender, RoutedEventArgs e) {
          try {
            if (questionForCancellation()) { return; }
            if (comboBoxMatrixA.SelectedItem != null) { 
              String nameSelectedOld = comboBoxMatrixA.SelectedItem.ToString();
              MCMat mcMat = localMatList.Find(x => string.Compare(x.name, nameSelectedOld) == 0);
              if (mcMat != null) { // matrix gefunden!
                MCWindowDefMatrixData mcMatrixDataWindow = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, mcMat);
                mcMatrixDataWindow.ShowDialog();
                mcMatrixDataWindow.Dispose();
              }
            }
          } catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        private void buttonViewVectorX_Click(object sender, RoutedEventArgs e) {
          try {
            if (questionForCancellation()) { return; }
            // x is looked up by the name currently in the text box, so after renaming the box this
            // shows a different matrix or nothing.
            String nameSelectedOld = MCExpression.getPreparedNameString(textBoxVectorXName.Text);
            MCMat mcMat = localMatList.Find(x => string.Compare(x.name, nameSelectedOld) == 0);
            if (mcMat != null) {     // matrix gefunden!
              MCWindowDefMatrixData mcMatrixDataWindow = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, mcMat);
              mcMatrixDataWindow.ShowDialog();
              mcMatrixDataWindow.Dispose();
            }
          } catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        private void buttonViewMatrixB_Click(object sender, RoutedEventArgs e) {
          try {
            if (questionForCancellation()) { return; }
            if (comboBoxMatrixB.SelectedItem != null) { 
              String nameAutoSelectedOld = comboBoxMatrixB.SelectedItem.ToString();
              MCMat mcMat = localMatList.Find(x => string.Compare(x.name, nameAutoSelectedOld) == 0);
              if (mcMat != null) { // matrix gefunden!
                MCWindowDefMatrixData mcMatrixDataWindow = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, mcMat);
                mcMatrixDataWindow.ShowDialog();
                mcMatrixDataWindow.Dispose();
              }
            }
          } catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// Locks or unlocks the inputs and switches the wait cursor. It resets MCTask's
        /// cancellation source in both directions, so a solve started right after disabling uses a
        /// fresh token.
        /// </summary>
        private void dialogIsEnabled(bool isEn) {
          comboBoxMatrixA.IsEnabled = isEn;
          comboBoxMatrixB.IsEnabled = isEn;
          comboBoxSolvingMethod.IsEnabled = isEn;
          checkBoxSymbolic.IsEnabled = isEn;
          this.Cursor = (isEn ? orgCursor : Cursors.Wait);
          MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Returns true when the caller must stop because a solve is still running.
        /// </summary>
        private bool questionForCancellation() {
          return MCTask.questionForCancellation(actionWorker_Task);
        }

        private void buttonAction_Click(object sender, RoutedEventArgs e) {
          try {
            if (questionForCancellation()) { return; }
            MCMat mcMat = null;
            // Nothing happens while the name is empty or A or B is missing.
            if (textBoxVectorXName.Text.Length == 0 || mcMatA == null || mcMatB == null) { return; }
            MCMat tmpMatItem = getDataItem();
            if (!validationCheck(tmpMatItem)) { return; }
            // If a matrix with that name exists, the result is written into that same object from
            // localMatList; otherwise a new matrix with the name is made.
            mcMat = localMatList.Find(x => string.Compare(x.name, tmpMatItem.name) == 0); // matrix gefunden!
            if (mcMat == null) {  // neu einzufügende matrix
              mcMat = new MCMat(tmpMatItem.name);
            }
            buttonViewVectorX.Visibility = Visibility.Hidden;
            //--------------------------------------------------------------------
            // test of symbolic- or numerical mode of matrices A and B
            //--------------------------------------------------------------------
            MCExpressionEval tmpEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
            // A and B must each pass the symbolic/numeric cross-check against the current lists,
            // otherwise the solve is not started.
            if (mcMatA != null) {
              if (!MCVarious.symbolicNumericGegencheck(tmpEval, mcMatA)) { return; }
            }
            if (mcMatB != null) {
              if (MCVarious.symbolicNumericGegencheck(tmpEval, mcMatB) == false) { return; }
            }
            //--------------------------------------------------------------------
            // solve system
            //--------------------------------------------------------------------
            MCObjPassed objPassed = new MCObjPassed();
            objPassed.mcMatA_Passed = mcMatA;
            objPassed.mcMatB_Passed = mcMatB;
            objPassed.mcMatX = mcMat;       // geht an actionWorker und wird ggfs. dort geändert
            objPassed.algSolver = algSolver;
            // The worker gets its own parameter object, separate from the one the Parameter...
            // window edits.
            objPassed.iterativeParameters = new MCSolvingAxbIterativeParameters(mcIterativeParameters);
            // The dialog is disabled before the task starts; dialogIsEnabled also resets the
            // token, so StartNew must come after it.
            dialogIsEnabled(false);
            actionWorker_Task = Task.Factory.StartNew(() => actionWorker(objPassed), MCTask.cancellationToken);
          } catch (Exception exc) { 
            dialogIsEnabled(true);
            showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!"); 
          }
          return;
        }

        /// <summary>
        /// Runs on the UI thread by way of Dispatcher.Invoke. x is stored whenever it passes
        /// validation, whatever rc says, and rc only decides which message follows.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed objPassed) {
          try {
            dialogIsEnabled(true);
            MCMat mcMat = objPassed.mcMatX;
            MCMat.MCMatError rc = objPassed.rc;
            if (mcMat != null) {
              if (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, mcMat)) {
                // Inserts or replaces x in the local lists; both combos are then rebuilt because x
                // may itself be square or fit as a B.
                MCVarious.placeMCMatInList(this.localScalarList, this.localMatList, this.localFctList, mcMat);
                this.updateComboBoxMatrixA();
                this.updateData();
              }
            }
            //---------------------------------------------
            // ErrorCode bearbeiten
            //---------------------------------------------
            if (rc == MCMat.MCMatError.NO_ERROR) {
              buttonViewVectorX.Visibility = Visibility.Visible;
            } else if (rc == MCMat.MCMatError.EXCEPTION) {
              MessageBox.Show("Exception aufgetreten!\r\n\n" + "rc = [" + rc.ToString() + "]\r\n[" + objPassed.excStr + "]", "Fehler");
            } else if (MCMat.isIterativeSolver(objPassed.algSolver) && rc == MCMat.MCMatError.ERROR_NOT_CONVERGENT_YET) {
              MessageBox.Show("Die Operation konnte nicht zu Ende geführt werden!\n" + "rc = [" + rc.ToString() + "]\r\n", "Info");
            } else {
              MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\n" + "rc = [" + rc.ToString() + "]\r\n" + objPassed.excStr, "Fehler aufgetreten!");
            }
            //---------------------------------------------
            if (MCMat.isIterativeSolver(objPassed.algSolver)) {
              buttonViewVectorX.Visibility = Visibility.Visible;
            }
          } catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// Runs on a pool thread and reads the local lists while the inputs are disabled. It must
        /// end with the Dispatcher call, because that alone re-enables the dialog.
        /// </summary>
        private void actionWorker(object obj_para) {
          MCObjPassed objPassed = (MCObjPassed)obj_para;
          try {
            MCOptions mcOptions = MCOptions.getMainOptionElement();
            MCExpressionSimplify mcSimpl = null;
            // Only the symbolic Cramer method gets a simplifier; for the other methods null is
            // passed to solve.
            if (objPassed.algSolver == MCMat.MCMatSolveAlg.SOLVE_TYPE_SYMBOLIC_DET) {
              mcSimpl = new MCExpressionSimplify(localScalarList, localMatList, localFctList);
            }
            // solve writes its result into mcMatX, which may be the matrix already held in
            // localMatList.
            objPassed.rc = MCMat.solve(objPassed.mcMatA_Passed, objPassed.mcMatX, objPassed.mcMatB_Passed, objPassed.algSolver, mcOptions.toleranceForSolver, mcSimpl,
                                       objPassed.iterativeParameters.maxSteps, objPassed.iterativeParameters.deltaPercentage, objPassed.iterativeParameters.sorOmega);  // vorsicht! dort wird mcMatX manipuliert
            if (objPassed.rc != MCMat.MCMatError.NO_ERROR) {
              objPassed.excStr = "Das Gleichungssystem konnte nicht vollständig gelöst werden!";
            } else if (mcSimpl != null) {
              MCExpressionPlausibility mcPlb = new MCExpressionPlausibility(mcSimpl, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
              mcPlb.checkPlausibility(objPassed.mcMatX);
            }
          } catch (Exception exc) { 
            objPassed.excStr = exc.Message; 
            // A cancellation exception maps to WORKER_IS_CANCELED and any other exception to
            // EXCEPTION, so the result handler always gets a definite rc.
            objPassed.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.WORKER_IS_CANCELED : MCMat.MCMatError.EXCEPTION;
          }
          // Invoke blocks this thread until the UI thread has processed the result.
          this.Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
        }


        // Schaltflächen unten

        private void buttonCancel_Click(object sender, RoutedEventArgs e) {
          try {
            if (questionForCancellation()) { return; }
            // Cancel throws away only the local copies; the caller's lists are never touched.
            mcMatA = null;
            localScalarList.Clear();
            localMatList.Clear();
            localFctList.Clear();
            Close();
          } catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e) {
          try {
            if (questionForCancellation()) { return; }
            // The caller's list objects are kept but their contents are replaced by the local
            // items, which include new results; the local lists are then emptied, leaving the
            // items owned by the caller's lists only.
            pOrgScalarList.Clear();
            pOrgMatList.Clear();
            pOrgFctList.Clear();
            foreach (MCScalar sca in localScalarList) { pOrgScalarList.Add(sca); }
            foreach (MCMat mat in localMatList) { pOrgMatList.Add(mat); }
            foreach (MCFct fct in localFctList) { pOrgFctList.Add(fct); }
            localScalarList.Clear();
            localMatList.Clear();
            localFctList.Clear();
            this.DialogResult = true;
            mcMatA = null;
            Close();
          } catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e) {
          if (e.Key == Key.F1) {
            // F1 opens the help file at this dialog's keyword index entry.
            System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Lösen eines Gleichungssystems");
            return;
          }
          // Escape goes through the cancel path, including its running-solve check.
          if (e.Key == Key.Escape) { this.buttonCancel_Click(sender, null); return; }
        }

        /// <summary>
        /// Closing is vetoed when questionForCancellation returns true, which also covers the
        /// title-bar close button.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e) {
          try {
            if (questionForCancellation()) {
              e.Cancel = true;
            }
          } catch (Exception exc) { showStdExceptionMessage(exc); }
        }
    } 
}
