/*
 * Shows and edits the local scalar constants of one add-on function that belongs to a host
 * differential equation, in a modal-style WinForms dialog. The constructor checks that it received
 * exactly two plots (add-on function at index 0, host at index 1) and copies the plots, local
 * scalars and global scalars into dialog-local lists. Renaming in the grid, the add/change
 * sub-dialog, file drag-and-drop and deleting all work on these local lists. The grid lists the
 * internal constants first as read-only rows, followed by the local scalars, so a grid row index
 * minus the internal count gives the index into localScalarList. OK refills the caller's plot and
 * scalar lists from the local ones; Cancel only closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MCAnalysis;
using System.ComponentModel;
using System.Linq;

namespace RalneMex
{
    /// <summary>
    /// Dialog for the local constants of a single add-on function; row colors come from a
    /// name-keyed cache of in-use flags that is filled lazily.
    /// </summary>
    public class MVFormConstantsLocal : System.Windows.Forms.Form
    {
        #region Deklarationen etc.
        /// <summary>
        /// References passed in by the caller; only pOrgPlotList and pOrgScalarList are refilled,
        /// in buttonOk_Click.
        /// </summary>
        private MVModel pOrgModel = null;
        /// <summary>
        /// Must hold exactly two entries, checked in the constructor: the add-on function and its
        /// host equation.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList = null;
        /// <summary>
        /// Working copies; every edit in this dialog goes here until OK is pressed.
        /// </summary>
        private List<MVSinglePlot> localPlotList = null;
        private List<MCScalar> localScalarList = null;
        private List<MCScalar> pOrgScalarList = null;
        /// <summary>
        /// Filled from pOrgGlobalScalarList and handed on to the definitions dialog; this form
        /// never writes it back.
        /// </summary>
        private List<MCScalar> globalScalarList = null;
        private List<MCScalar> pOrgGlobalScalarList = null;
        /// <summary>
        /// Set by every successful change; decides whether OK reports DialogResult.OK.
        /// </summary>
        private bool dialogDataChanged = false;
        /// <summary>
        /// Cache of name/in-use pairs used to pick row colors without recomputing usage on every
        /// refresh.
        /// </summary>
        private List<MVDataColor> mvDataColorList = null;
        /// <summary>
        /// Serves both as the row-header column index in mouse events and as the "no current row"
        /// fallback, which every range check treats as invalid.
        /// </summary>
        private const int Const_ColumnRowHeader = -1;    // einige Konstante
        private const int Const_ColumnScalarName = 0;   // für columnIndex
        private const int Const_ColumnScalarValue = 1;
        /// <summary>
        /// Fixed positions in localPlotList; the casts to MVAddDglFct and RalneMexGew rely on the
        /// constructor's check.
        /// </summary>
        private const int Const_AddFctIndex = 0;        // zum kontrollierten Zugriff
        private const int Const_HostDglIndex = 1;       // auf localPlotList

        // interne Konstanten
        private MCScalar[] scalarInternalSystemArray = new MCScalar[]
        {
                            new MCScalar("pi, π", Math.PI, MCScalar.MCScalarType.INTERMEDIATE),
                            new MCScalar("e", Math.E, MCScalar.MCScalarType.INTERMEDIATE),
        };
        /// <summary>
        /// Gray marks the read-only internal rows, white marks local constants in use, cornsilk
        /// marks unused ones.
        /// </summary>
        private Color ColorForInternalConstants = Color.Gainsboro;
        private Color ColorForUsedConstants = Color.White;
        private Color ColorForNotUsedConstants = Color.Cornsilk;

        #endregion Deklarationen etc.

        #region Methoden

        // =============================================================================================
        // Konstruktor ...
        public MVFormConstantsLocal(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, List<MCScalar> pOSL, List<MCScalar> pOGSL)
        {
            // Must run first so that dataGridView and the buttons exist before any handler or
            // field assignment uses them.
            InitializeComponent();
            // Loads the icon as an embedded resource located through this type's namespace.
            this.Icon = new Icon(GetType(), "RalneMex_Icon18.ico");    // für Taskbar einmalig setzen
            
            // in formConstantsDirect wurden genau diese Übergabeparameter definiert, diese sollten zugeordnet werden, 
            //   bevor mit pSL dialogtypische Konstanten-Definitionen, -Bearbeitungen etc. erfolgen!
            pOrgModel = pOM;
            // Only the list references are stored here; the copies are built below, after
            // validation.
            pOrgPlotList = pOSPL;
            localPlotList = new List<MVSinglePlot>();
            pOrgScalarList = pOSL;
            localScalarList = new List<MCScalar>();
            pOrgGlobalScalarList = pOGSL;
            globalScalarList = new List<MCScalar>();
            // Starts false so that a dialog closed with OK but without changes does not report OK.
            dialogDataChanged = false;
            mvDataColorList = new List<MVDataColor>();
            
            // With a null list, pOrgPlotList?.Count is null, which is not equal to 2, so null also
            // throws; the index checks run only after Count == 2 is known.
            if (pOrgPlotList?.Count != 2 || !pOrgPlotList[Const_AddFctIndex].isDglAddFct() || !pOrgPlotList[Const_HostDglIndex].isDglGew())
            {
                // The message reports the count and, where present, the type and name of the first
                // two entries; for a one-element list only List[0] is appended.
                string msg = "Der Dialog für lokale Konstanten wurde mit falschen Übergabeparametern aufgerufen!\r\nListCount: [" +
                    (pOrgPlotList == null ? "null" : pOrgPlotList.Count.ToString()) + "]";
                // The lifted comparison is false for a null list, so no element is accessed then.
                if (pOrgPlotList?.Count > 0)
                    msg += "\r\nList[0]: [" + pOrgPlotList[Const_AddFctIndex].getSinglePlotType().ToString() + "] [" + pOrgPlotList[Const_AddFctIndex].name + "]";
                if (pOrgPlotList?.Count > 1)
                    msg += "\r\nList[1]: [" + pOrgPlotList[Const_HostDglIndex].getSinglePlotType().ToString() + "] [" + pOrgPlotList[Const_HostDglIndex].name + "]";
                throw new Exception(msg);
            }
            // The title uses the add-on function's name, which is safe to read after the check
            // above.
            this.Text = "lokale Liste von " + pOrgPlotList[Const_AddFctIndex].name;

            // Kopien anlegen und in den Dialog-lokalen Listen arbeiten
            if (pOrgPlotList != null)
                foreach (MVSinglePlot single in pOrgPlotList)
                    localPlotList.Add(single.getCopy());
            // A null caller list leaves the local list empty instead of failing.
            if (pOrgScalarList != null)
                foreach (MCScalar scalarEle in pOrgScalarList)
                    localScalarList.Add(scalarEle.getCopy());
            // Global constants are copied only so the definitions dialog can consult them.
            if (pOrgGlobalScalarList != null)
                foreach (MCScalar scalarEle in pOrgGlobalScalarList)
                    globalScalarList.Add(scalarEle.getCopy());
        }
        // =============================================================================================
        // Standardisierte Ausgabe von Fehlern, die im Dialog durch ein try auffangen wurden
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            // Routes every caught exception in this form through the shared message format.
            MVVarious.showStdExceptionMessage(exc, msgFirst);
        }
        // =============================================================================================
        // Einheitliches setzen der dataGridsHeaderStyles, 
        private void setDataGridsHeaderStyles(DataGridView dataGridView)
        {
            // Keeps this grid's header look the same as the other dialogs.
            MVVarious.setDataGridsHeaderStyles(dataGridView);
        }
        // =============================================================================================
        // verschiedene Steuerungen
        private void MVConstantsForm_Load(object sender, EventArgs e)
        {
            // The in-use cache is built once per dialog here, before the first grid fill, so
            // updateDataGridView can find most entries already present.
            try
            {
                // nur noch einmal
                foreach (MCScalar scalar in localScalarList)
                {
                    // Usage is checked against the add-on function together with its host
                    // equation; the result only selects the row color.
                    bool found = ((MVAddDglFct)(localPlotList[Const_AddFctIndex])).isAsLocalConstantInUse(scalar.name, (RalneMexGew)(localPlotList[Const_HostDglIndex]));
                    mvDataColorList.Add(new MVDataColor(scalar.name, found));       // true sollte zu MVColorNameTextBox.ColorInternal gehören, wird aber so erstmal gesetzt
                }

                // Formatierung und Beschriftung seitens des Programms, abweichende Formatierung im Designer ist sehr umständlich!
                setDataGridsHeaderStyles(dataGridView);     // alle DataGridViews benutzen den gleichen Header Style
                // Fills the grid for the first time; there is no current row yet, so the selection
                // restore finds nothing.
                updateDataGridView();
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }
        // =============================================================================================
        // Anzeige updaten
        private void updateDataGridView()
        {
            // zusammengefasst, weil es am Ende immer wieder benötigt wird

            string prevName = (string)dataGridView.CurrentRow?.Cells[Const_ColumnScalarName]?.Value ?? string.Empty;
            // Both the name and the index are saved before Clear so the selection can be restored
            // afterwards, by name first and by index as a fallback.
            int prevRowIndex = dataGridView.CurrentRow?.Index ?? Const_ColumnRowHeader;
            // Removes every row; they are rebuilt below in the fixed order of internal constants
            // first, then local scalars.
            dataGridView.Rows.Clear();
            // Tracks whether the saved name was found again; if not, the saved index is tried at
            // the end.
            bool prevIsFound = false;

            // RowTemplate colors apply only to rows added afterwards, so the color is set before
            // each Add.
            dataGridView.RowTemplate.DefaultCellStyle.BackColor = ColorForInternalConstants;
            for (int i = 0; i < scalarInternalSystemArray.Length; i++)
            {
                // Rows.Add returns the new row's index, which is used both for selection and for
                // the read-only flag.
                int rowIndex = dataGridView.Rows.Add(
                    new object[] {
                    scalarInternalSystemArray[i].name, MVExpression.getValueString(scalarInternalSystemArray[i]) });
                // string.Compare returns 0 only for equal strings in the current culture,
                // case-sensitively; a match makes this row current again.
                if (string.Compare(scalarInternalSystemArray[i].name, prevName) == 0)
                {
                    dataGridView.CurrentCell = dataGridView.Rows[rowIndex].Cells[Const_ColumnScalarName];
                    prevIsFound = true;
                }
                // Internal rows are locked so neither their name nor their value can be edited in
                // the grid.
                dataGridView.Rows[rowIndex].ReadOnly = true;
            }

            // Local scalars follow the internal rows in list order, which keeps row index = list
            // index + internal count.
            foreach (MCScalar scalar in localScalarList)
            {
                bool usedInPlot = true;
                // Names already cached reuse their flag; a new name is checked once and added to
                // the cache.
                MVDataColor foundMVDataColor = mvDataColorList.
                    Find(x => string.Compare(x.scalarName, scalar.name) == 0);
                if (foundMVDataColor != null)
                   usedInPlot = foundMVDataColor.isInUse;
                else
                {
                    usedInPlot = ((MVAddDglFct)(localPlotList[Const_AddFctIndex])).isAsLocalConstantInUse(scalar.name, (RalneMexGew)(localPlotList[Const_HostDglIndex]));
                    mvDataColorList.Add(new MVDataColor(scalar.name, usedInPlot));
                }
                // Picks the color for the row added next; unused constants get the cornsilk
                // background.
                dataGridView.RowTemplate.DefaultCellStyle.BackColor = usedInPlot ? ColorForUsedConstants : ColorForNotUsedConstants;

                int rowIndex = dataGridView.Rows.Add(new object[] { scalar.name, MVExpression.getValueString(scalar) });
                // Same name-based restore as for the internal rows.
                if (string.Compare(scalar.name, prevName) == 0)
                {
                    dataGridView.CurrentCell = dataGridView.Rows[rowIndex].Cells[Const_ColumnScalarName];
                    prevIsFound = true;
                }
            }

            // wenn bisher noch kein Find geklappt hat, hilft es ggf. noch den alten index "prevRowIndex" zu probieren
            if (!prevIsFound && 
                prevRowIndex >= 0 && prevRowIndex < dataGridView.Rows.Count)
                dataGridView.CurrentCell = dataGridView.Rows[prevRowIndex].Cells[Const_ColumnScalarName];
        }
        // =============================================================================================
        private void callDefinitionsDialog(int rowIndex)
        {
            // Example: with two internal rows, row 0 or 1, a row past the end, or -1 (no current
            // row) all yield an empty name, which the sub-dialog receives instead of an existing
            // constant's name.
            string scalarName;
            // Zeile reserviert für Konstanten des Systems
            if (rowIndex < scalarInternalSystemArray.Length || rowIndex >= dataGridView.Rows.Count)
                scalarName = string.Empty;
            else
                scalarName = (string)dataGridView.Rows[rowIndex].Cells[Const_ColumnScalarName].Value ?? string.Empty;
            // The sub-dialog works directly on the local lists, so its changes stay inside this
            // dialog until OK.
            MVFormAddConstLocal formConstDef = new MVFormAddConstLocal(this, pOrgModel, localPlotList, localScalarList, scalarName, globalScalarList);
            DialogResult rc_Dialog = formConstDef.ShowDialog();
            // Only an OK result counts as a change; the refresh then shows added or edited
            // constants, reusing cached flags for names already known.
            if (rc_Dialog == DialogResult.OK)   // Änderungen wurden übernommen, nur jetzt neue Ausgabe
            {
                dialogDataChanged = true;
                updateDataGridView();
            }
        }
        // =============================================================================================
        private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Aufruf zum Bearbeiten, bereits definierte Konstante soll geändert werden etc.:
            try
            {
                // A double-click on a header cell gives RowIndex -1, which callDefinitionsDialog
                // turns into an empty name.
                callDefinitionsDialog(e.RowIndex);
            }
            catch (Exception exc){ showStdExceptionMessage(exc); }
        }
        // =============================================================================================
        private void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // alle Prüfungen erfolgen nur im Spalte 0 (Name)
            try
            {
                // The value column is read-only, so only name edits need handling.
                if (e.ColumnIndex == Const_ColumnScalarName)
                {
                    // The raw cell text is normalized first; a null cell becomes an empty string
                    // before preparation.
                    string editedString = MVExpression.getPreparedNameString((string)dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? string.Empty);
                    string errMsg = string.Empty;
                    // bei systemConstanten wurde der name bereits auf read-only gesetzt, es folgt nur die Rücksicherung
                    if (e.RowIndex < scalarInternalSystemArray.Length)
                    {
                        // Row index equals the array index here because the internal rows come
                        // first.
                        dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = scalarInternalSystemArray[e.RowIndex].name;
                        return;
                    }
                    // für das Arbeiten mit Indizes muss e.RowIndex entsprechend angepasst werden!
                    int rowOffset = e.RowIndex - scalarInternalSystemArray.Length;
                    MCScalar scalar = localScalarList[rowOffset];
                    // An unchanged name only rewrites the cell, so no rename or cache update
                    // happens.
                    if (string.Compare(editedString, scalar.name) == 0)
                    {
                        // sollte schon aus Effizienzgründen nicht vorkommen
                        dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = scalar.name;
                    }
                    else if (!MVExpression.isValidName(editedString, ref errMsg))
                    {
                        // The message text is shown to the user; the button choice is not
                        // evaluated, since the name is restored either way.
                        string Msg = "Bitte prüfen Sie Ihre Eingabe! Der eingegebene Bezeichner [" + editedString +
                            "] entspricht nicht den Vorgaben:\r\n\n" + errMsg +
                            "\nDer Bezeichner wird wieder zurückgesetzt.";
                        MessageBox.Show(Msg, "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = scalar.name;
                    }
                    // für Konstanten ist der Typ "real" fest vorgegeben, deshalb unschädlich
                    else if (localScalarList.Contains(new MCScalar(editedString, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL)))
                    {
                        string Msg = "Bitte prüfen Sie Ihre Eingabe!\r\n\nDer eingegebene Bezeichner [" + editedString +
                            "] ist bereits vergeben und kann nur einmal benutzt werden. Der Bezeichner wird wieder zurückgesetzt.";
                        MessageBox.Show(Msg, "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = scalar.name;
                    }
                    else    // Name kann geändert werden
                    {
                        string prevName = scalar.name; 
                        bool found = true;

                        // The occurrences in the add-on function are renamed while scalar.name
                        // still holds the old name; the returned count is only reported.
                        int number = ((MVAddDglFct)(localPlotList[Const_AddFctIndex])).mcFct.exchangeSymbolFromTo(scalar.name, editedString);
                        MessageBox.Show("\r\nEs wurden [" + number.ToString() + "] Vorkommen in der einen Zusatzfunktion [" + 
                            localPlotList[Const_AddFctIndex].name + "] umbenannt!\r\n", "Information!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // The scalar object is renamed in place, so the grid row and the list
                        // entry stay aligned without a refresh.
                        scalar.name = editedString;
                        dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = editedString;

                        // Cache entries for both the old and the new name are dropped and the flag
                        // is recomputed for the new name.
                        mvDataColorList.RemoveAll(x => string.Compare(x.scalarName, prevName) == 0);
                        mvDataColorList.RemoveAll(x => string.Compare(x.scalarName, scalar.name) == 0);     // bisher unbekannter Name, falls doch schon in Benutzung ...
                        found = ((MVAddDglFct)(localPlotList[Const_AddFctIndex])).isAsLocalConstantInUse(scalar.name, (RalneMexGew)(localPlotList[Const_HostDglIndex]));
                        mvDataColorList.Add(new MVDataColor(scalar.name, found));
                        // The row already exists, so its own style is set directly; RowTemplate
                        // would affect only new rows.
                        dataGridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = found ? ColorForUsedConstants : ColorForNotUsedConstants;

                        dialogDataChanged = true;
                    }
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }
        // =============================================================================================
        private void dataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Drag & Drop für Scalar in der DataGridsView rowHeader
            try
            {
                // Dragging starts only from the row header, whose column index is -1.
                if (e.ColumnIndex != Const_ColumnRowHeader) return;
                // A right click never starts a drag.
                if (e.Button == MouseButtons.Right) return;
                // Internal rows cannot be dragged; header clicks with RowIndex -1 also fall under
                // the first condition.
                if (e.RowIndex < scalarInternalSystemArray.Length ||
                    e.RowIndex >= dataGridView.Rows.Count) return;

                // The scalar is looked up by the name shown in the row rather than by index, so a
                // mismatch is reported instead of dragging a wrong constant.
                string scalarName = (string)dataGridView.Rows[e.RowIndex].Cells[Const_ColumnScalarName].Value;
                MCScalar foundMCScalar = localScalarList.Find(x => string.Compare(scalarName, x.name) == 0);
                if (foundMCScalar == null)
                {
                    MessageBox.Show("Ausgewählter Skalar [" + scalarName + "] nicht vorhanden bzw. nicht gefunden!", 
                                    "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }
                else
                {
                    // A throwaway model wraps the single scalar because the shared drag helper
                    // takes a whole MVModel.
                    MVModel tempModel = new MVModel();
                    tempModel.mcScalarList.Add(foundMCScalar);
                    // Starts the drag with the grid as source.
                    MVFormMain.dragMVModel(this.dataGridView, tempModel);
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }

        }
        // =============================================================================================
        // Ziehen von einzelnen Konstanten kann auf das Plotfenster erfolgen. DragOver muss zuerst aktiv werden.
        private void dataGridView_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                // The effect is reset to None first so that only MVFormMain.dragOver can allow a
                // drop.
                e.Effect = DragDropEffects.None;
                MVFormMain.dragOver(this, e);
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }
        // =============================================================================================
        private bool validationCheck(MCScalar mvConstDef, out string rc_Str)
        {
            // im Dialog-Fenster wird ganz gezielt (eigenes Ziehen) nur jeweils eine Konstante eingelesen,
            //   FormMain verteilt es in globalScalarList (komplett), oder eben localScalarList (ggf. Warnung ...)

            // einmal mit Benutzung überprüfen und bei Problemen sofort raus
            bool retVal = true;
            rc_Str = string.Empty;
            // The return value is ignored; a non-empty rc_Str alone signals an invalid name.
            MVExpression.isValidName(mvConstDef.name, ref rc_Str);
            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                // rc_Str is non-empty here, so this always returns false.
                return rc_Str.Length == 0;
            }

            // A temporary model holding only the local plots limits the conflict check to this
            // add-on function and its host.
            if (!((new MVModel() { mvSinglePlotList = localPlotList }).checkForUsedVariable(mvConstDef.name, ref rc_Str)))
            {
                // Warnung als eigens fester Text zum lokalen Hinzufügen:
                string warningMessage = "Die Konstante [" + mvConstDef.name + "] ist bereits als Variable, Funktion oder Ableitung in folgenden Plots in Gebrauch:\r\n\r\n" + rc_Str +
                    "\r\nDieser Namens-Konflikt könnte zu fehlerhaften Berechnungen und zu Problemen bei einer anschließenden Umbenennung führen!\r\n\r\n" +
                    "Soll die Konstante dennoch unter diesem Namen definiert werden?";

                // der Text muss keine fette Schrift verwenden, da die MCScalar ja überhaupt nicht in der Funktionsliste vorkommt!
                if (DialogResult.Yes != MessageBox.Show(warningMessage, "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                    return !retVal; // volle Abbruchmöglichkeit seitens des Benutzers
            }
            // Reached for a valid name with either no conflict or a confirmed one.
            return retVal;
        }
        // =============================================================================================
        // nur am Ziel Verlassen der Maustaste führt zur Übernahme der Daten
        private void dataGridView_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // Only the first dropped file is used; a drop that is not a file gives null and is
                // ignored.
                var loadFileNameArray = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                MVModel tempDroppedIn;
                int[] loadingErrorsArray;
                // The file is loaded into a temporary model using the original model's graphics
                // settings; a failed load does nothing more.
                if (loadFileNameArray != null && loadFileNameArray.Length > 0 && 
                    MVFormMain.dragAndDrop_FileLoad(loadFileNameArray[0], pOrgModel.mvGraphics, out tempDroppedIn, out loadingErrorsArray))
                {
                    // Counts accepted scalars so that the grid refreshes only when something was
                    // taken over.
                    int readScalars = 0;
                    // Steuerung in FormMain muss das aufbereiten, hier in dieser Fkt wird nur auf das gezielte Laden von Konstanten untersucht!
                    if (!tempDroppedIn.hasConstants())
                    {
                        // A file without constants is rejected as a whole, even if it contains
                        // plots.
                        MessageBox.Show("Hierher können nur skalare Konstanten gezogen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                        return;
                    }
                    // Each scalar is validated on its own, so one rejected name does not stop the
                    // others.
                    foreach (MCScalar mcScalar in tempDroppedIn.mcScalarList)
                    {
                        string errMsg;
                        if (validationCheck(mcScalar, out errMsg))
                        {
                            // An existing name is overwritten through copyTo; a new name is
                            // appended as a new entry.
                            MCScalar foundScalar = localScalarList.Find(x => string.Compare(x.name, mcScalar.name) == 0);
                            if (foundScalar == null)
                            {
                                // At most 200 local constants; at the limit, break ends the loop
                                // and keeps the scalars already taken over.
                                if (localScalarList.Count >= 200)
                                {
                                    MessageBox.Show("Die maximale Anzahl [" + 200.ToString() +
                                        "] von Konstanten ist bereits erreicht! Die Konstante kann nicht in die Liste aufgenommen werden!",
                                        "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                    break;
                                }
                                else
                                    localScalarList.Add(mcScalar);
                            }
                            else
                                mcScalar.copyTo(foundScalar);
                            // Counts both additions and overwrites.
                            readScalars++;
                        }
                    }
                    // The refresh also adds cache entries for the new names.
                    if (readScalars > 0)
                    {
                        dialogDataChanged = true;
                        updateDataGridView();
                    }
                }
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }
        // =============================================================================================
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // Without a current row this is -1, which the next check rejects.
                int rowIndex = dataGridView.CurrentRow?.Index ?? Const_ColumnRowHeader;
                // die letzten localScalarList.Count Elemente zu Löschen sind erlaubt
                if (rowIndex < scalarInternalSystemArray.Length) return;

                // Example: deleting grid row 3 with two internal rows removes localScalarList[1].
                int localScalarListItemIdx = rowIndex - scalarInternalSystemArray.Length;
                localScalarList.RemoveAt(localScalarListItemIdx);

                // The row is removed directly instead of refreshing, which keeps grid rows and
                // list entries aligned; the cache entry for the name remains.
                dataGridView.Rows.RemoveAt(rowIndex);
                dialogDataChanged = true;
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }
        // =============================================================================================
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // The current row decides whether an existing constant is edited; a missing or
                // internal row opens the sub-dialog with an empty name.
                int rowIndex = dataGridView.CurrentRow?.Index ?? Const_ColumnRowHeader;
                callDefinitionsDialog(rowIndex);
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }
        // =============================================================================================
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Leaves the caller's lists as they were.
            Close();
        }
        // =============================================================================================
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Werte übernehmen
                pOrgPlotList.Clear();
                // The caller's list objects are refilled with the dialog's objects, so callers
                // holding those list references see the result.
                foreach (MVSinglePlot single in localPlotList)
                    pOrgPlotList.Add(single);
                // Deleted constants disappear from the caller's list because it is cleared before
                // refilling.
                pOrgScalarList.Clear();
                foreach (MCScalar scalar in localScalarList)
                    pOrgScalarList.Add(scalar);

                // Locals löschen, gelöscht oder kopiert übernimmt die Datenhaltung dieses Dialogs
                localPlotList.Clear();
                localScalarList.Clear();

                // DialogResult is set only after real changes; otherwise Close ends the dialog
                // without OK.
                if (dialogDataChanged) DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception exc) { showStdExceptionMessage(exc); }
        }
        // =============================================================================================
        private void MVFormConstants_KeyDown(object sender, KeyEventArgs e)
        {
            // This handler is attached to both the form (KeyPreview) and the grid, so each key
            // arrives twice; Delete acts only for the grid sender and F1 only for the form sender.
            if (sender == dataGridView && e.KeyCode == Keys.Delete)
            {
                // Null arguments are fine because buttonDelete_Click reads neither.
                buttonDelete_Click(null, null);
                return;
            }
            else if (sender == this && e.KeyCode == Keys.F1)
            {
                // Opens the help file's keyword index at the entry for constants.
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Konstanten");
                return;
            }
            else if (e.KeyCode == Keys.Escape) { buttonCancel_Click(sender, null); return; }

        }

        // =============================================================================================
        // =============================================================================================
        private class MVDataColor
        {
            /// <summary>
            /// Cache entry: a constant's name and whether it is used, which chooses the row color.
            /// </summary>
            public string scalarName;
            public bool isInUse;
            public MVDataColor(string n, bool iIU)
            {
                scalarName = n; isInUse = iIU;
            }
        }
        #region Designer
        /// <summary>
        /// Container for designer components, disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Label labelEqualSign;
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn LabelColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValueColumn;

        /// <summary>
        /// Disposes the designer container before the base form cleanup.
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
        /// Designer layout: the grid allows drops but no user-added or user-deleted rows, selects
        /// whole rows, limits names to 24 characters and keeps the value column read-only; the form
        /// has a fixed size because minimum and maximum are equal.
        /// </summary>
        private void InitializeComponent()
        {
            buttonAdd = new System.Windows.Forms.Button();
            buttonDelete = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            buttonOk = new System.Windows.Forms.Button();
            labelEqualSign = new System.Windows.Forms.Label();
            dataGridView = new System.Windows.Forms.DataGridView();
            LabelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)dataGridView).BeginInit();
            SuspendLayout();
            // 
            // buttonAdd
            // 
            buttonAdd.Location = new System.Drawing.Point(330, 38);
            buttonAdd.Name = "buttonAdd";
            buttonAdd.Size = new System.Drawing.Size(99, 23);
            buttonAdd.TabIndex = 4;
            buttonAdd.Text = "neu/ändern...";
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += new System.EventHandler(buttonAdd_Click);
            // 
            // buttonDelete
            // 
            buttonDelete.Location = new System.Drawing.Point(330, 67);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.Size = new System.Drawing.Size(99, 23);
            buttonDelete.TabIndex = 5;
            buttonDelete.Text = "löschen";
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += new System.EventHandler(buttonDelete_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new System.Drawing.Point(39, 345);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(155, 23);
            buttonCancel.TabIndex = 6;
            buttonCancel.Text = "abbrechen";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
            // 
            // buttonOk
            // 
            buttonOk.Location = new System.Drawing.Point(274, 345);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(155, 23);
            buttonOk.TabIndex = 7;
            buttonOk.Text = "ok";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += new System.EventHandler(buttonOk_Click);
            // 
            // labelEqualSign
            // 
            labelEqualSign.AutoSize = true;
            labelEqualSign.Location = new System.Drawing.Point(205, 139);
            labelEqualSign.Name = "labelEqualSign";
            labelEqualSign.Size = new System.Drawing.Size(13, 13);
            labelEqualSign.TabIndex = 8;
            labelEqualSign.Text = "=";
            // 
            // dataGridView
            // 
            dataGridView.AllowDrop = true;
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeColumns = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { LabelColumn, ValueColumn });
            dataGridView.GridColor = System.Drawing.SystemColors.ActiveBorder;
            dataGridView.Location = new System.Drawing.Point(39, 38);
            dataGridView.MultiSelect = false;
            dataGridView.Name = "dataGridView";
            dataGridView.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            dataGridView.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            dataGridView.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            dataGridView.RowTemplate.Height = 22;
            dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridView.Size = new System.Drawing.Size(280, 286);
            dataGridView.TabIndex = 11;
            dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView_CellDoubleClick);
            dataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView_CellEndEdit);
            dataGridView.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(dataGridView_CellMouseDown);
            dataGridView.DragDrop += new System.Windows.Forms.DragEventHandler(dataGridView_DragDrop);
            dataGridView.DragOver += new System.Windows.Forms.DragEventHandler(dataGridView_DragOver);
            dataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(MVFormConstants_KeyDown);
            // 
            // LabelColumn
            // 
            LabelColumn.HeaderText = "Konstante";
            LabelColumn.MaxInputLength = 24;
            LabelColumn.MinimumWidth = 80;
            LabelColumn.Name = "LabelColumn";
            LabelColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            LabelColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ValueColumn
            // 
            ValueColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            ValueColumn.HeaderText = "Wert";
            ValueColumn.MinimumWidth = 60;
            ValueColumn.Name = "ValueColumn";
            ValueColumn.ReadOnly = true;
            ValueColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            ValueColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // MVFormConstantsLocal
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(468, 396);
            Controls.Add(dataGridView);
            Controls.Add(labelEqualSign);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(buttonDelete);
            Controls.Add(buttonAdd);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            KeyPreview = true;
            MaximumSize = new System.Drawing.Size(484, 435);
            MinimumSize = new System.Drawing.Size(484, 435);
            Name = "MVFormConstantsLocal";
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            Text = "Übersicht lokaler Konstanten";
            Load += new System.EventHandler(MVConstantsForm_Load);
            KeyDown += new System.Windows.Forms.KeyEventHandler(MVFormConstants_KeyDown);
            ((System.ComponentModel.ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion Designer



        #endregion Methoden
    }
}
