using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MCAnalysis;

namespace RalneMex
{
    public partial class MVFormConstantsGlobal : Form
    {
        // for list view colors
        private class MVDataColor                                                                           // class with name and color in use bool
        {
            /// <summary>
            /// Cache entry holding a constant name and whether any plot uses it. Lookups use
            /// ordinal string comparison.
            /// </summary>
            public string scalarName;
            public bool isInUse;
            public MVDataColor(string n, bool iIU)
            {
                this.scalarName = n;
                this.isInUse = iIU;
            }
        }


        // the model and the separated content: user defined single plots
        private MVModel pOrgModel;                                                                          // the model list
        private List<MVSinglePlot> pOrgPlotList;                                                            // the original user defined single plot 
        private List<MVSinglePlot> localPlotList;                                                           // local copy
        private List<MCScalar> localScalarList;                                                             // local copy of scalar list
        private List<MCScalar> pOrgScalarList;                                                              // the original user defined scalar value list
        private bool dialogDataChanged;
        private MVModel tmpModel;                                                                           // tmp model to be changed for changed expressions
        private List<MVDataColor> mvDataColorList;                                                          // to be set col for internal list view in form main
        /// <summary>
        /// These rows always fill the top of the grid and are read-only, so a grid row index minus
        /// this Length is the index into localScalarList. Example: with pi and e, grid row 4 is
        /// localScalarList[2]. Every handler depends on this layout.
        /// </summary>
        MCScalar[] scalarInternalSystemArray = new MCScalar[]                                               // internal constants and pi
        {
            new MCScalar("pi, π", Math.PI, MCScalar.MCScalarType.INTERMEDIATE),
            new MCScalar("e", Math.E, MCScalar.MCScalarType.INTERMEDIATE),
        };                                                                                                  // internal constants list


        private const int Const_ColumnRowHeader = -1;                                                       // dataGridView data columns consts
        private const int Const_ColumnScalarName = 0;
        private const int Const_ColumnScalarValue = 1;
        private const int Const_AddFctIndex = 0;
        private const int Const_HostDglIndex = 1;

        /// <summary>
        /// Row colours: grey for the built-in constants, white for constants used in plots,
        /// cornsilk for unused ones.
        /// </summary>
        private Color ColorForInternalConstants = Color.Gainsboro;
        private Color ColorForUsedConstants = Color.White;
        private Color ColorForNotUsedConstants = Color.Cornsilk;


        /// <summary>
        /// The throw rejects the two-plot AddFct plus Gew shape, which belongs to the local
        /// constants dialog. Both lists are copied element by element with getCopy, so nothing
        /// reaches the caller's objects before OK. Null lists leave the local copies empty.
        /// </summary>
        public MVFormConstantsGlobal(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, List<MCScalar> pOSL)                                                                    // constructor
        {
            InitializeComponent();
            // The icon is read from an embedded resource named relative to this type's namespace.
            this.Icon = new Icon(this.GetType(), "RalneMex_Icon18.ico");

            pOrgModel = pOM;                                                                                // original params
            pOrgPlotList = pOSPL;                                                                           // original component list
            localPlotList = new List<MVSinglePlot>();                                                       // results in local copy list
            pOrgScalarList = pOSL;                                                                          // original scalar list
            localScalarList = new List<MCScalar>();                                                         // results in local copy list
            dialogDataChanged = false;

            mvDataColorList = new List<MVDataColor>();

            // tmp is always call with 2 single plots, 1st = FctAdd and 2nd = Gewicht
            // to call from local dialog, the content definition must be set correctly
            if ((pOrgPlotList?.Count == 2) && (pOrgPlotList[0].isDglAddFct()) && (pOrgPlotList[1].isDglGew()))
            {
                throw (new Exception("Der Dialog für globale Konstanten wurde mit falschen Übergabeparametern aufgerufen! Die Daten entsprechen einem Aufruf des lokalen Konstanten Dialogs!"));
            }

            // copy the list with copy constructor for all elements
            if (pOrgPlotList != null)                                                                       // copy the lists
            {
                foreach (var it in pOrgPlotList)
                {
                    localPlotList.Add(it.getCopy());
                }
            }
            if (pOrgScalarList != null)                                                                     // copy the list
            {
                foreach (var it in pOrgScalarList)
                {
                    localScalarList.Add(it.getCopy());
                }
            }

            // temporary model calls for expression parsing only, cannot be done without expression, which is defined in the context of a model
            // for syntax check and replacement of const in use for and const out of use for
            tmpModel = new MVModel();
            // tmpModel shares localPlotList rather than copying it, so renames done in
            // localPlotList and constants edited by the sub-dialog are seen by isUnusedConstant
            // and checkForUsedVariable without rebuilding the model.
            tmpModel.mvSinglePlotList = localPlotList;                                                                  // only the components count and type
        }
        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }


        private void setDataGridsHeaderStyles(DataGridView dataGridView)
        {
            MVVarious.setDataGridsHeaderStyles(dataGridView);
        }


        private void MVConstantsForm_Load(object sender, EventArgs e)                                                       // form show
        {
            // color coding and identification by name in use:            
            // first pass in local plot list to set the conatinig name colors
            // second pass in local scalar list to be compared with used plot names
            try
            {
                // the first pass
                foreach (var it in localScalarList)
                {
                    bool itIsInUse = !(tmpModel.isUnusedConstant(it));                                              // unused in plots?
                    mvDataColorList.Add(new MVDataColor(it.name, itIsInUse));                                       // add to list, correct later if duplicate is added                       
                }

                setDataGridsHeaderStyles(this.dataGridView);
                updateDataGridView();
            }

            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        private void updateDataGridView()
        {
            // save actual menu

            string dataValue = dataGridView.CurrentRow?.Cells[Const_ColumnScalarName]?.Value as string ?? String.Empty;  // set to append by default
            int rowIndex = dataGridView.CurrentRow?.Index ?? -1;                // and less than zero

            dataGridView.Rows.Clear();

            bool isMenu = false;                                                // found?

            // Rows.Add copies RowTemplate at the moment of adding, so the template colour must be
            // set before each Add to colour that row.
            dataGridView.RowTemplate.DefaultCellStyle.BackColor = ColorForInternalConstants;                            // internal constants pi e            
            for (int i = 0; i < scalarInternalSystemArray.Length; i++)
            {
                int index = dataGridView.Rows.Add(scalarInternalSystemArray[i].name, MVExpression.getValueString(scalarInternalSystemArray[i]));
                if (string.Compare(scalarInternalSystemArray[i].name, dataValue) == 0)
                {
                    dataGridView.CurrentCell = dataGridView.Rows[index].Cells[Const_ColumnScalarName];
                    isMenu = true;
                }
                // Read-only rows keep pi and e from being edited in place.
                dataGridView.Rows[index].ReadOnly = true;
            }
            
            foreach (var it in localScalarList)                                     // then all other options
            {
                bool inUse = true;                                                  // default coloring object is available
                // The first cached entry with this name wins. A state is computed only for names
                // not yet cached, so existing names keep their colour until a rename clears their
                // entry.
                var foundMVDataColor = mvDataColorList.Find(x => String.Compare(x.scalarName, it.name) == 0);
                if (foundMVDataColor != null)                                                // if is in list
                {
                    inUse = foundMVDataColor.isInUse;                                        // set unsed color
                }
                else                                                                // if not
                {
                    inUse = !(tmpModel.isUnusedConstant(it));                       // unused in plots?
                    mvDataColorList.Add(new MVDataColor(it.name, inUse));           // add to list                       
                }

                dataGridView.RowTemplate.DefaultCellStyle.BackColor = inUse? ColorForUsedConstants : ColorForNotUsedConstants;
                int index = dataGridView.Rows.Add(it.name, MVExpression.getValueString(it));
                if (string.Compare(it.name, dataValue) == 0)
                {
                    dataGridView.CurrentCell = dataGridView.Rows[index].Cells[Const_ColumnScalarName];
                    isMenu = true;
                }
            }   // foreach

            // The previous selection is found by name first. If that name is gone, for example
            // after a rename, the same row position is selected, provided it still exists.
            if (!isMenu && rowIndex >= 0 && rowIndex < dataGridView.Rows.Count)                                          // if the menu is not found in updated list
                dataGridView.CurrentCell = dataGridView.Rows[rowIndex].Cells[Const_ColumnScalarName];    // set by index to new row at same position

        }

        // call the detail edit form by button add/del, for cell double-click with index given and for drag and drop with known scalar name
        private void callDefinitionsDialog(int rowIndex)
        {

            // get the correct data from this
            String itemToBeEdited;
            if (rowIndex < scalarInternalSystemArray.Length)                                                            // the instert rows                            
            {
                itemToBeEdited = String.Empty;                                                                          // override the internal constants for display!
            }
            else if (rowIndex < dataGridView.Rows.Count)                                                                // the list contains data
            {
                itemToBeEdited = (dataGridView.Rows[rowIndex].Cells[Const_ColumnScalarName].Value) as string ?? string.Empty;
            }
            else                                                                                                        // not found
            {
                itemToBeEdited = String.Empty;
            }

            var cFrm = new MVFormAddConstGlobal(this, pOrgModel, localPlotList, localScalarList, itemToBeEdited);       // show local copies of all plots and scalars and all AddFct and Gammaerwartung expressions


            if (cFrm.ShowDialog() == DialogResult.OK)                                                               // if ok
            {
                dialogDataChanged = true;                                                                           // results have changed (pointer are in form)
                updateDataGridView();
            }
        }


        private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)                               // form show
        {
            try
            {
                callDefinitionsDialog(e.RowIndex);
            }

            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        private void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == Const_ColumnScalarName)
                {
                    // call dialog edit label via cell edit . set to valid and not a duplicate name
                    String prepName = MVExpression.getPreparedNameString(dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string ?? string.Empty);
                    String rc_Str = string.Empty;

                    // Internal constants cannot be renamed, so their text is put back.
                    if (e.RowIndex < scalarInternalSystemArray.Length)                                                  // the instert rows                            
                    {
                        dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value =                                      // reset name only
                            scalarInternalSystemArray[e.RowIndex].name;
                        return;
                    }

                    // The grid row maps to the list index past the internal rows.
                    int idx = e.RowIndex - scalarInternalSystemArray.Length;
                    var it = localScalarList[idx];

                    // The name is unchanged after preparation. The cell is still reset so that it
                    // shows the prepared form.
                    if (String.Compare(prepName, it.name) == 0)                                                         // not changed
                    {
                        dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = it.name;                             // reset name only
                        return;
                    }

                    // change
                    if (!MVExpression.isValidName(prepName, ref rc_Str))                                                // something wrong
                    {
                        MessageBox.Show("Bitte prüfen Sie Ihre Eingabe! Der eingegebene Bezeichner [" + prepName + "] entspricht nicht den Vorgaben:" +
                            "\r\n\n" + rc_Str + "\n" +
                            "Der Bezeichner wird wieder zurückgesetzt.", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = it.name;                             // reset name only
                        return;
                    }

                    // List.Contains uses MCScalar.Equals. The probe carries only the name, so a
                    // duplicate is found only if that equality compares names.
                    if (localScalarList.Contains(new MCScalar(prepName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL)))
                    {
                        MessageBox.Show("Bitte prüfen Sie Ihre Eingabe!\r\n\n" +
                              "Der eingegebene Bezeichner [" + prepName + "] ist bereits vergeben und kann nur einmal benutzt werden. Der Bezeichner wird wieder zurückgesetzt.", "Hinweis",
                              MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = it.name;                             // reset name only
                        return;
                    }


                    // name ist in Plots in Gebrauch ???
                    String containsInLines = String.Empty;
                    String containsInLinesNew = String.Empty;
                    string oldName = it.name;

                    var bIsInUse = true;
                    bool rename = tmpModel.checkForUsedVariable(oldName, ref containsInLines);
                    // As the message shows, a false result means the name is already used as a
                    // variable, function or derivative in a plot, and containsInLinesNew lists
                    // those plots. Answering Yes skips the rename-in-plots question below.
                    if (!tmpModel.checkForUsedVariable(prepName, ref containsInLinesNew))
                    {
                        if (MessageBox.Show("Die Konstante [" + prepName + "] ist bereits als Variable, Funktion oder Ableitung in folgenden Plots in Gebrauch:\r\n\n" +
                            containsInLinesNew + "\r\n" +
                            "Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen und zu Problemen bei einer nochmaligen Umbenennung führen!\r\n\n" +
                            "Soll die Konstante dennoch zu [" + prepName + "] umbenannt werden?",
                            "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)               // dont call rename only set back name
                        {
                            dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = it.name;                             // reset name only
                            return;
                        }
                    }
                    else if (rename)                                                                                    // rename all occurences in all plots
                    {
                        var questionResult = MessageBox.Show("Die Konstante [" + oldName + "] auch gleich automatisch in allen Plots zu [" + prepName +"] umbenennen?", "Question!", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (questionResult == DialogResult.Cancel)                                                      // cancel edit and reset
                        {
                            dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = it.name;                         // reset name only
                            return;
                        }
                        else if (questionResult == DialogResult.Yes)                                                    // rename
                        {
                            int rcCountExchanges = 0;                                                                   // count the substitutions
                            int rcCountMatchingPlots = 0;
                            foreach (var plotIt in localPlotList)
                            {
                                // This returns the number of replacements made in one plot.
                                // Example: 3 occurrences spread over 2 of 5 plots are reported as
                                // [3], [2] and [5].
                                int rcin = plotIt.exchangeSymbolFromTo(oldName, prepName);
                                if (rcin > 0)
                                {
                                    rcCountExchanges += rcin;
                                    ++rcCountMatchingPlots;
                                }
                            }
                            MessageBox.Show("\r\nEs wurden [" + rcCountExchanges.ToString() + "] Vorkommen" + " in [" + rcCountMatchingPlots.ToString() + "] Plots von insgesamt [" + 
                                    localPlotList.Count.ToString() + "]" + " Plots umbenannt!\r\n", "Information!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    
                        
                    // The scalar object is renamed in place. The cell is overwritten because the
                    // typed text and the prepared name may differ.
                    it.name = prepName;
                    dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = prepName;

                    // update colors only at global scope
                    mvDataColorList.RemoveAll(x => String.Compare(x.scalarName, oldName) == 0);                         // remove old
                    mvDataColorList.RemoveAll(x => String.Compare(x.scalarName, it.name) == 0);                         // remove new
                    bIsInUse = !tmpModel.isUnusedConstant(it);
                    mvDataColorList.Add(new MVDataColor(it.name, bIsInUse));                                            // add new with right color

                    // Changing RowTemplate would not recolour an existing row, so the edited row's
                    // own style is set here.
                    dataGridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = bIsInUse ? ColorForUsedConstants : ColorForNotUsedConstants;                            // actual color

                    dialogDataChanged = true;                                                                           // old/new name
                }

            }

            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        private void dataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Only a left-button press on the row header of a user constant starts a drag.
                // Const_ColumnRowHeader is -1 because that is the column index the grid reports
                // for header clicks.
                if (e.ColumnIndex != Const_ColumnRowHeader)                                     // not clicked on row header???
                {
                    return;
                }
                if (e.Button == System.Windows.Forms.MouseButtons.Right)                        // the right mouse button
                {
                    return;
                }

                if (e.RowIndex < scalarInternalSystemArray.Length || e.RowIndex >= dataGridView.Rows.Count)                                 // the first two items are pi e
                {
                    return;
                }

                string scalarName = (String)dataGridView.Rows[e.RowIndex].Cells[Const_ColumnScalarName].Value;

                var it = localScalarList.Find(x => String.Compare(scalarName, x.name) == 0);
                if (it == null)
                {
                    MessageBox.Show("Ausgewählter Skalar [" + scalarName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:",
                                        MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }

                // The scalar object itself goes into a throw-away model, not a copy. That model
                // has no file name or path.
                var singleMCScalarModel = new MVModel();                                        // temporary
                singleMCScalarModel.mcScalarList.Add(it);                                       // copy it to temporary mini model

                // join local tmp temporary model, so no file name or data path- drag out can take place
                MVFormMain.dragMVModel(dataGridView, singleMCScalarModel);                      // we know the file type and we can drag with ctrl key left mouse (move) or right mouse menu)
            }

            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        private void dataGridView_DragOver(object sender, DragEventArgs e)                   // drag & drop within the list (object type is mvSinglePlot)
        {
            try
            {
                // The default is no effect. Only MVFormMain.dragOver can allow a drop.
                e.Effect = DragDropEffects.None;
                if (!MVFormMain.dragOver(this, e))
                {
                    return;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        /// <summary>
        /// Returns false for an invalid name or when the user declines a plot conflict. Validity is
        /// decided by whether rc_Str is filled, not by the return value of isValidName. A conflict
        /// accepted with Yes returns true.
        /// </summary>
        private bool validationCheck(MCScalar mvConstDef, out string rc_Str)
        {
            // name und name in use check                                                    
            bool retVal = true;
            rc_Str = String.Empty;

            MVExpression.isValidName(mvConstDef.name, ref rc_Str);
            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + System.Environment.NewLine + System.Environment.NewLine +
                                rc_Str, "Fehler");
                // rc_Str is not empty here, so this is always false.
                return (rc_Str.Length == 0);
            }

            // test name in use occurences in single plots
            var tempModel = new MVModel();                                                                              // make a copy of the actual model
            // This also shares localPlotList, so plot renames made in this dialog count.
            tempModel.mvSinglePlotList = localPlotList;                                                                 // only the components count and type
            if (!tempModel.checkForUsedVariable(mvConstDef.name, ref rc_Str))
            {
                if (MessageBox.Show("Die Konstante [" + mvConstDef.name + "] ist bereits als Variable, Funktion oder Ableitung in folgenden Plots in Gebrauch:" +
                        System.Environment.NewLine + System.Environment.NewLine +
                        rc_Str + System.Environment.NewLine +
                    "Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen und zu Problemen bei einer anschließenden Umbenennung führen!" + System.Environment.NewLine + System.Environment.NewLine +
                    "Soll die Konstante dennoch unter diesem Namen definiert werden?",
                    "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    return (retVal);
                }
                else
                {
                    retVal = false;                                                                                     // dont call the dialog
                    return (retVal);
                }
            }

            return retVal;
        }


        private void dataGridView_DragDrop(object sender, DragEventArgs e)                                              // add new via drag/drop
        {
            try
            {
                // Only the first dropped file is read.
                string[] file = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                if ((file == null) || (file.Length == 0))
                {
                    return;
                }

                MVModel model;
                int[] content = { };
                if (!MVFormMain.dragAndDrop_FileLoad(file[0], pOrgModel.mvGraphics, out model, out content))    // checks also if model is loadable
                {
                    return;                                                                                             // not loadable as model also not with DataGloabal- nothing to do
                }

                // all fine and load ok, model holds the plot data - copy to local plot list with unique name and name in use conflict

                int idx = 0;
                if (!model.hasConstants())
                {
                    MessageBox.Show("Hierher können nur skalare Konstanten gezogen werden!", "Hinweis",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    return;                                                                                              // as model also not with DataGloabal- nothing to do
                }
                else
                {
                    // Each accepted constant with a new name is appended as the loaded object
                    // itself. An existing name is overwritten in place with copyTo, which keeps
                    // its row position and its references.
                    foreach (var constIt in model.mcScalarList)                                                          // iterate over local copies in model
                    {
                        if (validationCheck(constIt, out string rc_Str))
                        {
                            var it = localScalarList.Find(x => String.Compare(x.name, constIt.name) == 0);
                            if (it == null)                                                                             // is not in the list
                            {
                                // Only new names count toward the limit of 200. The break stops at
                                // the first overflow and keeps the constants already taken.
                                if (localScalarList.Count >= MVModel.Const_MaxConstants)                                                       // already full?
                                {
                                    MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxConstants.ToString() +
                                                    "] von Konstanten ist bereits erreicht! Die Konstante kann nicht in die Liste aufgenommen werden!", "Hinweis",
                                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                    break;                                                                                  // break out fomr foreach with all previous copied elements
                                }
                                // The constant is appended at the end, so its row lands after all
                                // existing rows on the next rebuild.
                                localScalarList.Add(constIt);                                                                // not with same constant name, so add new
                            }
                            else
                            {
                                constIt.copyTo(it);                                                                     // replace if found in local list
                            }

                            ++idx;
                        }
                    }

                    // idx counts accepted constants, both added and replaced. Only then is the
                    // data marked as changed and the grid rebuilt.
                    if (idx > 0)                                                                                            // are there partly scalars?
                    {
                        dialogDataChanged = true;                                                                           // results have changed but pointers in list
                        updateDataGridView();
                    }
                }
            }

            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }

        }

        private void buttonDelete_Click(object sender, EventArgs e)                                                     // delete selected local constant
        {
            try
            {
                int rowIndex = dataGridView.CurrentRow?.Index ?? -1;                                                    // and less than zero
                // This also rejects -1, meaning no current row. The same index is removed from the
                // list and from the grid, so the offset mapping stays aligned without a rebuild.
                if (rowIndex < scalarInternalSystemArray.Length)                                                        // internal can not be deleted
                {
                    return;
                }
                localScalarList.RemoveAt(rowIndex - scalarInternalSystemArray.Length);
                dataGridView.Rows.RemoveAt(rowIndex);                                                                   // remove item from list
                dialogDataChanged = true;
            }

            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        private void buttonAdd_Click(object sender, EventArgs e)                                                        // add expression
        {
            // ahndles internal + and external + index less than zero and larger but alse internal 0/1 handled
            try
            {
                int rowIndex = dataGridView.CurrentRow?.Index ?? -1;                // and less than zero

                callDefinitionsDialog(rowIndex);
            }

            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        private void buttonCancel_Click(object sender, EventArgs e)                                                     // cancel without result
        {
            this.Close();                                                                                               // close the dialog
        }


        private void buttonOk_Click(object sender, EventArgs e)                                                         // ok, set changes of components order and content back
        {
            try
            {
                // The caller's lists are refilled in place so that their references stay valid.
                // They are always refilled, even when nothing changed. The objects now belong to
                // those lists, so the local lists are cleared.
                pOrgPlotList.Clear();                                                                                       // remove the original elements
                foreach (var it in localPlotList)                                                                           // make a new list, independant copies
                {
                    pOrgPlotList.Add(it);
                }

                pOrgScalarList.Clear();                                                                                     //  remove the original elements
                foreach (var it in localScalarList)
                {
                    pOrgScalarList.Add(it);
                }

                localPlotList.Clear();
                localScalarList.Clear();

                // Close on a modal form without a result set yields Cancel, so the caller sees OK
                // only after a change.
                if (dialogDataChanged)                                                                              // anything changed
                {
                    this.DialogResult = DialogResult.OK;
                }
                this.Close();                                                                                       // close the dialog
            }

            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        /// <summary>
        /// With KeyPreview this handler runs for the form and again for the grid. Delete acts only
        /// on the grid's event and F1 only on the form's, so one keypress is not handled twice.
        /// </summary>
        private void MVFormConstants_KeyDown(object sender, KeyEventArgs e)                                             // key down event and sender == null
        {
            if ((sender == dataGridView) &&                                                                             // form at least active and nothing to do with sender
                 (e.KeyCode == Keys.Delete))
            {
                buttonDelete_Click(null, null);
            }
            else if ((sender == this) &&                                                                                // key F1 for help from the form directly if dataGridView has not control
                     (e.KeyCode == Keys.F1))
            {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Konstanten");
            }
            // key stroke ecape = formX()                                                                             // close dialog box
            else if (e.KeyCode == Keys.Escape)
                buttonCancel_Click(sender, null);

        }
    }
}
