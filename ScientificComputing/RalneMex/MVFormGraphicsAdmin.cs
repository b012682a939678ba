/*
 * Lets the user edit a model's list of graphic pages on working copies and decide, per page, which
 * of the model's plots it shows. The constructor copies the pages and the current page's checked
 * plot names. The left grid lists the pages, and the right grid shows one checkbox per plot of the
 * model. Selecting a page first writes the checkbox state back into the previously selected page's
 * plot list, then loads the new page's list into the checkboxes. Only OK writes the edited pages
 * back, into the model's own list object, and it does so only when they differ from the originals.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RalneMex
{
  public partial class MVFormGraphicsAdmin : Form
  {

    /// <summary>
    /// Model being edited; its plot list fills the right grid, and OK replaces its current graphic
    /// and the contents of its graphics list.
    /// </summary>
    MVModel pOrgModel;
    /// <summary>
    /// Same list object as the model's graphics list, not a copy, so OK's Clear/Add refills the
    /// model's list in place.
    /// </summary>
    List<MVGraphics> pOrgGraphicsList;
    List<string>     pOrgCheckedPlotNamesList;

    /// <summary>
    /// Working copies of the pages, kept in the same order as the rows of dataGridViewGraphics;
    /// every insert, delete and move changes both at the same index, and the cell handlers index
    /// this list by grid row.
    /// </summary>
    List<MVGraphics> localGraphicsList       = null;
    /// <summary>
    /// Points at the checked-plot list of the currently selected working page once SelectionChanged
    /// has found one; before that, it is a copy of the model's current page list. It is set to null
    /// after a delete so that getPlotData writes nothing.
    /// </summary>
    List<string>     localCheckedPlotNamesList = null;

    /// <summary>
    /// Set by the edit handlers, but buttonOk_Click overwrites it with the result of the list
    /// comparison before using it.
    /// </summary>
    bool dialogDataChanged;


    /// <summary>
    /// ColumnIndex that DataGridView reports for clicks on the row header, which is the only place
    /// where the drag handlers start a drag.
    /// </summary>
    const int Const_ColumnRowHeader = -1;

    /// <summary>
    /// Both constants are 0 but refer to different grids: the page grid has only the name column,
    /// and the plot grid has the checkbox column first.
    /// </summary>
    const int Const_ColumnGraphicName = 0;                                      //table of graphic pages
    const int Const_ColumnCheckBox = 0;                                         //table of available plots
    const int Const_ColumnPlotName = 1;                                         //table of available plots


    public MVFormGraphicsAdmin(object sender, MVModel pOM)
    {
      InitializeComponent();

      // Loads the icon as an embedded resource scoped to this type's namespace.
      this.Icon = new Icon(this.GetType(), "RalneMex_Icon18.ico");

      this.pOrgModel = pOM;

      // anlegen arrays:
      pOrgGraphicsList = pOrgModel.mvGraphicsList;

      // Null when the model has no current graphic, which leads to the error message and the empty
      // fallback below.
      pOrgCheckedPlotNamesList = pOrgModel.mvGraphics?.mvPlotNamesList;

      dialogDataChanged = false;

      if (pOrgCheckedPlotNamesList == null)
      {
        System.Windows.Forms.MessageBox.Show("graphicsPlotNameList ist null! - interner Datenfehler!", "Fehler");
        pOrgCheckedPlotNamesList = new List<string>();
      }

      // Copied so that checkbox edits made before the first page selection do not touch the
      // model's list.
      localCheckedPlotNamesList = new List<string>(pOrgCheckedPlotNamesList);


      // Each page is duplicated with getCopy, so edits to names and plot lists go to the copies
      // until OK.
      if (pOrgModel.mvGraphicsList != null)
      {
        localGraphicsList = new List<MVGraphics>();
        foreach (MVGraphics pGr in pOrgModel.mvGraphicsList)
          localGraphicsList.Add(pGr.getCopy());
      }
      else
      {
        MessageBox.Show("graphicsList ist null! - interner Datenfehler!", "Fehler");
        localGraphicsList = new List<MVGraphics>();
      }

      // These characters replace the designer's "^" and "v" and are drawn in the Symbol font that
      // the designer assigns to both buttons.
      buttonMoveUpGraphics.Text   = "Ý";                                        // UP
      buttonMoveDownGraphics.Text = "ß";                                        // DOWN

    }  // end public MVFormGraphicsAdmin()

    void showStdExceptionMessage(Exception exc, string msgFirst = "")
    {
      MVVarious.showStdExceptionMessage(exc, msgFirst, "");
    }


    private void setDataGridsHeaderStyles(DataGridView dataGridView)
    {
      MVVarious.setDataGridsHeaderStyles(dataGridView);
    }

    /// <summary>
    /// The plot grid must be filled before the page grid, because selecting a page reads and writes
    /// the plot rows' checkboxes.
    /// </summary>
    private void MVFormGraphicsAdmin_Load(object sender, EventArgs e)
    {
      try
      {
        setDataGridsHeaderStyles(this.dataGridViewPlots);
        setDataGridsHeaderStyles(this.dataGridViewGraphics);

        fillDataGridViewPlots();

        string? currGraphicName = pOrgModel.mvGraphics?.name;

        fillDataGridViewGraphics(currGraphicName);

      }
      catch (Exception ex)
      {
        showStdExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Rebuilds the page rows from localGraphicsList and makes the row named grNameToSelect
    /// current; a null or empty name skips the explicit selection.
    /// </summary>
    void fillDataGridViewGraphics(string? grNameToSelect)
    {
      dataGridViewGraphics.Rows.Clear();

      foreach (MVGraphics pGr in localGraphicsList)
      {
        int rowIndex = dataGridViewGraphics.Rows.Add(pGr.name);

        if (grNameToSelect != null)
          if (grNameToSelect?.Length > 0)
            if (string.Compare(pGr.name, grNameToSelect) == 0)
            {
              dataGridViewGraphics.CurrentCell = dataGridViewGraphics.Rows[rowIndex].Cells[Const_ColumnGraphicName];
            }
      }

      // Called explicitly so the checkboxes reflect the final current row even if no
      // SelectionChanged event fired during filling.
      dataGridViewGraphics_SelectionChanged(null, null);

    }  // fillDataGridViewGraphics()

    void fillDataGridViewPlots()
    {
      dataGridViewPlots.Rows.Clear();

      // Each checkbox cell gets a bool here, which getPlotData's cast relies on.
      foreach (MVSinglePlot pPlot in pOrgModel.mvSinglePlotList)
        dataGridViewPlots.Rows.Add(localCheckedPlotNamesList.Contains(pPlot.name), pPlot.name);
    }

    private void dataGridViewGraphics_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
      try
      {
        if (e.ColumnIndex == Const_ColumnGraphicName)
        {
          // Normalises the typed name first, so a name that only differs from the stored one in
          // what getPreparedGraphicsNameString removes counts as unchanged and is written back in
          // stored form.
          string newValue = dataGridViewGraphics.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string ?? string.Empty;

          newValue = MVExpression.getPreparedGraphicsNameString(newValue);

          string errorDetail = string.Empty;

          if (string.Compare(newValue, localGraphicsList[e.RowIndex].name) == 0)
          {
            dataGridViewGraphics.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localGraphicsList[e.RowIndex].name;

          }
          else if (!MVExpression.isValidGraphicsName(newValue, ref errorDetail))
          {
            MessageBox.Show("Bitte prüfen Sie Ihre Eingabe! Der eingegebene Bezeichner [" + newValue + "] " +
              "entspricht nicht den Vorgaben:" + "\r\n\r\n" + errorDetail + "\n" +
              "Der Bezeichner wird wieder zurückgesetzt.", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);
            dataGridViewGraphics.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localGraphicsList[e.RowIndex].name;
          }
          else if (localGraphicsList.Contains(new MVGraphics(newValue)))
          {
            MessageBox.Show("Bitte prüfen Sie Ihre Eingabe!\r\n\r\nDer eingegebene Bezeichner [" + newValue + "] ist " +
              "bereits vergeben und kann nur einmal benutzt werden. Der Bezeichner wird wieder zurückgesetzt.", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);
            dataGridViewGraphics.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localGraphicsList[e.RowIndex].name;
          }
          else
          {
            localGraphicsList[e.RowIndex].name = newValue;
            dataGridViewGraphics.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = newValue;

            dialogDataChanged = true;
          }

        }  // end columnIndex 0

      } // end try
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }

    }  // end private void dataGridViewGraphics_CellEndEdit(object sender, DataGridViewCellEventArgs e)

    private void dataGridViewGraphics_SelectionChanged(object? sender, EventArgs? e)
    {
      try
      {
        // Must run before the assignment below, otherwise the checkbox state of the page being
        // left would be lost rather than stored in its list.
        getPlotData();

        string mvGrName = dataGridViewGraphics.CurrentRow?.Cells[Const_ColumnGraphicName].Value as string ?? string.Empty;

        MVGraphics? mvGr = localGraphicsList.Find(x => string.Compare(x.name, mvGrName) == 0);

        if (mvGr != null)
        {
          // Aliases the page's own list, not a copy, so later getPlotData calls edit the working
          // page directly.
          localCheckedPlotNamesList = mvGr.mvPlotNamesList;
          updateDataGridViewPlots();
        }
        // Mono raises this event from Rows.Add/Insert before the new row has its name; the
        // callers run it again once the row is filled.
        else if (mvGrName.Length > 0)
          System.Windows.Forms.MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");

      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }

    /// <summary>
    /// A left-button press (or any button other than right) on a row header starts a drag that
    /// carries a temporary model holding only that working page.
    /// </summary>
    private void dataGridViewGraphics_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
      try
      {
        if (e.ColumnIndex != Const_ColumnRowHeader)
          return;

        if (e.Button == MouseButtons.Right)
          return;

        if (e.RowIndex < 0 || e.RowIndex >= dataGridViewGraphics.Rows.Count)
          return;

        string graphicsName = dataGridViewGraphics.Rows[e.RowIndex].Cells[Const_ColumnGraphicName].Value as string ?? string.Empty;

        MVGraphics? selectedGraphics = localGraphicsList.Find(x => String.Compare(graphicsName, x.name) == 0);

        if (selectedGraphics == null)
        {
          System.Windows.Forms.MessageBox.Show("Ausgewählte Grafik [" + graphicsName + "] nicht vorhanden bzw. nicht gefunden!",
            "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }

        // The dragged page is the working copy, not the model's original.
        MVModel localModel = new MVModel();
        localModel.mvGraphicsList.Add(selectedGraphics);

        MVFormMain.dragMVModel(dataGridViewGraphics, localModel);
      }
      catch (Exception ex)
      {
        showStdExceptionMessage(ex);
      }

    }  // end private void dataGridViewGraphics_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)

    /// <summary>
    /// Same drag logic as for pages, but carries the model's own plot object found by name.
    /// </summary>
    private void dataGridViewPlots_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
      try
      {
        if (e.ColumnIndex != Const_ColumnRowHeader)
          return;

        if (e.Button == MouseButtons.Right)
          return;

        if (e.RowIndex < 0 || e.RowIndex >= dataGridViewPlots.Rows.Count)
          return;

        string plotName = dataGridViewPlots.Rows[e.RowIndex].Cells[Const_ColumnPlotName].Value as string ?? string.Empty;

        MVSinglePlot? selectedPlot = pOrgModel.mvSinglePlotList.Find(x => String.Compare(plotName, x.name) == 0);

        if (selectedPlot == null)
        {
          System.Windows.Forms.MessageBox.Show("Ausgewählter Plot [" + plotName + "] nicht vorhanden bzw. nicht gefunden!",
            "Datenfehler:", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }

        MVModel localModel = new MVModel();
        localModel.mvSinglePlotList.Add(selectedPlot);

        MVFormMain.dragMVModel(dataGridViewPlots, localModel);
      }
      catch (Exception ex)
      {
        showStdExceptionMessage(ex);
      } 

    }  // end private void dataGridViewPlots_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)

    /// <summary>
    /// Only reads the list; it assumes the plot rows already exist from fillDataGridViewPlots.
    /// </summary>
    void updateDataGridViewPlots()
    {
      foreach (DataGridViewRow rowPlot in dataGridViewPlots.Rows)
      {
        string plotName = rowPlot.Cells[Const_ColumnPlotName].Value as string ?? string.Empty;

        rowPlot.Cells[Const_ColumnCheckBox].Value = localCheckedPlotNamesList.Contains(plotName);
      }
    }

    /// <summary>
    /// Writes the checkbox state into the list that localCheckedPlotNamesList currently points to.
    /// Example: plot "P2" checked but absent gets added, and "P1" unchecked but present gets
    /// removed.
    /// </summary>
    void getPlotData()                                                          // Daten lokal über Checkboxen setzen / lesen:
    {
      if (localCheckedPlotNamesList == null)
        return;

      foreach (DataGridViewRow rowPlot in dataGridViewPlots.Rows)               // Schleife über alle Plots:
      {
        bool bChecked = (bool)(rowPlot.Cells[Const_ColumnCheckBox].Value);
        string plotName = rowPlot.Cells[Const_ColumnPlotName].Value as string ?? string.Empty;

        List<string> plNameArr = localCheckedPlotNamesList;

        if (bChecked && !plNameArr.Contains(plotName))
        {
          plNameArr.Add(plotName);
          dialogDataChanged = true;
        }
        else
          if (!bChecked && plNameArr.Contains(plotName))
        {
          plNameArr.Remove(plotName);
          dialogDataChanged = true;
        }
      }
    }  // end getPlotData()


    /// <summary>
    /// Returns false, with an empty name, when the page limit is reached or no free name is found.
    /// Candidates start after the current count: with 3 pages it tries Grafik_4, then Grafik_5, and
    /// so on, up to 200 tries.
    /// </summary>
    private bool generateNewGraphicsName(out string mvGrName)
    {
      bool bResult = true;

      mvGrName = string.Empty;

      if (localGraphicsList.Count >= MVModel.Const_MaxGraphics)
      {
        MessageBox.Show("Die maximale Anzahl von [" + MVModel.Const_MaxGraphics.ToString() + "] Grafikseiten ist bereits erreicht! "
          + "Eine weitere kann nicht hinzugefügt werden!", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Warning);

        return !bResult;
      }

      MVGraphics newMvGrPage = new MVGraphics();

      const int maxTry = 200;

      for (int iTry = 0; iTry < maxTry; iTry++)
      {
        newMvGrPage.name = "Grafik_" + (localGraphicsList.Count + iTry + 1).ToString();

        if (!localGraphicsList.Contains(newMvGrPage))
        {
          mvGrName = newMvGrPage.name;
          return bResult;
        }
      }

      MessageBox.Show("Es ist ein (anscheinend interner) Fehler aufgetreten! Es konnte kein neuer Datensatz generiert werden!", "Hinweis");

      return !bResult;
    }  // end private void generateNewGraphicsName()

    private void buttonDelete_Click(object sender, EventArgs e)
    {
      try
      {
        // At least one page always remains, which buttonOk_Click relies on when it falls back to
        // index 0.
        if (dataGridViewGraphics.Rows.Count > 1 && dataGridViewGraphics.CurrentRow != null)
        {
          int idx = dataGridViewGraphics.CurrentRow.Index;

          // Nulling makes getPlotData skip, so the checkboxes shown for the removed page are not
          // written anywhere until SelectionChanged assigns the next page's list.
          localCheckedPlotNamesList = null;
          localGraphicsList.RemoveAt(idx);

          dataGridViewGraphics.Rows.RemoveAt(idx);

          dialogDataChanged = true;
        }
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }

    private void buttonInsert_Click(object sender, EventArgs e)
    {
      try
      {
        // The name is generated before the current-row check, so with no current row nothing is
        // inserted.
        if (!generateNewGraphicsName(out string? nameOfNewGraphics))
          return;

        MVGraphics newMvGrPagePtr = new MVGraphics(nameOfNewGraphics);

        if (dataGridViewGraphics.CurrentRow == null)
          return;

        // The new page goes directly below the current row, at the same index in the grid and in
        // the list.
        int nextGrPageRow = dataGridViewGraphics.CurrentRow.Index + 1;

        dataGridViewGraphics.Rows.Insert(nextGrPageRow, nameOfNewGraphics);
        localGraphicsList.Insert(nextGrPageRow, newMvGrPagePtr);

        dialogDataChanged = true;

        dataGridViewGraphics.CurrentCell = dataGridViewGraphics.Rows[nextGrPageRow].Cells[Const_ColumnGraphicName];

        // Makes the new page's plot list drive the checkboxes; the previous page's checkbox state
        // is stored first by getPlotData inside the call.
        dataGridViewGraphics_SelectionChanged(null, null);

      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }

    }  // end private void buttonInsert_Click(object sender, EventArgs e)  -  MVGraphics einfügen

    private void buttonMoveGraphicsUpOrDown_Click(object sender, EventArgs e)
    {
      try
      {
        MVGraphics tmpMvGrPagePtr;
        int idxCurr;
        int idxTarget = 0;

        // -1 when no row is current, which both bounds checks below reject.
        idxCurr = dataGridViewGraphics.CurrentRow?.Index ?? -1;

        // Down needs a row below: with 4 rows, index 3 is rejected and index 2 moves to 3. Up
        // rejects index 0.
        if (sender == buttonMoveDownGraphics)
        {
          if (idxCurr < 0 || idxCurr >= dataGridViewGraphics.Rows.Count - 1)
            return;
          else
            idxTarget = idxCurr + 1;
        }
        else if (sender == buttonMoveUpGraphics)
        {
          if (idxCurr <= 0 || idxCurr > dataGridViewGraphics.Rows.Count - 1)
            return;
          else
            idxTarget = idxCurr - 1;
        }
        else
          return;

        // Tauschen in der gesamtListe der Grafiken:

        tmpMvGrPagePtr = localGraphicsList[idxCurr];

        localGraphicsList[idxCurr] = localGraphicsList[idxTarget];

        localGraphicsList[idxTarget] = tmpMvGrPagePtr;

        // The grid row is removed and reinserted by name at the target, which gives the same
        // visible swap as the list swap above.
        dataGridViewGraphics.Rows.RemoveAt(idxCurr);

        dataGridViewGraphics.Rows.Insert(idxTarget, tmpMvGrPagePtr.name);

        dataGridViewGraphics.CurrentCell = dataGridViewGraphics.Rows[idxTarget].Cells[Const_ColumnGraphicName];

        dataGridViewGraphics_SelectionChanged(null, null);

        dialogDataChanged = true;
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }

    }  // end private void buttonMoveGraphicsUpOrDown_Click(object sender, EventArgs e)  -  MVGraphics verschieben

    /// <summary>
    /// Closes without setting DialogResult to OK, so the caller sees a cancel; the model's list has
    /// not been touched.
    /// </summary>
    private void buttonCancel_Click(object sender, EventArgs e)
    {
      try
      {
        localCheckedPlotNamesList.Clear();
        localGraphicsList.Clear();

        Close();
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }  // end private void buttonCancel_Click(object sender, EventArgs e)

    /// <summary>
    /// Compares pages by position and name and compares plot lists by count and membership, so a
    /// different plot-name order alone does not count as a change.
    /// </summary>
    bool areDifferentOrgAndLocalGraphicsLists()
    {
      if (pOrgGraphicsList.Count != localGraphicsList.Count)
        return true;

      for (int i = 0; i < pOrgGraphicsList.Count; i++)
      {
        if (string.Compare(pOrgGraphicsList[i].name, localGraphicsList[i].name) != 0)
          return true;

        if (pOrgGraphicsList[i].mvPlotNamesList.Count != localGraphicsList[i].mvPlotNamesList.Count)
          return true;

        foreach (string s in pOrgGraphicsList[i].mvPlotNamesList)
          if (!localGraphicsList[i].mvPlotNamesList.Contains(s))
            return true;
      }

      return false;
    }  // end bool areDifferentOrgAndLocalGraphicsLists()

    private void buttonOk_Click(object sender, EventArgs e)
    {
      try
      {
        // Stores the visible checkbox state into the selected page's list first, or the last edits
        // would be missed by the comparison.
        getPlotData();

        dialogDataChanged = areDifferentOrgAndLocalGraphicsLists();

        if (dialogDataChanged)
        {
          // The page that is current in the grid becomes the model's current graphic; with no
          // current row, the first page is used, which exists because deleting stops at one page.
          int currentGrPageRowIdx = dataGridViewGraphics.CurrentRow?.Index ?? -1;

          if (0 <= currentGrPageRowIdx && currentGrPageRowIdx < localGraphicsList.Count)
            pOrgModel.mvGraphics = localGraphicsList[currentGrPageRowIdx];
          else
            pOrgModel.mvGraphics = localGraphicsList[0];

          pOrgGraphicsList.Clear();
          foreach (MVGraphics p in localGraphicsList)
            pOrgGraphicsList.Add(p);

          // Clearing the local list leaves the page objects alone, since pOrgGraphicsList now
          // holds them.
          localGraphicsList.Clear();

          this.DialogResult = DialogResult.OK;

        }
        else
        {
          localCheckedPlotNamesList.Clear();
          localGraphicsList.Clear();
        }

        Close();
      }

      catch (Exception ex)
      {
        showStdExceptionMessage(ex, "Bitte prüfen Sie Ihre Eingaben!");
      }
    }  // end private void buttonOk_Click(object sender, EventArgs e)

    /// <summary>
    /// Attached to both the page grid and the form, and with KeyPreview on, the form sees keys
    /// first. Delete only acts when it arrives from the grid, while F1 and Escape only act when
    /// they arrive from the form.
    /// </summary>
    private void MVFormGraphicsPlots_KeyDown(object sender, KeyEventArgs e)
    {
      if (sender == dataGridViewGraphics && e.KeyCode == Keys.Delete)
      {
        buttonDelete_Click(null, null);
        return;
      }
      else if (sender == this && e.KeyCode == Keys.F1)
      {
        // Opens the named topic of the help file, found by its relative path.
        Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.Topic, "Grafikseiten-Verwaltung");
        return;
      }
      else if (sender == this && e.KeyCode == Keys.Escape)
      {
        buttonCancel_Click(sender, null);
        return;
      }

    }  // end private void MVFormGraphicsPlots_KeyDown(object sender, KeyEventArgs e)


  }  // end public partial class MVFormGraphicsAdmin : Form
}  // end namespace RalneMex
