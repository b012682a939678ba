/*
 * Implements a modal Windows Forms dialog for editing the additional functions of one
 * differential-equation host plot, selected by name from the plot list passed in. The constructor
 * deep-copies the caller's plots and scalars, takes `localAddFctList` as a reference into the
 * copied host, and points the model's scalar list at the local copy until `FormClosing` restores
 * it. Grid events, context-menu dialogs, drag and drop, and the edit controls change only this
 * local state and set `dialogDataChanged`. Apply copies the state back to the caller, and OK moves
 * it back. Solving runs on a `Task` whose worker fills an `MCObjPassedSolveDgl` and posts it to
 * the UI thread with `BeginInvoke`. Every handler first asks `questionForCancellation`, so nothing
 * is edited while that task runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// Keeps the grid rows and `localAddFctList` in the same order, so a row index is also a list
    /// index. Renaming, moving, deleting and copying all rely on that.
    /// </summary>
    public class MVFormDglAddFcts :Form
    {
        #region private Member

        /// <summary>
        /// The position in this array is the combo box index. `fillEditControls` and `getDataItem`
        /// map the enum to and from indices 0 to 4, so reordering these texts means changing both
        /// switches.
        /// </summary>
        private string[] mvFctTypeArray = ["symbolische Zusatzfunktion", 
                                            "numerische Zusatzfunktion", 
                                            "homogene Lösung", 
                                            "partikuläre Lösung",  
                                            "vollständige Lösung"];

        /// <summary>
        /// This is the caller's model. Its `mcScalarList` is swapped to `localScalarList` in the
        /// constructor and swapped back in `FormClosing`.
        /// </summary>
        private MVModel pOrgModel;
        private string dglName;
        /// <summary>
        /// The caller's plot list is written only by Apply and OK. Cancel leaves it as it was.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;
        /// <summary>
        /// Holds deep copies made with `getCopy`. Every edit in the dialog happens on these
        /// objects.
        /// </summary>
        private List<MVSinglePlot> localPlotList;
        /// <summary>
        /// This is not a copy but the `mvAddFctList` of the host plot inside `localPlotList`.
        /// Whenever a sub-dialog may replace that host object, it must be fetched again with
        /// `attachLocalAddFctList`.
        /// </summary>
        private List<MVAddDglFct> localAddFctList;
        private List<MCScalar> pOrgScalarList;
        private List<MCScalar> localScalarList;

        /// <summary>
        /// Set by each local edit and cleared by Apply. OK reports `DialogResult.OK` only when it
        /// is set.
        /// </summary>
        private bool dialogDataChanged;
        /// <summary>
        /// Remembers that an Apply carried changes, so the dialog still reports OK when it is later
        /// closed with nothing new changed.
        /// </summary>
        private bool appliedDataDifferent;

        /// <summary>
        /// -1 is the index `DataGridView` gives the row header in cell events. The indices 0 to 3
        /// follow the order in which `InitializeComponent` adds the four columns.
        /// </summary>
        private const  int Const_ColumnRowHeader = -1;
        private const  int Const_ColumnAddFctName = 0;
        private const  int Const_ColumnAddFctVisible = 1;
        private const  int Const_ColumnAddFctType = 2;
        private const  int Const_ColumnAddFctString = 3;
        /// <summary>
        /// The function text shown in the grid is shortened to this many characters by
        /// `MVExpression.limitedOnEPSL`.
        /// </summary>
        private const  int Const_MaxFctStringLength = 128;

        private const string Const_MessageSeparator = "\r\n\n------------------------\r\n\n";
        /// <summary>
        /// Carries the host plot to the worker and the results back. The worker writes it before
        /// its `BeginInvoke`, and the UI thread reads it only after that.
        /// </summary>
        private class MCObjPassedSolveDgl
        {
            public List<MCAddDglFct> mcAddFctList;   
            public MVSinglePlot mvSP;
            public MCDglGew.MCSolutionError rc;
            public string rcStr;
            public string excStr;

                              
            /// <summary>
            /// `rc` starts as `UNDEF`. If the worker runs neither solver branch, it stays `UNDEF`
            /// and is reported as a non-OK code.
            /// </summary>
            public MCObjPassedSolveDgl() { mcAddFctList = null; mvSP =null; rc = MCDglGew.MCSolutionError.UNDEF; rcStr = string.Empty; excStr = string.Empty; }
        }

        /// <summary>
        /// Stays null until the first solve. `questionForCancellation` hands it to `MCTask` to
        /// decide whether an action must wait.
        /// </summary>
        private @Task? actionWorkerSolvingDgl_Task;
        /// <summary>
        /// The cursor is saved here so `dialogIsEnabled(true)` can restore it after the wait
        /// cursor.
        /// </summary>
        private Cursor orgCursor;
        #endregion 

        #region Konstruktor
        // ------------------------------------

        /// <summary>
        /// Erzeugt den Dialog mit lokalen Kopien der Plots und Konstanten der übergebenen Dgl.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pOM"></param>
        /// <param name="pOSPL"></param>
        /// <param name="mvHostDgl"></param>
        /// <param name="addFctName"></param>
        public MVFormDglAddFcts(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, RalneMexGew mvHostDgl, string? addFctName = null)
        {
            // The designer controls must exist before any of the code below touches the grid,
            // combo box or buttons.
            InitializeComponent();

            Icon = new Icon(GetType(), "RalneMex_Icon18.ico");
            // The host name is appended to the designer caption in quotes.
            Text = Text + " \"" + mvHostDgl.name + "\"";

            actionWorkerSolvingDgl_Task = null;
            orgCursor = this.Cursor;

            // `dglName` is the key used later to find the host again in `localPlotList` each time
            // it is needed.
            pOrgModel = pOM;
            dglName = mvHostDgl.name;
            pOrgScalarList = pOrgModel?.mcScalarList;
            pOrgPlotList = pOSPL;

            localPlotList = new List<MVSinglePlot>();
            localScalarList = new List<MCScalar>();

            dialogDataChanged = false;
            appliedDataDifferent = false;

            // lokale Kopien anlegen
            if (pOrgPlotList != null)
            {
                // The copies are taken before `attachLocalAddFctList`, because that method
                // searches `localPlotList` for the host.
                foreach (MVSinglePlot pPlot in pOrgPlotList) localPlotList.Add(pPlot.getCopy());
            }

            // Throws when the host is missing or is not a differential-equation plot, so the
            // dialog is never constructed without a valid host.
            attachLocalAddFctList(dglName);

            if (pOrgScalarList != null)
            {
                foreach (MCScalar pScal in pOrgScalarList) localScalarList.Add(pScal.getCopy());
            }

            // The formula box gets the formula style and the shared maximum length from
            // `MVFormMain`.
            textBoxGreekFct.setStyleToFormulaBox();
            textBoxGreekFct.MaxLength = MVFormMain.Const_greekFormula_maxLength;

            for (int i = 0; i < mvFctTypeArray.Length; i++) comboBoxFctType.Items.Add(mvFctTypeArray[i]);

            // Pfeilzeichen im Symbol-Font
            buttonMoveUpAddFct.Text = "Ý";
            buttonMoveDownAddFct.Text = "ß";

            // für die Dauer des Dialogs an die lokale Konstantenliste binden
            pOrgModel.mcScalarList = localScalarList;

            setDataGridsHeaderStyles(dataGridViewAddFcts);
            // Passing the requested name selects its row while the grid is filled. With null,
            // nothing is preselected on first load.
            updateDataGridViewAddFcts(addFctName);

            if (addFctName != null)
            {
                // The requested function is also loaded into the edit controls. An unknown name is
                // ignored silently.
                MVAddDglFct mvAddDglFct = localAddFctList.Find(x => String.Compare(addFctName, x.name) == 0);

                if (mvAddDglFct != null) fillEditControls(mvAddDglFct);
            }
        }
        #endregion

        #region private Member & Events - Funktionen
        // ------------------------------------

        /// <summary>
        /// Messagebox mit Exceptiontext anzeigen
        /// </summary>
        /// <param name="exc"></param>
        /// <param name="msgFirst"></param>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// Stil der Headerzeilen entsprechend einstellen
        /// </summary>
        /// <param name="dataGridView"></param>
        private void setDataGridsHeaderStyles(DataGridView dataGridView)
        {
            MVVarious.setDataGridsHeaderStyles(dataGridView);
        }


        /// <summary>
        /// Nimmt die AdditionalFct-Liste der referenzierten Dgl. in die lokale Liste auf
        /// </summary>
        private void attachLocalAddFctList(string dglHostName)
        {
            // The name match uses `String.Compare` with its default comparison, which is
            // culture-sensitive and case-sensitive, as every lookup in this class does.
            MVSinglePlot hostSinglePlot = localPlotList.Find(x => String.Compare(x.name, dglHostName) == 0);

            if (hostSinglePlot == null || !hostSinglePlot.isDglGew()) 
            {
                String excStr;

                if (hostSinglePlot == null) excStr = "Fehler in der Parameterübergabe!: DglHostPlot [" + dglHostName + "] konnte nicht gefunden werden!";
                else excStr = "Fehler in der Parameterübergabe!: [" + dglHostName + "] ist kein HostPlot vom Typ Dgl.!";

                throw (new Exception(excStr));
            }

            // lokale Referenz holen
            localAddFctList = ((RalneMexGew) hostSinglePlot).mvAddFctList;
        }


        /// <summary>
        /// Generiert die Liste der Zusatzfunktionen neu im dataGridViewAddFcts.
        /// </summary>
        /// <param name="name"></param>
        private  void updateDataGridViewAddFcts(string ?name)
        {
           int currentSelectedRowIndex;
           string prevFctName;

           // The current row's name and index are saved before `Rows.Clear` discards the
           // selection, so the row can be selected again afterwards.
           prevFctName = (string) dataGridViewAddFcts.CurrentRow?.Cells[Const_ColumnAddFctName]?.Value ?? string.Empty;
           currentSelectedRowIndex = dataGridViewAddFcts.CurrentRow?.Index ?? -1;

           dataGridViewAddFcts.Rows.Clear();

           // Disables the row-related context-menu items when the list is empty.
           contextMenuItemsAddFctsSetEnable(localAddFctList.Count > 0);
 
           bool prevAddFctNameIsFound = false;
 
           foreach (MVAddDglFct mvAddDglFct in localAddFctList)
             {
                            // Rows are appended in list order, which keeps the invariant that a
                            // row index equals a list index.
                            int i =  dataGridViewAddFcts.Rows.Add( mvAddDglFct.name, 
                                                                   mvAddDglFct.visible,
                                                                   mvAddDglFct.getAddFctTypeInfoString(),
                                                                   MVExpression.limitedOnEPSL(mvAddDglFct.mcFct?.fctStr, Const_MaxFctStringLength) );

                            // An explicit name wins. With null, the previously selected name is
                            // used. For example, with the list [a, b, c], b selected, and a null
                            // argument, b is selected again after the rebuild.
                            if ((name != null && string.Compare(mvAddDglFct.name, name) == 0) ||
                                (name == null && string.Compare(mvAddDglFct.name, prevFctName) == 0))
                            {
                                dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[i].Cells[Const_ColumnAddFctName];
                                prevAddFctNameIsFound = true;
                            }
              }

           // Position setzen, evtl. zur prev.zeitlichen Position springen
           if (!prevAddFctNameIsFound && currentSelectedRowIndex != -1 && currentSelectedRowIndex < dataGridViewAddFcts.Rows.Count)
           {
               dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[currentSelectedRowIndex].Cells[Const_ColumnAddFctName];
           }
        }

        /// <summary>
        /// Befüllt alle Steuerelemente mit den Daten eines mvAddDglFct - Objektes
        /// </summary>
        /// <param name="mvAddDglFct"></param>
        private void fillEditControls(MVAddDglFct mvAddDglFct)
        {
            textBoxName.Text = mvAddDglFct.name;
            checkBoxVisible.Checked = mvAddDglFct.visible;
            textBoxGreekFct.Text = mvAddDglFct.mcFct.fctStr;

            // The inverse of the switch in `getDataItem`. An enum value with no entry sets index
            // -1, which leaves the combo box without a selection.
            switch (mvAddDglFct.mvAddFctType)
            {
                case MVAddDglFct.MVAddFctType.USERS_SYMBOLIC_FCT:
                    comboBoxFctType.SelectedIndex = 0;
                break;
                case MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT:
                    comboBoxFctType.SelectedIndex = 1;
                    break;
                case MVAddDglFct.MVAddFctType.COMPUTED_HOM_SOL:
                    comboBoxFctType.SelectedIndex = 2;
                    break;
                case MVAddDglFct.MVAddFctType.COMPUTED_NONHOM_SOL:
                    comboBoxFctType.SelectedIndex = 3;
                    break;
                case MVAddDglFct.MVAddFctType.COMPUTED_FULL_SOL:
                    comboBoxFctType.SelectedIndex = 4;
                    break;
                default:
                    comboBoxFctType.SelectedIndex = -1;
                    break;
            }
        }

       /// <summary>
       /// Liest die Anzeigeinformationen aus den Steuerelementen in ein mvAddDglFct - Objekt 
       /// </summary>
       /// <param name="rc_str"></param>
       /// <returns></returns>
        private MVAddDglFct getDataItem(out string rc_str)
        {
            rc_str = string.Empty;

            // Always a new object, never the stored one. `takeoverOfAddFctInList` later merges it
            // into the list by name.
            MVAddDglFct mvAddDglFct = new MVAddDglFct();

            // The name is normalized the same way as renames in `CellEndEdit`, so both lookup
            // paths compare the same form.
            mvAddDglFct.name = MVExpression.getPreparedPlotNameString(textBoxName.Text);
            mvAddDglFct.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxGreekFct.Text);

            switch (comboBoxFctType.SelectedIndex)
            {
                case 0:
                    mvAddDglFct.mvAddFctType = MVAddDglFct.MVAddFctType.USERS_SYMBOLIC_FCT;
                    break;
                case 1:
                    mvAddDglFct.mvAddFctType = MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT;
                    break;
                case 2:
                    mvAddDglFct.mvAddFctType = MVAddDglFct.MVAddFctType.COMPUTED_HOM_SOL;
                    break;
                case 3:
                    mvAddDglFct.mvAddFctType = MVAddDglFct.MVAddFctType.COMPUTED_NONHOM_SOL;
                    break;
                case 4:
                    mvAddDglFct.mvAddFctType = MVAddDglFct.MVAddFctType.COMPUTED_FULL_SOL;
                    break;
                // With no type selected (index -1), the type becomes `UNDEF`.
                default:
                    mvAddDglFct.mvAddFctType = MVAddDglFct.MVAddFctType.UNDEF;
                    break;
            }

            mvAddDglFct.visible = checkBoxVisible.Checked;

            RalneMexMethod? ralneMexMethod = null;


            // Research the first object of type symbolic, which is the main object store with a standard style if a specific additional fct is available,
            if (mvAddDglFct.isSymbolicUserFct()) ralneMexMethod = MVVarious.ralneMexMethodList.Find(x => x.isSymbolic());
            else if (mvAddDglFct.isNumericUserFct()) ralneMexMethod = MVVarious.ralneMexMethodList.Find(x => x.isNumericAddFct());
            else if (mvAddDglFct.isFullSolution()) ralneMexMethod = MVVarious.ralneMexMethodList.Find(x => x.isSymbolicFullSolution());
            if (ralneMexMethod != null)
            {
                    // Copies, so later style edits on this function do not change the shared
                    // defaults in MVVarious.ralneMexMethodList.
                    mvAddDglFct.mvPen = ralneMexMethod.mvPen.getCopy();
                    mvAddDglFct.mvLegend = ralneMexMethod.mvLegend.getCopy();
            }

            return mvAddDglFct;
        }

        /// <summary>
        /// Validationcheck vom mvAddDglFct
        /// </summary>
        /// <param name="mvAddDglFct"></param>
        /// <param name="rc_Str"></param>
        private bool validationCheck(MVAddDglFct mvAddDglFct, out string rc_Str)
        {
            bool rc = true;
            rc_Str = string.Empty;

            // Success is judged by whether `rc_Str` received a message, not by the return value of
            // `isValidPlotName`.
            MVExpression.isValidPlotName(mvAddDglFct.name, ref rc_Str);

            // Fehlerausgabe    
            if (rc_Str.Length > 0)
            {
                // The message is shown here, so callers only need to stop on a false result.
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + rc_Str, "Fehler");
                return !rc;
            }

            return rc;
        }


        /// <summary>
        /// Bereitet den Zusatzfunktionsübersichtstable zum Bearbeiten vor.
        /// </summary>
        /// <param name="rowIndex"></param>
        private void prepareEditingAndFillControls(int rowIndex)
        {
            // Out-of-range indices, such as -1 from a header click, are ignored.
            if (rowIndex < 0 || rowIndex >= dataGridViewAddFcts.Rows.Count) return;

            // The function is looked up by the name shown in the row rather than by index, so a
            // missing entry produces a message instead of the wrong object.
            string addDglFctName = (string)dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName].Value;

            MVAddDglFct mvAddDglFct = localAddFctList.Find(x => String.Compare(addDglFctName, x.name) == 0);

            if (mvAddDglFct == null)
            {
                MessageBox.Show("Ausgewählter Datensatz [" + addDglFctName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            fillEditControls(mvAddDglFct);
        }

        /// <summary>
        /// Stellt die Parameter für Calculator zusammen. 
        /// </summary>
        private MVFctDefinition getOnlyNecessaryDataForCalculator()
        {
            MVFctDefinition mvFctDefinition = new MVFctDefinition();

            MVSinglePlot hostDglGewPlot  = localPlotList.Find(x => String.Compare(x.name, dglName) == 0);

            // An empty prepared name falls back to "tmp", so the calculator always receives a
            // named definition.
            mvFctDefinition.name = (MVExpression.getPreparedPlotNameString(textBoxName.Text).Length > 0) ?
                                                                     MVExpression.getPreparedPlotNameString(textBoxName.Text) : "tmp";
            mvFctDefinition.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxGreekFct.Text);
            // The variable and start value come from the host equation. If the host is not found,
            // they default to an empty string and 0.
            mvFctDefinition.variable = ((RalneMexGew)hostDglGewPlot)?.variable ?? string.Empty;
            mvFctDefinition.xmin = ((RalneMexGew)hostDglGewPlot)?.x0 ?? 0;
            
            return mvFctDefinition;
        }

        /// <summary>
        /// Ruft den Calculator auf, und berechnet die Funktion.
        /// </summary>
        private void buttonCalculator_Click(object sender, EventArgs e)
        {
            try
            {
                // Abfrage nach Abbruch
                if (questionForCancellation()) return;

                MVFctDefinition mvFctDefinition = getOnlyNecessaryDataForCalculator();

                // Nur die notwendigen Funktionsparameter collecten
                List<MVSinglePlot> sPCalcPList = new List<MVSinglePlot>() { mvFctDefinition };

                // lokale Referenz holen und holt auch lokale Konstanten ab
                string addFctName = textBoxName.Text;
                // Uses the raw text box name, unnormalized, to find a stored function whose local
                // constants should apply.
                MVAddDglFct addDglFct = localAddFctList.Find(x => String.Compare(addFctName, x.name) == 0);
                
                // A new list, so the overrides below never change `localScalarList` itself.
                List<MCScalar> localConstScalarList  = new List<MCScalar>(localScalarList);

                // Ist in den lokalen Konstanten eine lokale Konstante vorhanden mit selben Namen, 
                // dann diese Konstante aus der Liste nehmen.
                // Hierbei die Reihenfolgeaufstellung beachten: erst lokale Konstanten, dann die globalen einfügen! 
                if (addDglFct != null)
                {
                    // Local constants override global ones with the same name. For example, global
                    // k=1 and local k=2 leave only the local k, appended at the end.
                    foreach (MCScalar mcSc in addDglFct.mcScalarList)
                    {
                        localConstScalarList.RemoveAll(x => String.Compare(x.name, mcSc.name) == 0);

                        localConstScalarList.Add(mcSc);
                    }
                }

                // Calculator aufrufen und Plotbereich abstimmen vorbereiten
                using MVFormCalculator mvFormCalculator = new MVFormCalculator(this, pOrgModel, localConstScalarList, sPCalcPList); 
                // Modal. The calculator works on the combined list and the temporary definition
                // only. Nothing it does is copied back.
                mvFormCalculator.ShowDialog();

                // lokale Ressourcensicherheit
                sPCalcPList.Clear();
                sPCalcPList = null;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben! Ein Fehler ist aufgetreten!");
            }
        }

         /// <summary>
         /// Wenn sich die Selection im dataGridViewAddFcts verändert, fragen
         /// ob die Änderungen übernommen werden sollen.
         /// </summary>
        private void dataGridViewAddFcts_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // While a solve is running and the user declines to wait, the menu state is left
                // unchanged.
                if (questionForCancellation())  return;

                string addFctName = string.Empty;

                if (dataGridViewAddFcts.SelectedRows?.Count > 0)
                {
                    addFctName = (string)dataGridViewAddFcts.SelectedRows[0].Cells[Const_ColumnAddFctName].Value;
                    // Mono raises this event from Rows.Add/Insert before the new row has its name;
                    // the callers run it again once the row is filled.
                    if (string.IsNullOrEmpty(addFctName)) return;

                    MVAddDglFct mvAddDglFct = localAddFctList.Find(x => String.Compare(addFctName, x.name) == 0);

                    if (mvAddDglFct == null)
                    {
                        MessageBox.Show("Ausgewählte Zusatzfunktion [" + addFctName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Appearance and legend dialogs are offered only for functions that can be
                    // drawn.
                    contextMenuItemAppearance.Enabled = mvAddDglFct.isDrawable();
                    contextMenuItemLegend.Enabled = mvAddDglFct.isDrawable();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Doppelklick im Zeileninfo-Bereich öffnet als Shortcut
        /// die Editierbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViewAddFcts_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Abfrage nach Abbruch
                if (questionForCancellation())  return;

                // Prüfen, ob Visible-Spalte
                if (e.ColumnIndex == Const_ColumnAddFctVisible) return;
                
                prepareEditingAndFillControls(e.RowIndex);  
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Nach dem Editieren der DataGridsItems wird 
        /// die Autoupdatefunktion durchlaufen, wenn es sich um die
        /// Visible-Spalte handelt.
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
        private void dataGridViewAddFcts_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == Const_ColumnAddFctVisible)
                {
                    // An unset check box cell counts as not visible.
                    bool vValue = ((bool?)dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctVisible].Value) ?? false;
                    string addFctName = (string)dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctName].Value ?? string.Empty;

                    MVAddDglFct mvAddDglFct = localAddFctList.Find(x => String.Compare(addFctName, x.name) == 0);

                    if (mvAddDglFct == null) return;

                    // Changes the stored function directly. The grid already shows the new value,
                    // so no rebuild is needed.
                    mvAddDglFct.visible = vValue;

                    // gemerkt, daß sich die Werte geändert haben
                    dialogDataChanged = true;
                    return;
                }
                else if (e.ColumnIndex == Const_ColumnAddFctName)
                {
                    // The edited text is normalized first, so entries that differ only in ways
                    // removed by normalization count as unchanged.
                    string newName = MVExpression.getPreparedPlotNameString((string)dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? string.Empty);
                    string errStr = string.Empty;

                    // `e.RowIndex` is used directly as the list index, which depends on rows and
                    // list having the same order. The unchanged case writes the stored name back
                    // so the cell shows the normalized form.
                    if (String.Compare(newName, localAddFctList[e.RowIndex].name) == 0)
                    {
                        dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localAddFctList[e.RowIndex].name;
                        return;
                    }

                    // An invalid name is reported and the cell is reset to the stored name. The
                    // list is never touched.
                    if (!MVExpression.isValidPlotName(newName, ref errStr))
                    {
                        MessageBox.Show("Bitte prüfen Sie Ihre Eingabe! Der eingegebene Bezeichner [" + newName + "] entspricht nicht den Vorgaben:\r\n\r\n" +
                                        errStr + "\nDer Bezeichner wird wieder zurückgesetzt.",
                                        "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);

                        dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localAddFctList[e.RowIndex].name;
                        return;
                    }

                    // Duplicate test through `Contains` with a fresh `MVSinglePlot` that carries
                    // only the new name. A hit resets the cell as above.
                    if (localAddFctList.Contains<MVSinglePlot>(new MVSinglePlot(newName)))
                    {
                        MessageBox.Show("Bitte prüfen Sie Ihre Eingabe!\r\n\r\n" +
                                        "Der eingegebene Bezeichner [" + newName + "] ist bereits vergeben und kann nur einmal benutzt werden. Der Bezeichner wird wieder zurückgesetzt.",
                                        "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);

                        dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localAddFctList[e.RowIndex].name;
                        return;
                    }

                    localAddFctList[e.RowIndex].name = newName;
                    dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = newName;
 
                    dialogDataChanged = true;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Setzt die enabled Werte der Contextmenüeinträge
        /// </summary>
        /// <param name="en"></param>
        private void contextMenuItemsAddFctsSetEnable(bool en)
        {
            // `contextMenuItemGlobalConstants` is not switched here, so the global constants
            // dialog stays reachable with an empty list.
            contextMenuItemEdit.Enabled = en;
            contextMenuItemAppearance.Enabled = en;
            contextMenuItemLegend.Enabled = en;
            contextMenuItemCopy.Enabled = en;
            contextMenuItemLocalConstants.Enabled = en;
        }

        /// <summary>
        /// Kopiert die Zusatzfunktion im DataGridViewAddFcts.
        /// Dabei wird beachtet:
        /// Teilstrings des zu kopierenden Namens < 36-lengthZusatz werden generiert.Sonst
        /// wird die Kopie nicht eingefügt.
        /// </summary>
        /// <param name="rowIndex"></param>
        private void copyAddFctInDataGridViewAddFcts(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= dataGridViewAddFcts.Rows.Count) return;

            string addDglFctName = (string)dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName].Value;

            MVAddDglFct mvAddDglFct = localAddFctList.Find(x => String.Compare(addDglFctName, x.name) == 0);

            if (mvAddDglFct == null)
            {
                MessageBox.Show("Ausgewählter Datensatz [" + addDglFctName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
       
            // The suffix is 8 characters long, so names are limited to 36 characters in total.
            string fixedLengthCopyTxt = " - Kopie";
            string mvName = string.Empty;

            // Names longer than 28 characters are cut to 28 before the suffix is appended. A
            // 30-character name becomes its first 28 characters plus " - Kopie", which is 36.
            if (addDglFctName.Length > 36 - fixedLengthCopyTxt.Length)
            {
                mvName = addDglFctName.Substring(0, 36 - fixedLengthCopyTxt.Length) + fixedLengthCopyTxt;          
            }
            else
            {
                mvName = addDglFctName + fixedLengthCopyTxt;
            }

            // A copy name that already exists is refused, so copying the same source twice fails
            // until the first copy is renamed.
            if (localAddFctList.Find(x => String.Compare(mvName, x.name) == 0) != null)
            {
                MessageBox.Show("Die Kopie des ausgewählten Datensatzes [" + addDglFctName + "] ist bereits vorhanden!\r\n\n" +
                                "Für ein erneutes Kopieren des Datensatzes benennen Sie erst die vorhandene Kopie [" + mvName + "] um!\r\n",
                                "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            MVAddDglFct mvAddDglFctNew = (MVAddDglFct)mvAddDglFct.getCopy();           
            mvAddDglFctNew.name = mvName;

            // Inserted right after its source, then the grid is rebuilt and the new row selected,
            // so rows and list stay aligned.
            localAddFctList.Insert(rowIndex + 1, mvAddDglFctNew);

            dialogDataChanged = true;
            updateDataGridViewAddFcts(mvName);
        }

       
        /// <summary>
        /// ruft den Dialog mit den lokalen Konstanten der jeweiligen Zusatzfunktion auf.
        /// </summary>
        /// <param name="index"></param>
        private void callLocalFctConstantsDefinitionsDialog(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= dataGridViewAddFcts.Rows.Count) return;          
  
            string addFctName = (string)dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName].Value;

            MVAddDglFct mvAddDglFct = localAddFctList.Find(x => String.Compare(addFctName, x.name) == 0);

            if (mvAddDglFct == null)
            {
                MessageBox.Show("Ausgewählter Datensatz [" + addFctName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The host is needed as the second entry of the list passed to the constants dialog.
            MVSinglePlot hostDglGewPlot = localPlotList.Find(x => String.Compare(x.name, dglName) == 0);
 
            if (hostDglGewPlot == null || !hostDglGewPlot.isDglGew())
            {
                String excStr;

                if (hostDglGewPlot == null) excStr = "Fehler in der Parameterübergabe!: DglHostPlot [" + dglName + "] konnte nicht gefunden werden!";
                else excStr = "Fehler in der Parameterübergabe!: [" + dglName + "] ist kein HostPlot vom Typ Dgl.!";

                throw(new Exception(excStr));
            }

            //Die Übergabe muß (!)  der Übergabe in der Klasse calculateSolutions entsprechen.
            List<MVSinglePlot> selectedPlotList = new List<MVSinglePlot>() { mvAddDglFct, hostDglGewPlot };

            using MVFormConstantsLocal localConstantsDef 
                    = new MVFormConstantsLocal(this, pOrgModel, selectedPlotList, mvAddDglFct.mcScalarList, localScalarList);
             
            // The dialog edits `mvAddDglFct.mcScalarList` and may also change the function in
            // `selectedPlotList[0]`.
            if (localConstantsDef.ShowDialog() == DialogResult.OK)
            {
                // `copyTo` overwrites every field, including the scalar list reference. Restoring
                // the saved reference keeps the list object the dialog edited.
                List<MCScalar> orgMVAddFctConstlist = mvAddDglFct.mcScalarList;
                ((MVAddDglFct)selectedPlotList[0]).copyTo(mvAddDglFct);
               
                mvAddDglFct.mcScalarList = orgMVAddFctConstlist;
                
                // gemerkt, daß sich die Werte geändert haben
                dialogDataChanged = true;
                updateDataGridViewAddFcts(null);
            }
        }

        /// <summary>
        /// ruft den Dialog mit den globalen Konstanten der jeweiligen Zusatzfunktion auf.
        /// </summary>
        private void callGlobalConstantsDefinitionsDialog()
        {
            //Die Übergabe muß (!)  der Übergabe in der Klasse calculateSolutions entsprechen.
            using MVFormConstantsGlobal constantsDef
                    = new MVFormConstantsGlobal(this, pOrgModel, localPlotList, localScalarList);

            if (constantsDef.ShowDialog() == DialogResult.OK)
            {
                // Fetches the function list again so it points into whatever host object
                // `localPlotList` now holds.
                attachLocalAddFctList(dglName);

                // gemerkt, daß sich die Werte geändert haben
                dialogDataChanged = true;
                updateDataGridViewAddFcts(null);
            }
        }

        /// <summary>
        /// ruft den Dialog zur Setzung der ZeichenPens der jeweiligen Zusatzfunktion auf.
        /// </summary>
        /// <param name="index"></param>
        private void callAddFctsAppearanceDialog(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= dataGridViewAddFcts.Rows.Count) return;

            string addFctName = (string)dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName].Value;
 
            // Despite the variable name, this is the host equation. The function to style is
            // picked inside the sub-dialog by `addFctName`.
            MVSinglePlot addFctPlot = localPlotList.Find(x => String.Compare(x.name, dglName) == 0);
 
            if (addFctPlot == null || !addFctPlot.isDglGew())
            {
                String excStr;

                if (addFctPlot == null) excStr = "Fehler in der Parameterübergabe!: DglHostPlot [" + dglName + "] konnte nicht gefunden werden!";
                else excStr = "Fehler in der Parameterübergabe!: [" + dglName + "] ist kein HostPlot vom Typ Dgl.!";

                throw (new Exception(excStr));
            }

            // An array is passed so the dialog can place a changed host object in slot 0.
            MVSinglePlot[] selectedPlotList = new MVSinglePlot[] { addFctPlot };
            // The slot is remembered before the dialog, so the result can be written back to the
            // same position.
            int plotPlotIndex = localPlotList.IndexOf(addFctPlot);
            
            //Die Übergabe muß (!)  der Übergabe in der Klasse calculateSolutions entsprechen.
            using MVFormAppearancePlot formAppearancePlot = new MVFormAppearancePlot(this, pOrgModel, selectedPlotList, addFctName);

            if (formAppearancePlot.ShowDialog() == DialogResult.OK)
            {
                // The returned host replaces the old one, and `localAddFctList` must then be
                // fetched again from it. The grid is not rebuilt because only style data changes
                // here.
                localPlotList[plotPlotIndex] = selectedPlotList[0];

                attachLocalAddFctList(dglName);

                // gemerkt, daß sich die Werte geändert haben
                dialogDataChanged = true;
            }
        }

        /// <summary>
        /// ruft den Dialog zur Setzung der Beschriftungseinstellungen etc. auf für eine Zusatzfunktion
        /// </summary>
        /// <param name="index"></param>
        private void callAddFctsLegendDialog(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= dataGridViewAddFcts.Rows.Count) return;

            string addFctName = (string)dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName].Value;

            // The same flow as the appearance dialog, applied to the legend settings.
            MVSinglePlot addFctPlot = localPlotList.Find(x => String.Compare(x.name, dglName) == 0);

            if (addFctPlot == null || !addFctPlot.isDglGew())
            {
                String excStr;

                if (addFctPlot == null) excStr = "Fehler in der Parameterübergabe!: DglHostPlot [" + dglName + "] konnte nicht gefunden werden!";
                else excStr = "Fehler in der Parameterübergabe!: [" + dglName + "] ist kein HostPlot vom Typ Dgl.!";

                throw (new Exception(excStr));
            }

            MVSinglePlot[] selectedPlotList = new MVSinglePlot[] { addFctPlot };
            int plotPlotIndex = localPlotList.IndexOf(addFctPlot);
   
            //Die Übergabe muß (!)  der Übergabe in der Klasse calculateSolutions entsprechen.
            using MVFormLegendPlot formLegendPlot = new MVFormLegendPlot(this, pOrgModel, selectedPlotList, addFctName);

            if (formLegendPlot.ShowDialog() == DialogResult.OK)
            {
                // Writes the returned host back and refreshes `localAddFctList` for the same
                // reason as in the appearance dialog.
                localPlotList[plotPlotIndex] = selectedPlotList[0];

                attachLocalAddFctList(dglName);

                // gemerkt, daß sich die Werte geändert haben
                dialogDataChanged = true;
            }
        }

        /// <summary>
        /// Wärend der Dialog im ActionThread gesschlossen wird.
        /// Eventuell noch offene ThreadAnwendung hier schliessen bzw. abwarten.
        /// Setzzung der Scalars in mcScalarList. 
        /// </summary>
        private  void MVFormDglAddFcts_FormClosing(Object sender, FormClosingEventArgs e)
        {
            try
            {
                // If a solve is still running and the user declines to wait, closing is cancelled
                // and the scalar list stays bound locally.
                if (questionForCancellation())
                {
                    e.Cancel = true;
                    return;
                }
  
                // rebinden an die Orginaldarstellungsliste 
                pOrgModel.mcScalarList = pOrgScalarList;

                // An earlier Apply with changes makes the dialog report OK even when it is closed
                // through Cancel.
                if (appliedDataDifferent) DialogResult = DialogResult.OK;

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void contextMenuItemAddFctsOverview_Click(object sender, EventArgs e)
        {
            try
            {
                // Abfrage nach Abbruch
                if (questionForCancellation()) return;

                // Spezialfall: wird unabhängig von der Selektion der Table-Row aufgerufen
                if (sender == contextMenuItemGlobalConstants)
                {
                    callGlobalConstantsDefinitionsDialog();
                    return;
                }
                
                // Ab hier muß eine Row angezeigt und selektiert sein und ausgewählt sein
                if (dataGridViewAddFcts.SelectedRows?.Count <= 0) return;

                int rowIndex = dataGridViewAddFcts.SelectedRows[0].Index;

                if (sender == contextMenuItemEdit)
                {
                    prepareEditingAndFillControls(rowIndex);
                }
                else if (sender == contextMenuItemCopy)
                {
                    copyAddFctInDataGridViewAddFcts(rowIndex);

                }
                else if (sender == contextMenuItemLocalConstants)
                {
                    callLocalFctConstantsDefinitionsDialog(rowIndex);
                }
                else if (sender == contextMenuItemAppearance)
                {
                    callAddFctsAppearanceDialog(rowIndex);
                }
                else if (sender == contextMenuItemLegend)
                {
                    callAddFctsLegendDialog(rowIndex);
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Verschiebt die Position der aktuellen Zeile im dataGridviewAddFcts um eine Stelle
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonMoveAddFctUpOrDown_Click(object sender, EventArgs e)
        {
            try
            {
                // Abfrage nach Abbruch
                if (questionForCancellation()) return;

                MVAddDglFct mvAddDglFctReplace;
                int newIndex = 0;
                int orgIndex = dataGridViewAddFcts.CurrentRow?.Index ?? -1;
 
                if (sender == buttonMoveDownAddFct)
                {
                     // The last row cannot move down.
                     if (orgIndex < 0 || orgIndex >= dataGridViewAddFcts.Rows.Count - 1) return;
                                
                     newIndex = orgIndex + 1;          
                }
                else if (sender == buttonMoveUpAddFct)
                {
                     // The first row cannot move up.
                     if (orgIndex <= 0  || orgIndex > dataGridViewAddFcts.Rows.Count - 1) return;
                               
                     newIndex = orgIndex - 1;
                }
                else return;

                // Schreibe im Overview enstsprechend
                mvAddDglFctReplace = localAddFctList[orgIndex];
                localAddFctList[orgIndex] = localAddFctList[newIndex];
                localAddFctList[newIndex] = mvAddDglFctReplace;

                // In the grid, b's row is removed, giving [a, c], and reinserted at `newIndex`,
                // giving [b, a, c]. The neighbour shifts by itself, so the grid again matches the
                // list.
                dataGridViewAddFcts.Rows.RemoveAt(orgIndex);    
                dataGridViewAddFcts.Rows.Insert(newIndex, 
                                                    mvAddDglFctReplace.name,
                                                    mvAddDglFctReplace.visible,
                                                    mvAddDglFctReplace.getAddFctTypeInfoString(),
                                                    MVExpression.limitedOnEPSL(mvAddDglFctReplace.mcFct?.fctStr, Const_MaxFctStringLength));
                // Position setzen
                dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[newIndex].Cells[Const_ColumnAddFctName];
                
                // gemerkt, daß sich die Werte geändertt haben
                dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Im Gridbereich, im Rowheaderbereich löst die MouseDown-Action die 
        /// Ziehaktion aus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViewAddFcts_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // keine Ziehaktion bei einer anderen AnwahlSpalte als der RowHeader
                if (e.ColumnIndex != Const_ColumnRowHeader) return;

                // Ignores the right button, which opens the context menu. `GetHashCode` of the
                // enum yields its underlying value, so this is a value comparison.
                if ((int)e.Button == MouseButtons.Right.GetHashCode()) return;

                int rowIndex = e.RowIndex;

                if (rowIndex < 0 || rowIndex >= dataGridViewAddFcts.Rows.Count) return;

                // Abfrage nach Abbruch
                if (questionForCancellation()) return;

                // lokale Referenz holen
                MVSinglePlot addFctPlot = localPlotList.Find(x => String.Compare(x.name, dglName) == 0);

                if (addFctPlot == null || !addFctPlot.isDglGew())
                {
                    String excStr;

                    if (addFctPlot == null) excStr = "Fehler in der Parameterübergabe!: DglHostPlot [" + dglName + "] konnte nicht gefunden werden!";
                    else excStr = "Fehler in der Parameterübergabe!: [" + dglName + "] ist kein HostPlot vom Typ Dgl.!";

                    throw (new Exception(excStr));
                }

                // Does the same as `attachLocalAddFctList`, but inline after the host check above.
                localAddFctList = ((RalneMexGew)addFctPlot).mvAddFctList;

                string addDglFctName = (string)dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName].Value;
                MVAddDglFct mvAddDglFct = localAddFctList.Find(x => String.Compare(addDglFctName, x.name) == 0);

                if (mvAddDglFct == null)
                {
                    MessageBox.Show("Ausgewählter Datensatz [" + addDglFctName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // MVModel mit der MVAddDglFct-Function generieren
                MVModel mvModel = new MVModel();

                // man benötigt i.A. den symbolischen Ausdruck im aktuellen Zustand ..
                mvModel.mvSinglePlotList.Add(mvAddDglFct);
                
                // .. und die hostZusatzfct nebst Dgl., da die beiden funktionalen Bezüge enthalten
                mvModel.mvSinglePlotList.Add(new MVFctDefinition("MVAddDglInternalName_jfd7kj3w", (RalneMexGew)addFctPlot, mvAddDglFct));

                // DragActionOverFormRalneMexOverview starten
                MVFormMain.dragMVModel(dataGridViewAddFcts, mvModel);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        /// <summary>
        /// Per Default wird das Drag ausgeschaltet.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private  void dataGridViewAddFcts_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                // Refused by default. Only `MVFormMain.dragOver` can set an accepting effect, and
                // it is skipped while a solve is running and the user declines to wait.
                e.Effect = DragDropEffects.None;

                if (questionForCancellation()) return;

                MVFormMain.dragOver(this, e);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Als DropAction wird eine Datei geladen und ausgeführt.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViewAddFcts_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // Only file drops are read, and only the first dropped file is loaded.
                string[] dragDropString = (string[])e.Data.GetData(DataFormats.FileDrop, true);

                if (dragDropString == null || dragDropString.Length <= 0) return;

                // The file is loaded into a separate model using the caller's graphics settings. A
                // failed load ends the drop without changes.
                if (MVFormMain.dragAndDrop_FileLoad(dragDropString[0], pOrgModel.mvGraphics, out MVModel mvModel, out int[] fileItemNrs))
                {
                    int loadedFileItemsInList = 0;
                    int takenFileItemsInList = 0;
                    MVSinglePlot hostDglGewPlot = null;

                    if (!mvModel.hasSinglePlots())
                    {
                        MessageBox.Show("Hierher können nur Zusatzfunktionen und Funktionen gezogen werden!", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // Host-Dgl holen
                    hostDglGewPlot = localPlotList.Find(x => String.Compare(x.name, dglName) == 0);
              
                    if (hostDglGewPlot == null || !hostDglGewPlot.isDglGew())
                    {
                        String excStr;

                        if (hostDglGewPlot == null) excStr = "Fehler in der Parameterübergabe!: DglHostPlot [" + dglName + "] konnte nicht gefunden werden!";
                        else excStr = "Fehler in der Parameterübergabe!: [" + dglName + "] ist kein HostPlot vom Typ Dgl.!";

                        throw (new Exception(excStr));
                    }

                    // zuständige Liste der Host-Dgl holen
                    List<MVAddDglFct> hostDglAddFctList = ((RalneMexGew)hostDglGewPlot).mvAddFctList;

                    // die Symbolfunction holen wegen Fehlersicherheit im späteren Ablauf
                    MVSinglePlot mvSP = mvModel.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.DGLADDFCT);

                    if (mvSP == null)
                    {
                         MVSinglePlot mvSPAdd = mvModel.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.FUNCTION);

                         if (mvSPAdd != null)
                         {
                             mvSP = new MVAddDglFct(mvSPAdd.name, (MVFctDefinition) mvSPAdd);
                        }
                    }

                    if (mvSP == null)
                    {
                        MessageBox.Show("Hierher können nur Zusatzfunktionen oder Funktionen gezogen werden!", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    
                    MVAddDglFct newMVAddFct = (MVAddDglFct)mvSP;
                    // A function with the same name is replaced at its index, so the row order
                    // stays stable. Otherwise it is appended, subject to the limit of 200.
                    MVAddDglFct ? sameNameItem = hostDglAddFctList.Find(x => String.Compare(x.name, newMVAddFct.name) == 0);

                    if (sameNameItem != null)
                    {        
                        takenFileItemsInList = hostDglAddFctList.IndexOf(sameNameItem);
                        hostDglAddFctList[takenFileItemsInList] = newMVAddFct;

                    }
                    else
                    {
                        if (hostDglAddFctList.Count >= 200)
                        {
                            MessageBox.Show("Die maximale Anzahl [" + 200 + "] von Zusatzfunktionen ist bereits erreicht! Die Funktion kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        hostDglAddFctList.Add(newMVAddFct);
                        takenFileItemsInList = hostDglAddFctList.Count - 1;
                    }
              
                    loadedFileItemsInList++;

                    // Marks the dialog as changed and rebuilds the grid, keeping the previous
                    // selection by name.
                    if (loadedFileItemsInList > 0)
                    {
                        dialogDataChanged = true;
                        updateDataGridViewAddFcts(null);
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
       #endregion

        #region private MainActionFct-Funktionen
        // ------------------------------------
        /// <summary>
        /// Gibt die Tabs der MainActionTabsControls frei bzw. (de)aktiviert diese.
        /// </summary>
        /// <param name="isEn"></param>
        private void dialogIsEnabled(bool isEn)
        {
            // Locks the grid and the action buttons while solving. Dialog closing and the
            // remaining handlers are guarded by `questionForCancellation` instead.
            dataGridViewAddFcts.Enabled = isEn;
            buttonComputeSolutions.Enabled = isEn;
            buttonSetFct.Enabled = isEn;
            buttonCalculator.Enabled = isEn;

            // im Cursor anzeigen
            this.Cursor = isEn ? orgCursor : Cursors.WaitCursor;

            // Setze die Status im Cts und Token
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Fragt bei Bedarf nach der Abbruchmöglichkeit nach.
        /// </summary>
        /// <returns></returns>
        private bool questionForCancellation()
        {
            // Every handler returns when this yields true. In `FormClosing`, the close is
            // cancelled instead.
            return MCTask.questionForCancellation(actionWorkerSolvingDgl_Task, string.Empty);
        }

        #region Solver-RelatedStuff
        //---------------------------------

        /// <summary>
        /// Löst vom Typ 1Gew,2Gew-Nges, sysGew Differentialgleichungen .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonActionSolveDgl_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                MVSinglePlot hostDglGewPlot = localPlotList.Find(x => String.Compare(x.name, dglName) == 0);
                if (hostDglGewPlot == null || !hostDglGewPlot.isDglGew())
                {
                    String msgStr;

                    if (hostDglGewPlot == null) msgStr = "Fehler in der Parameterübergabe!: DglHostPlot [" + dglName + "] konnte nicht gefunden werden!";
                    else msgStr = "Fehler in der Parameterübergabe!: [" + dglName + "] ist kein HostPlot vom Typ Dgl.!";

                    // Unlike the other host lookups, this one shows a message and returns instead
                    // of throwing.
                    MessageBox.Show(msgStr, "Fehler!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                MCObjPassedSolveDgl mcObjPassed = new MCObjPassedSolveDgl();
                // Only the host plot is passed in. The worker adds the result list, code and
                // texts.
                mcObjPassed.mvSP = hostDglGewPlot;
            
                // Task - Worker anstoßen .......................
                dialogIsEnabled(false);
                actionWorkerSolvingDgl_Task = Task.Factory.StartNew(
                                                                             action: () =>
                                                                             {
                                                                                 actionWorkerSolvingDgl(mcObjPassed);
                                                                             },
                                                                            cancellationToken: MCTask.cancellationToken
                                                                          );
            }
            catch (Exception exc)
            {
                // If starting fails, the controls are enabled again so the dialog does not stay
                // locked.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Delegate type used by the worker's `BeginInvoke` to reach the UI thread.
        /// </summary>
        private delegate void showActionWorkerResultOfSolvedDgl_Delegate(MCObjPassedSolveDgl objPassed);
        private void showActionWorkerResultOfSolvedDgl(MCObjPassedSolveDgl mcObjPassed)
        {
            try
            {
                // warten auf das Ende des TASK = diese Procedur
                bool taskFinished = MCTask.waitForTask(actionWorkerSolvingDgl_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);

                // Enabled before any result is evaluated, so each early return below leaves the
                // dialog usable.
                dialogIsEnabled(true);

                if (!taskFinished) return;

                List<MCAddDglFct> mcAddFctList = mcObjPassed.mcAddFctList;
                MVSinglePlot mvSP = mcObjPassed.mvSP;
                MCDglGew.MCSolutionError rc = mcObjPassed.rc;
                string rcStr = mcObjPassed.rcStr;

                MVAddDglFct ? prevLastResultAddFct = null;
                MVAddDglFct ? lastResultAddFct = null;


                // On cancellation, nothing computed is taken over and only a message is shown.
                if (rc == MCDglGew.MCSolutionError.CANCELLED_BY_USER)
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rc + "]\r\n\n" + mcObjPassed.rcStr, "Fehler aufgetreten!");                   
                    return;
                }

                if (mvSP.isDglGew())
                {   
                    // zuständige Liste der Host-Dgl holen, die der berechneten Zusätze aufnimmt
                    List<MVAddDglFct> hostDglAddFctList = ((RalneMexGew)mvSP).mvAddFctList;

                    if (mcAddFctList?.Count > 0)
                    {
                        // DGL::SolveTheory -------------------------------------
                        foreach (MCAddDglFct mcAddFct in mcAddFctList)
                        {
                            MVAddDglFct mvAddDglFct = new MVAddDglFct(mcAddFct);
                            RalneMexMethod? ralneMexMethod = null;

                            // Research the first object of type symbolic, which is the main object store
                            if (mvAddDglFct.isFullSolution())
                            {
                                mvAddDglFct.visible = true;
                                ralneMexMethod = MVVarious.ralneMexMethodList.Find(x => x.isSymbolicFullSolution());
                                if (ralneMexMethod != null)
                                {
                                    mvAddDglFct.mvPen = ralneMexMethod.mvPen.getCopy();
                                    mvAddDglFct.mvLegend = ralneMexMethod.mvLegend.getCopy();
                                }
                            }

                            // With `computed` set to true, an existing entry keeps its visibility,
                            // and a result is refused on an invalid name or at 200 entries. Only
                            // accepted results count as the last one.
                            if (takeoverOfAddFctInList(hostDglAddFctList, mvAddDglFct, true))
                                lastResultAddFct = mvAddDglFct;
                        }
                    }

                    // letztes Ergebnis anzeigen und in die Editierbox holen
                    if (lastResultAddFct != null)
                    {
                        // hilfsweise weil prefAfterUpdate und Positionswahl hässlich sind
                        string prevName = textBoxName.Text; 

                        // vom Prev-Zustand suchen, um Positionswahl zu beachten 
                        prevLastResultAddFct = localAddFctList.Find(x => String.Compare(prevName, x.name) == 0);
                     
                        dialogDataChanged = true;
                        updateDataGridViewAddFcts(null);

                        // ist im Prev. vorhanden, dann dahin holen, d.h. wenn updated wurde
                        if (prevLastResultAddFct != null) fillEditControls(prevLastResultAddFct);
                        else fillEditControls(lastResultAddFct);
                    }

                    // Results are taken over before the return code is reported, so partial
                    // results stay in the list even on an error.
                    if (rc == MCDglGew.MCSolutionError.EXCEPTION)
                    {
                        MessageBox.Show("Exception aufgetreten! rc = [" + rc + "]" + Const_MessageSeparator + mcObjPassed.excStr, "Exception!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else if (rc != MCDglGew.MCSolutionError.OK)
                    {
                        MessageBox.Show("Die Berechnung ist mit Fehlercode rc=[" + rc + "] zurückgekommen! Die Berechnung verlief nicht fehlerfrei!" + Const_MessageSeparator + rcStr, "Information!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        MessageBox.Show(rcStr, "Ergebnis!");
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
      
        /// <summary>
        /// Berechnung der Lösungsfunktion eines gewöhnlichen DGL-Typs.
        /// </summary>
        /// <param name="obj_para"></param>
        private void actionWorkerSolvingDgl(Object obj_para)
        {
            // Runs on a pool thread and touches no controls before the final `BeginInvoke`.
            MCObjPassedSolveDgl mcObjPassed = (MCObjPassedSolveDgl)obj_para;

            try
            {
                MVSinglePlot mvSP = mcObjPassed.mvSP;

                // hier das Lösungsverfahren auslesen und ermitteln, wird dafür eine extra Methode geben
                if (mvSP.isDgl1Gew() || mvSP.isDgl2Gew() || mvSP.isDglNGew())
                {
                    // die analytische Methode der Berechnung der Lösungen übergeben
                    MCDglNGew mcD = new MCDglNGew((RalneMexGew)mvSP, localScalarList);

                    // führe die Berechnungen durch und drehe direkt in den DialogPlotMember
                    mcObjPassed.rc = mcD.computeSolutions(out mcObjPassed.mcAddFctList, out mcObjPassed.rcStr);
                    mcObjPassed.excStr = string.Empty;
                 }
                else if (mvSP.isDglSysGew())
                {
                    MCDglSysGew mcD = new MCDglSysGew((RalneMexSysGew)mvSP, localScalarList);

                    mcObjPassed.rc = mcD.computeSolutions(out mcObjPassed.mcAddFctList, out mcObjPassed.rcStr);
                    mcObjPassed.excStr = string.Empty;
                }
            }
            catch (Exception exc)
            {
                // The message also includes whatever `rcStr` had collected before the exception.
                mcObjPassed.excStr = "Beim Lösen der Dgl. aufgetretene Meldungen:"+ Const_MessageSeparator +
                                            mcObjPassed.rcStr + Const_MessageSeparator + 
                                            "Fehler in der Berechnung der Lösung aufgetreten!" +
                                            "\r\n\nMessage: [ " + exc.Message + " ]";

                // Cancellation through the token is reported separately, so the UI shows the
                // cancel message and takes nothing over.
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? MCDglGew.MCSolutionError.CANCELLED_BY_USER : MCDglGew.MCSolutionError.EXCEPTION;                                          
            }

            // zurück zum UI-Thread
            this.BeginInvoke(new showActionWorkerResultOfSolvedDgl_Delegate(showActionWorkerResultOfSolvedDgl), mcObjPassed);
        }
        #endregion
        #endregion

        #region private MainButtonsFunktionen
        // ------------------------------------                                                                              

        /// <summary>
        /// Übernimmt die Werte der Zusatzfunktion entweder als add oder update in die addFctList
        /// </summary>
        /// <param name="addFctList"></param>
        /// <param name="mvAddFct"></param>
        /// <param name="computed"></param>
        private bool takeoverOfAddFctInList(List<MVAddDglFct> addFctList, MVAddDglFct mvAddFct, bool computed)
        {
            bool rc = true;
            string rc_str;

            // An invalid name shows a message and returns false, and nothing is added.
            if (!validationCheck(mvAddFct, out rc_str)) return !rc;

            MVAddDglFct ? sameNameItem = addFctList.Find(x => String.Compare(x.name, mvAddFct.name) == 0);

            // A function with an existing name updates that entry in place. The existing pen and
            // legend are copied into the incoming object first, so `copyTo` keeps the current
            // style.
            if (sameNameItem != null) 
            {
                // festsetzung Stildaten entsprechend der DGL-Methode der zugehörigen AddFct
                sameNameItem.mvPen.copyTo(mvAddFct.mvPen);
                sameNameItem.mvLegend.copyTo(mvAddFct.mvLegend); 
         
                bool prevVisible = sameNameItem.visible;
                List<MCScalar> orgMVAddFctConstlist = sameNameItem.mcScalarList;

                mvAddFct.copyTo(sameNameItem);

                // A manual set keeps the entry's existing local constants. A computed update keeps
                // its visibility instead. For example, a hidden full solution stays hidden after
                // recomputing, even though the result was made visible.
                if (!computed )  sameNameItem.mcScalarList = orgMVAddFctConstlist;
                if (computed) sameNameItem.visible = prevVisible;
            }
            else
            {
               // The limit of 200 applies only to new names. Replacing an entry by name still
               // works at the limit.
               if (addFctList.Count >= 200)
               {
                   MessageBox.Show("Die maximale Anzahl [" + 200 + "] von Zusatzfunktionen ist bereits erreicht! Die Funktion kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return !rc;
                }

               addFctList.Add(mvAddFct);
            }

            return rc;
        }


        /// <summary>
        /// Erzeugt / Übernimmt eine neue Zusatzfunktion.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSetFct_Click(object sender, EventArgs e)
        {
            try
            {
                // Abfrage nach Abbruch
                if (questionForCancellation()) return;

                MVAddDglFct mvAddDglFct;

                // `getDataItem` sets `rc_str` to an empty string.
                mvAddDglFct = getDataItem(out string rc_str);

                if (rc_str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_str, "Fehler");
                    return;
                }

                if (takeoverOfAddFctInList(localAddFctList, mvAddDglFct, false))
                {
                    // The rebuild keeps the selected row by its previous name.
                    updateDataGridViewAddFcts(null);

                    // gemerkt, daß sich die Werte geändert haben
                    dialogDataChanged = true;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Abfrage nach Abbruch
                if (questionForCancellation()) return;

                // aber lokale Liste wieder zurücksetzen
                localPlotList.Clear();
                localScalarList.Clear();

                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Wendet die in der lokalen Ebene gültigen Daten auf die echte Externschicht an.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonApply_Click(object sender, EventArgs e)
        {
            try
            {
            // Abfrage nach Abbruch
            if (questionForCancellation()) return;

            // Apply stores copies, so the dialog keeps editing its own objects independently of
            // what the caller now holds.
            pOrgPlotList.Clear();
            foreach (MVSinglePlot addPlot in localPlotList) pOrgPlotList.Add(addPlot.getCopy());

            pOrgScalarList.Clear();
            foreach (MCScalar addScal in localScalarList) pOrgScalarList.Add(addScal.getCopy());
      
              // damit Mainform sicher die geänderten Daten bekommt
              if (dialogDataChanged) appliedDataDifferent = true;
              dialogDataChanged = false;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Wendet die im Lokalen gültigen Daten auf die echte Externschicht an 
        /// - bei geänderten Daten wird ein DialogOk gesendet - und schliesst den Dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Abfrage nach Abbruch
                if (questionForCancellation()) return;
                
                // OK moves the local objects themselves without copying, because the local lists
                // are cleared right after and never used again.
                pOrgPlotList.Clear();
                foreach (MVSinglePlot pPlot in localPlotList) pOrgPlotList.Add(pPlot);
              
                pOrgScalarList.Clear();
                foreach (MCScalar pScal in localScalarList) pOrgScalarList.Add(pScal);
               
                localPlotList.Clear();
                localScalarList.Clear();


                // Only changes since the last Apply are checked here. `FormClosing` then sets OK
                // if an earlier Apply had changes.
                if (dialogDataChanged) DialogResult = DialogResult.OK;

                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        #endregion
        #region private KeyBoardevents
        // ------------------------------------                                                                              
        /// <summary>
        /// Delete-Taste auf dem Dataview löscht die Zusatzfunktion
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MVFormDglAddFcts_KeyDown(object sender, KeyEventArgs e)
        {
            // This handler is attached to both the grid and the form, which has `KeyPreview`
            // enabled. The sender decides which branch runs.
            if (sender == dataGridViewAddFcts && e.KeyCode == Keys.Delete)
            {
                try
                {
                    // Abfrage nach Abbruch
                    if (questionForCancellation()) return;

                    if (dataGridViewAddFcts.Rows.Count <= 0 || dataGridViewAddFcts.CurrentRow == null) return;

                    int currentSelectedIndex = dataGridViewAddFcts.CurrentRow.Index;

                    // The current row index is used as the list index, which depends on rows and
                    // list having the same order. No rebuild is needed because both are shortened
                    // at the same position.
                    localAddFctList.RemoveAt(currentSelectedIndex);
                    dataGridViewAddFcts.Rows.RemoveAt(currentSelectedIndex);

                    // gemerkt, daß sich die Werte geändert haben
                    dialogDataChanged = true;
                    contextMenuItemsAddFctsSetEnable(localAddFctList.Count > 0);               
                }
                catch (Exception exc)
                {
                    showStdExceptionMessage(exc);
                }
            }
            else if (sender == this && e.KeyCode == Keys.F1) 
            {
                // std. HelpWindow öffnen
                System.Windows.Forms.Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Zusatzfunktionen");
            }
            else if (sender == this && e.KeyCode == Keys.Escape)
            {
              // Escape takes the same path as the Cancel button, including the running-task check.
              buttonCancel_Click(sender, (EventArgs) null);
            }
        }

        #endregion

        #region Windows-Forms-Generated-Code
        //-------------------

        private IContainer? components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container, which owns the context menu strip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            dataGridViewAddFcts = new DataGridView();
            ColPlotName = new DataGridViewTextBoxColumn();
            ColVisible = new DataGridViewCheckBoxColumn();
            ColPlotType = new DataGridViewTextBoxColumn();
            ColFctString = new DataGridViewTextBoxColumn();
            contextMenuStripAddFctOverview = new ContextMenuStrip(components);
            contextMenuItemEdit = new ToolStripMenuItem();
            contextMenuItemAppearance = new ToolStripMenuItem();
            contextMenuItemLegend = new ToolStripMenuItem();
            contextMenuItemCopy = new ToolStripMenuItem();
            contextMenuItemLocalConstants = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            contextMenuItemGlobalConstants = new ToolStripMenuItem();
            buttonCancel = new Button();
            buttonOk = new Button();
            labelTabelOverview = new Label();
            buttonApply = new Button();
            labelDefButtons = new Label();
            comboBoxFctType = new ComboBox();
            textBoxName = new TextBox();
            labelFctName = new Label();
            checkBoxVisible = new CheckBox();
            buttonComputeSolutions = new Button();
            buttonSetFct = new Button();
            buttonCalculator = new Button();
            buttonMoveDownAddFct = new Button();
            buttonMoveUpAddFct = new Button();
            textBoxGreekFct = new MVTextBoxGreek();
            ((System.ComponentModel.ISupportInitialize)dataGridViewAddFcts).BeginInit();
            contextMenuStripAddFctOverview.SuspendLayout();
            SuspendLayout();
            // 
            // dataGridViewAddFcts
            // 
            dataGridViewAddFcts.AllowDrop = true;
            dataGridViewAddFcts.AllowUserToAddRows = false;
            dataGridViewAddFcts.AllowUserToDeleteRows = false;
            dataGridViewAddFcts.AllowUserToResizeColumns = false;
            dataGridViewAddFcts.AllowUserToResizeRows = false;
            dataGridViewAddFcts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewAddFcts.Columns.AddRange(new DataGridViewColumn[] { ColPlotName, ColVisible, ColPlotType, ColFctString });
            dataGridViewAddFcts.ContextMenuStrip = contextMenuStripAddFctOverview;
            dataGridViewAddFcts.GridColor = SystemColors.ActiveBorder;
            dataGridViewAddFcts.Location = new Point(12, 44);
            dataGridViewAddFcts.MultiSelect = false;
            dataGridViewAddFcts.Name = "dataGridViewAddFcts";
            dataGridViewAddFcts.RowTemplate.DefaultCellStyle.BackColor = Color.White;
            dataGridViewAddFcts.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.LightSteelBlue;
            dataGridViewAddFcts.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            dataGridViewAddFcts.RowTemplate.Height = 22;
            dataGridViewAddFcts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViewAddFcts.Size = new Size(736, 288);
            dataGridViewAddFcts.TabIndex = 2;
            dataGridViewAddFcts.CellDoubleClick += dataGridViewAddFcts_CellDoubleClick;
            dataGridViewAddFcts.CellEndEdit += dataGridViewAddFcts_CellEndEdit;
            dataGridViewAddFcts.CellMouseDown += dataGridViewAddFcts_CellMouseDown;
            dataGridViewAddFcts.SelectionChanged += dataGridViewAddFcts_SelectionChanged;
            dataGridViewAddFcts.DragDrop += dataGridViewAddFcts_DragDrop;
            dataGridViewAddFcts.DragOver += dataGridViewAddFcts_DragOver;
            dataGridViewAddFcts.KeyDown += MVFormDglAddFcts_KeyDown;
            // 
            // ColPlotName
            // 
            ColPlotName.HeaderText = "Funktions-Name";
            ColPlotName.MaxInputLength = 64;
            ColPlotName.Name = "ColPlotName";
            ColPlotName.Resizable = DataGridViewTriState.False;
            ColPlotName.SortMode = DataGridViewColumnSortMode.NotSortable;
            ColPlotName.Width = 190;
            // 
            // ColVisible
            // 
            ColVisible.HeaderText = "Visible";
            ColVisible.Name = "ColVisible";
            ColVisible.Resizable = DataGridViewTriState.False;
            ColVisible.Width = 50;
            // 
            // ColPlotType
            // 
            ColPlotType.HeaderText = "Typ";
            ColPlotType.MaxInputLength = Const_MaxFctStringLength;
            ColPlotType.Name = "ColPlotType";
            ColPlotType.ReadOnly = true;
            ColPlotType.Resizable = DataGridViewTriState.False;
            ColPlotType.SortMode = DataGridViewColumnSortMode.NotSortable;
            ColPlotType.Width = 120;
            // 
            // ColFctString
            // 
            ColFctString.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColFctString.HeaderText = "Funktion";
            ColFctString.MaxInputLength = 512;
            ColFctString.Name = "ColFctString";
            ColFctString.ReadOnly = true;
            ColFctString.Resizable = DataGridViewTriState.False;
            ColFctString.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // contextMenuStripAddFctOverview
            // 
            contextMenuStripAddFctOverview.Items.AddRange(new ToolStripItem[] { contextMenuItemEdit, contextMenuItemAppearance, contextMenuItemLegend, contextMenuItemCopy, contextMenuItemLocalConstants, toolStripSeparator1, contextMenuItemGlobalConstants });
            contextMenuStripAddFctOverview.Name = "contextMenuStrip1";
            contextMenuStripAddFctOverview.Size = new Size(188, 142);
            // 
            // contextMenuItemEdit
            // 
            contextMenuItemEdit.Name = "contextMenuItemEdit";
            contextMenuItemEdit.Size = new Size(187, 22);
            contextMenuItemEdit.Text = "Bearbeiten...";
            contextMenuItemEdit.Click += contextMenuItemAddFctsOverview_Click;
            // 
            // contextMenuItemAppearance
            // 
            contextMenuItemAppearance.Name = "contextMenuItemAppearance";
            contextMenuItemAppearance.Size = new Size(187, 22);
            contextMenuItemAppearance.Text = "Zeichenstile...";
            contextMenuItemAppearance.Click += contextMenuItemAddFctsOverview_Click;
            // 
            // contextMenuItemLegend
            // 
            contextMenuItemLegend.Name = "contextMenuItemLegend";
            contextMenuItemLegend.Size = new Size(187, 22);
            contextMenuItemLegend.Text = "Legende...";
            contextMenuItemLegend.Click += contextMenuItemAddFctsOverview_Click;
            // 
            // contextMenuItemCopy
            // 
            contextMenuItemCopy.Name = "contextMenuItemCopy";
            contextMenuItemCopy.Size = new Size(187, 22);
            contextMenuItemCopy.Text = "Kopie anlegen";
            contextMenuItemCopy.Click += contextMenuItemAddFctsOverview_Click;
            // 
            // contextMenuItemLocalConstants
            // 
            contextMenuItemLocalConstants.Name = "contextMenuItemLocalConstants";
            contextMenuItemLocalConstants.Size = new Size(187, 22);
            contextMenuItemLocalConstants.Text = "Konstanten (lokal)...";
            contextMenuItemLocalConstants.Click += contextMenuItemAddFctsOverview_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(184, 6);
            // 
            // contextMenuItemGlobalConstants
            // 
            contextMenuItemGlobalConstants.Name = "contextMenuItemGlobalConstants";
            contextMenuItemGlobalConstants.Size = new Size(187, 22);
            contextMenuItemGlobalConstants.Text = "Konstanten (global)...";
            contextMenuItemGlobalConstants.Click += contextMenuItemAddFctsOverview_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new Point(107, 555);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(148, 32);
            buttonCancel.TabIndex = 12;
            buttonCancel.Text = "abbrechen";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonOk
            // 
            buttonOk.Location = new Point(499, 555);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(148, 32);
            buttonOk.TabIndex = 14;
            buttonOk.Text = "ok";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // labelTabelOverview
            // 
            labelTabelOverview.AutoSize = true;
            labelTabelOverview.Location = new Point(13, 25);
            labelTabelOverview.Name = "labelTabelOverview";
            labelTabelOverview.Size = new Size(251, 13);
            labelTabelOverview.TabIndex = 1;
            labelTabelOverview.Text = "Tabelle der Zusatzfunktionen (additional Functions):";
            // 
            // buttonApply
            // 
            buttonApply.Location = new Point(305, 555);
            buttonApply.Name = "buttonApply";
            buttonApply.Size = new Size(148, 32);
            buttonApply.TabIndex = 13;
            buttonApply.Text = "übernehmen";
            buttonApply.UseVisualStyleBackColor = true;
            buttonApply.Click += buttonApply_Click;
            // 
            // labelDefButtons
            // 
            labelDefButtons.AutoSize = true;
            labelDefButtons.Location = new Point(16, 363);
            labelDefButtons.Name = "labelDefButtons";
            labelDefButtons.Size = new Size(153, 13);
            labelDefButtons.TabIndex = 3;
            labelDefButtons.Text = "Definition einer Zusatzfunktion:";
            // 
            // comboBoxFctType
            // 
            comboBoxFctType.FormattingEnabled = true;
            comboBoxFctType.Location = new Point(191, 360);
            comboBoxFctType.Name = "comboBoxFctType";
            comboBoxFctType.Size = new Size(166, 21);
            comboBoxFctType.TabIndex = 4;
            // 
            // textBoxName
            // 
            textBoxName.Location = new Point(191, 400);
            textBoxName.Name = "textBoxName";
            textBoxName.Size = new Size(166, 20);
            textBoxName.TabIndex = 6;
            // 
            // labelFctName
            // 
            labelFctName.AutoSize = true;
            labelFctName.Location = new Point(131, 403);
            labelFctName.Name = "labelFctName";
            labelFctName.Size = new Size(38, 13);
            labelFctName.TabIndex = 5;
            labelFctName.Text = "Name:";
            // 
            // checkBoxVisible
            // 
            checkBoxVisible.AutoSize = true;
            checkBoxVisible.Location = new Point(191, 441);
            checkBoxVisible.Name = "checkBoxVisible";
            checkBoxVisible.Size = new Size(55, 17);
            checkBoxVisible.TabIndex = 7;
            checkBoxVisible.Text = "visible";
            checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // buttonComputeSolutions
            // 
            buttonComputeSolutions.Location = new Point(107, 503);
            buttonComputeSolutions.Name = "buttonComputeSolutions";
            buttonComputeSolutions.Size = new Size(148, 32);
            buttonComputeSolutions.TabIndex = 10;
            buttonComputeSolutions.Text = "Lösungsfkt. berechnen";
            buttonComputeSolutions.UseVisualStyleBackColor = true;
            buttonComputeSolutions.Click += buttonActionSolveDgl_Click;
            // 
            // buttonSetFct
            // 
            buttonSetFct.Location = new Point(499, 503);
            buttonSetFct.Name = "buttonSetFct";
            buttonSetFct.Size = new Size(148, 32);
            buttonSetFct.TabIndex = 11;
            buttonSetFct.Text = "Funktion setzen";
            buttonSetFct.UseVisualStyleBackColor = true;
            buttonSetFct.Click += buttonSetFct_Click;
            // 
            // buttonCalculator
            // 
            buttonCalculator.Location = new Point(282, 437);
            buttonCalculator.Name = "buttonCalculator";
            buttonCalculator.Size = new Size(75, 23);
            buttonCalculator.TabIndex = 8;
            buttonCalculator.Text = "Rechner...";
            buttonCalculator.UseVisualStyleBackColor = true;
            buttonCalculator.Click += buttonCalculator_Click;
            // 
            // buttonMoveDownAddFct
            // 
            buttonMoveDownAddFct.Font = new Font("Symbol", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 2);
            buttonMoveDownAddFct.Location = new Point(756, 191);
            buttonMoveDownAddFct.Name = "buttonMoveDownAddFct";
            buttonMoveDownAddFct.Size = new Size(37, 30);
            buttonMoveDownAddFct.TabIndex = 17;
            buttonMoveDownAddFct.Text = "v";
            buttonMoveDownAddFct.UseVisualStyleBackColor = true;
            buttonMoveDownAddFct.Click += buttonMoveAddFctUpOrDown_Click;
            // 
            // buttonMoveUpAddFct
            // 
            buttonMoveUpAddFct.Font = new Font("Symbol", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 2);
            buttonMoveUpAddFct.Location = new Point(756, 155);
            buttonMoveUpAddFct.Name = "buttonMoveUpAddFct";
            buttonMoveUpAddFct.Size = new Size(37, 30);
            buttonMoveUpAddFct.TabIndex = 16;
            buttonMoveUpAddFct.Text = "^";
            buttonMoveUpAddFct.UseVisualStyleBackColor = true;
            buttonMoveUpAddFct.Click += buttonMoveAddFctUpOrDown_Click;
            // 
            // textBoxGreekFct
            // 
            textBoxGreekFct.AcceptsReturn = false;
            textBoxGreekFct.AcceptsTab = false;
            textBoxGreekFct.Font = new Font("Microsoft Sans Serif", 8.25F);
            textBoxGreekFct.ImeMode = ImeMode.NoControl;
            textBoxGreekFct.IsReadOnly = false;
            textBoxGreekFct.Location = new Point(363, 359);
            textBoxGreekFct.Margin = new Padding(0);
            textBoxGreekFct.MaxLength = 32767;
            textBoxGreekFct.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            textBoxGreekFct.Name = "textBoxGreekFct";
            textBoxGreekFct.ScrollBars = ScrollBars.None;
            textBoxGreekFct.Size = new Size(385, 130);
            textBoxGreekFct.TabIndex = 9;
            textBoxGreekFct.WordWrap = false;
            // 
            // MVFormDglAddFcts
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(805, 621);
            Controls.Add(textBoxGreekFct);
            Controls.Add(buttonMoveDownAddFct);
            Controls.Add(buttonMoveUpAddFct);
            Controls.Add(buttonCalculator);
            Controls.Add(buttonSetFct);
            Controls.Add(buttonComputeSolutions);
            Controls.Add(checkBoxVisible);
            Controls.Add(labelFctName);
            Controls.Add(textBoxName);
            Controls.Add(comboBoxFctType);
            Controls.Add(labelDefButtons);
            Controls.Add(buttonApply);
            Controls.Add(labelTabelOverview);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(dataGridViewAddFcts);
            Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            KeyPreview = true;
            MaximumSize = new Size(821, 660);
            MinimumSize = new Size(821, 660);
            Name = "MVFormDglAddFcts";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Übersicht über Zusatzfunktionen der  Dgl.";
            FormClosing += MVFormDglAddFcts_FormClosing;
            KeyDown += MVFormDglAddFcts_KeyDown;
            ((System.ComponentModel.ISupportInitialize)dataGridViewAddFcts).EndInit();
            contextMenuStripAddFctOverview.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        /// <summary>
        /// Designer-created controls. The order in which the four grid columns are added defines
        /// the `Const_Column` indices above.
        /// </summary>
        private DataGridView dataGridViewAddFcts;
        private Button buttonCancel;
        private Button buttonOk;
        private Label labelTabelOverview;
        private Button buttonApply;
        private Label labelDefButtons;
        private ComboBox comboBoxFctType;
        private TextBox textBoxName;
        private Label labelFctName;
        private CheckBox checkBoxVisible;
        private Button buttonComputeSolutions;
        private Button buttonSetFct;
        private ContextMenuStrip contextMenuStripAddFctOverview;
        private ToolStripMenuItem contextMenuItemEdit;
        private ToolStripMenuItem contextMenuItemCopy;
        private ToolStripMenuItem contextMenuItemLocalConstants;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem contextMenuItemGlobalConstants;
        private DataGridViewTextBoxColumn ColPlotName;
        private DataGridViewCheckBoxColumn ColVisible;
        private DataGridViewTextBoxColumn ColPlotType;
        private DataGridViewTextBoxColumn ColFctString;
        private Button buttonCalculator;
        private Button buttonMoveDownAddFct;
        private Button buttonMoveUpAddFct;
        private ToolStripMenuItem contextMenuItemAppearance;
        private ToolStripMenuItem contextMenuItemLegend;
        private MVTextBoxGreek textBoxGreekFct;




        #endregion
    }
}
