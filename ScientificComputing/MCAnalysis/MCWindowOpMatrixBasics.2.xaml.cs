/*
 * A WPF dialog that computes one basic matrix operation (A*B, κ*A, A+B or A-B) from a chosen
 * matrix A and a second operand, and stores the result under a name typed by the user. It works
 * only on copies of the caller's scalar, matrix and function lists: child editors and the
 * computation change these copies, buttonOk_Click writes them back into the caller's lists, and
 * buttonCancel_Click discards them. Choosing A or the operator refills the B list with operands
 * whose size fits the operation. The computation runs on a background Task that receives an
 * MCObjPassed, fills in its result code and hands it back to the UI thread through
 * Dispatcher.Invoke, where the result is validated and put into the local matrix list. Most
 * handlers first call questionForCancellation and stop when it returns true, so a running task is
 * never left unnoticed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis {
    /// <summary>
    /// Interaktionslogik für MCWindowOpMatrixBasics.xaml
    /// </summary>
    public partial class MCWindowOpMatrixBasics : Window {

        /// <summary>
        /// The member order must match the order in which the constructor adds the items to
        /// comboBoxOp, because the code casts these values to int and compares them with
        /// comboBoxOp.SelectedIndex.
        /// </summary>
        private enum MCBasicOpIndex {
            multiplication,
            scalarMultiplication,
            addition,
            subtraction
        }

        /// <summary>
        /// Parameter object shared between the UI thread and the worker: the UI fills the operands
        /// and options, the worker sets rc and excStr, and the same instance is handed to
        /// showActionWorkerResult.
        /// </summary>
        private class MCObjPassed {
            public MCMat? mcMatA_Passed;
            public MCMat? mcMatAB;
            public MCMat? mcMatB;
            public MCScalar? mcScalarB;
            public bool     symbolicChecked;
            public int      selectedIndex;

            /// <summary>
            /// Stays UNDEF until actionWorker assigns the outcome of the operation or of a caught
            /// exception.
            /// </summary>
            public MCMat.MCMatError rc;
            public String excStr;
            public MCObjPassed() {
                rc = MCMat.MCMatError.UNDEF;
                this.mcMatA_Passed = null;
                this.mcMatAB = null;
                this.mcMatB  = null;
                this.mcScalarB = null;
                this.symbolicChecked = false;
                this.selectedIndex   = -1;
                this.excStr = String.Empty;
            }
        };

        /// <summary>
        /// The caller's lists, held by reference; only buttonOk_Click changes them, by replacing
        /// their contents with the local working lists.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working copies built in the constructor with getCopy; editor windows, the worker and the
        /// result placement all operate on these.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;

        /// <summary>
        /// Matrix currently chosen in comboBoxMatrixA, resolved by name; while it is null,
        /// updateData leaves the B list untouched.
        /// </summary>
        private MCMat? mcMatA;

        /// <summary>
        /// The most recently started computation, passed to MCTask.questionForCancellation so each
        /// handler can detect that it is still running.
        /// </summary>
        private Task? actionWorker_Task;

        /// <summary>
        /// Cursor captured at construction so that dialogIsEnabled(true) can restore it after the
        /// wait cursor.
        /// </summary>
        private Cursor orgCursor;

        /// <summary>
        /// A null list argument just leaves the matching local list empty; each element that is
        /// present is added as a getCopy result, so edits in this dialog do not reach the caller's
        /// objects before OK.
        /// </summary>
        public MCWindowOpMatrixBasics(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL) {
            InitializeComponent();

            var iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png",UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            this.actionWorker_Task = null;

            this.orgCursor = this.Cursor;

            this.pOrgFctList = pOFL;
            this.pOrgMatList = pOML;
            this.pOrgScalarList = pOSL;

            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();

            this.mcMatA = null; 

            if (this.pOrgScalarList != null) {
                foreach (var v in this.pOrgScalarList) {
                    this.localScalarList.Add(v.getCopy());
                }
            }
            if (this.pOrgMatList != null) {
                foreach (var v in this.pOrgMatList) {
                    this.localMatList.Add(v.getCopy());
                }
            }
            if (this.pOrgFctList != null) {
                foreach (var v in this.pOrgFctList) {
                    this.localFctList.Add(v.getCopy());
                }
            }
            this.textBoxResultName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxResultName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxResultName.Text = "AB";

            // The position of each entry is its MCBasicOpIndex value; inserting or reordering
            // entries here requires the same change in the enum.
            this.comboBoxOp.Items.Add("A*B");
            this.comboBoxOp.Items.Add("κ*A");
            this.comboBoxOp.Items.Add("A+B");
            this.comboBoxOp.Items.Add("A-B");

            // Stays hidden until a computation succeeds; buttonAction_Click hides it again at the
            // start of each new run.
            this.buttonViewOpResult.Visibility = Visibility.Hidden;
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "") {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }
        /// <summary>
        /// Setting SelectedIndex fires the SelectionChanged handlers: the operator is set first,
        /// and its updateData call returns early because mcMatA is still null; selecting A
        /// afterwards resolves mcMatA and fills the B list.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            try {
                this.updateComboBoxMatrixA();
                
                this.comboBoxOp.SelectedIndex = 0;
                this.comboBoxMatrixA.SelectedIndex = 0;
            } catch (Exception exc) {
                this.showStdExceptionMessage(exc, "");
            }
        }

        /// <summary>
        /// Rebuilds the A list from localMatList and reselects the previous entry by name. Clearing
        /// the items fires comboBoxMatrixA_SelectionChanged with no selection, which that handler
        /// ignores; reselecting fires it again with the restored name.
        /// </summary>
        private void updateComboBoxMatrixA() {
            string selected = this.comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
            this.comboBoxMatrixA.Items.Clear();
            foreach(var v in this.localMatList) {
                this.comboBoxMatrixA.Items.Add(v.name);
            }
            this.comboBoxMatrixA.SelectedItem = selected;
        } 
        
        /// <summary>
        /// Shared double-click handler. On the B box with scalar multiplication selected it opens
        /// the scalar editor, otherwise the matrix editor, each preset with the clicked box's
        /// current entry and given the local lists. After the editor returns true, the A list is
        /// rebuilt and the A selection handler is called directly, so mcMatA is looked up again by
        /// name and the B candidates are refreshed.
        /// </summary>
        private void comboBoxes_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            try {
                if (this.questionForCancellation()) {
                    return;
                }

                var selected = ((ComboBox)sender).SelectedItem?.ToString() ?? string.Empty;

                Window? wnd = null;
                if (sender == this.comboBoxMatrixB && this.comboBoxOp.SelectedIndex == ((int)MCBasicOpIndex.scalarMultiplication)) {
                    wnd = new MCWindowDefScalar(this.localScalarList, this.localMatList, this.localFctList, selected);
                } else {
                    wnd = new MCWindowDefMatrix(this.localScalarList, this.localMatList, this.localFctList, selected);
                }
                if (wnd != null) {
                    if (wnd.ShowDialog() == true) {
                        this.updateComboBoxMatrixA();
                        this.comboBoxMatrixA_SelectionChanged(null,null);
                    }
                }
            } catch (Exception exc) {
                this.showStdExceptionMessage(exc, "");
            }
        }
        /// <summary>
        /// mcMatA is resolved by name through String.Compare; Find returns the first match or null,
        /// and a null mcMatA makes the following updateData return without changing the B list.
        /// </summary>
        private void comboBoxMatrixA_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (this.comboBoxMatrixA.SelectedItem == null) {
                    return;
                }
                string lookForName = this.comboBoxMatrixA.SelectedItem.ToString();
                this.mcMatA = this.localMatList.Find(x => String.Compare(x.name, lookForName) == 0);

                this.updateData();
            } catch (Exception exc) {
                this.showStdExceptionMessage(exc, "");
            }
        }

        /// <summary>
        /// Switching the operator relabels the second operand and lets updateData choose between
        /// scalars and size-matched matrices as candidates.
        /// </summary>
        private void comboBoxOp_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (this.comboBoxOp.SelectedIndex == ((int)MCBasicOpIndex.scalarMultiplication)) {
                    this.labelMatrixB.Content = "κ:";
                } else { 
                    this.labelMatrixB.Content = "B:";
                }
                this.updateData();

            } catch (Exception exc) {
                this.showStdExceptionMessage(exc, "" );
            }
        }
        /// <summary>
        /// Refills the B list with the operands allowed for the current operator and restores the
        /// previous B choice when it is still a candidate. With no A or no operator it returns
        /// before clearing, so the B list keeps its earlier items.
        /// </summary>
        private void updateData() {
            int selectedIndex = -1;
            int index = -1;
            if(this.mcMatA == null) {
                return;                
            }

            if (this.comboBoxOp.SelectedIndex == -1) {
                return;
            }
            var selected = this.comboBoxMatrixB.SelectedItem?.ToString() ?? string.Empty;
            this.comboBoxMatrixB.Items.Clear();
            // For A*B only the row count of B has to equal the column count of A: with A of size
            // 2×3, every matrix with 3 rows is listed, whatever its column count.
            if (this.comboBoxOp.SelectedIndex == ((int)MCBasicOpIndex.multiplication)) {
                foreach (var v in this.localMatList) {
                    if (v.rows == this.mcMatA.columns) {
                        this.comboBoxMatrixB.Items.Add(v.name);
                        // index counts only the items actually added, so it matches their
                        // positions in the box: if the previous name is the third candidate added,
                        // index is 2 and that entry is reselected.
                        index++;
                        if (String.Compare(selected,v.name) == 0) {
                            selectedIndex = index;
                        }
                    }
                }
            } else if (this.comboBoxOp.SelectedIndex == ((int)MCBasicOpIndex.scalarMultiplication)) {
                // Every scalar qualifies for κ*A, since no size condition applies.
                foreach (var v in this.localScalarList) {
                    this.comboBoxMatrixB.Items.Add(v.name);
                    index++;
                    if (String.Compare(selected,v.name) == 0) {
                        selectedIndex = index;
                    }
                }
            } else if (this.comboBoxOp.SelectedIndex == ((int)MCBasicOpIndex.addition) ||
                       this.comboBoxOp.SelectedIndex == ((int)MCBasicOpIndex.subtraction)) {
                foreach (var v in this.localMatList) {
                    // Sum and difference need identical dimensions, so both rows and columns must
                    // match A.
                    if (v.rows == this.mcMatA.rows && v.columns == this.mcMatA.columns) {
                        this.comboBoxMatrixB.Items.Add(v.name);
                        index++;
                        if (String.Compare(selected,v.name) == 0) {
                            selectedIndex = index;
                        }
                    }
                }
            }
            // If the previous name is no longer a candidate, B stays without a selection after the
            // Clear above.
            if (selectedIndex != -1) { 
                this.comboBoxMatrixB.SelectedIndex = selectedIndex;
            }
        }
        /// <summary>
        /// Checks the result name with MCExpression.isValidName; any result other than NO_ERROR
        /// shows the reported error text and yields false.
        /// </summary>
        private bool validationCheck(MCMat mcMat) {
            string errMsgStr = string.Empty;
            bool isOk = true;
            if (MCExpression.isValidName(mcMat.name, ref errMsgStr, null, 16) != MCExpression.MCNameError.NO_ERROR) {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n" + errMsgStr , "Fehler");
                isOk = false;
            }
            return isOk;
        }
        /// <summary>
        /// Builds a bare MCMat that carries only the prepared result name; callers use it to
        /// validate and look up that name, and buttonAction_Click creates the actual result matrix
        /// separately.
        /// </summary>
        private MCMat getDataItem() {
            MCMat tmpMatItem = new MCMat() {
                name = MCExpression.getPreparedNameString(this.textBoxResultName.Text),
            };
            return tmpMatItem;
        }
        /// <summary>
        /// Opens the data view for the matrix that currently carries A's selected name in
        /// localMatList, modally, and disposes the window afterwards.
        /// </summary>
        private void buttonViewMatrixA_Click(object sender, RoutedEventArgs e) {
            try {
                if (this.questionForCancellation()) {
                    return;
                }
                if (this.comboBoxMatrixA.SelectedItem != null) {
                    string name = this.comboBoxMatrixA.SelectedItem.ToString();
                    var mat = this.localMatList.Find(x => String.Compare(x.name, name) == 0);
                    if (mat != null) {
                        MCWindowDefMatrixData wnd = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, mat);
                        wnd.ShowDialog();
                        wnd.Dispose();
                    }
                }
            } catch (Exception exc) {
                this.showStdExceptionMessage(exc, "");
            }
        }

        private void buttonViewMatrixB_Click(object sender, RoutedEventArgs e) {
            try {
                if (this.questionForCancellation()) {
                    return;
                }
                string selected;
                
                // Index 1 is scalarMultiplication; in that case B names a scalar, and the scalar
                // editor is opened instead of the matrix view.
                if (this.comboBoxOp.SelectedIndex != 1) {
                    if (this.comboBoxMatrixB.SelectedItem == null) {
                        return;
                    }
                    selected = this.comboBoxMatrixB.SelectedItem.ToString();


                    var matB = this.localMatList.Find(x => String.Compare(x.name, selected) == 0);
                    if (matB != null) {
                        MCWindowDefMatrixData wnd = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, matB);
                        wnd.ShowDialog();
                        wnd.Dispose();
                    }
                } else {
                    // The scalar editor opens even with no selection (empty name). Afterwards
                    // updateData refreshes the B list so that added or renamed scalars appear.
                    selected = this.comboBoxMatrixB.SelectedItem == null ? String.Empty : this.comboBoxMatrixB.SelectedItem.ToString();

                    MCWindowDefScalar wndScalar = new MCWindowDefScalar(this.localScalarList, this.localMatList, this.localFctList, selected);
                    wndScalar.ShowDialog();
                    this.updateData();
                }
            } catch (Exception exc) {
                this.showStdExceptionMessage(exc, "");
            }

        }

        /// <summary>
        /// Shows the matrix whose name equals the name now in the result text box; if the text was
        /// changed after the computation, a different matrix or none at all is shown.
        /// </summary>
        private void buttonViewOpResult_Click(object sender, RoutedEventArgs e) {
            try {
                if (this.questionForCancellation()) {
                    return;
                }
 
                MCMat tmpMatItem = this.getDataItem();
                if (this.validationCheck(tmpMatItem) == false) {
                    return;
                }

                var mat = this.localMatList.Find(x => String.Compare(x.name, tmpMatItem.name) == 0);

                if (mat != null) {
                    MCWindowDefMatrixData wnd = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, mat);
                    wnd.ShowDialog();
                    wnd.Dispose();
                }
            } catch (Exception exc) {
                this.showStdExceptionMessage(exc, "");
            }         
        }
        /// <summary>
        /// Disables the input controls and shows the wait cursor while a computation runs; the
        /// buttons stay enabled and their handlers rely on questionForCancellation. The MCTask
        /// reset is called on every switch, and buttonAction_Click calls this before StartNew reads
        /// MCTask.cancellationToken.
        /// </summary>
        private void dialogIsEnabled(bool isEn) {
            this.comboBoxMatrixA.IsEnabled = isEn;
            this.comboBoxMatrixB.IsEnabled = isEn;
            this.comboBoxOp.IsEnabled = isEn;
            this.checkBoxSymbolic.IsEnabled = isEn;

            this.Cursor = isEn ? this.orgCursor : System.Windows.Input.Cursors.Wait;
          
            MCTask.resetCtsAndToken();          
        }
        private bool questionForCancellation() {
            return MCTask.questionForCancellation(this.actionWorker_Task, string.Empty);
        }

        /// <summary>
        /// Collects and checks the inputs, resolves B as a matrix or as a scalar by name, checks
        /// each operand with MCVarious.symbolicNumericGegencheck, packs everything into an
        /// MCObjPassed and starts actionWorker on a Task. Any exception during this setup
        /// re-enables the dialog.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e) {
            MCMat? matAB = null;            
            MCMat? matB  = null;
            MCScalar? scalarB = null;
            try {
                if (this.questionForCancellation()) {
                    return;
                }

                if (this.textBoxResultName.Text.Length == 0 ||
                    this.comboBoxMatrixB.SelectedItem == null ||
                    this.comboBoxOp.SelectedItem == null ||
                    this.mcMatA == null) {

                    MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben!", "Fehler");
                    return;
                }
                // Index 1 is scalarMultiplication, so the B entry is looked up in the scalar list
                // instead of the matrix list.
                if (this.comboBoxOp.SelectedIndex != 1) {
                    var selected = this.comboBoxMatrixB.SelectedItem.ToString();
                    matB = this.localMatList.Find(x => String.Compare(x.name, selected) == 0);
                } else {
                    var selected = this.comboBoxMatrixB.SelectedItem.ToString();
                    scalarB = this.localScalarList.Find(x => String.Compare(x.name, selected) == 0);
                }

                MCMat tmpMatItem = this.getDataItem();
                if (this.validationCheck(tmpMatItem)) {
                    matAB = new MCMat(tmpMatItem.name);
                }
                // matAB stays null when the result name fails validation, and both B references
                // are null when the selected name is not found, so the operation is not started.
                if (matAB == null || this.mcMatA == null || (matB == null && scalarB == null)) {
                    return;
                }

                // Hidden so that a stale result cannot be opened while the new computation is
                // running.
                this.buttonViewOpResult.Visibility = Visibility.Hidden;

                MCExpressionEval evalExpr = new MCExpressionEval(this.localScalarList, this.localMatList, this.localFctList);
                if (this.mcMatA != null) {
                    if (MCVarious.symbolicNumericGegencheck(evalExpr, this.mcMatA) == false) {
                        return;
                    }
                }
                if (matB != null) {
                    if (MCVarious.symbolicNumericGegencheck(evalExpr, matB) == false) {
                        return;
                    }
                }
                if (scalarB != null) {
                    if (MCVarious.symbolicNumericGegencheck(evalExpr, scalarB) == false) {
                        return;
                    }
                }

                // The fields are filled here on the UI thread before the task starts; the worker
                // reads these fields rather than the controls.
                MCObjPassed objPara = new MCObjPassed();
                objPara.mcMatA_Passed  = this.mcMatA;
                objPara.mcMatAB        = matAB;
                objPara.mcMatB         = matB;
                objPara.mcScalarB      = scalarB;
                objPara.symbolicChecked= this.checkBoxSymbolic.IsChecked == true;
                objPara.selectedIndex  = this.comboBoxOp.SelectedIndex;

                this.dialogIsEnabled(false);

                this.actionWorker_Task = Task.Factory.StartNew(() => {
                    this.actionWorker(objPara);
                }, MCTask.cancellationToken);

            } catch (Exception exc) {
                this.dialogIsEnabled(true);
                this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }
        /// <summary>
        /// Delegate type for the Dispatcher.Invoke call that moves the worker's result back onto
        /// the UI thread.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Runs on the UI thread after every worker run, whatever its outcome. The dialog is
        /// re-enabled first so that it stays usable even when the result is rejected. On NO_ERROR
        /// the result is validated and placed into localMatList; its name is added to the A list
        /// only when placing it changed the matrix list, and updateData runs because the new matrix
        /// may qualify as B.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed mcObjPassed) {
            try {
                this.dialogIsEnabled(true);                               
                if (mcObjPassed.rc == MCMat.MCMatError.NO_ERROR) {
                    MCMat matAB = mcObjPassed.mcMatAB;
                    if(MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, matAB)) {
                        if (MCVarious.placeMCMatInList(this.localScalarList, this.localMatList, this.localFctList, matAB).matListChanged==true) {
                            this.comboBoxMatrixA.Items.Add(matAB.name);
                        }
                        this.updateData();
                        this.buttonViewOpResult.Visibility = Visibility.Visible;
                    }
                } else {
                    // EXCEPTION shows the exception text; every other code, CANCELED included,
                    // shows the worker's general error text or the cancellation message.
                    if (mcObjPassed.rc == MCMat.MCMatError.EXCEPTION) {
                        MessageBox.Show("Exception aufgetreten!" + "\r\n\nrc = [" + mcObjPassed.rc.ToString() + "]" + "\r\n[" + mcObjPassed.excStr + "]", "Fehler");
                    } else {
                        MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!" + "\r\n\nrc = [" + mcObjPassed.rc.ToString() + "]" + "\r\n" + mcObjPassed.excStr, "Fehler aufgetreten!");
                    }
                }
            } catch (Exception exc) {
                this.showStdExceptionMessage(exc, "");
            }
        }

        /// <summary>
        /// Runs on the background thread and dispatches on the saved operator index. Each MCMat
        /// operation writes into the prepared result matrix and returns an error code, and a
        /// missing operand gives ERROR_UNKNOWN_METHOD. A simplifier is created only when symbolic
        /// handling was requested, and it is passed to the operation and used for the plausibility
        /// check.
        /// </summary>
        private void actionWorker(object obj_para) {
            MCObjPassed objPara = (MCObjPassed)obj_para;
            MCMat.MCMatError rc = MCMat.MCMatError.UNDEF;
            try {
                MCMat mcMatA = objPara.mcMatA_Passed;
                MCMat mcMatAB = objPara.mcMatAB;
                MCMat? mcMatB = objPara.mcMatB;
                MCScalar? mcScalarB = objPara.mcScalarB;

                MCExpressionSimplify? symboli = objPara.symbolicChecked ? new MCExpressionSimplify(this.localScalarList, this.localMatList, this.localFctList) : null;
                switch (objPara.selectedIndex) {
                    case ((int)MCBasicOpIndex.multiplication):
                        if (mcMatB != null) {
                            rc = MCMat.matProduct(mcMatA, mcMatB, mcMatAB, symboli, 0);
                        } else {
                            rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        }
                        break;
                    case ((int)MCBasicOpIndex.scalarMultiplication):
                        if (mcScalarB != null) {
                            rc = MCMat.scalarProduct(mcMatA, mcScalarB, mcMatAB, symboli, 0);
                        } else {
                            rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        }
                        break;
                    case ((int)MCBasicOpIndex.addition):
                        if (mcMatB != null) {
                            rc = MCMat.add(mcMatA, mcMatB, mcMatAB, symboli, 0);
                        } else {
                            rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        }
                        break;
                    case ((int)MCBasicOpIndex.subtraction):
                        if (mcMatB != null) {
                            rc = MCMat.minus(mcMatA, mcMatB, mcMatAB, symboli, 0);
                        } else {
                            rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        }
                        break;
                    default:
                        rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                        break;
                }
                objPara.rc = rc;
                if (rc == MCMat.MCMatError.NO_ERROR) {
                    // The plausibility check of the result runs only for symbolic runs that
                    // succeeded.
                    if (symboli != null && mcMatAB != null) {
                        MCExpressionPlausibility plausibility = new MCExpressionPlausibility(symboli, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                        plausibility.checkPlausibility(mcMatAB);
                    }
                }
                if (rc != MCMat.MCMatError.NO_ERROR) {
                    objPara.excStr = "Die Operation konnte nicht durchgeführt werden!";
                } 
            } catch(Exception exc) {
                objPara.excStr = exc.Message;
                // Cancellation is recognised separately so that the UI can report CANCELED rather
                // than EXCEPTION.
                objPara.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.CANCELED : MCMat.MCMatError.EXCEPTION;
                return;
            } finally {
                // The finally block also runs after the return in catch, so the UI callback
                // happens for every run; Invoke is synchronous, and the worker thread waits until
                // showActionWorkerResult has finished.
                this.Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPara);
            }
        }

        /// <summary>
        /// Discards the working copies without touching the caller's lists; DialogResult is not set
        /// here.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e) {
            try {
                if (this.questionForCancellation()) {
                    return;
                }

                this.mcMatA = null;

                this.localScalarList.Clear();
                this.localMatList.Clear();
                this.localFctList.Clear();

                this.Close();
            } catch (Exception exc) {
                this.showStdExceptionMessage(exc, "");
            }
        }

        /// <summary>
        /// Replaces the contents of the caller's list instances with the local objects, keeping the
        /// instances the caller holds. Clearing the local lists afterwards empties only those lists
        /// and leaves the items now held by the caller's lists in place.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e) {
            try {
                if (this.questionForCancellation()) {
                    return;
                }
                this.pOrgScalarList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgFctList.Clear();

                foreach (var v in this.localScalarList) {
                    this.pOrgScalarList.Add(v);
                }
                foreach (var v in this.localMatList) {
                    this.pOrgMatList.Add(v);
                }
                foreach (var v in this.localFctList) {
                    this.pOrgFctList.Add(v);
                }

                this.localScalarList.Clear();
                this.localMatList.Clear();
                this.localFctList.Clear();

                this.DialogResult = true;
                this.mcMatA = null;
                this.Close();

            } catch (Exception exc) {
                this.showStdExceptionMessage(exc, "" );
            }
        }

        /// <summary>
        /// F1 opens the help file at the keyword index entry; Escape runs the same path as the
        /// Cancel button, including its cancellation question.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == Key.F1) {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Matrixoperationen");
                return;
            }
            if (e.Key == Key.Escape) {
                this.buttonCancel_Click(sender, null);
                return;
            }
        }

        /// <summary>
        /// Also runs for the Close calls and for the window's own close button; closing is
        /// cancelled when questionForCancellation returns true.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e) {
            try {
                if (this.questionForCancellation()) {
                    e.Cancel = true;
                    return;
                }
                return;
            } catch (Exception exc) {
                this.showStdExceptionMessage(exc, "");
            }
        }
    }

}
