/*
 * Lets the user pick one plot of the model, recompute its values on a background task and show
 * them as a text table, optionally writing the same values tab-separated to a text file. The
 * constructor copies the caller's plots into localPlotList, and selecting a name in the combo box
 * takes a further copy into currentPlot, whose settings fillData mirrors into the check boxes and
 * the add-function grid. A click on update or export copies currentPlot again and applies the
 * check-box choices to that copy. dataCalculationActionWorker then runs calcDataForPlots, which
 * expands the copy into one plot per chosen method and add function and computes them in parallel.
 * The result comes back to the UI thread through Invoke, where updateDataGridAndExportData fills
 * the grid and the file before the computed points are released, and Ok hands the local plots back
 * to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MCAnalysis;

namespace RalneMex
{
    // ====================================================================================================== //
    // Presents the complete data of a plot in a table in some numerical digits
    // Allows an export to a text file (copy-and-paste) ...
    // ====================================================================================================== //

    public class MVFormPlotDataAndExportTable : Form
    {
        // ========================================================================

        // MVModel pOrgModel; having the pOrgPlotList... in mind and in case of a change we have to update this graphics
        private MVModel pOrgModel;

        // Plot list to update
        private List<MVSinglePlot> pOrgPlotList;

        // ========================================================================

        // local (copied) plot list to work on
        private List<MVSinglePlot> localPlotList;

        // local (copied) additional function list if necessary to work on
        private List<MVAddDglFct> localAddFctList;

        // in case of the list has changed, we would like to have it saved
        private bool dialogDataChanged;

        // as enterd by the user in check box "dB"
        private bool style_dB;

        // remember the current selected plot
        private MVSinglePlot currentPlot;

        //
        // --- calculation issues ---
        //
        private Task calculationActionWorker_Task;
        /// <summary>
        /// Cursor captured at construction; dialogIsEnabled(true) puts it back in place of the wait
        /// cursor once a calculation has finished or failed to start.
        /// </summary>
        private Cursor orgCursor;

        //
        // --- presentation issues ---
        //

        // for a nice presenation do not show more than 5 error objects in string and
        // show the number of remaining errors, if any
        private const int Const_MaxPlotErrorsToShow = 5;

        /// <summary>
        /// Width in pixels given to every column created by updateDataGridAndExportData; the
        /// columns are rebuilt on each run, so these four settings are applied again each time.
        /// </summary>
        private const int Const_ColWidth = 150;
        /// <summary>
        /// The result table is display only: its cells hold preformatted strings and nothing typed
        /// there is written back into any plot.
        /// </summary>
        private const bool Const_ColReadOnly = true;
        private const DataGridViewTriState Const_ColResizable = DataGridViewTriState.True;
        /// <summary>
        /// Sorting is off so the rows keep the order of the computed points, which is also the
        /// order of the lines written to the export file.
        /// </summary>
        private const DataGridViewColumnSortMode Const_ColSortMode = DataGridViewColumnSortMode.NotSortable;

        //
        // --- presentation issues of the table of additional functions ---
        //

        // column indices for dataGridViewAddFcts
        private const int Const_ColumnAddFctName = 0;
        /// <summary>
        /// Indices 0 and 1 match the designer order of the name and visible columns in
        /// dataGridViewAddFcts; rows are added as {name, visible} in that order.
        /// </summary>
        private const int Const_ColumnAddFctVisible = 1;

        /// <summary>
        /// Designer container; Dispose releases it when it is not null.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// pOM must not be null, because its mvGraphics is read below; pOSPL may be null, which
        /// leaves the local list empty. A plotName that is neither null nor empty is the name
        /// preselected in the combo box.
        /// </summary>
        public MVFormPlotDataAndExportTable(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, string plotName = null)
        {
            this.InitializeComponent();
            // Loads the icon from a resource embedded in the assembly, looked up relative to this
            // type's namespace.
            base.Icon = new Icon(base.GetType(), "RalneMex_Icon18.ico");

            // Replaces the designer's MaxLength with the length limit shared with the main form.
            this.comboBoxName.MaxLength = MVFormMain.Const_ComboBoxName_MaxLength;

            this.pOrgModel = pOM;
            this.pOrgPlotList = pOSPL;

            this.localPlotList = new List<MVSinglePlot>();
            this.localAddFctList = null;
            this.calculationActionWorker_Task = null;
            this.orgCursor = this.Cursor;

            this.dialogDataChanged = false;

            if (this.pOrgPlotList != null)
            {
                foreach (MVSinglePlot pt in this.pOrgPlotList)
                {
                    // The dialog works on getCopy() of each plot, so the caller's plot objects
                    // stay untouched until buttonOk_Click hands localPlotList back; cancel simply
                    // drops the copies.
                    this.localPlotList.Add(pt.getCopy());
                }
            }

            // Also removes the four columns the designer added; result columns are created per
            // calculation in updateDataGridAndExportData, so the table starts empty.
            this.dataGridView.Rows.Clear();
            this.dataGridView.Columns.Clear();

            // The log box starts from the model's x axis style and stays hidden until fillData
            // shows it for a function or a parameter function.
            this.checkBoxLogScale.Checked = (pOrgModel.mvGraphics.cs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM) ? true : false;
            this.checkBoxLogScale.Visible = false;

            // Replaces the designer's start value of 3 with the default of 8 digits; the designer
            // range is 3 to 24.
            this.numericUpDownDigits.Value = MVFormPlotDataAndExportTable.Const_numericalDigitsNr_default;

            // value of pOrgModel.mvGraphics.cs.yStyle_dB (if yStyle is logarithmic) gets returned from settings form 
            this.checkBoxdB.Checked = (pOrgModel.mvGraphics.cs.yStyle == MVCoordSys.mvCSStyle.LOGARITHM)
                                            && pOrgModel.mvGraphics.cs.yStyle_dB
                                        ? true : false;
            // dB starts ticked only when the y axis is logarithmic and yStyle_dB is set; the box
            // stays hidden until fillData shows it for a function or dataset.
            this.checkBoxdB.Visible = false;

            // Fills the list before any selection; each selection set below raises
            // comboBoxName_SelectedIndexChanged, which sets currentPlot and fills the controls.
            this.updateComboBoxName();
            if (this.comboBoxName.Items.Count > 0)
            {
                // plotName?.Length ?? -1 turns null into -1, so a null or empty name falls through
                // to the default choices.
                if ((plotName?.Length ?? -1) > 0)
                {
                    this.comboBoxName.SelectedItem = plotName;
                }
                else if (string.Compare(this.comboBoxName.Items[0].ToString(), "--------------------") != 0)
                {
                    // The list does not start with the separator here, so index 0 is the first
                    // plot attached to the current graphics.
                    this.comboBoxName.SelectedIndex = 0;
                }
                else if (this.comboBoxName.Items.Count > 1)
                {
                    // The list starts with the separator only when no plot is attached to the
                    // current graphics; index 1 is then the first unattached plot. With the
                    // separator alone nothing is selected and currentPlot stays null.
                    this.comboBoxName.SelectedIndex = 1;
                }
            }

            // Both grids get the shared header style from MVVarious.
            setDataGridsHeaderStyles(this.dataGridView);
            setDataGridsHeaderStyles(this.dataGridViewAddFcts);
        }

        // ----------------------------

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            // Every catch block of the form reports through this method, which passes an empty
            // third argument to the shared helper.
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        // ----------------------------

        private void setDataGridsHeaderStyles(DataGridView dataGridView)
        {
            MVVarious.setDataGridsHeaderStyles(dataGridView);
        }

        // ----------------------------

        private void updateComboBoxName()
        {
            // The selection is saved by name because Items.Clear discards it, and it is set again
            // by name after the list is rebuilt.
            string tmpName = (string)this.comboBoxName.SelectedItem;
            this.comboBoxName.Items.Clear();
            foreach (MVSinglePlot pt in this.localPlotList)
            {
                // Plots whose mvGraphicNamesList contains the current graphics name come first,
                // the others after the separator. Example: A and C attached, B not, gives A, C,
                // separator, B; with no attached plot the list starts with the separator.
                if (pt.mvGraphicNamesList.Contains(this.pOrgModel.mvGraphics.name)) this.comboBoxName.Items.Add(pt.name);
            }
            this.comboBoxName.Items.Add("--------------------");
            foreach (MVSinglePlot pt in this.localPlotList)
            {
                if (!pt.mvGraphicNamesList.Contains(this.pOrgModel.mvGraphics.name)) this.comboBoxName.Items.Add(pt.name);
            }
            this.comboBoxName.SelectedItem = tmpName;
        }

        // ----------------------------
        private void fillData(MVSinglePlot mvSP)
        {
            // Copies a plot's settings into the controls without changing the plot; called for
            // currentPlot after each selection and after the definition dialog returns OK.
            this.labelPlotType.Text = mvSP.getPlotTypeInfoString();

            //
            // --- presentation issues of the plot to export ---
            //

            this.checkBoxLogScale.Visible = (mvSP.isFunction() || mvSP.isParameterFct());
            // The log box applies to functions and parameter functions, the dB box to functions
            // and datasets, which are the two branches where consider_dB is applied in the table.
            this.checkBoxdB.Visible = (mvSP.isFunction() || mvSP.isDataset());

            // a parameter function need a special treatment for its style
            if (mvSP.isParameterFct())
            {
                // For a parameter function the box reflects the plot's own tStyle; for a function
                // it keeps the model's x style set in the constructor.
                checkBoxLogScale.Checked = ((MVParameterFct)mvSP).tStyle == MVParameterFct.MVtStyle.LOGARITHM;
            }

            //
            // --- presentation issues of the DGL plot to export ---
            //

            if (mvSP.isDglGew())
            {
                // Each method box is ticked when the plot's mvMethodList holds a method of that
                // kind; buttonUpdateOrExport_Click rebuilds the method list of the calculation
                // copy from these boxes, so they act as its editable form.
                List<RalneMexMethod> ralneMexMethodList = ((RalneMexGew)mvSP).mvMethodList;

                this.groupBoxSinglestep.Enabled = true;
                this.groupBoxMultistep.Enabled = true;
                this.groupBoxAddFcts.Enabled = true;

                // Single Step one
                this.checkBoxEuler.Checked = (ralneMexMethodList.Find(x => x.isEuler()) != null);
                this.checkBoxEulerImproved.Checked = (ralneMexMethodList.Find(x => x.isEulerImproved()) != null);
                this.checkBoxHeun.Checked = (ralneMexMethodList.Find(x => x.isHeun()) != null);
                this.checkBoxRungeKutta.Checked = (ralneMexMethodList.Find(x => x.isRungeKutta()) != null);

                // Multistep ones
                this.checkBoxMidPoint.Checked = (ralneMexMethodList.Find(x => x.isMidPoint()) != null);
                this.checkBoxMilneSimpson.Checked = (ralneMexMethodList.Find(x => x.isMilneSipson()) != null);
                this.checkBoxAdamsBashforth.Checked = (ralneMexMethodList.Find(x => x.isAdamsBashforth()) != null);

                // Additional functions: checkbox for display
                this.checkBoxAddFcts.Checked = (((RalneMexGew)mvSP).mvAddFctList?.Count > 0);
            }
            else
            {
                // Plots that are not isDglGew have no methods or add functions, so both groups are
                // disabled and every box cleared.
                this.groupBoxSinglestep.Enabled = false;
                this.groupBoxMultistep.Enabled = false;
                this.groupBoxAddFcts.Enabled = false;

                this.checkBoxEuler.Checked = false;
                this.checkBoxEulerImproved.Checked = false;
                this.checkBoxHeun.Checked = false;
                this.checkBoxRungeKutta.Checked = false;

                this.checkBoxMidPoint.Checked = false;
                this.checkBoxMilneSimpson.Checked = false;
                this.checkBoxAdamsBashforth.Checked = false;

                this.checkBoxAddFcts.Checked = false;
            }

            // find corresponding AddFct and update dataGridViewAddFcts
            this.updateDataGridViewAddFcts(mvSP);
        }

        // ----------------------------

        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                // SelectedItem is null when nothing is selected; the empty string then matches no
                // plot.
                string name = this.comboBoxName.SelectedItem?.ToString() ?? string.Empty;
                // Takes a further copy of the first local plot whose name compares equal;
                // check-box and grid edits act on this copy, not on localPlotList. Selecting the
                // separator finds no plot, leaves currentPlot null and shows no message.
                this.currentPlot = this.localPlotList.Find(x => string.Compare(x.name, name) == 0)?.getCopy();
                if (this.currentPlot != null)
                {
                    this.fillData(this.currentPlot);
                }
                else if (string.Compare(name, "--------------------") != 0)
                {
                    // The message appears only for a real name without a matching plot.
                    MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                }
           }
            catch (Exception ex)
            {
                this.showStdExceptionMessage(ex);
            }
        }

        // ----------------------------

        private void updateDataGridViewAddFcts(MVSinglePlot mvSP)
        {
            // For a missing or non-isDglGew plot the grid is emptied and localAddFctList set to
            // null; buttonUpdateOrExport_Click reads that field only for isDglGew plots.
            if ((mvSP == null) || (!mvSP.isDglGew()))
            {
                this.dataGridViewAddFcts.Rows.Clear();
                this.localAddFctList = null;
                return;
            }

            // update local copy
            RalneMexGew mvSP_DglGew = (RalneMexGew)mvSP;
            // localAddFctList refers to the plot's own mvAddFctList object, not to a new list, so
            // visibility edits in dataGridViewAddFcts_CellEndEdit change the add functions of the
            // plot passed in, normally currentPlot.
            this.localAddFctList = mvSP_DglGew.mvAddFctList;

            //
            // update data grid view ... but securely
            // remember current cell and selected rows
            //
            var currentRowName = (string)this.dataGridViewAddFcts.CurrentRow?.Cells[Const_ColumnAddFctName].Value ?? string.Empty;
            // The current row is remembered by name and by index before Rows.Clear discards it, so
            // it can be restored after the rebuild.
            var currentRowIndex = this.dataGridViewAddFcts.CurrentRow?.Index ?? -1;

            this.dataGridViewAddFcts.Rows.Clear();
            bool currentRowHasBeenFound = false;
            foreach (MVAddDglFct tmpMVAddDglFct in mvSP_DglGew.mvAddFctList)
            {
                int idx = this.dataGridViewAddFcts.Rows.Add(new object[]
                {
                    tmpMVAddDglFct.name,
                    tmpMVAddDglFct.visible
                });
                // Restores the current cell on the row with the remembered name; when several rows
                // share that name, the last one wins.
                if (string.Compare(tmpMVAddDglFct.name, currentRowName) == 0)
                {
                    this.dataGridViewAddFcts.CurrentCell = this.dataGridViewAddFcts.Rows[idx].Cells[Const_ColumnAddFctName];
                    currentRowHasBeenFound = true;
                }
            }
            // Fallback to the old index when the name is gone. Example: the current row at index 2
            // was removed; with 4 new rows row 2 becomes current, with 2 rows no current cell is
            // set.
            if (!currentRowHasBeenFound && 
                (currentRowIndex != -1) && (currentRowIndex < this.dataGridViewAddFcts.Rows.Count))
            {
                this.dataGridViewAddFcts.CurrentCell = this.dataGridViewAddFcts.Rows[currentRowIndex].Cells[Const_ColumnAddFctName];
            }
        }

        // ----------------------------

        private void dataGridViewAddFcts_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // The combo text is used only for the message, because currentPlot is null when no
                // plot matched.
                string currentPlotName = this.comboBoxName.Text;

                if (this.currentPlot == null)
                {
                    MessageBox.Show("Ausgewählter Plot [" + currentPlotName + "] nicht vorhanden bzw. nicht gefunden!",
                        "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Stop);
                    return;
                }

                // Add functions are defined only for isDglGew plots, so any other type stops here
                // with an information message.
                if (!currentPlot.isDglGew())
                {
                    MessageBox.Show("Ausgewählter Plot [" + this.currentPlot.name +
                        "] aus der Plot-Tabelle ist keine (gewöhnliche) Differentialgleichung! Er ist vom Typ [" + this.currentPlot.getSinglePlotType().ToString() +
                        "].\r\nZusatzfunktionen können nur für Differentialgleichungen definiert werden.",
                        "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    return;
                }

                // get the name of selected row or empty string if none selected ...
                string addFctName = string.Empty;
                // With FullRowSelect and MultiSelect off there is at most one selected row;
                // without one, addFctName stays empty.
                if (this.dataGridViewAddFcts.SelectedRows?.Count > 0)
                {
                    addFctName = (string)this.dataGridViewAddFcts.SelectedRows[0].Cells[Const_ColumnAddFctName].Value;
                }

                // Looks the name up in currentPlot's list; the result is null when nothing is
                // selected or the name is absent, and the dialog then opens with an empty name to
                // show.
                MVAddDglFct selectedAddFct = ((RalneMexGew)currentPlot).mvAddFctList.Find(x => string.Compare(addFctName, x.name) == 0);

                // ... and continue with callAddFctsDefinitionsDialog(), passing the selected function,
                // if any or empty if none
                this.callAddFctsDefinitionsDialog((RalneMexGew)currentPlot, selectedAddFct);
            }
            catch (Exception ex)
            {
                this.showStdExceptionMessage(ex);
            }
        }

        // ----------------------------

        private void callAddFctsDefinitionsDialog(RalneMexGew pt, MVAddDglFct mvAddFct)
        {
            // Current additional function name that shall be set active in dialog
            string addFctNameToShow = mvAddFct?.name ?? string.Empty;

            using MVFormDglAddFcts mvFormDglAddFcts = new MVFormDglAddFcts(this, this.pOrgModel, this.localPlotList, pt, addFctNameToShow);

            // The add-function dialog works on localPlotList and pt. On OK a fresh copy is taken
            // from localPlotList by pt.name, so the grid shows what is stored there; the using
            // declaration disposes the dialog when the method returns.
            if (mvFormDglAddFcts.ShowDialog() == DialogResult.OK)
            {
                // update user input on Dgl-Gew
                this.currentPlot = this.localPlotList.Find(x => string.Compare(x.name, pt.name) == 0)?.getCopy();

                this.dialogDataChanged = true;

                // update dataGridViewAddFcts only
                this.updateDataGridViewAddFcts(this.currentPlot);
            }
        }

        // ----------------------------
        private void dataGridViewAddFcts_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // For a check-box column CellEndEdit fires when the cell leaves edit mode, so a
                // new visible value reaches the list then, not on each click. The name column is
                // ReadOnly in the designer, so the branch for it is a guard.
                if (e.ColumnIndex == Const_ColumnAddFctVisible)
                {
                    // get the current value and find the corresponding function entry in renewed local table
                    bool visible = ((bool?)this.dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctVisible].Value).GetValueOrDefault();
                    // The cell value is read as bool?, so an empty cell counts as false; the
                    // function is then found by name in localAddFctList, which is null when no
                    // isDglGew plot is loaded.
                    string addFctName = (string)this.dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctName].Value ?? string.Empty;
                    MVAddDglFct selectedAddFct = this.localAddFctList?.Find(x => string.Compare(addFctName, x.name) == 0);
                    if (selectedAddFct == null)
                    {
                        MessageBox.Show("Ausgewählter Datensatz [" + addFctName + "] für visible=[" + visible.ToString() +
                            "] nicht vorhanden bzw. nicht gefunden!",
                            "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Stop);
                        return;
                    }

                    // update local function list
                    selectedAddFct.visible = visible;
                }
                else if (e.ColumnIndex == Const_ColumnAddFctName)
                {
                    // remember: name may not be changed here 
                    MessageBox.Show("Der Bezeichner einer Zusatzfunktion kann in diesem Dialog nicht geändert werden! "  +
                        "Wechseln Sie vorher mit einem Doppel-Klick auf die Zusatzfunktionstabelle in den entsprechenden Dialog!",
                        "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                this.showStdExceptionMessage(ex);
            }
        }

        // ----------------------------

        private double consider_dB(double dataValue)
        {
            // Returns the value unchanged unless style_dB was set from the dB box when the table
            // was built.
            if (!style_dB)
            {
                return dataValue;
            }
            // Amplitude decibels: 10 gives 20, 1 gives 0, 0.5 gives about -6.02; Math.Log10 turns
            // 0 into -Infinity and a negative value into NaN.
            return 20.0 * Math.Log10(dataValue);
        }
        // ----------------------------

        private void updateDataGridAndExportData(MVSinglePlot pt, List<MVSinglePlot> mvSPList, StreamWriter stream, bool exportHeaderLine)
        {
            // Nothing is cleared when this guard returns, so the previous table stays on screen.
            if ((pt == null) || (mvSPList == null) || (mvSPList.Count < 1)) return;

            // Removes the previous result columns; the columns are created again below according
            // to the plot type.
            this.dataGridView.Rows.Clear();
            this.dataGridView.Columns.Clear();

            // setting display values with the number of digits entered by the user
            string basicDisplayFormat = MCOptions.getMainOptionElement().precisionDisplayFormat;
            string format, formatStdF;
            int digits = (int)this.numericUpDownDigits.Value;
            // The format is the option's base string followed by the digit count: a base of "E"
            // with 8 digits would give "E8". format feeds getValueString for the grid and
            // formatStdF feeds getValueStringForTextFile for the file; both hold the same text.
            format = basicDisplayFormat + digits.ToString();
            formatStdF = format;

            // Read when the table is built, after the background calculation, so dB changes only
            // the shown and exported values, not the computed data; only the function and dataset
            // branches apply it.
            style_dB = this.checkBoxdB.Checked;
            // importanty: here we have to expect to display several columns as in case of
            // DGL system, DGLs with additiona functions ...

            if (pt.isFunction())
            {
                // in case of a function the method gets unnecessary
				pt = mvSPList[0];

                // building header line for the export (tab-separated, similar to linebreaks in windows (\r=CR, \n=LF)

                string tmpLine = string.Empty;
                // define and set columns
                this.dataGridView.Columns.Add("Col_x", ((MVFctDefinition)pt).variable);
                // For a function, a dataset or a parameter function createLocalPlotList put the
                // plot itself into the list, so mvSPList[0] is the computed copy carrying dataPt;
                // the pt passed in only selects the branch. Captions come from the variable: t
                // gives "t" and "f(t)".
                this.dataGridView.Columns.Add("Col_y", "f(" + ((MVFctDefinition)pt).variable + ")");
                // Every column gets the same width, read-only, resize and sort settings, and its
                // header text is appended with a tab, giving "t\tf(t)\t" for variable t.
                foreach (DataGridViewColumn tmpCol in this.dataGridView.Columns)
                {
                    tmpCol.Width = Const_ColWidth;
                    tmpCol.ReadOnly = Const_ColReadOnly;
                    tmpCol.Resizable = Const_ColResizable;
                    tmpCol.SortMode = Const_ColSortMode;
                    tmpLine += tmpCol.HeaderText + "\t";
                }
                // Drops the trailing tab; the columns were just added, so the string is never
                // empty here.
                tmpLine = tmpLine.Remove(tmpLine.Length - 1);
                // The header line goes to the file only when a stream is open and the header box
                // was ticked; the grid always shows its headers.
                if ((exportHeaderLine) && (stream != null)) stream.WriteLine(tmpLine);

                // Without drawable data only the headers are shown and written.
                if (pt.hasDrawableData)
                {
                    // add data to live view
                    // avoids all kind of problems with updating datagridview due to unclear usage of culture infos
                    for (int ii = 0; ii < pt.dataPt.GetLength(0); ii++)
                    {
                        // Column 0 of dataPt is x and column 1 the function value, which passes
                        // through consider_dB; the grid receives strings, not numbers.
                        this.dataGridView.Rows.Add(new object[]
                        {
                            MVExpression.getValueString(pt.dataPt[ii, 0],format),
                            MVExpression.getValueString(this.consider_dB(pt.dataPt[ii, 1]),format)
                        });
                    }

                    // The file is written in a second pass with the text-file formatter; grid and
                    // file hold the same values in the same row order.
                    if (stream != null)
                    {
                        for (int ii = 0; ii < pt.dataPt.GetLength(0); ii++)
                        {
                            tmpLine =
                                MVExpression.getValueStringForTextFile(pt.dataPt[ii, 0], formatStdF) + "\t" +
                                MVExpression.getValueStringForTextFile(this.consider_dB(pt.dataPt[ii, 1]), formatStdF);
                            stream.WriteLine(tmpLine);
                        }
                    }
                }
            }
            else if (pt.isParameterFct())
            {
                pt = mvSPList[0];

                // building header line for the export (tab-separated, similar to linebreaks in windows (\r=CR, \n=LF)

                string tmpLine = string.Empty;
                // define and set columns
                this.dataGridView.Columns.Add("Col_t", ((MVParameterFct)pt).variable_t);
                // A parameter function shows t, x(t) and y(t); dataPt keeps x and y in columns 0
                // and 1 and t in column 2, so the rows read columns 2, 0, 1.
                this.dataGridView.Columns.Add("Col_x", "x(" + ((MVParameterFct)pt).variable_t + ")");
                this.dataGridView.Columns.Add("Col_y", "y(" + ((MVParameterFct)pt).variable_t + ")");
                foreach (DataGridViewColumn tmpCol in this.dataGridView.Columns)
                {
                    tmpCol.Width = Const_ColWidth;
                    tmpCol.ReadOnly = Const_ColReadOnly;
                    tmpCol.Resizable = Const_ColResizable;
                    tmpCol.SortMode = Const_ColSortMode;
                    tmpLine += tmpCol.HeaderText + "\t";
                }
                tmpLine = tmpLine.Remove(tmpLine.Length - 1);
                if ((exportHeaderLine) && (stream != null)) stream.WriteLine(tmpLine);

                if (pt.hasDrawableData)
                {
                    // add data to live view
                    // avoids all kind of problems with updating datagridview due to unclear usage of culture infos
                    for (int ii = 0; ii < pt.dataPt.GetLength(0); ii++)
                    {
                        this.dataGridView.Rows.Add(new object[]
                        {
                            MVExpression.getValueString(pt.dataPt[ii, 2],format),
                            MVExpression.getValueString(pt.dataPt[ii, 0],format),
                            MVExpression.getValueString(pt.dataPt[ii, 1],format)
                        });
                    }

                    if (stream != null)
                    {
                        for (int ii = 0; ii < pt.dataPt.GetLength(0); ii++)
                        {
                            tmpLine =
                                MVExpression.getValueStringForTextFile(pt.dataPt[ii, 2], formatStdF) + "\t" +
                                MVExpression.getValueStringForTextFile(pt.dataPt[ii, 0], formatStdF) + "\t" +
                                MVExpression.getValueStringForTextFile(pt.dataPt[ii, 1], formatStdF);
                            stream.WriteLine(tmpLine);
                        }
                    }
                }
            }
            else if (pt.isDataset())
            {
				pt = mvSPList[0];

                // building header line for the export (tab-separated, similar to linebreaks in windows (\r=CR, \n=LF)

                string tmpLine = string.Empty;
                // define and set columns
                this.dataGridView.Columns.Add("Col_x", "x");
                // A dataset uses fixed captions x and y and, like a function, passes y through
                // consider_dB.
                this.dataGridView.Columns.Add("Col_y", "y");
                foreach (DataGridViewColumn tmpCol in this.dataGridView.Columns)
                {
                    tmpCol.Width = Const_ColWidth;
                    tmpCol.ReadOnly = Const_ColReadOnly;
                    tmpCol.Resizable = Const_ColResizable;
                    tmpCol.SortMode = Const_ColSortMode;
                    tmpLine += tmpCol.HeaderText + "\t";
                }
                tmpLine = tmpLine.Remove(tmpLine.Length - 1);
                if ((exportHeaderLine) && (stream != null)) stream.WriteLine(tmpLine);

                if (pt.hasDrawableData)
                {
                    // add data to live view
                    // avoids all kind of problems with updating datagridview due to unclear usage of culture infos
                    for (int ii = 0; ii < pt.dataPt.GetLength(0); ii++)
                    {
                        this.dataGridView.Rows.Add(new object[]
                        {
                            MVExpression.getValueString(pt.dataPt[ii, 0],format),
                            MVExpression.getValueString(this.consider_dB(pt.dataPt[ii, 1]),format)
                        });
                    }

                    if (stream != null)
                    {
                        for (int ii = 0; ii < pt.dataPt.GetLength(0); ii++)
                        {
                            tmpLine =
                                MVExpression.getValueStringForTextFile(pt.dataPt[ii, 0], formatStdF) + "\t" +
                                MVExpression.getValueStringForTextFile(this.consider_dB(pt.dataPt[ii, 1]), formatStdF);
                            stream.WriteLine(tmpLine);
                        }
                    }
                }
            }
            else if (pt.isDglSysGew())
            {
                // isDglSysGew is tested before isDglGew because system plots also pass isDglGew,
                // as the nesting in createLocalPlotList shows; in the other order they would get
                // the single-column layout.
                string tmpLine = string.Empty;

                // The x column and the start-value marker come from the first plot with data;
                // plots without data are skipped everywhere below. If none has data the method
                // returns with the grid already emptied.
                pt = null;
                for (int ii = 0; ii < mvSPList.Count; ii++)
                {
                    if (mvSPList[ii].hasDrawableData)
                    {
                        pt = mvSPList[ii]; break;
                    }
                }
                if (pt == null) return;

                string MVxName = ((RalneMexGew)pt).variable;
                // x0 marks the initial-value row further down.
                double MVx0 = ((RalneMexGew)pt).x0;

                // --- before we add data to dataGridView, we have to take care of values of mvSPList[x]
                //     in case its values cannot be displayed, we should skip them and only consider
                //     dataset which can manage it ...

                // create header line and gridView columns
                this.dataGridView.Columns.Add("Col_x", MVxName);
                // cNr counts value columns. The header loop here and both value loops below walk
                // mvSPList in the same order with the same tests, which keeps every value under
                // its own header.
                int cNr = 0;
                for (int ii = 0; ii < mvSPList.Count; ii++)
                {
                    if (mvSPList[ii].hasDrawableData)
                    {
                        // Plots built from an add function are constructed as RalneMexGew in
                        // createLocalPlotList, so this test has to come before the cast to
                        // RalneMexSysGew.
                        if (((RalneMexGew)mvSPList[ii]).isSymbolic())
                        {
                            this.dataGridView.Columns.Add("Col_" + ++cNr, mvSPList[ii].name + " AddFct");
                            continue;
                        }

                        // One column per system function whose visibleInCoordSys is not NONE,
                        // captioned with the function name and the plot's method.
                        foreach (RalneMexSysGew.RalneMexSysFct dglFct in ((RalneMexSysGew)mvSPList[ii]).ralneMexSysFctList)
                        {
                            if (dglFct.visibleInCoordSys != RalneMexSysGew.RalneMexSysFct.RalneMexSysGewCoordSys.NONE)
                            {
                                this.dataGridView.Columns.Add("Col_" + ++cNr,
                                    dglFct.name + " " +
                                    RalneMexMethod.getMethodInfoString(((RalneMexGew)mvSPList[ii]).mvMethodType));
                            }
                        }
                        // Then one column per add function of this plot, placed after its function
                        // columns.
                        if (((RalneMexGew)mvSPList[ii]).mvAddFctList?.Count > 0)
                        {
                            for (int jj = 0; jj < ((RalneMexGew)mvSPList[ii]).mvAddFctList.Count; jj++)
                            {
                                string tmpStr = ((RalneMexGew)mvSPList[ii]).mvAddFctList[jj].name + " AddFct " +
                                    RalneMexMethod.getMethodInfoString(((RalneMexGew)mvSPList[ii]).mvMethodType);
                                this.dataGridView.Columns.Add("Col_" + ++cNr, tmpStr);
                            }
                        }
                    }
                }
                // One more slot for the x column. Example: a symbolic plot plus a system plot with
                // two shown functions and one add function gives cNr 4 and 5 columns.
                int noOfColumns = cNr + 1;
                foreach (DataGridViewColumn tmpCol in this.dataGridView.Columns)
                {
                    tmpCol.Width = Const_ColWidth;
                    tmpCol.ReadOnly = Const_ColReadOnly;
                    tmpCol.Resizable = Const_ColResizable;
                    tmpCol.SortMode = Const_ColSortMode;
                    tmpLine += tmpCol.HeaderText + "\t";
                }
                tmpLine = tmpLine.Remove(tmpLine.Length - 1);
                if ((exportHeaderLine) && (stream != null)) stream.WriteLine(tmpLine);
                // The array is reused for every row; each slot is overwritten in each row because
                // the value loop fills as many slots as the header loop made columns.
                string[] tmpStrArray = new string[noOfColumns];
                for (int jj = 0; jj < tmpStrArray.Length; jj++) tmpStrArray[jj] = string.Empty;

                //  -----------------------------------------------
                for (int ii = 0; ii < pt.dataPt.GetLength(0); ii++)
                {
                    //  Column x
                    tmpStrArray[0] = MVExpression.getValueString(pt.dataPt[ii, 0], format);

                    // remaining columns solution values
                    int jj = 0;
                    // Every drawable plot is read at row ii, so each needs at least as many rows
                    // as pt, which supplies the x value.
                    for (int kk = 0; kk < mvSPList.Count; kk++)
                    {
                        if (mvSPList[kk].hasDrawableData)
                        {
                            if (((RalneMexGew)mvSPList[kk]).isSymbolic())
                            {
                                tmpStrArray[++jj] = MVExpression.getValueString(mvSPList[kk].dataPt[ii, 1], format);
                                continue;
                            }

                            // i0 advances for every system function, hidden ones included, so the
                            // dataPt column is the function's position plus one. Example: y1
                            // shown, y2 NONE, y3 shown are read from columns 1 and 3.
                            int i0 = 0;
                            foreach (RalneMexSysGew.RalneMexSysFct dglFct in ((RalneMexSysGew)mvSPList[kk]).ralneMexSysFctList)
                            {
                                i0++;
                                if (dglFct.visibleInCoordSys != RalneMexSysGew.RalneMexSysFct.RalneMexSysGewCoordSys.NONE)
                                {
                                    tmpStrArray[++jj] = MVExpression.getValueString(mvSPList[kk].dataPt[ii, i0], format);
                                }
                            }
                            if (((RalneMexGew)mvSPList[kk]).mvAddFctList?.Count > 0)
                            {
                                for (int i1 = 0; i1 < ((RalneMexGew)mvSPList[kk]).mvAddFctList.Count; i1++)
                                {
                                    // Add-function values start at getAddFctArrayOffset() in
                                    // dataPt, one column per mvAddFctList entry in list order.
                                    tmpStrArray[++jj] = MVExpression.getValueString(mvSPList[kk].dataPt[ii, ((RalneMexGew)mvSPList[kk]).getAddFctArrayOffset() + i1], format);
                                }
                            }
                        }
                    }

                    // mark the row of the initial value
                    if (pt.dataPt[ii, 0] == MVx0)
                    {
                        // RowTemplate applies to the row created by the next Rows.Add, so its
                        // colour is set before each add: grey when x equals x0 exactly, white
                        // otherwise.
                        this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = Color.Gainsboro;
                    }
                    else
                    {
                        this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = Color.White;
                    }
                    this.dataGridView.Rows.Add(tmpStrArray);
                }

                // The file pass repeats the same walk with getValueStringForTextFile,
                // tab-separated, one line per row of pt.
                if (stream != null)
                {
                    for (int ii = 0; ii < pt.dataPt.GetLength(0); ii++)
                    {
                        tmpLine = MVExpression.getValueStringForTextFile(pt.dataPt[ii, 0], formatStdF);
                        
                        for (int kk = 0; kk < mvSPList.Count; kk++)
                        {
                            if (mvSPList[kk].hasDrawableData)
                            {
                                if (((RalneMexGew)mvSPList[kk]).isSymbolic())
                                {
                                    tmpLine = tmpLine + "\t" + MVExpression.getValueStringForTextFile(mvSPList[kk].dataPt[ii, 1], formatStdF);
                                    continue;
                                }

                                // jj is incremented before use, giving the same position-plus-one
                                // column as i0 above.
                                int jj = 0;
                                foreach (RalneMexSysGew.RalneMexSysFct dglFct in ((RalneMexSysGew)mvSPList[kk]).ralneMexSysFctList)
                                {
                                    jj++;
                                    if (dglFct.visibleInCoordSys != RalneMexSysGew.RalneMexSysFct.RalneMexSysGewCoordSys.NONE)
                                    {
                                        tmpLine = tmpLine + "\t" + MVExpression.getValueStringForTextFile(mvSPList[kk].dataPt[ii, jj], formatStdF);
                                    }
                                }
                                if (((RalneMexGew)mvSPList[kk]).mvAddFctList?.Count > 0)
                                {
                                    for (int i1 = 0; i1 < ((RalneMexGew)mvSPList[kk]).mvAddFctList.Count; i1++)
                                    {
                                        tmpLine = tmpLine + "\t" + MVExpression.getValueStringForTextFile(mvSPList[kk].dataPt[ii, ((RalneMexGew)mvSPList[kk]).getAddFctArrayOffset() + i1], formatStdF);
                                    }
                                }
                            }
                        }

                        stream.WriteLine(tmpLine);
                    }
                }
            }
            else if (pt.isDglGew())
            {
                // Single equations: one value column per drawable plot, read from dataPt column 1,
                // followed by that plot's add functions.
                string tmpLine = string.Empty;

                pt = null;
                for (int ii = 0; ii < mvSPList.Count; ii++)
                {
                    if (mvSPList[ii].hasDrawableData)
                    {
                        pt = mvSPList[ii];
                        break;
                    }
                }
                if (pt == null) return;

                string MVxName = ((RalneMexGew)pt).variable;
                double MVx0 = ((RalneMexGew)pt).x0;

                // --- before we add data to dataGridView, we have to take care of values of mvSPList[x]
                //     in case its values cannot be displayed, we should skip them and only consider
                //     dataset which can manage it ...

                // create header line and gridView columns
                this.dataGridView.Columns.Add("Col_x", MVxName);
                int cNr = 0;
                for (int ii = 0; ii < mvSPList.Count; ii++)
                {

                    if (mvSPList[ii].hasDrawableData)
                    {
                        // A symbolic plot, built from an add function, is captioned by its name; a
                        // method plot by getPlotYNameString and its method.
                        this.dataGridView.Columns.Add(
                            "Col_" + ++cNr,
                            (((RalneMexGew)mvSPList[ii]).isSymbolic()) ?
                            mvSPList[ii].name + " AddFct" :
                            ((RalneMexGew)mvSPList[ii]).getPlotYNameString() + " " +
                            RalneMexMethod.getMethodInfoString(((RalneMexGew)mvSPList[ii]).mvMethodType)
                            );

                        if (((RalneMexGew)mvSPList[ii]).mvAddFctList?.Count > 0)
                        {
                            for (int jj = 0; jj < ((RalneMexGew)mvSPList[ii]).mvAddFctList.Count; jj++)
                            {
                                string tmpStr = ((RalneMexGew)mvSPList[ii]).mvAddFctList[jj].name + " AddFct " +
                                    RalneMexMethod.getMethodInfoString(((RalneMexGew)mvSPList[ii]).mvMethodType);
                                this.dataGridView.Columns.Add("Col_" + ++cNr, tmpStr);
                            }
                        }
                    }
                }
                int noOfColumns = cNr + 1;
                foreach (DataGridViewColumn tmpCol in this.dataGridView.Columns)
                {
                    tmpCol.Width = Const_ColWidth;
                    tmpCol.ReadOnly = Const_ColReadOnly;
                    tmpCol.Resizable = Const_ColResizable;
                    tmpCol.SortMode = Const_ColSortMode;
                    tmpLine += tmpCol.HeaderText + "\t";
                }
                tmpLine = tmpLine.Remove(tmpLine.Length - 1);
                if ((exportHeaderLine) && (stream != null)) stream.WriteLine(tmpLine);
                string[] tmpStrArray = new string[noOfColumns];
                for (int jj = 0; jj < tmpStrArray.Length; jj++) tmpStrArray[jj] = string.Empty;

                //  -----------------------------------------------
                for (int ii = 0; ii < pt.dataPt.GetLength(0); ii++)
                {
                    int jj = 0;

                    //  Column x
                    tmpStrArray[0] = MVExpression.getValueString(pt.dataPt[ii, 0], format);

                    for (int kk = 0; kk < mvSPList.Count; kk++)
                    {
                        if (mvSPList[kk].hasDrawableData)
                        {
                            // Column 1 holds the value for symbolic and method plots alike, so
                            // this branch needs no separate symbolic case.
                            tmpStrArray[++jj] = MVExpression.getValueString(mvSPList[kk].dataPt[ii, 1], format);
                            if (((RalneMexGew)mvSPList[kk]).mvAddFctList?.Count > 0)
                            {
                                for (int i1 = 0; i1 < ((RalneMexGew)mvSPList[kk]).mvAddFctList.Count; i1++)
                                {
                                    tmpStrArray[++jj] = MVExpression.getValueString(mvSPList[kk].dataPt[ii, ((RalneMexGew)mvSPList[kk]).getAddFctArrayOffset() + i1], format);
                                }
                            }
                        }
                    }

                    // mark the row of the initial value
                    if (pt.dataPt[ii, 0] == MVx0)
                    {
                        this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = Color.Gainsboro;
                    }
                    else
                    {
                        this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = Color.White;
                    }
                    this.dataGridView.Rows.Add(tmpStrArray);
                }

                if (stream != null)
                {
                    for (int ii = 0; ii < pt.dataPt.GetLength(0); ii++)
                    {
                        tmpLine = MVExpression.getValueStringForTextFile(pt.dataPt[ii, 0], formatStdF);
                        
                        for (int kk = 0; kk < mvSPList.Count; kk++)
                        {
                            if (mvSPList[kk].hasDrawableData)
                            {
                                tmpLine = tmpLine + "\t" + MVExpression.getValueStringForTextFile(mvSPList[kk].dataPt[ii, 1], formatStdF);
                                if (((RalneMexGew)mvSPList[kk]).mvAddFctList?.Count > 0)
                                {
                                    for (int i1 = 0; i1 < ((RalneMexGew)mvSPList[kk]).mvAddFctList.Count; i1++)
                                    {
                                        tmpLine = tmpLine + "\t" + MVExpression.getValueStringForTextFile(mvSPList[kk].dataPt[ii, ((RalneMexGew)mvSPList[kk]).getAddFctArrayOffset() + i1], formatStdF);
                                    }
                                }
                            }
                        }
                        stream.WriteLine(tmpLine);
                    }
                }
            }
            else
            {
                // nothing found
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" +
                    "\r\n\r\n" +
                    "Der Plot [" + mvSPList[0].name + "] konnte keinem Funktionstypen zugeordnet werden!",
                    "Fehler");
            }
        }

        // ----------------------------
        private void releaseCalculatedPlotData(List<MVSinglePlot> mvPlotList)
        {
            // Drops the computed points once they are strings in the grid; the view stays, and
            // each update or export calculates them again.
            foreach (MVSinglePlot tmpPlt in mvPlotList)
            {
                tmpPlt.hasDrawableData = false;
                tmpPlt.dataPt = null;
            }
        }

        // ----------------------------

        private void buttonDefView_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.questionForCancellation()) return;

                // The name is read before the edit dialog opens and used after OK to find the
                // edited plot again.
                string plotName = this.comboBoxName.Text;
                if (this.currentPlot == null)
                {
                    MessageBox.Show("Ausgewählter Plot [" + plotName + "] nicht vorhanden bzw. nicht gefunden!",
                        "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                else
                {
                    Form newForm = null;

                    // Each plot type opens its own definition form on localPlotList with the
                    // current name; a type outside this switch leaves newForm null and nothing
                    // opens.
                    switch (this.currentPlot.getSinglePlotType())
                    {
                        case MVSinglePlot.MVSinglePlotType.DATASET:
                            newForm = new MVFormDataset(this, this.pOrgModel, this.localPlotList, this.currentPlot.name);
                            break;
                        case MVSinglePlot.MVSinglePlotType.FUNCTION:
                            newForm = new MVFormFunction(this, this.pOrgModel, this.localPlotList, this.currentPlot.name);
                            break;
                        case MVSinglePlot.MVSinglePlotType.PARAMFCT:
                            newForm = new MVFormParameterFunction(this, this.pOrgModel, this.localPlotList, this.currentPlot.name);
                            break;
                        case MVSinglePlot.MVSinglePlotType.DGL1GEW:
                            newForm = new MVFormDgl1Gew(this, this.pOrgModel, this.localPlotList, this.currentPlot.name);
                            break;
                        case MVSinglePlot.MVSinglePlotType.DGL2GEW:
                            newForm = new MVFormDgl2Gew(this, this.pOrgModel, this.localPlotList, this.currentPlot.name);
                            break;
                        case MVSinglePlot.MVSinglePlotType.DGLNGEW:
                            newForm = new MVFormDglNGew(this, this.pOrgModel, this.localPlotList, this.currentPlot.name);
                            break;
                        case MVSinglePlot.MVSinglePlotType.DGLSYSGEW:
                            newForm = new MVFormDglSystemGew(this, this.pOrgModel, this.localPlotList, this.currentPlot.name);
                            break;
                    }

                    // On OK the change flag is set and a fresh copy is taken from localPlotList;
                    // if no local plot carries the name any more, currentPlot becomes null and the
                    // controls are not refreshed.
                    if ((newForm != null) && (newForm.ShowDialog() == DialogResult.OK))
                    {
                        // update user input
                        this.dialogDataChanged = true;

                        this.currentPlot = this.localPlotList.Find(x => string.Compare(plotName, x.name) == 0)?.getCopy();
                        if (this.currentPlot != null)
                        {
                            // needed to update CheckBoxes for each method
                            this.fillData(this.currentPlot);
                        }
                    }
                    // Disposed whether or not the dialog was confirmed.
                    newForm?.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.showStdExceptionMessage(ex);
            }
        }

        // -------------------------------------------

        // initializes the calculation of values or the export of data used for different displays
        private void buttonUpdateOrExport_Click(object sender, EventArgs e)
        {
            string tmpExcStr = string.Empty;

            try
            {
                if (this.questionForCancellation()) return;

                string currentPlotName = this.comboBoxName.Text;
                // Stops for the separator or an unmatched name, both of which leave currentPlot
                // null.
                if (this.currentPlot == null)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Der Plot [" + currentPlotName + "] konnte nicht gefunden werden!", "Fehler");
                    return;
                }

                // init
                MVCalculationObjPassed mvObjPassed = new MVCalculationObjPassed(this.pOrgModel, currentPlot.getCopy(), MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.UNDEF);
                // The calculation gets its own copy of currentPlot, so the choices applied below
                // change neither currentPlot nor localPlotList. The purpose comes from the clicked
                // button; any other sender keeps UNDEF, which the worker reports as an unexpected
                // case.
                if (sender == this.buttonUpdate) mvObjPassed.purpose = MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.UPDATE_TABLE;
                else if (sender == this.buttonExport) mvObjPassed.purpose = MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.EXPORT_TABLE;
                // Kept on the object because the header choice is used only later, in the
                // continuation on the UI thread.
                mvObjPassed.exportHeaderLine = this.checkBoxExportHeaderLine.Checked;

                // Only a function with the log box ticked is calculated on a logarithmic x axis;
                // every other plot gets LINEAR.
                mvObjPassed.mvCalcParams.cs.xStyle = 
                    (mvObjPassed.mvSp.isFunction() && this.checkBoxLogScale.Checked) ?
                        MVCoordSys.mvCSStyle.LOGARITHM :
                        MVCoordSys.mvCSStyle.LINEAR;

                // A parameter function takes the log choice as its tStyle. For isDglGew plots the
                // method list is rebuilt from the boxes, and the add functions come from
                // localAddFctList, with the grid's visibility edits, when their box is ticked, or
                // are cleared on the copy when it is not.
                if (mvObjPassed.mvSp.isParameterFct())
                {
                    ((MVParameterFct)mvObjPassed.mvSp).tStyle =
                        this.checkBoxLogScale.Checked ?
                        MVParameterFct.MVtStyle.LOGARITHM :
                        MVParameterFct.MVtStyle.LINEAR;
                }
                else if (mvObjPassed.mvSp.isDglGew())
                {
                    // add singlestep and multistep to list
                    ((RalneMexGew)mvObjPassed.mvSp).mvMethodList = new List<RalneMexMethod>();

                    // ... for each single step method
                    if (this.checkBoxEuler.Checked)
                    {
                        ((RalneMexGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.ralneMexMethodList.Find(x => x.isEuler()));
                    }
                    // Methods are appended in the order Euler, improved Euler, Heun, Runge-Kutta,
                    // midpoint, Milne-Simpson, Adams-Bashforth, each taken from
                    // MVVarious.ralneMexMethodList; this order becomes the order of the method
                    // plots and their table columns.
                    if (this.checkBoxEulerImproved.Checked)
                    {
                        ((RalneMexGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.ralneMexMethodList.Find(x => x.isEulerImproved()));
                    }
                    if (this.checkBoxHeun.Checked)
                    {
                        ((RalneMexGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.ralneMexMethodList.Find(x => x.isHeun()));
                    }
                    if (this.checkBoxRungeKutta.Checked)
                    {
                        ((RalneMexGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.ralneMexMethodList.Find(x => x.isRungeKutta()));
                    }

                    // ... for each multi step method
                    if (this.checkBoxMidPoint.Checked)
                    {
                        ((RalneMexGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.ralneMexMethodList.Find(x => x.isMidPoint()));
                    }
                    if (this.checkBoxMilneSimpson.Checked)
                    {
                        ((RalneMexGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.ralneMexMethodList.Find(x => x.isMilneSipson()));
                    }
                    if (this.checkBoxAdamsBashforth.Checked)
                    {
                        ((RalneMexGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.ralneMexMethodList.Find(x => x.isAdamsBashforth()));
                    }

                    // now we need to check, if additional functions should be considered; since update of grid does consider a local list 
                    // we have to update the cached data first to avoid something strange
                    if (this.checkBoxAddFcts.Checked)
                    {
                        ((RalneMexGew)mvObjPassed.mvSp).mvAddFctList = this.localAddFctList;
                    }
                    else
                    {
                        ((RalneMexGew)mvObjPassed.mvSp).mvAddFctList.Clear();
                    }
                }

                // Shows the wait cursor and renews the cancellation token before the task starts
                // with it. The controls stay enabled; the other handlers first call
                // questionForCancellation with calculationActionWorker_Task, which is stored for
                // that purpose.
                this.dialogIsEnabled(false);

                // --- start task; we want to have the thread object, too (we want to check on a cancellation, if any, in a final method)
                calculationActionWorker_Task = Task.Factory.StartNew(() => dataCalculationActionWorker(mvObjPassed), MCTask.cancellationToken);

                //
                // --- the level of thigs etc. are continued in dataCalculationActionWorker(object) ---
                //
            }
            catch (Exception exc)
            {
                // Puts the cursor back when setup fails before a task exists.
                this.dialogIsEnabled(true);
                this.showStdExceptionMessage(exc, "Fehler beim Berechnen der Daten!");
            }
            if (tmpExcStr.Length > 0) MessageBox.Show(tmpExcStr, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        // ...continuation after async worker has finished ...
        private delegate void actionWorkerResultContinueDelegate(MVCalculationObjPassed objPassed);
        /// <summary>
        /// Runs on the UI thread, called through Invoke by dataCalculationActionWorker for update
        /// and export requests.
        /// </summary>
        private void buttonUpdateOrExport_OnClickContinued(MVCalculationObjPassed mvObj)
        {
            // excStr holds per-plot errors, cancellation and exceptions reported by the worker.
            string errorInfoStr = mvObj.excStr;

            StreamWriter outStream = null;

            try
            {
                // The cursor is restored first, so every path, including the early return, resets
                // it.
                this.dialogIsEnabled(true);

                // Any error text ends here before the grid is touched, even when other plots were
                // computed, so the previous table stays on screen.
                if (errorInfoStr.Length > 0)
                {
                    MessageBox.Show(errorInfoStr, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // setting and entering the file name for export
                if (mvObj.purpose == MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.EXPORT_TABLE)
                {
                    // Asked only after a successful calculation. If the user cancels the file
                    // dialog, outStream stays null and the table is still refreshed without
                    // writing a file.
                    SaveFileDialog sFD = new SaveFileDialog();
                    sFD.Filter = "Text-Dateien|*.txt";
                    if (sFD.ShowDialog() == DialogResult.OK)
                    {
                        // File.CreateText creates or overwrites the chosen file as UTF-8 text.
                        outStream = File.CreateText(sFD.FileName);
                    }
                }
                // Gets the calculation's plot copy and the expanded plot list; this has to run
                // before releaseCalculatedPlotData removes the dataPt arrays.
                this.updateDataGridAndExportData(mvObj.mvSp, mvObj.mvPlotList, outStream, mvObj.exportHeaderLine);
                releaseCalculatedPlotData(mvObj.mvPlotList);
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "Fehler nach der Datenübernahme der einzelnen Plots!");
            }
            finally
            {
                // Closes the file also when building the table throws.
                if (outStream != null) outStream.Close();
            }
        }

        // -------------------------------------------
        private void dialogIsEnabled(bool isEn)
        {
            // Wait cursor during a calculation, the remembered cursor afterwards; the cancellation
            // token is reset through MCTask in both cases.
            this.Cursor = (isEn) ? this.orgCursor : Cursors.WaitCursor;
            MCTask.resetCtsAndToken();
        }

        //
        // --- calculation issues ---
        //
        private void createLocalPlotList(MVCalculationObjPassed mvObj)
        {
            // Appends to mvObj.mvPlotList, which later drives both the parallel calculation and
            // the table columns.
            List<MVSinglePlot> pT = mvObj.mvPlotList;
            MVSinglePlot pt = mvObj.mvSp;
            if (pt == null) return;

            // An isDglGew plot expands into one plot per qualifying visible add function and one
            // per chosen method; every other type is calculated as itself.
            if (pt.isDglGew())
            {
                // all additionals first ...
                foreach (MVAddDglFct addFct in ((RalneMexGew)pt).mvAddFctList)
                {
                    if (addFct.visible)
                    {
                        // Only visible add functions that are isSymbolicUserFct or isFullSolution
                        // get plots of their own, built with the RalneMexGew constructor from the
                        // plot and the function; the table treats these as the symbolic plots.
                        if ((addFct.isSymbolicUserFct()) || (addFct.isFullSolution()))
                        {
                            pT.Add(new RalneMexGew((RalneMexGew)pt, addFct));
                        }
                    }
                }

                // ... and then for all the methods
                foreach (RalneMexMethod dglMethodType in ((RalneMexGew)pt).mvMethodList)
                {
                    // Each method gets a plot of the same concrete type built with that method
                    // type. Example: add functions a and b with Euler and Heun give a, b, Euler
                    // plot, Heun plot, and the first of these with data supplies the x column.
                    if (pt.isDgl1Gew()) pT.Add(new RalneMex1Gew((RalneMex1Gew)pt, dglMethodType.mvMethodType));
                    else if (pt.isDgl2Gew()) pT.Add(new RalneMex2Gew((RalneMex2Gew)pt, dglMethodType.mvMethodType));
                    else if (pt.isDglNGew()) pT.Add(new RalneMexNGew((RalneMexNGew)pt, dglMethodType.mvMethodType));
                    else if (pt.isDglSysGew()) pT.Add(new RalneMexSysGew((RalneMexSysGew)pt, dglMethodType.mvMethodType));
                }
            }
            else
            {
                pT.Add(pt);
            }

            return;
        }

        // ----------------------------

        private void setMVCalcParams(MVCalculationObjPassed mvObj)
        {
        }

        // ----------------------------

        private void calcDataForPlots(MVCalculationObjPassed mvObj)
        {
            string tmpStr = string.Empty;
            // tmpStr and cnt are captured by every task's lambda, so all tasks share them and
            // change them only under lockObjectForErrorInfoStr.
            int cnt = 0;

            // Fills mvObj.mvPlotList first; Nx is the count after expansion, and an empty list
            // returns without touching excStr.
            this.createLocalPlotList(mvObj);

            List<MVSinglePlot> mvPlots = mvObj.mvPlotList;
            int Nx = mvPlots.Count;
            if (Nx == 0) return;

            setMVCalcParams(mvObj);

            // number of threads to use

            int noParTasks = Math.Min(MCVarious.nrOfProcessorCores, Nx);
            // One task per processor core but never more tasks than plots: 8 cores and 3 plots
            // give 3 tasks, 2 cores and 5 plots give 2.
            Task[] taskArr = new Task[noParTasks];
            for (int Nj = 0; Nj < taskArr.Length; Nj++) taskArr[Nj] = null;

            // This lock guards plotTreated while a task claims its next plot; the second one
            // guards the shared error count and text.
            object lockObjectForAdjusting = new object();
            object lockObjectForErrorInfoStr = new object();
            // rcPlot and plotTreated hold one slot per plot; an rcPlot slot is written only by the
            // task that claimed that plot, so it needs no lock.
            MVSinglePlot.MVSinglePlotError[] rcPlot = new MVSinglePlot.MVSinglePlotError[Nx];
            bool[] plotTreated = new bool[Nx];

            for (int jj = 0; jj < Nx; jj++)
            {
                rcPlot[jj] = MVSinglePlot.MVSinglePlotError.UNDEF;
                plotTreated[jj] = false;
            }

            // The cancellation check before each start can end the loop early; its exception
            // reaches the catch in dataCalculationActionWorker.
            for (int jj = 0; jj < noParTasks; jj++)
            {
                // since we assigned new values above which may handle long tasks ...
                MCTask.throwIfCancellationRequested();

                // Each task keeps claiming plots until none is left, so faster tasks take over
                // more plots than slower ones.
                taskArr[jj] = Task.Factory.StartNew(() => { int ii; MVSinglePlot tmpPlot; string errorStr;

                try
                {
                    // ii only moves forward: the claim step sets it to the claimed index and the
                    // for loop steps past it, so a task ends at Nx or when no untreated plot is
                    // found.
                    for (ii = 0; ii < Nx; ii++)
                    {
                        tmpPlot = null;
                        // Under the lock the task takes the first untreated plot at or after ii.
                        // Every plot below a claimed index was already treated at claim time, so
                        // the next scan may start after it. Example with 5 plots and 2 tasks: they
                        // claim 0 and 1, then whichever finishes first takes 2.
                        lock (lockObjectForAdjusting) {
                            // (basically we only need to get the next one ... but
                            // as soon this is not a thread-save list class ... we keep addional sequential order while locking
                            // and that's why the doubling here
                            for (int j1 = ii; j1 < Nx; j1++)
                            {
                                if (!plotTreated[j1])
                                {
                                    ii = j1; plotTreated[ii] = true;
                                    tmpPlot = mvPlots[ii];
                                    break;
                                }
                            }
                        }
                        // -- all plots have been treated ...
                        if (tmpPlot == null) return;

                        // Old points are dropped before prepareSinglePlot computes new ones.
                        tmpPlot.hasDrawableData = false;
                        tmpPlot.dataPt = null;

                        // prepareSinglePlot returns this plot's error code and error text; a code
                        // other than NO_ERROR or a non-empty text counts as an error.
                        rcPlot[ii] = tmpPlot.prepareSinglePlot(mvObj.mvCalcParams, out errorStr);
                        if ((rcPlot[ii] != MVSinglePlot.MVSinglePlotError.NO_ERROR) || (errorStr.Length > 0))
                        {
                            // enables cancellation started by another task to terminate itself promptly
                            if (rcPlot[ii] == MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER) return;

                            Monitor.Enter(lockObjectForErrorInfoStr);
                            // Every error is counted, but text is kept only for the first
                            // Const_MaxPlotErrorsToShow; a method plot also names its method.
                            if (++cnt <= MVFormPlotDataAndExportTable.Const_MaxPlotErrorsToShow)
                            {
                                tmpStr += "Fehler [" + rcPlot[ii].ToString() + "] in ";
                                if (tmpPlot.isDglGew()) tmpStr += "Dgl.-Plot [" + tmpPlot.name + "] dem Verfahren [" + ((RalneMexGew)tmpPlot).mvMethodType.ToString() + "]:\r\n" + errorStr + "\r\n\r\n";
                                else tmpStr += "Plot [" + tmpPlot.name + "]:\r\n" + errorStr + "\r\n\r\n";
                            }
                            Monitor.Exit(lockObjectForErrorInfoStr);
                        }
                    }
                }
                catch (Exception exc)
                {
                    // An exception ends this task and is counted like a plot error, with a
                    // cancellation shown as CANCELLED_BY_USER.
                    Monitor.Enter(lockObjectForErrorInfoStr);
                    if (++cnt <= MVFormPlotDataAndExportTable.Const_MaxPlotErrorsToShow)
                    {
                        if (MCTask.isOperationCanceledException(exc)) tmpStr += "Exception [" + MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER.ToString() + "] in Task!\r\n\r\n";
                        else tmpStr += "Exception [" + exc.Message + "] in Task!\r\n\r\n";
                    }
                    Monitor.Exit(lockObjectForErrorInfoStr);
                }
                }, MCTask.cancellationToken);
            }

            // ---------------------------- output part --------------------------
            MCTask.waitAll(taskArr);

            // let's finish with a number of remainings error message not shown
            if (cnt > MVFormPlotDataAndExportTable.Const_MaxPlotErrorsToShow)
                tmpStr += "... ... ... insgesamt noch [" + (cnt - MVFormPlotDataAndExportTable.Const_MaxPlotErrorsToShow).ToString() + "] nicht angezeigte Fehler!";

            // After all tasks finish, the text, followed by the number of errors not shown when
            // there are more than five (8 errors give 5 texts and a count of 3), goes to excStr
            // before the final cancellation check, so it survives a cancel.
            mvObj.excStr = tmpStr;
            MCTask.throwIfCancellationRequested();
        }


        // ------------------------------------------------
        #region "cancel support"

        // Reaction on a cancellation became necessary at various databte calculation parts for several threads
        private bool questionForCancellation()
        {
            // Delegates to MCTask with the calculation task; every handler that starts a
            // calculation or leaves the dialog calls this first and stops when it returns true.
            return MCTask.questionForCancellation(this.calculationActionWorker_Task, string.Empty);
        }

        /// <summary>
        /// Body of the background task; it runs off the UI thread, touches no controls itself and
        /// passes its result to the UI thread with Invoke.
        /// </summary>
        private void dataCalculationActionWorker(object obj_para)
        {
            // The object is passed as object, the parameter type of this worker, and cast back
            // here.
            MVCalculationObjPassed mvObjPassed = (MVCalculationObjPassed)obj_para;
            try
            {
                // mvObjPassed.rc is initialized with NO_ERROR but asign NO_ERROR explicitly 
                // (could have been used with other one before...to initialize a new calculation
                // rather than creating a new object)
                mvObjPassed.rc = MVSinglePlot.MVSinglePlotError.NO_ERROR;

                // calculation has also top check rc and excStr to decide whether to open all tables with calculated results or not
                // i.e. each value can be in error, but some tables/plots might still have correct data ...
                calcDataForPlots(mvObjPassed);
            }
            catch (Exception exc)
            {
                // A cancellation becomes CANCELLED_BY_USER, any other exception EXCEPTION; code
                // and message are put in front of the errors already collected.
                mvObjPassed.rc = MCTask.isOperationCanceledException(exc) ? MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlot.MVSinglePlotError.EXCEPTION;
                mvObjPassed.excStr = "[" + mvObjPassed.rc.ToString() + "]:\r\n" + exc.Message + "\r\n\r\n" + mvObjPassed.excStr;
            }

            // [3] let's get the static table back on the front
            switch (mvObjPassed.purpose)
            {
                case MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.UPDATE_TABLE:
                case MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.EXPORT_TABLE:
                    // Invoke blocks this task until the continuation on the UI thread has
                    // returned.
                    this.Invoke(new actionWorkerResultContinueDelegate(buttonUpdateOrExport_OnClickContinued), mvObjPassed);
                    return;
                default:
                    // Reached for the UNDEF purpose: rc is overwritten with UNDEF and the cause
                    // put in front of excStr.
                    mvObjPassed.rc = MVSinglePlot.MVSinglePlotError.UNDEF;
                    mvObjPassed.excStr = "[" + mvObjPassed.rc.ToString() + "]:\r\nUnvorhergesehener Fall aufgetreten! - keine der Berechnung anschließende Methode!\r\n\r\n" + mvObjPassed.excStr;
                    this.Invoke(new actionWorkerResultContinueDelegate(cancelledThread_Continued), mvObjPassed);
                    return;
            }
        }

        // ----------------------------
        // currently replaces a larger amount of different continuation function due to the used approach
        private void cancelledThread_Continued(MVCalculationObjPassed mvObj)
        {
            try
            {
                // Restores the cursor and resets the token before any message is shown.
                this.dialogIsEnabled(true);

                MVSinglePlot.MVSinglePlotError rc = mvObj.rc;
                string errorInfoStr = mvObj.excStr;
                MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose purpose = mvObj.purpose;

                // From dataCalculationActionWorker this method receives rc UNDEF with a non-empty
                // excStr, which leads to the third message below, the one showing errorInfoStr.
                if (rc == MVSinglePlot.MVSinglePlotError.NO_ERROR) return;

                if (rc == MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER)
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!" + "\r\n" +
                        "[ rc = " + rc.ToString() + "]" + "",
                        "Fehler aufgetreten!");
                }
                else if (errorInfoStr.Length == 0)
                {
                    MessageBox.Show("Berechnung [" + purpose.ToString() + "] kehrt mit Fehlercode zurück!" + "\r\n" +
                        "[ rc = " + rc.ToString() + "]" + "",
                        "Fehler aufgetreten!");
                }
                else if (rc != MVSinglePlot.MVSinglePlotError.EXCEPTION)
                {
                    MessageBox.Show("Exception mit Fehler [ rc = " + rc.ToString() + "] aufgetreten!" + "\r\n\r\n" +
                        "[" + errorInfoStr + "]",
                        "Fehler");
                }
                else
                {
                    MessageBox.Show("Exception [ rc = " + rc.ToString() + "] aufgetreten!" + "\r\n\r\n" +
                        "[" + errorInfoStr + "]",
                        "Fehler");
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "");
            }
        }

        #endregion

        // ----------------------------

        private bool getData(out string rc_str)
        {
            rc_str = string.Empty;
            return (rc_str.Length == 0);
        }

        // ----------------------------

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.questionForCancellation()) return;

                // clear and free the lists
                this.localPlotList.Clear();
                // The local copies are dropped before closing; pOrgPlotList is not touched on this
                // path.
                this.localAddFctList?.Clear();

                // Close raises FormClosing, which calls questionForCancellation again; if the form
                // was shown with ShowDialog and DialogResult is still None, the caller receives
                // Cancel.
                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        // ----------------------------
        //
        //  update local plot list
        //
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.questionForCancellation()) return;

                string tmpStr;
                this.getData(out tmpStr);
                if (tmpStr.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" +
                        "\r\n\r\n" + 
                        tmpStr,
                        "Fehler");
                    return;
                }

                // update local data
                this.pOrgPlotList.Clear();
                // The caller's list object is kept and refilled with the local plots themselves,
                // so the caller sees the edited plots in its own list.
                foreach (MVSinglePlot pt in this.localPlotList)
                {
                    this.pOrgPlotList.Add(pt);
                }

                // Since we asign the reference of the plot we have to 
                // ensure now to start with a new plot list
                // otherwise editing anything later on would changed data already choosen
                this.localPlotList.Clear();

                // OK is returned only after an edit dialog confirmed changes; otherwise Close
                // leaves the result at None, which ShowDialog reports as Cancel, although the list
                // was refilled either way.
                if (this.dialogDataChanged)
                {
                    this.DialogResult = DialogResult.OK;
                }
                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }

        // ----------------------------

        private void MVFormPlotDataAndExport_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in the designer, so the form sees F1 and Escape even when a
            // control has focus.
            if (e.KeyCode == Keys.F1)
            {
                // Opens the help file's keyword index at the data-export entry.
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Daten-Export");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape behaves like the cancel button, including its cancellation check.
                this.buttonCancel_Click(sender, (EventArgs)null);
            }
        }

        // ----------------------------

        private void MVFormPlotDataAndExportTable_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Blocks closing by title bar, Escape or button while questionForCancellation
                // returns true.
                if (this.questionForCancellation()) e.Cancel = true;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Releases the designer components; the controls themselves are disposed by the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The four columns added to dataGridView here are removed by the
        /// constructor, both the update and the export button use buttonUpdateOrExport_Click, and
        /// equal minimum and maximum sizes keep the window from being resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.ColPlotName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColVisible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColPlotType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColFctString = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.labelDglName = new System.Windows.Forms.Label();
            this.buttonExport = new System.Windows.Forms.Button();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.buttonDefView = new System.Windows.Forms.Button();
            this.groupBoxSinglestep = new System.Windows.Forms.GroupBox();
            this.checkBoxRungeKutta = new System.Windows.Forms.CheckBox();
            this.checkBoxEulerImproved = new System.Windows.Forms.CheckBox();
            this.checkBoxHeun = new System.Windows.Forms.CheckBox();
            this.checkBoxEuler = new System.Windows.Forms.CheckBox();
            this.groupBoxMultistep = new System.Windows.Forms.GroupBox();
            this.checkBoxMilneSimpson = new System.Windows.Forms.CheckBox();
            this.checkBoxAdamsBashforth = new System.Windows.Forms.CheckBox();
            this.checkBoxMidPoint = new System.Windows.Forms.CheckBox();
            this.groupBoxAddFcts = new System.Windows.Forms.GroupBox();
            this.dataGridViewAddFcts = new System.Windows.Forms.DataGridView();
            this.name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.visible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.checkBoxAddFcts = new System.Windows.Forms.CheckBox();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.labelPlotType = new System.Windows.Forms.Label();
            this.checkBoxLogScale = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxExportHeaderLine = new System.Windows.Forms.CheckBox();
            this.checkBoxdB = new System.Windows.Forms.CheckBox();
            this.numericUpDownDigits = new System.Windows.Forms.NumericUpDown();
            this.labelDigits = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.groupBoxSinglestep.SuspendLayout();
            this.groupBoxMultistep.SuspendLayout();
            this.groupBoxAddFcts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAddFcts)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDigits)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeColumns = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColPlotName,
            this.ColVisible,
            this.ColPlotType,
            this.ColFctString});
            this.dataGridView.GridColor = System.Drawing.SystemColors.ActiveBorder;
            this.dataGridView.Location = new System.Drawing.Point(12, 199);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.dataGridView.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridView.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridView.RowTemplate.Height = 22;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.Size = new System.Drawing.Size(701, 276);
            this.dataGridView.TabIndex = 20;
            // 
            // ColPlotName
            // 
            this.ColPlotName.HeaderText = "Plot";
            this.ColPlotName.MaxInputLength = 128;
            this.ColPlotName.Name = "ColPlotName";
            this.ColPlotName.ReadOnly = true;
            this.ColPlotName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColPlotName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColPlotName.Width = 175;
            // 
            // ColVisible
            // 
            this.ColVisible.HeaderText = "Visible";
            this.ColVisible.Name = "ColVisible";
            this.ColVisible.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ColPlotType
            // 
            this.ColPlotType.HeaderText = "Typ";
            this.ColPlotType.MaxInputLength = 128;
            this.ColPlotType.Name = "ColPlotType";
            this.ColPlotType.ReadOnly = true;
            this.ColPlotType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColPlotType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColPlotType.Width = 120;
            // 
            // ColFctString
            // 
            this.ColFctString.HeaderText = "Funktion";
            this.ColFctString.MaxInputLength = 512;
            this.ColFctString.Name = "ColFctString";
            this.ColFctString.ReadOnly = true;
            this.ColFctString.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColFctString.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColFctString.Width = 300;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(411, 522);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(148, 32);
            this.buttonCancel.TabIndex = 28;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(565, 522);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(148, 32);
            this.buttonOk.TabIndex = 29;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // labelDglName
            // 
            this.labelDglName.AutoSize = true;
            this.labelDglName.Location = new System.Drawing.Point(13, 25);
            this.labelDglName.Name = "labelDglName";
            this.labelDglName.Size = new System.Drawing.Size(59, 13);
            this.labelDglName.TabIndex = 1;
            this.labelDglName.Text = "Plot-Name:";
            // 
            // buttonExport
            // 
            this.buttonExport.Location = new System.Drawing.Point(6, 21);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(97, 32);
            this.buttonExport.TabIndex = 26;
            this.buttonExport.Text = "export...";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonUpdateOrExport_Click);
            // 
            // comboBoxName
            // 
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.Location = new System.Drawing.Point(97, 22);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(224, 21);
            this.comboBoxName.TabIndex = 2;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // buttonDefView
            // 
            this.buttonDefView.Location = new System.Drawing.Point(340, 20);
            this.buttonDefView.Name = "buttonDefView";
            this.buttonDefView.Size = new System.Drawing.Size(128, 23);
            this.buttonDefView.TabIndex = 3;
            this.buttonDefView.Text = "Definition...";
            this.buttonDefView.UseVisualStyleBackColor = true;
            this.buttonDefView.Click += new System.EventHandler(this.buttonDefView_Click);
            // 
            // groupBoxSinglestep
            // 
            this.groupBoxSinglestep.Controls.Add(this.checkBoxRungeKutta);
            this.groupBoxSinglestep.Controls.Add(this.checkBoxEulerImproved);
            this.groupBoxSinglestep.Controls.Add(this.checkBoxHeun);
            this.groupBoxSinglestep.Controls.Add(this.checkBoxEuler);
            this.groupBoxSinglestep.Location = new System.Drawing.Point(12, 62);
            this.groupBoxSinglestep.Name = "groupBoxSinglestep";
            this.groupBoxSinglestep.Size = new System.Drawing.Size(184, 122);
            this.groupBoxSinglestep.TabIndex = 6;
            this.groupBoxSinglestep.TabStop = false;
            this.groupBoxSinglestep.Text = "Einschritt-Verfahren";
            // 
            // checkBoxRungeKutta
            // 
            this.checkBoxRungeKutta.AutoSize = true;
            this.checkBoxRungeKutta.Location = new System.Drawing.Point(6, 89);
            this.checkBoxRungeKutta.Name = "checkBoxRungeKutta";
            this.checkBoxRungeKutta.Size = new System.Drawing.Size(143, 17);
            this.checkBoxRungeKutta.TabIndex = 10;
            this.checkBoxRungeKutta.Text = "klassisches Runge-Kutta";
            this.checkBoxRungeKutta.UseVisualStyleBackColor = true;
            // 
            // checkBoxEulerImproved
            // 
            this.checkBoxEulerImproved.AutoSize = true;
            this.checkBoxEulerImproved.Location = new System.Drawing.Point(6, 43);
            this.checkBoxEulerImproved.Name = "checkBoxEulerImproved";
            this.checkBoxEulerImproved.Size = new System.Drawing.Size(113, 17);
            this.checkBoxEulerImproved.TabIndex = 8;
            this.checkBoxEulerImproved.Text = "verbessertes Euler";
            this.checkBoxEulerImproved.UseVisualStyleBackColor = true;
            // 
            // checkBoxHeun
            // 
            this.checkBoxHeun.AutoSize = true;
            this.checkBoxHeun.Location = new System.Drawing.Point(6, 66);
            this.checkBoxHeun.Name = "checkBoxHeun";
            this.checkBoxHeun.Size = new System.Drawing.Size(52, 17);
            this.checkBoxHeun.TabIndex = 9;
            this.checkBoxHeun.Text = "Heun";
            this.checkBoxHeun.UseVisualStyleBackColor = true;
            // 
            // checkBoxEuler
            // 
            this.checkBoxEuler.AutoSize = true;
            this.checkBoxEuler.Location = new System.Drawing.Point(6, 20);
            this.checkBoxEuler.Name = "checkBoxEuler";
            this.checkBoxEuler.Size = new System.Drawing.Size(136, 17);
            this.checkBoxEuler.TabIndex = 7;
            this.checkBoxEuler.Text = "Eulersches Polygonzug";
            this.checkBoxEuler.UseVisualStyleBackColor = true;
            // 
            // groupBoxMultistep
            // 
            this.groupBoxMultistep.Controls.Add(this.checkBoxMilneSimpson);
            this.groupBoxMultistep.Controls.Add(this.checkBoxAdamsBashforth);
            this.groupBoxMultistep.Controls.Add(this.checkBoxMidPoint);
            this.groupBoxMultistep.Location = new System.Drawing.Point(202, 62);
            this.groupBoxMultistep.Name = "groupBoxMultistep";
            this.groupBoxMultistep.Size = new System.Drawing.Size(177, 122);
            this.groupBoxMultistep.TabIndex = 11;
            this.groupBoxMultistep.TabStop = false;
            this.groupBoxMultistep.Text = "Mehrschritt-Verfahren";
            // 
            // checkBoxMilneSimpson
            // 
            this.checkBoxMilneSimpson.AutoSize = true;
            this.checkBoxMilneSimpson.Location = new System.Drawing.Point(6, 43);
            this.checkBoxMilneSimpson.Name = "checkBoxMilneSimpson";
            this.checkBoxMilneSimpson.Size = new System.Drawing.Size(94, 17);
            this.checkBoxMilneSimpson.TabIndex = 13;
            this.checkBoxMilneSimpson.Text = "Milne-Simpson";
            this.checkBoxMilneSimpson.UseVisualStyleBackColor = true;
            // 
            // checkBoxAdamsBashforth
            // 
            this.checkBoxAdamsBashforth.AutoSize = true;
            this.checkBoxAdamsBashforth.Location = new System.Drawing.Point(6, 66);
            this.checkBoxAdamsBashforth.Name = "checkBoxAdamsBashforth";
            this.checkBoxAdamsBashforth.Size = new System.Drawing.Size(106, 17);
            this.checkBoxAdamsBashforth.TabIndex = 14;
            this.checkBoxAdamsBashforth.Text = "Adams-Bashforth";
            this.checkBoxAdamsBashforth.UseVisualStyleBackColor = true;
            // 
            // checkBoxMidPoint
            // 
            this.checkBoxMidPoint.AutoSize = true;
            this.checkBoxMidPoint.Location = new System.Drawing.Point(6, 20);
            this.checkBoxMidPoint.Name = "checkBoxMidPoint";
            this.checkBoxMidPoint.Size = new System.Drawing.Size(114, 17);
            this.checkBoxMidPoint.TabIndex = 12;
            this.checkBoxMidPoint.Text = "Mittelpunkts-Regel";
            this.checkBoxMidPoint.UseVisualStyleBackColor = true;
            // 
            // groupBoxAddFcts
            // 
            this.groupBoxAddFcts.Controls.Add(this.dataGridViewAddFcts);
            this.groupBoxAddFcts.Controls.Add(this.checkBoxAddFcts);
            this.groupBoxAddFcts.Location = new System.Drawing.Point(385, 62);
            this.groupBoxAddFcts.Name = "groupBoxAddFcts";
            this.groupBoxAddFcts.Size = new System.Drawing.Size(328, 122);
            this.groupBoxAddFcts.TabIndex = 15;
            this.groupBoxAddFcts.TabStop = false;
            this.groupBoxAddFcts.Text = "Zusatzfunktionen";
            // 
            // dataGridViewAddFcts
            // 
            this.dataGridViewAddFcts.AllowUserToAddRows = false;
            this.dataGridViewAddFcts.AllowUserToDeleteRows = false;
            this.dataGridViewAddFcts.AllowUserToResizeColumns = false;
            this.dataGridViewAddFcts.AllowUserToResizeRows = false;
            this.dataGridViewAddFcts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAddFcts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.name,
            this.visible});
            this.dataGridViewAddFcts.GridColor = System.Drawing.SystemColors.ActiveBorder;
            this.dataGridViewAddFcts.Location = new System.Drawing.Point(27, 19);
            this.dataGridViewAddFcts.MultiSelect = false;
            this.dataGridViewAddFcts.Name = "dataGridViewAddFcts";
            this.dataGridViewAddFcts.RowHeadersVisible = false;
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewAddFcts.RowTemplate.Height = 22;
            this.dataGridViewAddFcts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAddFcts.Size = new System.Drawing.Size(295, 94);
            this.dataGridViewAddFcts.TabIndex = 17;
            this.dataGridViewAddFcts.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAddFcts_CellEndEdit);
            this.dataGridViewAddFcts.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dataGridViewAddFcts_MouseDoubleClick);
            // 
            // name
            // 
            this.name.HeaderText = "Name";
            this.name.MaxInputLength = 64;
            this.name.Name = "name";
            this.name.ReadOnly = true;
            this.name.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.name.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.name.Width = 170;
            // 
            // visible
            // 
            this.visible.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.visible.HeaderText = "visible";
            this.visible.Name = "visible";
            this.visible.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // checkBoxAddFcts
            // 
            this.checkBoxAddFcts.AutoSize = true;
            this.checkBoxAddFcts.Location = new System.Drawing.Point(6, 20);
            this.checkBoxAddFcts.MaximumSize = new System.Drawing.Size(60, 0);
            this.checkBoxAddFcts.Name = "checkBoxAddFcts";
            this.checkBoxAddFcts.Size = new System.Drawing.Size(15, 14);
            this.checkBoxAddFcts.TabIndex = 16;
            this.checkBoxAddFcts.UseVisualStyleBackColor = true;
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(12, 522);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(148, 32);
            this.buttonUpdate.TabIndex = 24;
            this.buttonUpdate.Text = "berechnen";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdateOrExport_Click);
            // 
            // labelPlotType
            // 
            this.labelPlotType.AutoSize = true;
            this.labelPlotType.Location = new System.Drawing.Point(474, 25);
            this.labelPlotType.Name = "labelPlotType";
            this.labelPlotType.Size = new System.Drawing.Size(101, 13);
            this.labelPlotType.TabIndex = 4;
            this.labelPlotType.Text = "plotTypeDescription";
            // 
            // checkBoxLogScale
            // 
            this.checkBoxLogScale.AutoSize = true;
            this.checkBoxLogScale.Location = new System.Drawing.Point(626, 24);
            this.checkBoxLogScale.Name = "checkBoxLogScale";
            this.checkBoxLogScale.Size = new System.Drawing.Size(87, 17);
            this.checkBoxLogScale.TabIndex = 5;
            this.checkBoxLogScale.Text = "logarithmisch";
            this.checkBoxLogScale.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxExportHeaderLine);
            this.groupBox1.Controls.Add(this.buttonExport);
            this.groupBox1.Location = new System.Drawing.Point(166, 501);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(200, 60);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Export...";
            // 
            // checkBoxExportHeaderLine
            // 
            this.checkBoxExportHeaderLine.AutoSize = true;
            this.checkBoxExportHeaderLine.Checked = true;
            this.checkBoxExportHeaderLine.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExportHeaderLine.Location = new System.Drawing.Point(109, 30);
            this.checkBoxExportHeaderLine.Name = "checkBoxExportHeaderLine";
            this.checkBoxExportHeaderLine.Size = new System.Drawing.Size(85, 17);
            this.checkBoxExportHeaderLine.TabIndex = 27;
            this.checkBoxExportHeaderLine.Text = "mit Kopfzeile";
            this.checkBoxExportHeaderLine.UseVisualStyleBackColor = true;
            // 
            // checkBoxdB
            // 
            this.checkBoxdB.AutoSize = true;
            this.checkBoxdB.Location = new System.Drawing.Point(115, 490);
            this.checkBoxdB.Name = "checkBoxdB";
            this.checkBoxdB.Size = new System.Drawing.Size(39, 17);
            this.checkBoxdB.TabIndex = 23;
            this.checkBoxdB.Text = "dB";
            this.checkBoxdB.UseVisualStyleBackColor = true;
            // 
            // numericUpDownDigits
            // 
            this.numericUpDownDigits.Location = new System.Drawing.Point(18, 489);
            this.numericUpDownDigits.Maximum = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.numericUpDownDigits.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownDigits.Name = "numericUpDownDigits";
            this.numericUpDownDigits.Size = new System.Drawing.Size(39, 20);
            this.numericUpDownDigits.TabIndex = 21;
            this.numericUpDownDigits.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDownDigits.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // labelDigits
            // 
            this.labelDigits.AutoSize = true;
            this.labelDigits.Location = new System.Drawing.Point(63, 491);
            this.labelDigits.Name = "labelDigits";
            this.labelDigits.Size = new System.Drawing.Size(31, 13);
            this.labelDigits.TabIndex = 22;
            this.labelDigits.Text = "digits";
            // 
            // MVFormPlotDataAndExportTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(725, 581);
            this.Controls.Add(this.labelDigits);
            this.Controls.Add(this.numericUpDownDigits);
            this.Controls.Add(this.checkBoxdB);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.checkBoxLogScale);
            this.Controls.Add(this.labelPlotType);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.groupBoxAddFcts);
            this.Controls.Add(this.groupBoxMultistep);
            this.Controls.Add(this.groupBoxSinglestep);
            this.Controls.Add(this.buttonDefView);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelDglName);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.dataGridView);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(741, 620);
            this.MinimumSize = new System.Drawing.Size(741, 620);
            this.Name = "MVFormPlotDataAndExportTable";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Datenauswertung und -export";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MVFormPlotDataAndExportTable_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormPlotDataAndExport_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.groupBoxSinglestep.ResumeLayout(false);
            this.groupBoxSinglestep.PerformLayout();
            this.groupBoxMultistep.ResumeLayout(false);
            this.groupBoxMultistep.PerformLayout();
            this.groupBoxAddFcts.ResumeLayout(false);
            this.groupBoxAddFcts.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAddFcts)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDigits)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Result table; its columns are created anew by updateDataGridAndExportData for each
        /// calculation.
        /// </summary>
        private DataGridView dataGridView;
        private Button buttonCancel;
        private Button buttonOk;
        private Label labelDglName;
        private Button buttonExport;
        private ComboBox comboBoxName;
        private Button buttonDefView;
        private DataGridViewTextBoxColumn ColPlotName;
        private DataGridViewCheckBoxColumn ColVisible;
        private DataGridViewTextBoxColumn ColPlotType;
        private DataGridViewTextBoxColumn ColFctString;
        private GroupBox groupBoxSinglestep;
        private CheckBox checkBoxRungeKutta;
        private CheckBox checkBoxEulerImproved;
        private CheckBox checkBoxHeun;
        private CheckBox checkBoxEuler;
        private GroupBox groupBoxMultistep;
        private CheckBox checkBoxMilneSimpson;
        private CheckBox checkBoxAdamsBashforth;
        private CheckBox checkBoxMidPoint;
        private GroupBox groupBoxAddFcts;
        private CheckBox checkBoxAddFcts;
        private Button buttonUpdate;
        private Label labelPlotType;
        private CheckBox checkBoxLogScale;
        private GroupBox groupBox1;
        private CheckBox checkBoxExportHeaderLine;
        private DataGridView dataGridViewAddFcts;
        /// <summary>
        /// Columns of dataGridViewAddFcts at indices Const_ColumnAddFctName and
        /// Const_ColumnAddFctVisible.
        /// </summary>
        private DataGridViewTextBoxColumn name;
        private DataGridViewCheckBoxColumn visible;
        private CheckBox checkBoxdB;

        // default number of digits shown
        private const decimal Const_numericalDigitsNr_default = 8.0m;

        /// <summary>
        /// Digit count appended to the display format; designer range 3 to 24, with a start value
        /// of 8 set by the constructor.
        /// </summary>
        private NumericUpDown numericUpDownDigits;
        private Label labelDigits;

        // data passed to and from the calculation task
        private class MVCalculationObjPassed : MVFormGraphics.MVCalculationObjPassed_Base
        {
            /// <summary>
            /// The copy of currentPlot to calculate; together with the inherited mvPlotList it goes
            /// to updateDataGridAndExportData, which picks the table layout from its type.
            /// </summary>
            public MVSinglePlot mvSp;
            /// <summary>
            /// Defaults to true and is overwritten from the header check box before the task
            /// starts.
            /// </summary>
            public bool exportHeaderLine;

            public MVCalculationObjPassed(MVModel pOrgModel, MVSinglePlot pt, MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose purposeParam)
                : base(purposeParam)
            {
                this.mvSp = pt;
                this.exportHeaderLine = true;
                // Calculation parameters are built from the model and a new MVGraphics rather than
                // the model's own graphics; buttonUpdateOrExport_Click then sets their xStyle.
                this.mvCalcParams = new MVSinglePlot.MVCalcParams(pOrgModel, new MVGraphics());
            }
        }
    }
}
