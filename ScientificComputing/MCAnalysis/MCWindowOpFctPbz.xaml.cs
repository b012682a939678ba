/*
 * Shows a dialog that takes a numerator P(x), a denominator Q(x) and a variable, runs the partial
 * fraction decomposition on a background task, and shows the result text. If a target name is
 * given, the result is also stored as a function. All editing happens on local copies of the
 * caller's scalar, matrix and function lists: Apply copies them back and keeps the dialog open, OK
 * hands the local instances over, and Cancel reports whether Apply was used. While a run is
 * active, every button, the double-click and window closing first go through
 * questionForCancellation and drop their action when it returns true. The worker fills an
 * MCPbzObjPassed and passes it to the UI thread with Dispatcher.Invoke, where the dialog is
 * re-enabled and the outcome is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Partial fraction decomposition of P(x)/Q(x) (Operationen > Funktionen >
    /// Partialbruchzerlegung). The result is shown and, under the target name, stored as a
    /// function. The calculation runs in MCPolynom.partialFractionDecomposition.
    /// </summary>
    public partial class MCWindowOpFctPbz : Window
    {
        /// <summary>
        /// These are the caller's lists. Only Apply and OK write to them, and both keep the same
        /// list objects while replacing their contents.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// These working lists are what the evaluator, the scalar editor and the result storage
        /// read and change. A stored result appears here first.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;

        /// <summary>
        /// Set by Apply. Cancel and Window_Closing turn it into DialogResult, so the caller learns
        /// that its lists were replaced even when the dialog ends without OK.
        /// </summary>
        private bool dialogDataChanged;
        /// <summary>
        /// Stays null until the first run. questionForCancellation inspects it to decide whether a
        /// decomposition is still active.
        /// </summary>
        private Task pbzActionWorker_Task;
        private Cursor orgCursor;

        /// <summary>
        /// Inputs travel to the worker and results come back in this object. mcPbzParameters also
        /// carries resultStr back, and rc stays UNDEF until the worker assigns it.
        /// </summary>
        private class MCPbzObjPassed
        {
            public MCPbzParameters mcPbzParameters;
            public MCExpressionEval mcExpressionEval;
            public string targetName;
            public MCPolynom.MCPolynomOperationError rc = MCPolynom.MCPolynomOperationError.UNDEF;
            public string excStr = string.Empty;
        }

        private delegate void showPbzActionWorkerResultDelegate(MCPbzObjPassed objPassed);

        public MCWindowOpFctPbz(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            this.orgCursor = this.Cursor;
            this.pbzActionWorker_Task = null;
            this.dialogDataChanged = false;

            this.pOrgScalarList = pOSL;
            this.pOrgMatList = pOML;
            this.pOrgFctList = pOFL;

            // The dialog works on copies until Apply or OK.
            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();
            // A null caller list simply leaves the matching local list empty.
            pOSL?.ForEach(x => this.localScalarList.Add(x.getCopy()));
            pOML?.ForEach(x => this.localMatList.Add(x.getCopy()));
            pOFL?.ForEach(x => this.localFctList.Add(x.getCopy()));

            textBoxPx.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxPx.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxQx.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxQx.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // This is the default target name. If the box is cleared, the result is shown but not
            // stored as a function.
            textBoxTarget.Text = "PbzFct";
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The scalar names are loaded first, and then the default variable x is set.
                fillComboBoxen();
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
            // The typed text is saved and put back around Items.Clear, so a variable that names no
            // scalar survives the refill.
            string varName = comboBoxVariable.Text;
            comboBoxVariable.Items.Clear();
            foreach (MCScalar s in localScalarList)
            {
                comboBoxVariable.Items.Add(s.name);
            }
            comboBoxVariable.Text = varName;
        }

        private void comboBoxVariable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // The scalar editor works on the local lists and starts on the name currently
                // typed. After it returns true, the names are reloaded because scalars may have
                // been added or renamed.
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
            // Only the variable box is locked during a run. The other inputs and buttons stay
            // enabled and guard themselves through questionForCancellation.
            comboBoxVariable.IsEnabled = isEn;
            this.Cursor = isEn ? orgCursor : Cursors.Wait;
            MCTask.resetCtsAndToken();
        }

        private bool questionForCancellation()
        {
            // The German message asks whether the running decomposition should be stopped. A true
            // result means the caller must abandon what it was doing.
            return MCTask.questionForCancellation(pbzActionWorker_Task, "Angewählter Vorgang nicht möglich! Partialbruchzerlegung dauert noch an!\r\n\r\nSoll die Berechnung abgebrochen werden?");
        }

        private void buttonPbz_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // The old result is cleared before validation, so a rejected input leaves the
                // result box empty.
                textBoxResult.Text = string.Empty;

                MCPbzObjPassed objPassed = new MCPbzObjPassed();
                objPassed.mcPbzParameters = new MCPbzParameters();
                // The checks below work on the prepared strings, not on the raw text of the boxes.
                objPassed.mcPbzParameters.Px = MCExpression.prepareForProcessing(textBoxPx.Text);
                objPassed.mcPbzParameters.Qx = MCExpression.prepareForProcessing(textBoxQx.Text);
                objPassed.mcPbzParameters.tx = MCExpression.prepareForProcessing(comboBoxVariable.Text);
                objPassed.targetName = MCExpression.prepareForProcessing(textBoxTarget.Text);

                // Every problem is appended to errStr, so one message lists them all. For example,
                // empty P and Q give two lines.
                string errStr = string.Empty;
                if (objPassed.mcPbzParameters.Px.Length == 0)
                    errStr += "- Das Zähler-Polynom P(x) wurde noch nicht eingegeben!\r\n";
                if (objPassed.mcPbzParameters.Qx.Length == 0)
                    errStr += "- Das Nenner-Polynom Q(x) wurde noch nicht eingegeben!\r\n";
                if (!MCExpression.isValidSymbolSyntax(objPassed.mcPbzParameters.tx))
                    errStr += "- Keine gültige Variable für die Zähler- und Nenner-Polynome angegeben!\r\n";
                // An empty target name skips this check. isValidName appends any message to errStr
                // by ref, and its return value is not used here.
                if (objPassed.targetName.Length > 0)
                    MCExpression.isValidName(objPassed.targetName, ref errStr);
                if (errStr.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errStr, "Fehler");
                    return;
                }

                // The evaluator is built on the UI thread over the local lists. The worker reads
                // those lists through it while the dialog stays open.
                objPassed.mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);

                // resets the cancellation source whose token the new task receives
                dialogIsEnabled(false);
                pbzActionWorker_Task = Task.Factory.StartNew(() => pbzActionWorker(objPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // If building the inputs or starting the task throws, the dialog is unlocked
                // again.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on the task thread; the result goes back to the UI thread.
        /// </summary>
        private void pbzActionWorker(MCPbzObjPassed objPassed)
        {
            try
            {
                // On success, partialFractionDecomposition leaves the result text in
                // mcPbzParameters.resultStr and returns a code.
                objPassed.rc = MCPolynom.partialFractionDecomposition(objPassed.mcExpressionEval, objPassed.mcPbzParameters);
            }
            catch (Exception exc)
            {
                // A cancellation becomes TASK_CANCELED_BY_USER. That code has no case in the
                // switch of showPbzActionWorkerResult, so only the code name is shown.
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? MCPolynom.MCPolynomOperationError.TASK_CANCELED_BY_USER : MCPolynom.MCPolynomOperationError.EXCEPTION;
                objPassed.excStr = exc.Message;
            }

            // Invoke blocks this thread until the result is shown. It runs after both success and
            // failure, so the dialog is always re-enabled.
            Dispatcher.Invoke(new showPbzActionWorkerResultDelegate(showPbzActionWorkerResult), objPassed);
        }

        private void showPbzActionWorkerResult(MCPbzObjPassed objPassed)
        {
            try
            {
                // The dialog is unlocked first, so it is usable again even when an error message
                // follows.
                dialogIsEnabled(true);

                if (objPassed.rc == MCPolynom.MCPolynomOperationError.NO_ERROR)
                {
                    textBoxResult.Text = objPassed.mcPbzParameters.resultStr;

                    if (objPassed.targetName.Length > 0)
                    {
                        MCFct mcFct = new MCFct(objPassed.targetName, objPassed.mcPbzParameters.resultStr);
                        // If validationCheck rejects the new function, the result stays visible
                        // but is not stored.
                        if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcFct))
                        {
                            // The function enters the local lists only and reaches the caller
                            // through Apply or OK. The variable list is then reloaded from
                            // localScalarList.
                            MCVarious.placeMCFctInList(localScalarList, localMatList, localFctList, mcFct);
                            fillComboBoxen();
                        }
                    }
                }
                else if (objPassed.rc == MCPolynom.MCPolynomOperationError.EXCEPTION)
                {
                    MessageBox.Show("Exception aufgetreten!\r\n\r\n" + objPassed.excStr + "\r\n", "Fehler");
                }
                else
                {
                    string fehlerMeld = string.Empty;
                    // Any code without a case here leaves fehlerMeld empty, so the message shows
                    // only the rc name.
                    switch (objPassed.rc)
                    {
                        case MCPolynom.MCPolynomOperationError.HAS_NOT_GANZZAHL_POWERS: fehlerMeld = "Mindestens ein Exponent ist keine ganze Zahl!"; break;
                        case MCPolynom.MCPolynomOperationError.HAS_NEGATIVE_POWER_ELEMENT: fehlerMeld = "Mindestens ein Exponent ist negativ!"; break;
                        case MCPolynom.MCPolynomOperationError.HAS_COMPLEX_POWERS: fehlerMeld = "Mindestens ein Exponent ist komplex!"; break;
                        case MCPolynom.MCPolynomOperationError.HAS_COMPLEX_COEFFICIENTS: fehlerMeld = "Mindestens ein Koeffizient ist komplex!"; break;
                        case MCPolynom.MCPolynomOperationError.NO_POLYNOM_IN_NUMERATOR: fehlerMeld = "Der Zähler P(x) wurde nicht als Polynom erkannt!"; break;
                        case MCPolynom.MCPolynomOperationError.NO_POLYNOM_IN_DENOMINATOR: fehlerMeld = "Der Nenner Q(x) wurde nicht als Polynom erkannt!"; break;
                        case MCPolynom.MCPolynomOperationError.ERROR_IN_ZERODETECTION: fehlerMeld = "Die Nullstellen des Nenners Q(x) konnten nicht berechnet werden!"; break;
                    }
                    MessageBox.Show("Partialbruchzerlegung kehrt mit Fehlercode rc=[" + objPassed.rc.ToString() + "] zurück!\r\n\r\n" + fehlerMeld, "Fehler aufgetreten!");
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

                // Apply fills the caller's lists with copies, so later edits in the still-open
                // dialog do not change what was applied.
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

                // After Apply this returns true even though edits made since then are dropped.
                // Without Apply it returns false.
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

                // OK adds the local instances themselves rather than copies, because the dialog
                // closes and no longer uses them.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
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
                // F1 opens the help file at the keyword for this dialog.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Partialbruchzerlegung");
                return;
            }
            if (e.Key == Key.Escape)
                buttonCancel_Click(sender, null);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Closing through the title bar is blocked while the user keeps a running
                // decomposition.
                if (questionForCancellation())
                {
                    e.Cancel = true;
                    return;
                }
                // A window closed through the title bar after Apply still reports true to the
                // caller.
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
