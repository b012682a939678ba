/*
 * Lets the user pick three stored 3D vectors. A background worker places them as the columns of a
 * 3x3 matrix, takes its determinant as the triple product [abc] along with its rank, and for the
 * linear combination solves that matrix against a fourth vector d and multiplies back to check the
 * result. The constructor copies the caller's scalar, matrix and function lists into local lists;
 * sub-dialogs and results only touch those, Apply or Ok write them back, and Cancel discards them.
 * A click handler packs the inputs into an MCObjPassed, validates them, locks the vector pickers
 * and starts actionWorker as a task; the worker fills that same object and hands it through the
 * Dispatcher to showActionWorkerResult, which unlocks the dialog, shows the values and stores the
 * named results. Every action first calls questionForCancellation, because the buttons stay usable
 * while the task runs.
 */
namespace MCAnalysis
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Threading.Tasks;
    using System.Threading;

    /// <summary>
    /// Interaktionslogik für MCWindowOp3DVectorSpatLinKombi.xaml
    /// </summary>
    public partial class MCWindowOp3DVectorSpatLinKombi : Window
    {
        /// <summary>
        /// Carries one calculation from the UI thread to the worker and back: getDataItem fills the
        /// inputs on the UI thread, actionWorker writes the result fields on the pool thread, and
        /// showActionWorkerResult reads them on the UI thread after Dispatcher.Invoke. Nothing else
        /// shares the object, so it needs no locking.
        /// </summary>
        private class MCObjPassed
        {
            /// <summary>
            /// Records which calculate button started the run. UNDEF is only the constructor
            /// default; getDataItem returns null instead of leaving it set.
            /// </summary>
            public enum MCButtonPressed
            {
                UNDEF,
                SPATPRODUCT,
                LINEARCOMBINATION
            };

            /// <summary>
            /// The picked vectors are references into localMatList, not copies; the worker copies
            /// their entries into its own matrices before computing. mcMatD stays null in
            /// triple-product mode.
            /// </summary>
            public MCMat mcMatA;
            public MCMat mcMatB;
            public MCMat mcMatC;
            public MCMat mcMatD;
            public bool symbolicChecked;
            public MCButtonPressed mcButtonPressed;
            /// <summary>
            /// Names are already prepared by MCExpression.getPreparedNameString; an empty name
            /// means that result is shown but not stored by placeInList.
            /// </summary>
            public string abcName;
            public string alphaName;
            public string betaName;
            public string gammaName;
            /// <summary>
            /// Result fields written by the worker: the determinant as a scalar, the 3x1 solution
            /// vector, and the rank of the column matrix.
            /// </summary>
            public MCScalar mcScalarabc;
            public MCMat mcMatResult;
            /// <summary>
            /// Starts at 3, the full rank, and is only overwritten by rankOfMat after the
            /// determinant has succeeded.
            /// </summary>
            public int rankOfAbc;
            /// <summary>
            /// Final status of the run; showActionWorkerResult shows values only when it is OK.
            /// excStr holds the message for the other cases.
            /// </summary>
            public MCMat.MCMatError rc;
            /// <summary>
            /// Set only after the back-multiplication check, so a failed or unchecked solve always
            /// leaves it false and shows "keine Lösung!".
            /// </summary>
            public bool successfulCombination;
            public string excStr;

            public MCObjPassed()
            {
                this.mcMatA = null;
                this.mcMatB = null;
                this.mcMatC = null;
                this.mcMatD = null;
                this.symbolicChecked = false;
                this.mcButtonPressed = MCButtonPressed.UNDEF;
                this.abcName = String.Empty;
                this.alphaName = String.Empty;
                this.betaName = String.Empty;
                this.gammaName = String.Empty;
                this.mcScalarabc = null;
                this.mcMatResult = null;
                this.rankOfAbc = 3;
                this.rc = MCMat.MCMatError.UNDEF;
                this.successfulCombination = false;
                this.excStr = String.Empty;
            }
        }

        // Hinweis: die uebergebenen Referenzen der Listen aus MCmathCore/MCmathMatrix werden ueberschrieben!
        // (Ziel: zu Beginn des window-dialog initialisieren wir localScalarList etc. und berechnen in localScalarList etc.
        // - beim Abbruch wird nichts weiter getan, als dass localScalarList etc. geloescht werden (MCmathCore/org-Daten sind unveraendert)
        // - bei Ok (Programmaenderung und Bereinigung) werden localScalarList etc. wieder nach MCmathCore/org zurueckkopiert
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working copies of all data. Sub-dialogs receive these same lists and edit them in place,
        /// and placeInList adds results to them, so the caller's lists stay untouched until Apply
        /// or Ok.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        /// <summary>
        /// dialogDataChanged is set by the sub-dialogs and by placeInList. dialogDataApplied is set
        /// only by Apply or Ok when something changed, and Window_Closing reads it to report
        /// DialogResult true.
        /// </summary>
        private bool dialogDataChanged;
        private bool dialogDataApplied;
        /// <summary>
        /// Kept only so questionForCancellation can tell whether a run is still in progress; the
        /// worker reports its result itself through the Dispatcher.
        /// </summary>
        private Task actionWorker_Task;
        /// <summary>
        /// Saved so dialogIsEnabled can put back the cursor the window had before the wait cursor
        /// was shown.
        /// </summary>
        private Cursor orgCursor;

        /// <summary>
        /// The matrix holds the three vectors as columns, so it is always 3x3 regardless of how
        /// many entries the stored vectors have beyond their first column.
        /// </summary>
        private const int Const_SpatMatrixRows = 3;
        private const int Const_SpatMatrixColumns = 3;
        /// <summary>
        /// These indices serve twice: as the column of a, b and c in the triple-product matrix, and
        /// as the row of alpha, beta and gamma in the 3x1 solution vector.
        /// </summary>
        private const int Const_rowAlpha = 0;
        private const int Const_rowBeta = 1;
        private const int Const_rowGamma = 2;
        private const int Const_stdRankOfSpatMat = 3;
        private const int Const_expectedNrOfRowsInResultMat = 3;
        /// <summary>
        /// Absolute limit for comparing d with the back-multiplied product; it is independent of
        /// the solver tolerance taken from MCOptions.
        /// </summary>
        private const double Const_minPrecisionInCheckForCombination = 1e-5;

        /// <summary>
        /// Lets actionWorker marshal its result object to showActionWorkerResult on the UI thread.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Null caller lists are tolerated here and just leave the matching local list empty. Every
        /// item is copied with getCopy, so edits in the dialog never reach the caller's objects
        /// directly.
        /// </summary>
        public MCWindowOp3DVectorSpatLinKombi(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            this.InitializeComponent();

            // Loads the window icon from the application resources through a WPF pack URI.
            Uri schema = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);

            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(schema);

            this.actionWorker_Task = null;
            this.orgCursor = this.Cursor;

            this.pOrgFctList = pOFL;
            this.pOrgMatList = pOML;
            this.pOrgScalarList = pOSL;

            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();

            if (this.pOrgScalarList != null)
            {
                foreach (MCScalar scalarItem in this.pOrgScalarList)
                {
                    this.localScalarList.Add(scalarItem.getCopy());
                }
            }

            if (this.pOrgMatList != null)
            {
                foreach (MCMat matItem in this.pOrgMatList)
                {
                    this.localMatList.Add(matItem.getCopy());
                }
            }

            if (this.pOrgFctList != null)
            {
                foreach (MCFct fctItem in this.pOrgFctList)
                {
                    this.localFctList.Add(fctItem.getCopy());
                }
            }

            this.dialogDataChanged = false;
            this.dialogDataApplied = false;

            // Each name box gets both small and capital Greek letters, and its default text
            // matches the label next to it.
            this.textBoxResultabcName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxResultabcName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxResultabcName.Text = "abc";

            this.textBoxResultalphaName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxResultalphaName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxResultalphaName.Text = "α";

            this.textBoxResultbetaName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxResultbetaName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxResultbetaName.Text = "β";

            this.textBoxResultgammaName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxResultgammaName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxResultgammaName.Text = "γ";
        }  // MCWindowOp3DVectorSpatLinKombi

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }  // showStdExceptionMessage

        /// <summary>
        /// The combo boxes are filled here rather than in the constructor, so a failure is reported
        /// as a message instead of breaking construction.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.updateComboBoxenVectorABCD();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }  // Window_Loaded

        /// <summary>
        /// Refills all four vector pickers from localMatList. It is called after any sub-dialog or
        /// stored result may have added, renamed or removed matrices.
        /// </summary>
        private void updateComboBoxenVectorABCD()
        {
            for (int iCase = 0; iCase <= 3; iCase++)
            {
                ComboBox cb = null;
                switch (iCase)
                {
                    case 0: { cb = this.comboBoxVectorA; break; }
                    case 1: { cb = this.comboBoxVectorB; break; }
                    case 2: { cb = this.comboBoxVectorC; break; }
                    case 3: { cb = this.comboBoxVectorD; break; }
                    default: { throw new Exception("Interner Fehler: unexpected case i=[" + iCase.ToString() + "] im update der VektorComboBoxen!"); }
                }  // switch

                // The selection is read before Clear, because clearing the items drops it; it is
                // restored by name afterwards.
                string selectedItemStr = cb.SelectedItem?.ToString() ?? String.Empty;

                cb.Items.Clear();

                // in die Auswahlliste uebernehmen wir nur 3er-Vektoren
                foreach (MCMat matItem in this.localMatList)
                {
                    // Only 3D vectors are offered, which is what lets the worker read rows 0 to 2
                    // of column 0 of each picked matrix without a size check.
                    if (matItem.is3dVector)
                    {
                        cb.Items.Add(matItem.name);
                    }
                }

                cb.SelectedItem = selectedItemStr;

            }  // for
        }  // updateComboBoxenVectorABCD

        /// <summary>
        /// Double-clicking a picker opens the general matrix editor on the local lists, preselected
        /// with the chosen name.
        /// </summary>
        private void comboBoxes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // beim MouseDoubleClick des passenden Eintrags in der ComboBox einer passenden Matrix wird die zugehoerige
            // Matrix in einem aufgabenspezifischen Format editierbar
            try
            {
                // bitte, wenn noetig, um eine Bestaetigung betr. einem Abbruch bereits laufender Task nachfragen
                // (Ansonsten tun wir nichts...)

                if (this.questionForCancellation() == true) return;

                // An empty name is passed when nothing is selected, so the editor opens without a
                // preselection.
                string selectedItemName = ((sender as ComboBox)?.SelectedItem?.ToString()) ?? String.Empty;

                MCWindowDefMatrix mcWinDefMatrix = new MCWindowDefMatrix(this.localScalarList, this.localMatList, this.localFctList, selectedItemName);

                // nach ShowDialog() werden die Daten nur bei DialogResult = true nachgefuehrt
                if (mcWinDefMatrix?.ShowDialog() == true)
                {
                    // Pickers are refreshed only on a confirmed edit, since only then can matrix
                    // names or dimensions have changed.
                    this.updateComboBoxenVectorABCD();
                    this.dialogDataChanged = true;
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }

        }  // comboBoxes_MouseDoubleClick

        /// <summary>
        /// Appends to whatever rc_str already holds, so the missing-vector messages from
        /// getDataItem and any name messages from MCExpression.isValidName appear together in one
        /// box. The result is false whenever rc_str ends up non-empty, for example when only "-
        /// Kein Vektor a ausgewählt!" was collected and every name is valid.
        /// </summary>
        private bool validationCheck(MCObjPassed mcObj, ref string rc_str)
        {
            bool rc = true;

            // Name, ggf. mit Vektor-Indices
            if (mcObj.abcName.Length > 0)
            {
                // Empty names are skipped on purpose: an empty name means that result is only
                // displayed, and placeInList ignores it.
                MCExpression.isValidName(mcObj.abcName, ref rc_str);
            }

            // The coefficient names are checked only for the linear combination, because only that
            // mode fills them.
            if (mcObj.mcButtonPressed == MCObjPassed.MCButtonPressed.LINEARCOMBINATION)
            {
                // Name, ggf. mit Vektor-Indices
                if (mcObj.alphaName.Length > 0)
                {
                    MCExpression.isValidName(mcObj.alphaName, ref rc_str);
                }

                // Name, ggf. mit Vektor-Indices
                if (mcObj.betaName.Length > 0)
                {
                    MCExpression.isValidName(mcObj.betaName, ref rc_str);
                }

                // Name, ggf. mit Vektor-Indices
                if (mcObj.gammaName.Length > 0)
                {
                    MCExpression.isValidName(mcObj.gammaName, ref rc_str);
                }

            }  // if

            if (rc_str.Length > 0)
            {
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + rc_str, "Fehler");
                rc = false;
            }

            return rc;
        }  // validationCheck

        /// <summary>
        /// Builds a fresh MCObjPassed from the current UI state and collects every problem in rcStr
        /// instead of stopping at the first one. It returns null only for an unknown sender;
        /// missing vectors still return an object, and the caller rejects it through
        /// validationCheck.
        /// </summary>
        private MCObjPassed getDataItem(object sender, ref string rcStr)
        {
            MCObjPassed mcObj = new MCObjPassed();
            string vecName;

            // The mode is chosen by reference comparison of the sender with the two calculate
            // buttons, which share buttonAction_Click.
            if (sender == this.buttonCalcabc)
            {
                mcObj.mcButtonPressed = MCObjPassed.MCButtonPressed.SPATPRODUCT;
            }
            else if (sender == this.buttonCalcLinCombi)
            {
                mcObj.mcButtonPressed = MCObjPassed.MCButtonPressed.LINEARCOMBINATION;
            }
            else
            {
                rcStr += "- unbekannte Auslösung der Berechnung!\r\n";
                return null;
            }

            // IsChecked is a nullable bool, so comparing with true turns the indeterminate state
            // into false.
            mcObj.symbolicChecked = this.checkBoxSymbolic.IsChecked == true;

            if (this.comboBoxVectorA.SelectedItem == null)
            {
                rcStr += "- Kein Vektor a ausgewählt!\r\n";
            }
            else
            {
                vecName = (this.comboBoxVectorA.SelectedItem?.ToString()) ?? String.Empty;
                // The picker shows names only, so the matrix is looked up again by exact name; a
                // matrix renamed or deleted after the picker was filled yields the "nicht
                // gefunden" message.
                mcObj.mcMatA = localMatList.Find(x => String.Compare(x.name, vecName) == 0);
                if (mcObj.mcMatA == null)
                {
                    rcStr += "- Vektor a mit Namen [" + vecName + "] nicht gefunden!\r\n";
                }
            }

            if (this.comboBoxVectorB.SelectedItem == null)
            {
                rcStr += "- Kein Vektor b ausgewählt!\r\n";
            }
            else
            {
                vecName = (this.comboBoxVectorB.SelectedItem?.ToString()) ?? String.Empty;
                mcObj.mcMatB = localMatList.Find(x => String.Compare(x.name, vecName) == 0);
                if (mcObj.mcMatB == null)
                {
                    rcStr += "- Vektor b mit Namen [" + vecName + "] nicht gefunden!\r\n";
                }
            }

            if (this.comboBoxVectorC.SelectedItem == null)
            {
                rcStr += "- Kein Vektor c ausgewählt!\r\n";
            }
            else
            {
                vecName = (this.comboBoxVectorC.SelectedItem?.ToString()) ?? String.Empty;
                mcObj.mcMatC = localMatList.Find(x => String.Compare(x.name, vecName) == 0);
                if (mcObj.mcMatC == null)
                {
                    rcStr += "- Vektor c mit Namen [" + vecName + "] nicht gefunden!\r\n";
                }
            }

            // abc-Ergebnis, Name wird hier bereits aufbereitet
            mcObj.abcName = MCExpression.getPreparedNameString(this.textBoxResultabcName.Text);

            // Vector d and the coefficient names are read only for the linear combination, so the
            // triple product can run with no d picked.
            if (mcObj.mcButtonPressed == MCObjPassed.MCButtonPressed.LINEARCOMBINATION)
            {
                if (this.comboBoxVectorD.SelectedItem == null)
                {
                    rcStr += "- Kein Vektor d ausgewählt!\r\n";
                }
                else
                {
                    vecName = (this.comboBoxVectorD.SelectedItem?.ToString()) ?? String.Empty;
                    mcObj.mcMatD = localMatList.Find(x => String.Compare(x.name, vecName) == 0);
                    if (mcObj.mcMatD == null)
                    {
                        rcStr += "- Vektor d mit Namen [" + vecName + "] nicht gefunden!\r\n";
                    }
                }

                // alphabetagamma-Ergebnis, Namen werden hier bereits aufbereitet
                mcObj.alphaName = MCExpression.getPreparedNameString(this.textBoxResultalphaName.Text);
                mcObj.betaName = MCExpression.getPreparedNameString(this.textBoxResultbetaName.Text);
                mcObj.gammaName = MCExpression.getPreparedNameString(this.textBoxResultgammaName.Text);
            }

            return mcObj;

        }  // getDataItem

        /// <summary>
        /// Opens the data editor for the vector picked in the picker next to the clicked button;
        /// with nothing picked it does nothing.
        /// </summary>
        private void buttonsViewVectors_Click(object sender, RoutedEventArgs e)
        {
            // bitte, wenn noetig, um eine Bestaetigung betr. einem Abbruch bereits laufender Task nachfragen.
            // Solange der aktuelle Task nicht beendet wird, duerfen/koennen wir hier nichts tun!
            // Sind wir hier, dann haben wir keinen running task ODER der user moechte wirklich abbrechen.
            // (Ansonsten tun wir nichts...)

            try
            {
                if (this.questionForCancellation() == true) return;

                // The cast assumes one of the four view buttons; any other button leaves
                // comboBoxTarget null and the handler returns early.
                Button? buttonSender = (Button)sender;
                ComboBox? comboBoxTarget = null;

                // when this method is called, then it is asumed that 
                // buttonViewVectorA, buttonViewVectorB, buttonViewVectorC and buttonViewVectorD are the only buttons which
                // are connected to this handler

                if (buttonSender == this.buttonViewVectorA)
                {
                    comboBoxTarget = this.comboBoxVectorA;
                }
                else if (buttonSender == this.buttonViewVectorB)
                {
                    comboBoxTarget = this.comboBoxVectorB;
                }
                else if (buttonSender == this.buttonViewVectorC)
                {
                    comboBoxTarget = this.comboBoxVectorC;
                }
                else if (buttonSender == this.buttonViewVectorD)
                {
                    comboBoxTarget = this.comboBoxVectorD;
                }
                if (comboBoxTarget?.SelectedItem == null) return;

                string? name = comboBoxTarget.SelectedItem.ToString();
                MCMat? mcMat = this.localMatList.Find(x => String.Compare(name, x.name) == 0);

                if (mcMat != null)
                {
                    // die Dim wird bereits von der aufrufenden ComboBox bestimmt
                    MCWindowDefMatrixData mcWinDefMatrixData = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, mcMat);

                    // includes DialogResult logic
                    if (mcWinDefMatrixData.ShowDialog() == true)
                    {
                        // The pickers are not refreshed here, because this editor changes only the
                        // entries of an existing matrix, not its name.
                        this.dialogDataChanged = true;
                    }
                    mcWinDefMatrixData.Dispose();
                }

            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }  // buttonsViewVectors_Click

        /// <summary>
        /// Opens the function editor on the local lists, for example to look at results stored as
        /// functions in symbolic mode.
        /// </summary>
        private void buttonViewResultFcts_Click(object sender, RoutedEventArgs e)
        {
            // bitte, wenn noetig, um eine Bestaetigung betr. einem Abbruch bereits laufender Task nachfragen
            // (Ansonsten tun wir nichts...)

            try
            {
                if (this.questionForCancellation() == true) return;

                // wir wollen die vollstaendige Ansicht bzgl. der MCFct
                string selectedItemName = String.Empty;
                MCWindowDefFct mcWinDefFct = new MCWindowDefFct(this.localScalarList, this.localMatList, this.localFctList, selectedItemName);

                if (mcWinDefFct?.ShowDialog() == true)
                {
                    this.updateComboBoxenVectorABCD();
                    this.dialogDataChanged = true;
                }

            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }  // buttonViewResultFcts_Click

        /// <summary>
        /// Only the pickers and the cursor are switched, while all buttons stay enabled; that is
        /// why every handler first asks questionForCancellation. MCTask.resetCtsAndToken runs both
        /// when locking and when unlocking.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            this.comboBoxVectorA.IsEnabled = isEn;
            this.comboBoxVectorB.IsEnabled = isEn;
            this.comboBoxVectorC.IsEnabled = isEn;
            this.comboBoxVectorD.IsEnabled = isEn;

            this.Cursor = isEn ? this.orgCursor : Cursors.Wait;

            MCTask.resetCtsAndToken();
        }  // dialogIsEnabled

        /// <summary>
        /// A true result means a task is still running and keeps running, and the caller must then
        /// do nothing; false means there is no task or the user agreed to cancel it.
        /// </summary>
        private bool questionForCancellation()
        {
            // bitte, wenn noetig, um eine Bestaetigung betr. einem Abbruch bereits laufender Task nachfragen
            // (Ansonsten tun wir nichts...)
            return MCTask.questionForCancellation(this.actionWorker_Task);
        }  // questionForCancellation

        /// <summary>
        /// Runs on the UI thread: collect inputs, validate, clear the old results, reconcile the
        /// symbolic/numeric flags of every picked vector, lock the pickers, then start the worker.
        /// Any failed step returns before the lock, so the dialog never stays locked without a
        /// running task.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            // nach Ansto&szlig; (= buttonCalcabc oder buttonCalcLinCombi) kommt Input in threadsicheres MCObjPassed
            // objPassed-Content betrifft die Zielmatrix sowie die Mitspieler

            try
            {
                // bitte, wenn noetig, um eine Bestaetigung betr. einem Abbruch bereits laufender Task nachfragen
                // (Ansonsten tun wir nichts...)
                if (this.questionForCancellation() == true) return;

                string rcStr = String.Empty;
                MCObjPassed mcObjPassed = this.getDataItem(sender, ref rcStr);

                // The null check comes first, so validationCheck is never called with a null
                // object.
                if ((mcObjPassed == null) || (this.validationCheck(mcObjPassed, ref rcStr) == false))
                {
                    return;
                }

                // Ergebnisanzeigen auf den Startzustand setzen
                this.labelResultabc.Content = String.Empty;
                this.labelResultRank.Content = String.Empty;
                this.labelResultalpha.Content = String.Empty;
                this.labelResultbeta.Content = String.Empty;
                this.labelResultgamma.Content = String.Empty;

                // This evaluator is used only for the flag reconciliation below; the worker
                // creates its own simplifier.
                MCExpressionEval mcExprEval = new MCExpressionEval(this.localScalarList, this.localMatList, this.localFctList);

                // Haben wir die Berechnung symbol. oder num. gewuenscht? -> Symbolic- und NumericFlag entsprechend abgleichen
                // symbolic- und numericChecked sind gegenseitig ausgeschlossen, beide koennen nicht gleichzeitig gesetzt sein
                if (mcObjPassed.mcMatA != null)
                    if (MCVarious.symbolicNumericGegencheck(mcExprEval, mcObjPassed.mcMatA) == false) return;
                if (mcObjPassed.mcMatB != null)
                    if (MCVarious.symbolicNumericGegencheck(mcExprEval, mcObjPassed.mcMatB) == false) return;
                if (mcObjPassed.mcMatC != null)
                    if (MCVarious.symbolicNumericGegencheck(mcExprEval, mcObjPassed.mcMatC) == false) return;
                if (mcObjPassed.mcMatD != null)
                    if (MCVarious.symbolicNumericGegencheck(mcExprEval, mcObjPassed.mcMatD) == false) return;

                // den Dialog blockieren, wir wollen ja nicht stoped werden...
                this.dialogIsEnabled(false);

                // Die eigentliche Arbeit wird in einem eigenen Arbeitsthread ausgefuehrt
                this.actionWorker_Task = Task.Factory.StartNew(() => this.actionWorker(mcObjPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // Unlocking here undoes the lock if the exception came after it, for example while
                // the task was being started.
                this.dialogIsEnabled(true);
                this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }

        }  // buttonAction_Click

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke. It unlocks first, so every later return
        /// still leaves the dialog usable.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed mcObjPassed)
        {
            try
            {
                this.dialogIsEnabled(true);

                if (mcObjPassed.rc == MCMat.MCMatError.OK)
                {
                    // With rc OK the worker has always created mcScalarabc, so a null here means
                    // unexpected data and nothing is stored.
                    if (mcObjPassed.mcScalarabc == null)
                    {
                        System.Windows.MessageBox.Show("Berechnung kehrt nicht mit erwarteten Daten zurück!\r\n\n" +
                            "Spatprodukt [<null>]!\r\n", "Fehler aufgetreten!");

                        return;
                    }
                    else if (mcObjPassed.mcButtonPressed == MCObjPassed.MCButtonPressed.LINEARCOMBINATION)
                    {
                        // When rc is OK in this mode, the worker has always created mcMatResult
                        // before solving, so the dereference is reached only with a non-null
                        // result. A result that is not a 3-row vector is rejected before any value
                        // is shown or stored.
                        if ((mcObjPassed.mcMatResult.isVector() == false) || (mcObjPassed.mcMatResult.rows != Const_expectedNrOfRowsInResultMat))
                        {
                            System.Windows.MessageBox.Show("Berechnung kehrt nicht mit erwarteten Daten zurück!\r\n\n" +
                                "Dimension des Ergebnisses: [" +
                                mcObjPassed.mcMatResult.rows.ToString() + ", " +
                                mcObjPassed.mcMatResult.columns.ToString() +
                                "]\r\n"
                                , "Fehler aufgetreten!");

                            return;
                        }
                    }

                    // Collects what placeInList stores, so the pickers are refreshed only when the
                    // matrix list actually changed.
                    MCVarious.MCReg regScMatFct = new MCVarious.MCReg();
                    // spat_ABC ist immer vorhanden
                    this.labelResultabc.Content = mcObjPassed.mcScalarabc.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                    this.labelResultRank.Content = mcObjPassed.rankOfAbc.ToString();

                    string scName = mcObjPassed.abcName;
                    MCScalar mcSc = mcObjPassed.mcScalarabc;
                    // The triple product is stored in both modes, under its name, unless the name
                    // is empty or rejected.
                    this.placeInList(scName, mcSc, mcObjPassed.symbolicChecked, regScMatFct);

                    if (mcObjPassed.mcButtonPressed == MCObjPassed.MCButtonPressed.LINEARCOMBINATION)
                    {
                        // Without a confirmed combination no coefficient is stored; all three
                        // labels show the same text.
                        if (mcObjPassed.successfulCombination == false)
                        {
                            string noSolution = "keine Lösung!";

                            this.labelResultalpha.Content = noSolution;
                            this.labelResultbeta.Content = noSolution;
                            this.labelResultgamma.Content = noSolution;
                        }
                        else
                        {
                            // mcMatResult ist immer 3x1 - Struktur
                            MCScalar mcScAlpha = mcObjPassed.mcMatResult.m[Const_rowAlpha, 0];
                            MCScalar mcScBeta = mcObjPassed.mcMatResult.m[Const_rowBeta, 0];
                            MCScalar mcScGamma = mcObjPassed.mcMatResult.m[Const_rowGamma, 0];

                            this.labelResultalpha.Content = mcScAlpha.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                            this.labelResultbeta.Content = mcScBeta.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                            this.labelResultgamma.Content = mcScGamma.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);

                            // Each coefficient is stored separately under its own name, as a
                            // function in symbolic mode and as a scalar otherwise.
                            this.placeInList(mcObjPassed.alphaName, mcScAlpha, mcObjPassed.symbolicChecked, regScMatFct);
                            this.placeInList(mcObjPassed.betaName, mcScBeta, mcObjPassed.symbolicChecked, regScMatFct);
                            this.placeInList(mcObjPassed.gammaName, mcScGamma, mcObjPassed.symbolicChecked, regScMatFct);
                        }
                    }

                    // im Bedarfsfall Nachfuehrung der Namenslisten
                    if (regScMatFct.matListChanged == true)
                    {
                        this.updateComboBoxenVectorABCD();
                    }
                }
                else if (mcObjPassed.rc == MCMat.MCMatError.EXCEPTION)
                {
                    // The EXCEPTION case shows the caught message; OPERATION_CANCELED and solver
                    // error codes fall through to the generic message below.
                    System.Windows.MessageBox.Show("Exception aufgetreten!\r\n\nrc = [" +
                        mcObjPassed.rc.ToString() + "]\r\n[" +
                        mcObjPassed.excStr + "]", "Fehler");

                }
                else
                {
                    System.Windows.MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" +
                        mcObjPassed.rc.ToString() + "]\r\n" + mcObjPassed.excStr, "Fehler aufgetreten!");
                }

            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }

        }  // showActionWorkerResult

        /// <summary>
        /// Stores one result under its name in the local lists. Nothing happens for an empty name,
        /// or when the constructed item ends up with an empty name or fails
        /// MCVarious.validationCheck; only an item actually placed is registered in mcReg and marks
        /// the dialog as changed.
        /// </summary>
        private void placeInList(string name, MCScalar mcSc, bool symbolicChecked, MCVarious.MCReg mcReg)
        {
            if (name.Length > 0)
            {
                if (symbolicChecked == true)
                {
                    // In symbolic mode the value is kept as a function built from the
                    // high-precision string, so its expression stays available instead of being
                    // reduced to a number.
                    MCFct fctItem = new MCFct(name, mcSc.getStringValue(MCOptions.MCPrecision.HIGH));

                    // nur wenn die Fct gefahrlos in die Liste uebernommen werden kann, wird sie eingetragen
                    if (fctItem.name.Length > 0)
                    {
                        if (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, fctItem) == true)
                        {
                            MCVarious.MCReg mcFct = MCVarious.placeMCFctInList(this.localScalarList, this.localMatList, this.localFctList, fctItem);
                            mcReg.Add(mcFct);
                            this.dialogDataChanged = true;
                        }
                    }
                }
                else
                {
                    // In numeric mode a new scalar is built from the result under the chosen name.
                    MCScalar scItem = new MCScalar(name, mcSc);

                    // nur wenn der Scalar gefahrlos in die Liste uebernommen werden kann, wird er eingetragen
                    if (scItem.name.Length > 0)
                    {
                        if (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, scItem) == true)
                        {
                            MCVarious.MCReg mcScalar = MCVarious.placeMCScalarInList(this.localScalarList, this.localMatList, this.localFctList, scItem);
                            mcReg.Add(mcScalar);
                            this.dialogDataChanged = true;
                        }
                    }
                }
            }

        }  // placeInList

        /// <summary>
        /// Runs on a pool thread. It builds the matrix M = [a b c] from the picked vectors, so
        /// det(M) is the triple product [abc]; for the linear combination it then solves M·(α, β,
        /// γ) = d. Every outcome, including exceptions, ends in the single Dispatcher.Invoke at the
        /// end, which blocks this thread until the UI has processed the result.
        /// </summary>
        private void actionWorker(object obj_para)
        {
            MCObjPassed mcIO = (MCObjPassed)obj_para;
            MCMat.MCMatError rcLocal = MCMat.MCMatError.UNDEF;

            try
            {
                // Hinweis: mcOptions sind ReadOnly
                MCOptions mcOptions = MCOptions.getMainOptionElement();

                // The simplifier exists only in symbolic mode; null here also tells the later
                // steps to skip the plausibility pass.
                MCExpressionSimplify mcExprSimp = mcIO.symbolicChecked ?
                                                  new MCExpressionSimplify(this.localScalarList, this.localMatList, this.localFctList) :
                                                  null;

                MCMat spatMat;

                // die spat-Mat ist von der Dim 3x3 und wird aus den von uns abgegriffenen 3er-Vektoren erzeugt
                spatMat = new MCMat("SpatABC", Const_SpatMatrixRows, Const_SpatMatrixColumns, false);
                // The fresh matrix is filled empty before its entries are set, so every cell holds
                // a scalar before assignment.
                MCMat.emptyFill(spatMat);

                // Entry row of a goes into column 0, of b into column 1, of c into column 2. For
                // example a = (1,0,0), b = (0,1,0), c = (0,0,1) gives the identity, so [abc] = 1
                // and the rank is 3. Entries are copied so the computation never changes the
                // stored vectors.
                for (int row = 0; row < Const_SpatMatrixRows; row++)
                {
                    spatMat.m[row, Const_rowAlpha] = mcIO.mcMatA.m[row, 0].getCopy();
                    spatMat.m[row, Const_rowBeta] = mcIO.mcMatB.m[row, 0].getCopy();
                    spatMat.m[row, Const_rowGamma] = mcIO.mcMatC.m[row, 0].getCopy();
                }

                // Created with the result name before the determinant call, which receives it by
                // reference and may replace it.
                mcIO.mcScalarabc = new MCScalar(mcIO.abcName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                // Symbolic mode uses the CSR determinant algorithm with the simplifier; numeric
                // mode uses EXACT with the determinant tolerance from the options.
                rcLocal = MCMat.determinant(spatMat, ref mcIO.mcScalarabc, mcIO.symbolicChecked ? MCMat.MCMatDetAlg.CSR : MCMat.MCMatDetAlg.EXACT, mcOptions.toleranceForDeterminant, mcExprSimp);

                if (rcLocal == MCMat.MCMatError.OK)
                {
                    // The rank is computed only after a successful determinant. For example, if c
                    // = a + b the determinant is 0 and the rank drops to 2.
                    rcLocal = MCMat.rankOfMat(spatMat, mcOptions.toleranceForRank, out mcIO.rankOfAbc);
                }

                // Linearkombination: spatMat x (alpha, beta, gamma) = d loesen
                if (mcIO.mcButtonPressed == MCObjPassed.MCButtonPressed.LINEARCOMBINATION)
                {
                    if (rcLocal == MCMat.MCMatError.OK)
                    {
                        // d is copied into its own 3x1 vector, like a, b and c, so the solver
                        // works on copies only.
                        MCMat vectorD = new MCMat("VectorD", 3, 1, true);
                        MCMat.emptyFill(vectorD);

                        for (int row = 0; row < Const_SpatMatrixRows; row++)
                        {
                            vectorD.m[row, 0] = mcIO.mcMatD.m[row, 0].getCopy();
                        }

                        mcIO.mcMatResult = new MCMat("LinCombiResult", 3, 1, false);
                        MCMat.emptyFill(mcIO.mcMatResult);

                        // With the identity example above and d = (2,3,4), the solution is α = 2,
                        // β = 3, γ = 4.
                        rcLocal = MCMat.solve_GJP_WithSingularity(spatMat, mcIO.mcMatResult, vectorD, mcOptions.toleranceForSolver, new MCScalar(0.0), -1, out List<int> permutations, mcExprSimp);

                        // noch nachzupruefen ist, ob die Relation spatMat x mcMatResult = vectorD auch wirklich aufgeht
                        // checkMat (3x1) = spatMat (3x3) x result (3x1)
                        MCMat checkMat = new MCMat("checkMat", 3, 1, true);
                        // Multiplying M by the solution back into checkMat shows whether the
                        // solver's output really reproduces d.
                        rcLocal = MCMat.matProduct(spatMat, mcIO.mcMatResult, checkMat);

                        // wir vergleichen checkMat und vectorD
                        if (rcLocal == MCMat.MCMatError.OK)
                        {
                            // The combination counts as successful only when
                            // MCVarious.deltaPrecision returns false for vectorD against checkMat
                            // at the 1e-5 limit.
                            mcIO.successfulCombination = (MCVarious.deltaPrecision(vectorD, checkMat, Const_minPrecisionInCheckForCombination) == false);
                        }
                    }

                }  // Linearkombi

                // The status is published before the plausibility pass, so the UI sees the status
                // of the calculation itself.
                mcIO.rc = rcLocal;

                // wenn die Berechnung korrekt war und symbolisch gerechnet wurde, werden die Ergebnisse noch auf Plausibilitaet bereinigt
                if ((rcLocal == MCMat.MCMatError.OK) && (mcExprSimp != null))
                {
                    MCExpressionPlausibility mcExprPl = new MCExpressionPlausibility(mcExprSimp, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                    // The triple product's expression string is replaced by the checked version,
                    // while the solution matrix is passed to the check as a whole.
                    mcIO.mcScalarabc.str_value = mcExprPl.checkPlausibility(mcIO.mcScalarabc.str_value);

                    if (mcIO.mcMatResult != null)
                    {
                        _ = mcExprPl.checkPlausibility(mcIO.mcMatResult);
                    }
                }

                if (rcLocal != MCMat.MCMatError.OK)
                {
                    mcIO.excStr = "Die Operation konnte nicht durchgeführt werden!";
                }

            }
            catch (Exception exc)
            {
                mcIO.excStr = exc.Message;
                // A cancellation through the shared token is reported separately from other
                // exceptions, so the UI shows a status message instead of an exception message.
                mcIO.rc = (MCTask.isOperationCanceledException(exc) == true) ? MCMat.MCMatError.OPERATION_CANCELED : MCMat.MCMatError.EXCEPTION;
            }

            // Ergebnis im UI-Thread anzeigen
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(this.showActionWorkerResult), mcIO);
        }  // actionWorker

        /// <summary>
        /// Drops the local copies and closes without touching the caller's lists. DialogResult
        /// stays unset unless an earlier Apply marked the data as applied.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Abbruch von button Cancel - es werden keine Daten weiter benutzt, nur das Fenster wird entsorgt (geschlossen)
            try
            {
                // bitte, wenn noetig, um eine Bestaetigung betr. einem Abbruch bereits laufender Task nachfragen
                // (Ansonsten tun wir nichts...)
                if (this.questionForCancellation() == true) return;

                // Clearing the local lists before Close is enough to discard all edits, since the
                // caller's lists were never modified.
                this.localScalarList.Clear();
                this.localMatList.Clear();
                this.localFctList.Clear();

                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }

        }  // buttonCancel_Click

        /// <summary>
        /// Overwrites the contents of the caller's lists with fresh copies of the local items and
        /// keeps the dialog open, so further work in the dialog does not alter what was applied.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            // Apply Button: die Editierung wird ins Hauptfenster &uuml;bernommen, der Dialog bleibt offen
            try
            {
                // bitte, wenn noetig, um eine Bestaetigung betr. einem Abbruch bereits laufender Task nachfragen
                // (Ansonsten tun wir nichts...)
                if (this.questionForCancellation() == true) return;

                // The caller's list objects are kept and only their contents replaced, so the
                // caller's references stay valid.
                this.pOrgScalarList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgFctList.Clear();

                foreach (MCScalar scalarItem in this.localScalarList)
                {
                    this.pOrgScalarList.Add(scalarItem.getCopy());
                }

                foreach (MCMat matItem in this.localMatList)
                {
                    this.pOrgMatList.Add(matItem.getCopy());
                }

                foreach (MCFct fctItem in this.localFctList)
                {
                    this.pOrgFctList.Add(fctItem.getCopy());
                }

                // Applied is recorded only when something changed, so Window_Closing reports
                // DialogResult true only for real changes.
                if (this.dialogDataChanged == true)
                {
                    this.dialogDataApplied = true;
                }

            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }

        }  // buttonApply_Click

        /// <summary>
        /// Unlike Apply, this moves the local objects themselves into the caller's lists without
        /// copying, then clears the local lists so the dialog no longer holds them.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // Ok Button: die Editierung wird ins Hauptfenster &uuml;bernommen und der Dialog geschlossen
            try
            {
                // bitte, wenn noetig, um eine Bestaetigung betr. einem Abbruch bereits laufender Task nachfragen
                // (Ansonsten tun wir nichts...)
                if (this.questionForCancellation() == true) return;

                this.pOrgScalarList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgFctList.Clear();

                foreach (MCScalar scalarItem in this.localScalarList)
                {
                    this.pOrgScalarList.Add(scalarItem);
                }

                foreach (MCMat matItem in this.localMatList)
                {
                    this.pOrgMatList.Add(matItem);
                }

                foreach (MCFct fctItem in this.localFctList)
                {
                    this.pOrgFctList.Add(fctItem);
                }

                this.localScalarList.Clear();
                this.localMatList.Clear();
                this.localFctList.Clear();

                if (this.dialogDataChanged == true)
                {
                    this.dialogDataApplied = true;
                }

                // DialogResult wird in Window_Closing gesetzt
                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }

        }  // buttonOk_Click

        /// <summary>
        /// F1 opens the help file's keyword index at the given topic; Escape behaves exactly like
        /// the cancel button, including the question about a running task.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                string helpTopic = @"Spatprodukt";
                string helpFile = @"MCAnaHelp.chm";
                // Hilfe mit dem Stichwort im Index oeffnen
                System.Windows.Forms.Help.ShowHelp(null, helpFile, System.Windows.Forms.HelpNavigator.KeywordIndex, helpTopic);
            }
            else if (e.Key == Key.Escape)
                this.buttonCancel_Click(sender, null);
        }  // Window_KeyDown

        /// <summary>
        /// Runs for every close, including the one from Ok and Cancel. If a task is still running
        /// and the user keeps it, closing is vetoed; otherwise DialogResult becomes true only when
        /// changed data was applied.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // bitte, wenn noetig, um eine Bestaetigung betr. einem Abbruch bereits laufender Task nachfragen.
                // Laeuft die Task weiter, bleibt der Dialog offen
                if (this.questionForCancellation() == true)
                {
                    e.Cancel = true;
                    return;
                }

                // wurden Daten uebernommen, melden wir dies ueber DialogResult zurueck
                if (this.dialogDataApplied == true)
                {
                    this.DialogResult = true;
                }

            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }

        }  // Window_Closing

    }  // class MCWindowOp3DVectorSpatLinKombi
}  // MCAnalysis
