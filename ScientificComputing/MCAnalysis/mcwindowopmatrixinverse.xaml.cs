/*
 * Computes the inverse of a square matrix and stores it under a new name, working on local lists
 * built with getCopy. These lists are written back into the caller's lists only on OK.
 * buttonAction_Click validates the name, packs the input into an ActionObjectPassed and starts
 * actionWorker on a Task. actionWorker calls MCMat.inverse, records a result code and message, and
 * marshals the object through Dispatcher.Invoke to showActionWorkerResult. On the UI thread,
 * showActionWorkerResult re-enables the dialog and places the inverse in the local matrix list.
 * Every button handler and Window_Closing first passes actionWorker_Task to
 * questionForCancellation and stops when it returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;

namespace MCAnalysis
{
    /// <summary>
    /// Logik für MCWindowOpMatrixInverse.xaml
    /// </summary>
    public partial class MCWindowOpMatrixInverse : Window
    {
        /// <summary>
        /// The caller's lists, replaced in full by buttonOk_Click.
        /// </summary>
        List<MCScalar>  pOrgScalarList;  // Originallist
        List<MCMat>     pOrgMatList;     // Originallist
        List<MCFct>     pOrgFctList;     // Originallist

        /// <summary>
        /// Working lists used by the sub-dialogs, the worker task and MCVarious.
        /// </summary>
        List<MCScalar>  localScalarList;
        List<MCMat>     localMatList;
        List<MCFct>     localFctList;

        /// <summary>
        /// Set by comboBoxMatrix_SelectionChanged. It is null when nothing is selected or the name
        /// is not found, and buttonAction_Click then does nothing.
        /// </summary>
        MCMat           mcMat;           // Aktuell auszuwertende Matrix

        /// <summary>
        /// Most recently started inversion task, null before the first Action. It is handed to
        /// MCTask.questionForCancellation.
        /// </summary>
        Task            actionWorker_Task;  // work in base.worker thread
        /// <summary>
        /// Cursor captured at construction and restored by dialogIsEnabled(true).
        /// </summary>
        Cursor          orgCursor;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public MCWindowOpMatrixInverse(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute));
            actionWorker_Task = null;
            orgCursor = this.Cursor;

            // Stays hidden until an inversion has succeeded and its result has been placed in the
            // local list.
            this.buttonViewInverse.Visibility = Visibility.Hidden;
            this.pOrgFctList = pOFL; this.pOrgMatList = pOML; this.pOrgScalarList = pOSL;
            localScalarList = new List<MCScalar>(); localMatList = new List<MCMat>(); localFctList = new List<MCFct>();

            if (pOrgScalarList != null) { foreach (MCScalar scCp in pOrgScalarList) { localScalarList.Add(scCp.getCopy()); } }
            if (pOrgMatList != null) { foreach (MCMat mtCp in pOrgMatList) { localMatList.Add(mtCp.getCopy()); } }
            if (pOrgFctList != null) { foreach (MCFct fcCp in pOrgFctList) { localFctList.Add(fcCp.getCopy()); } }

            textBoxInvName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxInvName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
        }


        /// <summary>
        /// StandardExceptionMessage
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }


        /// <summary>
        /// Window_Loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Filling the combo box and selecting index 0 raises SelectionChanged, which sets
                // mcMat, the label and the proposed name.
                updateComboBoxMatrix();
                comboBoxMatrix.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
            }
        }


        /// <summary>
        /// UpdateComboBoxMatrix
        /// </summary>
        private void updateComboBoxMatrix()
        {
            // Rebuilding the combo box can raise SelectionChanged, which overwrites textBoxInvName
            // with "<name>_Inv". Restoring the text afterwards keeps the name that was there
            // before.
            string InvItemString = textBoxInvName.Text;
            String selectedItem = comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;
            comboBoxMatrix.Items.Clear();

            // Only quadratic matrices are offered, so a 2x3 matrix never appears and never reaches
            // MCMat.inverse.
            foreach (MCMat tmpMat in localMatList)
            { if (tmpMat.isQuadratic()) { comboBoxMatrix.Items.Add(tmpMat.name); } }
            // If the previous matrix is gone or no longer quadratic, nothing is selected and
            // SelectionChanged sets mcMat to null.
            comboBoxMatrix.SelectedItem = selectedItem;
            textBoxInvName.Text = InvItemString;
        }


        /// <summary>
        /// comboBoxMatrix_MouseDoubleClick
        ///  Matrix-Dialog öffnen
        /// </summary>
        private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // zunächst auf Abbruch prüfen
                if (questionForCancellation()) { return; }


                string mString = comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;

                MCWindowDefMatrix wDM = new MCWindowDefMatrix(localScalarList, localMatList, localFctList, mString);
                bool? resOK = wDM.ShowDialog();
                if (!((bool)resOK)) { return; }
                updateComboBoxMatrix();
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
         }

 
        /// <summary>
        /// comboBoxMatrix_SelectionChanged
        /// </summary>
        private void comboBoxMatrix_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Clearing mcMat here makes buttonAction_Click stop while nothing is selected.
                if (comboBoxMatrix.SelectedItem == null) { this.mcMat = null; return; }
                string matName = comboBoxMatrix.SelectedItem.ToString();
                this.mcMat     = localMatList.Find(x => string.Compare(x.name, matName) == 0);
                if (this.mcMat != null)
                {
                    // The name is shortened through limitedOnEPSL with 4 for the label.
                    // Underscores are doubled because a WPF Label treats a single underscore as an
                    // access-key marker and would hide it.
                    string nameS1 = MCExpression.limitedOnEPSL(this.mcMat.name, 4); // kompakte Darstellung!
                    nameS1 = nameS1.Replace("_", "__");
                    this.labelInv.Content = "Inv( " + nameS1 + " ) =";
                    // Proposes a result name, for example "A" gives "A_Inv". Each selection change
                    // overwrites whatever was typed.
                    this.textBoxInvName.Text = this.mcMat.name + "_Inv";
                }                
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }



        /// <summary>
        /// Prüfe eingegebene Daten
        /// </summary>
        private bool validationCheck(MCMat cp)
        {
            String errStr = string.Empty; bool retValue = true;

            if ((MCExpression.isValidName(cp.name, ref errStr) != MCExpression.MCValidationNameCheckResult.IS_OK))
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errStr, "Fehler"); retValue = false;
            }
            return retValue;
        }


        /// <summary>
        /// Hole Datenitem
        /// </summary>
        private MCMat getDataItem()
        {
            // Only the prepared name from textBoxInvName is used by callers.
            MCMat retItem = new MCMat();
            retItem.name = MCExpression.getPreparedNameString(textBoxInvName.Text);
            return retItem;
        }


        /// <summary>
        /// buttonViewMatrix_Click
        /// </summary>
        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // zunächst auf Abbruch prüfen
                if (questionForCancellation()) { return; }


                // Shows the selected input matrix, not the inverse.
                if (comboBoxMatrix.SelectedItem != null)
                {
                    string mName = comboBoxMatrix.SelectedItem.ToString();

                    MCMat MCMatViewD = localMatList.Find(x => string.Compare(x.name, mName) == 0);
                    if (MCMatViewD != null) { MCWindowDefMatrixData MCWindowDefMatrixDataD = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, MCMatViewD); MCWindowDefMatrixDataD.ShowDialog(); MCWindowDefMatrixDataD.Dispose(); }
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }

 

        /// <summary>
        /// buttonViewInverse_Click
        /// </summary>
        private void buttonViewInverse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // zunächst auf Abbruch prüfen
                if (questionForCancellation()) { return; }


                // Looks up the current text of textBoxInvName. If the text changed since the
                // inversion, this may show a different matrix or nothing.
                if (this.textBoxInvName.Text.Length > 0)
                {
                    String imName = MCExpression.getPreparedNameString(this.textBoxInvName.Text);

                    MCMat MCMatViewD = localMatList.Find(x => string.Compare(x.name, imName) == 0);
                    if (MCMatViewD != null) { MCWindowDefMatrixData MCWindowDefMatrixDataD = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, MCMatViewD); MCWindowDefMatrixDataD.ShowDialog(); MCWindowDefMatrixDataD.Dispose(); }
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }


        /// <summary>
        /// Set Enabled/Disabled - Controls
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            // Only the combo box and the symbolic check box are toggled; the buttons stay enabled.
            // That is why each handler first calls questionForCancellation.
            comboBoxMatrix.IsEnabled = isEn;    checkBoxSymbolic.IsEnabled = isEn;
            Cursor = (isEn ? orgCursor : Cursors.Wait);
            // Runs right before buttonAction_Click reads MCTask.cancellationToken for the new
            // task, and again when the result has arrived.
            MCTask.resetCtsAndToken();
        }


        /// <summary>
        /// QuestionForCancellation
        /// </summary>
        private bool questionForCancellation()
        {
            // The empty string is passed as the second argument, together with the current task.
            return MCTask.questionForCancellation(actionWorker_Task, string.Empty);
        }


        /// <summary>
        /// Action-Button
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // zunächst auf Abbruch prüfen
                if (questionForCancellation()) { return; }


                MCOptions   mop = MCOptions.getMainOptionElement();
                MCMat       tmpMat, mcMatInv = null;

                if (this.mcMat == null) { return; } // eigentlich unnötig

                tmpMat = getDataItem();        
                if (validationCheck(tmpMat))
                {
                    // die neue Inverse-Matrix
                    mcMatInv = new MCMat(tmpMat.name);
                    // The previous result can no longer be viewed until this run succeeds.
                    this.buttonViewInverse.Visibility = Visibility.Hidden;


                    // noch eine Vorabprüfung auf den Symbolic/Numeric - Mismatch
                    MCExpressionEval cpEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
                    // If the symbolic/numeric check fails, the handler returns before
                    // dialogIsEnabled(false), so the dialog stays enabled and no task starts.
                    if (this.mcMat != null) if (!MCVarious.symbolicNumericGegencheck(cpEval, this.mcMat)) { return; } // eigentlich unnötig


                    // asynchorne Task deklarieren
                    ActionObjectPassed objParaPass = new ActionObjectPassed();
                    objParaPass.mcMat_Passed = this.mcMat;
                    objParaPass.mcMat_Inv    = mcMatInv;
                    objParaPass.symbolic     = checkBoxSymbolic.IsChecked.GetValueOrDefault();

                    dialogIsEnabled(false);
                    // actionWorker runs on a thread pool thread. The token comes from MCTask,
                    // whose state was just reset by dialogIsEnabled(false).
                    actionWorker_Task = Task.Factory.StartNew(() => actionWorker(objParaPass), MCTask.cancellationToken);
                }
            }
            catch (Exception exc) { dialogIsEnabled(true); showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!"); }
        }


        /// <summary>
        /// delegated function for worker task for completing actions
        /// </summary>
        private void showActionWorkerResult(ActionObjectPassed objPassed)
        {
        
            try
            {
                // Runs first, so the controls are usable again whatever the result.
                dialogIsEnabled(true);
                MCOptions mEw = MCOptions.getMainOptionElement();

                //---Ergebnisse---------------------------------------------------------------------------
                MCMat       mcMatInv = objPassed.mcMat_Inv;
                MCMat.MCMatError isOk = objPassed.rc;

                // Only NOERR with a passing MCVarious.validationCheck places the inverse, shows
                // the view button and rebuilds the combo box. The square inverse then appears
                // there as a possible input.
                if (isOk == MCMat.MCMatError.NOERR) // alles ok
                {
                    // dieses Ergebnis der Prüfung unterwerfen (we're stored symbolic, numeric or undefined!)
                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcMatInv))
                    {
                        MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcMatInv);
                        this.buttonViewInverse.Visibility = Visibility.Visible;
                        updateComboBoxMatrix();
                    }
                }
                else if (isOk == MCMat.MCMatError.EXCEPTION)
                { System.Windows.MessageBox.Show("Exception aufgetreten!\r\n\nrc = [" + isOk.ToString() + "]\r\n[" + objPassed.excStr + "]", "Fehler"); }
                else { System.Windows.MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + isOk.ToString() + "]\r\n" + objPassed.excStr, "Fehler aufgetreten!"); }
                //----------------------------------------------------------------------------------------
             }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }


        /// <summary>
        /// (asynchorne) worker task for completing actions
        /// </summary>
        private void actionWorker(object obj_para)
        {
            // Runs off the UI thread. It reads and writes only objPassed and the local lists and
            // touches no controls.
            ActionObjectPassed objPassed = (ActionObjectPassed)obj_para;
            try
            {
                // Inverse Matrix berechnen
                MCOptions           mop = MCOptions.getMainOptionElement();
                MCExpressionSimplify  sh = null;
                // The simplifier stays null for numeric runs. It is then both passed as null to
                // MCMat.inverse and used to skip the plausibility check.
                if (objPassed.symbolic) { sh = new MCExpressionSimplify(localScalarList, localMatList, localFctList); } // 'Simplify' nur ausführen bei symbolischen Matrix-Einträgen
                objPassed.rc = MCMat.inverse(objPassed.mcMat_Passed, objPassed.mcMat_Inv, mop.algInverse, mop.toleranceForInverseCalculation, sh, 0);


                // falls totes Element gedroppt wird, kann es zu Inf und NaN-Elemente kommen, daher hier eine Post-Prüfung
                if (objPassed.rc != MCMat.MCMatError.NOERR) { objPassed.excStr = "Die Inverse konnte nicht berechnet werden!"; }
                else if (sh != null) { MCExpressionPlausibility exPl = new MCExpressionPlausibility(sh, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL); exPl.checkPlausibility(objPassed.mcMat_Inv); }
            }
            catch (Exception exc) { objPassed.excStr = exc.Message; objPassed.rc = (MCTask.isOperationCanceledException (exc)) ? MCMat.MCMatError.USER_CANCELED : MCMat.MCMatError.EXCEPTION; }
            // Reached on both the success and the exception path. Invoke runs
            // showActionWorkerResult on the UI thread and blocks this thread until it returns.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), new object[] { objPassed }); // direkte Actions auf dem Haupt-Thread
        }

        private delegate void showActionWorkerResultDelegate(ActionObjectPassed objPassed);
        
        /// <summary>
        /// object for passing results to main thread
        /// </summary>
        private class ActionObjectPassed
        {
            public MCMat            mcMat_Passed;       // a-matrix passed in
            public MCMat            mcMat_Inv;          // the inverse
            public bool             symbolic;           // use symbolic evaluation
            public MCMat.MCMatError rc;                 // result "passed" out
            public string           excStr;

            public ActionObjectPassed()
            {
                mcMat_Passed = null;
                mcMat_Inv = null;
                symbolic = false;
                rc = MCMat.MCMatError.UNDEF;
                excStr = string.Empty;
            }
        }


        /// <summary>
        /// Cancel-Button
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // zunächst auf Abbruch prüfen
                if (questionForCancellation()) { return; }

                // Closing without setting DialogResult leaves the caller's lists untouched.
                // Window_Closing asks about cancellation again.
                this.localScalarList.Clear(); this.localMatList.Clear(); this.localFctList.Clear(); this.Close();
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }


        /// <summary>
        /// Ok-Button
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // zunächst auf Abbruch prüfen
                if (questionForCancellation()) { return; }


                // The caller's lists receive the local item references. Clearing the local lists
                // afterwards does not empty the caller's lists.
                this.pOrgScalarList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgFctList.Clear();
                foreach  (MCScalar scCp  in this.localScalarList) { this.pOrgScalarList.Add(scCp); }
                foreach  (MCMat    mtCp  in this.localMatList   ) { this.pOrgMatList.Add(mtCp);    }
                foreach  (MCFct    fcCp  in this.localFctList   ) { this.pOrgFctList.Add(fcCp);    }

                this.localScalarList.Clear(); this.localMatList.Clear(); this.localFctList.Clear();
                this.DialogResult = true; this.Close();

            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }


        /// <summary>
        /// Window_KeyDown
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Inverse einer Matrix");
                return;
            }
            // The event args are null here; buttonCancel_Click does not read them.
            if (e.Key == Key.Escape) { this.buttonCancel_Click(sender, null); }
        }


        /// <summary>
        /// Window_Close
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // zunächst auf Abbruch prüfen
                if (questionForCancellation()) { e.Cancel = true; }
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }
    }   
}
