/*
 * Solves the equation in a modal dialog that works on copies of the caller's scalar, matrix and
 * function tables. buttonAction_Click reads and checks the inputs, builds an
 * MCNumericZeroParameters and starts numericActionWorker on a task. The worker calls
 * MCZeroDetection.solveEquation and hands the filled MCNumericObjPassed back to the UI thread.
 * showNumericActionWorkerResult then lists the solutions and may store them in the local tables.
 * Apply copies the local tables to the caller, OK moves the local objects themselves, and Cancel
 * or closing turns an earlier Apply into a true DialogResult. Every button, the variable
 * double-click and closing first ask MCTask.questionForCancellation about the running task.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Solves an equation left = right for a variable numerically (Operationen > Lösen >
    /// Gleichung): the zeros of left - right by the methods of the zeros window, with the
    /// accuracies of the options. One solution is stored as a scalar, several as a vector under
    /// the target name. The calculation runs in MCZeroDetection.solveEquation.
    /// </summary>
    public partial class MCWindowOpSolveEquation : Window
    {
        /// <summary>
        /// The caller's tables; they are read once in the constructor and written only by Apply and
        /// OK.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working copies; the evaluator, the scalar editor and stored solutions all act on these
        /// during the session.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;

        /// <summary>
        /// Set by Apply; Cancel and Window_Closing turn it into DialogResult = true, so the caller
        /// learns its tables were replaced.
        /// </summary>
        private bool dialogDataChanged;
        /// <summary>
        /// Null until the first Action; every guarded handler passes it to questionForCancellation.
        /// </summary>
        private Task numericActionWorker_Task;
        private Cursor orgCursor;

        /// <summary>
        /// Carries the inputs to the worker and brings the result code and exception text back; rc
        /// stays UNDEF only until the worker assigns it.
        /// </summary>
        private class MCNumericObjPassed
        {
            public MCNumericZeroParameters mcParameters;
            public string left, right, targetName;
            public MCZeroDetection.MCZeroDetectionError rc = MCZeroDetection.MCZeroDetectionError.UNDEF;
            public string excStr = string.Empty;
        }

        /// <summary>
        /// Used with Dispatcher.Invoke to run showNumericActionWorkerResult on the UI thread.
        /// </summary>
        private delegate void showNumericActionWorkerResultDelegate(MCNumericObjPassed objPassed);

        public MCWindowOpSolveEquation(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            this.orgCursor = this.Cursor;
            this.numericActionWorker_Task = null;
            this.dialogDataChanged = false;

            this.pOrgScalarList = pOSL;
            this.pOrgMatList = pOML;
            this.pOrgFctList = pOFL;

            // The dialog works on copies until Apply or OK.
            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();
            // A null caller list leaves the matching local list empty.
            pOSL?.ForEach(x => this.localScalarList.Add(x.getCopy()));
            pOML?.ForEach(x => this.localMatList.Add(x.getCopy()));
            pOFL?.ForEach(x => this.localFctList.Add(x.getCopy()));

            foreach (MCControlTextBoxGreek tb in new[] { textBoxLeft, textBoxRight, textBoxx1Value, textBoxx2Value, textBoxTarget })
            {
                tb.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
                tb.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            }
            // A non-empty target makes the result handler store the solution under this name; an
            // empty target only shows the result.
            textBoxTarget.Text = "xs";

            // The order must match MCZeroDetection.MCDetectionMethod: the index is cast to it.
            comboBoxSolvingMethod.Items.Add("Intervallschachtelung");
            comboBoxSolvingMethod.Items.Add("Regula falsi");
            comboBoxSolvingMethod.Items.Add("Sekanten-Verfahren");
            comboBoxSolvingMethod.Items.Add("Newton-Verfahren");
            comboBoxSolvingMethod.Items.Add("Bairstow");
            comboBoxSolvingMethod.Items.Add("Bairstow (alle Lsg.)");
            comboBoxSolvingMethod.SelectedIndex = (int)MCOptions.getMainOptionElement().numZeroDetectionMethod;
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                fillComboBoxen();
                // Runs after fillComboBoxen, so "x" is the starting variable whether or not a
                // scalar of that name exists.
                comboBoxVariable.Text = "x";
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// The scalars are offered as the variable; any other valid name may be typed in.
        /// </summary>
        private void fillComboBoxen()
        {
            // The typed text is saved and put back so that rebuilding the items does not lose a
            // variable name that is not in the list.
            string varName = comboBoxVariable.Text;
            comboBoxVariable.Items.Clear();
            foreach (MCScalar s in localScalarList)
            {
                comboBoxVariable.Items.Add(s.name);
            }
            comboBoxVariable.Text = varName;
        }

        private MCZeroDetection.MCDetectionMethod selectedMethod()
        {
            // With no selection (index -1) the method falls back to Newton.
            return (MCZeroDetection.MCDetectionMethod)(comboBoxSolvingMethod.SelectedIndex >= 0 ? comboBoxSolvingMethod.SelectedIndex : (int)MCZeroDetection.MCDetectionMethod.NEWTON);
        }

        /// <summary>
        /// Newton needs one start value, Bairstow (all solutions) none; Bairstow starts from p, q.
        /// </summary>
        private void comboBoxSolvingMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MCZeroDetection.MCDetectionMethod m = selectedMethod();
            bool bairstow = m == MCZeroDetection.MCDetectionMethod.BAIRSTOW || m == MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL;
            // Example: Newton enables only the first start value, Bairstow (all solutions) enables
            // neither, and every other method enables both.
            textBoxx1Value.IsEnabled = labelx1.IsEnabled = m != MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL;
            textBoxx2Value.IsEnabled = labelx2.IsEnabled = m != MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL && m != MCZeroDetection.MCDetectionMethod.NEWTON;
            labelx1.Content = bairstow ? "p :" : "x(1) :";
            labelx2.Content = bairstow ? "q :" : "x(2) :";
        }

        private void comboBoxVariable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // The scalar editor works on the same local lists; the variable names are rebuilt
                // only when it closes with true.
                MCWindowDefScalar wd = new MCWindowDefScalar(localScalarList, localMatList, localFctList, comboBoxVariable.Text);
                if (wd.ShowDialog() == true)
                    fillComboBoxen();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void dialogIsEnabled(bool isEn)
        {
            comboBoxVariable.IsEnabled = isEn;
            comboBoxSolvingMethod.IsEnabled = isEn;
            this.Cursor = isEn ? orgCursor : Cursors.Wait;
            // Runs on both disable and enable, so in buttonAction_Click the cancellation source is
            // reset before its token is handed to the new task.
            MCTask.resetCtsAndToken();
        }

        private bool questionForCancellation()
        {
            return MCTask.questionForCancellation(numericActionWorker_Task);
        }

        /// <summary>
        /// A start value is a real scalar expression; the name says which one fails.
        /// </summary>
        private double readStartValue(MCExpressionEval e, string text, string name, ref string errStr)
        {
            try
            {
                // Uses the evaluator built on the local lists, so start values may refer to
                // scalars defined in this dialog.
                MCSymTab r = e.eval(MCExpression.prepareForProcessing(text));
                if (r.isRealScalar())
                    return r.mcScalar.d_value;
                errStr += "- Wert für " + name + " kein reeller Skalar!\r\n";
            }
            catch
            {
                errStr += "- Wert " + name + " nicht lesbar!\r\n";
            }
            // 0.0 is returned on failure, but the caller aborts because errStr is then non-empty.
            return 0.0;
        }

        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                textBoxResult.Text = string.Empty;

                MCNumericObjPassed objPassed = new MCNumericObjPassed();
                objPassed.left = MCExpression.prepareForProcessing(textBoxLeft.Text);
                objPassed.right = MCExpression.prepareForProcessing(textBoxRight.Text);
                objPassed.targetName = MCExpression.prepareForProcessing(textBoxTarget.Text);
                string varName = MCExpression.prepareForProcessing(comboBoxVariable.Text);

                MCNumericZeroParameters p = new MCNumericZeroParameters();
                p.mcMethod = selectedMethod();
                p.mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
                // The variable is found by exact, case-sensitive name; otherwise a new
                // intermediate real scalar of that name is used, so the variable need not exist
                // yet.
                p.t = localScalarList.Find(x => string.Compare(x.name, varName) == 0) ?? new MCScalar(varName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);

                string errStr = string.Empty;
                if (objPassed.left.Length == 0 || objPassed.right.Length == 0)
                    errStr += "- Die Gleichung braucht eine linke und eine rechte Seite!\r\n";
                if (!MCExpression.isValidSymbolSyntax(varName))
                    errStr += "- Keine gültige Variable angegeben!\r\n";
                // The Bairstow flag only changes the names in error messages to p and q.
                bool bairstow = p.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW;
                if (p.mcMethod != MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL)
                {
                    // Newton reads only x1[0] and Bairstow (all solutions) neither; unread entries
                    // keep their values from MCNumericZeroParameters.
                    p.x1[0] = readStartValue(p.mcExpressionEval, textBoxx1Value.Text, bairstow ? "p" : "x1", ref errStr);
                    if (p.mcMethod != MCZeroDetection.MCDetectionMethod.NEWTON)
                        p.x1[1] = readStartValue(p.mcExpressionEval, textBoxx2Value.Text, bairstow ? "q" : "x2", ref errStr);
                }
                if (objPassed.targetName.Length > 0)
                    MCExpression.isValidName(objPassed.targetName, ref errStr);
                // All problems found so far are shown together in one message, and nothing is
                // started.
                if (errStr.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errStr, "Fehler");
                    return;
                }
                objPassed.mcParameters = p;

                // resets the cancellation source whose token the new task receives
                dialogIsEnabled(false);
                numericActionWorker_Task = Task.Factory.StartNew(() => numericActionWorker(objPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // Re-enables on failure, because no task was started.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on the task thread; the result goes back to the UI thread.
        /// </summary>
        private void numericActionWorker(MCNumericObjPassed objPassed)
        {
            try
            {
                // On success solveEquation leaves the solutions in mcParameters.solution, which
                // the result handler reads.
                objPassed.rc = MCZeroDetection.solveEquation(objPassed.mcParameters, objPassed.left, objPassed.right);
            }
            catch (Exception exc)
            {
                // A cancellation is told apart from other errors, so it is reported as
                // ThreadCancel rather than EXCEPTION.
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? MCZeroDetection.MCZeroDetectionError.ThreadCancel : MCZeroDetection.MCZeroDetectionError.EXCEPTION;
                objPassed.excStr = exc.Message;
            }

            // Invoke waits until the UI handler has finished, so the task ends only after the
            // result has been shown.
            Dispatcher.Invoke(new showNumericActionWorkerResultDelegate(showNumericActionWorkerResult), objPassed);
        }

        private void showNumericActionWorkerResult(MCNumericObjPassed objPassed)
        {
            try
            {
                // Re-enables first, so the dialog is not left disabled even if showing the result
                // throws.
                dialogIsEnabled(true);

                MCScalar[] solution = objPassed.mcParameters.solution;
                // ALLOK with a null or empty solution array falls through to the error-code
                // message.
                if (objPassed.rc == MCZeroDetection.MCZeroDetectionError.ALLOK && solution != null && solution.Length > 0)
                {
                    string varName = objPassed.mcParameters.t.name, text = string.Empty;
                    for (int i = 0; i < solution.Length; i++)
                    {
                        // Example: two solutions for x give the lines "x(1) = …" and "x(2) = …",
                        // one solution gives "x = …".
                        text += varName + (solution.Length > 1 ? "(" + (i + 1) + ")" : string.Empty) + " = " + solution[i].getValueAsStringToShow() + "\r\n";
                    }
                    textBoxResult.Text = text;

                    if (objPassed.targetName.Length > 0)
                    {
                        // One solution becomes a scalar; n solutions become an n x 1 column
                        // vector, e.g. three roots give a 3 x 1 matrix.
                        if (solution.Length == 1)
                        {
                            MCScalar s = new MCScalar(objPassed.targetName, solution[0]);
                            // The new object goes into the local lists only if the check passes,
                            // and reaches the caller only through Apply or OK.
                            if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, s))
                                MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, s);
                        }
                        else
                        {
                            MCMat v = new MCMat(objPassed.targetName, solution.Length, 1, false);
                            for (int i = 0; i < solution.Length; i++)
                                v.m[i, 0] = solution[i];
                            if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, v))
                                MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, v);
                        }
                        // Rebuilds the variable names so that a scalar target appears in the list.
                        fillComboBoxen();
                    }
                }
                else if (objPassed.rc == MCZeroDetection.MCZeroDetectionError.EXCEPTION)
                {
                    MessageBox.Show(objPassed.excStr, "Exception!");
                }
                else if (objPassed.rc == MCZeroDetection.MCZeroDetectionError.ERROR_INTERVALL)
                {
                    // Reported separately because an interval method found no sign change between
                    // x(1) and x(2).
                    MessageBox.Show("Im Intervall von x(1) bis x(2) wurde keine Lösung gefunden (kein Vorzeichenwechsel von linker minus rechter Seite)!\r\nrc = [" + objPassed.rc.ToString() + "]", "Fehler!");
                }
                else
                {
                    MessageBox.Show("Die Lösung der Gleichung ist mit einem Fehlercode zurückgekommen!:\r\nrc = [" + objPassed.rc.ToString() + "]", "Fehler!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // Refills the caller's lists with copies, so further edits in the dialog stay
                // local.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
                localScalarList.ForEach(x => pOrgScalarList.Add(x.getCopy()));
                localMatList.ForEach(x => pOrgMatList.Add(x.getCopy()));
                localFctList.ForEach(x => pOrgFctList.Add(x.getCopy()));

                dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // Reports true if an earlier Apply replaced the caller's tables, otherwise false.
                DialogResult = dialogDataChanged;
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
                // OK hands over the local objects themselves instead of copies, since the dialog
                // ends.
                pOrgScalarList.AddRange(localScalarList);
                pOrgMatList.AddRange(localMatList);
                pOrgFctList.AddRange(localFctList);

                DialogResult = true;
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                // F1 opens the compiled help at keyword index entry "Gleichungen".
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Gleichungen");
                return;
            }
            if (e.Key == Key.Escape)
                buttonCancel_Click(sender, null);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    // When the guard returns true the close is cancelled and the window stays
                    // open.
                    e.Cancel = true;
                    return;
                }
                if (dialogDataChanged)
                    DialogResult = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
    }
}
