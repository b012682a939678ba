/*
 * Shows the elements of one matrix as editable text in a WPF DataGrid, and on Apply or OK
 * evaluates that text on a background task and writes the results back into the same matrix
 * object. Window_Loaded builds a DataSet through getDataSet, and its DataRow objects are kept in
 * rw, so grid edits, re-wrapping by renderCellText and the worker's reads all go through those
 * rows. applyData disables the dialog and starts actionWorker, which posts showActionWorkerResult
 * back to the UI thread to re-enable the controls and, for OK, close the window. Most action
 * handlers first ask questionForCancellation and return when it reports a running task. The static
 * grid reference lets ConvertItemToIndexOfDataGridRow number the rows.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Data;
using MCAnalysis.Properties;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace MCAnalysis
{
    public partial class MCWindowDefMatrixData : System.Windows.Window, IDisposable
    {
        /// <summary>
        /// Default wrap width in characters for renderCellText; 21 and 22 bound the up-down control
        /// that sets the width at runtime.
        /// </summary>
        const decimal Const_defaultMaxCharCellWidth = 60.0m;
        const decimal Const_MaxUpDownDigitsValue = 500.0m;
        const decimal Const_MinUpDownDigitsValue = 30.0m;
        /// <summary>
        /// The scalar, matrix and function lists are only handed to MCExpressionEval in
        /// actionWorker, so cell text can refer to the names they contain.
        /// </summary>
        List<MCScalar> pOrgScalarList = null;
        List<MCMat> pOrgMatList = null;
        List<MCFct> pOrgFctList = null;
        DataSet? ds = null;
        DataColumn[]? col = null;
        /// <summary>
        /// rw holds the same DataRow objects that make up the bound table, so writing rw[i][j]
        /// changes the displayed cell, and actionWorker reads the user's edits from here.
        /// </summary>
        DataRow[]? rw = null;
        /// <summary>
        /// The matrix being shown; actionWorker overwrites its elements in place.
        /// </summary>
        MCMat refMat = null!;
        /// <summary>
        /// Set once Apply or OK has started an evaluation; it becomes the DialogResult on cancel or
        /// close.
        /// </summary>
        bool dialogDataChanged = false;
        bool disposed = false;
        /// <summary>
        /// True between BeginningEdit and CellEditEnding; while it is set, dataGridMatrix_KeyDown
        /// ignores Ctrl+Enter.
        /// </summary>
        bool isInEdit = false;
        /// <summary>
        /// The most recently started evaluation task; questionForCancellation checks it and
        /// showActionWorkerResult waits on it.
        /// </summary>
        Task? actionWorker_Task = null;
        Cursor orgCursor;
        /// <summary>
        /// Set during Window_Closing so that showActionWorkerResult does not call Close while a
        /// close is already running.
        /// </summary>
        volatile bool closeInProgress = false;
        /// <summary>
        /// Set in Window_Loaded and cleared in Window_Closing; the row-header converter reads it.
        /// Because the field is static, it refers to the grid of whichever window was loaded last.
        /// </summary>
        public static System.Windows.Controls.DataGrid? st_dataGridMatrixVariable = null;
        const double Const_ColumnMinWidth = 45.0;

        /// <summary>
        /// The disposed flag makes a second call a no-op.
        /// </summary>
        public void Dispose() // gem MSDN: Implement IDisposable.
        {
            if (!this.disposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this); // Take yourself off the Finalization queue 
                disposed = true;
            }
        }

        /// <summary>
        /// Only the disposing path does work. It returns early while rw, col or the DataSet tables
        /// are still null, as they are before Window_Loaded has run. Otherwise it clears the row
        /// and column array slots, then clears and disposes the DataSet.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // gem. MSDN von VS-doku:
                // This method is called by the public Dispose method and the Finalize method. 
                // Dispose() invokes the protected Dispose(Boolean) method with the disposing parameter set to true. 
                // Finalize invokes Dispose with disposing set to false. 
                // When the disposing parameter is true, this method releases all resources held by any managed objects 
                // that this Component references. 
                if (rw is null || col is null || ds?.Tables is null)
                {
                    return;
                }
                for (int i = rw.Length - 1; i >= 0; i--) // clean up managed resources
                {
                    rw[i] = null!;
                }
                for (int i = col.Length - 1; i >= 0; i--) // clean up managed resources
                {
                    col[i] = null!;
                }
                ds.Tables.Clear();
                ds.Dispose();
                ds = null;
            }
        }

        /// <summary>
        /// Passes false, so the finalizer touches no managed objects.
        /// </summary>
        ~MCWindowDefMatrixData()
        {
            Dispose(false);
        }

        /// <summary>
        /// Stores the lists and the matrix by reference and picks the title from the matrix shape:
        /// 3D vector, then vector, then general matrix. The grid itself is filled later, in
        /// Window_Loaded.
        /// </summary>
        public MCWindowDefMatrixData(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, MCMat A)
        {
            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            actionWorker_Task = null;
            orgCursor = Cursor;
            closeInProgress = false;
            disposed = false;
            isInEdit = false;
            ds = null;
            refMat = A;
            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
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
            this.numericUpDownDigits.Value = Const_defaultMaxCharCellWidth;
            this.numericUpDownDigits.Maximum = Const_MaxUpDownDigitsValue;
            this.numericUpDownDigits.Minimum = Const_MinUpDownDigitsValue;
            this.checkBoxDraft.IsChecked = false;
            this.checkBoxSymbolic.IsChecked = true;
            // The draft box mirrors whether the matrix is of the DRAFT value type; when it is
            // checked, actionWorker stores cell text without evaluating it.
            this.checkBoxDraft.IsChecked = (refMat.getMatrixType() == MCMat.MCMatValueType.DRAFT);
            // Loads the small and then the capital Greek letters into the symbol box.
            this.textBoxGreekSymbol.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxGreekSymbol.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
        }

        void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// Publishes the grid statically before binding, so the row-header converter can find item
        /// positions once rows appear.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                MCWindowDefMatrixData.st_dataGridMatrixVariable = dataGridMatrix;
                ds = getDataSet();
                dataGridMatrix.DataContext = ds.Tables[0];
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Rebuilds the whole table from refMat, because getDataSet reads this checkbox to choose
        /// the symbolic or numeric form. Any grid edits that have not been applied are therefore
        /// replaced. ds stays null until Window_Loaded, so a change before that skips the rebuild.
        /// </summary>
        void checkBoxSymbolic_Changed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                if (ds is not null) // datagrid data-neu aufbauen
                {
                    ds.Tables.Clear();
                    ds = getDataSet();
                    dataGridMatrix.DataContext = ds.Tables[0];
                    for (int i = 0; i < refMat.columns; i++)
                    {
                        adjustColumnWidth(dataGridMatrix.Columns[i]);
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Characters after which renderCellText may break a line: the four arithmetic operators
        /// and a closing parenthesis.
        /// </summary>
        bool isOperatorForNewline(char op)
        {
            switch (op)
            {
                case '*':
                case '/':
                case '+':
                case '-':
                case ')':
                    return true;
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// Breaks str_value into lines of at most columnChars characters, joined by "\r\n". It
        /// probes the last position of each window and steps backwards looking for a break
        /// operator. If it finds one, the line ends just after it. If it steps back to the start of
        /// the window, it makes a hard cut of exactly columnChars characters. For example, with
        /// width 30 and a 70-character string without operators, it cuts at 30 and 60 and leaves a
        /// 10-character last line. A '+' at index 25 instead ends the first line after 26
        /// characters. An empty or short string comes back unchanged.
        /// </summary>
        string renderCellText(string str_value)
        {
            string ergText = string.Empty;
            int columndBegin = 0;
            int columnIndex_n;
            int columnChars = (int)numericUpDownDigits.Value;
            columnIndex_n = columnChars - 1;
            // The loop stops once the probe passes the end of the text, because the rest fits on
            // one line. An operator at the very start of a window is never a break point.
            while (columnIndex_n > columndBegin && columnIndex_n < str_value.Length)
            {
                if (isOperatorForNewline(str_value[columnIndex_n]))
                {
                    ergText += str_value.Substring(columndBegin, (columnIndex_n + 1 - columndBegin)) + "\r\n";
                    columndBegin = columnIndex_n + 1;
                    columnIndex_n += columnChars;
                    continue;
                }
                columnIndex_n--;
                // A hard cut is made only when a full window of text remains.
                if (columnIndex_n == columndBegin && (columndBegin + columnChars) <= str_value.Length)
                {
                    columnIndex_n += columnChars;
                    ergText += str_value.Substring(columndBegin, (columnIndex_n - columndBegin)) + "\r\n";
                    columndBegin = columnIndex_n;
                    columnIndex_n += columnChars - 1;
                }
            }
            // Appends the remainder that is shorter than one window.
            if (columndBegin < str_value.Length)
            {
                ergText += str_value.Substring(columndBegin);
            }
            return ergText;
        }
        /// <summary>
        /// Builds a new table named after the matrix, with one string column "Sp(k)" per matrix
        /// column, k counted from 1. Each cell holds the element's readable string at DISPLAY
        /// precision, symbolic or not according to the checkbox, already wrapped. As side effects
        /// it replaces the col, rw and ds fields and returns ds. A matrix with zero rows gives an
        /// empty table.
        /// </summary>
        DataSet getDataSet()
        {
            int i, j;
            string strValue;

            DataTable tbl = new DataTable(refMat.name);

            col = new DataColumn[refMat.columns];
            rw = new DataRow[refMat.rows];
            for (j = 0; j < refMat.columns; j++)
            {
                col[j] = tbl.Columns.Add("Sp(" + (j + 1).ToString() + ")", typeof(string));
            }
            for (i = 0; i < refMat.rows; i++)
            {
                rw[i] = tbl.NewRow();
                for (j = 0; j < refMat.columns; j++)
                {
                    strValue = refMat.m[i, j].getValueAsReadableString(MCOptions.MCPrecision.DISPLAY, checkBoxSymbolic.IsChecked.GetValueOrDefault());
                    rw[i]["Sp(" + (j + 1).ToString() + ")"] = renderCellText(strValue); // updated +1 from "C-index to disp-Parameter"
                }
                tbl.Rows.Add(rw[i]);
            }
            ds = new DataSet();
            ds.Tables.Add(tbl);
            return ds;
        }
        /// <summary>
        /// Resets the width to the fixed minimum before switching to SizeToCells, so the column is
        /// measured again against its current cells. MinWidth keeps it at 45 or wider.
        /// </summary>
        void adjustColumnWidth(DataGridColumn dgCol)
        {
            dgCol.Width = Const_ColumnMinWidth;
            dgCol.Width = new DataGridLength(0.0, DataGridLengthUnitType.SizeToCells);
            dgCol.MinWidth = Const_ColumnMinWidth;
        }
        /// <summary>
        /// Re-wraps the current cell with the current width. The item's position in the grid is
        /// used as its index into rw, and DisplayIndex is used as the column index, so this relies
        /// on grid rows and columns staying in table order.
        /// </summary>
        void renderCurrentCell(object sender)
        {
            if (dataGridMatrix.CurrentItem is null)
            {
                return;
            }
            string entryStr;
            DataRowView rv = (DataRowView)dataGridMatrix.CurrentItem;
            int index_n = dataGridMatrix.Items.IndexOf(rv);
            entryStr = rw![index_n][dataGridMatrix.CurrentColumn.DisplayIndex].ToString()!;
            rw[index_n][dataGridMatrix.CurrentColumn.DisplayIndex] = renderCellText(MCExpression.prepareForProcessing(entryStr));
            adjustColumnWidth(dataGridMatrix.CurrentColumn);
        }

        /// <summary>
        /// Marks an open cell editor so that Ctrl+Enter in the grid is left to the editor.
        /// </summary>
        void dataGridMatrix_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            try
            {
                isInEdit = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Re-wraps the editor text before it is committed, so the stored cell value is already
        /// wrapped. The cast requires the editing element to be a TextBox.
        /// </summary>
        void dataGridMatrix_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            try
            {
                isInEdit = false;
                string eingabeStr = ((TextBox)e.EditingElement).Text;
                ((TextBox)e.EditingElement).Text = renderCellText(MCExpression.prepareForProcessing(eingabeStr));
                adjustColumnWidth(e.Column);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Applies a changed wrap width to every cell. prepareForProcessing runs first on each
        /// cell, then renderCellText wraps the result again, and finally every column is
        /// re-measured.
        /// </summary>
        void buttonCharWidthApply_Click(object sender, RoutedEventArgs e)
        {
            int i = -1;
            int j = -1;
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                for (i = 0; i < refMat.rows; i++) // zeilen
                {
                    for (j = 0; j < refMat.columns; j++) // spalten ("cells")
                    {
                        string entryStr = rw![i][j].ToString()!;
                        rw[i][j] = renderCellText(MCExpression.prepareForProcessing(entryStr));
                    }
                }
                for (j = 0; j < refMat.columns; j++) // spalten ("cells")
                {
                    adjustColumnWidth(dataGridMatrix.Columns[j]);
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        // Dialogbuttons
        void dialogIsEnabled(bool isEn)
        {
            dataGridMatrix.IsReadOnly = !isEn;
            checkBoxSymbolic.IsEnabled = isEn;
            checkBoxDraft.IsEnabled = isEn;
            numericUpDownDigits.Enabled = isEn;
            buttonCharWidthApply.IsEnabled = isEn; // apply-Button
            Cursor = isEn ? orgCursor : Cursors.Wait;
            // The reset runs on both disabling and enabling, and applyData reads
            // MCTask.cancellationToken right after disabling.
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Delegates to MCTask with the current task; callers return without acting when it reports
        /// true.
        /// </summary>
        bool questionForCancellation() // task aktuell Aktiv/noch nicht beendet?
        {
            return (MCTask.questionForCancellation(actionWorker_Task, string.Empty));
        }
        /// <summary>
        /// Carries the inputs to actionWorker and its results back: one instance per applyData
        /// call, written on the worker thread and read on the UI thread after the dispatch.
        /// </summary>
        class MCObjPassed
        {
            public MCSender mcSender; // zum UI-Thread
            public MCMat mcMat_Passed; // Daten zum BackgroundWorker
            public bool draftChecked;  // Daten zum BackgroundWorker
            public MCMat.MCMatError rc; // Daten vom BackgroundWorker
            public string excStr; // Exc-Message ggf. vom BackgroundWorker
            public MCObjPassed()
            {
                mcSender = MCSender.UNDEF;
                mcMat_Passed = null!;
                draftChecked = false;
                rc = MCMat.MCMatError.UNDEF;
                excStr = string.Empty;
            }
            /// <summary>
            /// BUTTON_OK takes the value 2 implicitly.
            /// </summary>
            public enum MCSender // -1 beudetet: undefiniert
            {
                UNDEF = -1,
                BUTTON_APPLY = 1,
                BUTTON_OK
            }
        }

        /// <summary>
        /// Reads the draft checkbox here on the UI thread, because the worker does not touch
        /// controls. If starting the task throws, the dialog is re-enabled and the input hint is
        /// shown.
        /// </summary>
        void applyData(MCObjPassed.MCSender mcSender)
        {
            MCObjPassed mcObjPassed;
            try
            {
                mcObjPassed = new MCObjPassed
                {
                    mcSender = mcSender,
                    mcMat_Passed = refMat,
                    draftChecked = checkBoxDraft.IsChecked.GetValueOrDefault()
                };

                dialogIsEnabled(false);
                actionWorker_Task = Task.Factory.StartNew(() => { actionWorker(mcObjPassed); }, MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }

        }
        // managed delegate:
        delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Runs on the UI thread through Dispatcher.BeginInvoke. It waits for the task, re-enables
        /// the dialog, and then acts on rc. On success, Apply leaves the window open, while OK
        /// closes it unless a close is already running. An unknown sender throws into the local
        /// catch. Any other rc is shown in a message box, together with excStr.
        /// </summary>
        void showActionWorkerResult(MCObjPassed mcObjPassed)
        {
            try
            {
                bool isTaskOK = MCTask.waitForTask(actionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);
                dialogIsEnabled(true);
                if (!isTaskOK)
                {
                    return;
                }
                switch (mcObjPassed.rc)
                {
                    case MCMat.MCMatError.NOERROR: // falls ok,  dann 
                    {
                        if (mcObjPassed.mcSender == MCObjPassed.MCSender.BUTTON_APPLY) // Button APPLY
                        {
                            dialogDataChanged = true; // während DialogApply bleibt Ergebnis-Fenster offen
                        }
                        else if (mcObjPassed.mcSender == MCObjPassed.MCSender.BUTTON_OK) // Button OK
                        {
                            dialogDataChanged = true; // Dialog kann beendet werden.
                            if (!closeInProgress)
                            {
                                Close(); // calls Window_Closing
                            }
                            return;
                        }
                        else
                        {
                            throw new Exception("Unbekannte Start-Methode der Datenübernahme!\nsender = [" + mcObjPassed.mcSender.ToString() + "]");
                        }
                        break;
                    }
                    case MCMat.MCMatError.EXCEPTION:
                    {
                        System.Windows.MessageBox.Show("Exception aufgetreten!\r\n\n" +
                            "rc = [" + mcObjPassed.rc.ToString() + "]\r\n" + mcObjPassed.excStr, "Fehler");
                        break;
                    }
                    default:
                    {
                        System.Windows.MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\n" +
                            "rc = [" + mcObjPassed.rc.ToString() + "]\r\n" + mcObjPassed.excStr, "Fehler aufgetreten!");
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on the background task. For each cell it reads the text from rw and rejects text in
        /// which the matrix refers to itself. In draft mode it stores the text as a DRAFT scalar.
        /// Otherwise it evaluates the text and stores a copy of the scalar result, keeping the text
        /// and marking the element INTERMEDIATE. Results go straight into mat.m, which is refMat,
        /// so after a failure the elements before the failing one are already replaced.
        /// </summary>
        void actionWorker(object obj_para)
        {
            MCObjPassed mcObjPassed = (MCObjPassed)obj_para;
            MCSymTab rec;
            int i = -1;
            int j = -1;
            try
            {
                MCMat mat = mcObjPassed.mcMat_Passed;
                mcObjPassed.rc = MCMat.MCMatError.NOERROR;
                MCExpressionEval expEval = new MCExpressionEval(pOrgScalarList, pOrgMatList, pOrgFctList);
                for (i = 0; i < mat.rows; i++)
                {
                    for (j = 0; j < mat.columns; j++)
                    {
                        string valueStr = MCExpression.prepareForProcessing(rw![i][j].ToString()!);
                        if (expEval.checkForEndlessLoop(valueStr, refMat.name))
                        {
                            throw new Exception("Es wurde eine rekursive Definition festgestellt! Die Matrix ist in diesem Element von sich selbst abhängig.");
                        }
                        if (!mcObjPassed.draftChecked)
                        {
                            rec = expEval.eval(valueStr, 0);
                            // Only a scalar result is accepted for one element; any other result
                            // kind throws.
                            switch (rec.id)
                            {
                                case MCSymTab.MCExprId.MCScalar:
                                    mat.m[i, j] = rec.mcScalar!.getCopy();
                                    mat.m[i, j].name = string.Empty;
                                    mat.m[i, j].str_value = valueStr;
                                    mat.m[i, j].scalarType = MCScalar.MCScalarType.INTERMEDIATE;
                                    // Skips the draft assignment below for an evaluated element.
                                    continue;
                                default:
                                    throw new Exception("Unerwartetes Ergebnis!: id=(" + rec.id.ToString() + ")");
                            }
                        }
                        // Draft-Element
                        mat.m[i, j] = new MCScalar();
                        mat.m[i, j].str_value = valueStr;
                        mat.m[i, j].scalarType = MCScalar.MCScalarType.DRAFT;
                    }
                }
            }
            catch (Exception exc)
            {
                // i and j are reported counted from 1; a cancellation is mapped to
                // OPERATION_CANCELED instead of EXCEPTION.
                mcObjPassed.excStr = "Exception in Matrixelement Reihe: (" + (i + 1).ToString() + ") " +
                    "Spalte: (" + (j + 1).ToString() + "):\r\n\r\n" + exc.Message;
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? // The operation was canceled.
                                 MCMat.MCMatError.OPERATION_CANCELED : MCMat.MCMatError.EXCEPTION;
            }
            // managed Thread-Function-Delegate:
            Dispatcher.BeginInvoke(new showActionWorkerResultDelegate(showActionWorkerResult), mcObjPassed);
        }

        /// <summary>
        /// The DialogResult is true if Apply or OK had already started an evaluation, even when the
        /// dialog is then cancelled.
        /// </summary>
        void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                DialogResult = dialogDataChanged;
                Close(); // calls Window_Closing
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// dialogDataChanged is set as soon as the task starts, before its outcome is known;
        /// showActionWorkerResult sets it again on success.
        /// </summary>
        void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                applyData(MCObjPassed.MCSender.BUTTON_APPLY);
                dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Closing happens later, in showActionWorkerResult, once evaluation succeeds.
        /// </summary>
        void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                applyData(MCObjPassed.MCSender.BUTTON_OK);
                dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        /// <summary>
        /// F1 opens the help topic for this view; Escape routes to the cancel handler, which does
        /// not read its event arguments.
        /// </summary>
        void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Matrix-Datenansicht");
                return;
            }
            if (e.Key == Key.Escape)
            {
                buttonCancel_Click(sender, null!);
            }
        }
        /// <summary>
        /// Ctrl+Enter outside an open editor re-wraps the current cell.
        /// </summary>
        void dataGridMatrix_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (isInEdit)
            {
                return;
            }
            if (e.Key == Key.Enter && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                try
                {
                    renderCurrentCell(sender);
                }
                catch (Exception exc)
                {
                    showStdExceptionMessage(exc);
                }
            }
        }

        /// <summary>
        /// A running task, as reported by questionForCancellation, cancels the close and clears the
        /// flag again. Otherwise the static grid reference is released, and a successful Apply or
        /// OK turns into DialogResult true.
        /// </summary>
        void Window_Closing(object sender, CancelEventArgs e) // auch bei DialogApply, bei ausgeführtem apply-Button !!!
        {
            closeInProgress = true;
            if (questionForCancellation())
            {
                e.Cancel = true;
                closeInProgress = false;
                return;
            }
            // aufräumen, auch bei Dialog Apply bzw. closeInProgress -> OK! -> Neustart ist auch möglich
            MCWindowDefMatrixData.st_dataGridMatrixVariable = null;
            closeInProgress = false;
            if (dialogDataChanged)
            {
                DialogResult = true;
            }
        }
    }

    /// <summary>
    /// Produces the row-header text "R(n) " with n counted from 1, using the row's position in the
    /// static grid's items. A missing grid or an unexpected value gives "R(xxx) ", and a row not
    /// found gives "R(0) ".
    /// </summary>
    public class ConvertItemToIndexOfDataGridRow : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                System.Data.DataRowView rv = (System.Data.DataRowView)value;
                int index_n = MCWindowDefMatrixData.st_dataGridMatrixVariable!.Items.IndexOf(rv);
                return "R(" + (index_n + 1).ToString() + ") ";
            }
            catch
            {
                return "R(xxx) ";
            }
        }

        /// <summary>
        /// The binding is one-way; converting back is refused.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
