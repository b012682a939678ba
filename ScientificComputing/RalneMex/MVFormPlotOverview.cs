/*
 * Lets the user edit a model's list of plots and, for plots that are ordinary differential
 * equations, each plot's list of additional functions, all on working copies. The constructor
 * copies the caller's plots and constants into local lists and points the model's constant list at
 * the local one. Apply copies the local state back, OK hands the local objects over, and
 * FormClosing points the model back at its original constant list. Choosing a row in the plot grid
 * refills the second grid from that plot's own add-function list. Solving an equation runs on a
 * Task whose result comes back to the UI thread through BeginInvoke, and most handlers first call
 * questionForCancellation and return at once if it yields true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using static MCAnalysis.MCTask;
using MCAnalysis;

namespace RalneMex
{
	public class MVFormPlotOverview : Form
    {
        #region Data Members
        /// <summary>
        /// The model being edited. Its mcScalarList is swapped for localScalarList while the dialog
        /// is open, and its mvGraphics name decides which plot rows are shaded as belonging to the
        /// current graphic page.
        /// </summary>
        private readonly MVModel             pOrgModel;           // mit den Originaldaten
        /// <summary>
        /// The model's own constant list, captured before the constructor swaps in localScalarList.
        /// Apply and OK overwrite its contents, and FormClosing makes it the model's list again.
        /// </summary>
        private readonly List<MCScalar>      pOrgScalarList;      // zu used Liste der Konstanten; die Namen der Konstanten werden beim Laden und Speichern von MV-Dateien ausgewertet - hier wird im Dialog direkt das pOrgModel.mcScalarList-Objekt benutzt, (s. Konstruktor)
        /// <summary>
        /// The caller's plot list. Apply and OK clear it and refill it from localPlotList, while
        /// Cancel leaves it untouched.
        /// </summary>
        private readonly List<MVSinglePlot>  pOrgPlotList;        // alle Plots
        /// <summary>
        /// Working copies of the plots. Row i of dataGridViewPlots must show localPlotList[i],
        /// because the rename, move, appearance, legend and delete handlers index this list with
        /// the grid's row index.
        /// </summary>
        private readonly List<MVSinglePlot>  localPlotList;       // alle Plots (lokale Arbeitsversion)
        /// <summary>
        /// Working copies of the global constants. They are installed as the model's mcScalarList,
        /// so sub-dialogs given pOrgModel and the solver see the edited values.
        /// </summary>
        private readonly List<MCScalar>      localScalarList;     // zu used Liste der Konstanten (lokale Arbeitsversion)
        /// <summary>
        /// The selected plot's own mvAddFctList, not a copy, so removing, renaming or reordering
        /// here changes that working plot directly. It is null while the selected plot is not an
        /// ordinary differential equation, and its indices must match dataGridViewAddFcts rows.
        /// </summary>
        private List<MVAddDglFct>            localAddFctList;     // zu used Liste der Zusatzfunktionen (lokale Arbeitsversion) gewöhnlicher Dgln
        /// <summary>
        /// Set by Apply when it commits unsaved edits. FormClosing then reports DialogResult.OK
        /// even if the dialog is later left through Cancel, because the caller's data did change.
        /// </summary>
        private bool                         appliedDataDifferent;
        /// <summary>
        /// Backing field for dialogDataChanged. Write through the property so the title stays in
        /// step.
        /// </summary>
        private bool                         _dialogDataChanged;

        /// <summary>
        /// DataGridView reports column index -1 for the row header. The CellMouseDown handlers
        /// start a drag only from there, so that clicks into cells still select or edit.
        /// </summary>
        private const int         Const_ColumnRowHeader     = -1;
        private const int         Const_ColumnPlotName      =  0;
        private const int         Const_ColumnVisible       =  1;
        private const int         Const_ColumnPlotType      =  2;
        private const int         Const_ColumnFctString     =  3;
	
        /// <summary>
        /// The add-function grid uses the same four-column layout as the plot grid: name,
        /// visibility check box, type text and function text.
        /// </summary>
        private const int         Const_ColumnAddFctName    =  0;
        private const int         Const_ColumnAddFctVisible =  1;
        private const int         Const_ColumnAddFctType    =  2;
        private const int         Const_ColumnAddFctString  =  3;

        /// <summary>
        /// Upper bound for function text in the grids. getPlotFctStr cuts longer text to this
        /// length and appends "...", so a 200-character string shows as 131 characters.
        /// </summary>
        private const int         Const_MaxFctStringLength  = 128;
        
        /// <summary>
        /// Placed between the solver's own messages and the exception or error text in the message
        /// boxes.
        /// </summary>
        private const string      Const_MessageSeparator    = "\r\n\n------------------------\r\n\n";
        /// <summary>
        /// Base window title. The dialogDataChanged setter appends "*" while edits are not yet
        /// applied.
        /// </summary>
        private const  string     defaultTitle              = "Plot-Übersicht";

        #region Diverse Actions
        /// <summary>
        /// The solver task. It is null until the first solve and is passed to
        /// MCTask.questionForCancellation and waitForTask to find out whether a computation is
        /// still running.
        /// </summary>
        Task                        actionWorkerSolvingDgl_Task;
        #endregion Diverse Actions

        /// <summary>
        /// Cursor in effect at construction. dialogIsEnabled(true) restores it after the wait
        /// cursor used during solving.
        /// </summary>
        private Cursor              orgCursor;

        #endregion Data Members

        #region Controls
        private System.ComponentModel.IContainer components;
        private DataGridView dataGridViewPlots;
        private Button buttonCancel;
        private Button buttonOk;
        private Label labelTabelOverview;
        private Button buttonApply;
        private ContextMenuStrip contextMenuStripPlotOverview;
        private ToolStripMenuItem contextMenuItemPlotDefinition;
        private ToolStripMenuItem contextMenuItemPlotData;
        private ToolStripSeparator toolStripSeparatorPlot;
        private ToolStripMenuItem contextMenuItemPlotConstants;
        private ToolStripMenuItem contextMenuItemPlotCopy;
        private DataGridView dataGridViewAddFcts;
        private Label labelAddFctOverview;
        private ContextMenuStrip contextMenuStripAddFctOverview;
        private ToolStripMenuItem contextMenuItemAddFctEdit;
        private ToolStripMenuItem contextMenuItemAddFctCopy;
        private ToolStripMenuItem contextMenuItemAddFctLocalConstants;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem contextMenuItemAddFctGlobalConstants;
        private DataGridViewTextBoxColumn ColPlotName;
        private DataGridViewCheckBoxColumn ColVisible;
        private DataGridViewTextBoxColumn ColPlotType;
        private DataGridViewTextBoxColumn ColFctString;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private Button buttonAddFct;
        private Button buttonComputeSolutions;
        private Button buttonMoveUpPlot;
        private Button buttonMoveDownPlot;
        private Button buttonMoveDownAddFct;
        private Button buttonMoveUpAddFct;
        private Button buttonDglSolutionTest;
        private ToolStripMenuItem contextMenuItemPlotInGraphics;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem contextMenuItemPlotAppearance;
        private ToolStripMenuItem contextMenuItemPlotLegend;
        private ToolStripMenuItem contextMenuItemAddFctAppearance;
        private ToolStripMenuItem contextMenuItemAddFctLegend;
        #endregion Controls

        /// <summary>
        /// Every assignment rewrites the title, for example to "Plot-Übersicht*" when true. OK also
        /// uses this flag to decide whether to return DialogResult.OK.
        /// </summary>
        private bool dialogDataChanged
        {
            get
            {
                return _dialogDataChanged;
            }
            set
            {
                _dialogDataChanged = value;
                Text = defaultTitle;
                if (_dialogDataChanged)
                    Text = Text + "*";
            }
        }

        #region Öffentliche Methoden

        /// <summary>
        /// Builds the working state in a fixed order. The copies are made first, then the model's
        /// constant list is swapped, and only then is the plot grid filled. The grid fill reads
        /// pOrgModel.mvGraphics and, through the selection event, fills the add-function grid.
        /// </summary>
        public MVFormPlotOverview(object sender, MVModel pOM, List<MVSinglePlot> pOSPL)
        {
			InitializeComponent();

            // Icon(Type, string) loads the icon from a manifest resource scoped by this type's
            // namespace.
            base.Icon    = new System.Drawing.Icon(GetType(), "RalneMex_Icon18.ico");

            actionWorkerSolvingDgl_Task = null;
            orgCursor = Cursor;

	        pOrgModel              = pOM;   
            // Captured before the swap below, so the model's original list can be restored in
            // FormClosing.
            pOrgScalarList         = pOrgModel?.mcScalarList;
	        pOrgPlotList           = pOSPL;   
	        localPlotList          = new List<MVSinglePlot>();
            localScalarList        = new List<MCScalar>();
            localAddFctList        = null;

            dialogDataChanged      = false;
            appliedDataDifferent   = false;

            // getCopy keeps edits away from the caller's plots until Apply or OK.
            if (pOrgPlotList != null)
                foreach (MVSinglePlot mvSP in pOrgPlotList)
                {
                    localPlotList.Add(mvSP.getCopy());
                }                      

            if (pOrgScalarList != null)
                foreach (MCScalar sa in pOrgScalarList)
                {
                    localScalarList.Add(sa.getCopy());
                }                      

            #pragma warning disable CA1416
            buttonMoveUpPlot.Text = "Ý";
            buttonMoveDownPlot.Text = "ß";
            buttonMoveUpAddFct.Text = "Ý";
            buttonMoveDownAddFct.Text = "ß";
            #pragma warning restore CA1416

            // From here on, anything that reads the model's constants gets the working copies.
            // FormClosing undoes this by reassigning pOrgScalarList.
            pOrgModel.mcScalarList = localScalarList;   // die Liste kann direkt genutzt werden, ohne Risiko eines Daten-Crashs, da pOrgModel-Daten immer nur im Stand-By sind!

            setDataGridsHeaderStyles(dataGridViewPlots);
            setDataGridsHeaderStyles(dataGridViewAddFcts);

            updateDataGridViewPlots();

            // The test button stays hidden and disabled.
            buttonDglSolutionTest.Enabled = false;
            buttonDglSolutionTest.Visible = false;
        }
        #endregion


        #region Private Hilfs-Methoden

        /// <summary>
        /// Passes to the shared MVVarious helper, with an optional leading text for the message.
        /// </summary>
        private void showStdExceptionMessage (Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Uses the shared MVVarious styling so both grids share one header look.
        /// </summary>
        private void setDataGridsHeaderStyles(DataGridView dataGridView)
        {
            MVVarious.setDataGridsHeaderStyles(dataGridView);
        }

        /// <summary>
        /// Rebuilds every row from localPlotList and keeps the user's place. The old selection is
        /// found again by plot name first; if that name is gone, the same row index is used when it
        /// still exists. For example, with three rows and row 1 selected, deleting that plot leaves
        /// row 1 selected, now showing the next plot.
        /// </summary>
        private void updateDataGridViewPlots()
        {
            contextMenuItemsPlotSetEnable(localPlotList.Count > 0);
            // Name and index are read before Rows.Clear, which discards the current row.
            string selectedRowsPlotName = (string)(dataGridViewPlots.CurrentRow?.Cells[Const_ColumnPlotName]?.Value) ?? string.Empty;
            int selectedRowsIndex = dataGridViewPlots.CurrentRow?.Index ?? -1;
            dataGridViewPlots.Rows.Clear();
            bool newSelectionEstablished = false;

            foreach (MVSinglePlot mvSP in localPlotList)
            {
                // RowTemplate affects only rows added afterwards, so the colour is set just before
                // each Add. Gainsboro marks plots assigned to the model's current graphic page.
                if (mvSP.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                    dataGridViewPlots.RowTemplate.DefaultCellStyle.BackColor = Color.Gainsboro;
                else
                    dataGridViewPlots.RowTemplate.DefaultCellStyle.BackColor = Color.White;

                int newRowIdx = dataGridViewPlots.Rows.Add(mvSP.name, mvSP.visible, mvSP.getPlotTypeInfoString(), getPlotFctStr(mvSP));

                // string.Compare is case-sensitive, so "Plot1" and "plot1" are treated as
                // different plots here and in every lookup below.
                if (string.Compare(mvSP.name, selectedRowsPlotName) == 0)
                {
                    dataGridViewPlots.CurrentCell = dataGridViewPlots.Rows[newRowIdx].Cells[Const_ColumnPlotName];
                    newSelectionEstablished = true;
                }                    
            }

            // wenn der Plot nicht mehr existiert - z. B. wegen Drag and Drop in DGL-Zusatzfunktionen-Liste oder wegen Löschung mit DEL
            if (!newSelectionEstablished)
                if (selectedRowsIndex != -1 && selectedRowsIndex < dataGridViewPlots.Rows.Count)
                {
                    dataGridViewPlots.CurrentCell = dataGridViewPlots.Rows[selectedRowsIndex].Cells[Const_ColumnPlotName];
                }
        }

		/// <summary>
		/// Toggles the plot menu items that need a selected plot. The constants item is left alone
		/// so it works on an empty list. Disabling also disables the add-function items, because
		/// without plots there are none; enabling leaves those to updateDataGridViewAddFcts.
		/// </summary>
		private void contextMenuItemsPlotSetEnable(bool en)
		{
			contextMenuItemPlotDefinition.Enabled    = en;
            contextMenuItemPlotInGraphics.Enabled    = en;
            contextMenuItemPlotAppearance.Enabled    = en;
            contextMenuItemPlotLegend.Enabled        = en;
			contextMenuItemPlotCopy.Enabled          = en;
            contextMenuItemPlotData.Enabled          = en;

            if (!en)
                contextMenuItemsAddFctsSetEnable(en);
		}


        /// <summary>
        /// Builds the summary text for the "Funktion" column, casting to the concrete plot class
        /// that matches the type tag. For example, a FUNCTION with variable x and text sin(x) gives
        /// "f(x)=sin(x)", and a DATASET with path C:\data\a.csv gives "file: a.csv". Unknown types
        /// show "undefined yet".
        /// </summary>
        private string getPlotFctStr(MVSinglePlot mvSP)
        {
            string rcStr = "undefined";
            switch (mvSP.getSinglePlotType())
            {
                case MVSinglePlot.MVSinglePlotType.FUNCTION:
                    rcStr = "f(" + ((MVFctDefinition)mvSP).variable 
                            + ")=" + ((MVFctDefinition)mvSP).mcFct.fctStr;
                    break;
                case MVSinglePlot.MVSinglePlotType.PARAMFCT:
                    rcStr = "x(" + ((MVParameterFct)mvSP).variable_t 
                            + ")=" + ((MVParameterFct)mvSP).mcFctXt.fctStr 
                            + "; y(" + ((MVParameterFct)mvSP).variable_t
                            + ")=" + ((MVParameterFct)mvSP).mcFctYt.fctStr;
                    break;
                case MVSinglePlot.MVSinglePlotType.DATASET:
                    // Only the last backslash-separated segment of the path is shown, without its
                    // folders.
                    string[] allStr = ((MVDatasetDefinition)mvSP).path.Split('\\');
                    rcStr = "file: " + (allStr.Length > 0 ? allStr[allStr.Length - 1] :string.Empty);
                    break;
                case MVSinglePlot.MVSinglePlotType.DGL1GEW:
                    rcStr = mvSP.getPlotYNameString()
                            + "(" + ((RalneMex1Gew)mvSP).variable + "):  "
                            + mvSP.getPlotYNameString() + "d1" + "=" + ((RalneMex1Gew)mvSP).mcDglFct.fctStr;
                    break;
                case MVSinglePlot.MVSinglePlotType.DGL2GEW:
                    rcStr = mvSP.getPlotYNameString()
                            + "(" + ((RalneMex2Gew)mvSP).variable + "):  " + ((RalneMex2Gew)mvSP).buildDglStrForOverview();
                    break;
                case MVSinglePlot.MVSinglePlotType.DGLNGEW:
                    rcStr = mvSP.getPlotYNameString()
                            + "(" + ((RalneMexNGew)mvSP).variable + "):  " + ((RalneMexNGew)mvSP).getDiff_N_name(((RalneMexNGew)mvSP).nth_order)
                            + "=" + ((RalneMexNGew)mvSP).mcDglFct_F.fctStr;
                    break;
                case MVSinglePlot.MVSinglePlotType.DGLSYSGEW:
                    rcStr = "y'(t)=A(t)*y(t)";
                    // "+r(t)" is added only when the inhomogeneous part rt has non-zero entries
                    // under the main option element.
                    if (((RalneMexSysGew)mvSP).rt.nrOfNotZeroes(MCOptions.getMainOptionElement()) > 0)
                        rcStr += "+r(t)";
                    break;
                default:
                    rcStr = "undefined yet";
                    break;
            }

            // A 140-character summary becomes its first 128 characters followed by "...".
            if (rcStr.Length > Const_MaxFctStringLength)
                rcStr = rcStr.Substring(0, Const_MaxFctStringLength) + "...";

            return rcStr;
        }

        private bool getData(out string rc_str)
        {
            rc_str = string.Empty;
            return rc_str.Length == 0;
        }
        #endregion

        #region Plot Events´ Handling
        /// <summary>
        /// The plot is found by the name in the row, not by index. A type-specific editor then
        /// opens on localPlotList and that name, so it edits the working copy. Types without a
        /// case, for example DGLADDFCT, open nothing. On OK the grid is rebuilt, because the name,
        /// type text or function text may have changed.
        /// </summary>
        private void callPlotDefinitionsDialog(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= dataGridViewPlots.Rows.Count)
                return;

            string plotName = (string)dataGridViewPlots.Rows[rowIndex].Cells[Const_ColumnPlotName].Value;
            MVSinglePlot selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
            if (selectedMVSP == null)
            {
                MessageBox.Show($"Ausgewählter Plot [{plotName}] nicht vorhanden bzw. nicht gefunden!",
                                "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            
            Form fDialog = null;  

            // Every editor receives the same arguments: this form, the model, the working plot
            // list and the plot's name.
            switch (selectedMVSP.getSinglePlotType())
            {
                case MVSinglePlot.MVSinglePlotType.DATASET:
	                fDialog = new MVFormDataset(this, pOrgModel, localPlotList, selectedMVSP.name);
	                break;
                case MVSinglePlot.MVSinglePlotType.FUNCTION:
	                fDialog = new MVFormFunction(this, pOrgModel, localPlotList, selectedMVSP.name);
                    break;
                case MVSinglePlot.MVSinglePlotType.PARAMFCT:
	                fDialog = new MVFormParameterFunction(this, pOrgModel, localPlotList, selectedMVSP.name);
	                break;
                case MVSinglePlot.MVSinglePlotType.DGL1GEW:
                    fDialog = new MVFormDgl1Gew(this, pOrgModel, localPlotList, selectedMVSP.name);
                    break;
                case MVSinglePlot.MVSinglePlotType.DGL2GEW:
                    fDialog = new MVFormDgl2Gew(this, pOrgModel, localPlotList, selectedMVSP.name);
                    break;
                case MVSinglePlot.MVSinglePlotType.DGLNGEW:
                    fDialog = new MVFormDglNGew(this, pOrgModel, localPlotList, selectedMVSP.name);
                    break;
                case MVSinglePlot.MVSinglePlotType.DGLSYSGEW:
                    fDialog = new MVFormDglSystemGew(this, pOrgModel, localPlotList, selectedMVSP.name);
                    break;
            }

            if (fDialog != null)
	            if (fDialog.ShowDialog() == DialogResult.OK)
	            {
	                dialogDataChanged = true;
                    updateDataGridViewPlots();
	            }
        }

        /// <summary>
        /// Opens the graphic-page assignment dialog with the model's graphics and the plot's own
        /// mvGraphicNamesList. After OK the grid is rebuilt, because a change of page membership
        /// changes the row shading.
        /// </summary>
        private  void callPlotsGraphicsInDialog(int rowIndex)
        {
            try
            {
	            if (rowIndex < 0 || rowIndex >= dataGridViewPlots.Rows.Count)
		            return;

	            string plotName = (string)dataGridViewPlots.Rows[rowIndex].Cells[Const_ColumnPlotName].Value;
	            MVSinglePlot selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
	            if (selectedMVSP == null)
	            {
		            MessageBox.Show($"Ausgewählter Plot [{plotName}] nicht vorhanden bzw. nicht gefunden!",
		                            "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
		            return;
	            }

	            using MVFormPlotGraphics fDialog = new MVFormPlotGraphics(pOrgModel.mvGraphicsList, plotName, selectedMVSP.mvGraphicNamesList);
	            if (fDialog?.ShowDialog() == DialogResult.OK)
	            {
		            dialogDataChanged = true;
		            updateDataGridViewPlots();
	            }
            }
            catch (Exception ex)
            {
	            showStdExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Inserts a copy right below the source row and names it with the suffix " - Kopie" (8
        /// characters), capped at 36 characters in total. A 30-character name keeps its first 28
        /// characters plus the suffix, while a 10-character name gives 18 characters. A second copy
        /// is refused until the first copy is renamed.
        /// </summary>
        private void copyPlotInDataGridViewPlots(int rowIndex)
        {
	        if (rowIndex < 0 || rowIndex >= dataGridViewPlots.Rows.Count)
		        return;

	        string plotName = (string)dataGridViewPlots.Rows[rowIndex].Cells[Const_ColumnPlotName].Value;
	        MVSinglePlot selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
	        if (selectedMVSP == null)
	        {
		        MessageBox.Show("Ausgewählter Plot [" + plotName + "] nicht vorhanden bzw. nicht gefunden!",
		                        "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
		        return;
	        }

	        string copyStr = " - Kopie";
	        string mvName = string.Empty;
	        if (plotName.Length > (36 - copyStr.Length))
                mvName = plotName.Substring(0, (36 - copyStr.Length)) + copyStr;
            else
                mvName = plotName + copyStr;

	        // The duplicate check covers only the generated copy name, which is why the message
	        // asks the user to rename the existing copy.
	        if (null != localPlotList.Find(x => string.Compare(mvName, x.name) == 0))
	        {
		        MessageBox.Show("Die Kopie des ausgewählten Plots [" + plotName + "] ist bereits vorhanden!\r\n"
		                        + "\nFür ein erneutes Kopieren des Plots benennen Sie erst die vorhandene Kopie [" + mvName +"] um!\r\n",
		                        "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
		        return;
	        }
	        else
	        {
		        // getCopy duplicates the whole plot, including its graphic-page list, so the copy
		        // appears on the same pages.
		        MVSinglePlot newPlot = selectedMVSP.getCopy();
		        newPlot.name = mvName;
		        localPlotList.Insert(rowIndex + 1, newPlot);
		        dialogDataChanged = true;
                updateDataGridViewPlots();
                // After the rebuild, the selection moves to the new copy at rowIndex + 1.
                dataGridViewPlots.CurrentCell = dataGridViewPlots.Rows[rowIndex + 1].Cells[Const_ColumnPlotName];
	        }
        }
        
        /// <summary>
        /// Opens the data view and export table for the named plot over the working list. On OK the
        /// grid is rebuilt, the same way as after the definition editor.
        /// </summary>
        private void callPlotDataViewAndExportDialog(int rowIndex)
        {
	        if (rowIndex < 0 || rowIndex >= dataGridViewPlots.Rows.Count)
		        return;

	        string plotName = (string)dataGridViewPlots.Rows[rowIndex].Cells[Const_ColumnPlotName].Value;
	        MVSinglePlot selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
	        if (selectedMVSP == null)
	        {
		        MessageBox.Show($"Ausgewählter Plot [{plotName}] nicht vorhanden bzw. nicht gefunden!",
		                        "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
		        return;
	        }

	        MVFormPlotDataAndExportTable fDialog = new MVFormPlotDataAndExportTable(this, pOrgModel, localPlotList, selectedMVSP.name);
	        if (fDialog?.ShowDialog() == DialogResult.OK)
	        {
		        dialogDataChanged = true;
		        updateDataGridViewPlots();
	        }
        }

        /// <summary>
        /// Opens the drawing-style dialog for one plot. The check that the found plot sits at
        /// rowIndex protects the write-back below, which replaces localPlotList[rowIndex] with
        /// whatever the dialog left in the array.
        /// </summary>
        private void callPlotAppearanceDialog(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= dataGridViewPlots.Rows.Count)
                return;

            string plotName = (string)dataGridViewPlots.Rows[rowIndex].Cells[Const_ColumnPlotName].Value;
            MVSinglePlot selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
            if (selectedMVSP == null)
            {
                MessageBox.Show($"Ausgewählter Plot [{plotName}] nicht vorhanden bzw. nicht gefunden!",
                                "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            
            int idx = localPlotList.IndexOf(selectedMVSP);
            if (idx != rowIndex)
            { 
                MessageBox.Show($"Ausgewählter Plot [{plotName}] nicht an vorgesehener Stelle rowIndex [{rowIndex}], sondern an Stelle [{idx}]!",
                                "Interner Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The one-element array lets the dialog put a different plot object in slot 0. No grid
            // rebuild follows, because pen settings are not shown in the grid.
            MVSinglePlot[] mvSPParam = new MVSinglePlot[] { selectedMVSP }; // muss als referenzierendes Array gemacht werden wegen pass by reference

            MVFormAppearancePlot fDialog = new MVFormAppearancePlot(this, pOrgModel, mvSPParam, string.Empty);
            if (fDialog?.ShowDialog() == DialogResult.OK)
            {
                localPlotList[rowIndex] = mvSPParam[0];
                dialogDataChanged = true;
            }
        }

        /// <summary>
        /// Same flow as callPlotAppearanceDialog, for the legend dialog: name lookup, index check,
        /// array wrapper and write-back on OK.
        /// </summary>
        private void callPlotLegendDialog(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= dataGridViewPlots.Rows.Count)
                return;

            string plotName = (string)dataGridViewPlots.Rows[rowIndex].Cells[Const_ColumnPlotName].Value;
            MVSinglePlot selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
            if (selectedMVSP == null)
            {
                MessageBox.Show($"Ausgewählter Plot [{plotName}] nicht vorhanden bzw. nicht gefunden!",
                                "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            int idx = localPlotList.IndexOf(selectedMVSP);
            if (idx != rowIndex)
            {
                MessageBox.Show($"Ausgewählter Plot [{plotName}] nicht an vorgesehener Stelle rowIndex [{rowIndex}], sondern an Stelle [{idx}]!",
                                "Interner Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            MVSinglePlot[] mvSPParam = new MVSinglePlot[] { selectedMVSP }; // muss als referenzierendes Array gemacht werden wegen pass by reference

            MVFormLegendPlot fDialog = new MVFormLegendPlot(this, pOrgModel, mvSPParam, string.Empty);
            if (fDialog?.ShowDialog() == DialogResult.OK)
            {
                localPlotList[rowIndex] = mvSPParam[0];
                dialogDataChanged = true;
            }
        }

        /// <summary>
        /// Edits the global constants in localScalarList, which is also the model's current list,
        /// with the working plots passed along. The plot grid is rebuilt after OK.
        /// </summary>
        private void callConstantsDefinitionsDialog()
        {
            MVFormConstantsGlobal fDialog = new MVFormConstantsGlobal(this, pOrgModel, localPlotList, localScalarList);
            if (fDialog.ShowDialog() == DialogResult.OK)
            {
                dialogDataChanged = true;
                updateDataGridViewPlots();
            }
        }

        /// <summary>
        /// A double click anywhere except the visibility check box opens the type-specific
        /// definition editor. A double click on a header gives a negative row index, which
        /// callPlotDefinitionsDialog ignores.
        /// </summary>
        private void dataGridViewPlots_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                if (e.ColumnIndex == Const_ColumnVisible)
                {
                    // die Spalte "Visible" ist als editierbare CheckBox definiert;
                    // wird jedoch ein Doppelklick auf den Check-Button ausgeführt, dann kommt der Dialog coll!
                    return;
                }
                else
                    callPlotDefinitionsDialog(e.RowIndex);
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Commits edits in the plot grid. A visibility change is written to the plot found by
        /// name. A rename in column 0 is normalised, checked for validity and uniqueness, and then
        /// stored at the same list index, relying on rows and list being aligned. A rejected name
        /// is written back into the cell so the grid shows the stored name again.
        /// </summary>
        private void dataGridViewPlots_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
	        try
	        {
                if (e.ColumnIndex == Const_ColumnVisible)
                { 
	                // An unset check box cell reads as null and is treated as not visible.
	                bool visible = (bool)(dataGridViewPlots.Rows[e.RowIndex].Cells[Const_ColumnVisible].Value ?? false);
		            string plotName = (string)dataGridViewPlots.Rows[e.RowIndex].Cells[Const_ColumnPlotName].Value ?? string.Empty;
		            MVSinglePlot mVSP = localPlotList.Find(x =>string.Compare(plotName, x.name) == 0);
		            if (mVSP == null)
		                return;
                    mVSP.visible = visible;
		            dialogDataChanged = true;
                }
                else if (e.ColumnIndex ==  0)
                {
	                string strNew = MVExpression.getPreparedPlotNameString((string)dataGridViewPlots.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? string.Empty);
                    string errorStr = string.Empty;

                    // The name is unchanged after normalisation. The stored name is still written
                    // back so the cell shows its normalised form, for example without stray
                    // spaces.
                    if (string.Compare(strNew, localPlotList[e.RowIndex].name) == 0)
                    { 
                        dataGridViewPlots.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localPlotList[e.RowIndex].name;
                        return;
                    }

	                if (!MVExpression.isValidPlotName(strNew, ref errorStr))
	                {
		                MessageBox.Show("Bitte prüfen Sie Ihre Eingabe! Der eingegebene Bezeichner [" + strNew + "] entspricht nicht den Vorgaben:\r\n" 
		                                + "\n" + errorStr + "\nDer Bezeichner wird wieder zurückgesetzt.",
		                                "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
		                dataGridViewPlots.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localPlotList[e.RowIndex].name;
		                return;
					}

                    // List.Contains uses Equals against a probe plot that carries only the new
                    // name, so it matches an existing plot only as far as MVSinglePlot equality
                    // compares names.
                    if (localPlotList.Contains(new MVSinglePlot(strNew)))
                    { 
                        MessageBox.Show($"Bitte prüfen Sie Ihre Eingabe!\r\n"
                                        + $"\nDer eingegebene Bezeichner [{strNew}] ist bereits vergeben und kann nur einmal benutzt werden. Der Bezeichner wird wieder zurückgesetzt.",
                                        "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        dataGridViewPlots.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localPlotList[e.RowIndex].name;
                        return;
                    }

                    localPlotList[e.RowIndex].name = strNew;
                    dataGridViewPlots.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = strNew;

                    dialogDataChanged = true;
                }
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Shared Click handler for every plot context-menu item, dispatching on sender. The
        /// constants item works without a selection; all other items need a selected row, and with
        /// MultiSelect off, SelectedRows[0] is the only one.
        /// </summary>
        private void contextMenuItemPlotOverview_Click(object sender, EventArgs e)
        {
	        try
	        {
                if (questionForCancellation())
                    return;

                if (sender == contextMenuItemPlotConstants)
                        callConstantsDefinitionsDialog();
                else
		        {
                    if (!((dataGridViewPlots.SelectedRows?.Count) > 0))
                        return;

                    int selectedIndex = dataGridViewPlots.SelectedRows[0].Index;

                    if (sender == contextMenuItemPlotDefinition)
                        callPlotDefinitionsDialog(selectedIndex);
                    else if (sender == contextMenuItemPlotInGraphics)
                        callPlotsGraphicsInDialog(selectedIndex);
                    else if (sender == contextMenuItemPlotCopy)
			            copyPlotInDataGridViewPlots(selectedIndex);
                    else if (sender == contextMenuItemPlotData)
                        callPlotDataViewAndExportDialog(selectedIndex);
                    else if (sender == contextMenuItemPlotAppearance)
                        callPlotAppearanceDialog(selectedIndex);
                    else if (sender == contextMenuItemPlotLegend)
                        callPlotLegendDialog(selectedIndex);
		        }
	        }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Swaps the current plot with its neighbour in both localPlotList and the grid, keeping
        /// them aligned. Moving down needs prevRow &lt; Count-1 and moving up needs prevRow &gt;=
        /// 1. With 4 rows, row 3 cannot move down, and row 1 moving up trades places with row 0.
        /// </summary>
        private void buttonMovePlotUpOrDown_Click(object sender, EventArgs e)
        {
	        try
	        {
                if (questionForCancellation())
                    return;

                int prevRow = dataGridViewPlots.CurrentRow?.Index ?? -1;

                int newRow = 0;

                if (sender == buttonMoveDownPlot)
                { 
                    if (prevRow < 0 || prevRow >= dataGridViewPlots.Rows.Count-1)
		                return;
                    newRow = prevRow + 1;
                }
                else if (sender == buttonMoveUpPlot)
                { 
                    if (prevRow <= 0 || prevRow > dataGridViewPlots.Rows.Count-1)
		                return;
                    newRow = prevRow - 1;
                }
                else
                    return;

                MVSinglePlot mvSP = localPlotList[prevRow];
                localPlotList[prevRow] = localPlotList[newRow];
                localPlotList[newRow] = mvSP;

                // Only the moved row is removed and reinserted at newRow; the neighbour shifts
                // into the freed slot by itself. With 4 rows, moving row 2 down removes it, old
                // row 3 becomes row 2, and the moved plot goes in at row 3.
                dataGridViewPlots.Rows.RemoveAt(prevRow); 
                // The row colour has to be set on RowTemplate before Insert, the same way as in
                // updateDataGridViewPlots.
                if (mvSP.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                    dataGridViewPlots.RowTemplate.DefaultCellStyle.BackColor = Color.Gainsboro;
                else
                    dataGridViewPlots.RowTemplate.DefaultCellStyle.BackColor = Color.White;
                dataGridViewPlots.Rows.Insert(newRow, mvSP.name, mvSP.visible, mvSP.getPlotTypeInfoString(), getPlotFctStr(mvSP));   
                dataGridViewPlots.CurrentCell = dataGridViewPlots.Rows[newRow].Cells[Const_ColumnPlotName];
                dialogDataChanged = true;
	        }
            catch (Exception ex)
            {
		        showStdExceptionMessage(ex);
	        }
        }

        /// <summary>
        /// Fills the lower grid for one plot. For a plot that is not an ordinary differential
        /// equation, the grid is cleared, localAddFctList becomes null and the menu is disabled.
        /// Otherwise localAddFctList aliases the plot's mvAddFctList, and the selection is restored
        /// by name and then by index, as in updateDataGridViewPlots.
        /// </summary>
        private void updateDataGridViewAddFcts(MVSinglePlot mvSP)
        {
            if (!mvSP.isDglGew())
            { 
                dataGridViewAddFcts.Rows.Clear();
                localAddFctList = null;
                contextMenuItemsAddFctsSetEnable(false);
                return;
            }

            RalneMexGew ralneMex = (RalneMexGew)mvSP;
            localAddFctList = ralneMex.mvAddFctList;

            contextMenuItemsAddFctsSetEnable(localAddFctList.Count > 0);

            string selectedRowsAddFctName = (string)(dataGridViewAddFcts.CurrentRow?.Cells[Const_ColumnAddFctName]?.Value) ?? string.Empty;
            int selectedRowsIndex = dataGridViewAddFcts.CurrentRow?.Index ?? -1;
            dataGridViewAddFcts.Rows.Clear();
            bool newSelectionEstablished = false;

            foreach (MVAddDglFct mvAddFct in ralneMex.mvAddFctList)
            {
                // mcFct may be null, so its text is read with ?. before it is passed to
                // limitedOnEPSL with the same length limit as plot rows.
                int newRowIdx = dataGridViewAddFcts.Rows.Add(mvAddFct.name, mvAddFct.visible, mvAddFct.getAddFctTypeInfoString(),
                                                             MVExpression.limitedOnEPSL(mvAddFct.mcFct?.fctStr, Const_MaxFctStringLength));

                if (string.Compare(mvAddFct.name, selectedRowsAddFctName) == 0)
                {
                    dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[newRowIdx].Cells[Const_ColumnAddFctName];
                    newSelectionEstablished = true;
                }
            }

            // wenn die DGL-Zusatzfunktion nicht mehr existiert  wegen Drag and Drop DGL-Zusatzfunktionen-Liste in Liste der Plots
            if (!newSelectionEstablished)
                if (selectedRowsIndex != -1 && selectedRowsIndex < dataGridViewAddFcts.Rows.Count)
                {
                    dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[selectedRowsIndex].Cells[Const_ColumnAddFctName];
                }
        }


		/// <summary>
		/// Toggles the add-function menu items that need an entry. The global-constants item stays
		/// on. Appearance and legend are narrowed again by dataGridViewAddFcts_SelectionChanged for
		/// functions that are not drawable.
		/// </summary>
		private void contextMenuItemsAddFctsSetEnable(bool en)
		{
            contextMenuItemAddFctEdit.Enabled             = en;
            contextMenuItemAddFctAppearance.Enabled       = en;
            contextMenuItemAddFctLegend.Enabled           = en;
            contextMenuItemAddFctCopy.Enabled             = en;
            contextMenuItemAddFctLocalConstants.Enabled   = en;
		}

		/// <summary>
		/// Keeps the lower grid in step with the selected plot. It is raised by user clicks and
		/// also during grid rebuilds, row inserts and deletes.
		/// </summary>
		private void dataGridViewPlots_SelectionChanged(object sender, EventArgs e)
		{
            try
            {
                if (!(dataGridViewPlots.SelectedRows?.Count > 0))
                    return;
	            string plotName = (string)dataGridViewPlots.SelectedRows[0].Cells[Const_ColumnPlotName].Value;
                // Mono raises this event from Rows.Add/Insert before the new row has its name; the
                // callers run it again once the row is filled.
                if (string.IsNullOrEmpty(plotName)) return;
	            // A name missing from localPlotList means grid and list are out of step; the lower
	            // grid is then left as it was.
	            MVSinglePlot selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
	            if (selectedMVSP == null)
	            {
		            MessageBox.Show("Ausgewählter Plot [" + plotName + "] nicht vorhanden bzw. nicht gefunden!",
		                            "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
		            return;
	            }

                updateDataGridViewAddFcts(selectedMVSP);
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }


        /// <summary>
        /// Re-checks the plot and add-function selection and enables the appearance and legend
        /// items only when the selected add function is drawable.
        /// </summary>
        private void dataGridViewAddFcts_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                if (!(dataGridViewPlots.SelectedRows?.Count > 0))
                    return;
                    string plotName = (string)dataGridViewPlots.SelectedRows[0].Cells[Const_ColumnPlotName].Value;
                MVSinglePlot selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
                if (selectedMVSP == null)
                {
                    MessageBox.Show($"Ausgewählter Plot [{plotName}] nicht vorhanden bzw. nicht gefunden!",
                                    "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }

                if (!selectedMVSP.isDglGew())
                    return;

                string addFctName = string.Empty;
                if (!(dataGridViewAddFcts.SelectedRows?.Count > 0))
                    return;
                    addFctName = (string)dataGridViewAddFcts.SelectedRows[0].Cells[Const_ColumnAddFctName].Value;
                if (string.IsNullOrEmpty(addFctName)) return;   // a row Mono has not filled yet
                MVAddDglFct selectedMVSPAddFct = ((RalneMexGew)selectedMVSP).mvAddFctList.Find(x => string.Compare(addFctName, x.name) == 0);
                if (selectedMVSPAddFct == null)
                {
                    MessageBox.Show($"Ausgewählte Zusatzfunktion [{addFctName}] nicht vorhanden bzw. nicht gefunden!",
                                    "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }

                int selectedIndex = dataGridViewAddFcts.SelectedRows[0].Index;
                if (selectedIndex < 0 || selectedIndex >= dataGridViewAddFcts.Rows.Count)
                    return;
                
				contextMenuItemAddFctAppearance.Enabled = selectedMVSPAddFct.isDrawable();
				contextMenuItemAddFctLegend.Enabled = selectedMVSPAddFct.isDrawable();
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Passes the button as sender to the menu handler, which treats it like "Bearbeiten". With
        /// no add-function row selected, an empty name goes to the editor dialog.
        /// </summary>
        private void buttonAddFct_Click(object sender, EventArgs e)
        {
            contextMenuItemAddFctOverview_Click(sender, null);
        }

        /// <summary>
        /// Passes the grid as sender to the menu handler, so a double click acts like "Bearbeiten"
        /// on the selected entry.
        /// </summary>
        private void dataGridViewAddFcts_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            contextMenuItemAddFctOverview_Click(sender, null);
        }

        /// <summary>
        /// Same commit logic as dataGridViewPlots_CellEndEdit, applied to localAddFctList and
        /// therefore directly to the selected plot's add functions.
        /// </summary>
        private void dataGridViewAddFcts_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == Const_ColumnAddFctVisible)
                {
                    bool visible = (bool)(dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctVisible].Value ?? false);
                    string addFctName = (string)dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctName].Value ?? string.Empty;
                    MVAddDglFct selectedMVSPAddFct = localAddFctList.Find(x => string.Compare(addFctName, x.name) == 0);
                    if (selectedMVSPAddFct == null)
                        return;
                    selectedMVSPAddFct.visible = visible;
                    dialogDataChanged = true;
                }
                else if (e.ColumnIndex == Const_ColumnAddFctName)
                {
                    string strNew = MVExpression.getPreparedPlotNameString((string)dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? string.Empty);
                    string errorStr = string.Empty;

                    if (string.Compare(strNew, localAddFctList[e.RowIndex].name) == 0)
                    { 
                        dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localAddFctList[e.RowIndex].name;
                        return;
                    }

                    if (!MVExpression.isValidPlotName(strNew, ref errorStr))
                    { 
                        MessageBox.Show("Bitte prüfen Sie Ihre Eingabe! Der eingegebene Bezeichner [" + strNew + "] entspricht nicht den Vorgaben:\r\n" 
                                        + "\n" + errorStr + "\nDer Bezeichner wird wieder zurückgesetzt.",
                                        "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localAddFctList[e.RowIndex].name;
                        return;
                    }

                    // The explicit type argument selects LINQ's Enumerable.Contains over
                    // IEnumerable<MVSinglePlot>, so this List<MVAddDglFct> can be searched with a
                    // probe of the base class MVSinglePlot.
                    if (localAddFctList.Contains<MVSinglePlot>(new MVSinglePlot(strNew)))
                    { 
                        MessageBox.Show("Bitte prüfen Sie Ihre Eingabe!\r\n"
                                        + "\nDer eingegebene Bezeichner [" + strNew + "] ist bereits vergeben und kann nur einmal benutzt werden. Der Bezeichner wird wieder zurückgesetzt.",
                                        "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localAddFctList[e.RowIndex].name;
                        return;
                    }
                
                    localAddFctList[e.RowIndex].name = strNew;
                    dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = strNew;

                    dialogDataChanged = true;
                }
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Opens the add-function editor for the given plot. An empty name is passed when no entry
        /// is selected or the lookup failed. After OK the plot grid is rebuilt.
        /// </summary>
        private void callAddFctsDefinitionsDialog(RalneMexGew pt, MVAddDglFct mvAddFct)
        {
            string addFctName = mvAddFct?.name  ?? string.Empty;

            using MVFormDglAddFcts fDialog = new MVFormDglAddFcts(this, pOrgModel, localPlotList, pt, addFctName);
            if (fDialog.ShowDialog() == DialogResult.OK)
            {
                dialogDataChanged = true;
                updateDataGridViewPlots();
            }
        }

        /// <summary>
        /// Copies an add function with the same naming rule as plot copies: " - Kopie" appended and
        /// at most 36 characters in total. The copy is inserted below the source in the plot's
        /// list, which is the same list object as localAddFctList when pt is the selected plot.
        /// Then the lower grid is rebuilt and the copy is selected.
        /// </summary>
        private void copyAddFctInDataGridViewAddFcts(RalneMexGew pt, MVAddDglFct mvAddFct, int rowIndex)
        {
	        string addFctName = mvAddFct.name;

	        string copyStr = " - Kopie";
	        string mvName = string.Empty;
	        if (addFctName.Length > (36 - copyStr.Length))
                mvName = addFctName.Substring(0, (36 - copyStr.Length)) + copyStr;
            else
                mvName = addFctName + copyStr;

	        if (null != pt.mvAddFctList.Find(x => string.Compare(mvName, x.name) == 0))
	        {
		        MessageBox.Show("Die Kopie der ausgewählten Zusatzfunktion [" + addFctName + "] ist bereits vorhanden!\r\n"
		                        + "\nFür ein erneutes Kopieren der Zusatzfunktion benennen Sie erst die vorhandene Kopie [" + mvName +"] um!\r\n",
		                        "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
		        return;
	        }
	        else
	        {
		        // getCopy is cast back to MVAddDglFct because the list holds that type.
		        MVAddDglFct newMVAddFct = (MVAddDglFct)mvAddFct.getCopy();
		        newMVAddFct.name = mvName;
		        pt.mvAddFctList.Insert(rowIndex + 1, newMVAddFct);
		        dialogDataChanged = true;
                updateDataGridViewAddFcts(pt);
                dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[rowIndex + 1].Cells[Const_ColumnAddFctName];
	        }
        }

        /// <summary>
        /// Opens the local-constants dialog on a two-element list of the add function and its
        /// parent plot, plus the function's own constants and the global working constants. After
        /// OK, slot 0 is copied onto mvAddFct, so a replacement object left there by the dialog
        /// takes effect.
        /// </summary>
        private void callAddFctsConstantsDefinitionsDialog(RalneMexGew pt, MVAddDglFct mvAddFct, int rowIndex)
        {
            List<MVSinglePlot> allPlots = new List<MVSinglePlot>() { mvAddFct, pt };
            using MVFormConstantsLocal fDialog = new MVFormConstantsLocal(this, pOrgModel, allPlots, mvAddFct.mcScalarList, localScalarList);
            if (fDialog.ShowDialog() == DialogResult.OK)
            {
                List<MCScalar> localAddFct_mcSL_holder = mvAddFct.mcScalarList; // localAddFct_mcSL_holder wird auf jeden Fall erstmal benötigt - wegen copyTo
                ((MVAddDglFct)allPlots[0]).copyTo(mvAddFct);
                mvAddFct.mcScalarList = localAddFct_mcSL_holder; // wieder zurückholen!// ACHTUNG
                dialogDataChanged = true;
                updateDataGridViewAddFcts(pt);
            }
        }

        /// <summary>
        /// Opens the drawing-style dialog for the parent plot with the add function's name, so the
        /// dialog can address that one function. On OK the parent plot's slot in localPlotList is
        /// replaced with what the dialog returned.
        /// </summary>
        private void callAddFctsAppearanceDialog(MVSinglePlot pt, MVAddDglFct mvAddFct)
        {
            string addFctName = mvAddFct?.name ?? string.Empty;
            MVSinglePlot[] mvSPParam = new MVSinglePlot[] { pt }; // muss als referenzierendes Array gemacht werden wegen pass by reference
            int idx = localPlotList.IndexOf(pt);

            MVFormAppearancePlot fDialog = new MVFormAppearancePlot(this, pOrgModel, mvSPParam, addFctName);
            if (fDialog.ShowDialog() == DialogResult.OK)
            {
                localPlotList[idx] = mvSPParam[0];
                dialogDataChanged = true;
            }
        }

        /// <summary>
        /// Same flow as callAddFctsAppearanceDialog, for the legend dialog.
        /// </summary>
        private void callAddFctsLegendDialog(MVSinglePlot pt, MVAddDglFct mvAddFct)
        {
            string addFctName = mvAddFct?.name ?? string.Empty;
            MVSinglePlot[] mvSPParam = new MVSinglePlot[] { pt }; // muss als referenzierendes Array gemacht werden wegen pass by reference
            int idx = localPlotList.IndexOf(pt);

            MVFormLegendPlot fDialog = new MVFormLegendPlot(this, pOrgModel, mvSPParam, addFctName);
            if (fDialog?.ShowDialog() == DialogResult.OK)
            {
                localPlotList[idx] = mvSPParam[0];
                dialogDataChanged = true;
            }
        }

        /// <summary>
        /// Shared handler for the add-function menu, the "Zusatzfunktionen..." button and a double
        /// click on the lower grid. Global constants need no selection. Every other action needs a
        /// selected plot that is an ordinary differential equation. Edit and its aliases may run
        /// with no add function selected, while copy, local constants, appearance and legend need
        /// an existing selected entry.
        /// </summary>
        private void contextMenuItemAddFctOverview_Click(object sender, EventArgs e)
        {
	        try
	        {
                if (questionForCancellation())
                    return;

                if (sender == contextMenuItemAddFctGlobalConstants)
                    callConstantsDefinitionsDialog();
		        else
		        {
                    if (!((dataGridViewPlots.SelectedRows?.Count) > 0))
                        return;
	                string plotName = (string)dataGridViewPlots.SelectedRows[0].Cells[Const_ColumnPlotName].Value;
	                MVSinglePlot selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
	                if (selectedMVSP == null)
	                {
		                MessageBox.Show("Ausgewählter Plot [" + plotName + "] nicht vorhanden bzw. nicht gefunden!",
		                                "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
		                return;
	                }
	                if (!selectedMVSP.isDglGew())
	                {
		                MessageBox.Show("Ausgewählter Plot [" + plotName + "] aus der Plot-Tabelle ist keine (gewöhnliche) Differentialgleichung! Der Plot ist vom Typ ["
		                                + selectedMVSP.getSinglePlotType().ToString() + "].\r\n" + "Zusatzfunktionen können nur für Differentialgleichungen definiert werden.",
		                                "Information:", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
		                return;
	                }

	                string addFctName = string.Empty;

	                // These three senders open the editor whether or not an entry is selected. A
	                // failed lookup passes null, which callAddFctsDefinitionsDialog turns into an
	                // empty name.
	                if (sender == contextMenuItemAddFctEdit || sender == dataGridViewAddFcts || sender == buttonAddFct)
	                {
                        if ((dataGridViewAddFcts.SelectedRows?.Count) > 0)
		                    addFctName = (string)dataGridViewAddFcts.SelectedRows[0].Cells[Const_ColumnAddFctName].Value;
		                MVAddDglFct mvAddFct = ((RalneMexGew)selectedMVSP).mvAddFctList.Find(x => string.Compare(addFctName, x.name) == 0);
		                callAddFctsDefinitionsDialog((RalneMexGew)selectedMVSP, mvAddFct);
	                }
	                else
	                {
                        if (!((dataGridViewAddFcts.SelectedRows?.Count) > 0))
                            return;
		                addFctName = (string)dataGridViewAddFcts.SelectedRows[0].Cells[Const_ColumnAddFctName].Value;
		                MVAddDglFct selectedMVSPAddFct = ((RalneMexGew)selectedMVSP).mvAddFctList.Find(x => string.Compare(addFctName, x.name) == 0);
		                if (selectedMVSPAddFct == null)
		                {
			                MessageBox.Show("Ausgewählte Zusatzfunktion [" + addFctName + "] nicht vorhanden bzw. nicht gefunden!",
			                                "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
			                return;
		                }

		                int selectedIndex = dataGridViewAddFcts.SelectedRows[0].Index;
		                if (selectedIndex < 0 || selectedIndex >= dataGridViewAddFcts.Rows.Count)
			                return;

                        if (sender == contextMenuItemAddFctCopy)
			                copyAddFctInDataGridViewAddFcts((RalneMexGew)selectedMVSP, selectedMVSPAddFct, selectedIndex);
                        else if (sender == contextMenuItemAddFctLocalConstants)
                            callAddFctsConstantsDefinitionsDialog((RalneMexGew)selectedMVSP, selectedMVSPAddFct, selectedIndex);
                        else if (sender == contextMenuItemAddFctAppearance)
                            callAddFctsAppearanceDialog(selectedMVSP, selectedMVSPAddFct);
                        else if (sender == contextMenuItemAddFctLegend)
                            callAddFctsLegendDialog(selectedMVSP, selectedMVSPAddFct);
	                }
		        }
	        }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Same swap logic and bounds as buttonMovePlotUpOrDown_Click, applied to localAddFctList
        /// and the lower grid. The selected plot's function order changes directly, and no row
        /// colour is set.
        /// </summary>
        private void buttonMoveAddFctUpOrDown_Click(object sender, EventArgs e)
        {
	        try
	        {
                if (questionForCancellation())
                    return;

                int prevRow = dataGridViewAddFcts.CurrentRow?.Index ?? -1;

                int newRow;

                if (sender == buttonMoveDownAddFct)
                { 
                    if (prevRow < 0 || prevRow >= dataGridViewAddFcts.Rows.Count-1)
		                return;
                    newRow = prevRow + 1;
                }
                else if (sender == buttonMoveUpAddFct)
                { 
                    if (prevRow <= 0 || prevRow > dataGridViewAddFcts.Rows.Count-1)
		                return;
                    newRow = prevRow - 1;
                }
                else
                    return;

                MVAddDglFct mvAddDglFct = localAddFctList[prevRow];
                localAddFctList[prevRow] = localAddFctList[newRow];
                localAddFctList[newRow] = mvAddDglFct;

                dataGridViewAddFcts.Rows.RemoveAt(prevRow);    
                dataGridViewAddFcts.Rows.Insert(newRow, mvAddDglFct.name, mvAddDglFct.visible, mvAddDglFct.getAddFctTypeInfoString(),
                                                        MVExpression.limitedOnEPSL(mvAddDglFct.mcFct?.fctStr, Const_MaxFctStringLength));      
                dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[newRow].Cells[Const_ColumnAddFctName];

                dialogDataChanged = true;
	        }
	        catch (Exception ex)
	        {
		        showStdExceptionMessage(ex);
	        }
        }

        /// <summary>
        /// Starts a drag of one plot when the left or middle mouse button goes down on a row
        /// header. The plot object itself, not a copy, is wrapped in a new MVModel and handed to
        /// MVFormMain.dragMVModel with this grid as the source.
        /// </summary>
        private void dataGridViewPlots_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                    if (e.ColumnIndex != Const_ColumnRowHeader) // die ganze Row muss zum Drag-markiert sein
                        return;

                    if ( e.Button == System.Windows.Forms.MouseButtons.Right)
                        return;

                    if (e.RowIndex < 0 || e.RowIndex >= dataGridViewPlots.Rows.Count)
                        return;

                    if (questionForCancellation())
                        return;

                    string plotName = (string)dataGridViewPlots.Rows[e.RowIndex].Cells[Const_ColumnPlotName].Value;
                    MVSinglePlot selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
                    if (selectedMVSP == null)
                    {
                        MessageBox.Show("Ausgewählter Plot [" + plotName + "] nicht vorhanden bzw. nicht gefunden!",
                                        "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                        return;
                    }

                    MVModel mvMod = new MVModel();
                    mvMod.mvSinglePlotList.Add(selectedMVSP);
                    MVFormMain.dragMVModel(dataGridViewPlots, mvMod);
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Starts a drag of one add function from its row header. The payload model holds the add
        /// function and an MVFctDefinition built from the parent plot and that function under a
        /// fixed internal name. dataGridViewPlots_DragDrop later renames that function entry to the
        /// add function's name.
        /// </summary>
        private void dataGridViewAddFcts_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                    if (e.ColumnIndex != Const_ColumnRowHeader) // die ganze Row muss zum Drag-markiert sein
                        return;

                    if ( e.Button == System.Windows.Forms.MouseButtons.Right)
                        return;

                    if (e.RowIndex < 0 || e.RowIndex >= dataGridViewAddFcts.Rows.Count)
                        return;

                    if (questionForCancellation())
                        return;


                    if (!((dataGridViewPlots.SelectedRows?.Count) > 0))
                            return;
                    string plotName = (string)dataGridViewPlots.SelectedRows[0].Cells[Const_ColumnPlotName].Value;
                MVSinglePlot selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
                if (selectedMVSP == null)
                {
                    MessageBox.Show($"Ausgewählter Plot [{plotName}] nicht vorhanden bzw. nicht gefunden!",
                                    "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }
                if (!selectedMVSP.isDglGew())
                {
                    MessageBox.Show("Ausgewählter Plot [" + plotName + "] aus der Plot-Tabelle ist keine (gewöhnliche) Differentialgleichung! Der Plot ist vom Typ ["
                                    + selectedMVSP.getSinglePlotType().ToString() + "].\r\n" + "Zusatzfunktionen können nur für Differentialgleichungen definiert sein.",
                                    "Information:", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    return;
                }

                string addFctName = string.Empty;
                addFctName = (string)dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctName].Value;
                MVAddDglFct selectedMVSPAddFct = ((RalneMexGew)selectedMVSP).mvAddFctList.Find(x => string.Compare(addFctName, x.name) == 0);
                if (selectedMVSPAddFct == null)
                {
                    MessageBox.Show($"Ausgewählte Zusatzfunktion [{addFctName}] nicht vorhanden bzw. nicht gefunden!",
                                    "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }

                MVModel mvMod = new MVModel();
                mvMod.mvSinglePlotList.Add(selectedMVSPAddFct);
                // The internal name is only a placeholder until a drop target renames the function
                // entry.
                mvMod.mvSinglePlotList.Add(new MVFctDefinition("MVAddDglInternalName_jfd7kj3w", (RalneMexGew)selectedMVSP, selectedMVSPAddFct));
                MVFormMain.dragMVModel(dataGridViewAddFcts, mvMod);
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }
        
        /// <summary>
        /// The effect is reset to None first, so the drop is refused when a computation blocks the
        /// handler or dragOver throws. MVFormMain.dragOver then decides on the effect.
        /// </summary>
        private void dataGridViewPlots_DragOver(object sender, DragEventArgs e)
        {
	        try
	        {
                e.Effect = DragDropEffects.None;

                if (questionForCancellation())
                    return;

                MVFormMain.dragOver(this, e);
	        }
            catch (Exception ex)
            {
		        showStdExceptionMessage(ex);
	        }
        }

        /// <summary>
        /// Same as dataGridViewPlots_DragOver, for the lower grid.
        /// </summary>
        private void dataGridViewAddFcts_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                e.Effect = DragDropEffects.None;

                if (questionForCancellation())
                    return;

                MVFormMain.dragOver(this, e);
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }

        private bool validationCheck(MCScalar mvConstDef, out string rc_Str)
		{
			bool validate = true;
			rc_Str = string.Empty;

            MVExpression.isValidName(mvConstDef.name, ref rc_Str);

            if (rc_Str.Length > 0)
            {
                MessageBox.Show($"Bitte prüfen Sie Ihre Eingaben!\r\n\r\n{rc_Str}", "Fehler");
                return rc_Str.Length == 0;
            }

            MVModel tmp = new MVModel() { mvSinglePlotList = this.localPlotList };

            if (!tmp.checkForUsedVariable(mvConstDef.name, ref rc_Str))
            {
                if (MessageBox.Show($"Die Konstante [{mvConstDef.name}] ist bereits als Variable, Funktion oder Ableitung in folgenden Plots in Gebrauch:\r\n\r\n{rc_Str}"
                                    +"\r\nDieser Namens-Konflikt könnte zu fehlerhaften Berechnungen und zu Problemen bei einer anschließenden Umbenennung führen!\r\n"
                                    +"\r\nSoll die Konstante dennoch unter diesem Namen definiert werden?",
                                    "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
                    return validate;
                else
                    return !validate;
            }

			return validate;
}

        /// <summary>
        /// Loads only the first dropped file into a temporary model. Plots with an existing name
        /// replace the working plot and keep its graphic pages; new plots are appended and placed
        /// on the current graphic page. Add-function entries are skipped. When the plot limit is
        /// hit, the loop stops and plots taken so far stay.
        /// </summary>
        private void dataGridViewPlots_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                string[] fileList = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                if (fileList != null)
                    if (fileList.Length > 0)
                        if (MVFormMain.dragAndDrop_FileLoad(fileList[0], pOrgModel.mvGraphics, out MVModel mvMod, out _))
                        {
                            int countNewSinglePlots = 0;
                            int addPlotIdx = 0;
                            if (!mvMod.hasSinglePlots())
                            {                                
                                MessageBox.Show($"Hierher können nur Plots gezogen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                return;
                            }
                            // A payload from an add-function drag carries a FUNCTION entry with
                            // the add function's name, so it lands in the plot list as an ordinary
                            // function plot named like that add function.
                            if (mvMod.hasAddFct())
                            {
                                // wir sind auf der Ebene der Plots, also ignorieren wir hier die zusätzlichen Zusatzfunktionen; 
                                // daher den Namen der den DGL-Zusatzfunktions-Funktionen zuweisen
                                MVSinglePlot mvZF = mvMod.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.DGLADDFCT);
                                MVSinglePlot mvFct = mvMod.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.FUNCTION);
                                if (mvZF != null && mvFct != null)
                                    mvFct.name = mvZF.name;
                                else
                                    throw new Exception("Interner Datenfehler! Es liegt nur eine RalneMex-Zusatzfunktion allein vor, - ohne Funktion!");
                            }

                            foreach (MVSinglePlot mvSP in mvMod.mvSinglePlotList)
                            {
                                if (mvSP.isDglAddFct())
                                    continue; // ein einzeln gezogener MVAddFct Plot wird ignoriert, da nicht davon ausgegangen werden kann, dass die zuweisende RalneMexGew in den Plots vorliegt

                                MVSinglePlot found = localPlotList.Find(x => string.Compare(x.name, mvSP.name) == 0);
                                if (found != null) // vorhandenen Plot ersetzen
                                {
                                    // A new list is made from the replaced plot's graphic names,
                                    // so the incoming plot appears on the same pages.
                                    mvSP.mvGraphicNamesList = new List<string>(found.mvGraphicNamesList);  // existierende Grafiken müssen übernommen werden
                                    addPlotIdx = localPlotList.IndexOf(found);
                                    localPlotList[addPlotIdx] = mvSP; 
                                }
                                else
                                {
                                    if (localPlotList.Count >= MVModel.Const_MaxPlots)
                                    { 
                                        MessageBox.Show("Die maximale Anzahl [300] von Plots ist bereits erreicht! Die Funktion kann nicht in die Liste aufgenommen werden!",
                                                        "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        break; // alle Plots überprüfen verwerfen
                                    }
                                    // New plots get only the model's current graphic page.
                                    mvSP.mvGraphicNamesList = new List<string>() { pOrgModel.mvGraphics.name }; // neue Plots werden auf der aktuellen Grafik-Seite abgelegt
					                localPlotList.Add(mvSP);
                                    addPlotIdx = localPlotList.Count - 1;
                                }

                                countNewSinglePlots++;
                            }
                            
                            if (countNewSinglePlots > 0)
                            {
                                dialogDataChanged = true;
                                updateDataGridViewPlots();
                            }
                        }
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }

        }

        /// <summary>
        /// Takes one add function from the first dropped file into the selected plot, which must be
        /// an ordinary differential equation. A DGLADDFCT entry is used as it is. Otherwise the
        /// first FUNCTION entry is wrapped as a new MVAddDglFct under its own name. A same-named
        /// entry is replaced; otherwise the function is appended unless 200 entries already exist.
        /// </summary>
        private void dataGridViewAddFcts_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                string[] fileList = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                if (fileList != null)
                    if (fileList.Length > 0)
                        if (MVFormMain.dragAndDrop_FileLoad(fileList[0], pOrgModel.mvGraphics, out MVModel mvMod, out _))
                        {
                            int countNewSinglePlots = 0;
                            MVSinglePlot selectedMVSP = null;
                            int addPlotDglZFIdx = 0;
                            if (!mvMod.hasSinglePlots())
                            {                                
                                MessageBox.Show("Hierher können nur Zusatzfunktionen und Funktionen gezogen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                return;
                            }

                            if (!(dataGridViewPlots.SelectedRows?.Count > 0))
                                return;

                            string plotName = (string)dataGridViewPlots.SelectedRows[0].Cells[Const_ColumnPlotName].Value;
                            selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
                            if (selectedMVSP == null)
                            {
                                MessageBox.Show($"Selektierter Plot [{plotName}] nicht vorhanden bzw. nicht gefunden!",
                                                "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                                return;
                            }
                            if (!selectedMVSP.isDglGew())
                            {
                                MessageBox.Show("Selektierter Plot [" + plotName + "] aus der Plot-Tabelle ist keine (gewöhnliche) Differentialgleichung! Der Plot ist vom Typ ["
                                                + selectedMVSP.getSinglePlotType().ToString() + "].\r\n" + "Zusatzfunktionen können nur für Differentialgleichungen definiert werden.",
                                                "Information:", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                                return;
                            }

                            MVSinglePlot mvSP = mvMod.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.DGLADDFCT);

                                if (mvSP == null)
                                {
                                    // The cast is safe because the entry was picked by its
                                    // FUNCTION type tag.
                                    MVFctDefinition mvF = (MVFctDefinition)mvMod.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.FUNCTION);
                                    if (mvF != null)
                                        mvSP = new MVAddDglFct(mvF.name, mvF);
                                }

                                if (mvSP == null)
                                    { MessageBox.Show("Hierher können nur Zusatzfunktionen oder Funktionen gezogen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning); return; }

                                List<MVAddDglFct> localList = ((RalneMexGew)selectedMVSP).mvAddFctList;
                                MVAddDglFct found = localList.Find(x => string.Compare(x.name, mvSP.name) == 0);
                                if (found != null) // vorhandenen Plot ersetzen
                                {
                                    addPlotDglZFIdx = localList.IndexOf(found);
                                    localList[addPlotDglZFIdx] = (MVAddDglFct)mvSP;
                                }
                                else
                                {
                                    if (localList.Count >= 200)
                                    { 
                                        MessageBox.Show("Die maximale Anzahl [200] von Zusatzfunktionen ist bereits erreicht! Die Funktion kann nicht in die Liste aufgenommen werden!",
                                                        "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return; // alle Plots überprüfen verwerfen
                                    }
                                    localList.Add((MVAddDglFct)mvSP);
                                    addPlotDglZFIdx = localList.Count - 1;
                                }

                                countNewSinglePlots++;
                            

                            if (countNewSinglePlots > 0)
                            {
                                dialogDataChanged = true;
                                updateDataGridViewAddFcts(selectedMVSP);
                            }
                        }
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }

        }
        
        /// <summary>
        /// Disables both grids and the add and solve buttons and shows the wait cursor while a
        /// solve runs. OK, Apply and Cancel stay enabled, and their handlers block through
        /// questionForCancellation. resetCtsAndToken runs on both transitions; the solve button
        /// calls this before Task.Factory.StartNew reads cancellationToken.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            dataGridViewPlots.Enabled     = isEn;
            dataGridViewAddFcts.Enabled   = isEn;
            buttonAddFct.Enabled          = isEn;
            buttonComputeSolutions.Enabled  = isEn;
            Cursor                        = isEn ? orgCursor : Cursors.WaitCursor;
            
            resetCtsAndToken();
        }

        /// <summary>
        /// Asks MCTask about the current solver task. A true result makes almost every handler in
        /// this form return without acting, and makes FormClosing refuse to close.
        /// </summary>
        private bool questionForCancellation()
        {
            return MCTask.questionForCancellation(actionWorkerSolvingDgl_Task);
        }

        /// <summary>
        /// Starts the solver for the selected plot if it is an ordinary differential equation. The
        /// plot goes into a fresh MCObjPassedSolveDgl, the UI is disabled, and the worker runs
        /// under the token in scope. If starting fails, the UI is enabled again.
        /// </summary>
        private void buttonActionSolveDgl_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                if (!(dataGridViewPlots.SelectedRows?.Count > 0))
                    return;

                string plotName = (string)dataGridViewPlots.SelectedRows[0].Cells[Const_ColumnPlotName].Value;
                MVSinglePlot selectedMVSP = localPlotList.Find(x => string.Compare(plotName, x.name) == 0);
                if (selectedMVSP == null)
                {
                    MessageBox.Show($"Ausgewählter Plot [{plotName}] nicht vorhanden bzw. nicht gefunden!",
                                    "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }

                if (!selectedMVSP.isDglGew())
                {
                    MessageBox.Show($"Ausgewählter Plot [{plotName}] aus der Plot-Tabelle ist keine (gewöhnliche) "
                                    +"Differentialgleichung! Der Plot ist vom Typ ["
                                    + $"{selectedMVSP.getSinglePlotType()}].\r\n"
                                    +"Lösungs- und damit Zusatzfunktionen können hier nur für Differentialgleichungen berechnet werden.",
                                    "Information:", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    return;
                }

                MCObjPassedSolveDgl mcObjPassed = new MCObjPassedSolveDgl
                                                    {
                                                            mvSP = selectedMVSP,
                                                    };

                dialogIsEnabled(false);

                // The task is stored so questionForCancellation and waitForTask can track it. The
                // worker reports back through BeginInvoke.
                actionWorkerSolvingDgl_Task = Task.Factory.StartNew(() => actionWorkerSolvingDgl(mcObjPassed), cancellationToken);
            }
            catch (Exception ex)
            {
                dialogIsEnabled(true);
                showStdExceptionMessage(ex);
            }
        }

		/// <summary>
		/// Runs on the UI thread after the worker posts it. It waits for the task, re-enables the
		/// UI, and returns early on an irregular end or a user cancel. Each computed function is
		/// then wrapped as an MVAddDglFct and merged into the plot's list. Finally a message is
		/// shown for the result code: an exception text, a warning for any other code than
		/// NO_ERROR, or the plain result text.
		/// </summary>
		private void showActionWorkerResultOfSolvedDgl(MCObjPassedSolveDgl mcObjPassed)
        { 
            try
            {
                // dialogIsEnabled(true) runs before the early return, so the UI is re-enabled even
                // when the wait ends irregularly.
                bool termRegular = waitForTask(actionWorkerSolvingDgl_Task, MCCancelWaitErrorMsg.TIMING_ERROR_MSG);
                dialogIsEnabled(true);
                if (!termRegular)
                    return;

                List<MCAddDglFct> mcFL = mcObjPassed.mcAddFctList;
                MVSinglePlot      mvSP = mcObjPassed.mvSP;

                MCDglGew.MCSolutionError rc = mcObjPassed.rc;
                string rcStr                = mcObjPassed.rcStr;
                string excStr               = mcObjPassed.excStr;

                MVAddDglFct mvAddFct    = null;     // wird die letzte gefundene sein - kommt aber eigentlich auch nur eine (homogene voll-Lösung)
                MVAddDglFct mvAddFctRes = null;     // wird die letzte wirklich akzeptierte sein - kommt aber eigentlich auch nur eine (homogene voll-Lösung)


                if (rc == MCDglGew.MCSolutionError.CANCELLED_BY_USER)
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rc.ToString() + "]\r\n\n" + mcObjPassed.rcStr,
                                    "Fehler aufgetreten!");
                    return;
                }
                else
                if (mvSP.isDglGew())
                {
                    if ((mcFL?.Count ?? 0) > 0)
                    {
                        foreach (MCAddDglFct mcAddFct in mcFL)
                        {
                            mvAddFct = new MVAddDglFct(mcAddFct);
                            
                            RalneMexMethod ralneMexM = null;

                            // Full solutions are made visible and take a copy of the pen and
                            // legend from the first method in ralneMexMethodList flagged as
                            // symbolic full solution, if there is one.
                            if (mvAddFct.isFullSolution())
                            {
                                mvAddFct.visible = true; // den automatisch erzeugten Plot sichtbar machen

                                ralneMexM = MVVarious.ralneMexMethodList.Find(x => x.isSymbolicFullSolution());
                                if (ralneMexM != null)
                                {
                                    mvAddFct.mvPen      = ralneMexM.mvPen.getCopy();
                                    mvAddFct.mvLegend   = ralneMexM.mvLegend.getCopy();
                                }
                            }

                            // computed=true makes takeoverOfAddFctInList keep an existing entry's
                            // visibility when a function is recomputed.
                            if (takeoverOfAddFctInList(((RalneMexGew)mvSP).mvAddFctList, mvAddFct, true))
                                mvAddFctRes = mvAddFct;                             
                        }
                    }
                
                    // The grid is refreshed only when at least one function was accepted. A
                    // rejected name or a full list leaves it as it was.
                    if (mvAddFctRes != null)
	                {
                        dialogDataChanged = true;
                        updateDataGridViewAddFcts(mvSP);
	                }

                    if (rc == MCDglGew.MCSolutionError.EXCEPTION)
                    {
                        MessageBox.Show("Exception aufgetreten! rc = [" + rc.ToString() + "]\r\n"
                                        + Const_MessageSeparator + excStr,
                                        "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    }
                    else if (rc != MCDglGew.MCSolutionError.NO_ERROR)
                        MessageBox.Show("Die Berechnung ist mit Fehlercode rc=[" + rc.ToString() + "] zurückgekommen! Die Berechnung verlief nicht fehlerfrei!\r\n"
                                        + Const_MessageSeparator + rcStr,
                                        "Information!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    else                
                        MessageBox.Show(rcStr,"Ergebnis!");
                }
	        }
	        catch (Exception ex)
	        {
		        showStdExceptionMessage(ex);
	        }
        }       
        /// <summary>
        /// Runs on a pool thread and touches no controls. First-, second- and n-th-order equations
        /// all go through MCDglNGew; systems go through MCDglSysGew. Both use the working
        /// constants. Any other plot kind leaves rc at UNDEF, which the result handler reports as a
        /// warning because UNDEF is not NO_ERROR.
        /// </summary>
        private void actionWorkerSolvingDgl(object obj_para)
        {
            MCObjPassedSolveDgl mcObjPassed = (MCObjPassedSolveDgl)obj_para;
	        string resultStr = string.Empty;

	        try
	        {
                MVSinglePlot mvP = mcObjPassed.mvSP;
                
                if (mvP.isDgl1Gew() || mvP.isDgl2Gew() || mvP.isDglNGew())
                {
                    MCDglNGew mcDgl = new MCDglNGew((RalneMexGew)mvP, this.localScalarList);
                    mcObjPassed.rc = mcDgl.computeSolutions(out mcObjPassed.mcAddFctList, out mcObjPassed.rcStr);
                    mcObjPassed.excStr = string.Empty;
                }
                else if (mvP.isDglSysGew())
                {
                    MCDglSysGew mcSysDgl = new MCDglSysGew((RalneMexSysGew)mvP, this.localScalarList);
                    mcObjPassed.rc = mcSysDgl.computeSolutions(out mcObjPassed.mcAddFctList, out mcObjPassed.rcStr);
                    mcObjPassed.excStr = string.Empty;
                }
	        }
	        catch (Exception ex)
	        {
                // Messages the solver wrote to rcStr before failing are kept in front of the
                // exception text.
                mcObjPassed.excStr = "Beim Lösen der Dgl. aufgetretene Meldungen:\r\n\n" + mcObjPassed.rcStr + Const_MessageSeparator;
                mcObjPassed.excStr +=  $"Fehler in der Berechnung der Lösung aufgetreten!\r\n\nMessage: [ {ex.Message} ]";
		        // A cancellation exception is reported as a user cancel, which the result handler
		        // shows without merging any functions.
		        mcObjPassed.rc = isOperationCanceledException(ex) ? MCDglGew.MCSolutionError.CANCELLED_BY_USER : MCDglGew.MCSolutionError.EXCEPTION;
	        }

	        // Posted after the try block, so the UI gets the result and is re-enabled whether or
	        // not the solver call threw.
	        BeginInvoke(new showActionWorkerResultOfSolvedDgl_Delegate(showActionWorkerResultOfSolvedDgl), mcObjPassed);
        }      
        
        /// <summary>
        /// Checks only that the function name is a valid plot name; an invalid name is shown in a
        /// message box and false is returned.
        /// </summary>
        private bool validationCheck(MVAddDglFct mvAddDglFct, out string rc_Str)
        {
	        bool validate = true;
	        rc_Str = string.Empty;

            MVExpression.isValidPlotName(mvAddDglFct.name, ref rc_Str);
	        if (rc_Str.Length > 0)
	        {
		        MessageBox.Show($"Bitte prüfen Sie Ihre Eingaben!\r\n\n{rc_Str}", "Fehler");
		        return !validate;
	        }

	        return validate;
        }

        /// <summary>
        /// Merges one function into a list. An entry with the same name is updated in place, so the
        /// object that grids and aliases hold stays the same. A new name is appended unless 200
        /// entries exist. It returns false when the name is invalid or the list is full.
        /// </summary>
        private bool takeoverOfAddFctInList(List<MVAddDglFct> addFctList, MVAddDglFct mvAddFct, bool computed)
        {
	        bool validate = true;
	        string rc = string.Empty;

	        if (validationCheck(mvAddFct, out rc))
	        { 
                MVAddDglFct found = addFctList.Find(x => string.Compare(x.name, mvAddFct.name) == 0);
	            if (found != null) // vorhandenen Plot ersetzen
	            {
                    //Besonderheiten beim Überschreiben
                    //die Farbe sollt übernommen werden, wenn der Plot schon existiert...
                    found.mvPen.copyTo(mvAddFct.mvPen);
                    found.mvLegend.copyTo(mvAddFct.mvLegend);

                    //und ihre Sichtbarkeit erstmal nicht überschrieben werden

                    bool visibleHolder = found.visible;
                    List<MCScalar> mcSLHolder = found.mcScalarList;
                    
                    mvAddFct.copyTo(found);
                    // With computed=false the entry keeps its old constants; with computed=true it
                    // takes the new constants but keeps its old visibility. The shown caller
                    // always passes true.
                    if (!computed)
                        found.mcScalarList = mcSLHolder; // erstmal wieder zurückholen, da die aktuelle Parameter-Liste gleich aktuell übernommen wird

                    if (computed)
						found.visible = visibleHolder;
	            }
	            else
	            {
		            if (addFctList.Count >= 200)
		            { 
			            MessageBox.Show("Die maximale Anzahl [200] von Zusatzfunktionen ist bereits erreicht! Die Funktion kann nicht in die Liste aufgenommen werden!",
			                            "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			            return !validate;
		            }
		            addFctList.Add(mvAddFct); 
	            }
	            return validate;
	        }
	        return !validate;
        }

        #endregion  Plot Events' Handling


        #region Buttons-Cancel-Ok-Apply

        /// <summary>
        /// Drops the working lists and closes without touching the caller's lists. FormClosing
        /// still restores the model's constant list, and it reports OK if Apply was used earlier.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        { 
	        try
	        { 
                if (questionForCancellation())
                    return;

                localPlotList.Clear();
                localScalarList.Clear();

                Close(); 
            }
            catch (Exception ex)
            {
		        showStdExceptionMessage(ex);
	        }
        }

        /// <summary>
        /// Commits without closing. Fresh copies go into the caller's lists, so later edits in the
        /// dialog do not reach them until the next Apply or OK. Clearing pOrgScalarList does not
        /// affect the working constants, because the model currently points at localScalarList.
        /// </summary>
        private void buttonApply_Click(object sender, EventArgs e)
        {
	        try
	        {
                if (questionForCancellation())
                    return;

                getData(out string error);
                if (error.Length > 0)
                {
	                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + error, "Fehler");
	                return;
                }

                pOrgPlotList.Clear();
	            foreach (MVSinglePlot mvSP in localPlotList)
                {
                    pOrgPlotList.Add(mvSP.getCopy());
                }                      

                pOrgScalarList.Clear();
	            foreach (MCScalar sa in localScalarList)
	            {
		            pOrgScalarList.Add(sa.getCopy());
	            }                      

                // Remembers that the caller's data changed, for FormClosing, and then clears the
                // "*" marker by resetting dialogDataChanged.
                if (dialogDataChanged)
				{    
					appliedDataDifferent = true;
				}

                dialogDataChanged = false;
			}
            catch (Exception ex)
            {
		        showStdExceptionMessage(ex,"Bitte prüfen Sie Ihre Eingaben!");
	        }
        }

        /// <summary>
        /// Commits and closes by handing the working plot and constant objects themselves to the
        /// caller's lists. Clearing the local lists afterwards removes only the references, because
        /// the objects now live in the caller's lists. DialogResult becomes OK only for edits made
        /// since the last Apply; otherwise FormClosing sets it when an Apply happened earlier.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
	        try
	        {
                if (questionForCancellation())
                    return;

                getData(out string error);
                if (error.Length > 0)
                {
	                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + error, "Fehler");
	                return;
                }

                pOrgPlotList.Clear();
	            foreach (MVSinglePlot mvSP in localPlotList)
                {
                    pOrgPlotList.Add(mvSP);
                }                      

                pOrgScalarList.Clear();
	            foreach (MCScalar sa in localScalarList)
	            {
		            pOrgScalarList.Add(sa);
	            }                      

                localPlotList.Clear();
                localScalarList.Clear();

                if (dialogDataChanged)
                    DialogResult = DialogResult.OK;

                Close();
	        }
            catch (Exception ex)
            {
		        showStdExceptionMessage(ex,"Bitte prüfen Sie Ihre Eingaben!");
	        }
        }
		#endregion


        #region  Keypress

        /// <summary>
        /// Wired to both grids and to the form, which has KeyPreview on, so a key press reaches the
        /// form first with sender == this and then the focused grid. Delete on a grid removes the
        /// current entry from its list and its row at the same index. F1 opens the help file's
        /// keyword index at the dialog title, and Escape acts like Cancel.
        /// </summary>
        private void MVFormPlotOverview_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender == dataGridViewPlots && e.KeyCode == Keys.Delete)
            { 
	            try
	            {
                    if (questionForCancellation())
                        return;

                    if (dataGridViewPlots.Rows.Count <= 0 || dataGridViewPlots.CurrentRow == null)
                        return;

                    int rowIdx = dataGridViewPlots.CurrentRow.Index;

                    // List and row are removed at the same index to keep them aligned. The
                    // resulting selection change refreshes the add-function grid.
                    localPlotList.RemoveAt(rowIdx);
                    dataGridViewPlots.Rows.RemoveAt(rowIdx);    
                    dialogDataChanged = true;
                    contextMenuItemsPlotSetEnable(localPlotList.Count > 0);
                }
                catch (Exception ex)
                {
		            showStdExceptionMessage(ex);
		        }
            }
            else if (sender == dataGridViewAddFcts && e.KeyCode == Keys.Delete)
            { 
	            try
	            {
                    if (questionForCancellation())
                        return;

                    if (dataGridViewAddFcts.Rows.Count <= 0 || dataGridViewAddFcts.CurrentRow == null)
                        return;

                    int newCurr = dataGridViewAddFcts.CurrentRow.Index;

                    // This removes the entry from the selected plot's own mvAddFctList.
                    localAddFctList.RemoveAt(newCurr);
                    dataGridViewAddFcts.Rows.RemoveAt(newCurr);    
                    dialogDataChanged = true;
                    contextMenuItemsAddFctsSetEnable(localAddFctList.Count > 0);
                }
                catch (Exception ex)
                {
		            showStdExceptionMessage(ex);
		        }
            }
            else
            { 
                if (sender == this && e.KeyCode == Keys.F1)
                { 
                    System.Windows.Forms.Help.ShowHelp(this, "RalneMexHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, defaultTitle);
                    return;
				}
                if (sender == this && e.KeyCode == Keys.Escape)
                {
                    buttonCancel_Click(sender, null);
                    return;
                }

                return; 
            }
        }
        #endregion KeyPress

        /// <summary>
        /// Refuses to close while a computation blocks. Otherwise the model gets its original
        /// constant list object back, which now holds whatever Apply or OK put into it.
        /// DialogResult.OK is reported if an Apply committed changes.
        /// </summary>
        private void MVFormPlotOverview_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    e.Cancel = true;
                    return;
                }

                pOrgModel.mcScalarList = pOrgScalarList;

                if (appliedDataDifferent)
                { 
	                DialogResult = DialogResult.OK;
                }

            }
            catch (Exception ex)
            {
	            showStdExceptionMessage(ex);
            }
        }


		private void buttonDglSolutionTest_Click(object sender, EventArgs e)
        {
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates and lays out the controls. The two grids are fixed in size and allow no
        /// user-added rows, no multi-select and only full-row selection, which the SelectedRows[0]
        /// lookups rely on. Drop is allowed on both grids, KeyPreview is on, and the window has one
        /// fixed size. Several menu items and buttons share one Click handler, which tells them
        /// apart by sender.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataGridViewPlots = new System.Windows.Forms.DataGridView();
            this.ColPlotName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColVisible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColPlotType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColFctString = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStripPlotOverview = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuItemPlotDefinition = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemPlotInGraphics = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemPlotAppearance = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemPlotLegend = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemPlotCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemPlotData = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorPlot = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemPlotConstants = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.labelTabelOverview = new System.Windows.Forms.Label();
            this.buttonApply = new System.Windows.Forms.Button();
            this.dataGridViewAddFcts = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStripAddFctOverview = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuItemAddFctEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemAddFctAppearance = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemAddFctLegend = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemAddFctCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemAddFctLocalConstants = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemAddFctGlobalConstants = new System.Windows.Forms.ToolStripMenuItem();
            this.labelAddFctOverview = new System.Windows.Forms.Label();
            this.buttonAddFct = new System.Windows.Forms.Button();
            this.buttonComputeSolutions = new System.Windows.Forms.Button();
            this.buttonMoveUpPlot = new System.Windows.Forms.Button();
            this.buttonMoveDownPlot = new System.Windows.Forms.Button();
            this.buttonMoveDownAddFct = new System.Windows.Forms.Button();
            this.buttonMoveUpAddFct = new System.Windows.Forms.Button();
            this.buttonDglSolutionTest = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPlots)).BeginInit();
            this.contextMenuStripPlotOverview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAddFcts)).BeginInit();
            this.contextMenuStripAddFctOverview.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewPlots
            // 
            this.dataGridViewPlots.AllowDrop = true;
            this.dataGridViewPlots.AllowUserToAddRows = false;
            this.dataGridViewPlots.AllowUserToDeleteRows = false;
            this.dataGridViewPlots.AllowUserToResizeColumns = false;
            this.dataGridViewPlots.AllowUserToResizeRows = false;
            this.dataGridViewPlots.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPlots.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColPlotName,
            this.ColVisible,
            this.ColPlotType,
            this.ColFctString});
            this.dataGridViewPlots.ContextMenuStrip = this.contextMenuStripPlotOverview;
            this.dataGridViewPlots.GridColor = System.Drawing.SystemColors.ActiveBorder;
            this.dataGridViewPlots.Location = new System.Drawing.Point(12, 44);
            this.dataGridViewPlots.MultiSelect = false;
            this.dataGridViewPlots.Name = "dataGridViewPlots";
            this.dataGridViewPlots.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.dataGridViewPlots.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewPlots.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewPlots.RowTemplate.Height = 22;
            this.dataGridViewPlots.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewPlots.Size = new System.Drawing.Size(736, 288);
            this.dataGridViewPlots.TabIndex = 2;
            this.dataGridViewPlots.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewPlots_CellDoubleClick);
            this.dataGridViewPlots.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewPlots_CellEndEdit);
            this.dataGridViewPlots.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewPlots_CellMouseDown);
            this.dataGridViewPlots.SelectionChanged += new System.EventHandler(this.dataGridViewPlots_SelectionChanged);
            this.dataGridViewPlots.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridViewPlots_DragDrop);
            this.dataGridViewPlots.DragOver += new System.Windows.Forms.DragEventHandler(this.dataGridViewPlots_DragOver);
            this.dataGridViewPlots.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormPlotOverview_KeyDown);
            // 
            // ColPlotName
            // 
            this.ColPlotName.HeaderText = "Plot";
            this.ColPlotName.MaxInputLength = 128;
            this.ColPlotName.Name = "ColPlotName";
            this.ColPlotName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColPlotName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColPlotName.Width = 190;
            // 
            // ColVisible
            // 
            this.ColVisible.HeaderText = "Visible";
            this.ColVisible.Name = "ColVisible";
            this.ColVisible.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColVisible.Width = 50;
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
            this.ColFctString.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColFctString.HeaderText = "Funktion";
            this.ColFctString.MaxInputLength = 512;
            this.ColFctString.Name = "ColFctString";
            this.ColFctString.ReadOnly = true;
            this.ColFctString.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColFctString.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // contextMenuStripPlotOverview
            // 
            this.contextMenuStripPlotOverview.AccessibleName = "";
            this.contextMenuStripPlotOverview.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemPlotDefinition,
            this.contextMenuItemPlotInGraphics,
            this.contextMenuItemPlotAppearance,
            this.contextMenuItemPlotLegend,
            this.contextMenuItemPlotCopy,
            this.toolStripSeparator2,
            this.contextMenuItemPlotData,
            this.toolStripSeparatorPlot,
            this.contextMenuItemPlotConstants});
            this.contextMenuStripPlotOverview.Name = "contextMenuStrip1";
            this.contextMenuStripPlotOverview.Size = new System.Drawing.Size(215, 170);
            // 
            // contextMenuItemPlotDefinition
            // 
            this.contextMenuItemPlotDefinition.Name = "contextMenuItemPlotDefinition";
            this.contextMenuItemPlotDefinition.Size = new System.Drawing.Size(214, 22);
            this.contextMenuItemPlotDefinition.Text = "Definition...";
            this.contextMenuItemPlotDefinition.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // contextMenuItemPlotInGraphics
            // 
            this.contextMenuItemPlotInGraphics.Name = "contextMenuItemPlotInGraphics";
            this.contextMenuItemPlotInGraphics.Size = new System.Drawing.Size(214, 22);
            this.contextMenuItemPlotInGraphics.Text = "in Grafiken...";
            this.contextMenuItemPlotInGraphics.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // contextMenuItemPlotAppearance
            // 
            this.contextMenuItemPlotAppearance.Name = "contextMenuItemPlotAppearance";
            this.contextMenuItemPlotAppearance.Size = new System.Drawing.Size(214, 22);
            this.contextMenuItemPlotAppearance.Text = "Zeichenstile...";
            this.contextMenuItemPlotAppearance.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // contextMenuItemPlotLegend
            // 
            this.contextMenuItemPlotLegend.Name = "contextMenuItemPlotLegend";
            this.contextMenuItemPlotLegend.Size = new System.Drawing.Size(214, 22);
            this.contextMenuItemPlotLegend.Text = "Legende...";
            this.contextMenuItemPlotLegend.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // contextMenuItemPlotCopy
            // 
            this.contextMenuItemPlotCopy.Name = "contextMenuItemPlotCopy";
            this.contextMenuItemPlotCopy.Size = new System.Drawing.Size(214, 22);
            this.contextMenuItemPlotCopy.Text = "Kopie anlegen";
            this.contextMenuItemPlotCopy.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(211, 6);
            // 
            // contextMenuItemPlotData
            // 
            this.contextMenuItemPlotData.Name = "contextMenuItemPlotData";
            this.contextMenuItemPlotData.Size = new System.Drawing.Size(214, 22);
            this.contextMenuItemPlotData.Text = "Datenexport und Ansicht...";
            this.contextMenuItemPlotData.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // toolStripSeparatorPlot
            // 
            this.toolStripSeparatorPlot.Name = "toolStripSeparatorPlot";
            this.toolStripSeparatorPlot.Size = new System.Drawing.Size(211, 6);
            // 
            // contextMenuItemPlotConstants
            // 
            this.contextMenuItemPlotConstants.Name = "contextMenuItemPlotConstants";
            this.contextMenuItemPlotConstants.Size = new System.Drawing.Size(214, 22);
            this.contextMenuItemPlotConstants.Text = "Konstanten...";
            this.contextMenuItemPlotConstants.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(107, 554);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(148, 32);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(499, 554);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(148, 32);
            this.buttonOk.TabIndex = 5;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // labelTabelOverview
            // 
            this.labelTabelOverview.AutoSize = true;
            this.labelTabelOverview.Location = new System.Drawing.Point(13, 25);
            this.labelTabelOverview.Name = "labelTabelOverview";
            this.labelTabelOverview.Size = new System.Drawing.Size(89, 13);
            this.labelTabelOverview.TabIndex = 1;
            this.labelTabelOverview.Text = "Tabelle der Plots:";
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new System.Drawing.Point(305, 554);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(148, 32);
            this.buttonApply.TabIndex = 4;
            this.buttonApply.Text = "übernehmen";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // dataGridViewAddFcts
            // 
            this.dataGridViewAddFcts.AllowDrop = true;
            this.dataGridViewAddFcts.AllowUserToAddRows = false;
            this.dataGridViewAddFcts.AllowUserToDeleteRows = false;
            this.dataGridViewAddFcts.AllowUserToResizeColumns = false;
            this.dataGridViewAddFcts.AllowUserToResizeRows = false;
            this.dataGridViewAddFcts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAddFcts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewCheckBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3});
            this.dataGridViewAddFcts.ContextMenuStrip = this.contextMenuStripAddFctOverview;
            this.dataGridViewAddFcts.GridColor = System.Drawing.SystemColors.ActiveBorder;
            this.dataGridViewAddFcts.Location = new System.Drawing.Point(12, 368);
            this.dataGridViewAddFcts.MultiSelect = false;
            this.dataGridViewAddFcts.Name = "dataGridViewAddFcts";
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewAddFcts.RowTemplate.Height = 22;
            this.dataGridViewAddFcts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAddFcts.Size = new System.Drawing.Size(736, 120);
            this.dataGridViewAddFcts.TabIndex = 6;
            this.dataGridViewAddFcts.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAddFcts_CellEndEdit);
            this.dataGridViewAddFcts.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewAddFcts_CellMouseDown);
            this.dataGridViewAddFcts.SelectionChanged += new System.EventHandler(this.dataGridViewAddFcts_SelectionChanged);
            this.dataGridViewAddFcts.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridViewAddFcts_DragDrop);
            this.dataGridViewAddFcts.DragOver += new System.Windows.Forms.DragEventHandler(this.dataGridViewAddFcts_DragOver);
            this.dataGridViewAddFcts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormPlotOverview_KeyDown);
            this.dataGridViewAddFcts.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dataGridViewAddFcts_MouseDoubleClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Funktions-Name";
            this.dataGridViewTextBoxColumn1.MaxInputLength = 64;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Width = 190;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.HeaderText = "Visible";
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCheckBoxColumn1.Width = 50;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Typ";
            this.dataGridViewTextBoxColumn2.MaxInputLength = 128;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.Width = 120;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn3.HeaderText = "Funktion";
            this.dataGridViewTextBoxColumn3.MaxInputLength = 512;
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // contextMenuStripAddFctOverview
            // 
            this.contextMenuStripAddFctOverview.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemAddFctEdit,
            this.contextMenuItemAddFctAppearance,
            this.contextMenuItemAddFctLegend,
            this.contextMenuItemAddFctCopy,
            this.contextMenuItemAddFctLocalConstants,
            this.toolStripSeparator1,
            this.contextMenuItemAddFctGlobalConstants});
            this.contextMenuStripAddFctOverview.Name = "contextMenuStrip1";
            this.contextMenuStripAddFctOverview.Size = new System.Drawing.Size(188, 142);
            // 
            // contextMenuItemAddFctEdit
            // 
            this.contextMenuItemAddFctEdit.Name = "contextMenuItemAddFctEdit";
            this.contextMenuItemAddFctEdit.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAddFctEdit.Text = "Bearbeiten...";
            this.contextMenuItemAddFctEdit.Click += new System.EventHandler(this.contextMenuItemAddFctOverview_Click);
            // 
            // contextMenuItemAddFctAppearance
            // 
            this.contextMenuItemAddFctAppearance.Name = "contextMenuItemAddFctAppearance";
            this.contextMenuItemAddFctAppearance.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAddFctAppearance.Text = "Zeichenstile...";
            this.contextMenuItemAddFctAppearance.Click += new System.EventHandler(this.contextMenuItemAddFctOverview_Click);
            // 
            // contextMenuItemAddFctLegend
            // 
            this.contextMenuItemAddFctLegend.Name = "contextMenuItemAddFctLegend";
            this.contextMenuItemAddFctLegend.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAddFctLegend.Text = "Legende...";
            this.contextMenuItemAddFctLegend.Click += new System.EventHandler(this.contextMenuItemAddFctOverview_Click);
            // 
            // contextMenuItemAddFctCopy
            // 
            this.contextMenuItemAddFctCopy.Name = "contextMenuItemAddFctCopy";
            this.contextMenuItemAddFctCopy.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAddFctCopy.Text = "Kopie anlegen";
            this.contextMenuItemAddFctCopy.Click += new System.EventHandler(this.contextMenuItemAddFctOverview_Click);
            // 
            // contextMenuItemAddFctLocalConstants
            // 
            this.contextMenuItemAddFctLocalConstants.Name = "contextMenuItemAddFctLocalConstants";
            this.contextMenuItemAddFctLocalConstants.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAddFctLocalConstants.Text = "Konstanten (lokal)...";
            this.contextMenuItemAddFctLocalConstants.Click += new System.EventHandler(this.contextMenuItemAddFctOverview_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(184, 6);
            // 
            // contextMenuItemAddFctGlobalConstants
            // 
            this.contextMenuItemAddFctGlobalConstants.Name = "contextMenuItemAddFctGlobalConstants";
            this.contextMenuItemAddFctGlobalConstants.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAddFctGlobalConstants.Text = "Konstanten (global)...";
            this.contextMenuItemAddFctGlobalConstants.Click += new System.EventHandler(this.contextMenuItemAddFctOverview_Click);
            // 
            // labelAddFctOverview
            // 
            this.labelAddFctOverview.AutoSize = true;
            this.labelAddFctOverview.Location = new System.Drawing.Point(12, 349);
            this.labelAddFctOverview.Name = "labelAddFctOverview";
            this.labelAddFctOverview.Size = new System.Drawing.Size(195, 13);
            this.labelAddFctOverview.TabIndex = 7;
            this.labelAddFctOverview.Text = "Zusatzfunktionen (additional Functions):";
            // 
            // buttonAddFct
            // 
            this.buttonAddFct.Location = new System.Drawing.Point(305, 504);
            this.buttonAddFct.Name = "buttonAddFct";
            this.buttonAddFct.Size = new System.Drawing.Size(148, 32);
            this.buttonAddFct.TabIndex = 8;
            this.buttonAddFct.Text = "Zusatzfunktionen...";
            this.buttonAddFct.UseVisualStyleBackColor = true;
            this.buttonAddFct.Click += new System.EventHandler(this.buttonAddFct_Click);
            // 
            // buttonComputeSolutions
            // 
            this.buttonComputeSolutions.Location = new System.Drawing.Point(499, 504);
            this.buttonComputeSolutions.Name = "buttonComputeSolutions";
            this.buttonComputeSolutions.Size = new System.Drawing.Size(148, 32);
            this.buttonComputeSolutions.TabIndex = 11;
            this.buttonComputeSolutions.Text = "Lösungsfkt. berechnen";
            this.buttonComputeSolutions.UseVisualStyleBackColor = true;
            this.buttonComputeSolutions.Click += new System.EventHandler(this.buttonActionSolveDgl_Click);
            // 
            // buttonMoveUpPlot
            // 
            this.buttonMoveUpPlot.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonMoveUpPlot.Location = new System.Drawing.Point(754, 154);
            this.buttonMoveUpPlot.Name = "buttonMoveUpPlot";
            this.buttonMoveUpPlot.Size = new System.Drawing.Size(37, 30);
            this.buttonMoveUpPlot.TabIndex = 12;
            this.buttonMoveUpPlot.Text = "^";
            this.buttonMoveUpPlot.UseVisualStyleBackColor = true;
            this.buttonMoveUpPlot.Click += new System.EventHandler(this.buttonMovePlotUpOrDown_Click);
            // 
            // buttonMoveDownPlot
            // 
            this.buttonMoveDownPlot.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonMoveDownPlot.Location = new System.Drawing.Point(754, 190);
            this.buttonMoveDownPlot.Name = "buttonMoveDownPlot";
            this.buttonMoveDownPlot.Size = new System.Drawing.Size(37, 30);
            this.buttonMoveDownPlot.TabIndex = 13;
            this.buttonMoveDownPlot.Text = "v";
            this.buttonMoveDownPlot.UseVisualStyleBackColor = true;
            this.buttonMoveDownPlot.Click += new System.EventHandler(this.buttonMovePlotUpOrDown_Click);
            // 
            // buttonMoveDownAddFct
            // 
            this.buttonMoveDownAddFct.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonMoveDownAddFct.Location = new System.Drawing.Point(754, 440);
            this.buttonMoveDownAddFct.Name = "buttonMoveDownAddFct";
            this.buttonMoveDownAddFct.Size = new System.Drawing.Size(37, 30);
            this.buttonMoveDownAddFct.TabIndex = 15;
            this.buttonMoveDownAddFct.Text = "v";
            this.buttonMoveDownAddFct.UseVisualStyleBackColor = true;
            this.buttonMoveDownAddFct.Click += new System.EventHandler(this.buttonMoveAddFctUpOrDown_Click);
            // 
            // buttonMoveUpAddFct
            // 
            this.buttonMoveUpAddFct.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonMoveUpAddFct.Location = new System.Drawing.Point(754, 404);
            this.buttonMoveUpAddFct.Name = "buttonMoveUpAddFct";
            this.buttonMoveUpAddFct.Size = new System.Drawing.Size(37, 30);
            this.buttonMoveUpAddFct.TabIndex = 14;
            this.buttonMoveUpAddFct.Text = "^";
            this.buttonMoveUpAddFct.UseVisualStyleBackColor = true;
            this.buttonMoveUpAddFct.Click += new System.EventHandler(this.buttonMoveAddFctUpOrDown_Click);
            // 
            // buttonDglSolutionTest
            // 
            this.buttonDglSolutionTest.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.buttonDglSolutionTest.Location = new System.Drawing.Point(137, 509);
            this.buttonDglSolutionTest.Name = "buttonDglSolutionTest";
            this.buttonDglSolutionTest.Size = new System.Drawing.Size(100, 23);
            this.buttonDglSolutionTest.TabIndex = 16;
            this.buttonDglSolutionTest.Text = "openTestDialog";
            this.buttonDglSolutionTest.UseVisualStyleBackColor = false;
            this.buttonDglSolutionTest.Click += new System.EventHandler(this.buttonDglSolutionTest_Click);
            // 
            // MVFormPlotOverview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(805, 611);
            this.Controls.Add(this.buttonDglSolutionTest);
            this.Controls.Add(this.buttonMoveDownAddFct);
            this.Controls.Add(this.buttonMoveUpAddFct);
            this.Controls.Add(this.buttonMoveDownPlot);
            this.Controls.Add(this.buttonMoveUpPlot);
            this.Controls.Add(this.buttonComputeSolutions);
            this.Controls.Add(this.buttonAddFct);
            this.Controls.Add(this.labelAddFctOverview);
            this.Controls.Add(this.dataGridViewAddFcts);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.labelTabelOverview);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.dataGridViewPlots);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(821, 650);
            this.MinimumSize = new System.Drawing.Size(821, 650);
            this.Name = "MVFormPlotOverview";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Übersicht";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MVFormPlotOverview_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormPlotOverview_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPlots)).EndInit();
            this.contextMenuStripPlotOverview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAddFcts)).EndInit();
            this.contextMenuStripAddFctOverview.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Carries one solve between threads. The UI thread fills mvSP, the worker writes the
        /// result code, texts and computed functions, and the UI thread reads them only after
        /// waitForTask. rc starts as UNDEF and stays so if the worker recognises no equation kind.
        /// </summary>
        private class MCObjPassedSolveDgl
        {
            public List<MCAddDglFct>        mcAddFctList;
            public MVSinglePlot             mvSP;
            public MCDglGew.MCSolutionError rc;
            public string                   rcStr;
            public string                   excStr;

            public MCObjPassedSolveDgl()
            {
                mcAddFctList = null;
                mvSP         = null;
                rc           = MCDglGew.MCSolutionError.UNDEF;
                rcStr        = string.Empty;
                excStr       = string.Empty;
            }
        }

        /// <summary>
        /// Signature used with BeginInvoke to post the worker's result back to the UI thread.
        /// </summary>
        private delegate void showActionWorkerResultOfSolvedDgl_Delegate(MCObjPassedSolveDgl objPassed);

	}
}
