/*
 * Lets the user find zeros of a function with one of six numeric methods, working on copies of the
 * caller's scalar, matrix and function lists. The constructor fills these local lists and reads
 * the method parameters from the options. buttonAction_Click checks the inputs through
 * getAndCheckParameters and starts numericActionWorker on a Task. The worker calls
 * MCZeroDetection.getZeroIntersections and hands its results back to the UI thread through
 * Dispatcher.Invoke to showNumericActionWorkerResult, which shows the result and stores it
 * locally. Apply and OK write the local lists back to the caller, and every handler first returns
 * early when questionForCancellation reports true for the running task.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace MCAnalysis
{
    public partial class MCWindowOpFctNullstellen : Window
    {
        /// <summary>
        /// The caller's lists. The constructor only reads them, and only buttonApply_Click and
        /// buttonOk_Click write into them.
        /// </summary>
        private List<MCScalar> pOrgScalarList = null;                 // Original-Data
        private List<MCMat> pOrgMatList = null;                       // Original-Data
        private List<MCFct> pOrgFctList = null;                       // Original-Data
        /// <summary>
        /// Working lists that every sub-dialog, the expression evaluator and the stored results
        /// use, so the caller's lists stay untouched until Apply or OK.
        /// </summary>
        private List<MCScalar> localScalarList = null;
        private List<MCMat> localMatList = null;
        private List<MCFct> localFctList = null;
        /// <summary>
        /// Set to true only by Apply. Cancel and Window_Closing report it as the DialogResult, so a
        /// closed dialog still tells the caller that an earlier Apply changed its data.
        /// </summary>
        private bool dialogDataChanged;
        private MCOptions mcOpt = null;
        /// <summary>
        /// Method choice and numeric settings. The parameter dialog edits this object in place, and
        /// each successful start replaces it with the checked copy, so after a run it also holds
        /// that run's solution, fx0 and data.
        /// </summary>
        private MCNumericZeroParameters mcParameters = null;
        /// <summary>
        /// Solution and f(x) columns for the matrix viewers. They are set only when a run returns
        /// three or more solutions; the viewer buttons do nothing while they are null.
        /// </summary>
        private MCMat mcMatSolutions = null;
        private MCMat mcMatFx0 = null;
        // ---------------------------------------
        private Task numericActionWorker_Task = null;
        /// <summary>
        /// Cursor saved here and restored by dialogIsEnabled(true) after the wait cursor.
        /// </summary>
        private Cursor orgCursor;


        #region Standardhandling
        // ---------------------------------------------------------------
        // - Konstruktor -
        public MCWindowOpFctNullstellen(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            // The controls referenced below exist only after InitializeComponent, so it must run
            // first.
            InitializeComponent();
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            orgCursor = base.Cursor;
            numericActionWorker_Task = null;

            // - Initialwerte -
            mcOpt = MCOptions.getMainOptionElement();

            // Keep references to the caller's lists for the write-back in Apply and OK; null lists
            // are simply not copied.
            pOrgScalarList = pOSL;                                  // Originale Scalarliste
            pOrgMatList = pOML;                                     // Originale Matrixliste
            pOrgFctList = pOFL;                                     // Originale Funktionsliste

            // Start with empty local lists even if a caller list is null, so later Find and
            // foreach calls on them need no null checks.
            localScalarList = new List<MCScalar>();                 // Lokale Scalarliste
            localMatList = new List<MCMat>();                       // Lokale Matrixliste
            localFctList = new List<MCFct>();                       // Lokale Funktionsliste

            dialogDataChanged = false;

            // - Initiale Displaydaten --
            textBoxFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxx1Value.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxx1Value.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxx2Value.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxx2Value.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            // Default target name, so a result is stored under "xn" unless the user clears the
            // box.
            textBoxTarget.Text = "xn";
            // The item order is significant: SelectedIndex is cast straight to
            // MCZeroDetection.MCDetectionMethod (here and in
            // comboBoxSolvingMethod_SelectionChanged), so entry i must match enum value i.
            comboBoxSolvingMethod.Items.Add("Intervallschachtelung");
            comboBoxSolvingMethod.Items.Add("Regula falsi");
            comboBoxSolvingMethod.Items.Add("Sekanten-Verfahren");
            comboBoxSolvingMethod.Items.Add("Newton-Verfahren");
            comboBoxSolvingMethod.Items.Add("Bairstow");
            comboBoxSolvingMethod.Items.Add("Bairstow (alle Lsg.)");

            // - Lese die Parameter der Nullstellenberechnung aus -
            mcParameters = new MCNumericZeroParameters();
            // Preselect the method stored in the options through the same index-to-enum mapping.
            mcParameters.getZeroDetectionParametersFromOptions(mcOpt);
            comboBoxSolvingMethod.SelectedIndex = (int)mcParameters.mcMethod;
            // Calling the handler directly applies the field enabling and the x/p-q captions for
            // the preselected method, independent of whether a change event fired.
            comboBoxSolvingMethod_SelectionChanged(null, null);

            // - Scalare Originaldaten liegen vor -
            if (pOrgScalarList != null)
            {
                foreach (MCScalar ms in pOrgScalarList)
                {
                    // The local list holds the getCopy results, so changes made in this dialog
                    // affect these objects and not the caller's entries until Apply or OK.
                    localScalarList.Add(ms.getCopy());         // Kopieren
                };
            };
            
            // - Matrizen Originaldaten liegen vor -
            if (pOrgMatList != null)
            {
                foreach (MCMat mm in pOrgMatList)
                {
                    localMatList.Add(mm.getCopy());            // Kopieren
                }
            };

            // - Funktionale Originaldaten liegen vor -
            if (pOrgFctList != null)
            {
                foreach (MCFct mf in pOrgFctList)
                {
                    localFctList.Add(mf.getCopy());            // Kopieren
                }
            };

            // - Verberge diverse MCMatrix- und MCScalar-Defintionslabells -
            labelEqualResult.Visibility = System.Windows.Visibility.Visible;
            // Initial result area: only the first "=" labels are visible. The second row and the
            // viewer buttons stay hidden, and the data overview stays disabled until a run leaves
            // data.
            labelViewResult.Visibility = System.Windows.Visibility.Hidden;
            labelEqualResult2.Visibility = System.Windows.Visibility.Hidden;
            labelViewResult2.Visibility = System.Windows.Visibility.Hidden;
            buttonViewResult.Visibility = System.Windows.Visibility.Hidden;
            labelEqualZero.Visibility = System.Windows.Visibility.Visible;
            labelResultNrZero.Visibility = System.Windows.Visibility.Visible;
            labelEqualZero2.Visibility = System.Windows.Visibility.Hidden;
            labelResultNrZero2.Visibility = System.Windows.Visibility.Hidden;
            buttonViewResultNrZero.Visibility = System.Windows.Visibility.Hidden;
            mcMatSolutions = null;
            mcMatFx0 = null;
            buttonViewDataResult.IsEnabled = false;
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            // All exception handlers in this dialog report through this single wrapper.
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        // - Fenster wird in den Vordergrund gebracht -
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Fill the combo boxes first, then select index 0, which is always the "<keine
                // Auswahl>" placeholder.
                fillComboBoxen();

                comboBoxVariable.SelectedIndex = 0;
                comboBoxFct.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Rebuilds both combo boxes from the local lists. The variable box lists every scalar name
        /// plus functions marked IS_ABSTRACT. The function box lists functions marked
        /// DO_SUBSTITUTE, and functions of any other kind appear in neither.
        /// </summary>
        private void fillComboBoxen()
        {
            // Capture the current state before clearing: Clear drops the selections, and
            // reselecting a function fires comboBoxFct_SelectionChanged, which overwrites
            // textBoxFct.
            string currentFctStr = textBoxFct.Text;
            string currentName = comboBoxVariable.SelectedItem?.ToString() ?? string.Empty;
            string currentFctName = comboBoxFct.SelectedItem?.ToString() ?? string.Empty;

            comboBoxVariable.Items.Clear();
            comboBoxFct.Items.Clear();

            // Index 0 is always the placeholder; comboBoxFct_SelectionChanged and Window_Loaded
            // rely on that position.
            comboBoxVariable.Items.Add("<keine Auswahl>");
            comboBoxFct.Items.Add("<keine Auswahl>");

            foreach (MCScalar mcScI in localScalarList)
            {
                comboBoxVariable.Items.Add(mcScI.name);
            };

            foreach (MCFct mcFctJ in localFctList)
            {
                if (mcFctJ.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    comboBoxVariable.Items.Add(mcFctJ.name);
                }
                else if (mcFctJ.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                {
                    comboBoxFct.Items.Add(mcFctJ.name);
                };
            };

            // Reselect by name. A name that has vanished, or the empty string used for "nothing
            // selected", matches no item.
            comboBoxVariable.SelectedItem = currentName;
            comboBoxFct.SelectedItem = currentFctName;
            // Restore the user's function text after the reselection has reloaded the stored
            // definition. For example, an edited "x^2-2" survives even though reselecting its
            // function would load the original string.
            textBoxFct.Text = currentFctStr;
        }

        // - Nutzer wählt einen Eintrag in der ComboBox aus -
        private void comboBoxFct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index 0 is the placeholder, so only a real function loads its text.
                if (comboBoxFct.SelectedIndex > 0 && comboBoxFct.SelectedItem != null)
                {
                    string fctName = comboBoxFct.SelectedItem.ToString()!;
                    // Case-sensitive lookup by name in the local list. A miss means the combo box
                    // and the list are out of step, so the user is told and nothing changes.
                    MCFct? mcFct = localFctList.Find(x => string.Compare(x.name, fctName) == 0);
                    if (mcFct == null)
                    {
                        MessageBox.Show("Die ausgewählte Funktion konnte nicht gefunden werden!", "Datenfehler!");
                        return;
                    };

                    // Only the definition text is copied into the editor. Editing it afterwards
                    // does not change the stored function; the run uses the box's text.
                    textBoxFct.Text = mcFct.fctStr;
                };
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void comboBoxFct_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click reloads the text even when the same entry is chosen again, which
            // raises no SelectionChanged. The handler does not read its event arguments, so null
            // is passed.
            comboBoxFct_SelectionChanged(sender, null);
        }

        /// <summary>
        /// Opens the matching definition dialog for the chosen variable. It opens the function
        /// dialog when the name exists among the local functions, and the scalar dialog otherwise.
        /// Both dialogs edit the local lists, and a confirmed dialog triggers a rebuild of the
        /// combo boxes.
        /// </summary>
        private void comboBoxVariable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                string name = comboBoxVariable.Text;
                Window? wndDialog = null;

                // - soll ein Skalar oder ein Funktion behandelt werden? -
                MCFct? mcFct = localFctList.Find(x => string.Compare(x.name, name) == 0);
                if (mcFct != null)
                {
                    wndDialog = new MCWindowDefFct(localScalarList, localMatList, localFctList, name);
                }
                else
                {
                    wndDialog = new MCWindowDefScalar(localScalarList, localMatList, localFctList, name);
                };

                if (wndDialog != null)
                {
                    if (wndDialog.ShowDialog() == true)
                    {
                        fillComboBoxen();
                    };
                };
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void comboBoxVariables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                string name = comboBoxVariable.SelectedItem?.ToString() ?? string.Empty;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void comboBoxSolvingMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With no selection, the index falls back to 3, the fourth entry
                // "Newton-Verfahren".
                mcParameters.mcMethod = (MCZeroDetection.MCDetectionMethod)((comboBoxSolvingMethod.SelectedItem != null) ? comboBoxSolvingMethod.SelectedIndex : 3);

                // - Newton -
                if (mcParameters.mcMethod == MCZeroDetection.MCDetectionMethod.NEWTON)
                {
                    // Newton needs only one start value, so the x(2) field is disabled.
                    textBoxx1Value.IsEnabled = true;
                    textBoxx2Value.IsEnabled = false;
                    labelx1.IsEnabled = true;
                    labelx2.IsEnabled = false;
                    buttonNumericParameters.IsEnabled = true;
                }
                else if (mcParameters.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL)
                {
                    // The all-solutions Bairstow variant reads no start values
                    // (getAndCheckParameters skips both) and offers no parameter dialog.
                    textBoxx1Value.IsEnabled = false;
                    textBoxx2Value.IsEnabled = false;
                    labelx1.IsEnabled = false;
                    labelx2.IsEnabled = false;
                    buttonNumericParameters.IsEnabled = false;
                }
                // - Alle anderen Verfahren -
                else
                {
                    textBoxx1Value.IsEnabled = true;
                    textBoxx2Value.IsEnabled = true;
                    labelx1.IsEnabled = true;
                    labelx2.IsEnabled = true;
                    buttonNumericParameters.IsEnabled = true;
                };

                // - Beschriftung Bairstow -
                if (mcParameters.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW ||
                    mcParameters.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL)
                {
                    // Both Bairstow variants reuse the two input fields under the captions p and
                    // q. The error messages in getAndCheckParameters use the same names.
                    labelx1.Content = "p :";
                    labelx2.Content = "q :";
                }
                // - Alle anderen Verfahren -
                else
                {
                    labelx1.Content = "x(1) :";
                    labelx2.Content = "x(2) :";
                };
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        // ---------------------------------------------------------------
        // Prüfung aller Eingabewerte und Vorbereitung aller Parameter für die Nullstellen-Berechnung
        private void getAndCheckParameters(out MCNumericZeroParameters cp, out string rcStr, string targetName)
        {
            rcStr = string.Empty;
            // --
            cp = mcParameters.getCopy();
            string varName = comboBoxVariable.SelectedItem?.ToString() ?? string.Empty;

            // -- Hauptvariable oder unabhängige Fkt-Variable --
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
                    // Swap the abstract function for a real intermediate scalar so the evaluator
                    // created below can treat the name as a plain variable.
                    localFctList.Remove(cp.mcAbFct);
                    cp.t = new MCScalar(varName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    localScalarList.Add(cp.t);
                };
            };

            if (cp.t?.isFixValue() == true)
            {
                // cp.t is the element in localScalarList itself, so this change stays on the local
                // scalar after the run. transferBackAbstractFct reverts only the temporary scalar
                // of the function case.
                cp.t.setToUsableVariable();
            };

            // --
            cp.mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
            MCSymTab mcStElement;
            string fctStr = MCExpression.prepareForProcessing(textBoxFct.Text);
            // An empty function is reported, but checking continues so that all errors are listed
            // together.
            if (fctStr.Length == 0)
            {
                rcStr += "- Es wurde noch keine Funktion eingegeben!\r\n";
            };

            cp.mcFct = new MCFct(string.Empty, fctStr);
            cp.data = null;
            // - x(1) -
            cp.x1 = new double[2];
            if (cp.mcMethod != MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL)
            {
                try
                {
                    mcStElement = cp.mcExpressionEval.eval(textBoxx1Value.Text, 0);
                    // The value must evaluate to a real scalar. A matrix or a non-real value is
                    // rejected, and an evaluation exception becomes the "nicht lesbar" line
                    // instead.
                    if (mcStElement != null && mcStElement.isRealScalar() == true)
                    {
                        cp.x1[0] = mcStElement.mcScalar!.d_value;
                    }
                    else
                    {
                        rcStr += "- Wert für " + ((cp.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW) ? "p" : "x1") + " kein reeller Skalar!\r\n";
                    };
                }
                catch
                {
                    rcStr += "- Wert " + ((cp.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW) ? "p" : "x1") + " nicht lesbar!\r\n";
                };
                // - x(2) -
                if (cp.mcMethod != MCZeroDetection.MCDetectionMethod.NEWTON)
                {
                    try
                    {
                        mcStElement = cp.mcExpressionEval.eval(textBoxx2Value.Text, 0);
                        if (mcStElement != null && mcStElement.isRealScalar() == true)
                        {
                            cp.x1[1] = mcStElement.mcScalar!.d_value;
                        }
                        else
                        {
                            rcStr += "- Wert für " + ((cp.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW) ? "q" : "x2") + " kein reeller Skalar!\r\n";
                        };
                    }
                    catch
                    {
                        rcStr += "- Wert " + ((cp.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW) ? "q" : "x2") + " nicht lesbar!\r\n";
                    };
                };
            };

            // - Zielname auf Existens prüfen -
            if (targetName.Length > 0)
            {
                string ermsg = string.Empty;
                if (MCExpression.isValidName(targetName, ref ermsg, null) != MCExpression.MCExpressionIsValidNameError.IS_VALID)
                {
                    rcStr += ermsg;
                };
            };
        }

        /// <summary>
        /// Undoes the swap from getAndCheckParameters. The abstract function goes back into
        /// localFctList, the temporary scalar is removed, and both references are cleared so a
        /// second call does nothing. A null argument or a run without a swap is ignored.
        /// </summary>
        private void transferBackAbstractFct(MCNumericZeroParameters? mcNullPara)
        {
            if (mcNullPara?.mcAbFct != null)
            {
                localFctList.Add(mcNullPara.mcAbFct);
                localScalarList.Remove(mcNullPara.t!);
                mcNullPara.mcAbFct = null;
                mcNullPara.t = null;
            };
        }

        private void buttonDefFct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                string name = comboBoxFct.SelectedItem?.ToString() ?? string.Empty;

                // The function dialog receives the selected name, or an empty string with no
                // selection, and edits the local lists.
                MCWindowDefFct wndDialog = new MCWindowDefFct(localScalarList, localMatList, localFctList, name);

                if (wndDialog != null && wndDialog.ShowDialog() == true)
                {
                    fillComboBoxen();
                };
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonNumericParameters_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                // The dialog edits mcParameters directly and its result is not checked. The next
                // run copies these settings through getAndCheckParameters.
                MCWindowOpFctNullstellenNumParams wndDialog = new MCWindowOpFctNullstellenNumParams(mcParameters);
                wndDialog.ShowDialog();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonViewResultNrZero_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                // mcMatFx0 exists only after a run with three or more solutions, as does
                // mcMatSolutions below.
                if (mcMatFx0 == null) return;
                MCWindowDefMatrixData dlg = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, mcMatFx0);
                dlg.ShowDialog();
                dlg.Dispose();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonViewResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                if (mcMatSolutions == null) return;
                MCWindowDefMatrixData dlg = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, mcMatSolutions);
                dlg.ShowDialog();
                dlg.Dispose();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonViewDataResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                // data belongs to the most recent started run, because buttonAction_Click replaces
                // mcParameters with that run's parameter object.
                if (mcParameters?.data != null)
                {
                    MCWindowOpFctNullstellenOverview wOverview = new MCWindowOpFctNullstellenOverview(mcParameters);
                    wOverview.ShowDialog();
                    wOverview.Dispose();
                }
                else
                {
                    MessageBox.Show("Es liegen noch keine Daten einer numerischen Berechnung vor!", "Hinweis!");
                };
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        #endregion

        // - - -
        private void dialogIsEnabled(bool isEn)
        {
            this.comboBoxFct.IsEnabled = isEn;
            this.comboBoxVariable.IsEnabled = isEn;
            this.comboBoxSolvingMethod.IsEnabled = isEn;
            base.Cursor = (isEn == true) ? orgCursor : Cursors.Wait;
            // The cancellation source is reset on both disabling and enabling. buttonAction_Click
            // disables before StartNew, so the task receives the freshly reset token.
            MCTask.resetCtsAndToken();
        }


        private bool questionForCancellation()
        {
            // Callers treat true as "stop here": handlers return, and Window_Closing cancels the
            // close.
            return MCTask.questionForCancellation(numericActionWorker_Task);
        }

        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            // Declared outside the try so the catch block can still undo an abstract-function swap
            // that cp may carry.
            MCNumericZeroParameters? cp = null;
            try
            {
                if (questionForCancellation()) return;

                string errMsg = string.Empty;
                // Clear the previous result display and viewer matrices before checking, so a
                // failed or rejected run never shows old values.
                labelEqualResult.Visibility = System.Windows.Visibility.Visible;
                labelViewResult.Visibility = System.Windows.Visibility.Hidden;
                labelEqualResult2.Visibility = System.Windows.Visibility.Hidden;
                labelViewResult2.Visibility = System.Windows.Visibility.Hidden;
                buttonViewResult.Visibility = System.Windows.Visibility.Hidden;
                labelEqualZero.Visibility = System.Windows.Visibility.Visible;
                labelResultNrZero.Visibility = System.Windows.Visibility.Hidden;
                labelEqualZero2.Visibility = System.Windows.Visibility.Hidden;
                labelResultNrZero2.Visibility = System.Windows.Visibility.Hidden;
                buttonViewResultNrZero.Visibility = System.Windows.Visibility.Hidden;
                mcMatSolutions = null;
                mcMatFx0 = null;
                this.buttonViewDataResult.IsEnabled = false;

                // - Zielname anlesen -
                string targetName = this.textBoxTarget.Text;

                // -- das Parameterobjekt anlegen --
                getAndCheckParameters(out cp, out errMsg, targetName);

                // -- sind bis dahin keine Fehler aufgetreten? --
                if (errMsg.Length > 0 || cp == null)
                {
                    // cp may already hold the temporary scalar, so the swap is undone before the
                    // error dialog appears.
                    transferBackAbstractFct(cp);
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errMsg, "Fehler");
                    return;
                };

                // -- Globale Parameter um die Parameter der neuen Nullstellen-Berechnung updaten
                mcParameters = cp;

                // -- Parameterobjekt für den Worker-Thread erstellen. Auszuwertendes Objekt, Zielname und das Rückgabeergebnis
                MCNumericObjPassed objPassed = new MCNumericObjPassed();
                objPassed.mcParameters = mcParameters;
                objPassed.targetName = targetName;

                // --
                dialogIsEnabled(false);
                // The worker runs on a thread-pool thread with the MCTask token that
                // dialogIsEnabled(false) has just reset.
                numericActionWorker_Task = Task.Factory.StartNew(() => numericActionWorker(objPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // If starting fails, the dialog is unlocked and the swap is undone, so the local
                // lists look as they did before the click.
                dialogIsEnabled(true);
                transferBackAbstractFct(cp);
                showStdExceptionMessage(exc);
            };
        }


        /// <summary>
        /// Carries the run's input (parameters and target name) to the worker and its outcome
        /// (return code and exception text) back. rc starts as UNDEF until the worker sets it.
        /// </summary>
        private class MCNumericObjPassed                // Parameterobjekte, die ein- und ausgehen
        {
            [AllowNull] public MCNumericZeroParameters mcParameters;
            [AllowNull] public string targetName;
            public MCZeroDetection.MCZeroDetectionError rc;
            [AllowNull] public string excStr;

            public MCNumericObjPassed()
            {
                mcParameters = null;
                targetName = string.Empty;
                rc = MCZeroDetection.MCZeroDetectionError.UNDEF;
                excStr = string.Empty;
            }
        }


        delegate void showNumericActionWorkerResultDelegate(MCNumericObjPassed objPassed);  // Deklaration Delegate mit Parameter-Objekt

        // Rückgabe des Ergebnisses der ausgelagerten Aufgaben
        //     objPassed : Parameter-Objekt, dass um die Rückgabeergebnisse des Hintergrundthreads ergänzt ist.
        private void showNumericActionWorkerResult(MCNumericObjPassed objPassed)
        {
            try
            {
                dialogIsEnabled(true);
                // The swap is undone before any result is stored, so the stored result and the
                // combo rebuild see the restored function list.
                transferBackAbstractFct(mcParameters);

                string targetName = objPassed.targetName;
                MCZeroDetection.MCZeroDetectionError rc = objPassed.rc;
                // The data overview is enabled whenever the solver left data, even when rc reports
                // an error.
                this.buttonViewDataResult.IsEnabled = (objPassed.mcParameters!.data != null) ? true : false;

                // --
                if (rc == MCZeroDetection.MCZeroDetectionError.NOERROR)
                {
                    // Several solutions become a column matrix named after the target. For
                    // example, 5 solutions give a 5×1 mcAct.
                    if (objPassed.mcParameters.solution?.Length > 1)
                    {
                        // :: Ziel-Matrix anlegen ::
                        MCMat mcAct = new MCMat(targetName, objPassed.mcParameters.solution.Length, 1, false);
                        for (int r = 0; r < mcAct.rows; r++)
                        {
                            mcAct.m[r, 0] = objPassed.mcParameters.solution[r];
                        };

                        // Exactly two solutions are shown inline, each with its f(x) value in the
                        // second label row. Three or more are shown only through the viewer
                        // buttons.
                        if (mcAct.rows == 2)
                        {
                            labelEqualResult.Visibility = System.Windows.Visibility.Visible;
                            labelViewResult.Visibility = System.Windows.Visibility.Visible;
                            labelEqualResult2.Visibility = System.Windows.Visibility.Visible;
                            labelViewResult2.Visibility = System.Windows.Visibility.Visible;
                            buttonViewResult.Visibility = System.Windows.Visibility.Hidden;
                            labelEqualZero.Visibility = System.Windows.Visibility.Visible;
                            labelResultNrZero.Visibility = System.Windows.Visibility.Visible;
                            labelEqualZero2.Visibility = System.Windows.Visibility.Visible;
                            labelResultNrZero2.Visibility = System.Windows.Visibility.Visible;
                            buttonViewResultNrZero.Visibility = System.Windows.Visibility.Hidden;

                            labelViewResult.Content = mcAct.m[0, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                            labelViewResult2.Content = mcAct.m[1, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                            labelResultNrZero.Content = objPassed.mcParameters.fx0[0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                            labelResultNrZero2.Content = objPassed.mcParameters.fx0[1].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                        }
                        else
                        {
                            labelEqualResult.Visibility = System.Windows.Visibility.Visible;
                            labelViewResult.Visibility = System.Windows.Visibility.Hidden;
                            labelEqualResult2.Visibility = System.Windows.Visibility.Hidden;
                            labelViewResult2.Visibility = System.Windows.Visibility.Hidden;
                            buttonViewResult.Visibility = System.Windows.Visibility.Visible;
                            labelEqualZero.Visibility = System.Windows.Visibility.Visible;
                            labelResultNrZero.Visibility = System.Windows.Visibility.Hidden;
                            labelEqualZero2.Visibility = System.Windows.Visibility.Hidden;
                            labelResultNrZero2.Visibility = System.Windows.Visibility.Hidden;
                            buttonViewResultNrZero.Visibility = System.Windows.Visibility.Visible;

                            // :: Ziel-Matrix für den Viewer einrichten ::
                            mcMatSolutions = mcAct;

                            // The f(x) values get an unnamed column matrix of their own, used only
                            // by the viewer.
                            mcMatFx0 = new MCMat(string.Empty, objPassed.mcParameters.fx0.Length, 1, false);
                            for (int r = 0; r < mcMatFx0.rows; r++)
                            {
                                mcMatFx0.m[r, 0] = objPassed.mcParameters.fx0[r];
                            };
                        };

                        // -- Ziel-Matrix in die globale Liste speichern --
                        if (targetName.Length > 0 &&
                            MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcAct) == true)
                        {
                            MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcAct);

                            fillComboBoxen();
                        };
                    }
                    // - Ergebnis als Skalar vorliegen -
                    else
                    {
                        // The single-value branch needs exactly one solution and one f(x). Null or
                        // empty arrays also land here: for example, a solution length of 0 fails
                        // the ">1" test above and then this "!=1" test.
                        if (objPassed.mcParameters.solution?.Length != 1 || objPassed.mcParameters.fx0?.Length != 1)
                        {
                            MessageBox.Show("Die Nullstellen-Berechnung ist mit fehlerhaften Datenlängen zurückgekommen!", "Datenfehler!");
                            return;
                        };
                        MCScalar mcScalar = new MCScalar(targetName, objPassed.mcParameters.solution[0]);

                        labelEqualResult.Visibility = System.Windows.Visibility.Visible;
                        labelViewResult.Visibility = System.Windows.Visibility.Visible;
                        labelEqualResult2.Visibility = System.Windows.Visibility.Hidden;
                        labelViewResult2.Visibility = System.Windows.Visibility.Hidden;
                        buttonViewResult.Visibility = System.Windows.Visibility.Hidden;
                        labelEqualZero.Visibility = System.Windows.Visibility.Visible;
                        labelResultNrZero.Visibility = System.Windows.Visibility.Visible;
                        labelEqualZero2.Visibility = System.Windows.Visibility.Hidden;
                        labelResultNrZero2.Visibility = System.Windows.Visibility.Hidden;
                        buttonViewResultNrZero.Visibility = System.Windows.Visibility.Hidden;
                        labelViewResult.Content = objPassed.mcParameters.solution[0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                        labelResultNrZero.Content = objPassed.mcParameters.fx0[0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);

                        // -- Ziel-Scalar in die globale Liste speichern --
                        if (targetName.Length > 0 &&
                            MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcScalar) == true)
                        {
                            MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, mcScalar);

                            fillComboBoxen();
                        };
                    };
                }
                else if (rc == MCZeroDetection.MCZeroDetectionError.EXCEPTION)       // Exception
                {
                    // Only a solver exception shows its message text. OPERATION_CANCELED and the
                    // other codes fall to the generic branch below, which prints rc.
                    MessageBox.Show(objPassed.excStr, "Exception!");
                }
                else if (rc == MCZeroDetection.MCZeroDetectionError.ERROR_INTERVALL)       // Ungültiges Startintervall
                {
                    // ERROR_INTERVAL gets an explanation aimed at the bracketing methods: the two
                    // start values need not enclose a zero.
                    MessageBox.Show("Die Nullstellen-Berechnung ist mit einem Fehlercode zurückgekommen!:\r\nrc = [" + rc.ToString() + "]" +
                        "\r\n\r\nFür das ausgewählte Verfahren wurde ein ungültiges Startintervall vorgegeben. " +
                        "Es liegt nicht unbedingt eine Nullstelle innerhalb der Intervallgrenzen x(1) und x(2)!", "Fehler!");
                }
                else                                                                // Fehlerbehandlung
                {
                    MessageBox.Show("Die Nullstellen-Berechnung ist mit einem Fehlercode zurückgekommen!:\r\nrc = [" + rc.ToString() + "]", "Fehler!");
                };
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            };
            return;
        }

        // Worker, der gestartet wird. Berechnet die Nullstellen im Hintergrund
        //      Rückgabe erfolgt an showNumericActionWorkerResult
        private void numericActionWorker(object obj_para)
        {
            // Runs on a thread-pool thread and touches no control. All UI work goes through the
            // Dispatcher call at the end.
            MCNumericObjPassed mcObjPassed = (MCNumericObjPassed)obj_para;                          // Eingang: Parameter-Objekt
            
            try
            {
                // The solver writes solution, fx0 and data into the shared parameter object. Only
                // the return code is stored here.
                mcObjPassed.rc = MCZeroDetection.getZeroIntersections(mcObjPassed.mcParameters);  // Nullstellen-Berechnung
            }
            catch (Exception exc)
            {
                // A cancellation through the MCTask token is reported as OPERATION_CANCELED. Any
                // other exception becomes EXCEPTION, with its message kept for the UI.
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? MCZeroDetection.MCZeroDetectionError.OPERATION_CANCELED : MCZeroDetection.MCZeroDetectionError.EXCEPTION;
                mcObjPassed.excStr = exc.Message;
            };

            // - Invoke der UI-Funktion (showNumericActionWorkerResult). Übergabe des Parameter-Objekts mit den Rückgabeergebnissen
            base.Dispatcher.Invoke(new showNumericActionWorkerResultDelegate(showNumericActionWorkerResult), mcObjPassed);
        }

        // - - -
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                // -- lokale Daten sporadisch entsorgen --
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                // Reports true only if Apply was used, which tells the caller whether its lists
                // changed.
                DialogResult = dialogDataChanged;
                Close();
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
                if (questionForCancellation()) return;
                // Apply replaces the caller's entries with getCopy results of the local objects.
                // The dialog keeps working on its own objects, and further edits do not reach the
                // caller without another Apply or OK.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
                foreach (MCScalar mScI in localScalarList)
                {
                    pOrgScalarList.Add(mScI.getCopy());
                }
                foreach (MCMat mMI in localMatList)
                {
                    pOrgMatList.Add(mMI.getCopy());
                }
                foreach (MCFct mMI in localFctList)
                {
                    pOrgFctList.Add(mMI.getCopy());
                }

                // Remembered for Cancel, Escape and Window_Closing, which then return true.
                dialogDataChanged = true;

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
                if (questionForCancellation()) return;
                // Unlike Apply, OK hands over the local objects themselves, because the dialog is
                // closing.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
                foreach (MCScalar mScI in localScalarList)
                {
                    pOrgScalarList.Add(mScI);
                }
                foreach (MCMat mMI in localMatList)
                {
                    pOrgMatList.Add(mMI);
                }
                foreach (MCFct mFI in localFctList)
                {
                    pOrgFctList.Add(mFI);
                }

                // -- lokale Daten sporadisch entsorgen --
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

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
                // F1 opens the help file's keyword index at the entry "Nullstellen".
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Nullstellen");
                return;
            };
            if (e.Key == Key.Escape)
            {
                // Escape takes the same path as Cancel, including the check for a running task.
                // Cancel does not read its event arguments, so null is passed.
                buttonCancel_Click(sender, null);
            };
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // A close is refused while questionForCancellation reports true, so the window
                // cannot close under a running worker.
                if (questionForCancellation())
                {
                    e.Cancel = true; return;
                };
                // Closing through the title bar also reports an earlier Apply to the caller.
                if (dialogDataChanged) DialogResult = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
    }
}
