/*
 * Lets the user import a matrix from a tab-separated text file into working copies of the scalar,
 * matrix and function lists, and writes those copies back to the caller's lists only on OK. The
 * constructor copies every element into the local lists; Load validates the typed name, asks for a
 * file, disables the dialog and runs actionWorker as a Task. actionWorker parses the file and,
 * unless draft is checked, evaluates each cell, then hands MCObjPassed to showActionWorkerResult
 * on the UI thread via Dispatcher.Invoke. That method re-enables the dialog and places the matrix
 * in the local lists. Each button and the closing handler first call questionForCancellation and
 * stop when it returns true.
 */
using MCAnalysis.UtilitiesCS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Threading;
using System.Windows.Markup;
using System.CodeDom.Compiler;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowEditMatrixImport.xaml
    /// </summary>
    public partial class MCWindowEditMatrixImport : Window
    {
        /// <summary>
        /// Carries the inputs to the background worker and its outcome back: the worker replaces
        /// mcMat_Passed with the parsed matrix and sets rc, plus excStr when an exception is
        /// caught.
        /// </summary>
        private class MCObjPassed
        {
            public MCMat mcMat_Passed;
            public String fileName;
            public Boolean germanChecked;
            public Boolean draftChecked;
            /// <summary>
            /// rc stays UNDEF until the worker sets NOERROR at the end of a successful run, or
            /// EXCEPTION or CANCELLED_BY_USER in its catch block; UNDEF falls into the default
            /// branch of showActionWorkerResult.
            /// </summary>
            public enum MCTaskEndReason { UNDEF = -1, NOERROR = 0, EXCEPTION = 1, CANCELLED_BY_USER = 2 };
            public MCTaskEndReason rc;
            public String excStr;

            /// <summary>
            /// fileName is left unset here; buttonLoad_Click assigns it before the task is started.
            /// </summary>
            public MCObjPassed()
            {
                this.mcMat_Passed = null;
                this.germanChecked = false;
                this.draftChecked = false;
                this.rc = MCTaskEndReason.UNDEF;
                this.excStr = String.Empty;
                //
                return;
            }

        } // class MCObjPassed

        /// <summary>
        /// The pOrg lists belong to the caller and are changed only in buttonOk_Click; the local
        /// lists hold copies that the import and the view dialog work on.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        //
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        //
        Task actionWorker_Task; // Task (async Thread) for the actionWorker
        /// <summary>
        /// Captured in the constructor and restored by dialogIsEnabled(true) after the wait cursor.
        /// </summary>
        Cursor orgCursor;       // the original Windows-Cursor (default)

        /// <summary>
        /// Each element is copied with getCopy, so nothing done in this dialog touches the caller's
        /// objects before OK; a null list simply yields an empty local list.
        /// </summary>
        public MCWindowEditMatrixImport(List<MCScalar> pOSL, List<MCMat> pOML,
                                  List<MCFct> pOFL)
        {
            InitializeComponent();
            //
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            Icon = BitmapFrame.Create(iconUri);
            //
            this.actionWorker_Task = null;       // Task (async Thread) for the actionWorker
            this.orgCursor = Cursor;       // the original Windows-Cursor (default)
            this.pOrgScalarList = pOSL;
            this.pOrgMatList = pOML;
            this.pOrgFctList = pOFL;
            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();
            //
            this.textBoxMatrixName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxMatrixName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            //
            if (pOrgScalarList != null)
            {
                foreach (MCScalar m in pOrgScalarList)
                {
                    localScalarList.Add(m.getCopy());
                }
            }
            if (pOrgMatList != null)
            {
                foreach (MCMat m in pOrgMatList)
                {
                    localMatList.Add(m.getCopy());
                }
            }
            if (pOrgFctList != null)
            {
                foreach (MCFct m in pOrgFctList)
                {
                    localFctList.Add(m.getCopy());
                }
            }
            //
            radioButtonSymbol.IsChecked = true;
            // These defaults are read on the UI thread in buttonLoad_Click and passed to the
            // worker as germanChecked and draftChecked.
            radioButtonGerman.IsChecked = true;
            checkBoxDraft.IsChecked = true;
            //
            return;
        }

        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Only the name is checked, against the rules for matrix identifiers; on failure the
        /// message from isValidName is shown and false is returned.
        /// </summary>
        private Boolean validationCheck(MCMat mcMat)
        {
            String msg = String.Empty;
            Boolean rc = true;
            //
            if (MCExpression.isValidName(mcMat.name, ref msg, null, DESIRED_IDENTIFIERS.FOR_MATRIX) !=
                MCnameStatus.NAME_STATUS.NAME_IS_VALID)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :" +
                    "\r\n\r\n" + msg, "Fehler");
                //
                rc = false;
            }
            //
            return rc;
        }

        /// <summary>
        /// Only the name is filled in; the result serves as the lookup key in
        /// buttonViewMatrix_Click and as the carrier of the name to the worker.
        /// </summary>
        private MCMat getDataItem()
        {
            //
            return new MCMat()
            {
                name = MCExpression.getPreparedNameString(textBoxMatrixName.Text),
            };
        }

        /// <summary>
        /// Looks up the typed name in localMatList with a case-sensitive string.Compare and
        /// silently does nothing when no matrix matches; the view dialog gets the local lists, so
        /// any change there affects only the working copies.
        /// </summary>
        private void buttonViewMatrix_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                //
                MCMat tmpMatItem = getDataItem();
                //
                MCMat _mcMat = localMatList.Find(x => string.Compare(x.name, tmpMatItem.name) == 0);
                //
                if (_mcMat == null)
                {
                    return;
                }
                //
                MCWindowDefMatrixData mCwindowDefMatrixData = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, _mcMat);
                mCwindowDefMatrixData.ShowDialog();
                mCwindowDefMatrixData.Dispose();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Only the name box is toggled. MCTask.resetCtsAndToken runs on every call, including the
        /// disable call in buttonLoad_Click right before MCTask.cancellationToken is read for
        /// StartNew.
        /// </summary>
        private void dialogIsEnabled(Boolean isEn)
        {
            textBoxMatrixName.IsEnabled = isEn;
            //
            Cursor = isEn ? orgCursor : Cursors.Wait;
            //
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Callers treat true as "abandon this action"; in Window_Closing it cancels the close.
        /// </summary>
        private Boolean questionForCancellation()
        {
            String _title = "Angewählter Vorgang nicht möglich! " +
                "Laden und Berechnung der Daten dauert noch an!" +
                "\r\n\r\nSoll die Berechnung abgebrochen werden?";
            //
            return MCTask.questionForCancellation(actionWorker_Task, _title);
        }
        /// <summary>
        /// Order matters: the pending task is checked, then the name is validated, then a file is
        /// chosen, and only then is the dialog disabled and the worker started.
        /// </summary>
        private void buttonLoad_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                //
                MCMat tmpMatItem = getDataItem();
                //
                // Parameter validieren
                if (this.validationCheck(tmpMatItem) != true)
                {
                    return;
                }
                //
                // Name für die zu ladende Datei (per WindowsStandardDialog) abfragen
                //
                Microsoft.Win32.OpenFileDialog openFileDialog = new
                                        Microsoft.Win32.OpenFileDialog();
                //
                openFileDialog.Filter = "Text-Dateien|*.txt";
                //
                if (openFileDialog.ShowDialog() == true)
                {
                    // prepare the data for being passed
                    MCObjPassed actionPara = new MCObjPassed();
                    //
                    actionPara.mcMat_Passed = tmpMatItem;
                    // Control states are read here on the UI thread because WPF controls cannot be
                    // accessed from the worker thread.
                    actionPara.fileName = openFileDialog.FileName;
                    actionPara.germanChecked = radioButtonGerman.IsChecked == true;
                    actionPara.draftChecked = checkBoxDraft.IsChecked == true;
                    //
                    this.dialogIsEnabled(false);
                    //
                    actionWorker_Task = Task.Factory.StartNew(() => this.actionWorker(actionPara), 
                                                              MCTask.cancellationToken);
                }
            }
            catch (Exception exc)
            {
                // Re-enables the dialog because the exception may have come after
                // dialogIsEnabled(false) had already run.
                this.dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        // Delegate for async-calling
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke from actionWorker; mcMat_Passed now
        /// holds the matrix the worker built.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed mcObjPassed)
        {
            try
            {
                this.dialogIsEnabled(true);
                //
                MCObjPassed.MCTaskEndReason rc = mcObjPassed.rc;
                //
                MCMat mcMat = mcObjPassed.mcMat_Passed;
                //
                switch (rc)
                {
                    case MCObjPassed.MCTaskEndReason.NOERROR:
                        {
                            // A matrix with an empty name is dropped; otherwise it is placed in
                            // the local lists only if MCVarious.validationCheck accepts it against
                            // the existing entries.
                            if (mcMat.name.Length > 0)
                            {
                                if (MCVarious.validationCheck(localScalarList, localMatList,
                                                    localFctList, mcMat) == true)
                                {
                                    MCVarious.placeMCMatInList(localScalarList, localMatList,
                                                                localFctList, mcMat);
                                }
                            }
                            //
                            break;
                        }

                    case MCObjPassed.MCTaskEndReason.EXCEPTION:
                        {
                            MessageBox.Show("Exception aufgetreten!" +
                                "\r\n\n" + "rc = [" + rc.ToString() + "]" +
                                "\r\n" + "[" + mcObjPassed.excStr + "]", "Fehler");
                            //
                            break;
                        }

                    // A user cancellation and an UNDEF code share the same message box.
                    case MCObjPassed.MCTaskEndReason.CANCELLED_BY_USER:
                    default:
                        {
                            MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!" +
                                "\r\n\n" + "rc = [" + rc.ToString() + "]" +
                                "\r\n" + mcObjPassed.excStr, "Fehler aufgetreten!");
                            //
                            break;
                        }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        // function for the async-Action
        private void actionWorker(Object obj_para)
        {
            // this is the only chance to get the information about who has called the actionWorker
            MCObjPassed actionPara = (MCObjPassed)obj_para;
            //
            try
            {
                // Column count comes from the first line: for a first line "1\t2\t3" the matrix
                // gets 3 columns and as many rows as the file has lines. An empty file makes
                // strArray[0] throw, which ends as EXCEPTION.
                actionPara.rc = MCObjPassed.MCTaskEndReason.UNDEF;
                //
                String[] strArray = File.ReadAllLines(actionPara.fileName);
                //
                char[] delChar = new char[] { '\t' };
                //
                int nrRows = strArray.Length;
                //
                String[] strSubArray = strArray[0].Split(delChar);
                //
                int nrColumns = strSubArray.Length;
                //
                MCMat _mcMat = new MCMat(actionPara.mcMat_Passed.name, nrRows, nrColumns, false);
                //
                MCFct tmpFct = new MCFct();
                //
                actionPara.mcMat_Passed = _mcMat;
                //
                for (int row = 0; row < _mcMat.rows; row++)
                {
                    // Every line must split into exactly the first line's field count; a line
                    // "4\t5" as the second line of the example above raises the error with row 2,
                    // counted from 1.
                    strSubArray = strArray[row].Split(delChar);
                    //
                    if (strSubArray.Length != _mcMat.columns)
                    {
                        throw new
                        Exception("Anzahl der Spalten nicht konstant!" +
                                    " - aufgetreten in Reihe [" + (row + 1) + "]");
                    }
                    //
                    for (int col = 0; col < _mcMat.columns; col++)
                    {
                        // With the German format checked, "1,5;2" becomes "1.5,2": commas become
                        // points first, then semicolons become commas, and that order keeps the
                        // new commas from being turned into points.
                        if (actionPara.germanChecked == true)
                        {
                            // das deutsche Zahlenformat haben wir (erstmal) in das Ami-Format zu konvertieren :
                            // 1. Schritt:  Ersetzen eines ',' durch '.'
                            // 2. Schritt:  Ersetzen eines ';' durch ','
                            tmpFct.fctStr = strSubArray[col].Replace(',', '.').Replace(';', ',');
                        }
                        else
                        {
                            // Each cell becomes a new MCScalar whose str_value holds the raw text;
                            // tmpFct serves only as a string holder here.
                            tmpFct.fctStr = strSubArray[col];
                        }
                        //
                        _mcMat.m[row, col] = new MCScalar();
                        //
                        _mcMat.m[row, col].str_value = tmpFct.fctStr;
                    }
                }
                //
                MCExpressionEval _eval = new MCExpressionEval(
                                    this.localScalarList,
                                    this.localMatList,
                                    this.localFctList);
                //
                if (_mcMat.checkForEndlessLoop(_eval, _mcMat.name) == true)
                {
                    // The evaluator is built on the local lists, so a name that leads back to
                    // itself through those definitions is rejected before any cell is evaluated.
                    throw new
                    Exception("Für [" + _mcMat.name + "] wurde in den Definitionslisten eine" +
                                " (rekursive) Endlos-Schleife entdeckt!" +
                                " " + "Es sollte ein anderer Bezeichner für die Matrix" +
                                " gewählt werden.");
                }
                //
                if (actionPara.draftChecked == false)
                {
                    // Each cell text is prepared and evaluated separately; the first cell that
                    // does not evaluate to a scalar aborts the whole import with an exception.
                    String strExpr;
                    MCSymTab symTabResult;
                    //
                    for (int row = 0; row < _mcMat.rows; row++)
                    {
                        for (int col = 0; col < _mcMat.columns; col++)
                        {
                            strExpr = MCExpression.prepareForProcessing(_mcMat.m[row, col].str_value);
                            //
                            symTabResult = _eval.eval(strExpr);
                            //
                            switch (symTabResult.id)
                            {
                                case MCSymTab.MCExprId.MCScalar:
                                    {
                                        // The evaluated scalar is copied and then renamed to empty
                                        // and marked INTERMEDIATE; str_value keeps the prepared
                                        // expression rather than the number.
                                        _mcMat.m[row, col] = symTabResult.mcScalar.getCopy();
                                        _mcMat.m[row, col].name = string.Empty;
                                        _mcMat.m[row, col].str_value = strExpr;
                                        _mcMat.m[row, col].scalarType = MCScalar.MCScalarType.INTERMEDIATE;
                                        break;
                                    }

                                case MCSymTab.MCExprId.MCMatrix:
                                default:
                                    {
                                        // A matrix or any other result id is treated as an error,
                                        // since a cell must hold one scalar.
                                        throw new Exception("Unerwartetes Ergebnis!: " + 
                                            "id=(" + symTabResult.id.ToString() + ")");
                                    }
                            }
                        }
                    }
                }
                else
                {
                    // In draft mode the cells keep their unevaluated text and only the matrix type
                    // is changed.
                    _mcMat.setMatrixTypeToDraft();
                }
                //
                actionPara.rc = MCObjPassed.MCTaskEndReason.NOERROR;
            }
            catch (Exception exc)
            {
                // Dispatcher.Invoke below is synchronous, so the worker thread waits until
                // showActionWorkerResult has finished on the UI thread, on success and failure
                // alike.
                actionPara.excStr = exc.Message;
                //
                actionPara.rc = MCTask.isOperationCanceledException(exc) ?
                    MCObjPassed.MCTaskEndReason.CANCELLED_BY_USER :
                    MCObjPassed.MCTaskEndReason.EXCEPTION;
            }
            //
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(this.showActionWorkerResult),
                                actionPara);
        }

        /// <summary>
        /// Discards the working copies and closes; the caller's lists stay as they were, and
        /// Window_Closing asks about a running task once more.
        /// </summary>
        private void buttonCancel_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                //
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                //
                Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// The caller's list objects are kept and only their contents replaced, so references held
        /// elsewhere stay valid; the items moved in are the local copies.
        /// </summary>
        private void buttonOk_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                //
                pOrgScalarList.Clear();
                foreach (MCScalar m in localScalarList)
                {
                    pOrgScalarList.Add(m);
                }
                //
                pOrgMatList.Clear();
                foreach (MCMat m in localMatList)
                {
                    pOrgMatList.Add(m);
                }
                //
                pOrgFctList.Clear();
                foreach (MCFct m in localFctList)
                {
                    pOrgFctList.Add(m);
                }
                //
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                //
                DialogResult = true;
                //
                Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// F1 opens the help file at the keyword index entry for the matrix import; Escape goes
        /// through the Cancel logic with null event arguments.
        /// </summary>
        private void Window_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm",
                    System.Windows.Forms.HelpNavigator.KeywordIndex, "Import Matrizen");
                //
                return;
            }
            //
            if (e.Key == Key.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        }
        /// <summary>
        /// Also covers closing by the title bar, which does not pass through buttonCancel_Click;
        /// e.Cancel keeps the window open.
        /// </summary>
        private void Window_Closing(Object sender, CancelEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
    }
}
