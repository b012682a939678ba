/*
 * Edits named differential-equation systems given by a square matrix A, a column vector rt,
 * per-function orders, start values, a t range and step, solving methods and graphics pages. The
 * model's plots and scalars are copied into local lists, and choosing a name loads one system
 * through fillData into the fields and into the dialog's own A, rt, start-value and method fields.
 * The start-value and matrix steps build the system from the order grid, and their results are
 * accepted only while they still fit those orders. buttonAdd gathers the fields with getDataItem,
 * checks them with validationCheck and stores the system locally. Only buttonOk hands the local
 * plots to the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using MCAnalysis;


namespace RalneMex
{
    /// <summary>
    /// Dialog that edits named systems of linear ODEs: per-function orders, matrix A and vector rt,
    /// start values, the t range and step, and the solving methods. All edits go to local copies
    /// until OK.
    /// </summary>
    public class MVFormDglSystemGew : Form
    {
        /// <summary>
        /// The model supplies the scalar list, the current graphics page name and the graphics
        /// list, and it is passed on to every sub-dialog. The constructor reads it without a null
        /// check, so it must be set.
        /// </summary>
        private MVModel pOrgModel = null;
        /// <summary>
        /// The caller's plot list. buttonOk is the only place that writes to it, by clearing it and
        /// refilling it with the local plots.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList = null;
        /// <summary>
        /// The model's scalar list. The constructor copies it into localScalarList, and neither
        /// this list nor its entries are changed afterwards.
        /// </summary>
        private List<MCScalar> pOrgScalarList = null;

        /// <summary>
        /// The working copies of all plots. Add, delete and the name list act only on this list
        /// until buttonOk moves its entries to the caller.
        /// </summary>
        private List<MVSinglePlot> localPlotList = null;
        /// <summary>
        /// The scalar copies are handed to the calculator dialog and searched by validationCheck
        /// for names that clash with function, derivative or variable names.
        /// </summary>
        private List<MCScalar> localScalarList = null;
        /// <summary>
        /// Set by a successful add or delete. buttonOk reports DialogResult.OK only when this is
        /// true.
        /// </summary>
        private bool dialogDataChanged = false;
        /// <summary>
        /// The additional functions of the loaded system. fillData copies them in and getDataItem
        /// copies them out, but buttonAdd gives a newly named system an empty list instead.
        /// </summary>
        private List<MVAddDglFct> checkedAddFctList = null;
        /// <summary>
        /// The names of the graphics pages the edited system belongs to. It starts with the model's
        /// current page, is replaced by fillData, is handed to the graphics dialog, and is reset to
        /// the current page when buttonAdd creates a new system.
        /// </summary>
        private List<string> checkedGraphicsList = null;

        /// <summary>
        /// Remembers order, start values and pen per function name across edits, so retyping a name
        /// restores what was entered for it.
        /// </summary>
        private List<RalneMexSysGew.RalneMexSysFct> mvMemDglSysFctList = null;
        /// <summary>
        /// The order layout, function by function, that A and rt were built or loaded for.
        /// isMatrixAUpToDate compares the grid's orders with this list position by position.
        /// </summary>
        private List<RalneMexSysGew.RalneMexSysFct> correspondingADglSysFctList = null;
        /// <summary>
        /// The dialog's own system matrix. It is handed to the matrix dialog as this instance, and
        /// getDataItem stores only copies of it, and only while it is current.
        /// </summary>
        private MCMat A = null;
        /// <summary>
        /// The right-hand vector, built with n rows and one column next to A, and kept current or
        /// stale together with A.
        /// </summary>
        private MCMat rt = null;
        /// <summary>
        /// The start values per function, loaded by fillData or confirmed in the start-value
        /// dialog. getOnlyNecessaryDataForInitialConditions takes values and pens from it by
        /// function name and by index.
        /// </summary>
        private List<RalneMexSysGew.RalneMexSysFct> ydStartList = null;

        /// <summary>
        /// The solving methods of the edited system. It is seeded with a copy of the default method
        /// from the options, replaced by fillData, and replaced again only when the methods dialog
        /// returns OK.
        /// </summary>
        private List<RalneMexMethod> mvMethodList = null;
        /// <summary>
        /// Every numeric field and every grid order is parsed through this evaluator, so field
        /// values are resolved against the model's scalars.
        /// </summary>
        private MCExpressionEval mcExpressionEval = null;
        /// <summary>
        /// The main options. The constructor reads only the default method type from them.
        /// </summary>
        private MVOptions mvOpt = null;
        /// <summary>
        /// Column indexes into dataGridViewOrdersN. They must match the order in which
        /// InitializeComponent adds the name, order and visibility columns.
        /// </summary>
        private const int Const_ColumnSysFctName = 0;
        private const int Const_ColumnSysFctOrderN = 1;
        private const int Const_ColumnSysFctVisible = 2;

        /// <summary>
        /// Caps the length of the function-name text box. Applied in the constructor.
        /// </summary>
        private const int Const_greekFunctionsFieldMaxLength = 2048;
        /// <summary>
        /// Allowed step count, checked in validationCheck.
        /// </summary>
        private const int MVSTEPS_MIN = 1;
        private const int MVSTEPS_MAX = 5000;
        /// <summary>
        /// Each function's order must lie in 1..10, and the whole system's order in 1..200.
        /// </summary>
        private const int Const_MinSingleDglOrderN = 1;
        private const int Const_MaxSingleDglOrderN = 10;
        private const int Const_MinSystemOrderN = 1;
        private const int Const_MaxSystemOrderN = 200;

        /// <summary>
        /// The order of steps matters here. The controls come first, then the copies, then the
        /// handler hookup, then the default names and the name list. Selecting a name last raises
        /// comboBoxName_SelectedIndexChanged, and fillData then overwrites the defaults with the
        /// chosen system's data. plotName chooses which system is preselected.
        /// </summary>
        public MVFormDglSystemGew(Object sender, MVModel pOM, List<MVSinglePlot> pOSPL, string plotName = null)
        {
            // Creates every control used below. None of the following lines may run before it.
            this.InitializeComponent();
            // Loads the icon from a resource embedded next to this type's namespace.
            this.Icon = new Icon(this.GetType(), "RalneMex_Icon18.ico");

            // Replaces the designer's name length limit with the one shared with the main form.
            this.comboBoxName.MaxLength = MVFormMain.Const_ComboBoxName_MaxLength;
            this.pOrgModel = pOM;
            this.pOrgPlotList = pOSPL;
            // Holds a reference to the model's own list. The copies are made just below.
            this.pOrgScalarList = this.pOrgModel.mcScalarList;
            this.localPlotList = new List<MVSinglePlot>();
            this.localScalarList = new List<MCScalar>();
            this.dialogDataChanged = false;

            // Field expressions are evaluated against the model's scalar list, not the local
            // copies.
            this.mcExpressionEval = new MCExpressionEval(this.pOrgModel.mcScalarList, null, null);

            this.mvOpt = MVOptions.getMainOptionElement();

            // The dialog works on copies of the scalars and plots. Only buttonOk hands plots back,
            // and the scalar copies are never written back.
            if (this.pOrgScalarList != null)
            {
                foreach (MCScalar sc in this.pOrgScalarList)
                {
                    this.localScalarList.Add(sc.getCopy());
                }
            }
            if (this.pOrgPlotList != null)
            {
                foreach (MVSinglePlot pl in this.pOrgPlotList)
                {
                    this.localPlotList.Add(pl.getCopy());
                }
            }
            // Sets the fixed height of the single-line name box.
            this.textBoxFunctionsYGreek.Height = 21;
            // Overrides the designer's 32767, since this runs after InitializeComponent.
            this.textBoxFunctionsYGreek.MaxLength = Const_greekFunctionsFieldMaxLength;
            // Subscribed before the default names are set below, so that assignment also goes
            // through this handler and fills the grid.
            this.textBoxFunctionsYGreek.textBox.TextChanged += new System.EventHandler(textBoxYsGreek_TextChanged);

            // The variable name box gets the same height and a 16-character limit.
            this.textBoxVariableTGreek.Height = 21;
            this.textBoxVariableTGreek.MaxLength = 16;

            this.checkedAddFctList = new List<MVAddDglFct>();
            this.checkedGraphicsList = new List<string>();
            // A system starts on the current graphics page until fillData or the graphics dialog
            // changes this.
            this.checkedGraphicsList.Add(this.pOrgModel.mvGraphics.name);

            this.mvMemDglSysFctList = new List<RalneMexSysGew.RalneMexSysFct>();
            this.correspondingADglSysFctList = new List<RalneMexSysGew.RalneMexSysFct>();
            this.ydStartList = new List<RalneMexSysGew.RalneMexSysFct>();
            // mvMethodList always exists, even when the default method is not found below, so the
            // methods dialog and getDataItem can iterate it.
            this.mvMethodList = new List<RalneMexMethod>();
            // When the option's method type is not in the global list, mvMethodList stays empty.
            RalneMexMethod mvMethod = MVVarious.ralneMexMethodList.Find(x => x.mvMethodType == this.mvOpt.ralneMexSysMethodType);
            // With a match, the list holds exactly one method, and that one is a copy, so the
            // global list is not edited through it.
            if (mvMethod != null)
            {
                this.mvMethodList.Add(mvMethod.getCopy());
            }

            // The name list must be filled before a name can be selected below.
            this.updateComboBoxName();
            // Defaults used when no system is loaded. The function names produce two grid rows,
            // each with an empty order and the visible box ticked, because the memory list is
            // still empty.
            this.textBoxVariableTGreek.Text = "t";
            this.textBoxFunctionsYGreek.Text = "x1 x2";

            //option Name
            if (this.comboBoxName.Items.Count > 0)
            {
                if (plotName != null && plotName.Length > 0)
                {
                    // When plotName is found among the items, this selection raises
                    // SelectedIndexChanged, and that handler loads the system.
                    this.comboBoxName.SelectedItem = plotName;
                }
                else if (String.Compare(this.comboBoxName.Items[0].ToString(), "--------------------") != 0)
                {
                    // Index 0 is the separator when no system is on the current graphics page;
                    // then the first system of another page is selected.
                    this.comboBoxName.SelectedIndex = 0;
                }
                else if (this.comboBoxName.Items.Count > 1)
                {
                    this.comboBoxName.SelectedIndex = 1;
                }
            }
            // Styles the grid's headers through the shared helper once the columns exist.
            this.setDataGridsHeaderStyles(this.dataGridViewOrdersN);
        }

        /// <summary>
        /// Routes every caught exception in this dialog to the shared message box, with an optional
        /// leading text.
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }
        /// <summary>
        /// Forwards to the shared header styling so that this grid looks like the other grids.
        /// </summary>
        private void setDataGridsHeaderStyles(DataGridView dataGridView)
        {
            MVVarious.setDataGridsHeaderStyles(dataGridView);
        }

        /// <summary>
        /// Lists systems on the current graphics page first, then a separator, then systems on
        /// other pages.
        /// </summary>
        private void updateComboBoxName()
        {
            // The current selection must be read before Clear, because clearing the items drops
            // it.
            string selString = (string)this.comboBoxName.SelectedItem;
            this.comboBoxName.Items.Clear();
            foreach (MVSinglePlot pl in this.localPlotList)
            {
                // Only systems of this kind are listed. Other plot types in localPlotList are
                // skipped in both passes.
                if (pl.isDglSysGew() && pl.mvGraphicNamesList.Contains(this.pOrgModel.mvGraphics.name))
                {
                    this.comboBoxName.Items.Add(pl.name);
                }
            }
            // Its text must match the separator comparisons in the constructor and in
            // comboBoxName_SelectedIndexChanged.
            this.comboBoxName.Items.Add("--------------------");
            foreach (MVSinglePlot pl in this.localPlotList)
            {
                if (pl.isDglSysGew() && !pl.mvGraphicNamesList.Contains(this.pOrgModel.mvGraphics.name))
                {
                    this.comboBoxName.Items.Add(pl.name);
                }
            }
            // Restores the previous selection by value after the items were rebuilt.
            this.comboBoxName.SelectedItem = selString;
        }

        /// <summary>
        /// Shows the sum of the grid's order column for display only.
        /// getOnlyNecessaryDataForInitialConditions parses and checks the orders again by itself.
        /// </summary>
        private void updateTextBoxNthOrder()
        {
            int orderN = 0;
            // Rows are summed in grid order, and the result is replaced on every call, so no stale
            // sum remains.
            foreach (DataGridViewRow row in this.dataGridViewOrdersN.Rows)
            {
                double tmpVal;
                MVExpression.getDoubleFromStringWithErrorCode((string)row.Cells[Const_ColumnSysFctOrderN].Value, out tmpVal, this.mcExpressionEval);
                // Sums the order column, each value truncated to int. Example: orders 2 and 3 show
                // 5.
                orderN += (int)tmpVal;
            }
            this.textBoxOrderN.Text = orderN.ToString();
        }

        /// <summary>
        /// With no names in the text the grid keeps its old rows. Otherwise it is rebuilt from the
        /// names, restoring each order and visibility from mvMemDglSysFctList. Unknown names get an
        /// empty order and are visible.
        /// </summary>
        private void updateDataGridViewOrdersN(string inStr)
        {
            // Names are the matches of rxUserSymbol, so any characters between matches act only as
            // separators.
            MatchCollection mColl = MVExpression.rxUserSymbol.Matches(inStr);
            if (mColl.Count < 1) { return; }
            // The rebuild keeps only what the memory list holds. An order that was rejected in
            // CellEndEdit, or never entered, comes back empty, and the visibility column shows the
            // stored setting.
            this.dataGridViewOrdersN.Rows.Clear();
            for (int i = 0; i < mColl.Count; i++)
            {
                // When a name appears twice in the text, both rows are filled from the same memory
                // entry.
                RalneMexSysGew.RalneMexSysFct tmpDglSysFct = this.mvMemDglSysFctList.Find(x => String.Compare(x.name, mColl[i].Value) == 0);
                this.dataGridViewOrdersN.Rows.Add(mColl[i].Value, tmpDglSysFct?.nth_order.ToString() ?? string.Empty, tmpDglSysFct == null || tmpDglSysFct.visibleInCoordSys == RalneMexSysGew.RalneMexSysFct.RalneMexSysGewCoordSys.LEFT);
            }
            // Refreshes the displayed total so it matches the new rows.
            this.updateTextBoxNthOrder();
        }

        /// <summary>
        /// Loads a stored system into the fields. Everything it takes from the system is copied, so
        /// editing the fields never changes the plot in localPlotList until buttonAdd writes it
        /// back.
        /// </summary>
        private void fillData(RalneMexSysGew ralneMexSysDef)
        {
            string tmpYs = string.Empty;
            // Clearing the text first makes the handler see no names, which leaves the grid alone.
            // The full list is set once at the end.
            this.textBoxFunctionsYGreek.Text = tmpYs;
            // Both lists are refilled from the loaded system, so the start values and the matrix
            // layout belong to that system.
            this.ydStartList.Clear();
            this.correspondingADglSysFctList.Clear();
            if (ralneMexSysDef.ralneMexSysFctList != null)
            {
                foreach (RalneMexSysGew.RalneMexSysFct sysFct in ralneMexSysDef.ralneMexSysFctList)
                {
                    tmpYs += sysFct.name + " ";
                    this.ydStartList.Add(sysFct.getCopy());
                    // Recording the stored layout makes the loaded A and rt count as current in
                    // isMatrixAUpToDate, as long as the orders are not changed.
                    this.correspondingADglSysFctList.Add(sysFct.getCopy());
                    // mvMemDglSysFctList is updated before the text is set below, so the grid
                    // rebuilt by the TextChanged handler shows the loaded orders.
                    var memSysFct = this.mvMemDglSysFctList.Find(x => String.Compare(x.name, sysFct.name) == 0);
                    if (memSysFct == null)
                    {
                        this.mvMemDglSysFctList.Add(sysFct.getCopy());
                    }
                    else
                    {
                        sysFct.copyTo(memSysFct);
                    }
                }
            }
            // tmpYs ends in a space; names are taken by regex matches, so the space adds no empty
            // name.
            this.textBoxFunctionsYGreek.Text = tmpYs;
            this.textBoxVariableTGreek.Text = ralneMexSysDef.variable;
            // A system stored without A or rt leaves these fields null, and isMatrixAUpToDate
            // treats null as stale.
            this.A = ralneMexSysDef.A?.getCopy();
            this.rt = ralneMexSysDef.rt?.getCopy();

            this.textBox_xmin.Text = MVExpression.getValueString(ralneMexSysDef.xmin);
            this.textBox_xmax.Text = MVExpression.getValueString(ralneMexSysDef.xmax);
            this.textBox_h.Text = MVExpression.getValueString(ralneMexSysDef.h);
            this.textBox_x0.Text = MVExpression.getValueString(ralneMexSysDef.x0);
            // Overwrites the sum that the TextChanged handler has just shown with the system's
            // stored order.
            this.textBoxOrderN.Text = MVExpression.getValueString(ralneMexSysDef.nth_order);

            this.checkBoxVisible.Checked = ralneMexSysDef.visible;
            this.checkedAddFctList = new List<MVAddDglFct>();
            // The loaded system's mvAddFctList must not be null, since foreach over null throws.
            foreach (MVAddDglFct mvAdd in ralneMexSysDef.mvAddFctList)
            {
                this.checkedAddFctList.Add((MVAddDglFct)mvAdd.getCopy());
            }
            // A new list is made, so later changes to the page names do not reach the stored
            // system.
            this.checkedGraphicsList = new List<string>(ralneMexSysDef.mvGraphicNamesList);

            this.mvMethodList = new List<RalneMexMethod>();
            foreach (RalneMexMethod mvMeth in ralneMexSysDef.mvMethodList)
            {
                this.mvMethodList.Add(mvMeth.getCopy());
            }
        }
        /// <summary>
        /// Fires on every selection change, including the one made by updateComboBoxName and the
        /// constructor.
        /// </summary>
        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A null selection becomes an empty name, which matches no plot.
                string tmpStr = this.comboBoxName.SelectedItem?.ToString() ?? string.Empty;
                // The isDglSysGew check in the predicate makes the cast safe; a plot of another
                // type with the same name gives null.
                RalneMexSysGew ralneMexSysGew = (RalneMexSysGew)(this.localPlotList.Find(x => String.Compare(x.name, tmpStr) == 0 && x.isDglSysGew()));
                if (ralneMexSysGew != null)
                {
                    this.fillData(ralneMexSysGew);
                }
                else if (String.Compare(tmpStr, "--------------------") != 0)
                {
                    // Reached when the selected name has no plot of this kind. Choosing the
                    // separator shows nothing.
                    MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Checks an edited order and, when it is valid, records it by function name so it survives
        /// later rebuilds of the grid.
        /// </summary>
        private void dataGridViewOrdersN_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {//DataGridView - CellEndEdit Event
            try
            {
                // Only the order column is handled; the name column is read-only.
                if (e.ColumnIndex != Const_ColumnSysFctOrderN)
                {
                    return;
                }
                string warningMessages = string.Empty;

                MVExpression.RCDouble rCode;
                DataGridViewRow dgRow = this.dataGridViewOrdersN.Rows[e.RowIndex];
                // The name comes from the read-only column of the same row.
                string sysFctName = (string)dgRow.Cells[Const_ColumnSysFctName].Value ?? string.Empty;
                string cellNValue = (string)dgRow.Cells[e.ColumnIndex].Value ?? string.Empty;
                double doubleN;
                // A fractional order passes the range check and is truncated by the cast below, so
                // 2.7 becomes 2.
                if ((rCode = MVExpression.getDoubleFromStringWithErrorCode(cellNValue, out doubleN, this.mcExpressionEval)) != MVExpression.RCDouble.OK)
                {
                    warningMessages += "- Die Ordnung der Dgl.-Funktion [" + sysFctName + "] [" + cellNValue + "] ist nicht lesbar! \t- ErrorCode [" + rCode.ToString() + "]\r\n";
                }
                else if (doubleN < Const_MinSingleDglOrderN || doubleN > Const_MaxSingleDglOrderN)
                {
                    warningMessages += "- Die Ordnung der Dgl.-Funktion [" + sysFctName + "] ist nicht im gültigen Bereich [" + Const_MinSingleDglOrderN.ToString() + ", " + Const_MaxSingleDglOrderN.ToString() + "]!\r\n";
                }
                else
                {
                    RalneMexSysGew.RalneMexSysFct sysFct = this.mvMemDglSysFctList.Find(x => String.Compare(x.name, sysFctName) == 0);
                    if (sysFct == null)
                    {
                        sysFct = new RalneMexSysGew.RalneMexSysFct(sysFctName);
                        this.mvMemDglSysFctList.Add(sysFct);
                    }
                    // Valid orders go into the memory list at once, so they survive a rebuild of
                    // the grid.
                    sysFct.resizeOrder((int)doubleN);
                }
                // On an error the cell is set to the minimum order, but the memory list keeps
                // whatever order it held before for this name.
                if (warningMessages.Length > 0)
                {
                    warningMessages += "\r\nDer Wert des Feldes wird auf [" + Const_MinSingleDglOrderN.ToString() + "] zurückgesetzt!\r\n";
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + warningMessages, "Fehler");
                    dgRow.Cells[e.ColumnIndex].Value = Const_MinSingleDglOrderN.ToString();
                }
                // Runs after both outcomes, so the total also reflects a reset cell.
                this.updateTextBoxNthOrder();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Provides the calculator with a one-element plot list, so it has a name, a variable and a
        /// start of the range.
        /// </summary>
        private MVFctDefinition getOnlyNecessaryDataForCalculator()
        {
            // Minimal definition for the calculator. The name falls back to "tmp" and the variable
            // to "x" when empty, and t_min is read if parsable.
            MVFctDefinition fctDef = new MVFctDefinition();
            //name
            fctDef.name = (MVExpression.getPreparedPlotNameString(this.comboBoxName.Text).Length > 0) ? MVExpression.getPreparedPlotNameString(this.comboBoxName.Text) : "tmp";
            // The calculator gets no function text for the system.
            fctDef.mcFct.fctStr = string.Empty;
            //variable
            fctDef.variable = (MVExpression.getPreparedNameString(this.textBoxVariableTGreek.Text).Length > 0) ? MVExpression.getPreparedNameString(this.textBoxVariableTGreek.Text) : "x";
            //xmin
            MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out fctDef.xmin, this.mcExpressionEval);
            return fctDef;
        }
        /// <summary>
        /// Collects the typed function names for the methods dialog. Names that are not known yet
        /// get a new entry in mvMemDglSysFctList, so this call also grows the memory list.
        /// </summary>
        private RalneMexSysGew getOnlyNecessaryDataForMethods()
        {
            RalneMexSysGew tmpRalneMexSysGew = new RalneMexSysGew();
            //name
            tmpRalneMexSysGew.name = (MVExpression.getPreparedPlotNameString(this.comboBoxName.Text).Length > 0) ? MVExpression.getPreparedPlotNameString(this.comboBoxName.Text) : "tmp";
            //variable
            tmpRalneMexSysGew.variable = (MVExpression.getPreparedNameString(this.textBoxVariableTGreek.Text).Length > 0) ? MVExpression.getPreparedNameString(this.textBoxVariableTGreek.Text) : "x";

            MatchCollection mColl = MVExpression.rxUserSymbol.Matches(this.textBoxFunctionsYGreek.Text);
            // No t range, step, matrix or start values are set; only the name, the variable and
            // the functions are filled.
            if (mColl.Count < 1) { return null; }
            for (int i = 0; i < mColl.Count; i++)
            {
                RalneMexSysGew.RalneMexSysFct sysFct = this.mvMemDglSysFctList.Find(x => String.Compare(x.name, mColl[i].Value) == 0);
                if (sysFct == null)
                {
                    sysFct = new RalneMexSysGew.RalneMexSysFct(mColl[i].Value);
                    this.mvMemDglSysFctList.Add(sysFct);
                }
                // The entries are shared with the memory list, so changes the methods dialog makes
                // to them also reach mvMemDglSysFctList.
                tmpRalneMexSysGew.ralneMexSysFctList.Add(sysFct);
            }
            return tmpRalneMexSysGew;
        }
        /// <summary>
        /// Returns the first unused color and dash pair. Example: if Blue and Green are already
        /// used with solid lines, the result is Red and solid.
        /// </summary>
        private MVPen getNewPen(List<RalneMexSysGew.RalneMexSysFct> sysFctList)
        {
            bool found = false;
            MVPen tmpPen = new MVPen();
            string[] plotColors = { "Blue", "Green", "Red", "LightBlue", "LightGreen", "OrangeRed", "DarkGray" };
            DashStyle[] plotStyle = { DashStyle.Solid, DashStyle.Dash, DashStyle.Dot };
            // Tries the 7 colors with solid lines first, then dashed, then dotted, 21 pairs in
            // all. If every pair is taken, the returned pen keeps MVPen's defaults.
            for (int i = 0; i < plotStyle.Length && !found; i++)
            {
                for (int j = 0; j < plotColors.Length && !found; j++)
                {
                    // Color names are compared as plain, case-sensitive strings.
                    if (sysFctList.Find(x => String.Compare(x.mvPen.color, plotColors[j]) == 0 && x.mvPen.dashStyle == plotStyle[i]) == null)
                    {
                        tmpPen.color = plotColors[j];
                        tmpPen.dashStyle = plotStyle[i];
                        // Every pen it finds is linear with width 1, and only color and dash style
                        // vary.
                        tmpPen.curveStyle = MVPen.MVCurveStyle.MVLINEAR;
                        tmpPen.width = 1f;
                        found = true;
                        break;
                    }
                }
            }
            return tmpPen;
        }
        /// <summary>
        /// Builds a system from the grid rows, with start values sized to each order. Returns false
        /// with the messages in rc_Str. Used before the start-value dialog, before A is built, and
        /// when collecting the whole item.
        /// </summary>
        private bool getOnlyNecessaryDataForInitialConditions(out RalneMexSysGew cp, out string rc_Str)
        {
            rc_Str = string.Empty;
            cp = new RalneMexSysGew();
            foreach (DataGridViewRow row in this.dataGridViewOrdersN.Rows)
            {
                //Precheck
                string sysFctName = (string)row.Cells[Const_ColumnSysFctName].Value;
                MVExpression.RCDouble rCode;
                double doubleN;
                if ((rCode = MVExpression.getDoubleFromStringWithErrorCode((string)row.Cells[Const_ColumnSysFctOrderN].Value, out doubleN, this.mcExpressionEval)) != MVExpression.RCDouble.OK)
                {
                    // Collects one line per faulty row without stopping.
                    rc_Str += "- Ordnung von " + sysFctName + ". \t- ErrorCode [" + rCode.ToString() + "]\r\n";
                }
                else if ((int)doubleN < Const_MinSingleDglOrderN || (int)doubleN > Const_MaxSingleDglOrderN)
                {
                    rc_Str += "- Die Ordnung der Dgl. [" + sysFctName + "] ist nicht im gültigen Bereich [" + Const_MinSingleDglOrderN.ToString() + ", " + Const_MaxSingleDglOrderN + "]!\r\n";
                }
            }
            // The second pass runs only when every row passed the first, so all row errors are
            // reported together rather than one at a time.
            if (rc_Str.Length == 0)
            {
                int i = 0;
                foreach (DataGridViewRow row in this.dataGridViewOrdersN.Rows)
                {
                    // The row's name cell becomes the function name, and the start values are then
                    // attached to it.
                    RalneMexSysGew.RalneMexSysFct sysFct = new RalneMexSysGew.RalneMexSysFct((string)row.Cells[Const_ColumnSysFctName].Value);
                    double doubleN;
                    MVExpression.RCDouble rCode;
                    // The same parse as in the first pass. It cannot fail here unless the
                    // evaluator's result changes in between.
                    if ((rCode = MVExpression.getDoubleFromStringWithErrorCode((string)row.Cells[Const_ColumnSysFctOrderN].Value, out doubleN, this.mcExpressionEval)) != MVExpression.RCDouble.OK)
                    {
                        rc_Str += "- Ordnung von " + sysFct.name + ". \t- ErrorCode [" + rCode.ToString() + "]\r\n";
                        break;
                    }
                    // Each function gets as many start values as its order. Values already entered
                    // are kept by index and the rest start as empty real scalars. Example: raising
                    // an order from 2 to 3 keeps y0[0] and y0[1] and adds an empty y0[2].
                    sysFct.y0 = new MCScalar[(int)doubleN];
                    RalneMexSysGew.RalneMexSysFct mvFct = this.ydStartList.Find(x => string.Compare(x.name, sysFct.name) == 0);
                    for (int j = 0; j < sysFct.y0.Length; j++)
                    {
                        if (mvFct != null && j < mvFct.y0.Length)
                        {
                            // Only the numeric value of the stored start value is carried over;
                            // the scalar itself is rebuilt under the derivative name for index j.
                            sysFct.y0[j] = new MCScalar(sysFct.getDiff_N_name(j), mvFct.y0[j].d_value, MCScalar.MCScalarType.INTERMEDIATE);
                        }
                        else
                        {
                            sysFct.y0[j] = new MCScalar(sysFct.getDiff_N_name(j), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                        }
                        // i counts start values across all functions, that is the running system
                        // order. Passing Const_MaxSystemOrderN ends both loops after the current
                        // function has been added.
                        i++;
                        // Example: twenty-one functions of order 10 reach value 201 in the last
                        // function, and the error ends the build.
                        if (i > Const_MaxSystemOrderN)
                        {
                            rc_Str += "- Die Ordnung des Dgl.-Systems ist nicht im gültigen Bereich [" + Const_MinSystemOrderN.ToString() + ", " + Const_MaxSystemOrderN.ToString() + "]!\r\n";
                            break;
                        }
                    }
                    // The visible cell holds a bool because updateDataGridViewOrdersN always
                    // writes one.
                    sysFct.visibleInCoordSys = ((bool)row.Cells[Const_ColumnSysFctVisible].Value) ? RalneMexSysGew.RalneMexSysFct.RalneMexSysGewCoordSys.LEFT : RalneMexSysGew.RalneMexSysFct.RalneMexSysGewCoordSys.NONE;
                    // Keeps the pen stored with the start values; otherwise picks a color/style
                    // pair not yet used by the functions built so far.
                    sysFct.mvPen = mvFct?.mvPen ?? this.getNewPen(cp.ralneMexSysFctList);
                    // The legend is cleared for every function built here.
                    sysFct.mvLegend = null;
                    cp.ralneMexSysFctList.Add(sysFct);

                    // Ends the row loop after the order-limit error, so the returned system is
                    // incomplete and the result is false.
                    if (rc_Str.Length > 0)
                    {
                        break;
                    }
                }
            }
            return rc_Str.Length == 0;
        }


        /// <summary>
        /// Rebuilds the order grid whenever the function names change, including changes made in
        /// code by fillData and the constructor.
        /// </summary>
        private void textBoxYsGreek_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.updateDataGridViewOrdersN(this.textBoxFunctionsYGreek.Text);
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Handles the text changes of t_min, t_max, h and t0, and shows the resulting step count.
        /// </summary>
        private void textBoxXMinXMaxHOrX0_TextChanged(object sender, EventArgs e)
        {//TextChanged
            try
            {
                // Cleared first so a stale step count disappears while any of the four fields is
                // unreadable.
                this.textBoxSteps.Text = string.Empty;
                //calculate steps
                RalneMexSysGew ralneMexSysGew = new RalneMexSysGew();
                // Any unreadable field stops here and leaves the step box empty.
                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out ralneMexSysGew.xmin, this.mcExpressionEval) != MVExpression.RCDouble.OK) { return; }
                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmax.Text, out ralneMexSysGew.xmax, this.mcExpressionEval) != MVExpression.RCDouble.OK) { return; }
                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_h.Text, out ralneMexSysGew.h, this.mcExpressionEval) != MVExpression.RCDouble.OK) { return; }
                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out ralneMexSysGew.x0, this.mcExpressionEval) != MVExpression.RCDouble.OK) { return; }
                // steps is derived by RalneMexSysGew from xmin, xmax, h and x0.
                this.textBoxSteps.Text = ralneMexSysGew.steps.ToString();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Builds the system from the grid and reports whether A and rt still fit it. Example: a
        /// stored layout of orders 2 and 3 against a grid of 3 and 2 has equal counts, but the
        /// first order differs, so the result is false.
        /// </summary>
        private bool isMatrixAUpToDate(out RalneMexSysGew ralneMexSysDef, out string rc_Str)
        {
            // A non-empty rc_Str means the input itself is invalid. False with an empty rc_Str
            // means the input is valid but A or rt must be rebuilt. Callers rely on this
            // distinction.
            if (!this.getOnlyNecessaryDataForInitialConditions(out ralneMexSysDef, out rc_Str))
            {
                rc_Str = "Es müssen vorher einige Datenfelder korrekt eingegeben werden! Dazu gehören die einzelnen Funktionsnamen und die Ordnungen der einzelnen Dgl.-Funktionen.\r\n\r\n" + rc_Str;
                return false;
            }
            // A and rt count as current only while the number of functions and each order,
            // position by position, match the layout recorded when A was built. Names are not
            // compared, so renaming a function keeps A.
            if (this.correspondingADglSysFctList.Count != ralneMexSysDef.ralneMexSysFctList.Count)
            {
                return false;
            }
            for (int i = 0; i < this.correspondingADglSysFctList.Count; i++)
            {
                if (this.correspondingADglSysFctList[i].nth_order != ralneMexSysDef.ralneMexSysFctList[i].nth_order)
                {
                    return false;
                }
            }
            // This is the system's total order, the dimension A and rt must have.
            int n = ralneMexSysDef.nth_order;
            // A must be square and rt a column vector, both with n rows.
            if (this.A == null || !this.A.isQuadratic() || this.A.rows != n || this.rt == null || !this.rt.isVector() || this.rt.rows != n)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Opens the matrix dialog. Stale or missing matrices are replaced first by an n by n A and
        /// an n by 1 rt, with ones set where the companion form requires them.
        /// </summary>
        private void buttonMatrixA_Click(object sender, EventArgs e)
        {
            try
            {
                RalneMexSysGew ralneMexSysDef;
                string rc_Str;
                // When A is current the existing matrices are opened unchanged; otherwise new
                // empty ones replace them and earlier entries are lost.
                if (!this.isMatrixAUpToDate(out ralneMexSysDef, out rc_Str))
                {
                    if (rc_Str.Length > 0)
                    {
                        MessageBox.Show(rc_Str, "Hinweis!", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                        return;
                    }
                    int n = ralneMexSysDef.nth_order;
                    // Both matrices start empty apart from the ones written below.
                    this.A = new MCMat("A", n, n, false);
                    MCMat.emptyFill(this.A);
                    this.rt = new MCMat("rt", n, 1, false);
                    MCMat.emptyFill(this.rt);
                    // The layout is recorded anew while the matrix is filled, one function at a
                    // time.
                    this.correspondingADglSysFctList.Clear();
                    int j = 0;
                    foreach (RalneMexSysGew.RalneMexSysFct sysFct in ralneMexSysDef.ralneMexSysFctList)
                    {
                        // A block of order m contains m minus 1 ones, so a first-order function
                        // adds none.
                        for (int i = 0; i < sysFct.nth_order - 1; i++)
                        {
                            // Stops before writing outside the n x n matrix when the orders in the
                            // list reach beyond n.
                            if (j + i + 1 >= n)
                            {
                                rc_Str = "Es wurde ein Datenfehler festgestellt! Prüfen Sie die Eingaben zu den Funktionen und deren einzelnen Ordnungen!\r\n\r\n"
                                        + "Die Gesamtordnung wurde mit [" + n.ToString() + "] berechnet!";
                                MessageBox.Show(rc_Str, "Hinweis!", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                                return;
                            }
                            // Builds the companion form for each function block. Inside a block of
                            // order m starting at row j, row j+i gets a 1 in column j+i+1, so each
                            // state's derivative is the next state. The last row of every block
                            // stays empty for the user to fill. Example: orders 2 and 3 with n = 5
                            // put ones at (0,1), (2,3) and (3,4).
                            this.A.m[j + i, j + i + 1].d_value = 1.0;
                        }
                        // Moves to the first row of the next function's block.
                        j += sysFct.nth_order;
                        // Records the order layout A was built for; isMatrixAUpToDate compares
                        // against this list.
                        this.correspondingADglSysFctList.Add(sysFct.getCopy());
                    }
                }
                // The raw text of the variable box is used here, not the prepared name.
                ralneMexSysDef.variable = this.textBoxVariableTGreek.Text;
                // Passes the dialog's own A and rt, not copies.
                MVFormDglSystemGewAypr formMatrixA = new MVFormDglSystemGewAypr(this, this.pOrgModel, ralneMexSysDef, this.A, this.rt);
                formMatrixA.ShowDialog();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }        
        /// <summary>
        /// Opens the calculator on the local scalar copies, with a minimal definition built from
        /// the current fields.
        /// </summary>
        private void buttonCalculator_Click(object sender, EventArgs e)
        {
            try
            {
                MVFctDefinition mvFctDef = this.getOnlyNecessaryDataForCalculator();

                List<MVSinglePlot> spl = new List<MVSinglePlot>();
                spl.Add(mvFctDef);
                using MVFormCalculator form_frmCalc = new MVFormCalculator(this, this.pOrgModel, this.localScalarList, spl);
                form_frmCalc.ShowDialog();
                // The temporary list exists only for the calculator call and is emptied
                // afterwards.
                spl.Clear();
                spl = null;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben! Ein Fehler ist aufgetreten!");
            }
        }
        private void buttonGraphics_Click(object sender, EventArgs e)
        {
            try
            {
                // The prepared name from the combo text identifies the system for the graphics
                // dialog, even when that system is not yet stored.
                string plotName = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);
                using MVFormPlotGraphics formGlob = new MVFormPlotGraphics(this.pOrgModel.mvGraphicsList, plotName, this.checkedGraphicsList);
                formGlob.ShowDialog();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Opens the methods dialog with the current method list and the typed functions.
        /// </summary>
        private void buttonMethods_Click(object sender, EventArgs e)
        {
            try
            {
                // Returns null when no function names are typed. The system holds the memory
                // entries themselves, not copies.
                RalneMexSysGew ralneMexSysGewForSpecCount = this.getOnlyNecessaryDataForMethods();
                MVFormDglGewVerfahren dlgDglNMeth = new MVFormDglGewVerfahren(this.pOrgModel, ralneMexSysGewForSpecCount, this.mvMethodList);
                if (dlgDglNMeth.ShowDialog() == DialogResult.OK)
                {
                    // The method list is taken from the system passed to the sub-dialog, and only
                    // on OK.
                    this.mvMethodList = ralneMexSysGewForSpecCount.mvMethodList;
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Builds the system from the grid, hands its start values as one flat array to the
        /// start-value dialog, and splits them back per function on OK.
        /// </summary>
        private void buttonInitialConditions_Click(object sender, EventArgs e)
        {//Buttin - Click
            try
            {
                RalneMexSysGew ralneMexSysGew;
                string rc_Str;
                if (!this.getOnlyNecessaryDataForInitialConditions(out ralneMexSysGew, out rc_Str))
                {
                    rc_Str = "Zur Eingabe der Anfangsbedingungen: Es müssen vorher einige Datenfelder korrekt eingegeben werden! Dazu gehören die einzelnen Funktionsnamen und die Ordnungen der einzelnen Dgl.-Funktionen.\r\n\n" + rc_Str;
                    MessageBox.Show(rc_Str, "Hinweis!", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }

                // Flattens the start values of all functions into one array in function order. The
                // write-back after OK must walk the functions in the same order. Example: orders 2
                // and 3 fill slots 0–1 for the first function and 2–4 for the second.
                MCScalar[] tmpYValues = new MCScalar[ralneMexSysGew.nth_order];
                int k = 0;
                foreach (RalneMexSysGew.RalneMexSysFct sysFct in ralneMexSysGew.ralneMexSysFctList)
                {
                    // Guards against a total order smaller than the number of functions, which
                    // would leave no slot for a function.
                    if (k >= tmpYValues.Length)
                    {
                        MessageBox.Show("Fehler in der Initialisierung und Zuweisung der Anfangsbedingungen!\r\nEs ist eine Unstimmigkeit in den Daten augetreten!\r\n"
                                       + "Array-Länge (und damit Ordnung n): [" + tmpYValues.Length.ToString() + "]", "Datenfehler!", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                        return;
                    }
                    for (int j = 0; j < sysFct.nth_order; j++)
                    {
                        tmpYValues[k++] = new MCScalar(sysFct.y0[j]);
                    }
                }

                // Label for the start point. Variable t with t0 = 0 gives "t=0". An empty variable
                // gives "t=" plus t0, and an unreadable t0 gives the variable name followed by
                // "0".
                string setText = string.Empty;
                string tmpVarName = MVExpression.getPreparedNameString(this.textBoxVariableTGreek.Text);
                string x0 = string.Empty;
                double x0_d;
                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out x0_d, this.mcExpressionEval) == MVExpression.RCDouble.OK)
                {
                    x0 = MVExpression.getValueString(x0_d);
                }
                if (tmpVarName.Length > 0 && x0.Length > 0)
                {
                    setText = tmpVarName + "=" + x0;
                }
                else if (x0.Length > 0)
                {
                    setText = "t=" + x0;
                }
                else if (tmpVarName.Length > 0)
                {
                    setText = tmpVarName + "0";
                }
                else
                {
                    setText = "t0";
                }
                MVFormDglNGewInitialConditions dlgDglNGewAC = new MVFormDglNGewInitialConditions(this.pOrgModel, tmpYValues, setText);
                if (dlgDglNGewAC.ShowDialog() == DialogResult.OK)
                {
                    // ydStartList is replaced only on OK; cancelling the sub-dialog keeps the
                    // previous start values.
                    k = 0;
                    this.ydStartList = new List<RalneMexSysGew.RalneMexSysFct>();
                    foreach (RalneMexSysGew.RalneMexSysFct sysFct in ralneMexSysGew.ralneMexSysFctList)
                    {
                        // Each function is rebuilt from the grid version, and its start-value
                        // slots are then filled with copies of the edited values.
                        RalneMexSysGew.RalneMexSysFct newSysFct = new RalneMexSysGew.RalneMexSysFct(sysFct);
                        for (int j = 0; j < sysFct.nth_order; j++)
                        {
                            newSysFct.y0[j] = tmpYValues[k++].getCopy();
                        }
                        this.ydStartList.Add(newSysFct);
                    }
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Removes the selected system from the local list only. The caller's list changes only if
        /// OK is pressed afterwards.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.comboBoxName.SelectedItem == null) { return; }
                string tmpName = this.comboBoxName.SelectedItem.ToString();
                // List.Remove matches by Equals, and the argument is a new instance. A plot is
                // removed only if MVSinglePlot equality compares names.
                this.localPlotList.Remove(new MVSinglePlot(tmpName));
                // Rebuilding the name list drops the deleted name. Reassigning the old selection
                // then finds no matching item.
                this.updateComboBoxName();
                // A deletion counts as a change even when Remove found nothing to remove.
                this.dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Collects every field error into rc_Str instead of stopping at the first. The item is
        /// returned even when rc_Str is not empty, and buttonAdd discards it then.
        /// </summary>
        private RalneMexSysGew getDataItem(out string rc_Str)
        {
            RalneMexSysGew ralneMexSysDef = new RalneMexSysGew();
            string rc_Str_Start = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
            rc_Str = string.Empty;

            // The prepared name from the combo text becomes the key that buttonAdd uses to find an
            // existing plot.
            ralneMexSysDef.name = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);
            ralneMexSysDef.variable = MVExpression.getPreparedNameString(this.textBoxVariableTGreek.Text);

            MVExpression.RCDouble rCode;
            if ((rCode = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out ralneMexSysDef.xmin, this.mcExpressionEval)) != MVExpression.RCDouble.OK)
            {
                rc_Str += "- t_min \t\t- ErrorCode [" + rCode.ToString() + "]\r\n";
            }
            if ((rCode = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmax.Text, out ralneMexSysDef.xmax, this.mcExpressionEval)) != MVExpression.RCDouble.OK)
            {
                rc_Str += "- t_max \t\t- ErrorCode [" + rCode.ToString() + "]\r\n";
            }
            if ((rCode = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_h.Text, out ralneMexSysDef.h, this.mcExpressionEval)) != MVExpression.RCDouble.OK)
            {
                rc_Str += "- Schrittweite h \t- ErrorCode [" + rCode.ToString() + "]\r\n";
            }
            if ((rCode = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out ralneMexSysDef.x0, this.mcExpressionEval)) != MVExpression.RCDouble.OK)
            {
                rc_Str += "- t0 \t\t- ErrorCode [" + rCode.ToString() + "]\r\n";
            }

            string tmpStr;
            RalneMexSysGew ralneMexSysGewTMP;
            if (!this.getOnlyNecessaryDataForInitialConditions(out ralneMexSysGewTMP, out tmpStr))
            {
                rc_Str += tmpStr;
            }
            else
            {
                // Holds one symbolic function per grid row, named like that row's function.
                ralneMexSysDef.mcYFctSys = new MCFct[ralneMexSysGewTMP.ralneMexSysFctList.Count];
                int k = 0;
                foreach (RalneMexSysGew.RalneMexSysFct sysFct in ralneMexSysGewTMP.ralneMexSysFctList)
                {
                    ralneMexSysDef.ralneMexSysFctList.Add(sysFct.getCopy());
                    ralneMexSysDef.mcYFctSys[k++] = new MCFct(sysFct.name);
                }
                MatchCollection mColl = MVExpression.rxUserSymbol.Matches(this.textBoxFunctionsYGreek.Text);
                // The grid can lag behind the text, because it is not rebuilt when the text has no
                // names. The grid's functions must therefore equal the typed names in count and
                // order.
                if (mColl.Count != ralneMexSysDef.ralneMexSysFctList.Count)
                {
                    rc_Str += "- Die Anfangsbedingungen sind nicht aktuell und müssen angepasst werden!\r\n";
                }
                else
                {
                    for (int i = 0; i < mColl.Count; i++)
                    {
                        // Each mismatched position adds its own line, so two swapped names produce
                        // two lines.
                        if (String.Compare(mColl[i].Value, ralneMexSysDef.ralneMexSysFctList[i].name) != 0)
                        {
                            rc_Str += "- Abweichung der Anfangsbedingungen von den Funktionsdefinitionen!\r\n";
                        }
                    }
                }
            }
            //Matrix A + rt
            RalneMexSysGew ralneMexSysGewTMPForA;
            // Repeats the grid build, now to compare the result against the recorded matrix
            // layout.
            if (!this.isMatrixAUpToDate(out ralneMexSysGewTMPForA, out tmpStr))
            {
                // A non-empty tmpStr comes from the same initial-conditions check already run
                // above, whose message is already in rc_Str. Only the stale-matrix case needs its
                // own line.
                if (tmpStr.Length == 0)
                {
                    rc_Str += "- Matrix A und Funktions-Vektor r(t) sind nicht aktuell und passen nicht zu den anderen Daten. A und r(t) müssen neu definiert werden!\r\n";
                }
                // A stale A or rt is never stored; the system is saved only with matrices that fit
                // the current orders.
                ralneMexSysDef.A = null;
                ralneMexSysDef.rt = null;
            }
            else
            {
                ralneMexSysDef.A = this.A.getCopy();
                ralneMexSysDef.rt = this.rt.getCopy();
            }
            ralneMexSysDef.visible = this.checkBoxVisible.Checked;
            ralneMexSysDef.mvAddFctList = new List<MVAddDglFct>();
            foreach (MVAddDglFct mvAdd in this.checkedAddFctList)
            {
                ralneMexSysDef.mvAddFctList.Add((MVAddDglFct)mvAdd.getCopy());
            }
            // A copy of the page list, so later edits in the dialog do not reach the stored
            // system.
            ralneMexSysDef.mvGraphicNamesList = new List<string>(this.checkedGraphicsList);

            ralneMexSysDef.mvMethodList = new List<RalneMexMethod>();
            foreach (RalneMexMethod mvMeth in this.mvMethodList)
            {
                ralneMexSysDef.mvMethodList.Add(mvMeth.getCopy());
            }

            if (rc_Str.Length > 0)
            {
                // The heading is added only when at least one error was collected.
                rc_Str = rc_Str_Start + rc_Str;
            }
            return ralneMexSysDef;
        }
        /// <summary>
        /// Works in two stages. Hard errors show a message and return false. After that, name
        /// clashes with existing constants only warn, and the user may proceed with Yes.
        /// </summary>
        private bool validationCheck(RalneMexSysGew ralneMexSysDef, out string rc_Str)
        {
            bool correct = true;
            rc_Str = string.Empty;
            // The name validators append their messages to rc_Str, and any text they add counts as
            // a hard error in the check below.
            MVExpression.isValidPlotName(ralneMexSysDef.name, ref rc_Str);
            foreach (RalneMexSysGew.RalneMexSysFct sysFct in ralneMexSysDef.ralneMexSysFctList)
            {
                MVExpression.isValidName(sysFct.name, ref rc_Str, "Funktion");
                if (String.Compare(sysFct.name, ralneMexSysDef.variable) == 0)
                {
                    rc_Str += "- Funktions- und Variablen-Name [" + ralneMexSysDef.variable + "] sind identisch!\r\n";
                }
                // Compares derivative names with indexes 1 to the order against the variable. The
                // later loop also includes index 0.
                for (int j = 1; j < sysFct.nth_order + 1; j++)
                {
                    if (String.Compare(sysFct.getDiff_N_name(j), ralneMexSysDef.variable) == 0)
                    {
                        rc_Str += "- Ableitungs- und Variablen-Name [" + ralneMexSysDef.variable + "] sind identisch!\r\n";
                    }
                }
                if (sysFct.nth_order == 0)
                {
                    rc_Str += "- Fehlende Anfangsbedingungen bei [" + sysFct.name + "]!\r\n";
                }
                if (sysFct.nth_order < Const_MinSingleDglOrderN || sysFct.nth_order > Const_MaxSingleDglOrderN)
                {
                    rc_Str += "- Die Ordnung n=[" + sysFct.nth_order.ToString() + "] der Dgl.-Funktion [" + sysFct.name + "] ist nicht im gültigen Bereich [" + Const_MinSingleDglOrderN.ToString() + ", " + Const_MaxSingleDglOrderN.ToString() + "]!\r\n";
                }
            }
            MVExpression.isValidName(ralneMexSysDef.variable, ref rc_Str, "Veränderliche t");
            // Equal t_min and t_max pass here, and the step count check below decides about them.
            if (ralneMexSysDef.xmin > ralneMexSysDef.xmax)
            {
                rc_Str += "- Minimum t_min größer als Maximum t_max!\r\n";
            }
            if (ralneMexSysDef.h <= 0.0)
            {
                rc_Str += "- Schrittweite h ist negativ oder 0!\r\n";
            }
            if (ralneMexSysDef.nth_order < Const_MinSystemOrderN || ralneMexSysDef.nth_order > Const_MaxSystemOrderN)
            {
                rc_Str += "- Die Ordnung des Dgl.-Systems ist nicht im gültigen Bereich [" + Const_MinSystemOrderN.ToString() + ", " + Const_MaxSystemOrderN.ToString() + "]!\r\n";
            }
            // A and rt are non-null here. buttonAdd calls this only when getDataItem reported no
            // errors, and getDataItem reports an error whenever it leaves them null.
            if (ralneMexSysDef.nth_order != ralneMexSysDef.A.rows)
            {
                rc_Str += "- Die Dimension der Matrix A stimmt nicht mit der Ordnung des Dgl.-Systems überein!\r\n";
            }
            if (ralneMexSysDef.nth_order != ralneMexSysDef.rt.rows)
            {
                rc_Str += "- Die Dimension des Vektors r stimmt nicht mit der Ordnung des Dgl.-Systems überein!\r\n";
            }
            // The step count comes from the system's own calculation from h, t0, t_min and t_max.
            if (ralneMexSysDef.steps < MVSTEPS_MIN || ralneMexSysDef.steps > MVSTEPS_MAX)
            {
                rc_Str += "- Schritte (mit h, t0, t_min und t_max definiert) nicht im gültigen Bereich [" + MVSTEPS_MIN.ToString() + ", " + MVSTEPS_MAX.ToString() + "]!\r\n";
            }
            if (ralneMexSysDef.mvGraphicNamesList == null)
            {
                rc_Str += "- Grafik-Seiten-Objekt nicht definiert!\r\n";
            }
            if (ralneMexSysDef.mcYFctSys == null)
            {
                rc_Str += "- Die symbolischen Lösungsfunktionen sind nicht definiert (==null)!\r\n";
            }
            else
            {
                for (int i = 0; i < ralneMexSysDef.mcYFctSys.Length; i++)
                {
                    if (ralneMexSysDef.mcYFctSys[i] == null)
                    {
                        rc_Str += "- Die symbolische Lösungsfunktion nr.: [" + i.ToString() + "] ist nicht definiert (==null)!\r\n";
                    }
                }
            }
            for (int i = 0; i < ralneMexSysDef.ralneMexSysFctList.Count; i++)
            {
                RalneMexSysGew.RalneMexSysFct sysFct = ralneMexSysDef.ralneMexSysFctList[i];
                //Var <--> SysFct
                for (int j = 0; j < sysFct.nth_order + 1; j++)
                {
                    if (String.Compare(ralneMexSysDef.variable, sysFct.getDiff_N_name(j)) == 0)
                    {
                        rc_Str += "Die Dgl.-Veränderliche [" + ralneMexSysDef.variable + "] wird ebenfalls als " +
                        "Ableitung einer Dgl.-Funktion definiert. Dieser Namens-Konflikt führt zu fehlerhaften Berechnungen!\r\n\n";
                    }
                }
                // Each duplicated name is found once from each side. Example: two functions named
                // x1 give two lines.
                for (int j = 0; j < ralneMexSysDef.ralneMexSysFctList.Count; j++)
                {
                    if (String.Compare(sysFct.name, ralneMexSysDef.ralneMexSysFctList[j].name) == 0 && j != i)
                    {
                        rc_Str += "- Die Dgl.-Funktion [" + sysFct.name + "] wird mehrmals definiert!\r\n\n";
                    }
                    // Compares this function's name with every derivative name, indexes 1 to the
                    // order, of every function in the list, including its own.
                    for (int k = 1; k < ralneMexSysDef.ralneMexSysFctList[j].nth_order + 1; k++)
                    {
                        if (String.Compare(sysFct.name, ralneMexSysDef.ralneMexSysFctList[j].getDiff_N_name(k)) == 0)
                        {
                            rc_Str += "- Die Dgl.-Funktion [" + sysFct.name + "] wird ebenfalls als " +
                            "Ableitung einer Dgl.-Funktion definiert. Dieser Namens-Konflikt führt zu fehlerhaften Berechnungen!\r\n\n";
                        }
                    }
                }
            }

            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                return false;
            }
            // The warning stage runs only after no hard error was found. Clashes with constant
            // names are collected here as warnings.
            MCScalar tmpScalar = new MCScalar(ralneMexSysDef.variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            // Contains depends on MCScalar equality; one scalar is reused and renamed for each
            // checked name.
            if (this.localScalarList.Contains(tmpScalar))
            {
                rc_Str += "- Die Variable [" + tmpScalar.name + "] ist bereits als Konstante definiert. " +
                          "Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";
            }
            foreach (RalneMexSysGew.RalneMexSysFct sysFct in ralneMexSysDef.ralneMexSysFctList)
            {
                //Namen der Dgl+Ableitung (Konstante) testen
                for (int j = 0; j < sysFct.nth_order + 1; j++)
                {
                    // The same scalar is reused, and only its name changes for each derivative
                    // index, 0 to the order.
                    tmpScalar.name = sysFct.getDiff_N_name(j);
                    if (this.localScalarList.Contains(tmpScalar))
                    {
                        rc_Str += "- Die Dgl.-Funktion oder ihre Ableitung [" + tmpScalar.name + "] ist bereits als Konstante definiert. " +
                                  "Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";
                    }
                }
            }
            // Any answer other than Yes, including Cancel, rejects the definition.
            if (rc_Str.Length > 0 && MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" +
                                                     rc_Str + "Soll die Differentialgleichung dennoch mit dieser Definition angelegt werden?", "Warnung",
                                                     MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return false;
            }
            return correct;
        }
        /// <summary>
        /// Collects, validates and stores the current fields as a system in the local list. It
        /// either updates a plot of this kind with the same name or adds a new one.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        { //HinzufügenButton Click
            RalneMexSysGew ralneMexSysDef = null;
            MVSinglePlot orgMVSPL = null;
            try
            {
                string rc_Str;
                ralneMexSysDef = this.getDataItem(out rc_Str);
                if (rc_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                    return;
                }
                if (this.validationCheck(ralneMexSysDef, out rc_Str))
                {
                    // Any plot type can match the name here. The type check follows in the next
                    // step.
                    orgMVSPL = this.localPlotList.Find(x => String.Compare(x.name, ralneMexSysDef.name) == 0);
                    // An existing system with the same name is updated in place. It keeps its own
                    // pen and legend, because they are copied into the new definition before that
                    // definition is copied over it.
                    if (orgMVSPL != null && orgMVSPL.isDglSysGew())
                    {
                        orgMVSPL.mvPen.copyTo(ralneMexSysDef.mvPen);
                        orgMVSPL.mvLegend.copyTo(ralneMexSysDef.mvLegend);
                        // Copies the new definition into the existing object, so references to
                        // that plot in localPlotList stay valid.
                        ralneMexSysDef.copyTo((RalneMexSysGew)orgMVSPL);
                    }
                    else //neu
                    {
                        // A plot of another type with this name is replaced by the new system. The
                        // 300 limit applies only when the name is new.
                        if (orgMVSPL != null)
                        {
                            // Removing the plot of the other type frees its name for the new
                            // system.
                            this.localPlotList.Remove(orgMVSPL);
                        }
                        else if (this.localPlotList.Count >= MVModel.Const_MaxPlots)
                        {
                            // Refuses a new name once the plot count reaches the model's limit.
                            MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlots.ToString() + "] von Plots ist bereits erreicht! Die Differentialgleichung kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            return;
                        }
                        // A new system starts with no additional functions and only on the current
                        // graphics page; checkedGraphicsList is reset to match.
                        ralneMexSysDef.mvAddFctList = new List<MVAddDglFct>();

                        this.checkedGraphicsList = new List<string>();
                        this.checkedGraphicsList.Add(this.pOrgModel.mvGraphics.name);
                        ralneMexSysDef.mvGraphicNamesList = new List<string>(this.checkedGraphicsList);
                        // The new system itself is added, not a copy, so later edits in the dialog
                        // act on separate objects made by getDataItem.
                        this.localPlotList.Add(ralneMexSysDef);
                    }
                    // Lists the new or updated name, and the reselection reloads it through
                    // fillData.
                    this.updateComboBoxName();
                    this.dialogDataChanged = true;
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }

        /// <summary>
        /// Used by the button and by Escape. It discards the local plots and closes without setting
        /// DialogResult itself.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {//Abbrechen Button Click
            try
            {
                // Emptying the local list means nothing is handed back; pOrgPlotList stays
                // untouched.
                this.localPlotList.Clear();
                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Hands all local plots to the caller and closes the dialog.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {//OK Button Click
            try
            {
                // pOrgPlotList is refilled with the local copies, so the caller's list now holds
                // the edited objects.
                this.pOrgPlotList.Clear();
                foreach (MVSinglePlot pl in this.localPlotList)
                {
                    this.pOrgPlotList.Add(pl);
                }
                // After the handover the plot objects are reachable only through the caller's
                // list.
                this.localPlotList.Clear();
                // OK is reported only if a system was added or deleted; otherwise DialogResult is
                // not set here.
                if (this.dialogDataChanged)
                {
                    this.DialogResult = DialogResult.OK;
                }
                // When no change was made, Close on a modal dialog leaves DialogResult as Cancel.
                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Receives keys from the form and from the grid. The form sees them first because
        /// KeyPreview is set.
        /// </summary>
        private void RalneMexSystemGewForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                // Opens the help file at the keyword index for this topic.
                System.Windows.Forms.Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "gewöhnliche Dgl.-Systeme");
            }
            else if (e.KeyCode == Keys.Escape)
            {//Abbrechen Taste
                // Passes null EventArgs; buttonCancel_Click does not use them.
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Disposes the designer container when it exists, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds and places the controls and wires the handlers. The four range boxes share the
        /// steps handler, the grid's columns are added in the order the column constants assume,
        /// and equal minimum and maximum sizes fix the form size.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MVFormDglSystemGew));
            this.textBoxSteps = new System.Windows.Forms.TextBox();
            this.labelSteps = new System.Windows.Forms.Label();
            this.buttonMethods = new System.Windows.Forms.Button();
            this.textBox_h = new System.Windows.Forms.TextBox();
            this.label_h = new System.Windows.Forms.Label();
            this.labelFunctions = new System.Windows.Forms.Label();
            this.buttonGraphics = new System.Windows.Forms.Button();
            this.buttonCalculator = new System.Windows.Forms.Button();
            this.checkBoxVisible = new System.Windows.Forms.CheckBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBox_x0 = new System.Windows.Forms.TextBox();
            this.label_t0 = new System.Windows.Forms.Label();
            this.textBox_xmax = new System.Windows.Forms.TextBox();
            this.label_tmax = new System.Windows.Forms.Label();
            this.textBox_xmin = new System.Windows.Forms.TextBox();
            this.label_tmin = new System.Windows.Forms.Label();
            this.labelVariable = new System.Windows.Forms.Label();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.labelName = new System.Windows.Forms.Label();
            this.label_ys0 = new System.Windows.Forms.Label();
            this.label_orderN = new System.Windows.Forms.Label();
            this.textBoxOrderN = new System.Windows.Forms.TextBox();
            this.buttonInitialConditions = new System.Windows.Forms.Button();
            this.FctNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.maxOrderColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.visibilityColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewOrdersN = new System.Windows.Forms.DataGridView();
            this.labelFctOrdersN = new System.Windows.Forms.Label();
            this.buttonMatrixA = new System.Windows.Forms.Button();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBoxFunctionsYGreek = new MVTextBoxGreek();
            this.textBoxVariableTGreek = new MVTextBoxGreek();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOrdersN)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            //
            //textBoxSteps
            //
            this.textBoxSteps.Enabled = false;
            this.textBoxSteps.Location = new System.Drawing.Point(126, 433);
            this.textBoxSteps.MaxLength = 64;
            this.textBoxSteps.Name = "textBoxSteps";
            this.textBoxSteps.Size = new System.Drawing.Size(108, 20);
            this.textBoxSteps.TabIndex = 17;
            //
            //labelSteps
            //
            this.labelSteps.AutoSize = true;
            this.labelSteps.Location = new System.Drawing.Point(28, 436);
            this.labelSteps.Name = "labelSteps";
            this.labelSteps.Size = new System.Drawing.Size(46, 13);
            this.labelSteps.TabIndex = 16;
            this.labelSteps.Text = "Schritte:";
            //
            //buttonMethods
            //
            this.buttonMethods.Location = new System.Drawing.Point(94, 501);
            this.buttonMethods.Name = "buttonMethods";
            this.buttonMethods.Size = new System.Drawing.Size(110, 23);
            this.buttonMethods.TabIndex = 25;
            this.buttonMethods.Text = "Verfahren...";
            this.buttonMethods.UseVisualStyleBackColor = true;
            this.buttonMethods.Click += new System.EventHandler(this.buttonMethods_Click);
            //
            //textBox_h
            //
            this.textBox_h.Location = new System.Drawing.Point(126, 407);
            this.textBox_h.MaxLength = 64;
            this.textBox_h.Name = "textBox_h";
            this.textBox_h.Size = new System.Drawing.Size(108, 20);
            this.textBox_h.TabIndex = 15;
            this.textBox_h.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
            //
            //label_h
            //
            this.label_h.AutoSize = true;
            this.label_h.Location = new System.Drawing.Point(28, 410);
            this.label_h.Name = "label_h";
            this.label_h.Size = new System.Drawing.Size(16, 13);
            this.label_h.TabIndex = 14;
            this.label_h.Text = "h:";
            //
            //labelFunctions
            //
            this.labelFunctions.AutoSize = true;
            this.labelFunctions.Location = new System.Drawing.Point(28, 129);
            this.labelFunctions.Name = "labelFunctions";
            this.labelFunctions.Size = new System.Drawing.Size(63, 13);
            this.labelFunctions.TabIndex = 3;
            this.labelFunctions.Text = "Funktionen:";
            //
            //buttonGraphics
            //
            this.buttonGraphics.Location = new System.Drawing.Point(347, 501);
            this.buttonGraphics.Name = "buttonGraphics";
            this.buttonGraphics.Size = new System.Drawing.Size(110, 23);
            this.buttonGraphics.TabIndex = 27;
            this.buttonGraphics.Text = "in Grafiken...";
            this.buttonGraphics.UseVisualStyleBackColor = true;
            this.buttonGraphics.Click += new System.EventHandler(this.buttonGraphics_Click);
            //
            //buttonCalculator
            //
            this.buttonCalculator.Location = new System.Drawing.Point(382, 353);
            this.buttonCalculator.Name = "buttonCalculator";
            this.buttonCalculator.Size = new System.Drawing.Size(75, 23);
            this.buttonCalculator.TabIndex = 18;
            this.buttonCalculator.Text = "Rechner...";
            this.buttonCalculator.UseVisualStyleBackColor = true;
            this.buttonCalculator.Click += new System.EventHandler(this.buttonCalculator_Click);
            //
            //checkBoxVisible
            //
            this.checkBoxVisible.AutoSize = true;
            this.checkBoxVisible.Checked = true;
            this.checkBoxVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxVisible.Location = new System.Drawing.Point(347, 478);
            this.checkBoxVisible.Name = "checkBoxVisible";
            this.checkBoxVisible.Size = new System.Drawing.Size(56, 17);
            this.checkBoxVisible.TabIndex = 26;
            this.checkBoxVisible.Text = "Visible";
            this.checkBoxVisible.UseVisualStyleBackColor = true;
            //
            //buttonOk
            //
            this.buttonOk.Location = new System.Drawing.Point(332, 546);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(140, 23);
            this.buttonOk.TabIndex = 31;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            //
            //buttonCancel
            //
            this.buttonCancel.Location = new System.Drawing.Point(79, 546);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(140, 23);
            this.buttonCancel.TabIndex = 30;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            //
            //textBox_x0
            //
            this.textBox_x0.Location = new System.Drawing.Point(370, 407);
            this.textBox_x0.MaxLength = 64;
            this.textBox_x0.Name = "textBox_x0";
            this.textBox_x0.Size = new System.Drawing.Size(87, 20);
            this.textBox_x0.TabIndex = 22;
            this.textBox_x0.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
            //
            //label_t0
            //
            this.label_t0.AutoSize = true;
            this.label_t0.Location = new System.Drawing.Point(302, 411);
            this.label_t0.Name = "label_t0";
            this.label_t0.Size = new System.Drawing.Size(19, 13);
            this.label_t0.TabIndex = 21;
            this.label_t0.Text = "t0:";
            //
            //textBox_xmax
            //
            this.textBox_xmax.Location = new System.Drawing.Point(126, 381);
            this.textBox_xmax.MaxLength = 64;
            this.textBox_xmax.Name = "textBox_xmax";
            this.textBox_xmax.Size = new System.Drawing.Size(108, 20);
            this.textBox_xmax.TabIndex = 13;
            this.textBox_xmax.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
            //
            //label_tmax
            //
            this.label_tmax.AutoSize = true;
            this.label_tmax.Location = new System.Drawing.Point(28, 384);
            this.label_tmax.Name = "label_tmax";
            this.label_tmax.Size = new System.Drawing.Size(38, 13);
            this.label_tmax.TabIndex = 12;
            this.label_tmax.Text = "t_max:";
            //
            //textBox_xmin
            //
            this.textBox_xmin.Location = new System.Drawing.Point(126, 355);
            this.textBox_xmin.MaxLength = 64;
            this.textBox_xmin.Name = "textBox_xmin";
            this.textBox_xmin.Size = new System.Drawing.Size(108, 20);
            this.textBox_xmin.TabIndex = 11;
            this.textBox_xmin.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
            //
            //label_tmin
            //
            this.label_tmin.AutoSize = true;
            this.label_tmin.Location = new System.Drawing.Point(28, 358);
            this.label_tmin.Name = "label_tmin";
            this.label_tmin.Size = new System.Drawing.Size(35, 13);
            this.label_tmin.TabIndex = 10;
            this.label_tmin.Text = "t_min:";
            //
            //labelVariable
            //
            this.labelVariable.AutoSize = true;
            this.labelVariable.Location = new System.Drawing.Point(28, 158);
            this.labelVariable.Name = "labelVariable";
            this.labelVariable.Size = new System.Drawing.Size(81, 13);
            this.labelVariable.TabIndex = 5;
            this.labelVariable.Text = "Veränderliche t:";
            //
            //buttonDelete
            //
            this.buttonDelete.Location = new System.Drawing.Point(397, 57);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(75, 23);
            this.buttonDelete.TabIndex = 29;
            this.buttonDelete.Text = "löschen";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            //
            //buttonAdd
            //
            this.buttonAdd.Location = new System.Drawing.Point(397, 28);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonAdd.TabIndex = 28;
            this.buttonAdd.Text = "setzen";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            //
            //comboBoxName
            //
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.Location = new System.Drawing.Point(126, 28);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(224, 21);
            this.comboBoxName.TabIndex = 2;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            //
            //labelName
            //
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(28, 31);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 1;
            this.labelName.Text = "Name:";
            //
            //label_ys0
            //
            this.label_ys0.AutoSize = true;
            this.label_ys0.Location = new System.Drawing.Point(302, 437);
            this.label_ys0.Name = "label_ys0";
            this.label_ys0.Size = new System.Drawing.Size(30, 13);
            this.label_ys0.TabIndex = 23;
            this.label_ys0.Text = "y(t0):";
            //
            //label_orderN
            //
            this.label_orderN.AutoSize = true;
            this.label_orderN.Location = new System.Drawing.Point(302, 383);
            this.label_orderN.Name = "label_orderN";
            this.label_orderN.Size = new System.Drawing.Size(60, 13);
            this.label_orderN.TabIndex = 19;
            this.label_orderN.Text = "Ordnung n:";
            //
            //textBoxOrderN
            //
            this.textBoxOrderN.Enabled = false;
            this.textBoxOrderN.Location = new System.Drawing.Point(370, 380);
            this.textBoxOrderN.MaxLength = 64;
            this.textBoxOrderN.Name = "textBoxOrderN";
            this.textBoxOrderN.Size = new System.Drawing.Size(87, 20);
            this.textBoxOrderN.TabIndex = 20;
            //
            //buttonInitialConditions
            //
            this.buttonInitialConditions.Location = new System.Drawing.Point(370, 431);
            this.buttonInitialConditions.Name = "buttonInitialConditions";
            this.buttonInitialConditions.Size = new System.Drawing.Size(87, 23);
            this.buttonInitialConditions.TabIndex = 24;
            this.buttonInitialConditions.Text = "Anfangsbed.";
            this.buttonInitialConditions.UseVisualStyleBackColor = true;
            this.buttonInitialConditions.Click += new System.EventHandler(this.buttonInitialConditions_Click);
            //
            //FctNameColumn
            //
            this.FctNameColumn.FillWeight = 96.55173F;
            this.FctNameColumn.HeaderText = "Funktion";
            this.FctNameColumn.MaxInputLength = 48;
            this.FctNameColumn.Name = "FctNameColumn";
            this.FctNameColumn.ReadOnly = true;
            this.FctNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.FctNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.FctNameColumn.Width = 75;
            //
            //maxOrderColumn
            //
            this.maxOrderColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.maxOrderColumn.FillWeight = 103.4483F;
            this.maxOrderColumn.HeaderText = "Ordnung";
            this.maxOrderColumn.MaxInputLength = 12;
            this.maxOrderColumn.Name = "maxOrderColumn";
            this.maxOrderColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.maxOrderColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //visibilityColumn
            //
            this.visibilityColumn.HeaderText = "visible";
            this.visibilityColumn.Name = "visibilityColumn";
            this.visibilityColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.visibilityColumn.Width = 50;
            //
            //dataGridViewOrdersN
            //
            this.dataGridViewOrdersN.AllowUserToAddRows = false;
            this.dataGridViewOrdersN.AllowUserToDeleteRows = false;
            this.dataGridViewOrdersN.AllowUserToResizeColumns = false;
            this.dataGridViewOrdersN.AllowUserToResizeRows = false;
            this.dataGridViewOrdersN.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewOrdersN.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FctNameColumn,
            this.maxOrderColumn,
            this.visibilityColumn});
            this.dataGridViewOrdersN.GridColor = System.Drawing.SystemColors.ActiveBorder;
            this.dataGridViewOrdersN.Location = new System.Drawing.Point(126, 183);
            this.dataGridViewOrdersN.MultiSelect = false;
            this.dataGridViewOrdersN.Name = "dataGridViewOrdersN";
            this.dataGridViewOrdersN.RowHeadersVisible = false;
            this.dataGridViewOrdersN.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.dataGridViewOrdersN.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewOrdersN.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewOrdersN.RowTemplate.Height = 20;
            this.dataGridViewOrdersN.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewOrdersN.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewOrdersN.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewOrdersN.Size = new System.Drawing.Size(206, 98);
            this.dataGridViewOrdersN.TabIndex = 8;
            this.dataGridViewOrdersN.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewOrdersN_CellEndEdit);
            this.dataGridViewOrdersN.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RalneMexSystemGewForm_KeyDown);
            //
            //labelFctOrdersN
            //
            this.labelFctOrdersN.AutoSize = true;
            this.labelFctOrdersN.Location = new System.Drawing.Point(28, 186);
            this.labelFctOrdersN.Name = "labelFctOrdersN";
            this.labelFctOrdersN.Size = new System.Drawing.Size(88, 13);
            this.labelFctOrdersN.TabIndex = 7;
            this.labelFctOrdersN.Text = "max. Ordnungen:";
            //
            //buttonMatrixA
            //
            this.buttonMatrixA.Image = ((System.Drawing.Image)(resources.GetObject("buttonMatrixA.Image")));
            this.buttonMatrixA.Location = new System.Drawing.Point(126, 304);
            this.buttonMatrixA.Name = "buttonMatrixA";
            this.buttonMatrixA.Size = new System.Drawing.Size(108, 25);
            this.buttonMatrixA.TabIndex = 9;
            this.buttonMatrixA.UseVisualStyleBackColor = true;
            this.buttonMatrixA.Click += new System.EventHandler(this.buttonMatrixA_Click);
            //
            //pictureBox2
            //
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(31, 307);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(56, 25);
            this.pictureBox2.TabIndex = 68;
            this.pictureBox2.TabStop = false;
            //
            //pictureBox1
            //
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(126, 77);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(265, 30);
            this.pictureBox1.TabIndex = 56;
            this.pictureBox1.TabStop = false;
            //
            //textBoxFunctionsYGreek
            //
            this.textBoxFunctionsYGreek.AcceptsReturn = false;
            this.textBoxFunctionsYGreek.AcceptsTab = false;
            this.textBoxFunctionsYGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxFunctionsYGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxFunctionsYGreek.IsReadOnly = false;
            this.textBoxFunctionsYGreek.Location = new System.Drawing.Point(126, 124);
            this.textBoxFunctionsYGreek.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxFunctionsYGreek.MaxLength = 32767;
            this.textBoxFunctionsYGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            this.textBoxFunctionsYGreek.Name = "textBoxFunctionsYGreek";
            this.textBoxFunctionsYGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.textBoxFunctionsYGreek.Size = new System.Drawing.Size(169, 23);
            this.textBoxFunctionsYGreek.TabIndex = 4;
            this.textBoxFunctionsYGreek.WordWrap = false;
            //
            //textBoxVariableTGreek
            //
            this.textBoxVariableTGreek.AcceptsReturn = false;
            this.textBoxVariableTGreek.AcceptsTab = false;
            this.textBoxVariableTGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxVariableTGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxVariableTGreek.IsReadOnly = false;
            this.textBoxVariableTGreek.Location = new System.Drawing.Point(126, 153);
            this.textBoxVariableTGreek.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxVariableTGreek.MaxLength = 32767;
            this.textBoxVariableTGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            this.textBoxVariableTGreek.Name = "textBoxVariableTGreek";
            this.textBoxVariableTGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.textBoxVariableTGreek.Size = new System.Drawing.Size(169, 23);
            this.textBoxVariableTGreek.TabIndex = 6;
            this.textBoxVariableTGreek.WordWrap = false;
            //
            //MVFormDglSystemGew
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(517, 591);
            this.Controls.Add(this.textBoxVariableTGreek);
            this.Controls.Add(this.textBoxFunctionsYGreek);
            this.Controls.Add(this.buttonMatrixA);
            this.Controls.Add(this.labelFctOrdersN);
            this.Controls.Add(this.dataGridViewOrdersN);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.buttonInitialConditions);
            this.Controls.Add(this.textBoxOrderN);
            this.Controls.Add(this.label_orderN);
            this.Controls.Add(this.label_ys0);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.textBoxSteps);
            this.Controls.Add(this.labelSteps);
            this.Controls.Add(this.buttonMethods);
            this.Controls.Add(this.textBox_h);
            this.Controls.Add(this.label_h);
            this.Controls.Add(this.labelFunctions);
            this.Controls.Add(this.buttonGraphics);
            this.Controls.Add(this.buttonCalculator);
            this.Controls.Add(this.checkBoxVisible);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBox_x0);
            this.Controls.Add(this.label_t0);
            this.Controls.Add(this.textBox_xmax);
            this.Controls.Add(this.label_tmax);
            this.Controls.Add(this.textBox_xmin);
            this.Controls.Add(this.label_tmin);
            this.Controls.Add(this.labelVariable);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelName);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(533, 630);
            this.MinimumSize = new System.Drawing.Size(533, 630);
            this.Name = "MVFormDglSystemGew";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gewöhnliche Dgl.-Systeme";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RalneMexSystemGewForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOrdersN)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The designer container that Dispose releases when it is non-null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Disabled box that shows the step count computed from the range fields.
        /// </summary>
        private TextBox textBoxSteps;
        private Label labelSteps;
        private Button buttonMethods;
        private TextBox textBox_h;
        private Label label_h;
        private Label labelFunctions;
        private Button buttonGraphics;
        private Button buttonCalculator;
        private CheckBox checkBoxVisible;
        private Button buttonOk;
        private Button buttonCancel;
        private TextBox textBox_x0;
        private Label label_t0;
        private TextBox textBox_xmax;
        private Label label_tmax;
        private TextBox textBox_xmin;
        private Label label_tmin;
        private Label labelVariable;
        private Button buttonDelete;
        private Button buttonAdd;
        private ComboBox comboBoxName;
        private Label labelName;
        private PictureBox pictureBox1;
        private Label label_ys0;
        private Label label_orderN;
        /// <summary>
        /// Disabled box that shows the summed order, or the stored order after loading.
        /// </summary>
        private TextBox textBoxOrderN;
        private Button buttonInitialConditions;
        private PictureBox pictureBox2;
        /// <summary>
        /// Holds one row per typed function name, with its name, order and visibility.
        /// </summary>
        private DataGridView dataGridViewOrdersN;
        private Label labelFctOrdersN;
        private Button buttonMatrixA;
        private DataGridViewTextBoxColumn FctNameColumn;
        private DataGridViewTextBoxColumn maxOrderColumn;
        private DataGridViewCheckBoxColumn visibilityColumn;
        /// <summary>
        /// The function name box. Its inner text box raises the event that rebuilds the grid.
        /// </summary>
        private MVTextBoxGreek textBoxFunctionsYGreek;
        /// <summary>
        /// The variable name box, limited to 16 characters, whose prepared text names the system's
        /// variable.
        /// </summary>
        private MVTextBoxGreek textBoxVariableTGreek;
    }
}
