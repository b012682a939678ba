/*
 * A WPF dialog that solves the matrix equation A·x = B. It lets the user pick a square A, a
 * compatible B, a solver method and a name for x. The constructor copies the caller's lists via
 * getCopy into working lists, loads the iterative parameters from the options and preselects the
 * method. Choosing A rebuilds the list of B candidates, and choosing B fixes mcMatB and the shown
 * size of x. The action button validates the x name, runs the symbolic-numeric checks on A and B,
 * and starts a task. The worker calls MCMat.solve and returns the carrier to the UI thread, where
 * x is validated and added to the working matrices. OK copies the working lists back, Cancel drops
 * them, and handlers are blocked while MCTask reports a running task.
 */
using MCAnalysis;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCAnalysis
{
    public partial class MCWindowOpSolveAxb : System.Windows.Window
    {
        /// <summary>
        /// Carries inputs and results between the UI thread and the worker. It gets its own
        /// parameter instance so the running solve does not share mcIterativeParameters with the
        /// dialog.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat mcMatA_Passed;
            public MCMat mcMatB_Passed;
            public MCMat mcMatX;
            public MCMat.MCMatSolveAlg algSolver;
            public MCSolvingAxbIterativeParameters iterativeParameters;
            public MCMat.MCMatError rc;
            public string excStr;

            public MCObjPassed()
            {
                mcMatA_Passed = null;
                mcMatB_Passed = null;
                mcMatX = null;
                // GJP is the default, the same method comboBoxSolvingMethod_SelectionChanged falls
                // back to when nothing is selected.
                algSolver = MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;
                iterativeParameters = null;
                rc = MCMat.MCMatError.UNDEF;
                excStr = string.Empty;
            }
        }
        /// <summary>
        /// The caller's lists; only buttonOk_Click refills them.
        /// </summary>
        List<MCScalar> pOrgScalarList;
        List<MCMat> pOrgMatList;
        List<MCFct> pOrgFctList;

        /// <summary>
        /// Working lists holding getCopy results. Solving, sub-dialogs and result placement use
        /// only these.
        /// </summary>
        List<MCScalar> localScalarList;
        List<MCMat> localMatList;
        List<MCFct> localFctList;

        /// <summary>
        /// Current A, found by name among the square matrices; updateData does nothing while it is
        /// null.
        /// </summary>
        MCMat mcMatA;
        /// <summary>
        /// Current B. comboBoxMatrixB_SelectionChanged resets it to null before every lookup, so an
        /// emptied B list also clears it.
        /// </summary>
        MCMat mcMatB;
        /// <summary>
        /// Mirrors the selected method index, cast directly to MCMat.MCMatSolveAlg.
        /// </summary>
        MCMat.MCMatSolveAlg algSolver;
        /// <summary>
        /// Loaded from the options in the constructor and edited in place by the parameter dialog.
        /// </summary>
        MCSolvingAxbIterativeParameters mcIterativeParameters;

        /// <summary>
        /// Last solve task; MCTask.questionForCancellation uses it to decide whether a run is still
        /// going on.
        /// </summary>
        private Task actionWorker_Task;
        Cursor orgCursor;

        public MCWindowOpSolveAxb(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);

            actionWorker_Task = null;
            orgCursor = this.Cursor;
            buttonViewVectorX.Visibility = System.Windows.Visibility.Hidden;

            
            MCOptions mcOptions = MCOptions.getMainOptionElement();

            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();

            this.mcMatA = null;
            this.mcMatB = null;

            // Each null caller list leaves its working list empty.
            if (pOrgScalarList != null)
            {
                foreach (MCScalar iScalar in pOrgScalarList)
                    localScalarList.Add(iScalar.getCopy());
            }
            if (pOrgMatList != null)
            {
                foreach (MCMat iMat in pOrgMatList)
                    localMatList.Add(iMat.getCopy());
            }
            if (pOrgFctList != null)
            {
                foreach (MCFct iFct in pOrgFctList)
                    localFctList.Add(iFct.getCopy());
            }

            // Iterative settings start from the main options; buttonIterativeParameters_Click lets
            // the user change them for later runs.
            mcIterativeParameters = 
                new MCSolvingAxbIterativeParameters();
            mcIterativeParameters.getIterativeParametersFromOptions(mcOptions);


            // comboBoxSolvingMethod_SelectionChanged casts the selected index straight to
            // MCMat.MCMatSolveAlg, and checkBoxSymbolic_Checked sets indices from enum values. So
            // each entry's position is its algorithm; inserting or reordering entries changes
            // which solver runs.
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

            checkBoxSymbolic.Visibility = System.Windows.Visibility.Visible;
            buttonIterativeParameters.Visibility = System.Windows.Visibility.Hidden;

            // Preselects the method stored in the options through the same index-to-enum cast.
            comboBoxSolvingMethod.SelectedIndex = (int)mcOptions.algSolver;

            // Called directly so that algSolver and the visibility of the checkbox and parameters
            // button match the preselection; the handler ignores its arguments.
            comboBoxSolvingMethod_SelectionChanged(null, null);

            textBoxVectorXName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxVectorXName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxVectorXName.Text = "xs";
        }

        void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                updateComboBoxMatrixA();
                comboBoxMatrixA.SelectedIndex = 0;
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }
        void updateComboBoxMatrixA()
        {
            // Clearing the items drops the selection, so the name is saved first and restored by
            // name.
            string oldSelectedName = comboBoxMatrixA.SelectedItem?.ToString() ?? String.Empty;
            comboBoxMatrixA.Items.Clear();
            // Matrix A: nur quadratische Matrizen
            foreach (MCMat iMat in localMatList)
            {
                if (iMat.isQuadratic())
                    comboBoxMatrixA.Items.Add(iMat.name);
            }
            comboBoxMatrixA.SelectedItem = oldSelectedName;
        }
        /// <summary>
        /// Shared by both matrix combo boxes; the sender tells which selection to edit. After a
        /// confirmed edit, A is rebuilt and its handler is called directly, which in turn rebuilds
        /// the B candidates through updateData.
        /// </summary>
        private void comboBoxes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                string itemName;
                itemName = ((ComboBox)sender).SelectedItem?.ToString() ?? String.Empty;

                MCWindowDefMatrix mc =
                    new MCWindowDefMatrix(localScalarList, localMatList, localFctList, itemName);
                if (mc.ShowDialog() == true)
                {
                    updateComboBoxMatrixA();
                    comboBoxMatrixA_SelectionChanged(null, null);
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }
        /// <summary>
        /// Looks A up by name, shows its size (for example "A (3x3)"), then lets updateData rebuild
        /// B. A failed lookup leaves mcMatA null, and updateData then returns without touching B.
        /// </summary>
        void comboBoxMatrixA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxMatrixA.SelectedItem == null)
                    return;

                string selectedName = comboBoxMatrixA.SelectedItem.ToString();
                
                mcMatA = localMatList.Find(x => string.Compare(x.name, selectedName) == 0);
                if (mcMatA != null)
                    labelMatrixA.Content = "A (" + mcMatA.rows.ToString() + "x" + mcMatA.columns.ToString() + ")";
                
                updateData();
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }
        /// <summary>
        /// B items exist only after updateData ran with a non-null mcMatA, so mcMatA can be read
        /// here. x gets A's row count and B's column count: A 3x3 with B 3x2 gives "x (3x2)".
        /// </summary>
        void comboBoxMatrixB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                mcMatB = null;
                if (comboBoxMatrixB.SelectedItem == null)
                    return;

                string selectedName = comboBoxMatrixB.SelectedItem.ToString();

                mcMatB = localMatList.Find(x => string.Compare(x.name, selectedName) == 0);

                if (mcMatB != null)
                {
                    labelMatrixB.Content = "B (" + mcMatB.rows.ToString() + "x" + mcMatB.columns.ToString() + ")";
                    labelVectorX.Content = "x (" + mcMatA.rows.ToString() + "x" + mcMatB.columns.ToString() + ")";
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }

        /// <summary>
        /// Iterative methods hide and uncheck the symbolic box and show the parameters button. The
        /// symbolic method checks the box, and every other method unchecks it. These IsChecked
        /// values agree with the chosen method, so checkBoxSymbolic_Checked finds no index to
        /// change.
        /// </summary>
        void comboBoxSolvingMethod_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                algSolver = (comboBoxSolvingMethod.SelectedItem != null) 
                    ? (MCMat.MCMatSolveAlg)comboBoxSolvingMethod.SelectedIndex 
                    : MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;

                
                if (MCMat.isIterativeSolver(algSolver))
                {
                    checkBoxSymbolic.IsChecked = false;
                    checkBoxSymbolic.Visibility = System.Windows.Visibility.Hidden;
                    buttonIterativeParameters.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    if (MCMat.isSymbolicSolver(algSolver))
                    {
                        buttonIterativeParameters.Visibility = System.Windows.Visibility.Hidden;
                        checkBoxSymbolic.Visibility = System.Windows.Visibility.Visible;
                        checkBoxSymbolic.IsChecked = true;
                    }
                    else
                    {
                        buttonIterativeParameters.Visibility = System.Windows.Visibility.Hidden;
                        checkBoxSymbolic.Visibility = System.Windows.Visibility.Visible;
                        checkBoxSymbolic.IsChecked = false;
                    }
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }
        /// <summary>
        /// Rebuilds the B list with every working matrix whose row count equals A's column count.
        /// currSelectedIndex counts only added items, so it matches the combo box index. For
        /// example, with A 3x3 and matrices M 3x1, N 2x2 and P 3x2, and M previously selected, the
        /// items are M and P and index 0 is restored. Without a match, the B and x labels fall back
        /// to plain letters.
        /// </summary>
        void updateData()
        {
            string oldSelectedItem = null;
            int newSelectedIndex = -1;
            int currSelectedIndex = -1;

            if (mcMatA == null)
                return;

            if (comboBoxMatrixB.SelectedItem != null)
                oldSelectedItem = comboBoxMatrixB.SelectedItem.ToString();

            // Clearing drops the selection, and comboBoxMatrixB_SelectionChanged then sets mcMatB
            // to null. A B that no longer fits the new A therefore cannot reach the solver.
            comboBoxMatrixB.Items.Clear();

            /* Entsprechende Matrix zu A ist eine Ein- oder Mehrspaltenmatrix */
            foreach (MCMat iMat in localMatList)
            {
                if (iMat.rows == mcMatA.columns)
                {                    
                    comboBoxMatrixB.Items.Add(iMat.name);
                    ++currSelectedIndex;

                    // On the first fill oldSelectedItem is null; string.Compare(null, name) is
                    // never 0 for a non-null name, so no index is restored.
                    if (string.Compare(oldSelectedItem, iMat.name) == 0)
                    {
                        newSelectedIndex = currSelectedIndex;
                    }
                }
            }
            if (newSelectedIndex != -1)
            {              
                // Index für bisher selektierte Matrix B auf der Combobox
                comboBoxMatrixB.SelectedIndex = newSelectedIndex;
            }
            else
            {
                labelMatrixB.Content = "B";
                labelVectorX.Content = "x";
            }
        }
        /// <summary>
        /// Checks only the name of x through MCExpression.isValidName. On failure it shows the
        /// returned message and gives false.
        /// </summary>
        bool validationCheck(MCMat mcMat)
        {
            string strMsg = string.Empty;
            bool bRet = true;
            MCExpression.MCVarError rc;

            if ((rc =
                MCExpression.isValidName(mcMat.name, ref strMsg, null, 16)) != MCExpression.MCVarError.NO_ERROR)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" +
                                strMsg, "Fehler");                
                bRet = false;
            }
            return bRet;
        }
        /// <summary>
        /// Only the name of x is taken, after getPreparedNameString; the matrix itself stays empty.
        /// </summary>
        private MCMat getDataItem()
        {
            MCMat mcMat = new MCMat();
            mcMat.name = MCExpression.getPreparedNameString(textBoxVectorXName.Text);
            return mcMat;
        }

        /// <summary>
        /// Checking selects the symbolic method. Unchecking while the symbolic method is selected
        /// falls back to GJP, and any other method stays as it is. The index change raises
        /// comboBoxSolvingMethod_SelectionChanged, which updates algSolver and visibility.
        /// </summary>
        private void checkBoxSymbolic_Checked(object sender, RoutedEventArgs e)
        {
            if (checkBoxSymbolic.IsChecked == true)
                comboBoxSolvingMethod.SelectedIndex = (int)MCMat.MCMatSolveAlg.SOLVE_TYPE_SYMBOLIC_DET;
            else if (comboBoxSolvingMethod.SelectedIndex == (int)MCMat.MCMatSolveAlg.SOLVE_TYPE_SYMBOLIC_DET)
                comboBoxSolvingMethod.SelectedIndex = (int)MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;
        }

        /// <summary>
        /// The dialog edits mcIterativeParameters itself. A running solve already holds its own
        /// instance, so changes apply from the next run on.
        /// </summary>
        private void buttonIterativeParameters_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                MCWindowOpSolveAxbNumericParameters mc =
                    new MCWindowOpSolveAxbNumericParameters(mcIterativeParameters);
                mc.ShowDialog();
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }

        void buttonViewMatrixA_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // Opens A read from the combo box, not mcMatA, and only if the name is still found
                // in the working list.
                if (comboBoxMatrixA.SelectedItem != null)
                {
                    string selectedName = comboBoxMatrixA.SelectedItem.ToString();
                    MCMat selectedMat = localMatList.Find(x => string.Compare(x.name, selectedName) == 0);

                    if (selectedMat != null)
                    {
                        MCWindowDefMatrixData mc = new MCWindowDefMatrixData(localScalarList,
                                                                             localMatList, 
                                                                             localFctList, 
                                                                             selectedMat);
                        mc.ShowDialog();
                        mc.Dispose();
                    }
                
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }
        void buttonViewVectorX_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // Finds x by the current text-box name. If the text changed after solving, this
                // may open another matrix or nothing.
                string matrixName = MCExpression.getPreparedNameString(textBoxVectorXName.Text);
                MCMat selectedMat = localMatList.Find(x => string.Compare(x.name, matrixName) == 0);
                if (selectedMat != null)
                {
                    MCWindowDefMatrixData mc = new MCWindowDefMatrixData(localScalarList,
                                                                         localMatList,
                                                                         localFctList,
                                                                         selectedMat);
                    mc.ShowDialog();
                    mc.Dispose();
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }
        void buttonViewMatrixB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                if (comboBoxMatrixB.SelectedItem != null)
                {
                    string selectedName = comboBoxMatrixB.SelectedItem.ToString();
                    MCMat selectedMat = localMatList.Find(x => string.Compare(x.name, selectedName) == 0);

                    if (selectedMat != null)
                    {
                        MCWindowDefMatrixData mc = new MCWindowDefMatrixData(localScalarList,
                                                                             localMatList, 
                                                                             localFctList, 
                                                                             selectedMat);
                        mc.ShowDialog();
                        mc.Dispose();
                    }
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }

        /// <summary>
        /// Only the input controls are disabled. The buttons stay active and are held back by
        /// questionForCancellation instead. MCTask.resetCtsAndToken runs before buttonAction_Click
        /// reads MCTask.cancellationToken.
        /// </summary>
        void dialogIsEnabled(bool isEn)
        {
            /* Eingabefelder */
            this.comboBoxMatrixA.IsEnabled = isEn;
            this.comboBoxMatrixB.IsEnabled = isEn;
            this.comboBoxSolvingMethod.IsEnabled = isEn;
            this.checkBoxSymbolic.IsEnabled = isEn;
            this.Cursor = (isEn == true) ? orgCursor : Cursors.Wait;
            MCTask.resetCtsAndToken();
        }

        bool questionForCancellation()
        {
            return MCTask.questionForCancellation(actionWorker_Task, string.Empty);
        }

        /// <summary>
        /// Returns silently without an x name, A or B. If a working matrix already carries the x
        /// name, that object is reused as the solve target rather than a new one being added.
        /// </summary>
        void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCObjPassed mcObjPassed;
            MCMat tmpMatItem;
            try
            {
                // Solange noch ein Task aktiv ist
                if (questionForCancellation())
                    return;

                MCMat mcMatX = null;

                /* Uebereinstimmungs- und Werteueberpruefung */
                if (this.textBoxVectorXName.Text.Length == 0 || mcMatA == null || mcMatB == null)
                    return;

                /* Dialoginhalt holen */
                tmpMatItem = getDataItem();

                /* Name abpruefen */
                if (validationCheck(tmpMatItem) == false)
                    return;

                /* Eine Matrix mit dem selektierten Namen gleich holen; eine neue geben */
                mcMatX = localMatList.Find(x => string.Compare(x.name, tmpMatItem.name) == 0);
                if (mcMatX == null)
                    mcMatX = new MCMat(tmpMatItem.name);

                // Ansicht des Ergebnisses x ausblenden
                buttonViewVectorX.Visibility = System.Windows.Visibility.Hidden;

                // unbedingte symbolische-numerische Uebereinsstimmung vorher pruefen
                MCExpressionEval expEval;
                // A failed check returns before the dialog is disabled, so it stays usable.
                expEval = new MCExpressionEval(localScalarList, localMatList, localFctList);            
                if (mcMatA != null)
                {
                    if (MCVarious.symbolicNumericGegencheck(expEval, mcMatA) == false)
                        return;
                }
                if (mcMatB != null)
                {
                    if (MCVarious.symbolicNumericGegencheck(expEval, mcMatB) == false)
                        return;
                }
                // alle Daten liegen für den task vor
                mcObjPassed = new MCObjPassed();
                mcObjPassed.mcMatA_Passed = mcMatA;
                mcObjPassed.mcMatB_Passed = mcMatB;
                mcObjPassed.mcMatX = mcMatX;                
                mcObjPassed.algSolver = algSolver;
                // A separate instance built from the current settings at start time.
                mcObjPassed.iterativeParameters =  
                    new MCSolvingAxbIterativeParameters(mcIterativeParameters);

                /* Aktion vorbereiten */
                dialogIsEnabled(false);

                // The worker runs on a pool thread with the token set up by the dialogIsEnabled
                // call just before.
                actionWorker_Task = Task.Factory.StartNew(() => actionWorker(mcObjPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // Re-enables the dialog, because the exception may arrive after it was disabled.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke and re-enables the dialog first.
        /// Messages: NO_ERROR shows the view button. EXCEPTION shows the exception text.
        /// ERROR_NOT_CONVERGENT_YET from an iterative method is only an info. Every other code,
        /// cancellation included, is reported as an error.
        /// </summary>
        void showActionWorkerResult(MCObjPassed mcObjPassed)
        {
            try
            {
                dialogIsEnabled(true);
                MCMat mcMatX;
                mcMatX = mcObjPassed.mcMatX;
                MCMat.MCMatError rc;
                rc = mcObjPassed.rc;

                /* Wenn rc Fehler auswertet - v aber existiert trotzdem 
                 * -> Auch dann noch überprüfen muss (da der Algo abgebrochen wurde) 
                 * Also die Dim/Wert-Prüfung auch daher durchführen, weil InvalidNumbers
                 * fehlen können.
                 */
                if (mcMatX != null)
                {
                    if (MCVarious.validationCheck(localScalarList,
                                                  localMatList,
                                                  localFctList,
                                                  mcMatX) == true)
                    {
                        MCVarious.placeMCMatInList(localScalarList,
                                                   localMatList,
                                                   localFctList,
                                                   mcMatX);
                        // Rebuilding A and B lets a square or compatible x appear as a choice for
                        // a following solve.
                        updateComboBoxMatrixA();
                        updateData();
                    }
                }

                /* Auswertung der Berechnung */
                if (rc == MCMat.MCMatError.NO_ERROR)
                {
                    buttonViewVectorX.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    if (rc == MCMat.MCMatError.EXCEPTION)
                    {
                        MessageBox.Show("Exception aufgetreten!\r\n\n" +
                                        "rc = [" + rc.ToString() + "]\r\n" +
                                        "[" + mcObjPassed.excStr + "]", "Fehler");
                    }
                    else
                    {
                        if (MCMat.isIterativeSolver(mcObjPassed.algSolver) == true &&
                            rc == MCMat.MCMatError.ERROR_NOT_CONVERGENT_YET)
                        {
                            MessageBox.Show("Die Operation konnte nicht zu Ende geführt werden!\n" +
                                            "rc = [" + rc.ToString() + "]\r\n", "Info");
                        }
                        else
                        {
                            MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\n" +
                                            "rc = [" + rc.ToString() + "]\r\n" + 
                                            mcObjPassed.excStr, "Fehler aufgetreten!");
                        }
                    }
                }

                /* Bei numerisch-iterativen Verfahren auch den Vektor anzeigen, 
                 * wenn dieser noch nicht ausreichend genau bestimmt wurde
                 */
                if (MCMat.isIterativeSolver(mcObjPassed.algSolver))
                {
                    buttonViewVectorX.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }

        /// <summary>
        /// Runs off the UI thread and touches no controls. The symbolic Cramer method gets an
        /// MCExpressionSimplify over the working lists, while all other methods get null. The
        /// solver tolerance comes from the options, and step limit, delta and SOR omega come from
        /// the carried parameters. After a successful symbolic solve, x also goes through a
        /// plausibility check.
        /// </summary>
        void actionWorker(object obj_para)
        {
            MCObjPassed mcObjPassed = (MCObjPassed)obj_para;

            try
            {
                MCOptions mcOptions;
                mcOptions = MCOptions.getMainOptionElement();

                MCExpressionSimplify expSimplify = null;
                if (mcObjPassed.algSolver == MCMat.MCMatSolveAlg.SOLVE_TYPE_SYMBOLIC_DET)
                {
                    expSimplify = new MCExpressionSimplify(
                    localScalarList, localMatList, localFctList);
                }
                
                
                // Solver ausführen
                mcObjPassed.rc =
                        MCMat.solve(
                                    mcObjPassed.mcMatA_Passed,
                                    mcObjPassed.mcMatX,          /* Im Rückgabetausch mit rc */
                                    mcObjPassed.mcMatB_Passed,
                                    mcObjPassed.algSolver,
                                    mcOptions.toleranceForSolver,
                                    expSimplify,
                                    mcObjPassed.iterativeParameters.maxSteps,
                                    mcObjPassed.iterativeParameters.deltaPercentage,
                                    mcObjPassed.iterativeParameters.sorOmega);

                // Any code other than NO_ERROR gets a fixed message for showActionWorkerResult;
                // the rc itself is kept.
                if (mcObjPassed.rc != MCMat.MCMatError.NO_ERROR)
                {
                    mcObjPassed.excStr = "Das Gleichungssystem konnte nicht vollständig gelöst werden!";
                }
                else
                {
                    if (expSimplify != null)
                    {
                        MCExpressionPlausibility exp =
                            new MCExpressionPlausibility(expSimplify, 
                                MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                        exp.checkPlausibility(mcObjPassed.mcMatX);
                    }
                }
            }
            catch (Exception exc)
            {
                mcObjPassed.excStr = exc.Message;
                // A cancellation becomes OPERATION_CANCELLED, and any other exception EXCEPTION
                // with its message.
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc)
                                 ? MCMat.MCMatError.OPERATION_CANCELLED
                                 : MCMat.MCMatError.EXCEPTION;
                                
            }

            // Outside the try, so the result handler runs in every case. Invoke is synchronous, so
            // the task stays running until that handler returns.
            Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), mcObjPassed);
        }

        /// <summary>
        /// Drops the working lists without writing back and closes. Escape also lands here, with
        /// null arguments.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                mcMatA = null;
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                this.Close();
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }
        private void buttonOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // The caller's lists are cleared and refilled in place with the working objects,
                // so the caller's references stay valid.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
                foreach (MCScalar iScalar in localScalarList)
                    pOrgScalarList.Add(iScalar);
                foreach (MCMat iMat in localMatList)
                    pOrgMatList.Add(iMat);
                foreach (MCFct iFct in localFctList)
                    pOrgFctList.Add(iFct);
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                this.DialogResult = true;
                mcMatA = null;
                this.Close();
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }
        /// <summary>
        /// F1 opens the help file at a keyword index entry; Escape behaves like Cancel.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)                /* F1 = Hilfe */
            {
                System.Windows.Forms.Help.ShowHelp(
                        null,
                        "MCAnaHelp.chm",
                        System.Windows.Forms.HelpNavigator.KeywordIndex,
                        "Lösen eines Gleichungssystems");
            }
            else if (e.Key == Key.Escape)
            {
                buttonCancel_Click(sender, null);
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
                if (questionForCancellation())
                    e.Cancel = true;
            }
            catch (Exception exc) { showStdExceptionMessage(exc, ""); }
        }
    }
}
