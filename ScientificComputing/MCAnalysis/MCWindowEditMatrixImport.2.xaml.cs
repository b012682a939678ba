/*
 * Imports a tab-separated text file as a named matrix and edits the scalar, matrix and function
 * lists that the caller passes in. The constructor fills local working lists through getCopy, and
 * the caller's lists are rewritten only in buttonOk_Click. buttonLoad_Click validates the name,
 * picks a file, disables the dialog and starts actionWorker on a task, handing it one MCObjPassed
 * instance. The worker parses and optionally evaluates the cells, records the outcome in rc and
 * excStr, then returns to the UI thread through Dispatcher.Invoke into showActionWorkerResult,
 * which re-enables the dialog and stores the matrix. Each button handler and window closing first
 * asks questionForCancellation while a task may still be running.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace MCAnalysis
{
    public partial class MCWindowEditMatrixImport : Window
    {
        /// <summary>
        /// Single parameter and result carrier shared by the UI thread and the worker; the UI reads
        /// the result only after the worker hands it back through Dispatcher.Invoke.
        /// </summary>
        private class MCObjPassed
        {
            public enum MCTaskEndReason
            {
                /// <summary>
                /// The worker resets rc to UNDEF and sets NOERROR only as its last successful step,
                /// so any other value means the import did not complete.
                /// </summary>
                UNDEF = -1,
                NOERROR,
                EXCEPTION,
                CANCELLED_BY_USER
            };
            /// <summary>
            /// On input this holds only the name from getDataItem; the worker replaces it with a
            /// newly built matrix sized from the file.
            /// </summary>
            public MCMat mcMat_Passed;
            public String fileName;
            public Boolean germanChecked;
            public Boolean draftChecked;
            public MCTaskEndReason rc;
            public String excStr;
            public MCObjPassed()
            {
                mcMat_Passed = null;
                germanChecked = false;
                draftChecked = false;
                rc = MCTaskEndReason.UNDEF;
                excStr = String.Empty;
            }
        };
        // List
        List<MCScalar> pOrgScalarList;
        /// <summary>
        /// The pOrg lists belong to the caller and are written only on OK; the local lists are what
        /// the dialog and the worker work on.
        /// </summary>
        List<MCMat> pOrgMatList;
        List<MCFct> pOrgFctList;
        List<MCScalar> localScalarList;
        List<MCMat> localMatList;
        List<MCFct> localFctList;
        // action related
        private Task actionWorker_Task;
        private Cursor orgCursor;
        // action related - end

        public MCWindowEditMatrixImport(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);

            // action related
            actionWorker_Task = null;
            // Cursor captured here so dialogIsEnabled can restore it after a busy phase.
            orgCursor = this.Cursor;
            // action related - end

            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();
            textBoxMatrixName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxMatrixName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            // A null caller list simply leaves the matching local list empty.
            if (pOrgScalarList != null)
            {
                foreach (MCScalar scalar in pOrgScalarList)
                {
                    localScalarList.Add(scalar.getCopy());
                }
            }
            if (pOrgMatList != null)
            {
                foreach (MCMat mat in pOrgMatList)
                {
                    localMatList.Add(mat.getCopy());
                }
            }
            if (pOrgFctList != null)
            {
                foreach (MCFct fct in pOrgFctList)
                {
                    localFctList.Add(fct.getCopy());
                }
            }
            // Defaults are symbol mode, German number format and draft import.
            radioButtonSymbol.IsChecked = true;
            radioButtonGerman.IsChecked = true;
            checkBoxDraft.IsChecked = true;
        }
        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }
        private Boolean validationCheck(MCMat mcMat)
        {
            String name;
            Boolean rc;

            rc = true;
            name = String.Empty;
            // isValidName fills name with the text that is then shown to the user whenever the
            // result is not IS_OK.
            if (MCExpression.isValidName(mcMat.name, ref name, null) != MCExpression.MCValidationNameCheckResult.IS_OK)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + name, "Fehler");
                rc = false;
            }
            return rc;
        }
        private MCMat getDataItem()
        {
            MCMat mcMat;

            // Only the name is set; rows, columns and cells stay unset until the worker builds the
            // real matrix.
            mcMat = new MCMat();
            mcMat.name = MCExpression.getPreparedNameString(textBoxMatrixName.Text);
            return mcMat;
        }

        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MCMat tmpMatItem;
                MCMat mcMatItem;

                if (questionForCancellation())
                {
                    return;
                }
                tmpMatItem = getDataItem();
                // Culture-sensitive, case-sensitive match on the prepared name; if no local matrix
                // has that name, the click does nothing.
                mcMatItem = localMatList.Find(x => string.Compare(x.name, tmpMatItem.name) == 0);
                if (mcMatItem != null)
                {
                    MCWindowDefMatrixData mcWindowDefMatrixData = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, mcMatItem);
                    mcWindowDefMatrixData.ShowDialog();
                    mcWindowDefMatrixData.Dispose();
                }
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }
        private void dialogIsEnabled(Boolean isEn)
        {
            MCTask.isEnabled(textBoxMatrixName, isEn, this, orgCursor);
        }
        private Boolean questionForCancellation()
        {
            String msg;

            msg = "Angewählter Vorgang nicht möglich! Laden und Berechnung der Daten dauert noch an!\r\n\r\n";
            msg += "Soll die Berechnung abgebrochen werden?";
            // Callers treat true as "do not proceed", so a running import blocks every other
            // action.
            return MCTask.questionForCancellation(actionWorker_Task, msg);
        }
        private void buttonLoad_Click(object sender, RoutedEventArgs e)
        {
            MCMat mcMat;
            String fileName = ""; // filename specified or file selected
            Boolean germanChecked;
            Boolean draftChecked;
            MCObjPassed objPassed;

            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                mcMat = getDataItem();
                if (validationCheck(mcMat) == false)
                {
                    return;
                }
                // file selection
                Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
                ofd.Filter = "Text-Dateien|*.txt";

                // Nothing is started unless the user confirms a file.
                if (ofd.ShowDialog() == true)
                {
                    // flags
                    germanChecked = radioButtonGerman.IsChecked.GetValueOrDefault();
                    draftChecked = checkBoxDraft.IsChecked.GetValueOrDefault();
                    // use file read, do action in callback
                    objPassed = new MCObjPassed();
                    // prepare parameter
                    objPassed.mcMat_Passed = mcMat;
                    fileName = ofd.FileName;
                    objPassed.fileName = fileName;
                    objPassed.germanChecked = germanChecked;
                    objPassed.draftChecked = draftChecked;
                    // dialog/task starter
                    dialogIsEnabled(false);
                    // The task is stored so questionForCancellation can see that an import is in
                    // progress.
                    actionWorker_Task = Task.Factory.StartNew(() => actionWorker(objPassed), MCTask.cancellationToken);
                }
            }
            catch (Exception ex)
            {
                dialogIsEnabled(true);
                showStdExceptionMessage(ex, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }
        delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);
        /// <summary>
        /// Runs on the UI thread, invoked from the end of actionWorker for success and failure
        /// alike.
        /// </summary>
        private void showActionWorkerResult(MCObjPassed mcObjPassed)
        {
            String errMsg;

            try
            {
                dialogIsEnabled(true);
                switch (mcObjPassed.rc)
                {
                    case MCObjPassed.MCTaskEndReason.NOERROR:
                        // put list(s) back
                        if (mcObjPassed.mcMat_Passed.name.Length > 0)
                        {
                            if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcObjPassed.mcMat_Passed))
                            {
                                MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mcObjPassed.mcMat_Passed);
                            }
                        }
                        break;
                    case MCObjPassed.MCTaskEndReason.EXCEPTION:
                        errMsg = "Exception aufgetreten!\r\n\n";
                        errMsg += "rc = [" + mcObjPassed.rc.ToString() + "]\r\n";
                        errMsg += "[" + mcObjPassed.excStr + "]";
                        MessageBox.Show(errMsg, "Fehler");
                        break;
                    // CANCELLED_BY_USER and UNDEF both land here and show rc with the exception
                    // text.
                    default:
                        errMsg = "Berechnung kehrt mit Fehlercode zurück!\r\n\n";
                        errMsg += "rc = [" + mcObjPassed.rc.ToString() + "]\r\n";
                        errMsg += mcObjPassed.excStr;
                        MessageBox.Show(errMsg, "Fehler aufgetreten!");
                        break;
                }
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }
        private void actionWorker(Object obj_para)
        {
            // Runs on a pool thread; every outcome, including exceptions, ends in the
            // Dispatcher.Invoke at the bottom.
            MCObjPassed objPassed = (MCObjPassed)obj_para;

            try
            {
                MCMat mcMat;
                String fileName;
                String[] fileLinesArr;
                Char[] delimiterChars = { '\t' };
                String[] itemArr;
                Int32 rows, columns;
                MCFct fct;

                objPassed.rc = MCObjPassed.MCTaskEndReason.UNDEF;
                mcMat = objPassed.mcMat_Passed;
                fileName = objPassed.fileName;
                fileLinesArr = File.ReadAllLines(fileName);
                rows = fileLinesArr.Length;
                // The first line sets the column count, e.g. "1\t2\t3" gives 3 columns.
                itemArr = fileLinesArr[0].Split(delimiterChars);
                columns = itemArr.Length;
                mcMat = new MCMat(objPassed.mcMat_Passed.name, rows, columns);
                fct = new MCFct();
                objPassed.mcMat_Passed = mcMat;
                Int32 r, c;
                for (r = 0; r < mcMat.rows; r++)
                {
                    itemArr = fileLinesArr[r].Split(delimiterChars);
                    // check inline columns
                    if (itemArr.Length != mcMat.columns)
                    {
                        throw new Exception("Anzahl der Spalten nicht konstant! - aufgetreten in Reihe [" + (r + 1).ToString() + "]");
                    }
                    for (c = 0; c < mcMat.columns; c++)
                    {
                        if (objPassed.germanChecked == true)
                        {
                            // German format turns decimal commas into points and semicolons into
                            // commas, e.g. "1,5" becomes "1.5" and "f(a;b)" becomes "f(a,b)"; fct
                            // only serves as a holder for the string.
                            fct.fctStr = itemArr[c].Replace(',', '.').Replace(';', ',');
                        }
                        else
                        {
                            fct.fctStr = itemArr[c];
                        }
                        mcMat.m[r, c] = new MCScalar();
                        // Each cell starts as a fresh MCScalar that keeps only the raw text.
                        mcMat.m[r, c].str_value = fct.fctStr;
                    }
                }
                // first check - only definition lists[x:x]
                MCExpressionEval mcExpressionEval;
                
                // The evaluator sees the local lists, so cells may refer to items defined in this
                // dialog.
                mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
                // Rejects a name whose definitions would recurse endlessly before any cell is
                // evaluated.
                if (mcMat.checkForEndlessLoop(mcExpressionEval, mcMat.name))
                {
                    throw new Exception("Für [" + mcMat.name + "] wurde in den Definitionslisten eine (rekursive) Endlos-Schleife entdeckt! Es sollte ein anderer Bezeichner für die Matrix gewählt werden.");
                }
                String expr;
                MCSymTab symRes;
                // Full import: each cell must evaluate to a scalar; a matrix or any other result
                // aborts the whole import.
                if (!objPassed.draftChecked)
                {
                    // first check matrix - only definition lists passes
                    for (r = 0; r < mcMat.rows; r++)
                    {
                        for (c = 0; c < mcMat.columns; c++)
                        {
                            expr = MCExpression.prepareForProcessing(mcMat.m[r, c].str_value);
                            symRes = mcExpressionEval.eval(expr);
                            switch (symRes.id)
                            {
                                case MCSymTab.MCExprId.MCScalar:
                                    mcMat.m[r, c] = symRes.mcScalar.getCopy();
                                    // The stored cell is an unnamed intermediate copy of the
                                    // result that keeps the prepared expression text.
                                    mcMat.m[r, c].name = String.Empty;
                                    mcMat.m[r, c].str_value = expr;
                                    mcMat.m[r, c].scalarType = MCScalar.MCScalarType.INTERMEDIATE;
                                    break;
                                case MCSymTab.MCExprId.MCMatrix:
                                default:
                                    throw new Exception("Unerwartetes Ergebnis!: id=(" + symRes.id.ToString() + ")");
                            }
                        }
                    }
                }
                else
                {
                    // Draft import keeps the raw strings unevaluated and only marks every cell as
                    // DRAFT.
                    for (r = 0; r < mcMat.rows; r++)
                    {
                        for (c = 0; c < mcMat.columns; c++)
                        {
                            mcMat.m[r, c].scalarType = MCScalar.MCScalarType.DRAFT;
                        }
                    }
                }
                objPassed.rc = MCObjPassed.MCTaskEndReason.NOERROR;
            }
            catch (Exception ex)
            {
                objPassed.excStr = ex.Message;
                // Cancellation via the shared token is reported separately from other failures.
                objPassed.rc = MCTask.isOperationCanceledException(ex) ? MCObjPassed.MCTaskEndReason.CANCELLED_BY_USER : MCObjPassed.MCTaskEndReason.EXCEPTION;
            }
            // Invoke is synchronous, so the worker waits until the UI has processed the result.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                // Cancel discards the working copies; the caller's lists are left as they were.
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                Close();
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                // The caller's lists are emptied and refilled in place, so references the caller
                // holds to these list objects see the new content.
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
                foreach (MCScalar scalar in localScalarList)
                {
                    pOrgScalarList.Add(scalar);
                }
                foreach (MCMat mat in localMatList)
                {
                    pOrgMatList.Add(mat);
                }
                foreach (MCFct fct in localFctList)
                {
                    pOrgFctList.Add(fct);
                }
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                // DialogResult true tells a ShowDialog caller that the lists were updated.
                this.DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1) // F1
            {
                // Opens the help file at the "Import Matrizen" keyword.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Import Matrizen");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape behaves like the cancel button, including its cancellation check.
                buttonCancel_Click(sender, null);
            }
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    // Closing is vetoed whenever questionForCancellation returns true.
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }
    }
}
