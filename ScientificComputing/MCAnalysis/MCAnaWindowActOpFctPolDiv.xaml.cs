/*
 * Runs a modal dialog that divides a numerator polynomial P(x) by a denominator Q(x) in a chosen
 * variable and can store the quotient as a new function. The constructor copies the caller's
 * scalars, matrices and functions into local lists, and every edit works on those copies until OK
 * or Apply writes them back. A division click reads and checks the input, then briefly turns an
 * abstract function chosen as the variable into a plain scalar. It starts a background task that
 * fills a MCPolDivObjPassed and marshals it back to the UI thread. There,
 * showPolDivActionWorkerResult undoes the temporary change and shows the result or an error. While
 * the task runs, each action first asks whether to cancel it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Numerics;
using System.Reflection.Emit;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOpFctPolDiv.xaml
    /// </summary>
    public partial class MCWindowOpFctPolDiv : Window
    {
        /// <summary>
        /// Caller-owned lists; only Apply (as copies) and OK (as the local objects themselves)
        /// write into them.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working copies that every edit, child dialog and division uses, so Cancel can discard
        /// everything since the last Apply.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;

        /// <summary>
        /// Set by Apply, so Cancel and closing still report true to the caller after data was
        /// written back.
        /// </summary>
        private bool dialogDataChanged;

        /// <summary>
        /// Parameters of the latest division started from the UI; it also holds the abstract
        /// function that transferBackAbstractFct must restore.
        /// </summary>
        private MCPbzParameters mcPolDivPara;

        private MCOptions mcOpt;


        private MCExpressionEval mcExpressionEval;
        private MCExpressionPlausibility mcExpressionPlausibility;

        /// <summary>
        /// Null until the first division starts; questionForCancellation inspects it to decide
        /// whether a calculation is still running.
        /// </summary>
        private Task? polDivActionWorker_Task;

        /// <summary>
        /// Saved so dialogIsEnabled can restore the normal cursor after showing the wait cursor.
        /// </summary>
        private Cursor orgCursor;

        public MCWindowOpFctPolDiv(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)

        {
            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            this.polDivActionWorker_Task = null;
            this.orgCursor = this.Cursor;

            // Null caller lists are tolerated when copying here, but Apply and OK clear the
            // original lists without a null check.
            mcOpt = MCOptions.getMainOptionElement();

            this.pOrgScalarList = pOSL;
            this.pOrgMatList = pOML;
            this.pOrgFctList = pOFL;

            // The getCopy loops below fill these, so the dialog's changes stay apart from the
            // caller's objects until OK or Apply.
            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();

            this.dialogDataChanged = false;

            this.mcPolDivPara = null;


            textBoxPx.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxPx.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxQx.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxQx.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            textBoxTargetPxDivQx.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxTargetPxDivQx.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            textBoxTargetPxDivQx.Text = "PxDivQx";

            // Index 0 of both combo boxes is always this placeholder; the handlers treat index 0
            // as "nothing chosen".
            comboBoxVariable.Items.Add("<keine Auswahl>");

            comboBoxFct.Items.Add("<keine Auswahl>");


            if (this.pOrgScalarList != null)
            {
                foreach (MCScalar sx in this.pOrgScalarList)
                {
                    this.localScalarList.Add(sx.getCopy());
                }
            }

            if (this.pOrgFctList != null)
            {
                foreach (MCFct fx in this.pOrgFctList)
                {
                    this.localFctList.Add(fx.getCopy());
                }
            }

            if (this.pOrgMatList != null)
            {
                foreach (MCMat m in this.pOrgMatList)
                {
                    this.localMatList.Add(m.getCopy());
                }
            }

            // The evaluator and plausibility checker both see the local lists; getDataItem later
            // rebuilds the evaluator after it changes those lists.
            mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
            mcExpressionPlausibility = new MCExpressionPlausibility(mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                fillComboBoxen();

                // Selecting index 0 picks the placeholder, so comboBoxFct_SelectionChanged does
                // nothing on load and the P(x)/Q(x) boxes stay empty.
                comboBoxVariable.SelectedIndex = 0;
                comboBoxFct.SelectedIndex = 0;

                return;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Rebuilds both combo boxes from the local lists while keeping the current selections and
        /// the typed P(x)/Q(x) text.
        /// </summary>
        private void fillComboBoxen()
        {
            // Saved first because clearing and reselecting comboBoxFct can raise
            // comboBoxFct_SelectionChanged, which overwrites the P(x) and Q(x) boxes.
            string pxStr = textBoxPx.Text;
            string qxStr = textBoxQx.Text;
            string intVar = comboBoxVariable.SelectedItem?.ToString() ?? string.Empty;
            string fctSel = comboBoxFct.SelectedItem?.ToString() ?? string.Empty;


            comboBoxVariable.Items.Clear();
            comboBoxFct.Items.Clear();

            comboBoxVariable.Items.Add("<keine Auswahl>");
            comboBoxFct.Items.Add("<keine Auswahl>");

            // Every scalar can serve as the polynomial variable; abstract functions are added too,
            // since getDataItem can turn them into a scalar temporarily.
            foreach (MCScalar s in localScalarList)
            {
                comboBoxVariable.Items.Add(s.name);
            }


            foreach (MCFct f in localFctList)
            {
                if (f.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    comboBoxVariable.Items.Add(f.name);
                }

                // Only substitutable functions whose whole term is a single fraction are offered
                // as a P/Q source; a function the checker cannot parse is silently skipped.
                if (f.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                {
                    try
                    {
                        MCExpressionPlausibility.MCPlausibilityTerm mcPlTerm = mcExpressionPlausibility.getTermTypeData(f.fctStr);
                        if (mcPlTerm.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.FRACTION)
                            comboBoxFct.Items.Add(f.name);
                    }
                    catch (Exception)
                    {}
                }
            }

            // Selections are restored by item text, so a renamed or deleted entry is no longer
            // matched.
            comboBoxVariable.SelectedItem = intVar;
            comboBoxFct.SelectedItem = fctSel;
            textBoxPx.Text = pxStr;
            textBoxQx.Text = qxStr;
        }

        private void comboBoxFct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index 0 is the placeholder; a double click also lands here with a null event
                // argument, which this method never reads.
                if (comboBoxFct.SelectedIndex > 0 && comboBoxFct.SelectedItem != null)
                {
                    string selectedFctName = comboBoxFct.SelectedItem.ToString();

                    MCFct mcFct = localFctList.Find(x => string.Compare(x.name, selectedFctName) == 0);
                    if(mcFct == null)
                    {
                        MessageBox.Show("Die ausgewählte Funktion konnte nicht gefunden werden!","Datenfehler!");
                        return;
                    }

                    MCExpressionPlausibility.MCPlausibilityTerm mcPlTerm = mcExpressionPlausibility.getTermTypeData(mcFct.fctStr);
                    // Checked again here because the list may have changed since fillComboBoxen
                    // filtered it.
                    if(mcPlTerm.getTermType() != MCExpressionPlausibility.MCPlausibilityTermType.FRACTION)
                    {
                        MessageBox.Show("Bei der ausgewählten Funktion handelt es sich nicht um einen einzelnen Bruch mit Zähler und Nenner, mit denen weitergearbeitet werden könnte!", "Datenfehler!");
                        return;
                    }

                    string num = (mcPlTerm as MCExpressionPlausibility.MCPlausibilityTermFraction).num;

                    // A sign in front of the whole fraction is folded into the numerator, so
                    // P(x)/Q(x) keeps the function's value; for example, -(x+1)/(x-1) gives P =
                    // -(x+1) and Q = x-1.
                    if (mcPlTerm.negative == true)
                    {
                        MCExpression.doOperation(out num, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, num,  null);
                    }
                    textBoxPx.Text = MCExpression.deBraceExpression(num);

                    string den = (mcPlTerm as MCExpressionPlausibility.MCPlausibilityTermFraction).den;
                    textBoxQx.Text = MCExpression.deBraceExpression(den);
                }

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void comboBoxFct_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            comboBoxFct_SelectionChanged(sender, null);
        }

        /// <summary>
        /// Opens the matching editor for the name in the variable box: the function editor if a
        /// local function has that name, otherwise the scalar editor.
        /// </summary>
        private void comboBoxVariable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {

                if (this.questionForCancellation() == true)
                    return;

                // Text rather than SelectedItem is used, so whatever the box shows is passed on,
                // including the placeholder.
                string name = comboBoxVariable.Text;

                Window? mcChildWindow = null;

                if (localFctList.Find(x => string.Compare(x.name, name) == 0) != null)
                {
                    mcChildWindow = new MCWindowDefFct(localScalarList, localMatList, localFctList, name);
                }
                else
                {
                    mcChildWindow = new MCWindowDefScalar(localScalarList, localMatList, localFctList, name);
                }

                if (mcChildWindow != null)
                {
                    bool? retChildWin;

                    // Child editors work on the same local lists, so the boxes are refilled only
                    // when the editor confirms.
                    if ((retChildWin = mcChildWindow.ShowDialog()) == true)
                    {
                        fillComboBoxen();
                    }
                }
                return;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Builds the division parameters from the controls. If the chosen variable is an abstract
        /// function, the function is taken out of the local list and an intermediate real scalar of
        /// the same name is added. That lets the expression code treat the name as a variable. The
        /// caller must undo this with transferBackAbstractFct on every path.
        /// </summary>
        private bool getDataItem(out MCPbzParameters cp)
        {
            string erf = string.Empty;
            cp = new MCPbzParameters();

            String varName = comboBoxVariable.SelectedItem?.ToString() ?? string.Empty;

            MCScalar mcVar = localScalarList.Find(x => (string.Compare(x.name, varName) == 0));
            if (mcVar == null)
            {
                cp.mcAbFct = localFctList.Find(x => (string.Compare(x.name, varName) == 0));
                if (cp.mcAbFct == null)
                {
                    erf += "- ungültige oder keine Polynom-Variable ausgewählt.\r\n";
                }
                else
                {
                    localFctList.Remove(cp.mcAbFct);
                    mcVar = new MCScalar(varName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    localScalarList.Add(mcVar);
                }
            }
           
            // A scalar with a fixed value would be substituted as a number; turning it into a
            // usable variable keeps it symbolic in the polynomial.
            if (mcVar?.isFixValue() == true)
            {
                mcVar.setToUsableVariable();
            }

            cp.tx = varName;

            // Rebuilt so the evaluator sees the scalar that may just have replaced an abstract
            // function.
            mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);

            string pxStr = MCExpression.prepareForProcessing(textBoxPx.Text);
            // Empty text leaves Px unassigned, and validationCheck reports the missing numerator.
            if (pxStr.Length > 0)
            {
                try
                {
                    cp.Px = pxStr;
                }
                catch 
                {
                    erf += "- Zähler-Polynom P(x) nicht lesbar!\r\n";
                }
            }

            string qxStr = MCExpression.prepareForProcessing(textBoxQx.Text);
            if (qxStr.Length > 0)
            {
                try
                {
                    cp.Qx = qxStr;
                }
                catch 
                {
                    erf += "- Nenner-Polynom Q(x) nicht lesbar!\r\n";
                }
            }

            if (erf.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n" + "Es konnten nicht alle Felder fehlerfrei eingelesen werden! :\r\n\r\n" + erf, "Fehler");
            }

            // All read errors are collected into one message, so the user sees every faulty field
            // at once.
            return erf.Length == 0 ? true : false;
        }

        /// <summary>
        /// Checks that both polynomials and a variable are present and lists everything missing in
        /// one message; an exception counts as a failed check.
        /// </summary>
        private bool validationCheck(MCPbzParameters mcPolDivPara)
        {
            string errStr = String.Empty;
            bool retStatus = true;

            try
            {
                if (mcPolDivPara.Px.Length == 0)
                {
                    errStr += "- Das Zähler-Polynom P(x) wurde noch nicht eingegeben!\r\n";
                }

                if (mcPolDivPara.Qx.Length == 0)
                {
                    errStr += "- Das Nenner-Polynom Q(x) wurde noch nicht eingegeben!\r\n";
                }

                if(mcPolDivPara.tx == null) 
                {
                    errStr += "- Keine gültige Variable für die Zähler- und Nenner-Polynome ausgewählt!\r\n";
                }

                if (errStr.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errStr, "Fehler");
                    retStatus = false;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                return false;
            }

            return retStatus;
        }

        private void transferBackAbstractFct(MCPbzParameters mcPolDivPara)
        {
            if (mcPolDivPara?.mcAbFct != null)
            {
                localFctList.Add(mcPolDivPara.mcAbFct);
                localScalarList.Remove(new MCScalar(mcPolDivPara.tx, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL));
                mcPolDivPara.mcAbFct = null;
                mcPolDivPara.tx = null;
            }
        }


        private void buttonDefFct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Editors change the local lists, so they must not open while the background
                // division still reads them.
                if (this.questionForCancellation() == true)
                    return;

                // The selected function name, possibly the placeholder text, is passed to the
                // editor.
                string fctName = comboBoxFct.SelectedItem?.ToString() ?? string.Empty;

                Window? mcChildWindow = new MCWindowDefFct(localScalarList, localMatList, localFctList, fctName);
                if (mcChildWindow != null)
                {
                    bool? retChildWin;

                    if ((retChildWin = mcChildWindow.ShowDialog()) == true)
                    {
                        fillComboBoxen();
                    }
                }
                return;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }

        }

        /// <summary>
        /// Locks the selection controls and shows the wait cursor during a division, or unlocks
        /// them afterwards. The cancellation source is reset in both directions, so the next
        /// StartNew gets a fresh token.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            comboBoxFct.IsEnabled = isEn;
            comboBoxVariable.IsEnabled = isEn;

            this.Cursor = isEn ? orgCursor : Cursors.Wait;

            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Returns true when a division is still running and the calling action must stop; the user
        /// may cancel the task from the prompt.
        /// </summary>
        private bool questionForCancellation()
        {
            string qStr = "Angewählter Vorgang nicht möglich! Polynomdivision dauert noch an!\r\n\r\nSoll die Berechnung abgebrochen werden?";
            return MCTask.questionForCancellation(polDivActionWorker_Task, qStr);
        }

        private void buttonPolDiv_Click(object sender, RoutedEventArgs e)
        {
            // This local shadows the mcOpt field and is not read further here.
            MCOptions mcOpt = MCOptions.getMainOptionElement();

            try
            {
                if (this.questionForCancellation() == true)
                    return;

                // getDataItem may already have swapped an abstract function into a scalar, so a
                // failed read or check still has to transfer it back before returning.
                if (this.getDataItem(out mcPolDivPara) == false || this.validationCheck(mcPolDivPara) == false)
                {
                    this.transferBackAbstractFct(mcPolDivPara);
                    return;
                }

                this.textBoxPxDivQx.Text = string.Empty;
                
                MCPolDivObjPassed polDivActionWorkerObj = new MCPolDivObjPassed();

                // The worker gets its own copy, so the UI's mcPolDivPara and the worker's object
                // never share state; the result returns through polDivActionWorkerObj.
                polDivActionWorkerObj.mcPolDivParameters = mcPolDivPara.getCopy();

                // Must run before StartNew because it resets MCTask's token, which StartNew reads
                // for this task.
                dialogIsEnabled(false);

                polDivActionWorker_Task = Task.Factory.StartNew(() => polDivActionWorker(polDivActionWorkerObj),
                                                                MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // If starting fails, the controls are unlocked and the variable swap is undone,
                // just as after a finished division.
                this.dialogIsEnabled(true);
                this.transferBackAbstractFct(mcPolDivPara);
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Carries the worker's parameters in and its return code, result text and exception
        /// message out, between the UI thread and the background task.
        /// </summary>
        class MCPolDivObjPassed
        {
            public MCPbzParameters mcPolDivParameters;
            public MCPolynom.MCPolynomOperationError rc;
            public string excStr;

            public MCPolDivObjPassed()
            {
                this.mcPolDivParameters = null;
                // UNDEF marks a worker that has not yet set a result.
                this.rc = MCPolynom.MCPolynomOperationError.UNDEF;
                this.excStr = String.Empty;
            }
        }

        delegate void showPolDivActionWorkerResultDelegate(MCPolDivObjPassed? objPassed);

        /// <summary>
        /// Runs on the UI thread after each division, whether it succeeded, failed or was
        /// cancelled. It first unlocks the dialog and restores the abstract function, so the local
        /// lists are whole again before a new function is checked and stored.
        /// </summary>
        private void showPolDivActionWorkerResult(MCPolDivObjPassed? objPassed)
        {
            try
            {
                this.dialogIsEnabled(true);
                this.transferBackAbstractFct(mcPolDivPara);
                MCOptions mcOpt = MCOptions.getMainOptionElement();

                if (objPassed?.rc == MCPolynom.MCPolynomOperationError.NO_ERROR)
                {
                    this.textBoxPxDivQx.Text = objPassed.mcPolDivParameters.resultStr;

                    // An empty target name shows the result without storing it as a function.
                    if (textBoxTargetPxDivQx.Text.Length > 0)
                    {
                        MCFct mcFct = new MCFct(textBoxTargetPxDivQx.Text, objPassed.mcPolDivParameters.resultStr);

                        // The new function is stored only if it passes the validation check
                        // against the local lists; the boxes are then refilled so it can appear as
                        // a source.
                        if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcFct) == true)
                        {
                            MCVarious.placeMCFctInList(localScalarList, localMatList, localFctList, mcFct);
                            fillComboBoxen();
                        }

                    }
                }
                else
                {
                    if (objPassed?.rc == MCPolynom.MCPolynomOperationError.EXCEPTION)
                    {
                        MessageBox.Show("Exception aufgetreten!\r\n\r\n" + objPassed.excStr + "\r\n", "Fehler");
                    }
                    else
                    {
                        // Codes without a mapped text here, such as TASK_CANCELED_BY_USER or
                        // UNDEF, show only the generic message with the code name.
                        string fehlerMeld = string.Empty;

                        if (objPassed?.rc == MCPolynom.MCPolynomOperationError.HAS_NOT_GANZZAHL_POWERS)
                        {
                            fehlerMeld = "Mindestens ein Exponent ist keine ganze Zahl!";
                        }
                        else if (objPassed?.rc == MCPolynom.MCPolynomOperationError.HAS_NEGATIVE_POWER_ELEMENT)
                        {
                            fehlerMeld = "Mindestens ein Exponent ist negativ!";
                        }
                        else if (objPassed.rc == MCPolynom.MCPolynomOperationError.HAS_COMPLEX_POWERS)
                        {
                            fehlerMeld = "Mindestens ein Exponent ist komplex!";
                        }
                        else if (objPassed.rc == MCPolynom.MCPolynomOperationError.HAS_COMPLEX_COEFFICIENTS)
                        {
                            fehlerMeld = "Mindestens ein Koeffizient ist komplex!";
                        }
                        else if (objPassed.rc == MCPolynom.MCPolynomOperationError.NO_POLYNOM_IN_NUMERATOR)
                        {
                            fehlerMeld = "Der Zähler P(x) wurde nicht als Polynom erkannt!";
                        }
                        else if (objPassed.rc == MCPolynom.MCPolynomOperationError.NO_POLYNOM_IN_DENOMINATOR)
                        {
                            fehlerMeld = "Der Nenner Q(x) wurde nicht als Polynom erkannt!";
                        }
                        else if (objPassed.rc == MCPolynom.MCPolynomOperationError.ERROR_IN_ZERODETECTION)
                        {
                            fehlerMeld = "Es konnten keine Nullstellen berechnet werden!";
                        }

                        MessageBox.Show("Polynomdivision kehrt mit Fehlercode rc=[" + objPassed?.rc.ToString() + "] zurück!\r\n\r\n" + fehlerMeld, "Fehler aufgetreten!");
                    }
                }

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void polDivActionWorker(object? obj_para)
        {
            MCPolDivObjPassed? objPassed = (MCPolDivObjPassed?)obj_para;

            try
            {
                mcExpressionEval.fillSymbolList(this.localScalarList, this.localMatList, this.localFctList);
                mcExpressionPlausibility.fillSymbolList(this.localScalarList, this.localMatList, this.localFctList);

                objPassed.rc = MCPolynom.polynomDivision(mcExpressionPlausibility, objPassed.mcPolDivParameters);
            }
            catch (Exception exc)
            {
                // A cancellation raised by the token is reported with its own code, so it is not
                // shown as an exception text.
                objPassed.rc = MCTask.isOperationCanceledException(exc) == true ?
                                                                    MCPolynom.MCPolynomOperationError.TASK_CANCELED_BY_USER
                                                                    : MCPolynom.MCPolynomOperationError.EXCEPTION;
                objPassed.excStr = exc.Message;
            }

            // Invoke blocks the worker until the UI thread has handled the result, because the
            // controls may only be touched on that thread.
            this.Dispatcher.Invoke(new showPolDivActionWorkerResultDelegate(showPolDivActionWorkerResult), objPassed);
        }


        /// <summary>
        /// Writes copies of the local lists into the caller's lists and keeps the dialog open, so
        /// later local edits do not reach the caller until the next Apply or OK.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation() == true)
                    return;

                this.pOrgFctList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgScalarList.Clear();

                foreach (MCFct f in localFctList)
                {
                    pOrgFctList.Add(f.getCopy());
                }

                foreach (MCMat m in localMatList)
                {
                    pOrgMatList.Add(m.getCopy());
                }

                foreach (MCScalar s in localScalarList)
                {
                    pOrgScalarList.Add(s.getCopy());
                }


                this.dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }

        }

        /// <summary>
        /// Drops the local edits. The dialog result still tells the caller whether Apply wrote
        /// anything back.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation() == true)
                    return;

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
        /// Hands the local objects themselves, not copies, to the caller's lists, since the dialog
        /// ends here.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation() == true)
                    return;

                this.pOrgFctList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgScalarList.Clear();

                foreach (MCFct f in localFctList)
                {
                    pOrgFctList.Add(f);
                }

                foreach (MCMat m in localMatList)
                {
                    pOrgMatList.Add(m);
                }

                foreach (MCScalar s in localScalarList)
                {
                    pOrgScalarList.Add(s);
                }

                // Clearing only empties the local lists; the objects now belong to the caller's
                // lists.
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

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                // F1 opens the help file at its keyword index for this topic.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm",
                                                   System.Windows.Forms.HelpNavigator.KeywordIndex,
                                                   "Polynomdivision");

                return;
            }

            // Escape takes the same path as the Cancel button, including the running-task check.
            if (e.Key == Key.Escape)
                buttonCancel_Click(sender, null);
        }

        /// <summary>
        /// Also runs when the window is closed by the title bar or through Cancel and OK. A running
        /// division vetoes the close unless the user cancels it, and an earlier Apply turns the
        /// result into true.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (this.questionForCancellation() == true)
                {
                    e.Cancel = true;
                    return;
                }

                if (this.dialogDataChanged == true)
                    this.DialogResult = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
    }
}
