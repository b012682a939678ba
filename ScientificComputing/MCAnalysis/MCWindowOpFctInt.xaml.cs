/*
 * A modal WPF dialog that integrates a function typed as text against a variable chosen from the
 * caller's scalars and abstract functions. It integrates either symbolically, with or without
 * bounds, or numerically. The constructor fills local working lists from the caller's scalar,
 * matrix and function lists, and the expression evaluator, the sub-dialogs and the result handling
 * all read and modify these lists. The action button runs getDataItem and validationCheck on the
 * UI thread, then starts a background task on a copy of the parameters; the task hands its result
 * object back through the Dispatcher to a show…Result method, which re-enables the dialog,
 * restores any abstract function that was temporarily turned into a scalar, shows the result and
 * may store it under the target name. Apply copies the working objects into the caller's lists, OK
 * moves them there and Cancel discards them, and each of these actions first asks whether a
 * running task should be cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using O = System.Drawing;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOpFctInt.xaml
    /// </summary>
    public partial class MCWindowOpFctInt : System.Windows.Window
    {
        /// <summary>
        /// References to the caller's lists, held as given. They are only cleared and refilled by
        /// buttonApply_Click and buttonOk_Click; no other code in the dialog touches them.
        /// </summary>
        private List<MCScalar> pOrgScalarList;     /* Pointer to original scalar list         */
        private List<MCMat> pOrgMatList;           /* Pointer to original matrix list         */
        private List<MCFct> pOrgFctList;           /* Pointer to original MCFunction list     */
        /// <summary>
        /// Working lists filled in the constructor via getCopy(). All editing, bound evaluation,
        /// temporary variable swaps and result storage act on these lists until Apply or OK hands
        /// them over.
        /// </summary>
        private List<MCScalar> localScalarList;    /* Local working copy of scalar list       */
        private List<MCMat> localMatList;          /* Local working copy of matrix list       */
        private List<MCFct> localFctList;          /* Local working copy of MCFunction list   */

        /// <summary>
        /// Also read by buttonCancel_Click and Window_Closing to set DialogResult, so the caller
        /// learns of an applied change even when the window is left without OK.
        /// </summary>
        private bool dialogDataChanged;            /* true if apply-button is pressed */
        /// <summary>
        /// Set by both result handlers when the result has more than one row, shown by
        /// buttonViewResult_Click, and reset to null at the start of each new calculation.
        /// </summary>
        private MCMat mcMatResult;                 /* result of the calculation in case of a vector valued function or a differentiation */
        /// <summary>
        /// The main option element; at construction it seeds the numeric integration settings in
        /// mcIntParaForMethod.
        /// </summary>
        private MCOptions mcOpt;

        private MCExpressionEval mcExpressionEval;
        /// <summary>
        /// Numeric settings taken from the options at construction and edited in place by the
        /// numeric parameters dialog. getDataItem copies them into every new parameter set, so
        /// edits persist for all later calculations in this window.
        /// </summary>
        private MCIntegrationParameters mcIntParaForMethod;
        /// <summary>
        /// Parameters of the latest calculation, built by getDataItem. They outlive the worker,
        /// because the result handlers use them to undo the abstract function swap and
        /// buttonViewDataResult_Click needs the method.
        /// </summary>
        private MCIntegrationParameters mcLocalIntPara;

        /// <summary>
        /// Intermediate tables of the last numeric integration. The array is taken over only when
        /// the worker returns NO_ERROR and is cleared when a new calculation starts or input fails.
        /// </summary>
        private double[][,] numDataResultArray;
        /// <summary>
        /// Null until the first calculation of that kind; questionForCancellation passes them to
        /// MCTask to find out whether a calculation is still running.
        /// </summary>
        private System.Threading.Tasks.Task? numericActionWorker_Task;
        private System.Threading.Tasks.Task? symbolicActionWorker_Task;
        System.Windows.Input.Cursor orgCursor;        /* cursor against which the cursor is reset in case of an exception */

        /// <summary>
        /// Used with Dispatcher.Invoke so the numeric worker's result is handled on the UI thread.
        /// </summary>
        private delegate void showNumericActionWorkerResultDelegate(MCNumericObjPassed objPassed);
        /// <summary>
        /// Carries the input and output of one numeric run between the UI thread and the worker. rc
        /// starts as UNDEF and becomes the integration return code, or CANCELLED_BY_USER /
        /// EXCEPTION when the worker catches an exception; excStr is filled only in that case.
        /// </summary>
        private class MCNumericObjPassed
        {
            public MCIntegrationParameters? mcIntPara;
            public double[][,]? numDataResultArray;
            public MCMat? numResult;
            public MCIntegration.MCIntegrationReturnCode rc;
            public string? excStr;

            public MCNumericObjPassed()
            {
                mcIntPara = null;
                numDataResultArray = null;
                numResult = null;
                rc = MCIntegration.MCIntegrationReturnCode.UNDEF;
                excStr = String.Empty;
            }
        }
        /// <summary>
        /// Used with Dispatcher.Invoke so the symbolic worker's result is handled on the UI thread.
        /// </summary>
        private delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);
        /// <summary>
        /// Carries the input and output of one symbolic run. The worker sets the scalar result when
        /// the simplified integrand is a scalar, or the vector result when it is a vector. rcList
        /// receives one code per integrated component (one for a scalar), plus CANCELLED_BY_USER or
        /// EXCEPTION when an exception is caught.
        /// </summary>
        private class MCSymbolicObjPassed
        {
            public MCIntegrationParameters? mcIntPara;
            public MCIntegrationResult? mcIntegrationScalarResult;
            public MCMat? mcIntegrationVectorResult;
            public List<MCIntegration.MCIntegrationReturnCode> rcList;
            public string? excStr;

            public MCSymbolicObjPassed()
            {
                mcIntPara = null;
                mcIntegrationScalarResult = null;
                mcIntegrationVectorResult = null;
                rcList = new List<MCIntegration.MCIntegrationReturnCode>();
                excStr = String.Empty;
            }
        }

        /// <summary>
        /// Builds the dialog around the caller's three lists. A null list leaves its working list
        /// empty.
        /// </summary>
        public MCWindowOpFctInt(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            Uri uri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(uri);

            // With both task fields null, questionForCancellation finds nothing to cancel before
            // the first calculation.
            numericActionWorker_Task = null;
            symbolicActionWorker_Task = null;
            // Saved so dialogIsEnabled(true) and the failed-input path can restore the cursor
            // after the wait cursor.
            this.orgCursor = this.Cursor;
            mcOpt = MCOptions.getMainOptionElement();

            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;

            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();

            this.dialogDataChanged = false;
            this.mcMatResult = null;

            // Numeric defaults come from the options once; later changes go through
            // buttonNumericParameters_Click.
            this.mcIntParaForMethod = new MCIntegrationParameters();
            this.mcIntParaForMethod.getNumericsFromOptions(this.mcOpt);
            this.mcLocalIntPara = null;

            this.numDataResultArray = null;

            this.textBoxFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            this.textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            // Default target name; results are stored in the working lists under whatever name
            // this box holds, and nothing is stored when it is empty.
            this.textBoxTarget.Text = "I_Fct";

            this.textBoxLowerBound.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxLowerBound.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            this.textBoxUpperBound.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxUpperBound.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // Each element goes into the working list through getCopy(); the three lists are
            // filled independently, so a null list only skips its own loop.
            if (this.pOrgScalarList != null)
            {
                foreach (MCScalar s in this.pOrgScalarList)
                {
                    this.localScalarList.Add(s.getCopy());
                }
            }
            if (this.pOrgFctList != null)
            {
                foreach (MCFct f in this.pOrgFctList)
                {
                    this.localFctList.Add(f.getCopy());
                }
            }
            if (this.pOrgMatList != null)
            {
                foreach (MCMat m in this.pOrgMatList)
                {
                    this.localMatList.Add(m.getCopy());
                }
            }

            // The result widgets stay hidden until a result handler makes the ones matching the
            // result kind visible.
            this.labelEqualResult.Visibility = Visibility.Hidden;
            this.buttonViewResult.Visibility = Visibility.Hidden;
            this.buttonViewDataResult.Visibility = Visibility.Hidden;
            this.labelViewResult.Visibility = Visibility.Hidden;
            this.textBoxIntegral.Text = string.Empty;

            /* handover of scalars list, mat list and fct list */
            this.mcExpressionEval = new MCExpressionEval(this.localScalarList, this.localMatList, this.localFctList);
        }

        /// <summary>
        /// Shortcut for the shared exception message box, with an empty trailing text.
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, string.Empty);
        }

        /// <summary>
        /// Index 0 is the "&lt;keine Auswahl&gt;" placeholder added by fillComboBoxen, so both
        /// boxes start with nothing chosen, and comboBoxFct_SelectionChanged ignores it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.fillComboBoxen();
                this.comboBoxVariable.SelectedIndex = 0;
                this.comboBoxFct.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Rebuilds both combo boxes from the working lists while keeping the current selections
        /// and the integrand text. It is called after every change that can add or rename symbols.
        /// </summary>
        private void fillComboBoxen()
        {
            // Saved because reselecting an entry in comboBoxFct can fire
            // comboBoxFct_SelectionChanged, which overwrites textBoxFct with that function's
            // definition; restoring the text at the end keeps the user's edits.
            string inputStr = this.textBoxFct.Text;
            string varSelItem = this.comboBoxVariable.SelectedItem?.ToString() ?? String.Empty;
            string fctSelItem = this.comboBoxFct.SelectedItem?.ToString() ?? String.Empty;

            this.comboBoxVariable.Items.Clear();
            this.comboBoxFct.Items.Clear();

            // The placeholder always sits at index 0; the handlers and Window_Loaded rely on that
            // position.
            this.comboBoxVariable.Items.Add("<keine Auswahl>");
            this.comboBoxFct.Items.Add("<keine Auswahl>");

            foreach (MCScalar s in this.localScalarList)
            {
                this.comboBoxVariable.Items.Add(s.name);
            }

            // IS_ABSTRACT functions are offered as integration variables and DO_SUBSTITUTE
            // functions as integrands; functions with any other flag appear in neither box.
            foreach (MCFct f in this.localFctList)
            {
                if (f.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    this.comboBoxVariable.Items.Add(f.name);
                }
                else if (f.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                {
                    this.comboBoxFct.Items.Add(f.name);
                }
            }

            // The old selections are restored by their text, so an entry keeps its selection even
            // though the items were rebuilt.
            this.comboBoxVariable.SelectedItem = varSelItem;
            this.comboBoxFct.SelectedItem = fctSelItem;

            this.textBoxFct.Text = inputStr;
        }

        /// <summary>
        /// Copies the definition string of the chosen function into textBoxFct. Index 0
        /// (placeholder) and -1 (nothing) leave the text unchanged.
        /// </summary>
        private void comboBoxFct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if ((this.comboBoxFct.SelectedIndex > 0) && (this.comboBoxFct.SelectedItem != null))
                {
                    string fctName = this.comboBoxFct.SelectedItem.ToString() ?? String.Empty;
                    // The first working function whose name matches exactly, compared as
                    // case-sensitive strings.
                    MCFct? f = this.localFctList.Find(delegate (MCFct x) { return (String.Compare(x.name, fctName) == 0); });
                    if (f == null)
                    {
                        System.Windows.MessageBox.Show("Die ausgewählte Funktion konnte nicht gefunden werden!", "Datenfehler!");
                        return;
                    }

                    this.textBoxFct.Text = f.fctStr;
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
                return;
            }
        }

        private void comboBoxFct_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click reloads the chosen function's definition and so discards edits made
            // in textBoxFct; the null event args are not used by the handler.
            this.comboBoxFct_SelectionChanged(sender, null);
        }

        /// <summary>
        /// Opens the function editor when the variable box text names a working function, and
        /// otherwise the scalar editor under that name. A confirmed editor refreshes the boxes so
        /// new or renamed symbols appear.
        /// </summary>
        private void comboBoxVariable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    return;             /* cancelled by user */
                }

                // Text rather than SelectedItem, so the placeholder text or any other shown string
                // is passed on as the name.
                string name = this.comboBoxVariable.Text;
                System.Windows.Window? tmp = null;

                MCFct? f = this.localFctList.Find(delegate (MCFct x) { return (String.Compare(x.name, name) == 0); });
                if (f != null)
                {
                    tmp = new MCWindowDefFct(this.localScalarList, this.localMatList, this.localFctList, name);
                }
                else
                {
                    tmp = new MCWindowDefScalar(this.localScalarList, this.localMatList, this.localFctList, name);
                }

                if (tmp != null)
                {
                    if (tmp.ShowDialog() == true)
                    {
                        this.fillComboBoxen();
                    }
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /* at least at integration with bounds (numeric or symbolic) it may be sensible to show the lower and upper bound in this.labelIntegral */
        private void fillLabelIntegral(MCIntegrationParameters cp)
        {
            /* always show the original function in this.labelIntegral, because this.textBoxFct may be altered in various ways */
            MCOptions mcOptLocal = MCOptions.getMainOptionElement();

            // Uses the parameters' function, not textBoxFct, with the integrand cut to 32
            // characters by limitedOnEPSL. For example, a definite integral of sin(x) over x from
            // 0 to 1 shows as "Int(sin(x),x)[0,1] =", and without bounds as "Int(sin(x),x) =".
            if (cp.isBestimmt == true)
            {
                this.labelIntegral.Content = "Int(" + MCExpression.limitedOnEPSL(cp.mcFct.fctStr, 32) + "," + cp.variable.name + ")[" + cp.a.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, true) + "," + cp.b.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, true) + "] =";
            }
            else
            {
                this.labelIntegral.Content = "Int(" + MCExpression.limitedOnEPSL(cp.mcFct.fctStr, 32) + "," + cp.variable.name + ") =";
            }
        }

        /// <summary>
        /// Builds a fresh parameter set from the inputs and collects every error into one message
        /// instead of stopping at the first; it returns true only when none occurred. When the
        /// variable is an abstract function, it removes that function from localFctList and adds an
        /// INTERMEDIATE real scalar of the same name to localScalarList. cp is assigned even on
        /// failure, so callers must undo the swap with transferBackAbstractFct in every outcome.
        /// </summary>
        private bool getDataItem(out MCIntegrationParameters cp)
        {
            string errMsgStr = string.Empty;
            MCSymTab? value = null;

            string strVal;
            int noOfBoundsNotToUse = 0;

            cp = new MCIntegrationParameters();
            // Takes the numeric part from mcIntParaForMethod, so settings from the numeric
            // parameters dialog apply to this calculation.
            cp.getNumericOptionParametersFrom(this.mcIntParaForMethod);           /* get original backup of part of numeric parameters */

            // The integrand is wrapped in a function named "IntFct" after prepareForProcessing.
            cp.mcFct = new MCFct("IntFct", MCExpression.prepareForProcessing(this.textBoxFct.Text));

            string varName = this.comboBoxVariable.SelectedItem?.ToString() ?? String.Empty;
            // Scalars are searched first; a function with the same name is only considered when no
            // scalar matches.
            cp.variable = this.localScalarList.Find(delegate (MCScalar x) { return (String.Compare(x.name, varName) == 0); });
            if (cp.variable == null)
            {
                cp.mcAbFct = this.localFctList.Find(delegate (MCFct x) { return (String.Compare(x.name, varName) == 0); });
                if (cp.mcAbFct == null)
                {
                    errMsgStr += "- ungültige oder keine Variable ausgewählt.\r\n";
                }
                else
                {
                    // The swap makes the abstract function usable as an ordinary integration
                    // variable while the calculation runs.
                    this.localFctList.Remove(cp.mcAbFct);
                    cp.variable = new MCScalar(varName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    this.localScalarList.Add(cp.variable);
                }
            }

            // cp.variable is the element of localScalarList itself, so setToUsableVariable changes
            // the working scalar, and the change stays there after the calculation.
            if (cp.variable?.isFixValue() == true)  /* integration variable must not be a constant */
            {
                cp.variable.setToUsableVariable();
            }

            // Lower bound: evaluated with the dialog's evaluator, so symbols of the working lists
            // may appear; it must be a real scalar, and its copy keeps the entered text through
            // assignStrValue. An empty field counts as an unused bound and is an error only for
            // numeric integration.
            strVal = MCExpression.prepareForProcessing(this.textBoxLowerBound.Text);
            if (strVal.Length > 0)
            {
                try
                {
                    value = mcExpressionEval.eval(strVal);
                    if (value.isRealScalar() == false)
                    {
                        errMsgStr += "- untere Grenze ist kein reeller Skalar.\r\n";
                    }
                    else
                    {
                        cp.a = value.mcScalar.getCopy();
                        cp.a.str_value = MCIntegrationParameters.assignStrValue(strVal);
                    }
                }
                catch
                {
                    errMsgStr += "- untere Grenze nicht lesbar.\r\n";
                }
            }
            else
            {
                if (checkBoxNumeric.IsChecked == true)    /* numeric integration was checked, but no lower bound set */
                {
                    errMsgStr += "- Es ist ein numerisches Verfahren angewählt, aber keine untere Grenze eingegeben.\r\n";
                }

                noOfBoundsNotToUse++;
            }

            // Upper bound, handled exactly like the lower bound.
            strVal = MCExpression.prepareForProcessing(this.textBoxUpperBound.Text);
            if (strVal.Length > 0)
            {
                try
                {
                    value = mcExpressionEval.eval(strVal);      /* local eval is used */
                    if (value.isRealScalar() == false)
                    {
                        errMsgStr += "- obere Grenze ist kein reeller Skalar.\r\n";
                    }
                    else
                    {
                        cp.b = value.mcScalar.getCopy();
                        cp.b.str_value = MCIntegrationParameters.assignStrValue(strVal);
                    }
                }
                catch
                {
                    errMsgStr += "- obere Grenze nicht lesbar.\r\n";
                }
            }
            else
            {
                if (checkBoxNumeric.IsChecked == true)      /* numeric integration was checked, but no upper bound set */
                {
                    errMsgStr += "- Es ist ein numerisches Verfahren angewählt, aber keine obere Grenze eingegeben.\r\n";
                }

                noOfBoundsNotToUse++;
            }

            // For symbolic integration the bound count decides the kind: no bounds gives an
            // indefinite integral and exactly one bound is an error. With two bounds isBestimmt
            // keeps the value from the new parameter set. Numeric integration keeps the method
            // copied from mcIntParaForMethod.
            if (checkBoxNumeric.IsChecked == false)
            {
                cp.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;

                if (noOfBoundsNotToUse == 1)
                {
                    errMsgStr += "- Es ist nicht klar, ob das Integral symbolisch mit oder ohne Grenzen berechnet werden soll! Es ist nur eine Grenze angegeben.\r\n";
                }
                else if (noOfBoundsNotToUse == 2)
                {
                    cp.isBestimmt = false;
                }
            }

            if (errMsgStr.Length > 0)
            {
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\nEs konnten nicht alle Felder fehlerfrei eingelesen werden! :\r\n\r\n" + errMsgStr, "Fehler");
            }

            return (errMsgStr.Length == 0);
        }

        /// <summary>
        /// Checks the finished parameter set and shows every problem in one message. The interval
        /// count must lie between 1 and 1024, the method must be valid, the integrand must be a
        /// non-empty DO_SUBSTITUTE function and a variable must exist. An exception is also
        /// reported and turns into false.
        /// </summary>
        private bool validationCheck(MCIntegrationParameters mcIntPara)
        {
            string errMsgStr = string.Empty;
            bool rc = true;

            try
            {
                if (mcIntPara.n < 1)
                {
                    errMsgStr += "- Die Anzahl der Intervalle ist zu klein! - das Minimum ist [" + ((int)1).ToString() + "].\r\n";
                }

                if (mcIntPara.n > 1024)
                {
                    errMsgStr += "- Die Anzahl der Intervalle ist zu groß!- das Maximum ist [" + ((int)1024).ToString() + "].\r\n";
                }

                if (mcIntPara.hasValidMethod() == false)
                {
                    errMsgStr += "- Fehler in der angewählten Integrationsmethode! - es wurde [" + mcIntPara.method.ToString() + "] angewählt.\r\n";
                }

                // The interval count is corrected to suit the method only when count and method
                // passed; the correction writes back into mcIntPara.n by reference.
                if (errMsgStr.Length == 0)
                {
                    MCIntegrationParameters.alterIntervalsToCorrectValue(mcIntPara.method, ref mcIntPara.n);
                }

                if ((mcIntPara.mcFct == null) || (mcIntPara.mcFct.fctStr.Length == 0) || (mcIntPara.mcFct.mcFctAbstract != MCFct.MCFctAbstract.DO_SUBSTITUTE))
                {
                    errMsgStr += "- Die Funktion ist ungültig!\r\n";
                }

                if (mcIntPara.variable == null)
                {
                    errMsgStr += "- Die angewählte Integrationsvariable ist ungültig!\r\n";
                }

                if (errMsgStr.Length > 0)
                {
                    System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errMsgStr, "Fehler");
                    rc = false;
                }
            }
            catch (Exception exc)
            {
                System.Windows.MessageBox.Show("Exception aufgetreten!\r\n\r\n[" + exc.Message + "]", "Fehler");
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// Undoes the swap made by getDataItem: the abstract function goes back to the end of
        /// localFctList, and the temporary scalar leaves localScalarList. Both fields are set to
        /// null, so a second call, or a call with null parameters, does nothing.
        /// </summary>
        private void transferBackAbstractFct(MCIntegrationParameters mcIntPara)
        {
            if (mcIntPara?.mcAbFct != null)
            {
                this.localFctList.Add(mcIntPara.mcAbFct);

                this.localScalarList.Remove(mcIntPara.variable);
                mcIntPara.mcAbFct = null;
                mcIntPara.variable = null;
            }
        }

        /// <summary>
        /// The dialog receives mcIntParaForMethod itself, so whatever it writes there is used by
        /// the next getDataItem.
        /// </summary>
        private void buttonNumericParameters_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    return;             /* cancelled by user */
                }

                MCWindowOpFctIntNumericParameters dlg = new MCWindowOpFctIntNumericParameters(this.mcIntParaForMethod);
                dlg.ShowDialog();

                /* return value dlg.DialogResult will not be used */
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
                return;
            }
        }

        /// <summary>
        /// Opens the function editor preset with the name chosen in comboBoxFct, which is the
        /// placeholder text when nothing is chosen, and refreshes the boxes when the editor is
        /// confirmed.
        /// </summary>
        private void buttonDefFct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    return;             /* cancelled by user */
                }

                string preName = this.comboBoxFct.SelectedItem?.ToString() ?? String.Empty;

                if (new MCWindowDefFct(this.localScalarList, this.localMatList, this.localFctList, preName)?.ShowDialog() == true)
                {
                    fillComboBoxen();
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Shows the stored matrix or vector result in the matrix editor, which works on the
        /// working lists; the window is disposed after it closes.
        /// </summary>
        private void buttonViewResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    return;             /* cancelled by user */
                }

                if (this.mcMatResult != null)
                {
                    MCWindowDefMatrixData dlg = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, this.mcMatResult);
                    dlg.ShowDialog();
                    dlg.Dispose();
                }
                else
                {
                    System.Windows.MessageBox.Show("Es liegen noch keine Daten vor!", "Hinweis!");
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Shows the intermediate tables of the last successful numeric run. mcLocalIntPara is
        /// always set when numDataResultArray is, because the array is only assigned after
        /// getDataItem has run.
        /// </summary>
        private void buttonViewDataResult_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                if (this.questionForCancellation())
                {
                    return;             /* cancelled by user */
                }

                // The null-conditional index means a missing array and a missing first table both
                // lead to the message that no data exist.
                if (this.numDataResultArray?[0] != null)
                {
                    if (this.mcLocalIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Romberg)
                    {
                        if (this.numDataResultArray[0].GetLength(0) != this.numDataResultArray[0].GetLength(1))     /* is triangle filled with stop of integration*/
                        {
                            System.Windows.MessageBox.Show("Die Daten des Romberg-Verfahrens können nicht angezeigt werden. Das Dreiecksschema ist noch nicht berechnet worden!", "Hinweis!");
                            return;
                        }
                    }

                    MCWindowOpFctIntNumericOverview dlg = new MCWindowOpFctIntNumericOverview(this.mcLocalIntPara, this.numDataResultArray);
                    dlg.ShowDialog();
                    dlg.Dispose();
                }
                else
                {
                    System.Windows.MessageBox.Show("Es liegen noch keine Daten einer numerischen Berechnung vor!", "Hinweis!");
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Only the two combo boxes and the numeric check box are locked, so the other buttons stay
        /// clickable during a calculation; that is why their handlers ask questionForCancellation
        /// first. Each call also resets the shared cancellation source in MCTask, so a task started
        /// right after dialogIsEnabled(false) gets a fresh token.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            this.comboBoxFct.IsEnabled = isEn;
            this.comboBoxVariable.IsEnabled = isEn;
            this.checkBoxNumeric.IsEnabled = isEn;

            this.Cursor = isEn == true ? this.orgCursor : System.Windows.Input.Cursors.Wait;

            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Asks about the numeric task first, then the symbolic one with its own question text. The
        /// || stops at the first true, and callers treat true as "abort the requested action".
        /// </summary>
        private bool questionForCancellation()
        {
            string nextInfoStr = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\nSoll die Berechnung abgebrochen werden?";
            return MCTask.questionForCancellation(this.numericActionWorker_Task, string.Empty) ||
                   MCTask.questionForCancellation(this.symbolicActionWorker_Task, nextInfoStr);
        }

        /// <summary>
        /// Starts a calculation: input is read and checked on the UI thread, the result area is
        /// reset, and a numeric or symbolic worker task is started. The worker reports back through
        /// the Dispatcher, and its result handler re-enables the dialog and restores the abstract
        /// function.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCOptions mcOptLocal = MCOptions.getMainOptionElement();

            try
            {
                if (this.questionForCancellation())
                {
                    return;             /* cancelled by user */
                }

                // out writes mcLocalIntPara even when reading fails, so the swap can be undone
                // below; validationCheck runs only after a successful read.
                if (getDataItem(out this.mcLocalIntPara) == false || validationCheck(this.mcLocalIntPara) == false)
                {
                    this.Cursor = this.orgCursor;
                    this.numDataResultArray = null;
                    transferBackAbstractFct(this.mcLocalIntPara);
                    return;
                }

                /* if exception was thrown, abstract functions are still in original state */
                this.mcMatResult = null;
                // Old results are dropped before the new run, so the view buttons cannot show data
                // from an earlier integral.
                this.numDataResultArray = null;
                this.fillLabelIntegral(this.mcLocalIntPara);

                this.labelEqualResult.Visibility = Visibility.Hidden;  /* both use the same frame */
                this.buttonViewResult.Visibility = Visibility.Hidden;  /* both use the same frame */
                this.buttonViewDataResult.Visibility = Visibility.Hidden;  /* both use the same frame */
                this.labelViewResult.Visibility = Visibility.Hidden;   /* both use the same frame */
                this.labelViewResult.Content = string.Empty;

                if (this.checkBoxNumeric.IsChecked == true)
                {
                    MCNumericObjPassed objPassed = new MCNumericObjPassed();
                    // The worker gets a copy, because the symbolic vector loop replaces mcFct for
                    // each component and must not alter mcLocalIntPara.
                    objPassed.mcIntPara = this.mcLocalIntPara.getCopy();

                    // Locking first also resets MCTask's token, so StartNew below receives a
                    // fresh, uncancelled token.
                    dialogIsEnabled(false);
                    this.numericActionWorker_Task = System.Threading.Tasks.Task.Factory.StartNew(() => numericActionWorker(objPassed), MCTask.cancellationToken);
                }
                else
                {
                    MCSymbolicObjPassed objPassed = new MCSymbolicObjPassed();
                    objPassed.mcIntPara = this.mcLocalIntPara.getCopy();

                    dialogIsEnabled(false);
                    this.symbolicActionWorker_Task = System.Threading.Tasks.Task.Factory.StartNew(() => symbolicActionWorker(objPassed), MCTask.cancellationToken);
                }
            }
            catch (Exception exc)
            {
                // Any exception while starting re-enables the dialog and puts the abstract
                // function back, because the result handler that normally does this will not run.
                dialogIsEnabled(true);
                this.transferBackAbstractFct(this.mcLocalIntPara);
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on the UI thread after the numeric worker. Re-enabling the dialog and undoing the
        /// abstract function swap happen first, so fillComboBoxen below sees the restored lists.
        /// </summary>
        private void showNumericActionWorkerResult(MCNumericObjPassed mcObjPassed)
        {
#pragma warning disable CS8602  // Dereference of a possibly null reference
            try
            {
                dialogIsEnabled(true);
                this.transferBackAbstractFct(this.mcLocalIntPara);

                MCOptions mcOptLocal = MCOptions.getMainOptionElement();

                if (mcObjPassed.rc == MCIntegration.MCIntegrationReturnCode.NO_ERROR)
                {
                    this.numDataResultArray = mcObjPassed.numDataResultArray;

                    // One row is shown as a scalar taken from m[0,0]; more rows become a matrix
                    // reachable through the view button. A result with zero rows shows nothing and
                    // just returns.
                    if (mcObjPassed.numResult.rows == 1)     /* is scalar result */
                    {
                        MCScalar mcScalarResult = new MCScalar(mcObjPassed.numResult.m[0, 0]);

                        this.textBoxIntegral.Text = mcScalarResult.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);

                        this.buttonViewDataResult.Visibility = Visibility.Visible;
                        this.labelEqualResult.Visibility = Visibility.Visible;
                        this.labelViewResult.Visibility = Visibility.Visible;
                        this.labelViewResult.Content = mcScalarResult.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);

                        // The scalar is stored under the target name only when
                        // MCVarious.validationCheck accepts it against the working lists;
                        // placeMCScalarInList puts it into the working scalar list.
                        if (this.textBoxTarget.Text.Length > 0)
                        {
                            mcScalarResult.name = this.textBoxTarget.Text;
                            if (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, mcScalarResult) == true)
                            {
                                MCVarious.placeMCScalarInList(this.localScalarList, this.localMatList, this.localFctList, mcScalarResult);
                                this.fillComboBoxen();
                            }
                        }
                    }
                    else if (mcObjPassed.numResult.rows > 1)    /* is matrix valued result */
                    {
                        MCMat mcMatResult = new MCMat(mcObjPassed.numResult);
                        this.mcMatResult = mcMatResult;

                        this.textBoxIntegral.Text = "Ergebnis ist ein" + (mcMatResult.isVector() == true ? " Vektor." : "e Matrix.");

                        this.buttonViewResult.Visibility = Visibility.Visible; /* both use the same frame */
                        this.buttonViewResult.Content = "num. Ergebnis...";     /* both use the same frame */
                        this.buttonViewDataResult.Visibility = Visibility.Visible;

                        // A matrix result is stored the same way, as a matrix under the target
                        // name.
                        if (this.textBoxTarget.Text.Length > 0)
                        {
                            mcMatResult.name = this.textBoxTarget.Text;
                            if (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, mcMatResult) == true)
                            {
                                MCVarious.placeMCMatInList(this.localScalarList, this.localMatList, this.localFctList, mcMatResult);
                                this.fillComboBoxen();
                            }
                        }
                    }

                    return;
                }

                // Any code other than NO_ERROR ends here: with no exception text only the code is
                // shown, otherwise both the text and the code.
                if ((mcObjPassed.excStr == null) || (mcObjPassed.excStr.Length == 0))
                {
                    System.Windows.MessageBox.Show("Numerische Integralberechnung kehrt mit Fehlercode zurück!\r\n[ rc = " + mcObjPassed.rc.ToString() + "]", "Fehler aufgetreten!");
                    return;
                }
                else
                {
                    System.Windows.MessageBox.Show("Exception aufgetreten!\r\n\r\n[" + mcObjPassed.excStr + "]\r\nrc=[" + mcObjPassed.rc.ToString() + "]", "Fehler");
                    return;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                return;
            }
#pragma warning restore CS8602  // Dereference of a possibly null reference
        }

        /// <summary>
        /// Runs on the UI thread after the symbolic worker and decides from rcList and the result
        /// fields what to show and store. Cancellation and exception are searched for in the whole
        /// list, so one failed vector component suppresses the whole vector result. Cases that end
        /// with doReturn false fall through to the generic error report at the end.
        /// </summary>
        private void showSymbolicActionWorkerResult(MCSymbolicObjPassed mcObjPassed)
        {
#pragma warning disable CS8602  // Dereference of a possibly null reference
            try
            {
                dialogIsEnabled(true);
                this.transferBackAbstractFct(this.mcLocalIntPara);

                MCOptions mcOptLocal = MCOptions.getMainOptionElement();

                bool doReturn = false;
                if (mcObjPassed.rcList.Contains(MCIntegration.MCIntegrationReturnCode.CANCELLED_BY_USER))    /* user has cancelled operation */
                {
                    System.Windows.MessageBox.Show("Symbolische Integralberechnung kehrt mit Fehlercode rc=[" + MCIntegration.MCIntegrationReturnCode.CANCELLED_BY_USER.ToString() + "] zurück!", "Fehler aufgetreten!");
                    return;
                }
                else if (mcObjPassed.rcList.Contains(MCIntegration.MCIntegrationReturnCode.EXCEPTION))        /* exception was thrown */
                {
                    System.Windows.MessageBox.Show("Symbolische Integralberechnung kehrt " + (mcObjPassed.mcIntegrationVectorResult != null ? "in mindestens einer Komponente " : String.Empty) + "mit Fehlercode rc=[" + MCIntegration.MCIntegrationReturnCode.EXCEPTION.ToString() + "] zurück!\r\n\n" + mcObjPassed.excStr, "Exception!", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                /* integral was scalar valued, i.e. [mcIntegrationScalarResult] is not null */
                if (mcObjPassed.mcIntegrationScalarResult != null)
                {
                    doReturn = true;

                    MCIntegrationResult? mcIntegrationScalarResult = mcObjPassed.mcIntegrationScalarResult;
                    // A definite integral shows the result with bounds inserted, an indefinite one
                    // the antiderivative; for a scalar only the first code in rcList counts.
                    string? resultStr = mcObjPassed.mcIntPara.isBestimmt == true ? mcIntegrationScalarResult?.bestimmtesIntegralResultStr : mcIntegrationScalarResult?.integralResultStr;
                    MCIntegration.MCIntegrationReturnCode retval = mcObjPassed.rcList.Count > 0 ? mcObjPassed.rcList[0] : MCIntegration.MCIntegrationReturnCode.UNDEF;
                    this.textBoxIntegral.Text = resultStr;

                    // The antiderivative was found but inserting the bounds gave a complex or
                    // invalid value. The antiderivative string is then stored as a function under
                    // the target name, even though a definite integral was asked for.
                    if (retval == MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR || retval == MCIntegration.MCIntegrationReturnCode.VALUE_NOT_VALID)     /* result string was generated but does not contain pure real scalar value */
                    {
                        MCFct f = new MCFct(this.textBoxTarget.Text, mcIntegrationScalarResult?.integralResultStr);
                        if (this.textBoxTarget.Text.Length > 0 && MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, f) == true)
                        {
                            MCVarious.placeMCFctInList(this.localScalarList, this.localMatList, this.localFctList, f);
                            this.fillComboBoxen();
                        }

                        if (retval == MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR)
                        {
                            System.Windows.MessageBox.Show("Das Integral konnte symbolisch nur als unbestimmtes Integral gelöst werden!\r\nDie Lösung des bestimmten Integral (mit eingesetzten Grenzen) liefert jedoch einen komplexen Wert, sodass kein reeller Zahlen-Wert als Ergebnis angegeben werden kann.\r\n\nrc = [" + retval.ToString() + "]");
                        }
                        else if (retval == MCIntegration.MCIntegrationReturnCode.VALUE_NOT_VALID)
                        {
                            System.Windows.MessageBox.Show("Das Integral konnte symbolisch nur als unbestimmtes Integral gelöst werden!\r\nDie Lösung des bestimmten Integral (mit eingesetzten Grenzen) liefert jedoch einen Fehler, sodass kein Zahlen-Wert angegeben werden kann.\r\n\nrc = [" + retval.ToString() + "]");
                        }
                    }
                    else if (retval == MCIntegration.MCIntegrationReturnCode.NO_ERROR || retval == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION)       /* result string was generated and contains pure scalar value or is fully or partially undefined */
                    {
                        if (retval == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION)
                        {
                            System.Windows.MessageBox.Show("Das Integral konnte symbolisch ganz oder teilweise nicht gelöst werden!\r\nDie Lösung beinhaltet daher noch unberechnete Integrale. Für bestimmte Integrale mit oberen und unteren Grenzen schafft im Allgemeinen eine numerische Integration Abhilfe!\r\n\nrc = [" + retval.ToString() + "]");
                        }

                        MCScalar ms = new MCScalar(mcIntegrationScalarResult?.resultValue);

                        if (mcObjPassed.mcIntPara.isBestimmt == true && retval == MCIntegration.MCIntegrationReturnCode.NO_ERROR)
                        {
                            this.labelEqualResult.Visibility = Visibility.Visible;   /* bestimmtes integral hat eingesetzte wertangaben: daher auch numerisches ergebnis in [this.labelEqualResult] und [this.labelViewResult] angeben */
                            this.labelViewResult.Visibility = Visibility.Visible;    /* bestimmtes integral hat eingesetzte wertangaben: daher auch numerisches ergebnis in [this.labelEqualResult] und [this.labelViewResult] angeben */
                            this.labelViewResult.Content = ms.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                        }


                        if (this.textBoxTarget.Text.Length > 0)
                        {
                            if (mcObjPassed.mcIntPara.isBestimmt == false)   /* if integral is to result in a term, definition in this.textBoxTarget is allowed */
                            {
                                MCFct mf = new MCFct(this.textBoxTarget.Text, resultStr);
                                if (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, mf) == true)
                                {
                                    MCVarious.placeMCFctInList(this.localScalarList, this.localMatList, this.localFctList, mf);
                                    this.fillComboBoxen();
                                }
                            }
                            /* skalarfunktion wg. berechnetem wert bei eingesetzten grenzen berechnet: */
                            else if (mcObjPassed.mcIntPara.isBestimmt == true && retval == MCIntegration.MCIntegrationReturnCode.NO_ERROR)
                            {
                                ms.name = this.textBoxTarget.Text;
                                if (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, ms) == true)
                                {
                                    MCVarious.placeMCScalarInList(this.localScalarList, this.localMatList, this.localFctList, ms);
                                    this.fillComboBoxen();
                                }
                            }
                        }
                    }
                    else        /* retval was an non defined error code */
                    {
                        // An unexpected code leads to the generic report listing all codes.
                        doReturn = false;
                    }
                }
                /* integral was vector valued, i.e. [mcIntegrationVectorResult] is not null */
                else if (mcObjPassed.mcIntegrationVectorResult != null)
                {
                    // The vector is kept when any component has one of the four usable codes, and
                    // one message per kind reports how many components are affected. For example,
                    // rcList [NO_ERROR, VALUE_NOT_VALID, NO_ERROR] stores the vector and shows a
                    // single message with "[1] Vektorkomponenten".
                    doReturn = true;

                    List<MCIntegration.MCIntegrationReturnCode> returnCodeList = mcObjPassed.rcList;
                    MCMat mcMatVectorResult = new MCMat(mcObjPassed.mcIntegrationVectorResult);

                    this.mcMatResult = mcMatVectorResult;

                    this.textBoxIntegral.Text = "Ergebnis ist ein" + (mcMatVectorResult.isVector() == true ? " Vektor." : "e Matrix.");

                    this.buttonViewResult.Visibility = Visibility.Visible;         /* both use the same frame */
                    this.buttonViewResult.Content = "sym. Ergebnis...";            /* both use the same frame */

                    if (returnCodeList.Contains(MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR) || returnCodeList.Contains(MCIntegration.MCIntegrationReturnCode.VALUE_NOT_VALID) || returnCodeList.Contains(MCIntegration.MCIntegrationReturnCode.NO_ERROR) || returnCodeList.Contains(MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION))
                    {
                        // The name is set even when the target box is empty, but the vector is
                        // only stored when the box has text.
                        mcMatVectorResult.name = this.textBoxTarget.Text;
                        if (this.textBoxTarget.Text.Length > 0 && MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, mcMatVectorResult) == true)
                        {
                            MCVarious.placeMCMatInList(this.localScalarList, this.localMatList, this.localFctList, mcMatVectorResult);
                            this.fillComboBoxen();
                        }

                        /* specify the retvals in more detail */
                        if (returnCodeList.Contains(MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR) == true)
                        {
                            System.Windows.MessageBox.Show("Das Integral konnte in [" + returnCodeList.Count(x => x == MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR).ToString() + "] Vektorkomponenten symbolisch nur als unbestimmtes Integral gelöst werden!\r\nDie Lösung des bestimmten Integral (mit eingesetzten Grenzen) liefert jedoch einen komplexen Wert, sodass kein reeller Zahlen-Wert als Ergebnis angegeben werden kann.\r\n\nrc = [" + MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR.ToString() + "]");
                        }
                        if (returnCodeList.Contains(MCIntegration.MCIntegrationReturnCode.VALUE_NOT_VALID) == true)
                        {
                            System.Windows.MessageBox.Show("Das Integral konnte in [" + returnCodeList.Count(x => x == MCIntegration.MCIntegrationReturnCode.VALUE_NOT_VALID).ToString() + "] Vektorkomponenten symbolisch nur als unbestimmtes Integral gelöst werden!\r\nDie Lösung des bestimmten Integral (mit eingesetzten Grenzen) liefert jedoch einen Fehler, sodass kein Zahlen-Wert angegeben werden kann.\r\n\nrc = [" + MCIntegration.MCIntegrationReturnCode.VALUE_NOT_VALID.ToString() + "]");
                        }
                        if (returnCodeList.Contains(MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION) == true)
                        {
                            System.Windows.MessageBox.Show("Das Integral konnte in [" + returnCodeList.Count(x => x == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION).ToString() + "] Vektorkomponenten symbolisch ganz oder teilweise nicht gelöst werden!\r\nDie Lösung beinhaltet daher noch unberechnete Integrale. Für bestimmte Integrale mit oberen und unteren Grenzen schafft im Allgemeinen eine numerische Integration Abhilfe!\r\n\nrc = [" + MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION.ToString() + "]");
                        }
                    }
                    else    /* return codes from integration computation doe not contain NO_ERROR or [MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR] (MCIntegrationReturnCode.VALUE_NOT_VALID, MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION)-codes */
                    {
                        doReturn = false;
                    }
                }

                // Also reached when neither result field was set and no exception occurred, for
                // example when the simplified integrand was neither scalar nor matrix. rcList is
                // then empty, excStr is still the empty string, and the message reports "[0]
                // Fehlercodes".
                if (doReturn == false)
                {
                    if (mcObjPassed.excStr == null || mcObjPassed.excStr.Length == 0)
                    {
                        string rcStr = string.Empty;
                        for (int i = 0; i < mcObjPassed.rcList.Count; i++)
                        {
                            rcStr += "\trc[" + i.ToString() + "] = " + mcObjPassed.rcList[i].ToString() + "\r\n";
                        }

                        System.Windows.MessageBox.Show("Symbolische Integralberechnung kehrt mit [" + mcObjPassed.rcList.Count.ToString() + "] Fehlercodes zurück!\r\n\r\n" + rcStr, "Fehler aufgetreten!");
                        return;
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Exception aufgetreten!\r\n\r\n" + mcObjPassed.excStr + "\r\n", "Fehler");
                        return;
                    }
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
#pragma warning restore CS8602  // Dereference of a possibly null reference
        }

        /// <summary>
        /// Runs on a pool thread. It refreshes the evaluator's symbols from the working lists,
        /// since symbols may have been added after construction, and then integrates into the
        /// passed object's output fields. Exceptions are caught, so the Dispatcher call at the end
        /// is always reached.
        /// </summary>
        private void numericActionWorker(object obj_para)
        {
#pragma warning disable CS8600 // Converting null literal or possible null value to non-nullable type.
            MCNumericObjPassed workerObjPassed = (MCNumericObjPassed)obj_para;
#pragma warning restore CS8600 // Converting null literal or possible null value to non-nullable type.

            try
            {
                this.mcExpressionEval.fillSymbolList(this.localScalarList, this.localMatList, this.localFctList);
                workerObjPassed.rc = MCIntegration.doNumericIntegration(this.mcExpressionEval, workerObjPassed.mcIntPara, out workerObjPassed.numDataResultArray, out workerObjPassed.numResult);
            }
            catch (Exception exc)
            {
                // An OperationCanceledException raised through MCTask's token becomes
                // CANCELLED_BY_USER, and any other exception becomes EXCEPTION.
                workerObjPassed.rc = MCTask.isOperationCanceledException(exc) == true ? MCIntegration.MCIntegrationReturnCode.CANCELLED_BY_USER : MCIntegration.MCIntegrationReturnCode.EXCEPTION;
                workerObjPassed.excStr = exc.Message;
            }

            // Invoke blocks the worker until the UI handler has finished, so the task counts as
            // running until the result is shown.
            this.Dispatcher.Invoke(new showNumericActionWorkerResultDelegate(showNumericActionWorkerResult), workerObjPassed);
        }

        /// <summary>
        /// Runs on a pool thread. It simplifies the integrand to find out whether it is a scalar or
        /// a vector, then integrates the scalar once or each vector component separately, one
        /// return code per component. A non-vector matrix or any other exception adds one code to
        /// rcList; codes of components finished before it stay in the list.
        /// </summary>
        private void symbolicActionWorker(object obj_para)
        {
#pragma warning disable CS8600 // Converting null literal or possible null value to non-nullable type.
            MCSymbolicObjPassed workerObjPassed = (MCSymbolicObjPassed)obj_para;
#pragma warning restore CS8600 // Converting null literal or possible null value to non-nullable type.

            try
            {
                this.mcExpressionEval.fillSymbolList(this.localScalarList, this.localMatList, this.localFctList);

                /* assure that (trans) is recognized clearly! (this.simplify would not occur and [integrate(x, x). (x^2+1)] would mean [integrate(x, x. (x^2+1)]) */
                MCSymTab simpleMcSymTab = new MCExpressionSimplify(this.mcExpressionEval).simplify(workerObjPassed.mcIntPara.mcFct.fctStr);
                MCIntegration.MCIntegrationReturnCode rc;

                /* scalar result, i.e. [mcIntegrationScalarResult] is not null */
                if (simpleMcSymTab.isScalar() == true)
                {
                    // The scalar integral fills mcIntegrationScalarResult and adds exactly one
                    // code.
                    rc = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(this.mcExpressionEval), workerObjPassed.mcIntPara, out workerObjPassed.mcIntegrationScalarResult);
                    workerObjPassed.rcList.Add(rc);

                    /* return values are in [workerObjPassed] */
                }
                /* vector-based result, i.e. [mcIntegrationVectorResult] is not null */
                else if (simpleMcSymTab.isMatrix() == true)
                {
                    // A matrix that is not a vector cannot be integrated; the exception sends it
                    // to the catch block as EXCEPTION, with the function text cut to 64
                    // characters.
                    if (simpleMcSymTab.mcMat.isVector() == false)
                    {
                        throw new Exception("Die Integrations-Funktion [" + MCExpression.limitedOnEPSL(workerObjPassed.mcIntPara.mcFct.fctStr, 64) + "] liefert eine Matrix (und keinen Vektor oder eine Skalar-Funktion) und kann nicht integriert werden!\r\n");
                    }

                    // The result vector has the source's shape and is pre-filled by emptyFill
                    // before any component is written.
                    workerObjPassed.mcIntegrationVectorResult = new MCMat(String.Empty, simpleMcSymTab.mcMat.rows, simpleMcSymTab.mcMat.columns, simpleMcSymTab.mcMat.is3dVector);
                    MCMat.emptyFill(workerObjPassed.mcIntegrationVectorResult);

                    // A 3d vector always contributes 3 components, whatever its row count says.
                    int noOfRows = simpleMcSymTab.mcMat.is3dVector == true ? 3 : simpleMcSymTab.mcMat.rows;
                    MCExpressionPlausibility mcExpressionPlausibility = new MCExpressionPlausibility(this.mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.INTEGRATION);

                    for (int i = 0; i < noOfRows; i++)    /* MCExpressionIntegration (und alle Integrations-Algorithmen) sind thread-sicher, da nur die globalen Symboltabellen darin durchsucht werden, beim Algorithmus selbst aber lokale Variablen verwendet werden! */
                    {
                        // Each component is turned back into a display-precision string, checked
                        // by the integration plausibility rules and installed as "IntegrationFct"
                        // in the copied parameters, replacing the previous component's function.
                        workerObjPassed.mcIntPara.mcFct = new MCFct("IntegrationFct", mcExpressionPlausibility.checkPlausibility(simpleMcSymTab.mcMat.m[i, 0].getStringValue(MCOptions.MCPrecision.DISPLAY)));
                        rc = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(this.mcExpressionEval), workerObjPassed.mcIntPara, out MCIntegrationResult it);
                        // The component's value and its shown string are stored separately; the
                        // string follows the same definite or indefinite choice as in the scalar
                        // case.
                        workerObjPassed.mcIntegrationVectorResult.m[i, 0] = it.resultValue;
                        workerObjPassed.mcIntegrationVectorResult.m[i, 0].str_value = (workerObjPassed.mcIntPara.isBestimmt == true ? it.bestimmtesIntegralResultStr : it.integralResultStr);
                        workerObjPassed.rcList.Add(rc);
                    }
                }
            }
            catch (Exception exc)
            {
                workerObjPassed.rcList.Add(MCTask.isOperationCanceledException(exc) == true ? MCIntegration.MCIntegrationReturnCode.CANCELLED_BY_USER : MCIntegration.MCIntegrationReturnCode.EXCEPTION);
                workerObjPassed.excStr = exc.Message;

                /* no return values in [workerObjPassed] but in [workerObjPassed.rcList] (and possibly in [workerObjPassed.excStr]), otherwise [workerObjPassed.rcList] contains MCIntegrationReturnCode.NO_ERROR */
            }

            this.Dispatcher.Invoke(new showSymbolicActionWorkerResultDelegate(showSymbolicActionWorkerResult), workerObjPassed);
        }

        /// <summary>
        /// Replaces the contents of the caller's lists with getCopy() of each working object, while
        /// the dialog keeps working on its own objects. The flag makes a later Cancel or close
        /// still report a change.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    return;             /* cancelled by user */
                }

                this.pOrgFctList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgScalarList.Clear();

                foreach (MCFct f in this.localFctList)
                {
                    this.pOrgFctList.Add(f.getCopy());
                }
                foreach (MCMat m in this.localMatList)
                {
                    this.pOrgMatList.Add(m.getCopy());
                }
                foreach (MCScalar s in this.localScalarList)
                {
                    this.pOrgScalarList.Add(s.getCopy());
                }

                this.dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Throws away the working lists and closes. DialogResult reflects whether Apply was
        /// pressed, so applied data count as changed even when leaving by Cancel.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    return;             /* cancelled by user */
                }

                /* working copies of lists localScalarList, localMatList and localFctList are deserted */
                this.localFctList.Clear();
                this.localMatList.Clear();
                this.localScalarList.Clear();

                this.DialogResult = this.dialogDataChanged;
                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Hands the working objects themselves to the caller's lists, without copying. The working
        /// lists are then cleared, which empties only the lists, so the objects remain held by the
        /// caller's lists alone.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    return;             /* cancelled by user */
                }

                this.pOrgFctList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgScalarList.Clear();

                /* working copies of MCScalars, MCMats and MCFcts are passed back to origin lists by desertion of local working copies (instead of creating of deep copies) */
                foreach (MCFct f in this.localFctList)
                {
                    this.pOrgFctList.Add(f);
                }
                foreach (MCMat m in this.localMatList)
                {
                    this.pOrgMatList.Add(m);
                }
                foreach (MCScalar s in this.localScalarList)
                {
                    this.pOrgScalarList.Add(s);
                }

                /* deses working copy of MCScalars, MCMats and MCFcts now */
                this.localFctList.Clear();
                this.localMatList.Clear();
                this.localScalarList.Clear();

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// F1 opens the help file's keyword index at "Integrieren"; Escape acts like the Cancel
        /// button.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null/* or other control that has associated HelpProvider component */, "MCAnaHelp.chm", HelpNavigator.KeywordIndex, "Integrieren");
            }
            else if (e.Key == Key.Escape)
            {
                this.buttonCancel_Click(sender, null);
                return;
            }
        }

        /// <summary>
        /// Vetoes the close while a calculation runs and the user does not want to leave.
        /// Otherwise, when Apply was pressed earlier, DialogResult is set to true so even closing
        /// by the title bar reports the change.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                {
                    e.Cancel = true;
                    return;             /* cancelled by user */
                }

                /* if this.dialogDataChanged is true, copy original values in working-copies are made by apply-button */
                if (this.dialogDataChanged == true)
                {
                    this.DialogResult = true;
                }
                return;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
    }
}
