/*
 * Shows an editable list of the program's matrices and vectors in a WPF window. The edits are made
 * on copies of the caller's scalar, matrix, function and VA lists. Checkbox filters turn the local
 * matrix list, plus one built-in row, into row objects for a DataGrid. The view, add, copy,
 * delete, drag and drop actions and the background value update all work on the local copies. OK
 * writes them back into the caller's lists, and Cancel discards them. Nearly every action first
 * asks MCTask whether a running value update should be cancelled, and stops if so. Two converters
 * use a static grid reference to number and colour the rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;


namespace MCAnalysis
{
    public partial class MCWindowDefMatrixOverview : Window
    {
        /// <summary>
        /// One grid row. Built-in rows and rows made from local matrices share this type, and
        /// mcType tells them apart for the colour converter.
        /// </summary>
        public class MCRowElement
        {
            public enum MCType { UNDEF, INTERNAL, USER_DEFINED }

            public string name { get; set; }
            public string dim { get; set; }
            public string type { get; set; }
            public MCType mcType { get; set; }

            public MCRowElement(string na, string sz, string ti, MCType mct = MCType.UNDEF)
            {
                name = na;
                dim = sz;
                type = ti;
                mcType = mct;
            }
        }

        /// <summary>
        /// The caller's lists. They are only written to in buttonOk_Click, where each is cleared
        /// and refilled, so the caller keeps the same list instances.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        private List<VAElement> pOrgVAList;
        /// <summary>
        /// Working copies that every dialog and the value update change. They start as getCopy
        /// clones of the originals, so edits stay here until OK.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        private List<VAElement> localVAList;

        /// <summary>
        /// Built-in rows that are always placed ahead of the user rows. They are built in
        /// Window_Loaded, so they are null until the window has loaded.
        /// </summary>
        private MCRowElement[] internalMatsRowElementsArray = null;
        /// <summary>
        /// Number of built-in rows at the top of the current grid. Row indexes below this belong to
        /// built-in entries, and the mouse-down drag skips them.
        /// </summary>
        private int nrOfInternalMatsShown = 0;

        private System.Windows.Input.Cursor orgCursor = null;
        /// <summary>
        /// The last value update task started. It is passed to MCTask so each action can find out
        /// whether an update is still running.
        /// </summary>
        private System.Threading.Tasks.Task valueUpdateActionWorker_Task = null;

        /// <summary>
        /// Static so the row-number converter, which has no other path to the grid, can call
        /// Items.IndexOf. It is cleared in Window_Closing.
        /// </summary>
        public static System.Windows.Controls.DataGrid st_dataGridMCMats;

        public MCWindowDefMatrixOverview(
            List<MCScalar> pOSL,
            List<MCMat> pOML,
            List<MCFct> pOFL,
            List<VAElement> pOVAL)
        {
            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
            pOrgVAList = pOVAL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();
            localVAList = new List<VAElement>();

            // The cursor is saved before anything can change it, so dialogIsEnabled(true) can
            // restore it after the wait cursor.
            orgCursor = base.Cursor;

            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            st_dataGridMCMats = dataGridMCMats;

            //Kopie der originalen Variablen im lokalen Bereich bilden (für evtl. Abbruch)
            if (pOrgFctList != null)
                foreach (MCFct f in pOrgFctList)
                    localFctList.Add(f.getCopy());
            // A null original list leaves its local copy empty, not null, so later code can
            // iterate the local lists without checks.
            if (pOrgMatList != null)
                foreach (MCMat m in pOrgMatList)
                    localMatList.Add(m.getCopy());
            if (pOrgScalarList != null)
                foreach (MCScalar s in pOrgScalarList)
                    localScalarList.Add(s.getCopy());
            if(pOrgVAList != null)
                foreach (VAElement vaElem in pOrgVAList)
                    localVAList.Add(vaElem.getCopy());
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The built-in unit-matrix row. It has no MCMat in localMatList, so actions that
                // look up the selected name there find nothing for it.
                internalMatsRowElementsArray = new MCRowElement[] {
                    new MCRowElement("E(n)", "(n x n)", "reell", MCRowElement.MCType.INTERNAL) };

                updateWindowDataGrid();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void updateWindowDataGrid()
        {
            // Leaves early while any of the five filter checkboxes is still null. This can happen
            // if a Checked handler fires while the XAML is still being loaded.
            if (checkBoxMatrices == null || checkBoxVectors == null || checkBoxReal == null ||
                checkBoxComplex == null || checkBoxDrafts == null)
                return;

            MCRowElement mcMatRowElement = null;
            // The selection is remembered by name because every refresh builds new row objects, so
            // the old SelectedItem reference would never match again.
            String selectedMatName = ((MCRowElement)dataGridMCMats.SelectedItem)?.name ?? String.Empty;

            MCOptions mcOptList = MCOptions.getMainOptionElement();
            
            List<MCRowElement> rowElementsList = new List<MCRowElement>();

            nrOfInternalMatsShown = 0;

            // Built-in rows are shown only when both Matrices and Real are ticked, because they
            // are real matrices.
            if(checkBoxMatrices.IsChecked == true && checkBoxReal.IsChecked == true)
            {
                if(internalMatsRowElementsArray != null)
                {
                    foreach(MCRowElement rE in internalMatsRowElementsArray)
                    {
                        rowElementsList.Add(rE);
                    }
                    nrOfInternalMatsShown = internalMatsRowElementsArray.Length;
                }
            }

            foreach (MCMat m in localMatList)
            {
                // Each filter skips a matrix whose kind is unticked. For example, a real 3 x 1
                // vector is hidden when Vectors is unticked, even if Real is ticked.
                if (!m.isVector() && checkBoxMatrices.IsChecked == false)// nur Vektoren anzeigen
                    continue;
                if (m.isVector() && checkBoxVectors.IsChecked == false) // nur Matrizen anzeigen
                    continue;
                
                MCMat.MCMatValueType matType = m.getMatrixType();
                if (matType == MCMat.MCMatValueType.REAL && checkBoxReal.IsChecked == false)// nur complex-Mats anzeigen
                    continue;
                if (matType == MCMat.MCMatValueType.COMPLEX && checkBoxComplex.IsChecked == false) // nur reell-Mats anzeigen
                    continue;
                if (matType == MCMat.MCMatValueType.DRAFT && checkBoxDrafts.IsChecked == false) // nur DRAFTs anzeigen
                    continue;
                   
                // A value type with no case below leaves the type label empty.
                String ti=String.Empty;
                String rowsOrCols = "(" + m.rows.ToString() + " x " + m.columns.ToString() + ")";
                // A 3D vector gets a marker after its size, for example "(3 x 1)*".
                if (m.is3dVector == true)
                    rowsOrCols += "*";
                switch (matType)
                {
                    case MCMat.MCMatValueType.REAL:
                        ti = "reell";
                        break;
                    case MCMat.MCMatValueType.COMPLEX:
                        ti = "komplex";
                        break;
                    case MCMat.MCMatValueType.DRAFT:
                        ti = "Entwurf";
                        break;
                }

                MCRowElement mcMatRowElement2 = new MCRowElement(m.name, rowsOrCols, ti, MCRowElement.MCType.USER_DEFINED);
                rowElementsList.Add(mcMatRowElement2);
                // Only user rows can take back the old selection. If a built-in row was selected,
                // or the selected matrix was deleted or filtered out, SelectedItem becomes null.
                if (String.Compare(selectedMatName, mcMatRowElement2.name) == 0)
                    mcMatRowElement = mcMatRowElement2;

            }//foreach (MCMat m in localMatList)

            // The list is replaced as a whole, not changed in place, so the grid rebuilds its rows
            // and the converters run again for each row.
            dataGridMCMats.ItemsSource = rowElementsList;
            dataGridMCMats.SelectedItem = mcMatRowElement;
        }

        private void dataGridMCMats_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            buttonView_Click(sender, e);
        }


        private void checkBoxSelections_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any filter change rebuilds the rows from localMatList.
                if (questionForCancellation())
                    return;
                updateWindowDataGrid();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // The selected name, or an empty string if nothing is selected, is passed to the
                // define dialog. The modal dialog works on the same local lists, and the refresh
                // afterwards shows whatever it changed.
                var mcMatRowElement = (MCRowElement)dataGridMCMats.SelectedItem;//RowElement MCMat
                String selectedMatName = mcMatRowElement?.name ?? string.Empty;

                MCWindowDefMatrix wdm = new MCWindowDefMatrix(localScalarList, localMatList, localFctList, selectedMatName);
                
                wdm.ShowDialog();
                updateWindowDataGrid();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;
                deleteSelectedItem();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void deleteSelectedItem()
        {
            // SelectedIndex is -1 when nothing is selected, and then nothing is done.
            int selIndex = dataGridMCMats.SelectedIndex;
            if (selIndex != -1)
            {
                // A new MCMat that holds only the selected name is passed to Remove. Which entry
                // is removed depends on how MCMat compares for equality.
                MCMat m = new MCMat();
                var mcMatRowElement = (MCRowElement)dataGridMCMats.SelectedItem;//RowElement MCMat
                m.name = mcMatRowElement?.name ?? string.Empty;
                localMatList.Remove(m);
                updateWindowDataGrid();
                // Keeps the selection at the same position after the refresh. If the last row was
                // deleted, it moves up one. For example, deleting row 4 of 4 selects the new last
                // row, index 2. With an empty grid it becomes -1, meaning no selection.
                dataGridMCMats.SelectedIndex = Math.Min(selIndex, dataGridMCMats.Items.Count - 1);
                // CurrentItem is moved to the new selection so keyboard focus and the selected row
                // stay together.
                dataGridMCMats.CurrentItem = dataGridMCMats.SelectedItem;
            }
        }

        private void buttonView_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                if (questionForCancellation())
                    return;

                var mcMatRowElement = (MCRowElement)dataGridMCMats.SelectedItem;//RowElement MCMat
                String selectedMatName = mcMatRowElement?.name ?? string.Empty;

                // An empty name means no row is selected. A built-in row passes this check but
                // finds no MCMat in localMatList, so nothing opens.
                if (selectedMatName.Length > 0)
                {
                    // String.Compare(...) == 0 needs the exact name, with matching case, to find
                    // the matrix.
                    MCMat m = localMatList.Find(x => String.Compare(x.name, selectedMatName) == 0);
                    //Datenfenster starten
                    if (m != null)
                    {
                        MCWindowDefMatrixData wd = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, m);
                        wd.ShowDialog();
                        
                        // The grid is refreshed before Dispose, while the data window's changes to
                        // the local lists are already done.
                        updateWindowDataGrid(); //neue Wertetabelle anzeigen
                        wd.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonCopy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                var mcMatRowElement = (MCRowElement)dataGridMCMats.SelectedItem;//RowElement MCMat
                String selectedMatName = mcMatRowElement?.name ?? string.Empty;

                if (selectedMatName.Length > 0)
                {
                    MCMat m = localMatList.Find(x => String.Compare(x.name, selectedMatName) == 0);
                    if (m != null)
                    {
                        // Opens the assignment dialog with the selected matrix. The dialog gets
                        // the shared local lists, so any matrix it creates or changes shows up in
                        // the refresh that follows.
                        MCWindowOpMatrixEquals wrs = new MCWindowOpMatrixEquals(localScalarList, localMatList, localFctList, m);
                        wrs.ShowDialog();
                        updateWindowDataGrid(); //neue Wertetabelle anzeigen
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void dataGridMCMats_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // IsRepeat is checked so holding Delete down removes only one row. Setting Handled
                // stops other handlers from acting on the same key press.
                if (e.Key == Key.Delete && e.IsRepeat == false)
                {
                    if (questionForCancellation())
                        return;
                    deleteSelectedItem();
                    e.Handled = true;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void dialogIsEnabled(bool isEn)
        {
            // The cursor shows the state: the saved cursor when enabled, the wait cursor while the
            // update runs. The MCTask token is reset in both cases, before a new task takes it and
            // after one ends.
            Cursor = (isEn == true) ? orgCursor : System.Windows.Input.Cursors.Wait;
            MCTask.resetCtsAndToken();
        }

        private bool questionForCancellation()
        {
            String msgBoxText = "Angewählter Vorgang nicht möglich! Werte-Update der Skalare und Matrizen dauert noch an!\r\n\r\n" +
                                "Soll das Update abgebrochen werden?";

            // A true result makes every caller return without doing anything. It is passed the
            // last stored update task so MCTask can judge whether it is still running.
            return MCTask.questionForCancellation(valueUpdateActionWorker_Task, msgBoxText);
        }

        private void buttonValueUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // The passed object refers to the same local list instances, not copies, so the
                // worker thread changes the lists this window displays.
                MCVarious.MCValueUpdateObjPassed mcObjPassed = new MCVarious.MCValueUpdateObjPassed()
                {
                    mcScalarList = localScalarList,
                    mcMatList = localMatList,
                    mcFctList = localFctList,
                    mcVAElementList = localVAList
                };

                // The reset inside dialogIsEnabled runs before MCTask.cancellationToken is read
                // for StartNew, so the new task gets the token from that reset.
                dialogIsEnabled(false);

                //Abarbeitung im worker_Thread starten
                valueUpdateActionWorker_Task = System.Threading.Tasks.Task.Factory.StartNew(() =>
                                valueUpdateActionWorker(mcObjPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // If starting the task fails, the cursor is restored so the window does not stay
                // in the wait state.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        /// <summary>
        /// Delegate type for Dispatcher.Invoke, so the worker can hand its result object to the UI
        /// thread.
        /// </summary>
        private delegate void showUpdateActionWorkerResultDelegate(MCVarious.MCValueUpdateObjPassed objPassed);
        /// <summary>
        /// Runs on the UI thread after the worker ends. It restores the cursor, shows a message
        /// that depends on the return code, and then refreshes the grid so updated values appear.
        /// On NO_ERROR, excStr is shown as an information message, not as an error.
        /// </summary>
        private void showValueUpdateActionWorkerResult(MCVarious.MCValueUpdateObjPassed mcObjPassed)
        {
            try
            {
                dialogIsEnabled(true);

                MCVarious.MCValueUpdateObjPassed.RCCode rc = mcObjPassed.rc;

                if (rc == MCVarious.MCValueUpdateObjPassed.RCCode.EXCEPTION)
                    MessageBox.Show("Exception im Werte-Update aufgetreten!" + "\r\n" +
                                     "rc" + "=[" + rc.ToString() + "]" + "\r\n" + mcObjPassed.excStr, "Fehler");
                else if (rc == MCVarious.MCValueUpdateObjPassed.RCCode.NO_ERROR)
                    MessageBox.Show(mcObjPassed.excStr, "Nachricht:", MessageBoxButton.OK, MessageBoxImage.Information);
                else if (rc == MCVarious.MCValueUpdateObjPassed.RCCode.CANCELLED_BY_USER)
                    MessageBox.Show("Fehler im Werte-Update aufgetreten!" + "\r\n\n" +
                                     "rc" + "=[" + rc.ToString() + "]" + "\r\n", "Fehler", MessageBoxButton.OKCancel);
                else
                    MessageBox.Show("Fehler im Werte-Update aufgetreten!" + "\r\n" +
                                     "rc" + "=[" + rc.ToString() + "]" + "\r\n" + mcObjPassed.excStr,
                                      "Fehler", MessageBoxButton.OKCancel, MessageBoxImage.Warning);

                updateWindowDataGrid(); //neue Wertetabelle anzeigen
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Any exception is turned into a return code, with
        /// cancellation shown as CANCELLED_BY_USER, so the UI step always runs, whether the update
        /// succeeded or failed.
        /// </summary>
        private void valueUpdateActionWorker(object obj_para)
        {
            MCVarious.MCValueUpdateObjPassed mcObjPassed = (MCVarious.MCValueUpdateObjPassed)obj_para;
            try
            {
                MCVarious.valueUpdate(mcObjPassed);
            }
            catch(Exception exc)
            {
                mcObjPassed.excStr = "Unerwartete Exception:\r\n\n" + exc.Message;
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? MCVarious.MCValueUpdateObjPassed.RCCode.CANCELLED_BY_USER :
                                                                            MCVarious.MCValueUpdateObjPassed.RCCode.EXCEPTION;
            }

            // Invoke is synchronous, so the worker ends only after the result dialog has been
            // shown and closed on the UI thread.
            Dispatcher.Invoke(new showUpdateActionWorkerResultDelegate(showValueUpdateActionWorkerResult), mcObjPassed);
        }


        private void dataGridMCMats_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a fresh left-button press starts a drag.
                if (e.ChangedButton != MouseButton.Left)
                    return;
                if (e.LeftButton != MouseButtonState.Pressed)
                    return;
                if (questionForCancellation())
                    return;


                // The sender is the row header that was clicked. Its DataContext is the row
                // object, whose position in Items decides whether it is a built-in row.
                int rowIndex = dataGridMCMats.Items.IndexOf(((DataGridRowHeader)sender).DataContext);

                // With the built-in row shown, nrOfInternalMatsShown is 1, so row 0 is skipped and
                // drags start at index 1. Rows are never skipped when the built-in row is filtered
                // out.
                if (rowIndex < nrOfInternalMatsShown || rowIndex >= dataGridMCMats.Items.Count)
                    return;

                //der angeklickte Eintrag wird als selektiert markiert
                dataGridMCMats.SelectedItem = ((DataGridRowHeader)sender).DataContext;

                var drRowElems = (MCRowElement)((DataGridRowHeader)sender).DataContext;
                String matName = drRowElems.name;
                MCMat matSel = localMatList.Find(x => String.Compare(x.name, matName) == 0);
                if (matSel == null)
                    return;

                // The drag carries a new MCAnaModel that holds only the chosen matrix, not the
                // whole local set.
                MCAnaModel mcAnamodelLocal = new MCAnaModel();
                mcAnamodelLocal.mcMatList.Add(matSel);

                //Drag&Drop starten
                MainWindow.dragMCAnaModel((DataGridRowHeader)sender, mcAnamodelLocal);

                // Handled is set only after a drag has started, so other clicks keep the grid's
                // normal handling.
                e.Handled = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void dataGridMCMats_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                // The effect is set to None first, so if the update question stops the drag, no
                // drop is offered. Otherwise MainWindow.dragOver decides.
                e.Effects = DragDropEffects.None;
                if (questionForCancellation())
                {
                    e.Handled = true;
                    return;
                }
                MainWindow.dragOver(this, e);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void dataGridMCMats_Drop(object sender, DragEventArgs e)
        {


            try
            {
                //list of dragged filePaths
                string[] filePathList = (string[])e.Data.GetData(DataFormats.FileDrop, true);

                MCAnaModel mcAnaModel;
                // Only the first dropped file is loaded. A missing list, an empty list or a failed
                // load leaves everything unchanged.
                if (filePathList == null || (filePathList.Length <= 0) || MainWindow.dragAndDrop_FileLoad(filePathList[0], out mcAnaModel) == false)//nur das erste File behandeln
                    return;

                //nur Vektoren und Matrizen dürfen hierher gezogen werden!
                int itemCnt = 0;
                if (mcAnaModel.hasMatrices() == false)
                {
                    MessageBox.Show("Hierher können nur Vektoren und Matrizen gezogen werden!", "Hinweis", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                    return;
                }
                else
                {
                    //testen, ob die Matrix schon vorhanden ist, wenn ja --> Fehlermeldung
                    foreach (MCMat m in mcAnaModel.mcMatList)
                        if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, m))
                        {
                            MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, m);
                            ++itemCnt;
                        }
                }
                
                // The grid is rebuilt only when at least one matrix was placed.
                if(itemCnt>0)
                    updateWindowDataGrid();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // Clearing the local copies throws away all edits. The caller's lists were never
                // touched, so they stay as they were before the window opened.
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                localVAList.Clear();
                Close();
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
                if (questionForCancellation())
                    return;

                // Each original list is cleared and refilled with the edited objects. The caller's
                // list instances stay the same, and their contents become the local objects.
                pOrgMatList.Clear();
                foreach (MCMat m in localMatList)
                    pOrgMatList.Add(m);

                pOrgScalarList.Clear();
                foreach (MCScalar s in localScalarList)
                    pOrgScalarList.Add(s);

                pOrgFctList.Clear();
                foreach (MCFct f in localFctList)
                    pOrgFctList.Add(f);

                pOrgVAList.Clear();
                foreach (VAElement vaElem in localVAList)
                    pOrgVAList.Add(vaElem);

                // The local lists are cleared after the copy back, so the caller's lists are the
                // only ones that keep references to the edited objects.
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                localVAList.Clear();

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
                // F1 opens the help file's keyword index at this window's entry.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Matrizen-Übersicht");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape acts like the Cancel button, including the update question. Null is
                // passed as the event args because buttonCancel_Click does not use them.
                buttonCancel_Click(sender, null);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Clearing the static grid makes the row-number converter fall back to its placeholder
            // text for any later conversion.
            st_dataGridMCMats = null;
        }

    }


    /// <summary>
    /// Numbers each grid row from 1 by looking up the row object in the static grid's Items. For
    /// example, the third row has index 2 and gives "3.  ". An object not in the list gets index -1
    /// and gives "0.  ".
    /// </summary>
    public class ConvertMCMatItemToIndexOfDataGridRow : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                int indexOf = MCWindowDefMatrixOverview.st_dataGridMCMats.Items.IndexOf(value) + 1;
                return indexOf.ToString() + ".  ";  // display number etc..  
            }
            catch
            {
                // Used when the static grid is null, for example after the window has closed, or
                // when the lookup throws.
                return "xx.  ";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gives built-in rows a LightSteelBlue background and all other rows White. A null value or
    /// one that is not an MCRowElement throws on access, and then gets LightGray.
    /// </summary>
    public class ConvertMCMatItemToColorOfDataGridRow : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return (((MCWindowDefMatrixOverview.MCRowElement)value).mcType == MCWindowDefMatrixOverview.MCRowElement.MCType.INTERNAL) ?
                                System.Windows.Media.Brushes.LightSteelBlue : System.Windows.Media.Brushes.White;
            }
            catch
            {
                return System.Windows.Media.Brushes.LightGray;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
