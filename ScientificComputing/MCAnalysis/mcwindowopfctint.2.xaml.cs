/*
 * Runs a modal dialog that integrates a user-entered function over a chosen variable, either
 * symbolically (with or without bounds) or numerically, and stores the result under a target name.
 * The constructor copies the caller's scalar, matrix and function lists into local working lists.
 * All editing, evaluation and result storage happen on those copies until Apply or OK writes them
 * back. A click on the action button reads and checks the inputs into mcLocalIntPara and starts a
 * background task on a copy of it. The task hands its outcome back through the dispatcher to a
 * result method on the UI thread. While a task runs, most actions first call
 * questionForCancellation and stop when it returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Media;

namespace MCAnalysis
{
    public partial class MCWindowOpFctInt : Window
    {
        /// <summary>
        /// The caller's lists; they are read in the constructor and rewritten only by Apply or OK.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        /// <summary>
        /// Working copies used by the evaluator, the definition sub-dialogs and the storage of
        /// results.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;

        /// <summary>
        /// Set by Apply, so that Cancel or closing the window still reports true as the dialog
        /// result.
        /// </summary>
        private bool dialogDataChanged;

        /// <summary>
        /// Latest matrix or vector result, shown by the view-result button; null until a run
        /// produces one.
        /// </summary>
        private MCMat mcMatResult;

        private MCOptions mcOpt;
        private MCExpressionEval mcExpressionEval;

        /// <summary>
        /// Numeric settings kept across runs; the numeric-parameters dialog edits this object, and
        /// getDataItem copies it into each new parameter set.
        /// </summary>
        MCIntegrationParameters mcIntParaForMethod;
        /// <summary>
        /// Parameters of the latest run, built by getDataItem; the result methods use it to return
        /// a substituted abstract function to the function list.
        /// </summary>
        private MCIntegrationParameters mcLocalIntPara;
        /// <summary>
        /// Intermediate tables of the last numeric run, shown by the data-view button; cleared at
        /// each start and on failed input.
        /// </summary>
        private double[][,] numDataResultArray;

        /// <summary>
        /// Tasks of the current numeric and symbolic run; questionForCancellation consults them
        /// before other actions.
        /// </summary>
        private Task? numericActionWorker_Task;
        private Task? symbolicActionWorker_Task;

        /// <summary>
        /// Cursor restored when the dialog is re-enabled after a run.
        /// </summary>
        private Cursor orgCursor;

        public MCWindowOpFctInt(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {            
            InitializeComponent();
            var uri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(uri);

            numericActionWorker_Task = null;
            symbolicActionWorker_Task = null;
            orgCursor = this.Cursor;

            // Only used here as the source of the numeric defaults read into mcIntParaForMethod.
            mcOpt = MCOptions.getMainOptionElement();

            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();

            dialogDataChanged = false;
            mcMatResult = null;

            // Filled from the global options once; later changes come only from the
            // numeric-parameters dialog.
            mcIntParaForMethod = new MCIntegrationParameters();
            mcIntParaForMethod.getNumericsFromOptions(mcOpt);
            mcLocalIntPara = null;

            numDataResultArray = null;

            // Registers Greek letters for the input boxes through fillGreek; "I_Fct" is the
            // default target name under which results are stored.
            textBoxFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxTarget.Text = "I_Fct";
            
            textBoxLowerBound.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxLowerBound.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxUpperBound.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxUpperBound.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // Each original is added through getCopy, so edits in this dialog reach the caller's
            // lists only through Apply or OK; a null original list leaves the matching local list
            // empty.
            if (pOrgScalarList != null)
            {
                foreach (MCScalar skal in pOrgScalarList)
                {
                    localScalarList.Add(skal.getCopy());
                }
            }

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

                                   
            // Result controls stay hidden until a run has something to show.
            labelEqualResult.Visibility = Visibility.Hidden;
            buttonViewResult.Visibility = Visibility.Hidden;
            
            buttonViewDataResult.Visibility = Visibility.Hidden;
            labelViewResult.Visibility = Visibility.Hidden;
            textBoxIntegral.Text = string.Empty;

            // The evaluator is bound to the local lists, so bounds and functions are evaluated
            // against the dialog's working symbols.
            mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
        }


        /// <summary>
        /// Every handler routes its caught exceptions through this call to the shared MCVarious
        /// message helper.
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        
        /////////////////////////////////////////////////////////////////////////////////////////////
        ///
        ///  On Window_Loaded

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Index 0 is the placeholder entry that fillComboBoxen puts first in both boxes,
                // so the dialog opens with nothing chosen.
                fillComboBoxen();
                this.comboBoxVariable.SelectedIndex = 0;
                this.comboBoxFct.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        /// <summary>
        /// Rebuilds both combo boxes from the local lists: the variable box gets every scalar and
        /// every function marked IS_ABSTRACT, and the function box gets every function marked
        /// DO_SUBSTITUTE; functions with any other marking appear in neither box.
        /// </summary>
        private void fillComboBoxen()
        {
            // Saved first because rebuilding and reselecting the function box can raise its
            // SelectionChanged handler, which overwrites textBoxFct with a stored function text;
            // restoring it at the end keeps what the user typed.
            string oldFctString = this.textBoxFct.Text;
            string oldVariableItemString = this.comboBoxVariable.SelectedItem?.ToString() ?? string.Empty;
            string oldFunctionItemString = this.comboBoxFct.SelectedItem?.ToString() ?? string.Empty;
            
            this.comboBoxVariable.Items.Clear();
            this.comboBoxFct.Items.Clear();
            
            // Placeholder at index 0; the selection handler treats index 0 as no choice.
            this.comboBoxVariable.Items.Add("<keine Auswahl>");
            this.comboBoxFct.Items.Add("<keine Auswahl>");

            foreach (MCScalar scl in localScalarList)
            {
                this.comboBoxVariable.Items.Add(scl.name);
            }

            foreach (MCFct fct in localFctList)
            {
                if (fct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    this.comboBoxVariable.Items.Add(fct.name);
                }
                else if (fct.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                {
                    this.comboBoxFct.Items.Add(fct.name);
                }
            }

            // Reselects by name string, so a name that is no longer in the rebuilt lists is not
            // reselected.
            this.comboBoxVariable.SelectedItem = oldVariableItemString;
            this.comboBoxFct.SelectedItem = oldFunctionItemString;

            this.textBoxFct.Text = oldFctString;
        }


        /// <summary>
        /// Copies the chosen function's stored expression into textBoxFct; the placeholder at index
        /// 0 leaves the text alone.
        /// </summary>
        private void comboBoxFct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if ((this.comboBoxFct.SelectedIndex > 0) && (this.comboBoxFct.SelectedItem != null))
                {
                    string fctName = this.comboBoxFct.SelectedItem.ToString();

                    // Exact, case-sensitive name match through string.Compare; the first matching
                    // function is used.
                    MCFct? fctFound = localFctList.Find(x => string.Compare(x.name, fctName) == 0);
                    if (fctFound == null)
                    {
                        MessageBox.Show("Die ausgewählte Funktion konnte nicht gefunden werden!", "Datenfehler!");
                        return;
                    }

                    this.textBoxFct.Text = fctFound.fctStr;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Lets a double click reload the function text even when the selection did not change; the
        /// handler does not use its event argument, so null is passed.
        /// </summary>
        private void comboBoxFct_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            comboBoxFct_SelectionChanged(sender, null);
        }
        
        /// <summary>
        /// Opens the function-definition dialog if the name in the variable box belongs to a local
        /// function, otherwise the scalar-definition dialog for that name; both dialogs receive the
        /// local lists, and the boxes are rebuilt only when the dialog returns true.
        /// </summary>
        private void comboBoxVariable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                                
                // Text is the name shown in the box; the placeholder text matches no function and
                // therefore leads to the scalar dialog.
                string name = this.comboBoxVariable.Text;
                
                Window? dialogWindow = null;

                if (this.localFctList.Find(x => string.Compare(x.name, name) == 0) != null)
                {
                    dialogWindow = new MCWindowDefFct(this.localScalarList, this.localMatList, this.localFctList, name);
                }
                else
                {
                    dialogWindow = new MCWindowDefScalar(this.localScalarList, this.localMatList, this.localFctList, name);
                }

                if (dialogWindow != null)
                {
                    if (dialogWindow.ShowDialog().GetValueOrDefault())
                    {
                        this.fillComboBoxen();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        /// <summary>
        /// Writes the integral being computed into labelIntegral as Int(function,variable) =, with
        /// [a,b] added for a definite integral; for example sin(x) over x from 0 to 1 appears as
        /// Int(sin(x),x)[0,1] =, the bounds formatted at display precision and the function text
        /// passed through limitedOnEPSL(32).
        /// </summary>
        private void fillLabelIntegral(MCIntegrationParameters cp)
        {
            MCOptions options = MCOptions.getMainOptionElement();

            {
                if (cp.isBestimmt)
                {
                    this.labelIntegral.Content = "Int(" + cp.mcFct.fctStr.limitedOnEPSL(32) + "," + cp.variable.name + ")[" + cp.a.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, true) + "," + cp.b.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, true) + "] =";
                }
                else
                {
                    this.labelIntegral.Content = "Int(" + cp.mcFct.fctStr.limitedOnEPSL(32) + "," + cp.variable.name + ") =";
                }
            }
        }

        /// <summary>
        /// Reads the dialog fields into a new parameter set and gathers every problem into one
        /// message instead of stopping at the first. It returns true only when no problem was
        /// found. cp is assigned in every case, so callers can still undo the variable substitution
        /// after a failure.
        /// </summary>
        private bool getDataItem(out MCIntegrationParameters? cp)
        {
            string str = string.Empty;

            MCSymTab symTab = null;
            string expr;
            
            int noLimits = 0;

            cp = new MCIntegrationParameters();
            // Takes over the settings held in mcIntParaForMethod, so each run starts from the
            // values last set in the numeric-parameters dialog.
            cp.getNumericOptionParametersFrom(mcIntParaForMethod);

            /////////////////////////////////////////////
            /// Funktion
            cp.mcFct = new MCFct("IntFct", MCExpression.prepareForProcessing(this.textBoxFct.Text));

            /////////////////////////////////////////////
            /// Variable
            string varName = this.comboBoxVariable.SelectedItem?.ToString() ?? string.Empty;
    
            // A scalar with the selected name is used directly as the integration variable.
            cp.variable = localScalarList.Find(x => string.Compare(x.name, varName) == 0);
            if (cp.variable == null)
            {                                                        
                // An abstract function with that name is swapped for an intermediate real scalar
                // of the same name: the function leaves localFctList and the scalar joins
                // localScalarList, so evaluation sees the name as a plain variable.
                // transferBackAbstractFct reverses this after the run or on failure.
                cp.mcAbFct = localFctList.Find(x => string.Compare(x.name, varName) == 0);
                if (cp.mcAbFct == null)
                {
                    str += "- ungültige oder keine Variable ausgewählt.\r\n";
                }
                else
                {
                    localFctList.Remove(cp.mcAbFct);
                    cp.variable = new MCScalar(varName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    this.localScalarList.Add(cp.variable);
                }
            }
            // A variable flagged by isFixValue is converted with setToUsableVariable before it
            // serves as the integration variable.
            if (cp.variable?.isFixValue() == true)
            {
                cp.variable.setToUsableVariable();
            }

            /////////////////////////////////////////////
            /// Untere Grenze

            expr = MCExpression.prepareForProcessing(this.textBoxLowerBound.Text);
            // A non-empty bound is evaluated with the local symbols and must yield a real scalar;
            // the copied value also keeps the entered expression text through assignStrValue.
            if (expr.Length > 0)
            {
                try
                {
                    symTab = mcExpressionEval.eval(expr);

                    if (!symTab.isRealScalar())
                    {
                        str += "- untere Grenze ist kein reeller Skalar.\r\n";
                    }
                    else
                    {
                        cp.a = symTab.mcScalar.getCopy();
                        cp.a.str_value = MCIntegrationParameters.assignStrValue(expr);
                    }
                }
                catch
                {
                    // Any evaluation failure is reported as an unreadable bound rather than
                    // thrown.
                    str += "- untere Grenze nicht lesbar.\r\n";
                }
            }
            else
            {
                // An empty bound is an error only for numeric integration; noLimits counts the
                // empty bounds for the symbolic decision below.
                if (this.checkBoxNumeric.IsChecked == true)
                {
                    str += "- Es ist ein numerisches Verfahren angewählt, aber keine untere Grenze eingegeben.\r\n";
                }
                noLimits++;
            }

            /////////////////////////////////////////////
            /// Obere Grenze

            expr = MCExpression.prepareForProcessing(this.textBoxUpperBound.Text);
            // Same handling as the lower bound, filling cp.b.
            if (expr.Length > 0)
            {
                try
                {
                    symTab = mcExpressionEval.eval(expr);

                    if (!symTab.isRealScalar())
                    {
                        str += "- obere Grenze ist kein reeller Skalar.\r\n";
                    }
                    else
                    {
                        cp.b = symTab.mcScalar.getCopy();
                        cp.b.str_value = MCIntegrationParameters.assignStrValue(expr);
                    }
                }
                catch
                {
                    str += "- obere Grenze nicht lesbar.\r\n";
                }
            }
            else
            {
                if (this.checkBoxNumeric.IsChecked == true)
                {
                    str += "- Es ist ein numerisches Verfahren angewählt, aber keine obere Grenze eingegeben.\r\n";
                }
                // Counts the empty upper bound, so two empty fields give noLimits 2.
                noLimits++;
            }

            /////////////////////////////////////////////
            /// Methode

            if (this.checkBoxNumeric.IsChecked == false)
            {
                // With the numeric box unchecked the method is symbolic; in the numeric case
                // cp.method is left as set up above.
                cp.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;
                
                // Exactly one given bound is ambiguous and rejected; both empty (noLimits 2) makes
                // the integral indefinite; with both bounds given, isBestimmt is left unchanged.
                if (noLimits == 1)
                {
                    str += "- Es ist nicht klar, ob das Integral symbolisch mit oder ohne Grenzen berechnet werden soll! Es ist nur eine Grenze angegeben.\r\n";
                }
                else if (noLimits == 2)
                {
                    cp.isBestimmt = false;
                }
            }

            // All collected problems are shown together in one message box.
            if (str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\nEs konnten nicht alle Felder fehlerfrei eingelesen werden! :\r\n\r\n" + str, "Fehler");
            }

            return (str.Length == 0);
        }

        /// <summary>
        /// Checks an assembled parameter set: interval count n from 1 to 1024, a valid method, a
        /// function of kind DO_SUBSTITUTE with non-empty text, and a variable. It shows all
        /// problems at once and returns false, and it also returns false after showing the message
        /// of any exception.
        /// </summary>
        private bool validationCheck(MCIntegrationParameters mcIntPara)
        {
            string str = string.Empty;
            bool res = true;

            try
            {
                if (mcIntPara.n < 1)
                {
                    str += "- Die Anzahl der Intervalle ist zu klein! - das Minimum ist [" + 1.ToString() + "].\r\n";
                }

                if (mcIntPara.n > 1024)
                {
                    str += "- Die Anzahl der Intervalle ist zu groß!- das Maximum ist [" + 1024.ToString() + "].\r\n";
                }

                if (!mcIntPara.hasValidMethod())
                {
                    str += "- Fehler in der angewählten Integrationsmethode! - es wurde ["+mcIntPara.method.ToString()+"] angewählt.\r\n";
                }

                // n is adjusted in place by alterIntervalsToCorrectValue for the chosen method
                // only when count and method passed, so the range checks above see the value as
                // entered while the run uses the adjusted one.
                if (str.Length == 0)
                {
                    MCIntegrationParameters.alterIntervalsToCorrectValue(mcIntPara.method, ref mcIntPara.n);
                }

                // The function kind comes from the MCFct built in getDataItem; anything other than
                // DO_SUBSTITUTE is refused.
                if ((mcIntPara.mcFct == null) || (mcIntPara.mcFct.fctStr.Length == 0) || (mcIntPara.mcFct.mcFctAbstract != MCFct.MCFctAbstract.DO_SUBSTITUTE))
                {
                    str += "- Die Funktion ist ungültig!\r\n";
                }

                if (mcIntPara.variable == null)
                {
                    str += "- Die angewählte Integrationsvariable ist ungültig!\r\n";
                }

                if (str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
                    res = false;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Exception aufgetreten!\r\n\r\n[" + exc.Message + "]", "Fehler");
                return false;
            }

            return res;
        }


        /// <summary>
        /// Reverses the substitution made in getDataItem: the abstract function returns to
        /// localFctList and the intermediate scalar leaves localScalarList. Clearing both fields
        /// makes any later call on the same parameters do nothing, as does a null parameter set.
        /// </summary>
        private void transferBackAbstractFct(MCIntegrationParameters mcIntPara)
        {
            if (mcIntPara?.mcAbFct != null)
            {
                localFctList.Add(mcIntPara.mcAbFct);
                localScalarList.Remove(mcIntPara.variable);

                mcIntPara.mcAbFct = null;
                mcIntPara.variable = null;
            }
        }

        /// <summary>
        /// Opens the numeric-parameters dialog on mcIntParaForMethod itself, so its changes reach
        /// the next run through getDataItem; the dialog result is not evaluated.
        /// </summary>
        private void buttonNumericParameters_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                MCWindowOpFctIntNumericParameters mcWindowOpFctIntNumericParameters = new MCWindowOpFctIntNumericParameters(mcIntParaForMethod);

                mcWindowOpFctIntNumericParameters.ShowDialog();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Opens the definition dialog for the name chosen in the function box, or an empty name
        /// when nothing is chosen, and rebuilds both boxes if it returns true.
        /// </summary>
        private void buttonDefFct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                
                string fctName = this.comboBoxFct.SelectedItem?.ToString() ?? string.Empty;

                if ((new MCWindowDefFct(localScalarList, localMatList, localFctList, fctName)).ShowDialog() == true)
                {
                    this.fillComboBoxen();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Shows the latest matrix or vector result in the matrix dialog, which is disposed after
        /// it closes.
        /// </summary>
        private void buttonViewResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                if (mcMatResult != null)
                {
                    MCWindowDefMatrixData mcDefMatrixDataDialog = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, mcMatResult);
                    mcDefMatrixDataDialog.ShowDialog();
                    mcDefMatrixDataDialog.Dispose();
                }
                else
                {
                    MessageBox.Show("Es liegen noch keine Daten vor!", "Hinweis!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Shows the intermediate tables of the last numeric run together with the parameters of
        /// that run.
        /// </summary>
        private void buttonViewDataResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                if (numDataResultArray?[0] != null)
                {
                    // Romberg tables are shown only once the first table is square, the triangular
                    // scheme; a 5x5 first table passes, while a 5x1 table is refused with a hint.
                    if ((mcLocalIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Romberg) && (numDataResultArray[0].GetLength(0) != numDataResultArray[0].GetLength(1)))
                    {
                        MessageBox.Show("Die Daten des Romberg-Verfahrens können nicht angezeigt werden. Das Dreiecksschema ist noch nicht berechnet worden!", "Hinweis!");
                        return;
                    }
                    MCWindowOpFctIntNumericOverview mcDataArrayDialog = new MCWindowOpFctIntNumericOverview(mcLocalIntPara, numDataResultArray);
                    mcDataArrayDialog.ShowDialog();
                    mcDataArrayDialog.Dispose();
                }
                else
                {
                    MessageBox.Show("Es liegen noch keine Daten einer numerischen Berechnung vor!", "Hinweis!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Carries input and outcome of a numeric run between the UI thread and the worker; the
        /// worker fills numDataResultArray, numResult and rc, plus excStr on an exception, then
        /// passes the object back. rc starts as UNDEF.
        /// </summary>
        private class MCNumericObjPassed
        {
            public MCIntegrationParameters? mcIntPara;

            public double[][,] numDataResultArray;
            public MCMat? numResult;
            public MCIntegration.MCIntegrationReturnCode rc;
            public string excStr;

            public MCNumericObjPassed()
            {
                mcIntPara = null;
                numDataResultArray = null;
                numResult = null;
                rc = MCIntegration.MCIntegrationReturnCode.UNDEF;
                excStr = string.Empty;
            }
        }

        /// <summary>
        /// Same role for a symbolic run: a scalar function fills mcIntegrationScalarResult, a
        /// vector function fills mcIntegrationVectorResult, and rcList gets one code per integrated
        /// component plus one more if an exception is caught.
        /// </summary>
        private class MCSymbolicObjPassed
        {
            public MCIntegrationParameters? mcIntPara;
            public MCIntegrationResult? mcIntegrationScalarResult;
            public MCMat? mcIntegrationVectorResult;
            public List<MCIntegration.MCIntegrationReturnCode> rcList;

            public string excStr;

            public MCSymbolicObjPassed()
            {
                mcIntPara = null;
                mcIntegrationScalarResult = null;
                mcIntegrationVectorResult = null;
                rcList = new List<MCIntegration.MCIntegrationReturnCode>();

                excStr = string.Empty;
            }
        }

        /// <summary>
        /// Enables or disables the selection controls and switches between the wait cursor and the
        /// saved cursor; the cancellation source is reset on both calls, before a task starts and
        /// after it has finished.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            comboBoxFct.IsEnabled = isEn;
            comboBoxVariable.IsEnabled = isEn;
            checkBoxNumeric.IsEnabled = isEn;

            this.Cursor = isEn ? orgCursor : Cursors.Wait;

            MCTask.resetCtsAndToken();
            
        }

        /// <summary>
        /// Asks MCTask about the numeric task first, without a message text, then about the
        /// symbolic task; because of the short-circuit or, the symbolic task is not asked when the
        /// first call already returns true. Callers abandon their action on true.
        /// </summary>
        private bool questionForCancellation()
        {
            string cancelString = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\nSoll die Berechnung abgebrochen werden?";
            return MCTask.questionForCancellation(numericActionWorker_Task, string.Empty)
                || MCTask.questionForCancellation(symbolicActionWorker_Task, cancelString);
        }

        /// <summary>
        /// Starts an integration: reads and validates the inputs, resets the shown results, then
        /// runs the numeric or symbolic worker as a task on a copy of mcLocalIntPara, with the
        /// controls disabled until the result method re-enables them.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCOptions.getMainOptionElement();

            string str = string.Empty;

            try
            {
                if (questionForCancellation()) return;

                // getDataItem assigns mcLocalIntPara even when it fails, so this path can return a
                // substituted abstract function to the function list.
                if ((!this.getDataItem(out mcLocalIntPara)) || (!this.validationCheck(mcLocalIntPara)))
                {
                    this.Cursor = orgCursor;
                    this.transferBackAbstractFct(mcLocalIntPara);
                    numDataResultArray = null;
                    return;
                }

                // Earlier results are dropped before the run, so the view buttons can't show data
                // of a previous run.
                mcMatResult = null;
                numDataResultArray = null;

                this.fillLabelIntegral(mcLocalIntPara);
                labelEqualResult.Visibility = Visibility.Hidden;
                buttonViewResult.Visibility = Visibility.Hidden;
                buttonViewDataResult.Visibility = Visibility.Hidden;
                labelViewResult.Visibility = Visibility.Hidden;
                labelViewResult.Content = string.Empty;

                if (this.checkBoxNumeric.IsChecked == true) // Intervall-Integralberechnung 
                {
                    MCNumericObjPassed mcObjPassed = new MCNumericObjPassed();
                    // The worker gets a copy, so its changes to the parameters (the symbolic
                    // worker replaces mcFct for each vector component) never reach mcLocalIntPara,
                    // which the result method uses afterwards.
                    mcObjPassed.mcIntPara = mcLocalIntPara.getCopy();

                    // The substituted variable stays in localScalarList until the result method
                    // calls transferBackAbstractFct, so the worker's fillSymbolList still sees it.
                    dialogIsEnabled(false);

                    // The task runs on the thread pool with MCTask's token; the worker returns its
                    // outcome through the dispatcher.
                    numericActionWorker_Task = Task.Factory.StartNew(() => this.numericActionWorker(mcObjPassed), MCTask.cancellationToken);
                }
                else  // Antiderivations-Integralberechnung 
                { 
                    MCSymbolicObjPassed mcObjPassed = new MCSymbolicObjPassed();
                    mcObjPassed.mcIntPara = mcLocalIntPara.getCopy();
                    
                    dialogIsEnabled(false);

                    symbolicActionWorker_Task = Task.Factory.StartNew(() => this.symbolicActionWorker(mcObjPassed), MCTask.cancellationToken);
                }
            }
            catch (Exception exc)
            {
                // If starting fails, the dialog is re-enabled and the substitution reversed here,
                // since no result method will run.
                this.dialogIsEnabled(true);
                this.transferBackAbstractFct(mcLocalIntPara);

                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Delegate types used with Dispatcher.Invoke to run the result methods on the UI thread.
        /// </summary>
        private delegate void showNumericActionWorkerResultDelegate(MCNumericObjPassed objPassed);
        private delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);
        /// <summary>
        /// Runs on the UI thread after a numeric run: re-enables the dialog and restores an
        /// abstract function variable. On NO_ERROR it shows the result and stores it under the
        /// target name; otherwise it reports the return code or the exception text.
        /// </summary>
        private void showNumericActionWorkerResult(MCNumericObjPassed mcObjPassed)
        {
            try
            {
                this.dialogIsEnabled(true);
                this.transferBackAbstractFct(mcLocalIntPara);

                MCOptions mcOptions = MCOptions.getMainOptionElement();

                if (mcObjPassed.rc == MCIntegration.MCIntegrationReturnCode.NO_ERROR)
                {
                    numDataResultArray = mcObjPassed.numDataResultArray;

                    // A one-row result is taken as a scalar from m[0,0]; more rows make it a
                    // matrix or vector result kept in mcMatResult; a result with zero rows takes
                    // neither branch.
                    if (mcObjPassed.numResult.rows == 1)  // Scalar-Result
                    {
                        MCScalar mcScalarResult = new MCScalar(mcObjPassed.numResult.m[0, 0]);
                        textBoxIntegral.Text = mcScalarResult.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                        buttonViewDataResult.Visibility = Visibility.Visible;

                        labelEqualResult.Visibility = Visibility.Visible;
                        labelViewResult.Visibility = Visibility.Visible;

                        labelViewResult.Content = mcScalarResult.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false); ;

                        // An empty target name only displays the result; otherwise the scalar is
                        // stored once MCVarious.validationCheck accepts it, and the boxes are
                        // rebuilt so the new name appears.
                        if (textBoxTarget.Text.Length > 0)
                        {
                            mcScalarResult.name = textBoxTarget.Text;
                            if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcScalarResult) == true)
                            {
                                MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, mcScalarResult);
                                this.fillComboBoxen();
                            }
                        }
                    }
                    else if (mcObjPassed.numResult.rows > 1)  // Vector-Result
                    {
                        // The local variable shadows the field; the next line stores it in the
                        // field for the view-result button.
                        MCMat mcMatResult = new MCMat(mcObjPassed.numResult);
                        this.mcMatResult = mcMatResult; // MCMat mcMatResult (Klassenebene)
                        textBoxIntegral.Text = "Ergebnis ist ein" + (mcMatResult.isVector() ? " Vektor.": "e Matrix.");
                        this.buttonViewResult.Visibility = Visibility.Visible;
                        this.buttonViewResult.Content = "num. Ergebnis...";
                        this.buttonViewDataResult.Visibility = Visibility.Visible;

                        if (textBoxTarget.Text.Length > 0)
                        {
                            mcMatResult.name = textBoxTarget.Text;
                            if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcMatResult) == true)
                            {
                                MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcMatResult);
                                this.fillComboBoxen();
                            }
                        }
                    }
                }
                else
                {
                    // An empty excStr means the integration itself returned an error code; a
                    // non-empty one means the worker caught an exception, cancellation included.
                    if (mcObjPassed.excStr.Length == 0)  // keine Exception, und Fehlercode ungleich Null -> Fehler bei numerischer Integration
                    {
                        MessageBox.Show("Numerische Integralberechnung kehrt mit Fehlercode zurück!\r\n[ rc = " + mcObjPassed.rc.ToString() + "]", "Fehler aufgetreten!");
                    }
                    else
                    {
                        MessageBox.Show("Exception aufgetreten!\r\n\r\n[" + mcObjPassed.excStr + "]\r\nrc=[" + mcObjPassed.rc.ToString() + "]", "Fehler");
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on the UI thread after a symbolic run. Cancellation and exceptions in rcList end it
        /// early with a message. Otherwise a scalar or vector result is shown and stored according
        /// to its return codes. all_ok stays false when neither kind of result exists or no
        /// recognized code is found, which leads to the fallback report at the end.
        /// </summary>
        private void showSymbolicActionWorkerResult(MCSymbolicObjPassed mcObjPassed)
        {
            try
            {
                this.dialogIsEnabled(true);
                this.transferBackAbstractFct(mcLocalIntPara);

                MCOptions mcOptions = MCOptions.getMainOptionElement();

                bool all_ok = false;

                // Cancellation is checked before exceptions, so a list holding both reports only
                // the cancellation.
                if (mcObjPassed.rcList.Contains(MCIntegration.MCIntegrationReturnCode.CANCELLED_BY_USER))
                {  
                    MessageBox.Show("Symbolische Integralberechnung kehrt mit Fehlercode rc=[" + MCIntegration.MCIntegrationReturnCode.CANCELLED_BY_USER.ToString() + "] zurück!", "Fehler aufgetreten!");
                    return;
                }
                else if (mcObjPassed.rcList.Contains(MCIntegration.MCIntegrationReturnCode.EXCEPTION))
                {
                    // A non-null vector result means the exception arose within one of the
                    // components, which the message wording reflects.
                    MessageBox.Show("Symbolische Integralberechnung kehrt " + ((mcObjPassed.mcIntegrationVectorResult != null) ? "in mindestens einer Komponente " : string.Empty) + "mit Fehlercode rc=[" + MCIntegration.MCIntegrationReturnCode.EXCEPTION.ToString() + "] zurück!\r\n\n" + mcObjPassed.excStr, "Exception!",MessageBoxButton.OK,MessageBoxImage.Warning);
                    return;
                }

                if (mcObjPassed.mcIntegrationScalarResult != null)  // Result from symbolic integration
                {
                    all_ok = true;

                    MCIntegrationResult mcIntegrationScalarResult = mcObjPassed.mcIntegrationScalarResult;
                    // The definite or indefinite result string is chosen by isBestimmt.
                    string res = mcObjPassed.mcIntPara.isBestimmt ? mcIntegrationScalarResult?.bestimmtesIntegralResultStr : mcIntegrationScalarResult?.integralResultStr;
                    // The scalar path adds exactly one code, so the first entry is its code; an
                    // empty list is cast from -1.
                    MCIntegration.MCIntegrationReturnCode rc = (MCIntegration.MCIntegrationReturnCode)((mcObjPassed.rcList.Count > 0) ? (int)mcObjPassed.rcList[0] : -1);

                    this.textBoxIntegral.Text = res;

                    // These two codes mean only the antiderivative was found: the result string is
                    // stored as a function under the target name, and a message explains why no
                    // number is given.
                    if (rc == MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR || rc == MCIntegration.MCIntegrationReturnCode.VALUE_NOT_VALID)
                    {
                        MCFct mcFct = new MCFct(textBoxTarget.Text, res);
                        if ((textBoxTarget.Text.Length > 0) && (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcFct) == true))
                        {
                            MCVarious.placeMCFctInList(localScalarList, localMatList, localFctList, mcFct);
                            this.fillComboBoxen();
                        }
                        if (rc == MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR)
                        {
                            MessageBox.Show("Das Integral konnte symbolisch nur als unbestimmtes Integral gelöst werden!\r\nDie Lösung des bestimmten Integral (mit eingesetzten Grenzen) liefert jedoch einen komplexen Wert, sodass kein reeller Zahlen-Wert als Ergebnis angegeben werden kann.\r\n\nrc = [" + rc.ToString() + "]");
                        }
                        else if (rc == MCIntegration.MCIntegrationReturnCode.VALUE_NOT_VALID)
                        {
                            MessageBox.Show("Das Integral konnte symbolisch nur als unbestimmtes Integral gelöst werden!\r\nDie Lösung des bestimmten Integral (mit eingesetzten Grenzen) liefert jedoch einen Fehler, sodass kein Zahlen-Wert angegeben werden kann.\r\n\nrc = [" + rc.ToString() + "]");
                        }
                    }
                    else if ((rc == MCIntegration.MCIntegrationReturnCode.NO_ERROR) || (rc == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION))
                    {
                        // A partial solution is still displayed and may be stored, with a note
                        // that unsolved integrals remain.
                        if (rc == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION)
                        {
                            MessageBox.Show("Das Integral konnte symbolisch ganz oder teilweise nicht gelöst werden!\r\nDie Lösung beinhaltet daher noch unberechnete Integrale. Für bestimmte Integrale mit oberen und unteren Grenzen schafft im Allgemeinen eine numerische Integration Abhilfe!\r\n\nrc = [" + rc.ToString() + "]");
                        }

                        // resultValue is wrapped as a scalar; its number is shown only for a
                        // definite integral with NO_ERROR.
                        MCScalar scalarResult = new MCScalar(mcIntegrationScalarResult.resultValue);

                        if ((mcObjPassed.mcIntPara.isBestimmt) && (rc == MCIntegration.MCIntegrationReturnCode.NO_ERROR))
                        {
                            labelEqualResult.Visibility = Visibility.Visible;
                            labelViewResult.Visibility = Visibility.Visible;

                            labelViewResult.Content = scalarResult.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                        }

                        // An indefinite result is stored as a function of the target name, a
                        // definite one as a scalar and only with NO_ERROR, so a definite partial
                        // solution is shown but not stored.
                        if (textBoxTarget.Text.Length > 0)
                        {
                            if (!mcObjPassed.mcIntPara.isBestimmt)
                            {
                                MCFct mcFct = new MCFct(textBoxTarget.Text, res);
                                if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcFct) == true)
                                {
                                    MCVarious.placeMCFctInList(localScalarList, localMatList, localFctList, mcFct);
                                    this.fillComboBoxen();
                                }
                            }
                            else if (mcObjPassed.mcIntPara.isBestimmt && (rc == MCIntegration.MCIntegrationReturnCode.NO_ERROR))
                            {
                                scalarResult.name = textBoxTarget.Text;
                                if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, scalarResult) == true)
                                {
                                    MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, scalarResult);
                                    this.fillComboBoxen();
                                }
                            }
                        }
                    }
                    else  // no sensible rc, e.g. (rc == MCIntegrationReturnCode.CANCELLED_BY_USER || rc == MCIntegrationReturnCode.EXCEPTION)
                    {
                        // Any other code leaves all_ok false and leads to the fallback report
                        // below.
                        all_ok = false;
                    }
                }
                else if (mcObjPassed.mcIntegrationVectorResult != null) // Result from symbolic integration
                {
                    all_ok = true;

                    MCIntegrationResult mcIntegrationScalarResult = mcObjPassed.mcIntegrationScalarResult;
                    List<MCIntegration.MCIntegrationReturnCode> rcList = mcObjPassed.rcList;

                    // Copies the worker's matrix through the MCMat constructor and keeps it in the
                    // field for the view-result button.
                    MCMat mcIntegrationVectorResult = new MCMat(mcObjPassed.mcIntegrationVectorResult);

                    this.mcMatResult = mcIntegrationVectorResult; // MCMat mcMatResult (Klassenebene)
                    textBoxIntegral.Text = "Ergebnis ist ein" + (mcIntegrationVectorResult.isVector() ? " Vektor." : "e Matrix.");
                    this.buttonViewResult.Visibility = Visibility.Visible;
                    this.buttonViewResult.Content = "sym. Ergebnis...";

                    // Any recognized code in any component stores the vector under the target
                    // name; each problem code then gets one message with its count. For example
                    // codes [NO_ERROR, SOLUTION_NO_REAL_SCALAR, SOLUTION_NO_REAL_SCALAR] store the
                    // vector and report 2 components with a complex value.
                    if (rcList.Contains(MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR) ||
                        rcList.Contains(MCIntegration.MCIntegrationReturnCode.VALUE_NOT_VALID) ||
                        rcList.Contains(MCIntegration.MCIntegrationReturnCode.NO_ERROR) ||
                        rcList.Contains(MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION)
                    )
                    {
                        // The name is assigned before the length check; an empty target name skips
                        // storing.
                        mcIntegrationVectorResult.name = textBoxTarget.Text;
                        if ((textBoxTarget.Text.Length > 0) && (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcIntegrationVectorResult) == true))
                        {
                            MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcIntegrationVectorResult);
                            this.fillComboBoxen();
                        }
                        if (rcList.Contains(MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR))
                        {
                            MessageBox.Show("Das Integral konnte in [" + rcList.Count((x) => x == MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR).ToString() + "] Vektorkomponenten symbolisch nur als unbestimmtes Integral gelöst werden!\r\nDie Lösung des bestimmten Integral (mit eingesetzten Grenzen) liefert jedoch einen komplexen Wert, sodass kein reeller Zahlen-Wert als Ergebnis angegeben werden kann.\r\n\nrc = [" + MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR.ToString() + "]");
                        }
                        if (rcList.Contains(MCIntegration.MCIntegrationReturnCode.VALUE_NOT_VALID))
                        {
                            MessageBox.Show("Das Integral konnte in [" + rcList.Count((x) => x == MCIntegration.MCIntegrationReturnCode.VALUE_NOT_VALID).ToString() + "] Vektorkomponenten symbolisch nur als unbestimmtes Integral gelöst werden!\r\nDie Lösung des bestimmten Integral (mit eingesetzten Grenzen) liefert jedoch einen Fehler, sodass kein Zahlen-Wert angegeben werden kann.\r\n\nrc = [" + MCIntegration.MCIntegrationReturnCode.VALUE_NOT_VALID.ToString() + "]");
                        }
                        if (rcList.Contains(MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION))
                        {
                            MessageBox.Show("Das Integral konnte in [" + rcList.Count((x) => x == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION).ToString() + "] Vektorkomponenten symbolisch ganz oder teilweise nicht gelöst werden!\r\nDie Lösung beinhaltet daher noch unberechnete Integrale. Für bestimmte Integrale mit oberen und unteren Grenzen schafft im Allgemeinen eine numerische Integration Abhilfe!\r\n\nrc = [" + MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION.ToString() + "]");
                        }
                    }
                    else  // no sensible rc, e.g. (rc == MCIntegrationReturnCode.CANCELLED_BY_USER || rc == MCIntegrationReturnCode.EXCEPTION)
                    {
                        all_ok = false;
                    }
                }

                // Fallback report: without exception text every code is listed with its index. For
                // example a simplified function that is neither scalar nor matrix leaves rcList
                // empty and both results null, giving a message with [0] codes.
                if (!all_ok)
                {
                    if (mcObjPassed.excStr.Length == 0)  // keine Exception, und Fehlercode ungleich Null -> Fehler bei symbolischer Integration
                    {
                        string rcStr = string.Empty;
                        for (int i = 0; i < mcObjPassed.rcList.Count; i++)
                        {
                            rcStr += "\trc[" + i.ToString() + "] = " + mcObjPassed.rcList[i].ToString() + "\r\n";
                        }
                        MessageBox.Show("Symbolische Integralberechnung kehrt mit [" + mcObjPassed.rcList.Count.ToString() + "] Fehlercodes zurück!\r\n\r\n" + rcStr, "Fehler aufgetreten!");
                    }
                    else
                    {
                        MessageBox.Show("Exception aufgetreten!\r\n\r\n" + mcObjPassed.excStr + "\r\n", "Fehler");
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on a pool thread: refreshes the evaluator's symbols from the local lists,
        /// integrates numerically into the passed object and, exception or not, hands the object to
        /// showNumericActionWorkerResult through the dispatcher.
        /// </summary>
        private void numericActionWorker(object obj_para)
        {
            MCNumericObjPassed mcObjPassed = (MCNumericObjPassed)obj_para;

            try
            {
                mcExpressionEval.fillSymbolList(localScalarList, localMatList, localFctList);
                mcObjPassed.rc = MCIntegration.doNumericIntegration(mcExpressionEval, mcObjPassed.mcIntPara, out mcObjPassed.numDataResultArray, out mcObjPassed.numResult);
            }
            catch (Exception exc)
            {
                // A cancellation exception, as recognized by MCTask, becomes CANCELLED_BY_USER;
                // any other becomes EXCEPTION, and its message is kept for display.
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? MCIntegration.MCIntegrationReturnCode.CANCELLED_BY_USER : MCIntegration.MCIntegrationReturnCode.EXCEPTION;
                mcObjPassed.excStr = exc.Message;
            }
            // Invoke blocks this worker until the UI method has returned.
            this.Dispatcher.Invoke(new showNumericActionWorkerResultDelegate(showNumericActionWorkerResult), new object[] { mcObjPassed });
        }
        
        /// <summary>
        /// Runs on a pool thread: simplifies the function, then integrates it once if it is scalar
        /// or component by component if it is a vector. Anything caught adds one code and the
        /// message text, and the object always goes back through the dispatcher.
        /// </summary>
        private void symbolicActionWorker(object obj_para)
        {
            MCSymbolicObjPassed mcObjPassed = (MCSymbolicObjPassed)obj_para;

            try
            {
                mcExpressionEval.fillSymbolList(localScalarList, localMatList, localFctList);
                // Simplifying first decides the shape of the function: scalar, vector or matrix.
                MCSymTab st_fct = (new MCExpressionSimplify(mcExpressionEval)).simplify(mcObjPassed.mcIntPara.mcFct.fctStr);

                MCIntegration.MCIntegrationReturnCode rc;

                if (st_fct.isScalar())
                {
                    rc = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionEval), mcObjPassed.mcIntPara, out mcObjPassed.mcIntegrationScalarResult);
                    mcObjPassed.rcList.Add(rc);
                }
                else if (st_fct.isMatrix())
                {
                    // A matrix that is not a vector is refused with an exception, which ends up as
                    // an EXCEPTION code carrying this text.
                    if (!st_fct.mcMat.isVector())
                    {
                        throw new Exception("Die Integrations-Funktion [" + mcObjPassed.mcIntPara.mcFct.fctStr.limitedOnEPSL(64) + "] liefert eine Matrix (und keinen Vektor oder eine Skalar-Funktion) und kann nicht integriert werden!\r\n");
                    }

                    // The result matrix gets the same shape and is pre-filled by emptyFill, so
                    // components not reached before an exception keep that filling.
                    mcObjPassed.mcIntegrationVectorResult = new MCMat(string.Empty, st_fct.mcMat.rows, st_fct.mcMat.columns, st_fct.mcMat.is3dVector);
                    MCMat.emptyFill(mcObjPassed.mcIntegrationVectorResult);

                    // A 3d vector is integrated over three components, otherwise over all rows,
                    // always in column 0; a 4-row vector gives four integrations and four codes.
                    int dim = (st_fct.mcMat.is3dVector) ? 3 : st_fct.mcMat.rows;
                    MCExpressionPlausibility ep = new MCExpressionPlausibility(mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.INTEGRATION);
                    for (int i = 0; i < dim; ++i)
                    {
                        // Each component is turned into a display-precision string, passed through
                        // the plausibility check for integration and integrated as a new function;
                        // this replaces mcFct only in the worker's copy.
                        mcObjPassed.mcIntPara.mcFct = new MCFct("IntegrationFct", ep.checkPlausibility(st_fct.mcMat.m[i, 0].getStringValue(MCOptions.MCPrecision.DISPLAY)));
                        MCIntegrationResult mcIntRes;
                        rc = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionEval), mcObjPassed.mcIntPara, out mcIntRes);
                        mcObjPassed.mcIntegrationVectorResult.m[i, 0] = mcIntRes.resultValue;
                        // The component keeps the value and the string of the definite or the
                        // indefinite result, chosen by isBestimmt.
                        mcObjPassed.mcIntegrationVectorResult.m[i, 0].str_value = mcObjPassed.mcIntPara.isBestimmt ? mcIntRes.bestimmtesIntegralResultStr : mcIntRes.integralResultStr;
                        mcObjPassed.rcList.Add(rc);
                    }
                }
            }
            catch (Exception exc)
            {
                mcObjPassed.rcList.Add(MCTask.isOperationCanceledException(exc) ? MCIntegration.MCIntegrationReturnCode.CANCELLED_BY_USER : MCIntegration.MCIntegrationReturnCode.EXCEPTION);
                mcObjPassed.excStr = exc.Message;
            }
            this.Dispatcher.Invoke(new showSymbolicActionWorkerResultDelegate(showSymbolicActionWorkerResult), new object[] { mcObjPassed });
        }

        /// <summary>
        /// Writes copies of the local lists into the caller's lists, replacing their contents,
        /// while the dialog stays open; dialogDataChanged makes a later Cancel or closing report
        /// true.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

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
                this.dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Discards the local lists and closes; the dialog result is true only if Apply was used
        /// before.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                this.localFctList.Clear();
                this.localMatList.Clear();
                this.localScalarList.Clear();
                this.DialogResult = this.dialogDataChanged;
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Moves the local objects themselves, not copies, into the caller's lists, clears the
        /// local lists and closes with true.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                this.pOrgFctList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgScalarList.Clear();
                foreach (MCFct fct in this.localFctList)
                {
                    this.pOrgFctList.Add(fct);
                }
                foreach (MCMat mat in this.localMatList)
                {
                    this.pOrgMatList.Add(mat);
                }
                foreach (MCScalar scalar in this.localScalarList)
                {
                    this.pOrgScalarList.Add(scalar);
                }
                this.localFctList.Clear();
                this.localMatList.Clear();
                this.localScalarList.Clear();
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// F1 opens the help file at the integration keyword; Escape acts like Cancel, including
        /// its running-task check.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Integrieren");
            }
            else if (e.Key == Key.Escape)
            {
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Closing is stopped while questionForCancellation returns true; after an Apply the dialog
        /// result is set to true here, which also covers closing through the window frame.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    e.Cancel = true;
                    return;
                }

                if (this.dialogDataChanged)
                {
                    this.DialogResult = true;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

    }

}
