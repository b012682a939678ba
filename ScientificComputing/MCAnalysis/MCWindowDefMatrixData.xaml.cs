using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using System.Threading.Tasks;
using System.Globalization;


namespace MCAnalysis
// *********************************************************************************************
{
    /// <summary>Dialog window, which displays the definition data of matrices.</summary>
    public partial class MCWindowDefMatrixData : Window, IDisposable
    // *********************************************************************************************
    {

        #region members

        /* original values */
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /* data */
        private DataSet ds;
        private DataColumn[] col;
        private DataRow[] rw;

        /* matrices */
        private MCMat refMat;

        /* dialog */
        private bool dialogDataChanged;

        /* flow control */
        private bool disposed;
        private bool isInEdit;
        private Task actionWorker_Task;
        private Cursor orgCursor;
        private volatile bool closeInProgress;


        #endregion

        #region constants

        private const double Const_ColumnMinWidth = 45;

        #endregion

        #region public variables and constants

        /// <summary>
        /// Shared by all instances; set in Window_Loaded and cleared in Window_Closing.
        /// </summary>
        public static DataGrid st_dataGridMatrixVariable;

        #region constants

        /// <summary>Block of global constants</summary>
        /// <description><pre>
        /// Const_defaultMaxCharCellWidth - Default value of maximum displayed line width in the matrix data cells
        /// Const_MaxUpDownDigitsValue    - Maximum value of maximum displayed line width in the matrix data cells
        /// Const_MinUpDownDigitsValue    - Minimal value of maximum displayed line width in the matrix data cells
        /// </pre></description>
        private static readonly Decimal Const_defaultMaxCharCellWidth = new decimal(600, 0, 0, false, 1);
        private static readonly Decimal Const_MaxUpDownDigitsValue = new decimal(5000, 0, 0, false, 1);
        private static readonly Decimal Const_MinUpDownDigitsValue = new decimal(300, 0, 0, false, 1);


        #endregion

        #endregion

        // =========================
        #region class Destructor

        public void Dispose()
        // =========================
        {
            // The flag makes repeated Dispose calls do nothing and suppresses the finalizer once.
            if (!disposed)
            {
                /* Perform class specific cleanup here */
                Dispose(true);
                //
                GC.SuppressFinalize(this);
                disposed = true;
            } // if (!disposed)
        }

        // ==============================
        protected virtual void Dispose(bool disposing)
        // ==============================
        {
            if (disposing)
            {
                // The three fields are all set only after getDataSet ran, so a window disposed
                // before loading skips this cleanup.
                if (rw != null && col != null && ds?.Tables != null)
                {
                    for (int i = rw.Length - 1; i >= 0; i--)
                    {
                        rw[i] = null;
                    }
                    for (int i = col.Length - 1; i >= 0; i--)
                    {
                        col[i] = null;
                    }
                    ds.Tables.Clear();
                    //
                    ds.Dispose();
                    ds = null;

                } // if (rw != null && col != null && ds?.Tables != null)
            } // if (isDisposing)
        } // protected virtual void Dispose(bool disposing)

        /* Finalizer -> for unmanaged code, called by default if object is no longer referenced */
        ~MCWindowDefMatrixData()
        { Dispose(false); }

        #endregion


        // *********************************************************************************************
        #region constructor
        // *********************************************************************************************
        /// <summary>Constructor of DialogForm: main dialog form window </summary>
        /// <remarks>definition of dialog window content </remarks>
        /// <param name="pOSL">Scalar list</param>
        /// <param name="pOML">Matrix list</param>
        /// <param name="pOFL">Function list</param>
        /// <param name="A">      Reference matrix</param>
        public MCWindowDefMatrixData(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, MCMat A)
        // =========================
        {
            InitializeComponent();
            //
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            Icon = BitmapFrame.Create(iconUri);

            /* private class members */
            actionWorker_Task = null;
            orgCursor = this.Cursor;
            closeInProgress = false;
            disposed = false;
            isInEdit = false;
            ds = null;

            /* references to global objects */
            refMat = A;
            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;

            /* dialog */
            dialogDataChanged = false;

            if (refMat.is3dVector)
            {
                this.Title = "Inhalt des 3D-Vektors " + refMat.name + " :";
            }
            else if (refMat.isVector())
            {
                this.Title = "Inhalt des Vektors " + refMat.name + " :";
            }
            else
            {
                this.Title = "Inhalt der Matrix " + refMat.name + " :";
            }
            
            // The decimal constants have scale 1: 600 gives the default 60.0, 5000 the maximum
            // 500.0, 300 the minimum 30.0. Value is set before the limits; 60.0 already lies
            // within the spinner's default range of 0 to 100, so assigning it first does not
            // throw.
            numericUpDownDigits.Value = Const_defaultMaxCharCellWidth;
            numericUpDownDigits.Maximum = Const_MaxUpDownDigitsValue;
            numericUpDownDigits.Minimum = Const_MinUpDownDigitsValue;
            checkBoxDraft.IsChecked = false;
            // Setting IsChecked raises Checked and so calls checkBoxSymbolic_Changed. ds is still
            // null here, so that handler skips the rebuild and Window_Loaded fills the grid later.
            checkBoxSymbolic.IsChecked = true;

            // Overrides the false set above, so the draft box mirrors the matrix's current value
            // type.
            checkBoxDraft.IsChecked = (refMat.getMatrixType() == MCMat.MCMatValueType.DRAFT);
            //
            /* fill greek symbol table */
            textBoxGreekSymbol.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxGreekSymbol.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

        } // MCWindowDefMatrixData()
        #endregion

        #region private functions

        // ===================================
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        // ===================================
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        } // showStdExceptionMessage()


        // =======================================================================
        private void Window_Loaded(Object sender, RoutedEventArgs e)
        // =======================================================================
        /// <summary>Fills the data grid with the content of the matrix</summary>
        {
            try
            {
                // The row-header converter finds row positions through this static grid, so it is
                // set before DataContext binds the rows. Without it every header shows "R(xxx) ".
                st_dataGridMatrixVariable = dataGridMatrix;
                ds = getDataSet();
                dataGridMatrix.DataContext = ds.Tables[0];

            }
            catch (Exception exc) { showStdExceptionMessage(exc); }

        } // public void Window_Loaded()


        // ===============
        private void checkBoxSymbolic_Changed(Object sender, RoutedEventArgs e)
        // ===============
        /// <summary>create the matrix display again</summary>
        {
            try
            {
                // While a worker runs, the cancellation question comes first. If it returns true,
                // the display stays as it is.
                if (questionForCancellation()) { return; }
                //
                if (ds != null)
                {
                    //
                    // create dataset and dataset_matrix
                    ds.Tables.Clear();
                    // Rebuilt from refMat's stored scalars, so cell edits not yet applied are
                    // replaced by the stored values.
                    ds = getDataSet();
                    dataGridMatrix.DataContext = ds.Tables[0];
                    //
                    // adjust column width
                    for (int i = 0; i < refMat.columns; i++)
                    {
                        adjustColumnWidth(dataGridMatrix.Columns[i]);
                    }
                }

            }
            catch (Exception exc) { showStdExceptionMessage(exc); }

        } // checkBoxSymbolic_Changed(Object sender, RoutedEventArgs e)


        // =======================================
        private bool isOperatorForNewline(char op)
        // =======================================
        {
            switch (op)
            {
                // ')' is included so a line may also break after a closing bracket, not only after
                // an arithmetic operator.
                case '*':
                case '/':
                case '+':
                case '-':
                case ')':
                    return true;
            }
            return false;
        }


        // ================================
        private String renderCellText(String str_value)
        // ================================
        {
            String result = String.Empty;
            int k, j = 0;
            // The spinner holds one decimal place and the cast drops it, so 45.7 gives a width of
            // 45 and the default 60.0 gives 60.
            int maxStringWidth = (int)(numericUpDownDigits.Value);
            k = maxStringWidth - 1;
            // Scans backwards from the last position a line may use (k = j + width - 1) for an
            // operator. The text is cut just after it, so the operator ends the line. The loop
            // stops once k passes the end, meaning the rest fits on one line.
            while (k > j && k < str_value.Length)
            {
                if (isOperatorForNewline(str_value[k]))
                {
                    result += str_value.Substring(j, k + 1 - j) + "\r\n";
                    j = k + 1;
                    // Keeps k at j + width - 1 for the next line, the same position the hard cut
                    // below leaves it at.
                    k += maxStringWidth;
                }
                else
                {
                    k -= 1;
                    // No operator between j and the line end, so the line is cut hard at exactly
                    // width characters. Were the width 5, "abcdefgh" gives "abcde" and "fgh",
                    // while "a+bc*defg" breaks after "*" into "a+bc*" and "defg".
                    if ((k == j) && ((j + maxStringWidth) <= str_value.Length))
                    {
                        k += maxStringWidth;

                        result += str_value.Substring(j, k - j) + "\r\n";
                        j = k;
                        k += maxStringWidth - 1;
                    }
                }
            }

            // Appends what is left after the last cut. An empty input never enters the loop and
            // returns an empty string.
            if (j < str_value.Length)
            {
                result += str_value.Substring(j);
            }


            return result;
        }


        // ================================
        private DataSet getDataSet()
        // ================================
        {
            //
            int r, c;
            String str_value;
            //
            DataTable tb = new DataTable(refMat.name); /* no access to cell only to row to allow multiline cells */
            //
            col = new DataColumn[refMat.columns];
            // rw keeps the DataRows in matrix order, and the other handlers index rw[r][c]
            // directly instead of going through the grid. Each call replaces both arrays.
            rw = new DataRow[refMat.rows];
            //
            /* columns */
            for (c = 0; c < refMat.columns; c++)
            {
                // The column name built here is the key used to fill each row below, so both must
                // stay identical.
                col[c] = tb.Columns.Add("Sp(" + (c + 1) + ")", typeof(String));
            } // for

            /* rows */
            for (r = 0; r < refMat.rows; r++)
            {
                rw[r] = tb.NewRow();
                for (c = 0; c < refMat.columns; c++)
                {
                    str_value = refMat.m[r, c].getValueAsReadableString(MCOptions.MCPrecision.DISPLAY, checkBoxSymbolic.IsChecked ?? false);
                    //
                    rw[r]["Sp(" + (c + 1) + ")"] = renderCellText(str_value);
                } // for
                tb.Rows.Add(rw[r]);
            } // for

            // Also replaces the ds field, so callers that assign the return value hold the same
            // object.
            ds = new DataSet();
            ds.Tables.Add(tb);

            return ds;

        } // private DataSet getDataSet()


        // ================
        private void adjustColumnWidth(DataGridColumn dgCol)
        // ================
        {
            dgCol.Width = Const_ColumnMinWidth;
            // The fixed width first makes the SizeToCells assignment a real property change, so
            // the column re-measures to its current cells even when it was already SizeToCells.
            dgCol.Width = new DataGridLength(0.0, DataGridLengthUnitType.SizeToCells);
            dgCol.MinWidth = Const_ColumnMinWidth;
        } // private void adjustColumnWidth(DataGridColumn dgCol)


        // ================
        private void renderCurrentCell(Object sender)
        // ================
        /// <summary>process cell content to apply operator strings</summary>
        {
            /* return if nothing is selected */
            if (dataGridMatrix.CurrentItem == null) return;
            //
            /* get data */
            String str_value;
            DataRowView drv = (DataRowView)dataGridMatrix.CurrentItem;
            // The Items position equals the index into rw because sorting, adding and deleting
            // rows are all disabled in the grid.
            int idx = dataGridMatrix.Items.IndexOf(drv);
            str_value = rw[idx][dataGridMatrix.CurrentColumn.DisplayIndex].ToString();
            //
            rw[idx][dataGridMatrix.CurrentColumn.DisplayIndex] = renderCellText(MCExpression.prepareForProcessing(str_value));
            //
            /* adjust column width */
            adjustColumnWidth(dataGridMatrix.CurrentColumn);
        } // private void renderCurrentCell()


        // ========================================================
        private void dataGridMatrix_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        // ========================================================
        {
            try
            {
                isInEdit = true;
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        // ========================================================
        private void dataGridMatrix_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        // ========================================================
        {
            try
            {
                isInEdit = false;
                // Writes into the editing TextBox before the edit commits, so the wrapped text is
                // what reaches the row.
                string str_value = ((TextBox)e.EditingElement).Text;
                ((TextBox)e.EditingElement).Text = renderCellText(MCExpression.prepareForProcessing(str_value));
                /* adjust column width */
                adjustColumnWidth(e.Column);
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }


        // ================================
        private void buttonCharWidthApply_Click(object sender, RoutedEventArgs e)
        // ================================
        {
            int r = -1, c = -1;
            try
            {
                if (questionForCancellation()) { return; }
                //
                /* all rows */
                for (r = 0; r < refMat.rows; r++)
                {
                    /* all columns */
                    for (c = 0; c < refMat.columns; c++)
                    {
                        // Re-wraps every cell with the width now in the spinner, then resizes all
                        // columns to the new line lengths.
                        String str_value = rw[r][c].ToString();
                        rw[r][c] = renderCellText(MCExpression.prepareForProcessing(str_value));
                    }
                }

                /* adjust column width */
                for (c = 0; c < refMat.columns; c++)
                {
                    adjustColumnWidth(dataGridMatrix.Columns[c]);
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }

        } // buttonCharWidthApply_Click(Object sender, RoutedEventArgs e)

        #endregion

        #region events

        /* ***** function menu ***** */

        // ================================
        private void dialogIsEnabled(bool isEn)
        // ================================
        {
            dataGridMatrix.IsReadOnly = !isEn;
            checkBoxSymbolic.IsEnabled = isEn;
            checkBoxDraft.IsEnabled = isEn;
            numericUpDownDigits.Enabled = isEn;
            buttonCharWidthApply.IsEnabled = isEn;
            this.Cursor = isEn ? orgCursor : Cursors.Wait;
            // Runs on both enabling and disabling, so every state change of the dialog resets the
            // MCTask token.
            MCTask.resetCtsAndToken();
        }


        // ========================================
        private bool questionForCancellation()
        // ========================================
        /// <summary>if dialog elements are still disabled -> try to cancel currently running task (if a task exists) </summary>
        {
            return MCTask.questionForCancellation(actionWorker_Task, String.Empty);
        } // questionForCancellation()

        #endregion


        // *********************************************************************************************
        #region ActionWorker with call of function to process data
        // *********************************************************************************************

        /// <summary>Class for data transfer to worker functions</summary>
        /// <remarks>data to be transfered to worker fuctions must be assigned to this class</remarks>
        // ************************
        private class MCObjPassed
        // ************************
        {
            /// <summary> Enums identifying the dialog window sender</summary>
            /// <remarks>refers to button <pre>BUTTON_APPLY = 1</pre>
            /// refers to button <pre>BUTTON_OK = 2</pre></remarks>
            public enum MCSender
            {
                UNDEF = -1,
                BUTTON_APPLY = 1,
                BUTTON_OK = 2,
            } // enum MCSender


            /// <summary>Member variables for class MCObjPassed</summary>
            /// <remarks>Variables to be transferred between dialog class and worker functions</remarks>
            public MCSender mcSender;                                    // identifies sender of command 
            public MCMat mcMat_Passed;                                   // reference to current matrix 
            public bool draftChecked;                                    // value of check box draft
            public MCMat.MCMatError rc;                                  // return code of processing            
            public String excStr;                                        // Exception text

            /// <summary>Constructor of class MCObjPassed</summary>
            /// <remarks>Initializes variables to be transferred between dialog class and worker functions</remarks>
            public MCObjPassed()
            {
                this.mcSender = MCSender.UNDEF;
                this.mcMat_Passed = null;
                this.draftChecked = false;
                // The worker sets NOERROR before evaluating, so UNDEF remains only if it never
                // reached that point.
                this.rc = MCMat.MCMatError.UNDEF;
                this.excStr = String.Empty;
            }

        } // class MCObjPassed 


        /// <summary>Worker thread</summary>
        /// <param name="obj_para">parameters passed as objects</param>
        // ============================
        private void actionWorker(Object obj_para)
        // ============================
        {

            MCObjPassed objPara = (MCObjPassed)obj_para;
            //
            MCSymTab symTab;
            // r and c sit outside the try so the error text can name the failing cell, shown
            // 1-based. A failure before the loops start reports row 0 and column 0.
            int r = -1, c = -1;
            try
            {
                /* access global variables passed in mcObjPassed or macro var_list */
                MCMat matTmp = objPara.mcMat_Passed;
                // Results are collected here and written to the matrix only after every cell succeeded.
                MCScalar[,] newCells = new MCScalar[matTmp.rows, matTmp.columns];

                /* init local variables */
                objPara.rc = MCMat.MCMatError.NOERROR;
                /* worker function evaluates the expression */
                MCExpressionEval pEvalSingleton = new MCExpressionEval(pOrgScalarList, pOrgMatList, pOrgFctList);

                /* all rows */
                for (r = 0; r < matTmp.rows; r++)
                {
                    /* all columns */
                    for (c = 0; c < matTmp.columns; c++)
                    {
                        // Reads the grid's text, not the matrix, so edits not yet applied are what
                        // gets evaluated or stored.
                        String str_value = MCExpression.prepareForProcessing(rw[r][c].ToString());
                        // The recursion check runs in draft mode too, so a draft cell cannot refer
                        // to the matrix it belongs to either.
                        if (pEvalSingleton.checkForEndlessLoop(str_value, refMat.name))
                        {
                            throw new Exception("Es wurde eine rekursive Definition festgestellt! Die Matrix ist in diesem Element von sich selbst abhängig.");
                        }
                        if (!objPara.draftChecked)
                        {
                            /* evaluation */
                            symTab = pEvalSingleton.eval(str_value);

                            switch (symTab.id)
                            {
                                case MCSymTab.MCExprId.MCScalar:
                                    // The evaluated scalar is copied, its name cleared and the
                                    // source expression kept in str_value.
                                    newCells[r, c] = symTab.mcScalar.getCopy();
                                    newCells[r, c].name = String.Empty;
                                    newCells[r, c].str_value = str_value;
                                    newCells[r, c].scalarType = MCScalar.MCScalarType.INTERMEDIATE;
                                    break;
                                case MCSymTab.MCExprId.MCMatrix:
                                default:
                                    throw new Exception("Unerwartetes Ergebnis!: id=(" + symTab.id + ")");
                            }
                        }
                        else
                        {
                            /* no evaluation */
                            newCells[r, c] = new MCScalar();
                            newCells[r, c].str_value = str_value;
                            newCells[r, c].scalarType = MCScalar.MCScalarType.DRAFT;
                        }
                    }
                } // for

                /* store all results in the matrix */
                for (int i = 0; i < matTmp.rows; i++)
                {
                    for (int j = 0; j < matTmp.columns; j++)
                    {
                        matTmp.m[i, j] = newCells[i, j];
                    }
                }

            }
            catch (Exception exc)
            {
                objPara.excStr = "Exception in Matrixelement Reihe: (" + (r + 1) + ") Spalte: (" + (c + 1) + "):\r\n\r\n" + exc.Message;
                // A cancellation arriving as an exception is reported as CANCEL rather than
                // EXCEPTION.
                objPara.rc = (MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.CANCEL : MCMat.MCMatError.EXCEPTION);
            }
            /* show result if worker is finished or before finishing if execution was stopped */
            Dispatcher.BeginInvoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPara);
        } // actionWorker()


        /// <summary>Delegate to show action worker result in dialog form</summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);


        // ==================================================================
        private void showActionWorkerResult(MCObjPassed mcObjPassed)
        // ==================================================================
        {
            try
            {
                /* wait finally for task and check cancel status */
                bool taskSuccessfullyFinished = MCTask.waitForTask(actionWorker_Task);
                //
                /* reset dialog */
                dialogIsEnabled(true);
                //
                if (!taskSuccessfullyFinished) { return; } // cancelled or FaultState


                /* result from worker task */
                MCMat.MCMatError rc = mcObjPassed.rc;
                if (rc == MCMat.MCMatError.NOERROR)
                {
                    if (mcObjPassed.mcSender == MCObjPassed.MCSender.BUTTON_APPLY)
                    {
                        this.dialogDataChanged = true;
                    } // if (mcObjPassed.mcSender == MCObjPassed.MCSender.BUTTON_APPLY)
                    else if (mcObjPassed.mcSender == MCObjPassed.MCSender.BUTTON_OK)
                    {
                        this.dialogDataChanged = true;
                        // Close is skipped while Window_Closing is already running, which would
                        // otherwise enter closing a second time.
                        if (!this.closeInProgress)
                        {
                            this.Close();
                        }
                    } // else if (mcObjPassed.mcSender == MCObjPassed.MCSender.BUTTON_OK)
                    else
                    {
                        throw new Exception("Unbekannte Start-Methode der Datenübernahme!" +
                                            "\nsender = [" + mcObjPassed.mcSender + "]");
                    } // else

                } // if (rc == MCMat.MCMatError.NOERROR)
                else
                {
                    if (rc == MCMat.MCMatError.EXCEPTION)
                    {
                        MessageBox.Show("Exception aufgetreten!\r\n\n" +
                                        "rc = [" + rc + "]\r\n" + mcObjPassed.excStr,
                                        "Fehler");
                    }
                    else
                    {
                        MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\n" +
                                        "rc = [" + rc + "]\r\n" + mcObjPassed.excStr,
                                        "Fehler aufgetreten!");
                    }
                } // else
            } // try
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            } // catch (Exception exc)
        } // private void showActionWorkerResult(MCObjPassed mcObjPassed)


        /// <summary>Method to apply data from dialog window</summary>
        /// <param name="mcSender">Identifies sender to perform action</param>
        // =======================================================
        private void applyData(MCObjPassed.MCSender mcSender)
        // =======================================================
        {
            MCObjPassed mcObjPassed;
            try
            {
                mcObjPassed = new MCObjPassed();
                /* sender */
                mcObjPassed.mcSender = mcSender;
                /* data to be transferred to worker functions */
                mcObjPassed.mcMat_Passed = refMat;
                // Read here on the UI thread; the worker only sees this copy of the check box
                // state.
                mcObjPassed.draftChecked = checkBoxDraft.IsChecked ?? false;

                /* disable dialog to prevent session data to be changed */
                dialogIsEnabled(false);
                /* start worker task */
                actionWorker_Task = Task.Factory.StartNew(() => actionWorker(mcObjPassed), MCTask.cancellationToken);
            } // try
            catch (Exception exc)
            {
                dialogIsEnabled(true);
                /* show error message */
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            } // catch (Exception exc)
        } // private void applyData(MCObjPassed.MCSender mcSender)

        #endregion

        #region Matrix Variable Buttons

        // ================================
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        // ================================
        {
            try
            {
                if (questionForCancellation()) { return; }
                //
                base.DialogResult = (dialogDataChanged);
                base.Close();
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        } // private void buttonCancel_Click(object sender, RoutedEventArgs e)


        // ================================
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        // ================================
        {
            try
            {
                if (questionForCancellation()) { return; }
                //
                applyData(MCObjPassed.MCSender.BUTTON_APPLY);
                this.dialogDataChanged = true;
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        } // private void buttonApply_Click(object sender, RoutedEventArgs e)


        // ================================
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        // ================================
        {
            try
            {
                if (questionForCancellation()) { return; }
                //
                applyData(MCObjPassed.MCSender.BUTTON_OK);
                this.dialogDataChanged = true;
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        } // private void buttonOk_Click(object sender, RoutedEventArgs e)

        #endregion

        #region events

        // ==============================================================
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        // ==============================================================
        {
            /* F1 key opens help  */
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Matrix-Datenansicht");
            }
            /* Escape key closes the dialog */
            else if (e.Key == Key.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        } // Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)


        // ==============================================================
        private void dataGridMatrix_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        // ==============================================================
        {
            // While a cell is in edit mode the keys belong to its text box; CellEditEnding wraps
            // that text instead.
            if (isInEdit) return; // just return if called during editing phase

            // Ctrl+Enter re-wraps the selected cell outside edit mode.
            if ((e.Key == Key.Return) && (e.KeyboardDevice.Modifiers == ModifierKeys.Control))
            {
                try
                {
                    renderCurrentCell(sender);
                }
                catch (Exception exc) { showStdExceptionMessage(exc); }
            }
        } // dataGridMatrix_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)


        // ==============================================================
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        // ==============================================================
        {
            // Set before questionForCancellation so that a worker result posted meanwhile does not
            // call Close again. It is cleared when the close is refused.
            closeInProgress = true;
            if (questionForCancellation())
            {
                e.Cancel = true;
                closeInProgress = false;
                return;
            }
            /* set return value */
            st_dataGridMatrixVariable = null;
            //
            closeInProgress = false;
            // Only ever sets true; when nothing was applied, DialogResult is left as it was.
            if (dialogDataChanged)
            {
                base.DialogResult = true;
            }
        } // private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)


        #endregion

    } // MCWindowDefMatrixData : Window

    /* ***** Miscellaneous ***** */

    // ***********************************************
    #region class MCConverterItemToRowIndex
    /// <summary>Converter to extract index of Data groups from dataSource Table</summary>
    public class ConvertItemToIndexOfDataGridRow : IValueConverter
    // ***********************************************
    {
        // =====================================================================
        public Object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        // =====================================================================
        {
            try
            {
                /* extract index of row from any pointer to the row */
                DataRowView drv = (DataRowView)value;
                // The row number comes from the grid's Items position, and +1 gives 1-based labels
                // such as "R(1) ". The catch covers a null static grid or an item that is not a
                // DataRowView.
                int index = MCWindowDefMatrixData.st_dataGridMatrixVariable.Items.IndexOf(drv);
                //
                /* use index to create row index string */
                return "R(" + (index + 1) + ") ";
            } // try
            catch
            {
                return "R(xxx) ";
            } // catch
        } // Convert


        // =========================================================================
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        // =========================================================================
        {
            throw new NotSupportedException();
        } // ConvertBack
    } // public class ConvertItemToIndexOfDataGridRow

    #endregion

} // namespace MCAnalysis
