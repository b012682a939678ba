/*
 * Lets the user pick three 3D vectors a, b, c, and optionally a fourth vector d, from the
 * program's matrix list. It computes the triple product (the determinant of the 3x3 matrix with a,
 * b, c as columns) and that matrix's rank, and it can solve for the coefficients α, β, γ with α·a
 * + β·b + γ·c = d. The window edits private copies of the caller's scalar, matrix and function
 * lists. A button click collects inputs into an MCObjPassed object, validates them and hands it to
 * a background task. The task writes its results into the same object and marshals it back to the
 * UI thread, which displays the results and stores named results in the local lists. Apply copies
 * the local lists into the caller's lists, OK moves them there and closes, and Cancel discards
 * them.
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
    /// Interaction logic for MCWindowOp3DVectorSpatLinKombi.xaml
    /// </summary>
    public partial class MCWindowOp3DVectorSpatLinKombi : Window
    {
        /// <summary>
        /// Carries one calculation from the UI thread to the worker and back. getDataItem fills the
        /// inputs (vectors, names, symbolic flag, button). actionWorker fills mcScalarabc,
        /// rankOfAbc, mcMatResult, successfulCombination, rc and excStr, which
        /// showActionWorkerResult then reads.
        /// </summary>
        private class MCObjPassed
        {
            /// <summary>
            /// Records which calculate button started the run; it stays UNDEF only when getDataItem
            /// rejects the sender and returns null.
            /// </summary>
            public enum MCButtonPressed { UNDEF, SPATPRODUCT, LINEARCOMBINATION };

            /// <summary>
            /// a, b and c become the columns 0, 1 and 2 of the triple-product matrix; d is set only
            /// for LINEARCOMBINATION and stays null otherwise.
            /// </summary>
            public MCMat mcMatA;
            public MCMat mcMatB;
            public MCMat mcMatC;
            public MCMat mcMatD;
            /// <summary>
            /// When true, the determinant uses the exact generic algorithm with a simplifier, and
            /// placeInList stores results as functions instead of scalars.
            /// </summary>
            public bool symbolicChecked;
            public MCButtonPressed mcButtonPressed;
            /// <summary>
            /// Names are already passed through getPreparedNameString; an empty name means
            /// placeInList does not store that result.
            /// </summary>
            public string abcName;
            public string alphaName;
            public string betaName;
            public string gammaName;
            /// <summary>
            /// Holds the determinant of the a, b, c matrix, which is the triple product a·(b×c).
            /// </summary>
            public MCScalar mcScalarabc;
            /// <summary>
            /// Holds the 3x1 coefficient vector; rows Const_rowAlpha, Const_rowBeta and
            /// Const_rowGamma hold α, β and γ.
            /// </summary>
            public MCMat mcMatResult;
            public int rankOfAbc;
            public MCMat.MCMatError rc;
            public bool successfulCombination;
            public string excStr;

            public MCObjPassed()
            {   
                mcMatA = null;
                mcMatB = null;
                mcMatC = null;
                mcMatD = null;
                symbolicChecked = false;
                mcButtonPressed = MCButtonPressed.UNDEF;
                abcName = String.Empty;
                alphaName = String.Empty;
                betaName = String.Empty;
                gammaName = String.Empty;
                mcScalarabc = null;
                mcMatResult = null;
                // Preset to 3; actionWorker overwrites it through rankOfMat whenever the
                // determinant succeeded, and it is only displayed when rc ends as OK.
                rankOfAbc = 3;

                // Only OK leads to results being shown and stored; EXCEPTION and every other code
                // produce an error message box.
                rc = MCMat.MCMatError.UNDEF;
                // Becomes true only when multiplying the matrix by the found coefficients
                // reproduces d within Const_minPrecisionInCheckForCombination.
                successfulCombination = false;
                excStr = String.Empty;
            }
        };

        //---Fields--------------------------------------------------
        private List<MCScalar> pOrgScalarList;
        /// <summary>
        /// The pOrg lists are the caller's lists and are written only by Apply and OK; all editing
        /// and result storage work on the local lists.
        /// </summary>
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        /// <summary>
        /// Per-item copies made in the constructor, so sub-dialogs and stored results do not reach
        /// the caller until Apply or OK.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        /// <summary>
        /// Set to true when a sub-dialog returns true or when placeInList stores a result; it is
        /// never reset to false after that.
        /// </summary>
        private bool dialogDataChanged;    // Änderung von ScalarList, Matrizen und Funktionen
        /// <summary>
        /// Set to true by Apply or OK only if dialogDataChanged is true; Window_Closing turns it
        /// into DialogResult = true.
        /// </summary>
        private bool dialogDataApplied;    // Anwendung der (ggf. geänderten) Liste auf orgList

        // Asynchronous Function
        Task actionWorker_Task;
        /// <summary>
        /// Cursor at construction time, restored by dialogIsEnabled(true) after the wait cursor.
        /// </summary>
        Cursor orgCursor;

        /// <summary>
        /// The triple product needs a square 3x3 matrix; each vector contributes its first three
        /// entries of column 0.
        /// </summary>
        private const int Const_SpatMatrixRows = 3;
        private const int Const_SpatMatrixColumns = 3;

        // Indizes bei der Lösung der Linear kombinatorischen Auflösung
        const int Const_rowAlpha = 0;
        /// <summary>
        /// Row indices into the 3x1 result vector; with result (2, -1, 0.5), β = -1 is read from
        /// row 1.
        /// </summary>
        const int Const_rowBeta = 1;
        const int Const_rowGamma = 2;
        const int Const_stdRankOfSpatMat = 3;
        /// <summary>
        /// showActionWorkerResult rejects a linear-combination result that is not a vector with
        /// this many rows.
        /// </summary>
        const int Const_expectedNrOfRowsInResultMat = 3;

        /// <summary>
        /// Tolerance passed to MCVarious.deltaPrecision when the product of the matrix and the
        /// coefficients is compared with d.
        /// </summary>
        const double Const_minPrecisionInCheckForCombination = 0.00001;
        // Ende Fields--------------------------------------------------------
        //---------------------------------------------------------------
        public MCWindowOp3DVectorSpatLinKombi(List<MCScalar> pOSL,
                                              List<MCMat> pOML,
                                              List<MCFct> pOFL)
        {
            // Creates the XAML-defined controls, which must exist before the text boxes are filled
            // below.
            InitializeComponent();

            // Loads the window icon from a resource packed into the application assembly.
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            actionWorker_Task = null;
            orgCursor = this.Cursor;

            // Keeps references to the caller's lists; Apply and OK replace their contents in
            // place.
            this.pOrgFctList = pOFL;
            this.pOrgMatList = pOML;
            this.pOrgScalarList = pOSL;

            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();

            // A null caller list leaves its local list empty.
            if (this.pOrgScalarList != null)
            {
                foreach (MCScalar mcScalar in this.pOrgScalarList)
                {
                    // Copies each item so that edits in this window leave the caller's objects
                    // untouched until Apply or OK.
                    this.localScalarList.Add(mcScalar.getCopy());
                }
            }

            if (this.pOrgMatList != null)
            {
                foreach (MCMat mcMat in this.pOrgMatList)
                {
                    this.localMatList.Add(mcMat.getCopy());
                }
            }

            if (this.pOrgFctList != null)
            {
                foreach (MCFct mcFct in this.pOrgFctList)
                {
                    this.localFctList.Add(mcFct.getCopy());
                }
            }

            // No change has happened yet, so closing without action leaves DialogResult unset.
            dialogDataChanged = false;
            dialogDataApplied = false;

            // Gives each name box the small and capital Greek letters, then sets the default names
            // abc, α, β and γ.
            textBoxResultabcName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxResultabcName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxResultabcName.Text = "abc";

            textBoxResultalphaName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxResultalphaName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxResultalphaName.Text = "α";

            textBoxResultbetaName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxResultbetaName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxResultbetaName.Text = "β";

            textBoxResultgammaName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxResultgammaName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxResultgammaName.Text = "γ";
        }

        /// <summary>
        /// Forwards to the shared exception dialog, with an optional leading text.
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        //----------------------------------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the vector combo boxes from the local matrix list once the window is shown.
            try
            {
                this.updateComboBoxenVectorABCD();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Refills all four vector combo boxes with the names of local matrices whose is3dVector is
        /// true, and tries to keep each box's previous selection by name. It is called after any
        /// action that may have changed the matrix list.
        /// </summary>
        private void updateComboBoxenVectorABCD()
        {
            // Runs over the four combo boxes a to d; the default case cannot be reached with i
            // from 0 to 3.
            for(int i = 0; i < 4; ++i)
            {
                ComboBox cb = null;

                switch (i)
                {
                    case 0: cb = this.comboBoxVectorA; break;
                    case 1: cb = this.comboBoxVectorB; break;
                    case 2: cb = this.comboBoxVectorC; break;
                    case 3: cb = this.comboBoxVectorD; break;

                    default:
                        throw new Exception("Interner Fehler: unexpected case i=[" + i.ToString() + "] im update der VektorComboBoxen!");
                } //switch

                // The current selection is read as a string before Clear, because clearing the
                // items drops the selected item.
                String curDat = (cb.SelectedItem != null ? cb.SelectedItem.ToString() : String.Empty);

                cb.Items.Clear();
                foreach (MCMat m in localMatList)
                {
                    if (m.is3dVector)
                    {
                        cb.Items.Add(m.name);
                    }

                } //foreach

                // Restores the earlier choice by name; an empty string is used when nothing was
                // selected.
                cb.SelectedItem = curDat;

            } //for


        }

        /// <summary>
        /// Double-clicking a vector box opens the matrix definition dialog on the local lists,
        /// preset with the selected name, or an empty name when none is selected.
        /// </summary>
        private void comboBoxes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Like every handler that starts new work or closes, this returns when
                // questionForCancellation, called with the current worker task, yields true.
                if(questionForCancellation() == true)
                {
                    return;
                }

                string curName = (((sender as ComboBox).SelectedItem != null) ? ((sender as ComboBox).SelectedItem.ToString()) : String.Empty);

                MCWindowDefMatrix matDial = new MCWindowDefMatrix(localScalarList,
                                                                  localMatList,
                                                                  localFctList,
                                                                  curName);

                // On a true result the matrix list may have new or changed vectors, so the boxes
                // are refilled and the change is flagged.
                if ((matDial?.ShowDialog()).GetValueOrDefault() == true)
                {
                    this.updateComboBoxenVectorABCD();
                    dialogDataChanged = true;
                } //if

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Appends a message for each invalid result name to rc_str and shows the whole text if it
        /// is non-empty. rc_str already holds any missing-vector messages from getDataItem, so
        /// those also make this return false. Empty names are not checked.
        /// </summary>
        private bool validationCheck(MCObjPassed mcObj, ref String rc_str)
        {
            bool rc = true;

            if (mcObj.abcName.Length > 0)
            {
                MCExpression.isValidName(mcObj.abcName, ref rc_str, null);
            }

            // Names for α, β and γ matter only for the linear combination; the triple product
            // checks only the abc name.
            if (mcObj.mcButtonPressed == MCObjPassed.MCButtonPressed.LINEARCOMBINATION)
            {
                if (mcObj.alphaName.Length > 0)
                {
                    MCExpression.isValidName(mcObj.alphaName, ref rc_str, null);
                }

                if (mcObj.betaName.Length > 0)
                {
                    MCExpression.isValidName(mcObj.betaName, ref rc_str, null);
                }

                if (mcObj.gammaName.Length > 0)
                {
                    MCExpression.isValidName(mcObj.gammaName, ref rc_str, null);
                }
            }

            if (rc_str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + rc_str, "Fehler");
                rc = false;

            } //if

            return rc;
        }

        /// <summary>
        /// Builds an MCObjPassed from the current controls. The button that was clicked decides the
        /// mode; a sender other than the two calculate buttons gives null. Missing or unknown
        /// vectors do not stop the method: each one appends a message to rcStr and leaves that
        /// matrix null, and validationCheck then rejects the object.
        /// </summary>
        private MCObjPassed getDataItem(object sender, ref String rcStr)
        {
            MCObjPassed mcObj = new MCObjPassed();

            if (sender == (object)this.buttonCalcabc)
            {
                mcObj.mcButtonPressed = MCObjPassed.MCButtonPressed.SPATPRODUCT;
            }
            else if (sender == (object)this.buttonCalcLinCombi)
            {
                mcObj.mcButtonPressed = MCObjPassed.MCButtonPressed.LINEARCOMBINATION;
            }
            else
            {
                rcStr = rcStr + "- unbekannte Auslösung der Berechnung!\r\n";
                return null;
            }

            // A null IsChecked state counts as not symbolic.
            mcObj.symbolicChecked = checkBoxSymbolic.IsChecked.GetValueOrDefault();


            if (comboBoxVectorA.SelectedItem == null)
            {
                rcStr = rcStr + "- Kein Vektor a ausgewählt!\r\n";
            }
            else
            {
                String vecName = this.comboBoxVectorA.SelectedItem.ToString();

                // Looks up the vector by name with String.Compare, so the name must compare equal;
                // the first matching matrix in the list is used.
                mcObj.mcMatA = localMatList.Find(x => String.Compare(x.name, vecName) == 0);

                if (mcObj.mcMatA == null)
                {
                    rcStr = rcStr + "- Vektor a mit Namen [" + vecName + "] nicht gefunden!\r\n";
                }
            }

            if (comboBoxVectorB.SelectedItem == null)
            {
                rcStr = rcStr + "- Kein Vektor b ausgewählt!\r\n";
            }
            else
            {
                String vecName = this.comboBoxVectorB.SelectedItem.ToString();
                mcObj.mcMatB = localMatList.Find(x => String.Compare(x.name, vecName) == 0);

                if (mcObj.mcMatB == null)
                {
                    rcStr = rcStr + "- Vektor b mit Namen [" + vecName + "] nicht gefunden!\r\n";
                }
            }

            if (comboBoxVectorC.SelectedItem == null)
            {
                rcStr = rcStr + "- Kein Vektor c ausgewählt!\r\n";
            }
            else
            {
                String vecName = this.comboBoxVectorC.SelectedItem.ToString();

                mcObj.mcMatC = localMatList.Find(x => String.Compare(x.name, vecName) == 0);

                if (mcObj.mcMatC == null)
                {
                    rcStr = rcStr + "- Vektor c mit Namen [" + vecName + "] nicht gefunden!\r\n";
                }
            }

            // The triple-product name is read in both modes, because the linear combination also
            // computes and stores the determinant.
            mcObj.abcName = MCExpression.getPreparedNameString(textBoxResultabcName.Text);

            // d and the three coefficient names are read only for the linear combination; for the
            // triple product mcMatD stays null and the names stay empty.
            if (mcObj.mcButtonPressed == MCObjPassed.MCButtonPressed.LINEARCOMBINATION)
            {
                if (comboBoxVectorD.SelectedItem == null)
                {
                    rcStr = rcStr + "- Kein Vektor d ausgewählt!\r\n";
                }
                else
                {
                    String vecName = this.comboBoxVectorD.SelectedItem.ToString();

                    mcObj.mcMatD = localMatList.Find(x => String.Compare(x.name, vecName) == 0);

                    if (mcObj.mcMatD == null)
                    {
                        rcStr = rcStr + "- Vektor d mit Namen [" + vecName + "] nicht gefunden!\r\n";
                    }
                }
                mcObj.alphaName = MCExpression.getPreparedNameString(textBoxResultalphaName.Text);
                mcObj.betaName = MCExpression.getPreparedNameString(textBoxResultbetaName.Text);
                mcObj.gammaName = MCExpression.getPreparedNameString(textBoxResultgammaName.Text);
            }

        return mcObj;
        }

        /// <summary>
        /// Shared handler for the four view buttons. It maps the clicked button to its combo box
        /// and opens the matrix data dialog on the matrix object found in the local list. Edits
        /// therefore act on that local object directly, and a true result only sets the change
        /// flag.
        /// </summary>
        private void buttonsViewVectors_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation() == true)
                {
                    return;
                }

                Button curButton = (Button)sender;
                ComboBox curComboBox = null;

                if (curButton == this.buttonViewVectorA)
                {
                    curComboBox = this.comboBoxVectorA;
                }
                else if (curButton == this.buttonViewVectorB)
                {
                    curComboBox = this.comboBoxVectorB;
                }
                else if (curButton == this.buttonViewVectorC)
                {
                    curComboBox = this.comboBoxVectorC;
                }
                else if (curButton == this.buttonViewVectorD)
                {
                    curComboBox = this.comboBoxVectorD;
                }

                // Does nothing when the button matches none of the four or its box has no
                // selection.
                if ((curComboBox == null) || (curComboBox.SelectedItem == null))
                {
                    return;
                }

                String matName = curComboBox.SelectedItem.ToString();

                MCMat curMat = this.localMatList.Find(x => String.Compare(matName, x.name) == 0);


                if (curMat != null)
                {
                    MCWindowDefMatrixData matDial = new MCWindowDefMatrixData(
                                                                    this.localScalarList,
                                                                    this.localMatList,
                                                                    this.localFctList,
                                                                    curMat);
                    if ((matDial.ShowDialog()).GetValueOrDefault() == true)
                    {
                        this.dialogDataChanged = true;
                    } //if
                    // Releases the data dialog once it has returned.
                    matDial.Dispose();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }

        }

        /// <summary>
        /// Opens the function definition dialog with no preset name. On a true result the combo
        /// boxes are refilled, since the dialog works on the same local lists, and the change is
        /// flagged.
        /// </summary>
        private void buttonViewResultFcts_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation() == true)
                {
                    return;
                }

                String curName = String.Empty;

                MCWindowDefFct fctDial = new MCWindowDefFct(this.localScalarList,
                                                            this.localMatList,
                                                            this.localFctList,
                                                            curName);
                if ((fctDial?.ShowDialog()).GetValueOrDefault() == true)
                {
                    this.updateComboBoxenVectorABCD();
                    this.dialogDataChanged = true;
                } //if

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Enables or disables only the four vector combo boxes and switches between the wait
        /// cursor and the original cursor. It is called before a run starts and again when its
        /// result arrives.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            this.comboBoxVectorA.IsEnabled = isEn;
            this.comboBoxVectorB.IsEnabled = isEn;
            this.comboBoxVectorC.IsEnabled = isEn;
            this.comboBoxVectorD.IsEnabled = isEn;

            this.Cursor = (isEn == true ? orgCursor : Cursors.Wait);

            // buttonAction_Click calls this just before Task.Factory.StartNew, so the
            // MCTask.cancellationToken passed there is read after this reset.
            MCTask.resetCtsAndToken();
        }

        private bool questionForCancellation()
        {
            return MCTask.questionForCancellation(actionWorker_Task);
        }

        /// <summary>
        /// Shared handler for both calculate buttons. It builds and validates the input object and
        /// checks each chosen vector with symbolicNumericGegencheck. Only after all of these pass
        /// does it start actionWorker on a background task.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }

                String rcStr = String.Empty;
                MCObjPassed mcObj = this.getDataItem(sender, ref rcStr);

                // Null comes only from an unknown sender; the collected message is not shown in
                // that case.
                if(mcObj == null)
                {
                    return;
                }


                if (validationCheck(mcObj, ref rcStr) == false)
                {
                    return;
                }

                // Clears the previous results first, so that a failed run does not leave old
                // values next to the new inputs.
                this.labelResultabc.Content = String.Empty;
                this.labelResultRank.Content = String.Empty;
                this.labelResultalpha.Content = String.Empty;
                this.labelResultbeta.Content = String.Empty;
                this.labelResultgamma.Content = String.Empty;

                // One evaluator over the local lists is used to check every selected vector; any
                // false result aborts before the task starts.
                var mcExprEval = new MCExpressionEval(localScalarList,
                                                      localMatList,
                                                      localFctList);
                if (mcObj.mcMatA != null)
                {
                    if (MCVarious.symbolicNumericGegencheck(mcExprEval, mcObj.mcMatA) == false)
                    {
                        return;
                    }
                }
                if (mcObj.mcMatB != null)
                {
                    if(MCVarious.symbolicNumericGegencheck(mcExprEval, mcObj.mcMatB) == false)
                    {
                        return;
                    }
                }
                if (mcObj.mcMatC != null)
                {
                    if (MCVarious.symbolicNumericGegencheck(mcExprEval, mcObj.mcMatC) == false)
                    {
                        return;
                    }
                }
                if (mcObj.mcMatD != null)
                {
                    if (MCVarious.symbolicNumericGegencheck(mcExprEval, mcObj.mcMatD) == false)
                    {
                        return;
                    }
                }


                // Disabling happens before StartNew so the vector selection cannot change while
                // the worker reads the vectors.
                dialogIsEnabled(false);

                // The lambda captures mcObj; the worker fills it in and hands it back through
                // Dispatcher.Invoke, so no other state is shared.
                this.actionWorker_Task = Task.Factory.StartNew(() => this.actionWorker(mcObj), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // If starting fails, the controls and cursor are restored before the message is
                // shown.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke from actionWorker. It re-enables the
        /// dialog first so that every return path leaves it usable. For rc OK it checks the
        /// result's shape, shows the determinant and rank, and stores named results. For any other
        /// rc it shows an error box.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed objPassed)
        {
            try
            {
                dialogIsEnabled(true);


                if (objPassed.rc == MCMat.MCMatError.OK)
                {
                    // A null determinant with rc OK is treated as unexpected data and nothing is
                    // shown or stored.
                    if (objPassed.mcScalarabc == null)
                    {
                        MessageBox.Show("Berechnung kehrt nicht mit erwarteten Daten zurück!\r\n" +
                                        "\n" +
                                        "Spatprodukt [<null>]!\r\n",
                                        "Fehler aufgetreten!");
                        return;
                    }

                    if (objPassed.mcButtonPressed == MCObjPassed.MCButtonPressed.LINEARCOMBINATION)
                    {
                        // mcMatResult is not null here, because in this mode rc can only be OK
                        // after the worker created it; it must be a vector with 3 rows.
                        if (!((objPassed.mcMatResult.isVector() == true) &&
                              (objPassed.mcMatResult.rows == Const_expectedNrOfRowsInResultMat)))
                        {
                            MessageBox.Show("Berechnung kehrt nicht mit erwarteten Daten zurück!\r\n" +
                                            "\n" +
                                            "Dimension des Ergebnisses: [" + objPassed.mcMatResult.rows.ToString() + ", " + objPassed.mcMatResult.columns.ToString() + "]\r\n",
                                            "Fehler aufgetreten!");
                            return;
                        }
                    }

                    // Collects what each placeInList call registered, so the combo boxes are
                    // refilled only if the matrix list changed.
                    MCVarious.MCReg mcReg = new MCVarious.MCReg();
                    // Result Spatproduct
                    this.labelResultabc.Content = objPassed.mcScalarabc.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                    this.labelResultRank.Content = objPassed.rankOfAbc.ToString();

                    // Alle Berechnungen als Skalare in die SkalarListe ablegen
                    placeInList(objPassed.abcName, objPassed.mcScalarabc, objPassed.symbolicChecked, mcReg);

                    // Result of Linear Combination (if requested)
                    if (objPassed.mcButtonPressed == MCObjPassed.MCButtonPressed.LINEARCOMBINATION)
                    {
                        // When A·x does not reproduce d, all three labels show the no-solution
                        // text and no coefficients are stored.
                        if (objPassed.successfulCombination == false)
                        {
                            String noResult = "keine Lösung!";

                            this.labelResultalpha.Content = noResult;
                            this.labelResultbeta.Content = noResult;
                            this.labelResultgamma.Content = noResult;
                        }
                        else
                        {
                            // Column 0 of the result holds the coefficients; for example, (2, -1,
                            // 0.5) means d = 2·a − b + 0.5·c.
                            MCScalar alpha = objPassed.mcMatResult.m[Const_rowAlpha, 0];
                            MCScalar beta = objPassed.mcMatResult.m[Const_rowBeta, 0];
                            MCScalar gamma = objPassed.mcMatResult.m[Const_rowGamma, 0];

                            this.labelResultalpha.Content = alpha.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                            this.labelResultbeta.Content = beta.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                            this.labelResultgamma.Content = gamma.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);

                            // Alle Berechnungen als Skalare in die SkalarListe ablegen
                            placeInList(objPassed.alphaName, alpha, objPassed.symbolicChecked, mcReg);
                            placeInList(objPassed.betaName, beta, objPassed.symbolicChecked, mcReg);
                            placeInList(objPassed.gammaName, gamma, objPassed.symbolicChecked, mcReg);

                        } //if
                    }//if

                    // Refills the vector boxes only when storing the results changed the matrix
                    // list.
                    if(mcReg.matListChanged == true)
                    {
                        this.updateComboBoxenVectorABCD();
                    } //if

                } //if
                else if (objPassed.rc == MCMat.MCMatError.EXCEPTION)
                {
                    // Shows the text of the exception caught in the worker; an OPERATION_CANCELED
                    // code goes to the generic error box below.
                    MessageBox.Show("Exception aufgetreten!\r\n" +
                                    "\n" +
                                    "rc = [" + objPassed.rc.ToString() + "]\r\n" +
                                    "[" + objPassed.excStr + "]",
                                    "Fehler");
                }
                else
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n" +
                                    "\n" +
                                    "rc = [" + objPassed.rc.ToString() + "]\r\n" +
                                    objPassed.excStr,
                                    "Fehler aufgetreten!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Stores one result under name in the local lists and does nothing for an empty name. In
        /// symbolic mode it creates a function from the value's high-precision string; otherwise it
        /// creates a named scalar from the value. The new item is placed only if
        /// MCVarious.validationCheck accepts it against all three lists, and each placement is
        /// recorded in mcReg.
        /// </summary>
        private void placeInList(String name, MCScalar mcSc, bool symbolicChecked, MCVarious.MCReg mcReg)
        {
            if (name.Length > 0)
            {
                if (symbolicChecked == true)
                {
                    MCFct mcFct = new MCFct(name, mcSc.getStringValue(MCOptions.MCPrecision.HIGH));

                    if ((mcFct.name.Length > 0) && MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcFct))
                    {
                        mcReg.Add(MCVarious.placeMCFctInList(localScalarList, localMatList, localFctList, mcFct));
                        dialogDataChanged = true;
                    }
                }
                else
                {
                    MCScalar mcScalar = new MCScalar(name, mcSc);

                    if ((mcScalar.name.Length > 0) && MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcScalar))
                    {
                        mcReg.Add(MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, mcScalar));
                        dialogDataChanged = true;
                    }
                }
            }
        }


        /// <summary>
        /// Runs on the background task and must not touch controls. It builds the 3x3 matrix,
        /// computes its determinant and, on success, its rank. For the linear combination it solves
        /// for the coefficients and verifies them by multiplying back. Every outcome, including
        /// exceptions, is written into objPassed and sent to showActionWorkerResult.
        /// </summary>
        private void actionWorker(object obj_para)
        {
            MCObjPassed objPassed = (MCObjPassed)obj_para;
            MCMat.MCMatError rc = MCMat.MCMatError.UNDEF;

            try
            {
                var mcOptions = MCOptions.getMainOptionElement();

                // A simplifier is created only in symbolic mode; null is passed on otherwise.
                var mcExprSimplify = (objPassed.symbolicChecked == true) ? new MCExpressionSimplify(this.localScalarList,
                                                                                                    this.localMatList,
                                                                                                    this.localFctList) : null;

                // Every element is set to an empty value before the vector entries are copied in.
                MCMat mcMatABC = new MCMat("SpatABC", Const_SpatMatrixRows, Const_SpatMatrixColumns, false);
                MCMat.emptyFill(mcMatABC);

                // Vectors go in as columns. For example, a = (1,0,0), b = (0,1,0), c = (0,0,1)
                // give the identity matrix, with determinant 1 and rank 3.
                for (int i = 0; i < Const_SpatMatrixRows; ++i)
                {
                    // Elements are copied so that operations on this matrix do not change the
                    // stored vectors.
                    mcMatABC.m[i, 0] = objPassed.mcMatA.m[i,0].getCopy();
                    mcMatABC.m[i, 1] = objPassed.mcMatB.m[i,0].getCopy();
                    mcMatABC.m[i, 2] = objPassed.mcMatC.m[i,0].getCopy();
                }

                objPassed.mcScalarabc = new MCScalar(objPassed.abcName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                // Symbolic mode requests the exact generic algorithm; numeric mode passes UNDEF.
                // The numeric tolerance comes from the main options.
                rc = MCMat.determinant(mcMatABC, ref objPassed.mcScalarabc,
                                       objPassed.symbolicChecked == true ? MCMat.MCMatDetAlg.EXACT_GENERIC : MCMat.MCMatDetAlg.UNDEF,
                                       mcOptions.toleranceForDeterminant,
                                       mcExprSimplify);

                // Rank von Spat-Produkt
                if(rc == MCMat.MCMatError.OK)
                {
                    // Rank is computed only after a successful determinant; a zero triple product
                    // goes together with a rank below 3.
                    rc = MCMat.rankOfMat(mcMatABC, mcOptions.toleranceForRank, out objPassed.rankOfAbc);
                }

                if (objPassed.mcButtonPressed == MCObjPassed.MCButtonPressed.LINEARCOMBINATION)
                {
                    if (rc == MCMat.MCMatError.OK)
                    {
                        // d is copied into its own 3x1 matrix so the solver and the later
                        // comparison do not work on the stored vector.
                        MCMat mcMat_vecD = new MCMat("VectorD", Const_SpatMatrixRows, 1);
                        MCMat.emptyFill(mcMat_vecD);

                        for (int i = 0; i < Const_SpatMatrixRows; ++i)
                        {
                            mcMat_vecD.m[i, 0] = objPassed.mcMatD.m[i, 0].getCopy();
                        }

                        objPassed.mcMatResult = new MCMat("LinCombiResult", Const_SpatMatrixRows, 1, false);
                        MCMat.emptyFill(objPassed.mcMatResult);

                        List<Int32> nonNullVectors = null;
                        // Solves matrix·x = d into mcMatResult with the solver tolerance; its
                        // return code is replaced by the product check below.
                        rc = MCMat.solve_GJP_WithSingularity(mcMatABC, objPassed.mcMatResult, mcMat_vecD,
                                                             mcOptions.toleranceForSolver,
                                                             new MCScalar(0.0),
                                                             -1,
                                                             out nonNullVectors,
                                                             mcExprSimplify);
                        // Valid Solution q[3x1] = (m[3x1])^(-1) * vecD[3x1]
                        // Test ob abcLinCombi richtig ist ...
                        var mcMat3D = new MCMat("checkMat", Const_SpatMatrixRows, 1);
                        // Checks the solution by computing matrix·x. For example, if a, b and c
                        // all lie in the xy-plane and d = (0,0,1), no x gives a third component of
                        // 1, so the check fails.
                        rc = MCMat.matProduct(mcMatABC, objPassed.mcMatResult, mcMat3D);

                        if(rc == MCMat.MCMatError.OK)
                        {
                            // deltaPrecision returning false is taken to mean that matrix·x and d
                            // agree within 0.00001.
                            objPassed.successfulCombination = (MCVarious.deltaPrecision(mcMat_vecD, mcMat3D, Const_minPrecisionInCheckForCombination) == false);
                        }
                    }
                } //if

                objPassed.rc = rc;

                // In symbolic mode the determinant string and the result matrix go through a
                // plausibility check before being shown.
                if(rc == MCMat.MCMatError.OK)
                {
                    if(mcExprSimplify != null)
                    {
                        MCExpressionPlausibility mcExprPlb = new MCExpressionPlausibility(mcExprSimplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                        objPassed.mcScalarabc.str_value = mcExprPlb.checkPlausibility(objPassed.mcScalarabc.str_value);
                        if (objPassed.mcMatResult != null)
                        {
                            mcExprPlb.checkPlausibility(objPassed.mcMatResult);
                        }
                    }
                }


                // A generic message for a non-OK code; an exception replaces it below with the
                // exception's own message.
                if(rc != MCMat.MCMatError.OK)
                {
                    objPassed.excStr = "Die Operation konnte nicht durchgeführt werden!";
                }
            }
            catch (Exception exc)
            {
                objPassed.excStr = exc.Message;
                // Cancellation is reported as OPERATION_CANCELED, every other exception as
                // EXCEPTION.
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.OPERATION_CANCELED  : MCMat.MCMatError.EXCEPTION;
            }

            // Invoke blocks this task until showActionWorkerResult has run on the UI thread.
            Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
        }

        /// <summary>
        /// Discards the local lists and closes. The caller's lists keep whatever the last Apply
        /// wrote, or stay unchanged if Apply was never used.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }

                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Replaces the caller's list contents with fresh copies of the local items and keeps the
        /// window open. Later edits here therefore do not reach the caller until the next Apply or
        /// OK.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }

                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (MCScalar mcScalar in this.localScalarList)
                {
                    this.pOrgScalarList.Add(mcScalar.getCopy());
                }

                foreach (MCMat mcMat in this.localMatList)
                {
                    this.pOrgMatList.Add(mcMat.getCopy());
                }

                foreach (MCFct mcFct in this.localFctList)
                {
                    this.pOrgFctList.Add(mcFct.getCopy());
                }

                // Apply after a change leads to DialogResult = true on closing, even if the window
                // is later closed by Cancel.
                if (dialogDataChanged == true)
                {
                    dialogDataApplied = true;
                }

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Moves the local items themselves, not copies, into the caller's lists, then empties the
        /// local lists and closes. Clearing a local list removes only the references, so the caller
        /// keeps the objects.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }

                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (MCScalar mcScalar in this.localScalarList)
                {
                    this.pOrgScalarList.Add(mcScalar);
                }

                foreach (MCMat mcMat in this.localMatList)
                {
                    this.pOrgMatList.Add(mcMat);
                }

                foreach (MCFct mcFct in this.localFctList)
                {
                    this.pOrgFctList.Add(mcFct);
                }

                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                if (dialogDataChanged == true)
                {
                    dialogDataApplied = true;
                }

                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// F1 opens the help file at the keyword index entry for the triple product; Escape acts
        /// like the Cancel button, with null event arguments.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm",
                                                   System.Windows.Forms.HelpNavigator.KeywordIndex,
                                                   "Spatprodukt");
            }
            else if (e.Key == Key.Escape)
            {
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Cancels the close when questionForCancellation yields true for the running task;
        /// otherwise it sets DialogResult to true if changed data were applied.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    e.Cancel = true;
                    return;
                }

                if (this.dialogDataApplied == true)
                {
                    this.DialogResult = true;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        //--------------------------------------------------------------------------------
        // Section for special Callback-Declaration for invoke/beginInvoke
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);
    }
}
