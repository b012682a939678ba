/*
 * A dialog for defining or editing one named scalar from a typed expression, a constant/variable
 * choice and a substitute flag. It evaluates the expression against its own copy of the caller's
 * scalar list. OK reads the inputs on the UI thread into an MCObjPassed, disables the dialog and
 * starts actionWorker as a task. The worker posts the object back through the Dispatcher to
 * showActionWorkerResult, which reports errors or validates the scalar and stores it in the
 * caller's list. Window_Closing then sets DialogResult to whether anything was stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Threading.Tasks;
using static MCAnalysis.MCExpression;


namespace MCAnalysis
{
    /// <summary>
    /// Interaction logic for MCWindowDefScalar.xaml
    /// </summary>
    public partial class MCWindowDefScalar : Window
    {
        /// <summary>
        /// Carries the inputs to the background worker and its outcome back. The worker fills rc,
        /// excStr and mcScalar, and the UI thread reads them only after MCTask.waitForTask.
        /// </summary>
        private class MCObjPassed
        {
            /// <summary>
            /// Only NO_ERROR leads to storing a scalar. EXCEPTION gets its own message, and every
            /// other code, including CANCELLED_BY_USER, gets the generic error message.
            /// </summary>
            public enum RCCode
            {
                CANCELLED_BY_USER   = -3,
                EXCEPTION           = -2,
                UNDEF               = -1,
                NO_ERROR            = 0,
                NO_SCALAR           = 1,
            }

            public string name;
            public string fctStr;
            public MCScalar.MCScalarType scalarType;
            public bool substituteFlag;

            public MCScalar mcScalar;

            public MCObjPassed.RCCode rc;
            public string excStr;

            public MCObjPassed()
            {
                name = string.Empty;
                fctStr = string.Empty;
                scalarType = MCScalar.MCScalarType.CONSTANT;
                substituteFlag = false;

                mcScalar = null;

                // The worker sets rc to NO_ERROR as its first step, so UNDEF stays only if
                // actionWorker never ran.
                rc = MCObjPassed.RCCode.UNDEF;
                excStr = string.Empty;
            }
        }


        /// <summary>
        /// The caller's own lists. Only pOrgScalarList is changed, via placeMCScalarInList on
        /// success, while the matrix and function lists are passed along for validation and
        /// placement.
        /// </summary>
        List<MCScalar> pOrgScalarList;
        List<MCMat> pOrgMatList;
        List<MCFct> pOrgFctList;

        /// <summary>
        /// This working copy is what the worker evaluates against and what validationCheck checks
        /// the new scalar against.
        /// </summary>
        List<MCScalar> localScalarList;

        private Task? actionWorker_Task;

        private System.Windows.Input.Cursor orgCursor;
        /// <summary>
        /// True only while Window_Closing is running, so that showActionWorkerResult does not call
        /// Close on a window that is already closing.
        /// </summary>
        private volatile bool closeInProgress;
        /// <summary>
        /// Becomes DialogResult on closing. Once a scalar has been stored it stays true, so a later
        /// Cancel or Escape still reports the change.
        /// </summary>
        private bool dialogDataChanged;


        public MCWindowDefScalar(List<MCScalar>? pOSL, List<MCMat>? pOML, List<MCFct>? pOFL, string selectedName)
        {
            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            actionWorker_Task = null;
            orgCursor = this.Cursor;
            closeInProgress = false;
            dialogDataChanged = false;

            // These may be null. The scalar list is null-checked before copying, and the other two
            // are only passed on to MCVarious.
            pOrgScalarList = pOSL!;
            pOrgMatList = pOML!;
            pOrgFctList = pOFL!;

            // make a copy
            localScalarList = new List<MCScalar>();
            if (pOrgScalarList != null)
            {
                foreach (MCScalar scalar in pOrgScalarList)
                {
                    // Each entry is added through getCopy, so the dialog's list holds objects
                    // obtained from getCopy rather than the caller's own references.
                    localScalarList.Add(scalar.getCopy());
                }
            }

            textBoxName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxValue.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxValue.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            radioButtonConst.IsChecked = true;
            checkBoxSubstitute.IsChecked = false;

            // Preselection uses an exact, case-sensitive name match. If no scalar matches, the
            // fields keep their defaults of constant and no substitution.
            if (selectedName.Length > 0)
            {
                MCScalar? scalar = localScalarList.Find(x => string.Compare(x.name, selectedName) == 0);
                if (scalar != null)
                {
                    fillData(scalar);
                }
            }

            textBoxName.textBox.Focus();
        }


        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, string.Empty);
        }


        private void fillData(MCScalar mcScalar)
        {
            textBoxName.Text = mcScalar.name;
            textBoxValue.Text = mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
            // Only CONSTANT and VARIABLE set a radio button; any other type leaves the default
            // constant selection in place.
            if (mcScalar.scalarType == MCScalar.MCScalarType.CONSTANT)
                radioButtonConst.IsChecked = true;
            else if (mcScalar.scalarType == MCScalar.MCScalarType.VARIABLE)
                radioButtonVar.IsChecked = true;
            checkBoxSubstitute.IsChecked = mcScalar.substituteFlag;
        }

        /// <summary>
        /// Besides toggling the inputs and the wait cursor, this resets MCTask's cancellation
        /// source. Because it runs before each task starts, every task gets a fresh token.
        /// </summary>
        private void dialogIsEnabled(Boolean isEn)
        {
            textBoxName!.IsEnabled = isEn;
            textBoxValue!.IsEnabled = isEn;
            groupBoxScalarType!.IsEnabled = isEn;
            groupBoxSubstitute!.IsEnabled = isEn;
            this.Cursor = (isEn == true) ? orgCursor! : System.Windows.Input.Cursors.Wait;

            MCTask.resetCtsAndToken();
        }

        private bool questionForCancellation()
        {
            // Callers treat true as "stop here": OK and Cancel return without acting, and
            // Window_Closing cancels the close.
            return MCTask.questionForCancellation(actionWorker_Task!);
        }

        // -------------------------------------------- diplay and action worker -------------------------------

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                MCObjPassed objPassed = new MCObjPassed();
                // All control values are read here on the UI thread because the worker must not
                // touch controls. A failure while preparing the strings lands in the catch block
                // below.
                objPassed.name = getPreparedNameString(textBoxName.Text);
                objPassed.fctStr = prepareForProcessing(textBoxValue.Text);
                objPassed.scalarType = (radioButtonVar.IsChecked == true) ? MCScalar.MCScalarType.VARIABLE : MCScalar.MCScalarType.CONSTANT;
                objPassed.substituteFlag = (checkBoxSubstitute.IsChecked == true) ? true : false;

                // Disabling the dialog also resets the token, so the StartNew call below uses the
                // new one.
                dialogIsEnabled(false);

                actionWorker_Task = Task.Factory.StartNew(() => actionWorker(objPassed), MCTask.cancellationToken!);
            }
            catch (Exception exc)
            {
                // The dialog may already be disabled when StartNew fails, so it is re-enabled
                // before the message is shown.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }


        /// <summary>
        /// Delegate type needed for Dispatcher.BeginInvoke to marshal the worker's result back onto
        /// the UI thread.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);
        private void showActionWorkerResult(MCObjPassed objPassed)
        {
            try
            {
                // This runs on the UI thread after the worker has posted its result. If the wait
                // reports failure, the dialog is re-enabled and nothing else is shown.
                Boolean rc1 = MCTask.waitForTask(actionWorker_Task!, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);
                dialogIsEnabled(true);

                if (!rc1)
                {
                    return;
                }

                MCObjPassed.RCCode localRC = objPassed.rc;
                if (localRC == MCObjPassed.RCCode.EXCEPTION)
                {
                    MessageBox.Show("Exception aufgetreten!\r\n" + "\n" + "rc = [" + localRC.ToString() + "]" + "\r\n[" + objPassed.excStr + "]", "Fehler");
                }
                else if (localRC != MCObjPassed.RCCode.NO_ERROR)
                {
                    // Covers NO_SCALAR, CANCELLED_BY_USER and UNDEF, and shows excStr below the
                    // code.
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n" + "\n" + "rc = [" + localRC.ToString() + "]" + "\r\n" + objPassed.excStr, "Fehler aufgetreten!");
                }
                else
                {
                    // Everything OK
                    MCScalar? newScalar = objPassed.mcScalar;
                    // Validation checks the new scalar against the dialog's copy, but placement
                    // writes into the caller's original list.
                    if (MCVarious.validationCheck(localScalarList, pOrgMatList, pOrgFctList, newScalar!))
                    {
                        MCVarious.placeMCScalarInList(pOrgScalarList, pOrgMatList, pOrgFctList, newScalar!);
                        dialogDataChanged = true; // in case of later Cancel
                        // While Window_Closing is running the window is already closing. In that
                        // case only dialogDataChanged is set, and Window_Closing then reads it
                        // into DialogResult.
                        if (!closeInProgress)
                        {
                            // closing not by cancel
                            localScalarList.Clear();
                            // Closing raises Window_Closing, which sets DialogResult to true from
                            // dialogDataChanged.
                            this.Close();
                        }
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
        /// Worker is supposed to run in background.
        /// Do not try to access objects on the caller's thread in order to avoid useless locks!
        /// </summary>
        private void actionWorker(object obj_para)
        {
            MCObjPassed objPassed = (MCObjPassed)obj_para;
            try
            {
                objPassed.rc = MCObjPassed.RCCode.NO_ERROR;

                // evaluate
                MCExpressionEval localEE = new MCExpressionEval(localScalarList, null, null);
                MCSymTab symTab = localEE.eval(objPassed.fctStr);
                switch (symTab.id)
                {
                    case MCSymTab.MCExprId.MCScalar:
                    {
                        // The evaluated result is copied and then stamped with the user's name,
                        // type and substitute flag. The prepared expression text is also kept as
                        // str_value.
                        MCScalar? scalar = symTab.mcScalar.getCopy();
                        scalar.name = objPassed.name;
                        scalar.str_value = objPassed.fctStr;
                        scalar.scalarType = objPassed.scalarType;
                        scalar.substituteFlag = objPassed.substituteFlag;
                        objPassed.mcScalar = scalar;
                        break;
                    }
            
                    default:
                    {
                        // For example, an expression that evaluates to a matrix ends here with
                        // NO_SCALAR and no mcScalar set.
                        objPassed.excStr = "Das Berechnungsergebnis ist kein Skalar (id=[" + symTab.id.ToString() + "]) und konnte nicht zugewiesen werden!";
                        objPassed.rc = MCObjPassed.RCCode.NO_SCALAR;
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                objPassed.excStr = exc.Message;
                // A cancellation is reported as CANCELLED_BY_USER rather than EXCEPTION, though
                // both carry the exception message.
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? MCObjPassed.RCCode.CANCELLED_BY_USER : MCObjPassed.RCCode.EXCEPTION;
            }

            // The result is posted in every case, success or failure. BeginInvoke returns at once,
            // so the worker finishes without waiting on the UI thread.
            this.Dispatcher.BeginInvoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
        }

        // ----------------------------- key event handling -----------------------------------

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                // Clears the working copy before closing; the caller's lists keep whatever was
                // already stored.
                localScalarList.Clear();
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void textBoxName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with no modifier moves focus to the value field, and Enter there triggers OK.
            if (e.Key == Key.Enter && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                textBoxValue.textBox!.Focus();
            }
        }

        private void textBoxValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // The null event argument is never read by buttonOk_Click.
                this.buttonOk_Click(this, null!);
            }
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                // F1 opens the help file's keyword index at the topic for defining scalars.
                System.Windows.Forms.Help.ShowHelp(null!, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Skalare definieren");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape takes the same path as the Cancel button, including the cancellation
                // question.
                this.buttonCancel_Click(sender, null!);
            }
        }


        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Set before the question so that a result handled during it does not call Close
                // again.
                closeInProgress = true;
                if (questionForCancellation())
                {
                    e.Cancel = true;
                }
                else
                {
                    // The caller sees true only if at least one scalar was stored during this
                    // dialog's lifetime.
                    base.DialogResult = dialogDataChanged;
                }
                closeInProgress = false;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


    }


}
