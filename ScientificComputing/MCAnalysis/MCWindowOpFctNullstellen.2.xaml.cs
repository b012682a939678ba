/*
 * Implements a WPF dialog that finds zeros of a user-entered function numerically, working on
 * copies of the caller's scalar, matrix and function lists. Input from the combo boxes and text
 * boxes passes through getAndCheckParameters into a copied parameter object. buttonAction_Click
 * hands that object to numericActionWorker on a background task, and the result returns to the UI
 * thread through Dispatcher.Invoke into showNumericActionWorkerResult, which displays it and may
 * store it under the target name. While a run is active the combo boxes are locked, and every
 * button handler first calls questionForCancellation. Apply copies the working lists back to the
 * caller, OK hands them over, and Cancel discards them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOpFctNullstellen.xaml
    /// </summary>
    public partial class MCWindowOpFctNullstellen : Window
    {
        /* 
         * 
         * standard parameters
         * 
         */
        private List<MCScalar> pOrgScalarList;
        /// <summary>
        /// These and the scalar list above are the caller's lists. Only buttonApply_Click (refilled
        /// with getCopy results) and buttonOk_Click (refilled with the working objects themselves)
        /// change their contents.
        /// </summary>
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        /// <summary>
        /// Working lists used by every edit, sub-dialog, evaluation and stored result in this
        /// window, so the caller's lists stay unchanged until Apply or OK.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        /// <summary>
        /// Set once Apply has written data back. Cancel and Window_Closing turn it into
        /// DialogResult, so the caller learns of applied changes even when the window is not closed
        /// with OK.
        /// </summary>
        private bool dialogDataChanged;
        private MCOptions mcOpt;

        /*
         * 
         * further params
         *
         */
        private MCNumericZeroParameters mcParameters;
        // results of numeric calculation
        private MCMat mcMatSolutions;
        /// <summary>
        /// Filled only when a run returns three or more solutions: mcMatSolutions holds them and
        /// mcMatFx0 the values read from fx0 at the same rows, both opened through the view
        /// buttons. Each run resets both to null at its start.
        /// </summary>
        private MCMat mcMatFx0;
        // local worker task
        private Task numericActionWorker_Task;
        /// <summary>
        /// Cursor at construction time, put back by dialogIsEnabled(true) after the wait cursor.
        /// </summary>
        private Cursor orgCursor;
        public MCWindowOpFctNullstellen(List<MCScalar> pOSL,
                                        List<MCMat> pOML,
                                        List<MCFct> pOFL)
        {
            InitializeComponent();

            var uri = new Uri("pack://application:,,,/MCAna_Icon28.png");
            this.Icon = BitmapFrame.Create(uri);

            orgCursor = Cursor;// -> reset in dialogIsEnabled()

            numericActionWorker_Task = null;
            mcOpt = MCOptions.getMainOptionElement();
            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();
            dialogDataChanged = false;

            textBoxFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            textBoxx1Value.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxx1Value.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxx2Value.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxx2Value.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            textBoxTarget.Text = "xn";   // default

            // The combo index is cast straight to MCZeroDetection.MCDetectionMethod, and the
            // stored method is cast back to an index below, so these items must stay in enum
            // order.
            comboBoxSolvingMethod.Items.Add("Intervallschachtelung");
            comboBoxSolvingMethod.Items.Add("Regula falsi");
            comboBoxSolvingMethod.Items.Add("Sekanten-Verfahren");
            comboBoxSolvingMethod.Items.Add("Newton-Verfahren");
            comboBoxSolvingMethod.Items.Add("Bairstow");
            comboBoxSolvingMethod.Items.Add("Bairstow (alle Lsg.)");

            // get options                                        
            mcParameters = new MCNumericZeroParameters();
            // The default solver settings come from the options before the method combo box is set
            // from them.
            mcParameters.getZeroDetectionParametersFromOptions(mcOpt); // default values
            comboBoxSolvingMethod.SelectedIndex = (int)mcParameters.mcMethod;
            // Called directly with null arguments so the enabled states and the x/p labels match
            // the method taken from the options; the handler does not read its arguments.
            comboBoxSolvingMethod_SelectionChanged(null, null);

            // A null caller list leaves the matching working list empty; otherwise each element is
            // added through getCopy rather than by reference.
            if (pOrgScalarList != null)
            {
                foreach (MCScalar mcScalar in pOrgScalarList)
                {
                    localScalarList.Add(mcScalar.getCopy());
                }
            }

            if (pOrgMatList != null)
            {
                foreach (MCMat mcMat in pOrgMatList)
                {
                    localMatList.Add(mcMat.getCopy());
                }
            }

            if (pOrgFctList != null)
            {
                foreach (MCFct mcFct in pOrgFctList)
                {
                    localFctList.Add(mcFct.getCopy());
                }
            }

            // Initial result area: only the '=' labels are visible, no values or view buttons, and
            // the data overview stays disabled until a run yields iteration data.
            labelEqualResult.Visibility = Visibility.Visible;
            labelViewResult.Visibility = Visibility.Hidden;
            labelEqualResult2.Visibility = Visibility.Hidden;
            labelViewResult2.Visibility = Visibility.Hidden;

            buttonViewResult.Visibility = Visibility.Hidden;

            labelEqualZero.Visibility = Visibility.Visible;
            labelResultNrZero.Visibility = Visibility.Visible;
            labelEqualZero2.Visibility = Visibility.Hidden;
            labelResultNrZero2.Visibility = Visibility.Hidden;

            buttonViewResultNrZero.Visibility = Visibility.Hidden;

            mcMatSolutions = null;
            mcMatFx0 = null;

            buttonViewDataResult.IsEnabled = false;
        }

        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// The combo boxes are filled only once the window is loaded. Index 0 in both is the
        /// placeholder entry, which comboBoxFct_SelectionChanged ignores, so the function text box
        /// is left as it is.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                fillComboBoxen();

                // initialize
                comboBoxVariable.SelectedIndex = 0;
                comboBoxFct.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Rebuilds both combo boxes from the working lists and tries to keep the user's choices.
        /// Variables are the scalars plus functions marked IS_ABSTRACT; comboBoxFct lists only
        /// DO_SUBSTITUTE functions; other functions appear in neither. Index 0 is always the
        /// placeholder.
        /// </summary>
        private void fillComboBoxen()
        {
            // Read before Clear, because clearing the items drops the selections and the text box
            // content may be overwritten by the reselection below.
            String tmpFxStr = textBoxFct.Text;
            String tmpVarStr = comboBoxVariable.SelectedItem?.ToString() ?? String.Empty;
            String tmpFctStr = comboBoxFct.SelectedItem?.ToString() ?? String.Empty;
            comboBoxVariable.Items.Clear();
            comboBoxFct.Items.Clear();

            comboBoxVariable.Items.Add("<keine Auswahl>");
            comboBoxFct.Items.Add("<keine Auswahl>");

            foreach (MCScalar item in localScalarList)
            {
                comboBoxVariable.Items.Add(item.name);
            }

            foreach (MCFct mcFct in localFctList)
            {
                if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    comboBoxVariable.Items.Add(mcFct.name);
                }
                else
                {
                    if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                    {
                        comboBoxFct.Items.Add(mcFct.name); // für x bzw. p und q bei Bairstow müssen substituierbare Funktionen in Frage kommen
                    }
                }
            }

            // Reselecting by name can raise comboBoxFct_SelectionChanged, which writes that
            // function's definition into textBoxFct, so the saved text has to be written back
            // last.
            comboBoxVariable.SelectedItem = tmpVarStr;
            comboBoxFct.SelectedItem = tmpFctStr;

            textBoxFct.Text = tmpFxStr;         // change of combobox.selecteditem changed textboxFct.Text -> restore
        }

        /// <summary>
        /// Copies the definition of the chosen function into textBoxFct. The placeholder at index 0
        /// leaves the text untouched, and a name missing from the working list shows a data error
        /// without changing the text.
        /// </summary>
        private void comboBoxFct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxFct.SelectedIndex > 0 && comboBoxFct.SelectedItem != null)
                {
                    String tmpFctStr = comboBoxFct.SelectedItem.ToString()!;
                    MCFct? mcFct = localFctList.Find(x => string.Compare(x.name, tmpFctStr) == 0);
                    if (mcFct == null)
                    {
                        MessageBox.Show("Die ausgewählte Funktion konnte nicht gefunden werden!", "Datenfehler!");
                        return;
                    }
                    textBoxFct.Text = mcFct.fctStr;
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// A double click reruns the selection handler, so the function text is reloaded even when
        /// the selection itself did not change.
        /// </summary>
        private void comboBoxFct_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // comboBoxFct_SelectionChanged selected die eigentliche Funktion
            comboBoxFct_SelectionChanged(sender, null);
            return;
        }

        /// <summary>
        /// Opens the function dialog if the chosen name is in the function list (an abstract
        /// function). Otherwise it opens the scalar dialog, which also receives names found
        /// nowhere, such as the placeholder text. Both dialogs work on the working lists, and a
        /// true result rebuilds the combo boxes.
        /// </summary>
        private void comboBoxVariable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            { 
                if(this.questionForCancellation())
                {
                    return;
                }

                String selName = comboBoxVariable.Text;
                Window? dlg = null;

                MCFct? mcFct = localFctList.Find(x => string.Compare(x.name, selName) == 0);
                if (mcFct != null)
                { 
                    dlg = new MCWindowDefFct(localScalarList,
                                             localMatList,
                                             localFctList,
                                             selName);
                }
                else
                {
                    dlg = new MCWindowDefScalar(localScalarList,
                                                localMatList,
                                                localFctList,
                                                selName);
                }

                if(dlg != null)
                {
                    if(dlg.ShowDialog() == true)
                    {
                        this.fillComboBoxen();
                    }
                }
            }
            catch(Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private void comboBoxVariables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Stores the chosen method in mcParameters and adapts the inputs. Newton uses only x(1);
        /// BAIRSTOW_ALL uses no start values and disables the parameter dialog; every other method
        /// uses both inputs. Both Bairstow variants label the two inputs p and q.
        /// </summary>
        private void comboBoxSolvingMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {   
                // With no selected item the value 3 is cast instead of the index.
                mcParameters.mcMethod = (MCZeroDetection.MCDetectionMethod)(comboBoxSolvingMethod.SelectedItem != null ? comboBoxSolvingMethod.SelectedIndex : 3);

                if (mcParameters.mcMethod == MCZeroDetection.MCDetectionMethod.NEWTON)
                {
                    textBoxx1Value.IsEnabled = true;
                    textBoxx2Value.IsEnabled = false;
                    labelx1.IsEnabled = true;
                    labelx2.IsEnabled = false;
                    buttonNumericParameters.IsEnabled = true;
                }
                else
                {
                    if(mcParameters.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL)
                    {
                        textBoxx1Value.IsEnabled = false;
                        textBoxx2Value.IsEnabled = false;
                        labelx1.IsEnabled = false;
                        labelx2.IsEnabled = false;
                        buttonNumericParameters.IsEnabled = false;
                    }
                    else
                    { 
                        textBoxx1Value.IsEnabled = true;
                        textBoxx2Value.IsEnabled = true;
                        labelx1.IsEnabled = true;
                        labelx2.IsEnabled = true;
                        buttonNumericParameters.IsEnabled = true;
                    }
                }

                if (mcParameters.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW ||
                    mcParameters.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL)
                {
                    labelx1.Content = "p :";
                    labelx2.Content = "q :";
                }
                else
                {
                    labelx1.Content = "x(1) :";
                    labelx2.Content = "x(2) :";
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Builds the parameter set for one run and collects each input error as one line in rcStr;
        /// an empty rcStr means the input is usable. It fills the object returned by
        /// mcParameters.getCopy. Side effect: choosing an abstract function as the variable moves
        /// it out of localFctList, so the caller must call transferBackAbstractFct on every path.
        /// </summary>
        private void getAndCheckParameters(out MCNumericZeroParameters cp, out String rcStr, String targetName)
        {
            rcStr = String.Empty;

            cp = mcParameters.getCopy();    // Parameter für Thread kopieren

            /*
             * Check Variable
             * 
             */
            String varName = comboBoxVariable.SelectedItem?.ToString() ?? String.Empty;
            // The variable name is looked up among the scalars first, then among the functions.
            cp.t = localScalarList.Find(x => string.Compare(x.name, varName) == 0);
            if (cp.t == null)
            {
                cp.mcAbFct = localFctList.Find(x => string.Compare(x.name, varName) == 0);
                if (cp.mcAbFct == null)
                {
                    rcStr += "- ungültige oder keine Variable ausgewählt.\r\n";
                }
                else
                {
                    // Example: with abstract function t chosen, t leaves localFctList and a real
                    // INTERMEDIATE scalar named t joins localScalarList. The evaluator built below
                    // therefore sees t as a plain variable, and cp.mcAbFct keeps the function for
                    // restoring.
                    localFctList.Remove(cp.mcAbFct);

                    // temporärer Skalar für Funktionsauswertung -> wird später wieder entfernt bzw. in die urprünglich als abstrakte Funktion gewandelt
                    cp.t = new MCScalar(name: varName,
                                        mcType: MCScalar.MCScalarType.INTERMEDIATE,
                                        mcValType: MCScalar.MCScalarValueType.REAL);
                    localScalarList.Add(cp.t);
                }
            }

            // This also applies to the temporary scalar just created.
            if (cp.t?.isFixValue() == true)
            {
                cp.t.setToUsableVariable(); // Berechnung benötigt einfach vorhandenen Skalar
            }
            /*
             * Check Funktion + Zielgröße
             * 
             */
            cp.mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);

            // The evaluator is created after the swap, so it already knows the temporary scalar.
            // An empty function is reported, but an MCFct is still assigned, so cp is complete
            // either way.
            String fxStr = MCExpression.prepareForProcessing(textBoxFct.Text);
            if (fxStr.Length == 0)
            {
                rcStr += "- Es wurde noch keine Funktion eingegeben!\r\n";
            }

            cp.mcFct = new MCFct(String.Empty, fxStr);
            cp.data = null; // Null, da noch nicht genutzt (für Iterationsabfolgedaten, die erst während der Berechnung erstellt werden)

            // Slot 0 holds x(1) or p, slot 1 holds x(2) or q. Unread slots stay 0.0: Newton leaves
            // slot 1 at 0, and BAIRSTOW_ALL leaves both at 0.
            cp.x1 = new Double[2];

            if (cp.mcMethod != MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL)
            {
                try
                {
                    // A start value may be an expression over the working lists. Only a real
                    // scalar result is accepted, and an evaluation exception is caught and
                    // reported as unreadable, so the remaining checks still run.
                    MCSymTab symTab = cp.mcExpressionEval.eval(textBoxx1Value.Text, 0);
                    if (symTab != null)
                    {
                        if (symTab.isRealScalar())
                        {
                            cp.x1[0] = symTab.mcScalar.d_value;
                        }
                        else
                        {
                            rcStr += "- Wert für " + (cp.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW ? "p" : "x1") + " kein reeller Skalar!\r\n";
                        }
                    }
                    else
                    {
                        rcStr += "- Wert für " + (cp.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW ? "p" : "x1") + " kein reeller Skalar!\r\n";
                    }
                }
                catch
                {
                    rcStr += "- Wert " + (cp.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW ? "p" : "x1") + " nicht lesbar!\r\n";
                }

                // Newton reads only the first start value.
                if (cp.mcMethod != MCZeroDetection.MCDetectionMethod.NEWTON)
                {
                    try
                    {
                        MCSymTab symTab = cp.mcExpressionEval.eval(textBoxx2Value.Text, 0);
                        if (symTab != null)
                        {
                            if (symTab.isRealScalar())
                            {
                                cp.x1[1] = symTab.mcScalar.d_value;
                            }
                            else
                            {
                                rcStr += "- Wert für " + (cp.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW ? "q" : "x2") + " kein reeller Skalar!\r\n";
                            }
                        }
                        else
                        {
                            rcStr += "- Wert für " + (cp.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW ? "q" : "x2") + " kein reeller Skalar!\r\n";
                        }
                    }
                    catch
                    {
                        rcStr += "- Wert " + (cp.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW ? "q" : "x2") + " nicht lesbar!\r\n";
                    }
                }
            }

            /*
             * Check Targetnamen
             * 
             */
            if (targetName.Length > 0)
            {
                // An empty target name is allowed, and the result is then only shown, not stored.
                // A non-empty name must pass isValidName, whose message is appended.
                String nameErrorStr = String.Empty;

                if (MCExpression.isValidName(targetName, ref nameErrorStr) != MCExpression.MCValidationNameCheckResult.IS_OK)
                {
                    rcStr += nameErrorStr;
                }
            }

        }
        
        /// <summary>
        /// Undoes the swap from getAndCheckParameters. The abstract function is re-added at the end
        /// of localFctList, the temporary scalar is removed, and both references are cleared, so a
        /// second call on the same object does nothing. It also does nothing for a null argument or
        /// when no function was swapped.
        /// </summary>
        private void transferBackAbstractFct(MCNumericZeroParameters mcNullPara)
        { 
            if(mcNullPara?.mcAbFct != null)
            {
                localFctList.Add(mcNullPara.mcAbFct);
                localScalarList.Remove(mcNullPara.t);
                mcNullPara.mcAbFct = null;
                mcNullPara.t = null;
            }
        }

        /// <summary>
        /// Opens the function definition dialog for the function chosen in comboBoxFct, or with an
        /// empty name if none is chosen. The combo boxes are rebuilt when the dialog reports
        /// success.
        /// </summary>
        private void buttonDefFct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    return;
                }

                String selName = comboBoxFct.SelectedItem?.ToString() ?? String.Empty;
                MCWindowDefFct dlg = new MCWindowDefFct(localScalarList,
                                                        localMatList,
                                                        localFctList,
                                                        selName);
                if (dlg?.ShowDialog() == true)
                {
                    this.fillComboBoxen();
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// The dialog receives mcParameters and its result is not checked here. A change reaches
        /// the next run only through that object, because getAndCheckParameters copies from this
        /// field.
        /// </summary>
        private void buttonNumericParameters_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    return;
                }

                MCWindowOpFctNullstellenNumParams dlg = new MCWindowOpFctNullstellenNumParams(mcParameters);

                dlg.ShowDialog();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
                return;
            }
        }

        /// <summary>
        /// Shows the function values at the solutions as a matrix. mcMatFx0 is only set after runs
        /// with three or more solutions; otherwise the click does nothing.
        /// </summary>
        private void buttonViewResultNrZero_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    return;
                }

                // check solutions
                if (mcMatFx0 == null)
                {
                    return;
                }

                MCWindowDefMatrixData dlg = new MCWindowDefMatrixData(localScalarList,
                                                                      localMatList,
                                                                      localFctList,
                                                                      mcMatFx0);
                dlg.ShowDialog();
                dlg.Dispose();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Shows the solution matrix kept from the last run with three or more solutions; otherwise
        /// the click does nothing.
        /// </summary>
        private void buttonViewResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    return;
                }

                // check solutions
                if (mcMatSolutions == null)
                {
                    return;
                }

                MCWindowDefMatrixData dlg = new MCWindowDefMatrixData(localScalarList,
                                                                      localMatList,
                                                                      localFctList,
                                                                      mcMatSolutions);
                dlg.ShowDialog();
                dlg.Dispose();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// After a run, mcParameters is that run's checked copy, so its data holds the iteration
        /// data the overview dialog displays.
        /// </summary>
        private void buttonViewDataResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    return;
                }

                // check solutions
                if (mcParameters?.data != null)
                {
                    MCWindowOpFctNullstellenOverview dlg = new MCWindowOpFctNullstellenOverview(mcParameters);
                    dlg.ShowDialog();
                    dlg.Dispose();
                }
                else
                {
                    MessageBox.Show("Es liegen noch keine Daten einer numerischen Berechnung vor!", "Hinweis!");
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Locks or unlocks the three combo boxes and switches between the wait cursor and the
        /// original cursor. The buttons stay enabled, and each of them calls
        /// questionForCancellation first. The token reset happens on both locking and unlocking.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            comboBoxFct.IsEnabled = isEn;
            comboBoxVariable.IsEnabled = isEn;
            comboBoxSolvingMethod.IsEnabled = isEn;
            Cursor = isEn ? orgCursor : Cursors.Wait;
            /*
             * 
             * Start/Reset new token
             * -> always new tokens for all actions. 
             * So only once operation can be done at the same time
             * 
             */
            MCTask.resetCtsAndToken();  // reset cancellation source and token
        }

        /// <summary>
        /// Every button handler and Window_Closing call this first and stop when it returns true.
        /// </summary>
        private Boolean questionForCancellation()
        {
            return MCTask.questionForCancellation(numericActionWorker_Task);
        }

        /// <summary>
        /// Starts one calculation. It resets the result area, validates the input into a fresh
        /// parameter copy, then runs numericActionWorker on a task. The outcome comes back through
        /// showNumericActionWorkerResult, which unlocks the dialog and restores any swapped
        /// abstract function.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCNumericZeroParameters? cp = null;

            try
            { 
                /*
                 * 
                 * question for abort
                 *
                 */
                if (this.questionForCancellation())
                {
                    return;
                }

                // Same reset as in the constructor, except that the first function-value label is
                // hidden as well.
                labelEqualResult.Visibility = Visibility.Visible;
                labelViewResult.Visibility = Visibility.Hidden;
                labelEqualResult2.Visibility = Visibility.Hidden;
                labelViewResult2.Visibility = Visibility.Hidden;

                buttonViewResult.Visibility = Visibility.Hidden;

                labelEqualZero.Visibility = Visibility.Visible;
                labelResultNrZero.Visibility = Visibility.Hidden;
                labelEqualZero2.Visibility = Visibility.Hidden;
                labelResultNrZero2.Visibility = Visibility.Hidden;

                buttonViewResultNrZero.Visibility = Visibility.Hidden;

                mcMatSolutions = null;
                mcMatFx0 = null;

                buttonViewDataResult.IsEnabled = false;

                /*
                 * 
                 * check input params
                 * 
                 */
                String tmpTargetShortname = textBoxTarget.Text;
                // On an input error the abstract-function swap is undone before returning, so the
                // working lists look as they did before the click.
                this.getAndCheckParameters(out cp, out String rcStr, tmpTargetShortname);
                if(rcStr.Length > 0 || cp == null)
                {
                    this.transferBackAbstractFct(cp!);
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + rcStr, "Fehler");
                    return;
                }

                // passed / worker obj
                mcParameters = cp!;
                MCNumericObjPassed objPassed = new MCNumericObjPassed();
                objPassed.mcParameters = mcParameters;
                objPassed.targetName = tmpTargetShortname;

                // disable all actions which should not be used while processing
                this.dialogIsEnabled(false);

                // The dialogIsEnabled(false) call just above resets the cancellation token, so the
                // task starts with the token from that reset.
                numericActionWorker_Task = Task.Factory.StartNew(() => this.numericActionWorker(objPassed), MCTask.cancellationToken);
            }
            catch (Exception ets_exc)
            {
                // If anything fails before the task starts, the dialog is unlocked and the swap is
                // undone. cp may still be null here, which transferBackAbstractFct tolerates.
                this.dialogIsEnabled(true);
                this.transferBackAbstractFct(cp!);
                this.showStdExceptionMessage(ets_exc);
            }
        }
        
        /// <summary>
        /// Runs on the UI thread via Dispatcher.Invoke. Unlocking and restoring the abstract
        /// function come first, so they happen for every return code. With ALLOK, more than one
        /// solution becomes a column matrix and exactly one becomes a scalar; either is added to
        /// the working lists under a non-empty target name if validationCheck accepts it. Other
        /// codes show a message.
        /// </summary>
        private void showNumericActionWorkerResult(MCNumericObjPassed objPassed)
        {
            try 
            {
                dialogIsEnabled(true);
                // mcParameters is the same object as objPassed.mcParameters, assigned in
                // buttonAction_Click.
                transferBackAbstractFct(mcParameters);

                String targetName = objPassed.targetName;
                MCZeroDetection.MCZeroDetectionError rc = objPassed.rc;

                buttonViewDataResult.IsEnabled = (objPassed.mcParameters.data != null) ? true : false;

                if (rc == MCZeroDetection.MCZeroDetectionError.ALLOK)
                {
                    // Example: 3 solutions give a 3×1 matrix whose values are reached through the
                    // view buttons. 2 solutions show both values and both fx0 entries directly in
                    // the labels, and the view fields stay null.
                    if (objPassed.mcParameters.solution != null && objPassed.mcParameters.solution.Length > 1)
                    {
                        // save matrix
                        MCMat mcMatSolutions = new MCMat(targetName, objPassed.mcParameters.solution.Length, 1, false);
                        for (Int32 i = 0; i < mcMatSolutions.rows; i++)
                        {
                            mcMatSolutions.m[i, 0] = objPassed.mcParameters.solution[i];
                        }

                        if (mcMatSolutions.rows == 2)
                        {
                            labelEqualResult.Visibility = Visibility.Visible;
                            labelViewResult.Visibility = Visibility.Visible;
                            labelEqualResult2.Visibility = Visibility.Visible;
                            labelViewResult2.Visibility = Visibility.Visible;
                            
                            buttonViewResult.Visibility = Visibility.Hidden;

                            labelEqualZero.Visibility = Visibility.Visible;
                            labelResultNrZero.Visibility = Visibility.Visible;
                            labelEqualZero2.Visibility = Visibility.Visible;
                            labelResultNrZero2.Visibility = Visibility.Visible;

                            buttonViewResultNrZero.Visibility = Visibility.Hidden;

                            labelViewResult.Content = mcMatSolutions.m[0, 0].getValueAsStringToShow();
                            labelViewResult2.Content = mcMatSolutions.m[1, 0].getValueAsStringToShow();
                            // The fx0 entries are read at the same indices as the solutions.
                            labelResultNrZero.Content = objPassed.mcParameters.fx0![0].getValueAsStringToShow();
                            labelResultNrZero2.Content = objPassed.mcParameters.fx0![1].getValueAsStringToShow();
                        }
                        else
                        {
                            labelEqualResult.Visibility = Visibility.Visible;
                            labelViewResult.Visibility = Visibility.Hidden;
                            labelEqualResult2.Visibility = Visibility.Hidden;
                            labelViewResult2.Visibility = Visibility.Hidden;

                            buttonViewResult.Visibility = Visibility.Visible;

                            labelEqualZero.Visibility = Visibility.Visible;
                            labelResultNrZero.Visibility = Visibility.Hidden;
                            labelEqualZero2.Visibility = Visibility.Hidden;
                            labelResultNrZero2.Visibility = Visibility.Hidden;

                            buttonViewResultNrZero.Visibility = Visibility.Visible;

                            this.mcMatSolutions = mcMatSolutions;
                            mcMatFx0 = new MCMat(String.Empty, objPassed.mcParameters.fx0!.Length, 1, false);
                            for (Int32 i = 0; i < mcMatFx0.rows; i++)
                            {
                                mcMatFx0.m[i, 0] = objPassed.mcParameters.fx0![i];
                            }
                        }

                        // inspect 
                        if (targetName.Length > 0) // prüfen -> da nur im Fenster editiert werden kann ohne Namen
                        {
                            // The matrix is stored only when validationCheck accepts it against
                            // the working lists; then the combo boxes are rebuilt from the changed
                            // lists.
                            if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcMatSolutions))
                            {
                                MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcMatSolutions);
                                this.fillComboBoxen();
                            }
                        }
                    }
                    else
                    {
                        // Reached when solution is null or has at most one entry. Anything but
                        // exactly one solution with exactly one function value is reported as a
                        // data error.
                        if (objPassed.mcParameters.solution == null || objPassed.mcParameters.solution.Length != 1 ||
                            objPassed.mcParameters.fx0 == null || objPassed.mcParameters.fx0.Length != 1)
                        {
                            MessageBox.Show("Die Nullstellen-Berechnung ist mit fehlerhaften Datenlängen zurückgekommen!", "Datenfehler!");
                            return;
                        }

                        // solution[0] is placed under the target name, so an empty name means the
                        // value is only displayed.
                        MCScalar mcScalar = new MCScalar(targetName, objPassed.mcParameters.solution![0]);

                        labelEqualResult.Visibility = Visibility.Visible;
                        labelViewResult.Visibility = Visibility.Visible;
                        labelEqualResult2.Visibility = Visibility.Hidden;
                        labelViewResult2.Visibility = Visibility.Hidden;

                        buttonViewResult.Visibility = Visibility.Hidden;

                        labelEqualZero.Visibility = Visibility.Visible;
                        labelResultNrZero.Visibility = Visibility.Visible;
                        labelEqualZero2.Visibility = Visibility.Hidden;
                        labelResultNrZero2.Visibility = Visibility.Hidden;

                        buttonViewResultNrZero.Visibility = Visibility.Hidden;

                        labelViewResult.Content = objPassed.mcParameters.solution![0].getValueAsStringToShow(); ;
                        labelResultNrZero.Content = objPassed.mcParameters.fx0?[0].getValueAsStringToShow(); ;

                        // inspect 
                        if (targetName.Length > 0) // prüfen -> da nur im Fenster editiert werden kann ohne Namen
                        {
                            if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcScalar))
                            {
                                // Stored only after validationCheck succeeds, followed by a
                                // rebuild so a new scalar appears in comboBoxVariable.
                                MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, mcScalar);
                                this.fillComboBoxen();
                            }
                        }
                    }
                }
                else
                {
                    // EXCEPTION shows the message captured by the worker. ERROR_INTERVALL adds a
                    // note that the start interval need not contain a zero. Every other code,
                    // ThreadCancel included, is shown by name.
                    if (rc == MCZeroDetection.MCZeroDetectionError.EXCEPTION)
                    {
                        MessageBox.Show(objPassed.excStr, "Exception!");
                    }
                    else if (rc == MCZeroDetection.MCZeroDetectionError.ERROR_INTERVALL)
                    {
                        MessageBox.Show("Die Nullstellen-Berechnung ist mit einem Fehlercode zurückgekommen!:\r\nrc = [" + rc.ToString() + "]\r\n\r\nFür das ausgewählte Verfahren wurde ein ungültiges Startintervall vorgegeben. Es liegt nicht unbedingt eine Nullstelle innerhalb der Intervallgrenzen x(1) und x(2)!", "Fehler!");
                    }
                    else
                    {
                        MessageBox.Show("Die Nullstellen-Berechnung ist mit einem Fehlercode zurückgekommen!:\r\nrc = [" + rc.ToString() + "]", "Fehler!");
                    }
                }
            } 
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Concrete delegate type handed to Dispatcher.Invoke, which takes a Delegate and an
        /// argument.
        /// </summary>
        private delegate void showNumericActionWorkerResultDelegate(MCNumericObjPassed objPassed);

        /// <summary>
        /// Runs on the task started by buttonAction_Click. Every exception is turned into rc:
        /// cancellation becomes ThreadCancel, anything else EXCEPTION with its message.
        /// Dispatcher.Invoke is synchronous, so the task ends only after the UI handler has
        /// finished.
        /// </summary>
        private void numericActionWorker(object obj_para)
        {

            MCNumericObjPassed objPassed = (MCNumericObjPassed)obj_para;
            try
            { 
                objPassed.rc = MCZeroDetection.getZeroIntersections(objPassed.mcParameters);
            }
            catch (Exception exc)    // message will be send, so set global flags -> on message inform main thread 
            {
                objPassed.rc = MCTask.isOperationCanceledException(exc) ?
                               MCZeroDetection.MCZeroDetectionError.ThreadCancel :
                               MCZeroDetection.MCZeroDetectionError.EXCEPTION;
                objPassed.excStr = exc.Message;
            }
            this.Dispatcher.Invoke(new showNumericActionWorkerResultDelegate(showNumericActionWorkerResult), objPassed);
        }

        /// <summary>
        /// Discards the working lists and closes. DialogResult is true only if Apply was used
        /// earlier, and the copies written then remain in the caller's lists.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            { 
                if (this.questionForCancellation())
                {
                    return;
                }

                // ersatzlose Funktionsentfernung
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                this.DialogResult = dialogDataChanged;
                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Keeps the caller's list objects but replaces their contents with getCopy results of the
        /// working objects. The window therefore goes on editing its own objects, and
        /// dialogDataChanged records that the caller's data changed.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            { 
                if (this.questionForCancellation())
                {
                    return;
                }

                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (MCScalar mcScalar in localScalarList)
                {
                    pOrgScalarList.Add(mcScalar.getCopy());
                }

                foreach (MCMat mcMat in localMatList)
                {
                    pOrgMatList.Add(mcMat.getCopy());
                }

                foreach (MCFct mcFct in localFctList)
                {
                    pOrgFctList.Add(mcFct.getCopy());
                }

                dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Gives the caller the working objects themselves instead of copies, then empties the
        /// working lists, because the window closes right after.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            { 
                if (this.questionForCancellation())
                {
                    return;
                }

                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (MCScalar mcScalar in localScalarList)
                {
                    pOrgScalarList.Add(mcScalar);
                }

                foreach (MCMat mcMat in localMatList)
                {
                    pOrgMatList.Add(mcMat);
                }

                foreach (MCFct mcFct in localFctList)
                {
                    pOrgFctList.Add(mcFct);
                }

                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// F1 opens the help file at the keyword index entry 'Nullstellen'. Escape goes through
        /// buttonCancel_Click, including its cancellation check.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs? e)
        {   // toleriert null
            if (e?.Key == Key.F1) // Hilfe
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Nullstellen");
                return;
            }

            if (e?.Key == Key.Escape) // Abbrechen
            {
                this.buttonCancel_Click(sender, null);
                return;
            }
        }

        /// <summary>
        /// Closing is vetoed while questionForCancellation returns true. Otherwise, after an Apply,
        /// DialogResult is set to true, so closing through the title bar still reports the applied
        /// changes.
        /// </summary>
        private void Window_Closing(object? sender, System.ComponentModel.CancelEventArgs? e)
        {   // toleriert null
            try
            { 
                if (this.questionForCancellation())
                {
                    e!.Cancel = true;
                    return;
                }

                if (dialogDataChanged == true)
                {
                    this.DialogResult = true;
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Carrier between the UI thread and the worker. The UI fills mcParameters and targetName
        /// before the task starts, the worker sets rc and excStr, and the UI reads them back
        /// through Dispatcher.Invoke. rc starts as UNDEF until the worker sets it.
        /// </summary>
        private class MCNumericObjPassed
        {
            public MCNumericObjPassed()
            {
                mcParameters = null;
                targetName = String.Empty;
                rc = MCZeroDetection.MCZeroDetectionError.UNDEF;
                excStr = String.Empty;
            }

            public MCNumericZeroParameters? mcParameters;
            public String? targetName;
            public MCZeroDetection.MCZeroDetectionError rc;
            public String excStr;
        };
    }
}
